using UnityEngine;

/// <summary>
/// The level info of the HUD. Its drag hint (how to pull the bobopult) fades in while the player is
/// expected to drag, and fades out and is switched off once the bird moves.
/// </summary>
public class LevelInfoDisplayController : MonoBehaviour {

	public GameObject dragAnimation;
	public float fadeTime = 0.3f;

	private bool dragShown;

	private void Awake() {
		if (dragAnimation != null) {
			dragAnimation.SetActive(false);
		}
	}

	public void showDragAnimation() {
		dragShown = true;
		dragAnimation.SetActive(true);
		TweenAlpha.Begin(dragAnimation, 0f, 0f);
		TweenAlpha.Begin(dragAnimation, fadeTime, 1f);
		Animation anim = dragAnimation.GetComponent<Animation>();
		if (anim != null) {
			anim.Play();
		}
	}

	public void hideDragAnimation() {
		if (!dragShown) {
			return;
		}
		dragShown = false;
		TweenAlpha tween = TweenAlpha.Begin(dragAnimation, fadeTime, 0f);
		EventDelegate.Add(tween.onFinished, delegate() {
			if (!dragShown) {
				dragAnimation.SetActive(false);
			}
		}, true);
	}
}
