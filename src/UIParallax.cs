/*
 * Moves this transform by how far objectToFollow has moved since Start, times
 * relativeParallaxSpeed. This runs in LateUpdate, after that object's movement for the frame.
 */
using UnityEngine;

public class UIParallax : MonoBehaviour {
	
	public Transform objectToFollow;
	public float relativeParallaxSpeed = 1;
	public bool restoreScale = false;
	protected Vector3 myOriginalPos;
	protected Vector3 objectOriginalPos;
	public UICamera uiCamera;
	
	void Start() {
		myOriginalPos = transform.position;
		objectOriginalPos = objectToFollow.position;
		
		if(restoreScale) {
			
			// For example, speed 1 with y scale 0.5 becomes speed 2, and the starting y is doubled
			// too.
			relativeParallaxSpeed = relativeParallaxSpeed / transform.localScale.y;
			myOriginalPos.y *= relativeParallaxSpeed;
			transform.localScale = Vector3.one;
		}
	}

	void LateUpdate() 
	{		
		Vector3 objectDistance = objectToFollow.position - objectOriginalPos;
		Vector3 myNewPos = myOriginalPos + (objectDistance * relativeParallaxSpeed);
		transform.position = myNewPos;
	}
}
