/*
 * Goal state: the bird is frozen in place, moved to the tent's dance marker and turned according
 * to the marker's yaw. A missing tent, tent start script or marker sets the dancing mode to Error
 * and leaves the bird where it is. In every case its meshes are then hidden through the Invisible
 * state script, which must be a BirdStateInvisible.
 */
using System.Collections.Generic;
using UnityEngine;
using LORNEREX;

public class BirdStateGoal : BirdStateBase {
	public enum DancingMode {
		None,
		OneStar,
		TwoStars,
		ThreeStars,
		OtherPlayerScore,
		Error
	}

	DancingMode dancingMode;
	float lastModeChangeTime;
	float fromX, toX;
	float fromRotate ,toRotate;
	float jumpHeight;
	float fromFacing, toFacing;
	float state;
	float speed;
	List<Transform> wheelTransforms;
	float wheelRotateAmount;
	bool fallen;

	public override void EnterState(Object param = null) {
		// Stop the bird from moving and rotating
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		rigidbody.velocity = Vector3.zero;
		playerBirdScript.birdAnimationController.RequestFeeling(BirdAnimationController.MorphAnimation.Happy);
		
		// Select dancing type based on bird status
		dancingMode = DancingMode.None;

		TentScript tent = TentScript.Instance;
		if (tent != null) {
			TentStartScript ts = TentStartScript.Instance;
			if (ts != null) {
				Transform t = ts.getBirdDancePositionMarker();
				if (t != null) {
					// Get relation of chicken position to the ground
					playerBirdScript.transform.position = t.position;
					Vector3 rot = t.rotation.eulerAngles;
					// eulerAngles gives a y from 0 to 360, so this picks yaws under 90 or over
					// 270: a yaw of 30 turns to 210 and faces Right, while a yaw of 180 keeps the
					// marker rotation and faces Left.
					if ((rot.y > -90 && rot.y < 90) || rot.y > 270) {
						playerBirdScript.transform.rotation = Quaternion.Euler(rot + new Vector3(0, 180, 0));
						playerBirdScript.setBirdBodyDirectionInstantly(PlayerBirdScript.Directions.Right);
					} else {
						playerBirdScript.transform.rotation = t.rotation;
						playerBirdScript.setBirdBodyDirectionInstantly(PlayerBirdScript.Directions.Left);
					}					
					// Same position than Tent
					playerBirdScript.outerHolder.transform.position = tent.transform.position;
					toX = fromX = playerBirdScript.outerHolder.transform.localPosition.x; // Start dancing from the current position
					fromRotate = toRotate = toFacing = 0; // Start dancing with no rotation
					// Start timing
					state = 1;
				} else {
					dancingMode = DancingMode.Error;
				}
			} else {
				dancingMode = DancingMode.Error;
			}
		} else {
			dancingMode = DancingMode.Error;
		}

		fallen = false;
		
		// Make bird invisible
		((BirdStateInvisible)playerBirdScript.getBirdStateScript(BirdState.Invisible)).setBirdInvisible();

	}

	public override void LeaveState() {
		// Leaving is not expected here, so this only logs a warning.
		UnityEngine.Debug.LogWarning("Bird is leaving Goal state?");
	}
	
	public override void UpdateState() {
	}

	public void setDancingMode(int byStarCount) {
	}
}
