/*
 * On enable, sets the player bird's feeling, voice-over and eye position through its
 * BirdAnimationController.
 */
using UnityEngine;

public class BBChangeBirdEmotion : MonoBehaviour {

	public BirdAnimationController.MorphAnimation morphAnimation;
	public BirdAnimationController.VoiceOvers voiceOver;
	public BirdAnimationController.EyePosition eyePosition;
	
	void OnEnable()
	{
		DoStuff();
	}
	
	void DoStuff()
	{
		// disable controller to be sure nothing else gets in the was
		PlayerBirdScript.Instance.GetComponent<BirdAnimationControllerPlayerBird>().enabled = false;
		PlayerBirdScript.Instance.GetComponent<BirdAnimationController>().RequestFeeling(morphAnimation, voiceOver, true);
		PlayerBirdScript.Instance.GetComponent<BirdAnimationController>().SetEyePosition(eyePosition);
		// re-enable the controller
		PlayerBirdScript.Instance.GetComponent<BirdAnimationControllerPlayerBird>().enabled = true;
		// Turning itself off means setting enabled again from outside repeats the whole change.
		enabled = false;
	}
}
