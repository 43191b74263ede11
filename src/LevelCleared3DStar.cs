using UnityEngine;
using System.Collections;

/// <summary>
/// One of the three big stars of the level-cleared screen. It shows one icon at a time and waits
/// at startOffset from its place in the scene until tweenToNormalPosition flies it in. The place
/// and scale are taken on first use (Start or the first call, whichever comes first).
/// </summary>
public class LevelCleared3DStar : MonoBehaviour {

	public enum Icon { Star, Missing, Diamond, None }

	public GameObject star;
	public GameObject missing;
	public GameObject diamond;
	public Vector3 startOffset = new Vector3(0f, 0f, -5f);

	public Icon icon { get; private set; }

	private Vector3 normalPosition;
	private Vector3 normalScale;
	private bool initialized;

	private void Start() {
		Init();
	}

	private void Init() {
		if (initialized) {
			return;
		}
		initialized = true;
		normalPosition = transform.localPosition;
		normalScale = transform.localScale;
		transform.localPosition = normalPosition + startOffset;
		Show(Icon.None);
	}

	/// <summary>
	/// With a duration the star shrinks away, swaps its icon halfway and grows back; with none it
	/// swaps at once.
	/// </summary>
	public void changeItem(Icon newIcon, float duration) {
		Init();
		StopAllCoroutines();
		if (duration <= 0f || !gameObject.activeInHierarchy) {
			TweenScale.Begin(gameObject, 0f, normalScale);
			Show(newIcon);
		} else {
			StartCoroutine(SwapIcon(newIcon, duration * 0.5f));
		}
	}

	private IEnumerator SwapIcon(Icon newIcon, float halfDuration) {
		TweenScale.Begin(gameObject, halfDuration, Vector3.zero).method = UITweener.Method.EaseIn;
		// The tweens run in real time, so the swap waits in real time too.
		float swapTime = Time.realtimeSinceStartup + halfDuration;
		while (Time.realtimeSinceStartup < swapTime) {
			yield return null;
		}
		Show(newIcon);
		TweenScale.Begin(gameObject, halfDuration, normalScale).method = UITweener.Method.EaseOut;
	}

	public void tweenToNormalPosition(float duration) {
		Init();
		TweenPosition.Begin(gameObject, duration, normalPosition).method = UITweener.Method.EaseIn;
	}

	private void Show(Icon newIcon) {
		icon = newIcon;
		SetShown(star, newIcon == Icon.Star);
		SetShown(missing, newIcon == Icon.Missing);
		SetShown(diamond, newIcon == Icon.Diamond);
	}

	private static void SetShown(GameObject go, bool shown) {
		if (go != null) {
			go.SetActive(shown);
		}
	}
}
