using UnityEngine;

/// <summary>
/// Driving state, for both Wheels (on the ground) and WheelsNotGrounded (dropping or jumping). On
/// the ground the side buttons set the wheel torque, which speeds the bird up to its top speed,
/// and steering against the motion brakes; off the ground the side buttons steer it as in the
/// air. Holding the fly button switches to Air.
/// </summary>
public class BirdStateWheels : BirdStateBase {
	/// <summary>
	/// Set while the bird is frozen: the wheels neither drive nor roll.
	/// </summary>
	public static bool ForceToStopWheelsRotating;

	public float brakeTorqueMultiplier = 2f; // braking by steering against the motion, in wheel torques
	public float rollingFriction = 2f; // speed lost per second when neither driving nor braking
	public float dropTopSpeed = 30f;

	[HideInInspector] public bool ignoreTorque; // set by autopilots, which set the torques themselves
	[HideInInspector] public float extraBrakeTorque;
	[HideInInspector] public GameObject birdRotatingInsideThis; // a rotating gear the bird rolls inside, which counts as ground
	[HideInInspector] public Vector3 birdRotatingInsideThisContactPosition;

	public override void EnterState(Object param = null) {
		rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
	}

	public override void UpdateState() {
		PlayerBirdScript bird = playerBirdScript;
		if (bird.inputControls.inputFlyUp) {
			bird.ChangeBirdState(BirdState.Air);
			return;
		}

		bool grounded = birdRotatingInsideThis != null || bird.TestAnyWheelTouchTheGround();
		BirdState wheelsState = grounded ? BirdState.Wheels : BirdState.WheelsNotGrounded;
		if (bird.birdState != wheelsState) {
			bird.ChangeBirdState(wheelsState);
		}

		InputMoveDirection input = bird.inputControls.inputMoveDirection;
		float sign = input == InputMoveDirection.Right ? 1f : (input == InputMoveDirection.Left ? -1f : 0f);
		if (!ignoreTorque) {
			bool braking = sign * rigidbody.velocity.x < 0f;
			bird.ChangeWheelTorque(sign * bird.dynamicWheelTorque);
			bird.ChangeBrakeTorque(braking ? bird.dynamicWheelTorque * brakeTorqueMultiplier * bird.birdBoosterParameters.actualBrakeTorqueMultiplier : 0f);
			if (braking && grounded && Mathf.Abs(rigidbody.velocity.x) > 2f) {
				bird.birdAudioController.BirdBrakes();
			}
			if (sign != 0f) {
				bird.changeBirdBodyDirection(sign > 0f ? PlayerBirdScript.Directions.Right : PlayerBirdScript.Directions.Left, false);
			}
		}

		if (grounded) {
			drive();
		} else {
			bird.limitDropSpeed(dropTopSpeed);
			bird.applySideMovement(bird.groundTopSpeed, false);
		}

		// Lie along the ground, or lean with the climb or drop in the air.
		Vector3 newEulers = transform.localEulerAngles;
		newEulers.z = Mathf.LerpAngle(newEulers.z, bird.GetTargetRotatioAngleForBird(!grounded), Time.fixedDeltaTime * (grounded ? 10f : 2f));
		transform.localEulerAngles = newEulers;
		bird.updateBirdBodyDirection();
	}

	/// <summary>
	/// The motor speeds the bird up to its top speed but never slows a bird that a ramp or a
	/// platform pushed faster; the brakes, or rolling when idle, slow it down.
	/// </summary>
	void drive() {
		PlayerBirdScript bird = playerBirdScript;
		float dt = Time.fixedDeltaTime;
		Vector3 v = rigidbody.velocity;
		float accel = ForceToStopWheelsRotating ? 0f : bird.currentWheelTorque * bird.wheelTorqueToAcceleration;
		float topSpeed = bird.groundTopSpeed * bird.birdBoosterParameters.actualGroundTopSpeedMultiplier + bird.birdBoosterParameters.actualSideForceGear;
		if (accel != 0f) {
			float sign = Mathf.Sign(accel);
			if (v.x * sign < topSpeed) {
				v.x = sign * Mathf.Min(v.x * sign + Mathf.Abs(accel) * dt, topSpeed);
			}
		}

		float brake = (bird.currentBrakeTorque + extraBrakeTorque) * bird.wheelTorqueToAcceleration;
		if (ForceToStopWheelsRotating) {
			v.x = 0f;
		} else if (brake > 0f) {
			v.x = Mathf.MoveTowards(v.x, 0f, brake * dt);
		} else if (accel == 0f) {
			v.x = Mathf.MoveTowards(v.x, 0f, rollingFriction * dt);
		}
		rigidbody.velocity = v;
	}

	public override void Jump(BirdState balloonButtonDownStartState) {
		// A tap that began on the ground still jumps if the wheels have just left it.
		if (balloonButtonDownStartState == BirdState.Wheels || playerBirdScript.birdState == BirdState.Wheels) {
			playerBirdScript.addJumpForce();
		}
	}

	public override NitroAction usingNitro() {
		return NitroAction.NormalNitroAction;
	}
}
