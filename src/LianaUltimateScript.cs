/*
 * Sets up a swinging rope. Start limits every child rigidbody to the XY plane with only Z rotation
 * free, then adds a push on the rope end whose direction and strength come from the level-design
 * fields. RemoveConstantForce destroys that push and clears grabFirstTime, and waveRope pushes one
 * given link.
 */
using UnityEngine;

public class LianaUltimateScript : MonoBehaviour
{
	//strength of bird movements
	public float birdWavingForce;
	public float birdJumpingForce;

	[HideInInspector]
	public bool isNewGrabToPossible = true;
	[HideInInspector]
	public bool grabFirstTime = true;
	[HideInInspector]
	public RopeForceState forceState;
	[HideInInspector]
	public RopeForceDirection forceDirection;

	Transform Rope1_End;
	Transform Rope1_Start;
	Transform liana;

	ConstantForce cf;

	// Use this for initialization
	void Awake ()
	{
		// Found by child name, so the object needs children named Rope1_End and Rope; Start uses
		// both.
		Rope1_End = this.transform.Find ("Rope1_End");
		liana = this.transform.Find ("Rope");
	}
	void Start ()
	{
		//calms rigids
		foreach (Rigidbody rg in liana.GetAllComponentsInChildren<Rigidbody>()) {
			rg.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		}

		//add constant force from level design
		cf = Rope1_End.gameObject.AddComponent<ConstantForce> ();
		float cfValue = 500;
		Vector3 cfDir = Vector3.left + Vector3.up;
		if(forceDirection == RopeForceDirection.Right)
			cfDir = Vector3.right + Vector3.up;

		// With direction None the ConstantForce is still added, but its force is never set.
		if(forceDirection == RopeForceDirection.None)
			return;

		if(forceState == RopeForceState.Light)
			cfValue = 100;
		if(forceState == RopeForceState.Strong)
			cfValue = 1000;

		// The push is diagonal, up-left or up-right, scaled 500 by default, 100 for Light and 1000
		// for Strong; Strong with Right gives (1000, 1000, 0).
		cf.force = cfDir * cfValue;
	}

	//method for removing constant force after first grab
	public void RemoveConstantForce ()
	{
		Destroy (cf);
		grabFirstTime = false;
	}

	//method for waving
	public void waveRope (Vector3 force, Transform link)
	{
		link.rigidbody.AddForce (force);
	}

}
