using UnityEngine;

/// <summary>
/// The level title shown over the fade at a level's start (FadeBlack.levelTitleHolder); hidden
/// while a popup covers it.
/// </summary>
public class LevelTitleHolder : MonoBehaviour
{
	public void ShowSelf()
	{
		gameObject.SetActive(true);
	}

	public void HideSelf()
	{
		gameObject.SetActive(false);
	}
}
