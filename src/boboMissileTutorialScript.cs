/*
 * Shows a bouncing tutorial sign near the missile button, but only for levels whose index is at
 * most 10. Higher levels deactivate the sign in Start. The sign hides while the player bird is
 * inside its trigger and reappears when the bird leaves. disableTip, called once the missile
 * launches, turns off the collider and the flag so the sign stays hidden.
 */
using UnityEngine;

public class boboMissileTutorialScript : MonoBehaviour
{
	public Animation tutorialAnimation;
	
	// Automatically disable the popup if not within the first few levels
	private int currentLevelNum;
	private int tutorialPopupCutoffLevel = 10;
	private bool showTutorial = true;

	void Start()
	{
		Level level = LevelData.Instance.CurrentLevel;
		currentLevelNum = level.Index;
		
		if (currentLevelNum > tutorialPopupCutoffLevel) {
			gameObject.SetActive(false);
			showTutorial = false;
		} else transform.eulerAngles = new Vector3(0, 0, 0);
	}
	
	void OnTriggerEnter (Collider other) {
		if (showTutorial && other.transform.root.name == PlayerBirdScript.Instance.name) hideTip();
	}
	
	void OnTriggerExit (Collider other) {
		if (showTutorial && other.transform.root.name == PlayerBirdScript.Instance.name) showTip();
	}
	
	void hideTip () {
		// Fades the bounce animation's weight to 0 and the one-shot hide animation's weight to 1
		// over 0.5 s.
		tutorialAnimation.Blend("tutorial_sign_bounce_animation", 0, 0.5f);
		tutorialAnimation["tutorial_sign_hide_animation"].wrapMode = WrapMode.Once;
		tutorialAnimation.Blend("tutorial_sign_hide_animation", 1, 0.5f);
	}
	
	void showTip () {
		// Plays the appear animation once, then shifts weight from it to the looping bounce over 1
		// s.
		tutorialAnimation["tutorial_sign_appear_animation"].wrapMode = WrapMode.Once;
		tutorialAnimation.Play("tutorial_sign_appear_animation");
		tutorialAnimation.Blend("tutorial_sign_appear_animation", 0, 1f);
		tutorialAnimation.Blend("tutorial_sign_bounce_animation", 1, 1f);
	}
	
	public void disableTip () {
		gameObject.collider.enabled = false;
		showTutorial = false;
		hideTip();
	}
}
