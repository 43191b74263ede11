/*
 * Sets ringCompleted once a collider on layer 11 enters this trigger; Start resets it to false,
 * and nothing here clears it again.
 */
using UnityEngine;
using LORNEREX;

public class TutorialRingController : MonoBehaviour {

	public bool ringCompleted;
	
	// Use this for initialization
	void Start () {
		ringCompleted = false;
	}
	
	void OnTriggerEnter (Collider c) {
		if(c.gameObject.layer==11)
		{
			LORNEREX.Debug.LogTrace("Completed ring " + gameObject.name, LORNEREX.Debug.cat.Misc, gameObject);
			ringCompleted = true;
		}
	}
}
