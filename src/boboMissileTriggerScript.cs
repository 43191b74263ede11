/*
 * Lets the player bird fire the missile by touching a button trigger. If the zeppelin is tailing,
 * the touch launches the missile and hides the tutorial tip. It then leaves the button pressed and
 * deactivates the trigger. Otherwise the button dips for 1 s and re-arms. The triggered flag
 * blocks re-entry while a press is in progress.
 */
using UnityEngine;
using System.Collections;

public class boboMissileTriggerScript : MonoBehaviour
{
	public boboMissileMainScript mainScript;
	public GameObject buttonObj;
	public boboMissileTutorialScript tutorialScript;
	[HideInInspector] public zeppelinMotionScript zMain;
	
	private bool triggered = false;
	private IEnumerator toggleCoroutine;
	
	void OnTriggerEnter(Collider other)
	{
		// Compares the name of the entering object's root with the player bird's name.
		if (triggered || other.transform.root.name != PlayerBirdScript.Instance.name) return;
		
		if (toggleCoroutine != null) StopCoroutine(toggleCoroutine);
		
		if (zMain.zeppelinTailing) {
			MasterAudio.PlaySound3DAtTransform(Sounds.ZeppelinSounds.birdTriggersMissile, PlayerBirdScript.Instance.transform, 1f, null, 0.0f);
			triggered = true;
			mainScript.launchMissile();
			tutorialScript.disableTip();
			
			buttonObj.transform.localPosition = new Vector3(0, -0.4f, 0);
			gameObject.SetActive(false);
		} else {
			triggered = true;
			toggleCoroutine = buttonToggle();
			StartCoroutine(toggleCoroutine);
		}
	}
	
	IEnumerator buttonToggle () {
		// Pressed for one second, then raised again. Clearing triggered lets a later touch try
		// again.
		buttonObj.transform.localPosition = new Vector3(0, -0.4f, 0);
		yield return new WaitForSeconds(1f);
		buttonObj.transform.localPosition = new Vector3(0, 0, 0);
		triggered = false;
	}
}
