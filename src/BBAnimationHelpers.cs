/*
 * One-shot mode switch for the tutorial that runs each time the component is enabled and then
 * disables itself. Play mode hides the tutorial overlay, restores the control buttons and menus,
 * and re-enables the bird's input events. Animation mode shows the chosen tutorial buttons, hides
 * the controls and menus, brings in the bars and blocks input.
 */
using UnityEngine;

public class BBAnimationHelpers : MonoBehaviour {

	public bool changeToAnimationMode = false;
	public bool changeToPlayMode = false;
	public bool showContinueButton = false;
	public bool showFlyButton = false;
	public bool showJumpButton = false;
	
	void OnEnable()
	{
		if(changeToPlayMode)
		{
			IngameGUIUpdate.Instance.tutorialDisplayController.DisableFastForwardTutorial();
			IngameGUIUpdate.Instance.tutorialDisplayController.tutorialDisplayHolder.SetActive(false);
			IngameGUIUpdate.Instance.ShowControlButtonsImmediately();
			IngameGUIUpdate.Instance.FadeInMenusCompletely();
			PlayerBirdScript.Instance.GetComponent<InputButtons>().disableAllEvents = false;
		}

		// If both flags are set, play mode runs first and animation mode then overrides it, so
		// input ends up disabled.
		if(changeToAnimationMode)
		{
			TutorialDisplayController.Instance.tutorialFlyButton.SetActive(showFlyButton);
			TutorialDisplayController.Instance.tutorialJumpButton.SetActive(showJumpButton);
			IngameGUIUpdate.Instance.HideAndDisableControlButtonsImmediately();
			IngameGUIUpdate.Instance.tutorialDisplayController.MakeBarsAppear();
			IngameGUIUpdate.Instance.tutorialDisplayController.EnableFastForwardTutorial();
			IngameGUIUpdate.Instance.FadeOutMenusCompletely();
			PlayerBirdScript.Instance.GetComponent<InputButtons>().disableAllEvents = true;
		}

		enabled = false;
	}
}
