/*
 * Forwards model animation events to the RapidShooter two levels up.
 */
using UnityEngine;

public class RapidShooterAnimationHandler : MonoBehaviour
{
	public void animationEvent(string eventName)
	{
		transform.parent.parent.gameObject.GetComponent<RapidShooter>().animationEvent(eventName);
	}
}
