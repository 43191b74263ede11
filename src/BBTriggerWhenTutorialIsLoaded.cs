/*
 * Enables animated_object whenever TutorialTriggerController raises its tutorial-loaded event. It
 * subscribes in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;


public class BBTriggerWhenTutorialIsLoaded : MonoBehaviour {

	public MonoBehaviour animated_object;

	void Start () {

		TutorialTriggerController.OnTutorialLoadedEvent += HandleOnTutorialLoadedEvent;
	}
	
	void OnDestroy(){

		TutorialTriggerController.OnTutorialLoadedEvent -= HandleOnTutorialLoadedEvent;

	}
	
	void HandleOnTutorialLoadedEvent ()
	{
	
		animated_object.enabled = true;
	}

}
