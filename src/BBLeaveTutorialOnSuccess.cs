/*
 * On enable, calls TutorialTriggerController.LeaveTutorialOnSuccess, then disables itself.
 */
using UnityEngine;

public class BBLeaveTutorialOnSuccess : MonoBehaviour {

	void OnEnable(){

		TutorialTriggerController.LeaveTutorialOnSuccess();
		
		enabled = false;
	}

}
