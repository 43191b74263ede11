using System.Collections;
using UnityEngine;

/// <summary>
/// The player's bird. It holds birdState and birdSubState and drives the BirdState* components on
/// its object: ChangeBirdState leaves the old state's component and enters the new one, and the
/// current one's UpdateState runs every physics step. It moves the rigidbody plainly (side
/// movement, jumps and nitro change its velocity; the ground is found by a raycast down, and the
/// bird rests on it since the physics has no contacts) and fires EnvironmentManager's player
/// events: mode and sub state changes, the first move, nitro, the tent reached and death.
/// </summary>
public class PlayerBirdScript : MonoBehaviour
{
	public enum Directions { None, Left, Right }

	public static PlayerBirdScript Instance;
	public static GameObject gObj;

	[HideInInspector] public BirdState birdState = BirdState.Init;
	[HideInInspector] public BirdSubState birdSubState = BirdSubState.Normal;

	[HideInInspector] public InputButtons inputControls;
	[HideInInspector] public BirdAnimationController birdAnimationController;
	[HideInInspector] public BirdAudioController birdAudioController;
	[HideInInspector] public BirdBoosterParameters birdBoosterParameters;
	[HideInInspector] public BirdMaterialController birdMaterialController;

	// Looked up by name under the bird when not set in the inspector.
	public Transform bodyParts;
	public Transform outerHolder;
	public Transform birdMeshHolder;
	public Transform hatHolder;
	public Transform effects;
	public GameObject balloon;
	public GameObject[] newWheels;

	public float upForce = 25f; // fly button: upward speed gained per second
	public float wheelTorque = 30f;
	public float wheelTorqueToAcceleration = 0.5f; // speed gained per second for each unit of wheel torque
	public float groundTopSpeed = 15f;
	public float sideAcceleration = 20f;
	public float jumpSpeed = 9f;
	public float wheelsGroundDistance = 0.5f; // height of the bird's origin over the ground when resting on its wheels
	public float wheelsGroundTolerance = 0.15f;
	public float nitroSpeed = 15f;
	public float nitroSeconds = 1f;
	public int nitroUsesPerLevel = 3;
	public float collectableStartFollowRange = 3f;
	public float collectablePickupRange = 1f;

	[HideInInspector] public int nitroUsedCount;
	[HideInInspector] public float fakeMotorAudioTorque; // wheel torque smoothed for the engine sound
	[HideInInspector] public float currentWheelTorque;
	[HideInInspector] public float currentBrakeTorque;

	private GameScore gameScore;
	private CurrentGround currentGround;
	private BobopultScript bobopultScript;
	private Directions bodyDirection = Directions.Right;
	private float lastJumpTime = -1000f;
	private bool movedFirstTime;
	private bool nitroRequested;
	private bool nitroActive;

	public float dynamicUpForce {
		get { return upForce * birdBoosterParameters.actualUpForceMultiplier; }
	}

	public float dynamicWheelTorque {
		get { return wheelTorque * birdBoosterParameters.actualWheelTorqueMultiplier; }
	}

	public float dymanicCollectableStartFollowRange {
		get { return collectableStartFollowRange * birdBoosterParameters.actualCollectableStartFollowRangeMultiplier; }
	}

	void Awake()
	{
		Instance = this;
		gObj = gameObject;
		inputControls = GetComponent<InputButtons>();
		birdAnimationController = GetComponent<BirdAnimationController>();
		birdAudioController = GetComponent<BirdAudioController>();
		birdBoosterParameters = GetComponent<BirdBoosterParameters>();
		birdMaterialController = GetComponent<BirdMaterialController>();

		BirdAppearanceController appearance = GetComponent<BirdAppearanceController>();
		if (bodyParts == null) bodyParts = transform.Find("BodyParts");
		if (outerHolder == null) outerHolder = transform.Find("BodyParts/outerHolder");
		if (birdMeshHolder == null) birdMeshHolder = appearance != null && appearance.birdBodyParent != null ? appearance.birdBodyParent : transform.Find("BodyParts/outerHolder/birdHolder");
		if (hatHolder == null) hatHolder = transform.Find("BodyParts/outerHolder/birdHolder/hatholder");
		if (effects == null) effects = transform.Find("Effects");
		if (effects == null) {
			// The holder of the bird's effects (the gem magnet...), empty when the bird has none.
			effects = new GameObject("Effects").transform;
			effects.parent = transform;
			effects.localPosition = Vector3.zero;
		}
		if (newWheels == null || newWheels.Length == 0) {
			WheelCollider[] wheels = GetComponentsInChildren<WheelCollider>();
			newWheels = new GameObject[wheels.Length];
			for (int i = 0; i < wheels.Length; i++) newWheels[i] = wheels[i].gameObject;
		}

		currentGround = new CurrentGround(transform);
		BirdStateWheels.ForceToStopWheelsRotating = false;
		EffectState.isNitroTrailActive = false;
	}

