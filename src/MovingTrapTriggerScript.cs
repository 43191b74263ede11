/*
 * Moves and rotates a set of objects once the player's bodyTrigger enters; the arrays are
 * parallel, with one entry per movingObject index. After its triggerTime, each object is pushed
 * every physics step until it has travelled movingAmount and turned rotateAmount degrees. When
 * every object reports ready, the trap stops and never rearms.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovingTrapTriggerScript : MonoBehaviour {
	
	
	public GameObject[] movingObject;
	
	private List<Vector3>    startingPosition = new List<Vector3>();
	private List<Vector3>    startingRotation = new List<Vector3>();
		
	
	public Vector3[] movingAmount;
	public Vector3[] movingVelocity;
	
	public bool[] stabileVelocity;
	public float[] maxVelocity;
	
	public Vector3[] rotateAmount;
	public Vector3[] rotateVelocity;
	
	public float[] triggerTime;
	
	private List<Vector3> force = new List<Vector3>();
	private List<Vector3> rotateForce = new List<Vector3>();
	private List<bool> firstMove = new List<bool>();
	
	private bool startMovingObject;
	
	private int mAmountLength;
	private int sVelocityLength;
	private int mVelocityLength;
	private int maxVelocityLength;
	private int rAmountLength;
	private int rVelocityLength;
	
	private float time;
	
	private bool triggerHappened;
	
	private bool moved;
	
	void Awake (){
	
		startMovingObject = false;	
		triggerHappened = false;
		
		foreach (GameObject o in movingObject) {
			if (o == null) continue;
			
			// Static flags are cleared on the object, its children and its grandchildren so their
			// transforms can be moved at runtime.
			if (o.isStatic == true){
				o.isStatic = false;
				
				foreach(Transform child in o.GetComponentInChildren<Transform>())
				{
					child.gameObject.isStatic = false;
					foreach(Transform loveChild in child.GetComponentInChildren<Transform>())
					{
						loveChild.gameObject.isStatic = false;
					}
				}
			}
		}
		
		
		
		
		
		// Storing Length-1 makes "length >= index" in FixedUpdate mean that the array has an entry
		// at that index.
		mAmountLength = movingAmount.Length-1;
		sVelocityLength = stabileVelocity.Length-1;
		mVelocityLength = movingVelocity.Length-1;
		maxVelocityLength = maxVelocity.Length-1;
		rAmountLength = rotateAmount.Length-1;
		rVelocityLength = rotateVelocity.Length-1;
		
	
	}
	
	void SetStartingValues (){
		firstMove = new List<bool>();
		rotateForce = new List<Vector3>();
		startingPosition = new List<Vector3>();
		startingRotation = new List<Vector3>();
		
		force = new List<Vector3>();
		foreach (GameObject o in movingObject) {
			if (o == null) continue;
		
			// Angles just under 360 are snapped to 0, so a near-zero start does not read as a
			// 360-degree difference later.
			if (o.transform.eulerAngles.x > 359.5f){
				o.transform.eulerAngles = new Vector3 (0,o.transform.eulerAngles.y,o.transform.eulerAngles.z);
			}
			if (o.transform.eulerAngles.y > 359.5f){
				o.transform.eulerAngles = new Vector3 (o.transform.eulerAngles.x,0,o.transform.eulerAngles.z);
			}
			if (o.transform.eulerAngles.z > 359.5f){
				o.transform.eulerAngles = new Vector3 (o.transform.eulerAngles.x,o.transform.eulerAngles.y,0);
			}
			
			startingPosition.Add(o.transform.position);
			startingRotation.Add(o.transform.eulerAngles);
			
			
			force.Add (Vector3.zero);
			rotateForce.Add (Vector3.zero);
			
			firstMove.Add (true);
			
		}
		
	}
	
	void FixedUpdate (){
		
		if (startMovingObject == true){
			
		
			time += Time.deltaTime;
			
			int index = 0;
			int readyObjectCount = 0;
			
			foreach (GameObject o in movingObject) {
				if (o == null) {
					index++;
					continue;
				}
			
				//Waiting for a specific time
				if (time < triggerTime[index])
				{
					index++;
					continue;
				}
				
				if(mAmountLength >= index && sVelocityLength >= index && mVelocityLength >= index && maxVelocityLength >= index && rAmountLength >= index && rVelocityLength >= index)
				{
					// RIGHT LEFT //
					moved = false;
					// Movement stops once the distance from the start reaches the length of
					// movingAmount; an all-zero movingAmount never moves.
					if (!((o.transform.position - startingPosition[index]).sqrMagnitude >= movingAmount[index].sqrMagnitude)){ //useful when only one is checked
						if (stabileVelocity[index] == false){
							
							// Without stabileVelocity, the step grows by 1% of movingVelocity
							// until it reaches maxVelocity: velocity (1,0,0) with a max of 0.05
							// gives steps of 0.01, 0.02 up to 0.05, then stays at 0.05.
							if(force[index].sqrMagnitude < maxVelocity[index]*maxVelocity[index])
							{
								force[index] += movingVelocity[index]*0.01f;
							}
							
						} else {
							force[index] = movingVelocity[index];
						}
						
						o.transform.position += force[index];
						if (o.rigidbody != null && o.rigidbody.velocity != Vector3.zero){
							firstMove[index] = false;
						}
						moved = true;
					}
					
					
					// ROTATE //
					float totalDegrees = (o.transform.eulerAngles - startingRotation[index]).magnitude;
					
					// Euler angles wrap into 0–360, so turning by -10 reads as 350; 360 minus that
					// recovers 10.
					if (isThereNegative(rotateVelocity[index]) == true && totalDegrees != 0f){
						totalDegrees = 360 - totalDegrees;
					}
					
					
					
					// The limit is the largest rotateAmount component, compared against the length
					// of the whole angle difference.
					if (totalDegrees < getHighest(rotateAmount[index])){
						if (o.rigidbody != null)
							o.rigidbody.isKinematic = true;										
						if (stabileVelocity[index] == false){
							
							
							
							// Rotation ramps in 10% steps of rotateVelocity but uses the same
							// maxVelocity cap as movement.
							if(rotateForce[index].sqrMagnitude < maxVelocity[index]*maxVelocity[index])
							{
								
								// Rotation keeps its own force entry, separate from movement.
								rotateForce[index] += rotateVelocity[index]*0.1f;
								
							}
						} else {
							rotateForce[index] = rotateVelocity[index];
						}
						
						o.transform.eulerAngles += rotateForce[index];
						
					} 
					else if (moved == false)
					{
						// An object counts as ready only when its rotation is done and it did not
						// move this step.
						readyObjectCount++;
					}
					
					index++;
				}else
				{
					// Objects without an entry in every array are skipped and counted as ready at
					// once.
					index++;
					readyObjectCount++;
				}
			}
			
			// Once stopped, triggerHappened keeps OnTriggerEnter from starting the trap again.
			if (readyObjectCount == movingObject.Length && triggerHappened == false)
			{
				
				startMovingObject = false;
				triggerHappened = true;
			}
			
		}
	}
	
	void OnTriggerEnter (Collider c){
		if (c.transform.name == "bodyTrigger") {
			if (startMovingObject == false && triggerHappened == false){
				SetStartingValues ();
				time = 0.0f;
				
				startMovingObject = true;
			}
		}
			
	}
	
	float getHighest (Vector3 v){
		return Mathf.Max(v.x, Mathf.Max(v.y, v.z));
	}
		
	bool isThereNegative (Vector3 v){
		if (v.x < 0 || v.y < 0 || v.z < 0){
			return true;
		} else {
			return false;
		}
	}
	
}
