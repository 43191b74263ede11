using UnityEngine;


/// <summary>
/// Frozen in ice: the bird dies when the time is up or when nitro is used.
/// </summary>
public class BirdStateFreezed: BirdStateBase {
	public GameObject iceCubeAroundBirdPrefab;
	private GameObject iceCubeAroundBird;
	public float iceCubeBreakingForce = 15f;
	private float freezeTime; // Time spent freezing
	private float unFreezeTime; // Expected time when the freezing will end
	private ShatterCreator sCreator;
	private float forceToBreakIceCube;
	private RigidbodyConstraints originalRigidbodyConstraints;
	private float originalMass;
	private float originalAngularDrag;
	private bool shattered;
	private bool died;
	private bool enterState;
	
	public override void EnterState(Object param = null) {
		enterState = true;
		shattered = false;
		died = false;
		// Rigidbody settings are saved before addIcecubeEffect overwrites them.
		originalRigidbodyConstraints = transform.rigidbody.constraints;
		originalMass = transform.rigidbody.mass;
		originalAngularDrag = transform.rigidbody.angularDrag;
		addIcecubeEffect();
		freezeTime = Time.time;
		// param must be a FreezeParams; e.g. entry at 10 s with 5 s gives unFreezeTime 15.
		unFreezeTime = freezeTime + ((FreezeParams)param).seconds;
		forceToBreakIceCube = 0f;
	}
	
	public override void LeaveState() {
		removeIcecubeEffect();
	}
	
	public override void UpdateState() {
		if (Time.time >= unFreezeTime) {
			BreakTheIce();
		}
	}
	
	// Increase unfreezing time. This function is used when bird is eating litkus during freezing
	public void SetUnfreezeDelay(float seconds) {
		LORNEREX.Debug.LogDebug(string.Format("Increasing unfreeze time to {0} seconds", seconds), LORNEREX.Debug.cat.actions, gameObject);
		// Resets the end time from now rather than adding; 3 seconds ends freezing 3 seconds from
		// this call.
		unFreezeTime = Time.time + seconds;
	}
	
	// Move ice cube holding bird according to bird holder movement. This is because the ice cube is in the scene mode holding the bird
	public void Update() {		
		if (!shattered) {
			if (iceCubeAroundBird != null) {
				iceCubeAroundBird.transform.localRotation = transform.localRotation;
				iceCubeAroundBird.transform.localPosition = transform.localPosition;
			}
		}
	}
	
	public override NitroAction usingNitro () {
		PlayerBirdScript.Instance.useNitro();
		BreakTheIce();
		// Nitro is spent breaking the ice, which kills the bird, instead of giving a boost.
		return NitroAction.JustConsumeNitro;
	}
	
	public override void collisionOccured(Collision collision) {
	}	
	
	public void setForceToBreakIceCube(float seconds) {
		this.forceToBreakIceCube = seconds;
	}

	void BreakTheIce() {
		// Guards against dying twice from the timer and nitro in the same freeze.
		if (died) return;
		died = true;
		DeadParams deadParams = DeadParams.CreateInstance<DeadParams>();
		deadParams.dieReason = DeadParams.DieReason.Ice;
		PlayerBirdScript.Instance.Die(deadParams);
	}

	public void DisableFrostEffect() {
		// Make the thing disappear.
		FrostEffect fEffect = Camera.main.GetComponent<FrostEffect>();
		if (fEffect != null) {
			fEffect.Disabling();
		}
		StartCoroutine(shakeCamera(.3f));

	}

	void addIcecubeEffect() {
		// Stop bird from rolling
		BirdStateWheels.ForceToStopWheelsRotating = true;
		
		// Don't allow bird to rotate
		transform.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		// Make bird mass bigger
		transform.rigidbody.mass = 10 * 40; // It seems that birds mass can't be bigger that 400 or bird will start having slower jumping height
		// Make angular drag bigger (stop bird when it's rolling)
		transform.rigidbody.angularDrag = 5;
		
		// Add ice cube around bird
		if (iceCubeAroundBirdPrefab != null) {
			iceCubeAroundBird = (GameObject)Object.Instantiate(iceCubeAroundBirdPrefab);
			iceCubeAroundBird.layer = 10; // show flying through particles in front
			iceCubeAroundBird.tag = "aroundBird"; // we have to get the bird to emit ice crumbles, so we look bird with tag around bird
			iceCubeAroundBird.transform.localRotation = Quaternion.identity; // same orientation than bird
			iceCubeAroundBird.transform.localPosition = transform.localPosition;
		}
		// Give the bird the frozen look.
		PlayerBirdScript.Instance.birdMaterialController.ChangeBirdMaterial(BirdMaterialController.MaterialType.Freeze);
	}
	
	void removeIcecubeEffect() {
		// Frost and camera shake are skipped when the ice already shattered.
		if (shattered) return;
		DisableFrostEffect();
	}

	void RemoveIceCube()
	{
		if (iceCubeAroundBird == null || enterState)
			return;
		iceCubeAroundBird.transform.position = Vector3.zero;
		Object.Destroy(iceCubeAroundBird);
		iceCubeAroundBird = null;
	}

	System.Collections.IEnumerator shakeCamera (float time) {
		TCameraSpecialRulesObject rules = new TCameraSpecialRulesObject(1f, 0.1f, null, 0);
		TCamera.Instance.addSpecialRules(rules);
		// The shake rule stays active for the given time and is then removed.
		yield return new WaitForSeconds(time);
		TCamera.Instance.removeSpecialRules(rules);
	}
}
