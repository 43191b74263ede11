/*
 * State after a bobopult launch: fly input hands over to the Air state, and landing on wheels is
 * only checked once the bird is 3 units from where the state began, so it can't land at once on
 * the launcher. Falling gets extra downward pull, and side movement can be auto-pressed to the
 * right.
 */
using UnityEngine;

public class BirdStateBobopultLaunched : BirdStateBase {
	public float dropTopSpeed = 30f;
	public float sideTopSpeed = 18f;
	public float minimumGroundDistanceForJump = 0.3f;
	
	private enum AutoPress
	{
		Disabled = 0,
		EnabledNotHoldingControls,
		EnabledHoldingControls
	}

	private Vector3 startPosition;
	private bool testWheelsOnGround;
	private AutoPress autoPressRightButton;

	private float _sideTopSpeed {
		get {
			return sideTopSpeed + playerBirdScript.birdBoosterParameters.actualSideForceGear;
		}
	}

	public override void EnterState(Object param = null) {
		rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;

		startPosition = transform.position;
		testWheelsOnGround = false;

		// Auto-press starts only when the current bobopult is the basic one.
		autoPressRightButton = AutoPress.Disabled;
		if (PlayerData.OwnUser.CurrentBobopult == "bobopult_basic") {
			autoPressRightButton = AutoPress.EnabledHoldingControls;
		}
	}

	public override void UpdateState() {
		if (playerBirdScript.inputControls.inputFlyUp) { 
			playerBirdScript.ChangeBirdState(BirdState.Air);
			return;
		}
		
		// The bird should not land on top of the bobopult (wheels) before it has flied a bit so test if it has flown some distance away.
		if (!testWheelsOnGround && Vector3.Distance(transform.position, startPosition) >= 3f) {
			testWheelsOnGround = true;
		}

		if (testWheelsOnGround && playerBirdScript.TestAnyWheelTouchTheGround()) {
			playerBirdScript.ChangeBirdState(BirdState.Wheels);
			return;
		}

		// Auto-press stays on while right is held and survives letting go; pressing left turns it
		// off, and after letting go any input turns it off. It stays off until the next
		// EnterState.
		if (autoPressRightButton == AutoPress.EnabledHoldingControls) {
			if (playerBirdScript.inputControls.inputMoveDirection == InputMoveDirection.None) {
				autoPressRightButton = AutoPress.EnabledNotHoldingControls;
			} else if (playerBirdScript.inputControls.inputMoveDirection == InputMoveDirection.Left) {
				autoPressRightButton = AutoPress.Disabled;
			}
		} else if (autoPressRightButton == AutoPress.EnabledNotHoldingControls) {
			if (playerBirdScript.inputControls.isAnyInput()) {
				autoPressRightButton = AutoPress.Disabled;
			}
		}
		
		
		// Extra fall pull of 6 per second of fixed time: with a 0.02 step that is 0.12 each update
		// while falling.
		if (rigidbody.velocity.y < 0) {
			rigidbody.AddForce(new Vector3(0, -1f * 6f * Time.fixedDeltaTime, 0), ForceMode.VelocityChange);
		}

		// If going down too fast, show getting scared a little
		if (rigidbody.velocity.y < -20) {
			playerBirdScript.birdAnimationController.RequestFeeling(BirdAnimationController.MorphAnimation.None, BirdAnimationController.VoiceOvers.Fall);
		}
		
		// Rotate the bird forward direction            
		float toRotate = playerBirdScript.GetTargetRotatioAngleForBird(true);
		Vector3 newEulers = transform.localEulerAngles;
		// Turns at rate 2, slower than the Air state's rate of 3.
		if (newEulers.z != toRotate) {
			newEulers.z = Mathf.LerpAngle(newEulers.z, toRotate, Time.fixedDeltaTime * 2f);
			transform.localEulerAngles = newEulers;
		}

		playerBirdScript.limitDropSpeed(dropTopSpeed);
		
		if (playerBirdScript.birdSubState != BirdSubState.Unconscious) {
			playerBirdScript.applySideMovement(_sideTopSpeed, autoPressRightButton != AutoPress.Disabled);
		}
		playerBirdScript.updateBirdBodyDirection();
	}

	public override void Jump(BirdState balloonButtonDownStartState) {
		// Jumping is only allowed within minimumGroundDistanceForJump (0.3 by default) of the
		// ground.
		if (playerBirdScript.getCurrentGround().getGroundDistance (true) <= minimumGroundDistanceForJump) {
			playerBirdScript.addJumpForce ();
		}
	}

	public override NitroAction usingNitro () {
		return NitroAction.NormalNitroAction;
	}
}