	void Start()
	{
		if (getGameScore() != null) gameScore.init(transform);
		bobopultScript = (BobopultScript)FindObjectOfType(typeof(BobopultScript));
		setBirdBodyDirectionInstantly(bodyDirection);
		ChangeBirdState(BirdState.Start);
		if (bobopultScript != null) {
			// Held still in the bobopult until launched.
			rigidbody.velocity = Vector3.zero;
			rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		} else {
			// No bobopult (the tutorial): the bird starts on its wheels.
			ChangeBirdState(BirdState.WheelsNotGrounded);
		}
	}

	void OnDestroy()
	{
		if (Instance == this) {
			Instance = null;
			gObj = null;
			EffectState.isNitroTrailActive = false;
		}
	}

	void FixedUpdate()
	{
		currentGround.update();

		if (birdState == BirdState.Start || birdState == BirdState.WaitingInBobopult) {
			updateWaitingInBobopult();
		} else if (birdState != BirdState.Init) {
			if (!movedFirstTime && inputControls.isAnyInput()) movedFirst();
			BirdStateBase stateScript = getBirdStateScript(birdState);
			if (stateScript != null) stateScript.UpdateState();
			restOnGround();
			processNitroRequest();
		}

		float motorTarget = birdState == BirdState.Wheels ? Mathf.Abs(currentWheelTorque) : 0f;
		fakeMotorAudioTorque = Mathf.Lerp(fakeMotorAudioTorque, motorTarget, Time.fixedDeltaTime * 4f);
	}

	// ------------------------------------------ States

	/// <summary>
	/// Dead and Goal end the run: once in one of them the bird changes state no more.
	/// </summary>
	public void ChangeBirdState(BirdState newState, Object param = null)
	{
		BirdState oldState = birdState;
		if (newState == oldState || oldState == BirdState.Dead || oldState == BirdState.Goal) return;

		BirdStateBase oldScript = getBirdStateScript(oldState);
		BirdStateBase newScript = getBirdStateScript(newState);
		// Wheels and WheelsNotGrounded share a component, which stays entered between them.
		if (oldScript != null && oldScript != newScript) oldScript.LeaveState();
		birdState = newState;
		if (newScript != null && newScript != oldScript) newScript.EnterState(param);

		LORNEREX.Debug.Log("Bird state " + oldState + " -> " + newState, LORNEREX.Debug.cat.BIRD);
		EnvironmentManager.FirePlayerModeChange(oldState, newState);
	}

	public BirdStateBase getBirdStateScript(BirdState state)
	{
		switch (state) {
		case BirdState.BobopultLaunched: return GetComponent<BirdStateBobopultLaunched>();
		case BirdState.Wheels:
		case BirdState.WheelsNotGrounded: return GetComponent<BirdStateWheels>();
		case BirdState.Air: return GetComponent<BirdStateAir>();
		case BirdState.Freezed: return GetComponent<BirdStateFreezed>();
		case BirdState.Dead: return GetComponent<BirdStateDead>();
		case BirdState.Goal: return GetComponent<BirdStateGoal>();
		case BirdState.Invisible: return GetComponent<BirdStateInvisible>();
		}
		return null;
	}

	public void changeBirdSubState(BirdSubState newSubState)
	{
		BirdSubState oldSubState = birdSubState;
		if (newSubState == oldSubState) return;
		birdSubState = newSubState;
		EnvironmentManager.FirePlayerSubStateChange(oldSubState, newSubState);
	}

