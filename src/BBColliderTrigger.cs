/*
 * Enables enterScript when a layer-11 collider enters and exitScript when one leaves. A null
 * script makes its side do nothing. With triggerOnlyOnce, enter and exit each fire at most once,
 * tracked by separate flags.
 */
using UnityEngine;

public class BBColliderTrigger : MonoBehaviour {

	public bool triggerOnlyOnce;
	public MonoBehaviour enterScript;
	public MonoBehaviour exitScript;

	bool enterTriggered;
	bool exitTriggered;

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.layer != 11)
		{
			return;
		}
		
		if(enterScript == null)
		{
			return;
		}
		
		// The null check comes before the flag is set, so a missing script never uses up the
		// single shot.
		if(triggerOnlyOnce && enterTriggered)
		{
			return;
		}
		
		enterTriggered = true;
		
		enterScript.enabled = true;
		
	}

	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.layer != 11)
		{
			return;
		}
		
		if(exitScript == null)
		{
			return;
		}
		
		if(triggerOnlyOnce && exitTriggered)
		{
			return;
		}
		
		exitTriggered = true;
		
		exitScript.enabled = true;
		
	}

}
