/*
 * Plays the animator state "Start" the first time a collider on layer 11 enters this trigger.
 */
using UnityEngine;
using LORNEREX;

public class TutorialGameObjectAnimationTrigger : MonoBehaviour {
	
	public Animator animatorRoot;
	
	private bool hasTriggered;
	
	public void OnTriggerEnter(Collider c)
	{
		if(hasTriggered)
		{
			return;
		}
		if(c.gameObject.layer != 11)
		{
			return;
		}
		
		hasTriggered = true;
		
		animatorRoot.Play("Start");
	}
}
