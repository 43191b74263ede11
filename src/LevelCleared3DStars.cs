using UnityEngine;

/// <summary>
/// The three big stars of the level-cleared screen: finish, gem par and time par, left to right.
/// Without wired items it uses the stars among its children.
/// </summary>
public class LevelCleared3DStars : MonoBehaviour {

	public LevelCleared3DStar[] items;

	private LevelCleared3DStar[] Items {
		get {
			if (items == null || items.Length == 0) {
				items = GetComponentsInChildren<LevelCleared3DStar>();
			}
			return items;
		}
	}

	public void changeItem(int index, LevelCleared3DStar.Icon icon, float duration) {
		Items[index].changeItem(icon, duration);
	}

	public void changeAllItems(LevelCleared3DStar.Icon icon, float duration) {
		foreach (LevelCleared3DStar item in Items) {
			item.changeItem(icon, duration);
		}
	}

	public void tweenToNormalPosition(int index, float duration) {
		Items[index].tweenToNormalPosition(duration);
	}
}
