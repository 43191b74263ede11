/*
 * Kills the parent RapidShooter the first time a collider from the player's hierarchy enters, then
 * disables its own collider for good.
 */
using UnityEngine;

public class RapidShooterDeathTrigger : MonoBehaviour 
{
	bool hasTriggered;
	public void OnTriggerEnter(Collider c)
	{
		if (hasTriggered || c.transform.root.name != PlayerBirdScript.Instance.transform.root.name)
		{
			return;
		}
		hasTriggered = true;
		transform.parent.gameObject.GetComponent<RapidShooter>().OnTriggerEnterDeath(c);
		GetComponent<Collider>().enabled = false;
	}
}
