/*
 * Enables the assigned ActorController when a collider on layer 11 enters this trigger. With
 * triggerOnlyOnce set, this happens only the first time.
 */
using UnityEngine;

public class ActorColliderTrigger : MonoBehaviour {

	public bool triggerOnlyOnce;
	public ActorController animController;
	
	private bool alreadyTriggered;

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.layer != 11)
		{
			return;
		}
		
		if(triggerOnlyOnce && alreadyTriggered)
		{
			return;
		}
		
		alreadyTriggered = true;
		
		animController.enabled = true;
		
	}

}
