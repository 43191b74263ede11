/*
 * Flight state: each update adds upward velocity while fly is held, applies side movement, caps
 * drop and climb speed and tilts the body toward a target angle. UpdateState checks its exits
 * first: it goes to Wheels when a wheel touches ground with fly released, or to WheelsNotGrounded
 * once fly has stayed released for the set delay. A facing saved when the bird turns toward the
 * camera is restored in LeaveState.
 */
using UnityEngine;

public class BirdStateAir: BirdStateBase {
	public bool turnBirdFacingToCameraIfNotMovingHorizontally = false;
	public float upLimit = 12f;
	public float dropTopSpeed = 30f;
	public float sideTopSpeed = 14f;
	public float secondsToLeaveFlyModeAfterReleasingFlyButton= 1.5f; // -1 if don't want the bird to go to the WheelsNotGrounded state

	/// <summary>
	/// Refreshed on each update with fly held; the leave delay in UpdateState counts from it.
	/// </summary>
	private float flyButtonLastPressedTime;
	/// <summary>
	/// Refreshed when applySideMovement reports a side force; turning to face the camera waits 3
	/// seconds past it.
	/// </summary>
	private float lastTimeSideForceAdded;
	private bool flyForceAdded = false;
	private PlayerBirdScript.Directions normalBodyDirections;

	private float _sideTopSpeed {
		get {
			return sideTopSpeed + playerBirdScript.birdBoosterParameters.actualSideForceGear;
		}
	}
	
	public override void EnterState(Object param = null) {		
		rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
		playerBirdScript.birdAudioController.FadeFalling();
		flyButtonLastPressedTime = lastTimeSideForceAdded = Time.time;
		startFlappingWings();

		reduceFallSpeed();
		
		// Use normal facing.
		normalBodyDirections = PlayerBirdScript.Directions.None;
	}
	
	public override void LeaveState() {
		stopFlappingWings();
		
		// Turn bird facing back to normal here.
		if (playerBirdScript.getBodyDirection() == PlayerBirdScript.Directions.None) {
			playerBirdScript.changeBirdBodyDirection(normalBodyDirections, false);
		}
	}

	public override void UpdateState() {
		// Change the state
		if (playerBirdScript.TestAnyWheelTouchTheGround() && !playerBirdScript.inputControls.inputFlyUp) {
			playerBirdScript.ChangeBirdState(BirdState.Wheels);
			return;
		}
		// With the default 1.5, releasing fly at t=10 leaves at t=11.5 unless a wheel lands first;
		// a negative value turns this exit off.
		if (secondsToLeaveFlyModeAfterReleasingFlyButton >= 0 && 
		    Time.time >= flyButtonLastPressedTime + secondsToLeaveFlyModeAfterReleasingFlyButton && 
		    !playerBirdScript.inputControls.inputFlyUp) {
			playerBirdScript.ChangeBirdState(BirdState.WheelsNotGrounded);
			return;
		} 

		playerBirdScript.limitDropSpeed(dropTopSpeed);
		AddFlyForce();
		
		// Use facing to the camera if bird does not move horizontally
		if (turnBirdFacingToCameraIfNotMovingHorizontally) {
			if (Time.time > lastTimeSideForceAdded + 3f) {
				if (Mathf.Abs(playerBirdScript.rigidbody.velocity.x) < 0.3f) {
					PlayerBirdScript.Directions old = playerBirdScript.changeBirdBodyDirection(PlayerBirdScript.Directions.None, false);
					// Only a real direction is saved, so later turns while already facing the
					// camera keep the old facing for LeaveState.
					if (old != PlayerBirdScript.Directions.None) {
						normalBodyDirections = old;
					}
				}
			}
		}
		playerBirdScript.updateBirdBodyDirection();

		
		// Rotate the bird if it's in the air (not grounded)
		if (playerBirdScript.birdSubState != BirdSubState.Unconscious) {
			float toRotate = playerBirdScript.GetTargetRotatioAngleForBird(true);
			Vector3 newEulers = transform.localEulerAngles;
			newEulers.z = Mathf.LerpAngle(newEulers.z, toRotate, Time.fixedDeltaTime * 3f);
			transform.localEulerAngles = newEulers;
		}
		
		limitUpSpeed(upLimit);

		// Move flap effect nearer the ground
		Vector3 newPosition = Vector3.Lerp(PlayerBirdScript.Instance.birdMeshHolder.localPosition, Vector3.up * 0.075f, 0.05f);
		PlayerBirdScript.Instance.birdMeshHolder.localPosition = newPosition;
		PlayerBirdScript.Instance.hatHolder.localPosition = newPosition;
	}
	
	public void AddFlyForce() {
		// Reset on each call, so isFlyForceAdded is true only for the update that applied the
		// force.
		flyForceAdded = false;
		if (playerBirdScript.birdSubState != BirdSubState.Unconscious) {
			if (playerBirdScript.inputControls.inputFlyUp) {
				rigidbody.AddForce(Vector3.up * Time.fixedDeltaTime * playerBirdScript.dynamicUpForce, ForceMode.VelocityChange);
				flyForceAdded = true;
				flyButtonLastPressedTime = Time.time;
			}

			if (playerBirdScript.applySideMovement(_sideTopSpeed, false)) {
				lastTimeSideForceAdded = Time.time;
			}
		}
	}
	
	public void limitUpSpeed(float limit) {
		if (rigidbody.velocity.y > limit) {
			Vector3 v = rigidbody.velocity;
			// Eases instead of clamping: the new y is (2y + limit) / 3, so with limit 12 a y of 24
			// becomes 20, then about 17.3.
			v.y *= (2f + limit / rigidbody.velocity.y) / 3f;
			rigidbody.velocity = v;
		}
	}
	
	public override NitroAction usingNitro () {
		return NitroAction.NormalNitroAction;
	}
	
	public bool isFlyForceAdded() {
		return flyForceAdded;
	}

	void startFlappingWings() {
		playerBirdScript.birdAnimationController.PlayAnimation("bird_Fly");
	}

	void stopFlappingWings() {
		playerBirdScript.birdAnimationController.PlayAnimation("bird_ToFly");
	}

	/// <summary>
	/// Adds back half the downward speed, capped at 10: at a y of -30 it adds 10, giving -20; when
	/// rising it adds nothing.
	/// </summary>
	void reduceFallSpeed() {
		// Provide initial force to reduce falling speed (but not too much)
		rigidbody.AddForce(0, Mathf.Clamp(-rigidbody.velocity.y * 0.5f, 0f, 10f), 0, ForceMode.VelocityChange);
	}
}