	/// <summary>
	/// Start waits for the level's bobopult state (or the tutorial's); then holding right launches
	/// the bird, once the camera lets the level start.
	/// </summary>
	void updateWaitingInBobopult()
	{
		rigidbody.velocity = Vector3.zero;
		if (birdState == BirdState.Start) {
			string levelState = BBStateMachine.CurrentState;
			if (levelState == "level_bobopult" || levelState == "tutorial") ChangeBirdState(BirdState.WaitingInBobopult);
			return;
		}
		if (inputControls.inputMoveDirection != InputMoveDirection.Right) return;
		TCamera tCamera = Camera.main != null ? TCamera.Instance : null;
		if (tCamera != null && !tCamera.playerWishToStartLevel()) return;

		rigidbody.velocity = bobopultScript.getLaunchVelocity();
		changeBirdBodyDirection(Directions.Right, true);
		ChangeBirdState(BirdState.BobopultLaunched);
		if (IngameGUIUpdate.Instance != null) IngameGUIUpdate.Instance.bobopultLaunchBegin();
		movedFirst();
	}

	void movedFirst()
	{
		movedFirstTime = true;
		EnvironmentManager.FirePlayerMovedFirstTimeInLevelEvent();
	}

	/// <summary>
	/// A bird coming down onto the ground stops on it, at wheelsGroundDistance over it; a bird held
	/// in place (dead, at the goal) is left where it is.
	/// </summary>
	void restOnGround()
	{
		if (rigidbody.isKinematic || (rigidbody.constraints & RigidbodyConstraints.FreezePositionY) != 0 || !currentGround.isGroundValid(false)) return;
		float sunk = wheelsGroundDistance - currentGround.getGroundDistance(false);
		Vector3 v = rigidbody.velocity;
		if (sunk > 0f && v.y <= 0f) {
			transform.position += Vector3.up * sunk;
			v.y = 0f;
			rigidbody.velocity = v;
		}
	}

	// ------------------------------------------ Ground and movement

	public CurrentGround getCurrentGround()
	{
		return currentGround;
	}

	public BobopultScript getBobopultScript()
	{
		return bobopultScript;
	}

	/// <summary>
	/// True when the ground is within reach of the wheels and the bird is not moving up away from it.
	/// </summary>
	public bool TestAnyWheelTouchTheGround()
	{
		return currentGround.isGroundValid(true)
			&& currentGround.getGroundDistance(false) <= wheelsGroundDistance + wheelsGroundTolerance
			&& rigidbody.velocity.y <= 1f;
	}

	public void limitDropSpeed(float limit)
	{
		Vector3 v = rigidbody.velocity;
		if (v.y < -limit) {
			v.y = -limit;
			rigidbody.velocity = v;
		}
	}

	/// <summary>
	/// Steers by the side buttons (or, with autoPressRight, right when none is held): speeds the
	/// bird up sideways toward topSpeed, never slowing a faster bird. Returns whether it steered.
	/// </summary>
	public bool applySideMovement(float topSpeed, bool autoPressRight)
	{
		InputMoveDirection direction = inputControls.inputMoveDirection;
		if (direction == InputMoveDirection.None && autoPressRight) direction = InputMoveDirection.Right;
		if (direction == InputMoveDirection.None) return false;

		float sign = direction == InputMoveDirection.Right ? 1f : -1f;
		changeBirdBodyDirection(sign > 0f ? Directions.Right : Directions.Left, false);
		Vector3 v = rigidbody.velocity;
		if (v.x * sign < topSpeed) {
			float gain = sideAcceleration * birdBoosterParameters.actualSideForceMultiplier * Time.fixedDeltaTime;
			v.x = sign * Mathf.Min(v.x * sign + gain, topSpeed);
			rigidbody.velocity = v;
		}
		return true;
	}

	/// <summary>
	/// The z angle the bird should lean to: in the air its nose follows its climb or drop, on the
	/// ground it lies along the ground.
	/// </summary>
	public float GetTargetRotatioAngleForBird(bool inAir)
	{
		if (!inAir) {
			Vector3 normal = currentGround.getGroundNormal();
			return Mathf.Atan2(-normal.x, normal.y) * Mathf.Rad2Deg;
		}
		float facing = bodyDirection == Directions.Right ? 1f : (bodyDirection == Directions.Left ? -1f : 0f);
		return Mathf.Clamp(rigidbody.velocity.y * 2f, -30f, 30f) * facing;
	}

