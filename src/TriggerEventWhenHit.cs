/*
 * Runs inspector-assigned delegate lists when a collider named "bodyTrigger" on layer 11 enters or
 * leaves this object's trigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerEventWhenHit : MonoBehaviour {

	[HideInInspector]
	public List<EventDelegate> onTriggerEnter = new List<EventDelegate>();

	[HideInInspector]
	public List<EventDelegate> onTriggerExit = new List<EventDelegate>();
	
	
	/// <summary>
	/// Both the layer and the name must match; every other collider is ignored.
	/// </summary>
	private void OnTriggerEnter(Collider c) {
		if (c.gameObject.layer == 11 && c.gameObject.name == "bodyTrigger") {
			EventDelegate.Execute(onTriggerEnter);
		}
	}
	
	private void OnTriggerExit(Collider c) {
		if (c.gameObject.layer == 11 && c.gameObject.name == "bodyTrigger") {
			EventDelegate.Execute(onTriggerExit);
		}
	}
}
