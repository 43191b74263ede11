using UnityEngine;

/// <summary>
/// The TV of the level-cleared screen that shows the run's replay picture. GoBlank fades the
/// picture out to the blank screen as the screen is left.
/// </summary>
public class ReplayTVController : MonoBehaviour {

	public GameObject picture;
	public GameObject blankScreen;

	public void GoBlank() {
		if (picture != null) {
			TweenAlpha.Begin(picture, 0.2f, 0f);
		}
		if (blankScreen != null) {
			blankScreen.SetActive(true);
		}
	}
}