	public float getTimeSinceLastJump()
	{
		return Time.time - lastJumpTime;
	}

	public void inputJumpRequest(BirdState balloonButtonDownStartState)
	{
		BirdStateBase stateScript = getBirdStateScript(birdState);
		if (stateScript != null) stateScript.Jump(balloonButtonDownStartState);
	}

	public void addJumpForce()
	{
		Vector3 v = rigidbody.velocity;
		v.y = Mathf.Max(v.y, 0f) + jumpSpeed * birdBoosterParameters.actualUpJumpForceMultiplier;
		rigidbody.velocity = v;
		lastJumpTime = Time.time;
		birdAudioController.OnJump();
		if (birdState == BirdState.Wheels) ChangeBirdState(BirdState.WheelsNotGrounded);
	}

	public void ChangeWheelTorque(float torque)
	{
		currentWheelTorque = torque;
	}

	public void ChangeBrakeTorque(float torque)
	{
		currentBrakeTorque = torque;
	}

	// ------------------------------------------ Facing

	/// <summary>
	/// Turns the body to face a side (None faces the camera); instantly, or over the next
	/// updateBirdBodyDirection calls. Returns the direction it faced before.
	/// </summary>
	public Directions changeBirdBodyDirection(Directions direction, bool instantly)
	{
		Directions old = bodyDirection;
		bodyDirection = direction;
		if (instantly && outerHolder != null) outerHolder.localRotation = bodyRotation();
		return old;
	}

	public void setBirdBodyDirectionInstantly(Directions direction)
	{
		changeBirdBodyDirection(direction, true);
	}

	public Directions getBodyDirection()
	{
		return bodyDirection;
	}

	public void updateBirdBodyDirection()
	{
		if (outerHolder != null) outerHolder.localRotation = Quaternion.Slerp(outerHolder.localRotation, bodyRotation(), Time.fixedDeltaTime * 10f);
	}

	Quaternion bodyRotation()
	{
		return Quaternion.Euler(0f, bodyDirection == Directions.Right ? 90f : (bodyDirection == Directions.Left ? -90f : 180f), 0f);
	}

	public bool isFacingRight()
	{
		return bodyDirection == Directions.Right;
	}

	public Vector3 getFacingVector()
	{
		return bodyDirection == Directions.Right ? Vector3.right : (bodyDirection == Directions.Left ? Vector3.left : Vector3.zero);
	}

	// ------------------------------------------ Nitro

	public void inputNitroRequest()
	{
		if (!nitroActive && nitroUsedCount < nitroUsesPerLevel) nitroRequested = true;
	}

	public bool isNitroUsed()
	{
		return nitroUsedCount > 0;
	}

	/// <summary>
	/// The current state decides what a nitro press does (see BirdStateBase.NitroAction). A used
	/// nitro fires the nitro event with 0, and with 1 when it is over; a state that answers
	/// JustConsumeNitro consumes it itself (useNitro) before it acts.
	/// </summary>
	void processNitroRequest()
	{
		if (!nitroRequested) return;
		BirdStateBase stateScript = getBirdStateScript(birdState);
		BirdStateBase.NitroAction action = stateScript != null ? stateScript.usingNitro() : BirdStateBase.NitroAction.Ignored;
		if (action == BirdStateBase.NitroAction.WaitForNextUpdate) return;
		nitroRequested = false;
		if (action == BirdStateBase.NitroAction.Ignored) return;

		if (action == BirdStateBase.NitroAction.NormalNitroAction) {
			useNitro();
			StartCoroutine(nitroBoost());
		} else {
			EnvironmentManager.FirePlayerNitroEvent(1);
		}
	}

	public void useNitro()
	{
		nitroUsedCount++;
		EnvironmentManager.FirePlayerNitroEvent(0);
	}

	IEnumerator nitroBoost()
	{
		nitroActive = true;
		EffectState.isNitroTrailActive = true;
		Vector3 direction = getFacingVector();
		if (direction == Vector3.zero) direction = rigidbody.velocity.x < 0f ? Vector3.left : Vector3.right;
		rigidbody.AddForce(direction * nitroSpeed, ForceMode.VelocityChange);
		yield return new WaitForSeconds(nitroSeconds);
		nitroActive = false;
		EffectState.isNitroTrailActive = false;
		EnvironmentManager.FirePlayerNitroEvent(1);
	}

	// ------------------------------------------ Freezing, death and goal

	/// <summary>
	/// Freezes the bird for freezeParams.seconds; the ice then breaks and kills it.
	/// </summary>
	public void freeze(FreezeParams freezeParams)
	{
		if (freezeParams == null || birdState == BirdState.Freezed || birdState == BirdState.Dead || birdState == BirdState.Goal) return;
		FrostEffect frost = Camera.main != null ? Camera.main.GetComponent<FrostEffect>() : null;
		if (frost != null) frost.enabled = true;
		ChangeBirdState(BirdState.Freezed, freezeParams);
	}

	public void Die(DeadParams deadParams)
	{
		if (birdState == BirdState.Dead || birdState == BirdState.Goal) return;
		if (deadParams == null) deadParams = ScriptableObject.CreateInstance<DeadParams>();
		rigidbody.velocity = Vector3.zero;
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		ChangeBirdState(BirdState.Dead, deadParams);
		EnvironmentManager.FirePlayerDiedEvent(deadParams);
	}

	/// <summary>
	/// An ice death freezes the bird first (in the dead zone's ice cube, when it has one); without
	/// freeze params it dies at once.
	/// </summary>
	public void DieIce(DeadParams deadParams)
	{
		if (birdState == BirdState.Freezed || birdState == BirdState.Dead || birdState == BirdState.Goal) return;
		if (deadParams.freezeParams == null) {
			Die(deadParams);
			return;
		}
		if (deadParams.iceCubeAroundBird != null) GetComponent<BirdStateFreezed>().iceCubeAroundBirdPrefab = deadParams.iceCubeAroundBird;
		freeze(deadParams.freezeParams);
	}

	/// <summary>
	/// Called by the tent when the bird drives in: scores the run, turns to the goal and makes the
	/// tent jump.
	/// </summary>
	public void reachTent(TentScript tent)
	{
		if (birdState == BirdState.Init || birdState == BirdState.Dead || birdState == BirdState.Goal) return;
		getGameScore().reachedTent(tent.transform.position, tent.TimeElapsed);
		ChangeBirdState(BirdState.Goal);
		TentStartScript tentStart = TentStartScript.Instance;
		if (tentStart != null && tentStart.tentAnimationsScript != null) tentStart.tentAnimationsScript.tentJump();
		EnvironmentManager.FirePlayerReachedTentEvent(gameScore);
	}

	/// <summary>
	/// The run's score: the GameScore on the bird, or else the one in the scene.
	/// </summary>
	public GameScore getGameScore()
	{
		if (gameScore == null) gameScore = GetComponent<GameScore>();
		if (gameScore == null) gameScore = (GameScore)FindObjectOfType(typeof(GameScore));
		return gameScore;
	}

	// ------------------------------------------ Debug options

	public void ToggleBalloon()
	{
		if (balloon != null) balloon.SetActive(!balloon.activeSelf);
	}

	public void ToggleVisualEffects()
	{
		if (effects != null) effects.gameObject.SetActive(!effects.gameObject.activeSelf);
	}

	/// <summary>
	/// Swaps every skinned mesh of the bird for a plain mesh renderer with the same mesh and
	/// materials (no skinning cost, no animation).
	/// </summary>
	public void ReplaceSkinnedMeshRenderersWithMeshRenderers()
	{
		foreach (SkinnedMeshRenderer skinned in GetComponentsInChildren<SkinnedMeshRenderer>(true)) {
			GameObject go = skinned.gameObject;
			Mesh mesh = skinned.sharedMesh;
			Material[] materials = skinned.sharedMaterials;
			DestroyImmediate(skinned);
			go.AddComponent<MeshFilter>().sharedMesh = mesh;
			go.AddComponent<MeshRenderer>().sharedMaterials = materials;
		}
	}
}
