using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Enemy that mans a cannon: waits until the bird enters its trigger sphere, turns and aims at a
/// lead point, loads and fires one ammo at a time, laughs on a hit and plays death animations when
/// rammed or hit on the head.
/// </summary>
public class PenguinCannonScript : MonoBehaviour {
	/// <summary>
	/// Cannon state values; DISABLED is terminal in the shown code and makes FixedUpdate and both
	/// trigger handlers return at once.
	/// </summary>
	public const int CANNONSTATE_INIT = 0;
	public const int CANNONSTATE_HITTED = 1;
	public const int CANNONSTATE_DESTROY = 2;
	public const int CANNONSTATE_LOADING = 3;
	public const int CANNONSTATE_SHOOT = 4;
	public const int CANNONSTATE_AIMING = 5;
	public const int CANNONSTATE_WAITING = 6;
	public const int CANNONSTATE_DISABLED = 7;

	public const int TURRETSTATE_EMPTY = 0;
	public const int TURRETSTATE_AMMOCREATED = 1;

	public const int RAMHIT = 0;
	public const int PENGUINHIT = 1;

	public const int PENGUINSTATE_NORMAL = 0;
	public const int PENGUINSTATE_LAUGHING = 1;
	
	public float ammosSpeed = 35;
	public float cannonAdvance = 1;
	public float shootTimer = 1;
	public float shootTimeAfterActivation = 1;

	public GameObject cannonVisual;
	public GameObject penguinVisual;

	public GameObject cannonTurret;
	public GameObject cannonBarrel;
	private string cannonBarrel_path = "cannon/pgunner_turret_rig_pf/pgunner2_turret/cannon_turret__CA/cannon_barrel__CA";
	private Transform bird;
	public Vector3 penguinPivot;
	public GameObject ammoGameObject;
	public GameObject exclamationPrefab;
	private float howMuchAmmoGoesOverBird = 4;
	
	private List<GameObject> ammos = new List<GameObject>();
	private List<AirAmmoScript> aScript = new List<AirAmmoScript>();
	public List<float> ammoForce = new List<float>();
	private bool rotatingAmmo = true;

	private Transform smokePuff;
	private Transform groundPuff;

	private int cannonState = 0;
	private int turretState = 0;
	private int deadState;
	private int penguinState = PENGUINSTATE_NORMAL;
		
	private bool showActivation = true;
	private GameObject cannonPrefab;
	private GameObject penguinPrefab;

	private Vector3 advVel;
	private Quaternion cannonAdvancedRotate;

	private float shootCounter = 0;
	private int ammoCounter = 0;
	private int ammosInPipe = 0;
	private Transform dynObjects;

	private List<string> animationName = new List<string>();
	private List<string> penguinAnimationName = new List<string>();
	private const int JUST_PENGUIN_ANIMATION = 0;
	private const int JUST_CANNON_ANIMATION = 1;
	private const int BOTH_PENGUIN_AND_CANNON_ANIMATION = 2;
	private bool firstTimeActivate = true;
	private bool dead = false;
	private float cannonHeight = 10;
	private BoxCollider ramCollider;
	private BoxCollider PenguinCollider;

	private PenguinCannonSFXScript sfx;

	void Start()
	{
		// Start with no cannon visual selected.
		cannonBarrel = null;

		// Requires the player bird to exist before this Start runs, since its transform is cached
		// here.
		bird = PlayerBirdScript.gObj.transform;
		sfx = transform.GetComponent<PenguinCannonSFXScript>();
		dynObjects = transform.Find("/_000_DynamicObjects");
		cannonState = CANNONSTATE_WAITING;
		cannonTurret = gameObject;

		// Fall back to the first child of "cannon" and "penguin" when the Refresh methods have not
		// already assigned the visuals.
		if(cannonPrefab == null)
		{
			cannonPrefab = transform.FindChild("cannon").GetChild(0).gameObject;
		}

		if(penguinPrefab == null)
		{
			penguinPrefab = transform.FindChild("penguin").GetChild(0).gameObject;
		}
		
		
		// Get animation names, for recognize later.
		animationName = GetAnimationName(cannonPrefab.transform.animation);
		penguinAnimationName = GetAnimationName(penguinPrefab.transform.animation);
		
		if(cannonBarrel != null) {
			smokePuff = cannonBarrel.transform.Find ("pgunner_groundPuff_pf");
		}
		groundPuff = cannonPrefab.transform.Find ("pgunner_groundPuff_pf");
		
		ramCollider = transform.Find ("Triggers").Find ("RamHit").GetComponent<BoxCollider>();
		PenguinCollider = transform.Find ("Triggers").Find ("PenguinHit").GetComponent<BoxCollider>();
		// Activation delay covers the load clip too, so after PenguinActivated the first load
		// starts only after the configured delay has passed. Example: with 1 s delay and a 0.8 s
		// load clip this becomes 1.8.
		shootTimeAfterActivation += cannonPrefab.transform.animation[animationName[0]].length; // Add the length of the loading animation
		// Starts in WAITING with showActivation set, so the first trigger enter arms activation.
		birdTriggered ();
        EnvironmentManager.PlayerReachedTentEvent += HandlePlayerReachedTentEvent;
	}

    /// <summary>
    /// Reaching the tent shuts the cannon down for good; stopLaugh checks for this so a laugh in
    /// progress cannot revive it.
    /// </summary>
    void HandlePlayerReachedTentEvent (GameScore gameScore)
    {
        cannonState = CANNONSTATE_DISABLED;
    }

	void OnDestroy()
	{
		// Unsubscribing matters because the event is static and would otherwise keep calling into
		// a destroyed object.
		EnvironmentManager.PlayerReachedTentEvent -= HandlePlayerReachedTentEvent;
	}

	
	/// <summary>
	/// Gets the animations name so we can use it easier way.
	/// </summary>
	/// <returns>The animation name.</returns>
	/// <param name="anim">Anim how we want to take name of animations</param>
	List<string> GetAnimationName(Animation anim)
	{
		int i = 0;
		List<string> tempanim = new List<string>();
		
		foreach(AnimationState state in anim)
		{
			tempanim.Add(state.name);
			i++;
		}
		
		return tempanim;
	}

	/// <summary>
	/// Countings the ammo distance.
	/// </summary>
	/// <returns>The ammo distance.</returns>
	public float CountAmmoDistance()
	{
		// The 4M as overlap it's so the back of the ammo get's a little bit shorter in the air.
		float distance = Vector3.Distance (bird.transform.position, cannonTurret.transform.position) + howMuchAmmoGoesOverBird;

		return distance;
	}

	/// <summary>
	/// Countings the ammo time.
	/// </summary>
	/// <returns>The ammo time.</returns>
	/// <param name="distance">Distance.</param>
	public float CountAmmoTime(float distance)
	{
		// Flight time at constant speed. Example: 24 units at 35 units/s takes about 0.69 s;
		// ammosSpeed must not be zero.
		float second = distance / ammosSpeed; // Yea yea it is like this. Easy to calculate. Don't want to think it too much.

		return second;
	}

	/// <summary>
	/// True only when none of the selected rig's known clips is playing; p is one of the
	/// *_ANIMATION constants.
	/// </summary>
	bool NoAnimations(int p)
	{
		// Check did penguin things
		if(p == JUST_PENGUIN_ANIMATION || p == BOTH_PENGUIN_AND_CANNON_ANIMATION)
		{
			foreach(string an in penguinAnimationName)
			{
				if(penguinPrefab.transform.animation.IsPlaying(an))
				{
					return false; // Sorry mr. penguin
				}
			}
		}
		
		if(p == JUST_CANNON_ANIMATION || p == BOTH_PENGUIN_AND_CANNON_ANIMATION)
		{
			foreach(string an in animationName)
			{
				if(cannonPrefab.transform.animation.IsPlaying(an))
				{
					return false; // Sorry mr. cannon
				}
			}
		}
		return true;
	}

	void stopAllAnimations(int p)
	{
		if(p == JUST_PENGUIN_ANIMATION || p == BOTH_PENGUIN_AND_CANNON_ANIMATION)
		{
			foreach(string an in penguinAnimationName)
			{
				if(penguinPrefab.transform.animation.IsPlaying(an))
				{
					penguinPrefab.transform.animation.Stop(an); // Sorry mr. penguin
				}
			}
		}
		
		if(p == JUST_CANNON_ANIMATION || p == BOTH_PENGUIN_AND_CANNON_ANIMATION)
		{
			foreach(string an in animationName)
			{
				if(cannonPrefab.transform.animation.IsPlaying(an))
				{
					cannonPrefab.transform.animation.Stop(an); // Sorry mr. cannon
				}
			}
		}
	}

	public void RamHit()
	{
		deadState = RAMHIT;
		cannonState = CANNONSTATE_HITTED;
	}

	public void PenguinHit()
	{
		deadState = PENGUINHIT;
		cannonState = CANNONSTATE_HITTED;
	}

	/// <summary>
	/// Switches to WAITING so FixedUpdate stops aiming; stopLaugh returns to AIMING after 5 s.
	/// </summary>
	public void laughing()
	{
		penguinState = PENGUINSTATE_LAUGHING;
		cannonState = CANNONSTATE_WAITING;
		sfx.hitBird();
		penguinPrefab.transform.animation.PlayQueued(penguinAnimationName[1]);
		Invoke ("stopLaugh", 5);

	}

	void stopLaugh()
	{
        sfx.StopLaugh();
		penguinState = PENGUINSTATE_NORMAL;

		// Without returning to AIMING the penguin would stay in WAITING and never shoot again.
		if(cannonState != CANNONSTATE_DISABLED)
			cannonState = CANNONSTATE_AIMING; // Or penguin could just stuck and don't use his time look arround him

		penguinPrefab.transform.animation.Stop(penguinAnimationName[1]);
	}

	void FixedUpdate()
	{
		if (cannonState == CANNONSTATE_DISABLED) {
			return;
		}

		// The barrel is looked up lazily because Start clears it, and the path exists only once
		// the cannon visual is in place.
		if(cannonBarrel == null) {
			cannonBarrel = transform.Find (cannonBarrel_path).gameObject;
			smokePuff = cannonBarrel.transform.Find ("pgunner_shootPuff_pf");
		}
		
		if(dead)
		{
			// While dead, the barrel eases to a rest pose (tipped -90 on X after a ram) and the
			// turret turns back to 0 Y.
			Quaternion set = Quaternion.Euler(new Vector3(0,0,0));
			
			// If rammed then it will be moved this way to right position, otherways it will be think man.
			if(deadState == RAMHIT)
			{
				set = Quaternion.Euler(new Vector3(-90,0,0));
			}
			
			if(!penguinPrefab.activeSelf)
			{
				set = Quaternion.Euler(new Vector3(0,0,0));
			}
			
			cannonBarrel.transform.localRotation = Quaternion.Slerp(cannonBarrel.transform.localRotation, set, Time.deltaTime * 10);
			
			Quaternion set2 = Quaternion.Euler(new Vector3(cannonTurret.transform.localEulerAngles.x, 0, cannonTurret.transform.localEulerAngles.z));

			// This condition is always true because the quaternion y component cannot equal both
			// values, so the turret always eases back.
			if(cannonTurret.transform.localRotation.y != 0 || cannonTurret.transform.localRotation.y != 180)
			{
				cannonTurret.transform.localRotation = Quaternion.Slerp(cannonTurret.transform.localRotation, set2, Time.deltaTime * 6);
			}

			// Hide penguin when its death animation has finished
			if(penguinPrefab.activeSelf && !penguinPrefab.transform.animation.IsPlaying(penguinAnimationName[5])) {
				GetComponent<SphereCollider>().enabled = false;
				penguinPrefab.SetActive(false);
				cannonState = CANNONSTATE_DISABLED;
			}
			
			return;
		}
		
		// HITTED is handled once: it moves straight to DESTROY and sets dead, so score, sound and
		// puff are triggered a single time.
		if(cannonState == CANNONSTATE_HITTED)
		{
			cannonState = CANNONSTATE_DESTROY;
			penguinState = PENGUINSTATE_NORMAL; // Shut up
            sfx.death();
			
			// Both hit triggers are disabled first so a second contact cannot call RamHit or
			// PenguinHit again.
			PenguinCollider.enabled = false;

			ramCollider.enabled = false;

			deleteAmmos ();

			if(!groundPuff.particleSystem.isPlaying)
			{
				groundPuff.particleSystem.Play ();
			}
			
			PlayerBirdScript.Instance.getGameScore ().cannonPenguinKilled (transform.position);

			penguinPrefab.transform.animation.Play(penguinAnimationName[5]);
			cannonPrefab.transform.animation.Play(animationName[2]);
			
			dead = true;
			
			return;
		}
		
		
		float dist = (bird.position - cannonTurret.transform.position).sqrMagnitude;
		
		if(cannonState == CANNONSTATE_INIT || cannonState == CANNONSTATE_WAITING || penguinState == PENGUINSTATE_LAUGHING)
		{
			return;
		}

		// Pipe check
		if (turretState == TURRETSTATE_EMPTY && ammosInPipe == 0) {
			turretState = TURRETSTATE_AMMOCREATED;
			CreateAmmo();

		}

        // Aims at a lead point using bird velocity; vertical lead is damped to a fifth.
        advVel = bird.rigidbody.velocity * cannonAdvance;
		
		// Aiming and shooting stop when any of these layers blocks the line from barrel to bird;
		// Shoot uses the same mask.
		int layer_mask = (1 << 14) | (1 << 16) | (1 << 22);

		float birdPosX = bird.position.x + advVel.x;

		float turretPosX = cannonTurret.transform.position.x;
		
		float birdPosY = bird.position.y + advVel.y * 0.2f;

		float turretPosY = cannonTurret.transform.position.y;

		// When the bird is below the turret, or within 15 units and less than cannonHeight above
		// it, horizontal lead is dropped so the cannon aims straight at the bird.
		if ( (birdPosY < turretPosY) || (birdPosY < turretPosY + cannonHeight && dist < 15*15) ) { // When penguin is under the cannon, so make him look bit less forward
			birdPosX = bird.position.x;
		}
		
		if(!Physics.Raycast(cannonBarrel.transform.position, -(cannonBarrel.transform.position - bird.position), Vector3.Distance(bird.position, cannonBarrel.transform.position), layer_mask))
		{

			if(birdPosX < turretPosX) // Face left
			{
				Quaternion set = Quaternion.Euler(new Vector3(cannonTurret.transform.localEulerAngles.x, 0, cannonTurret.transform.localEulerAngles.z));
				
				cannonTurret.transform.localRotation = Quaternion.Slerp(cannonTurret.transform.localRotation, set, Time.deltaTime * 6);
			}
			if(birdPosX > turretPosX) // Face right
			{
				Quaternion set = Quaternion.Euler(new Vector3(cannonTurret.transform.localEulerAngles.x, 180, cannonTurret.transform.localEulerAngles.z));
				cannonTurret.transform.localRotation = Quaternion.Slerp(cannonTurret.transform.localRotation, set, Time.deltaTime * 6);
			}

			// Aiming angle of the bird
			float xx = Mathf.Abs(birdPosX - turretPosX);
			float yy = Mathf.Abs(birdPosY - turretPosY);
			
			float angle;

			// The elevation comes from the arctangent of the vertical over the horizontal offset;
			// negative angles tilt the barrel up. If both offsets are zero, the angle comes out 0.
			if(birdPosY > turretPosY)
			{
				angle = -Mathf.Atan2 (yy, xx) * Mathf.Rad2Deg;
			} else 
				angle = Mathf.Atan2 (yy, xx) * Mathf.Rad2Deg;
		
			cannonAdvancedRotate = Quaternion.Euler(new Vector3(angle, 0, 0));
		
			// Angles above 45 are outside the barrel's reach, so aiming stops for this frame
			// without rotating the barrel or advancing the timer.
			if(birdPosX < turretPosX && angle > 45 && angle < 90) // Face left, angle is too much.
			{
				return;
			}
			
			if(birdPosX > turretPosX && angle > 45 && angle < 90) // Face right, the angle is too much
			{
				return;
			}

			if(!sfx.IsRotateSFXPlaying())
				sfx.RotateCannon();

		}
		
		cannonBarrel.transform.localRotation = Quaternion.Slerp(cannonBarrel.transform.localRotation, cannonAdvancedRotate, Time.deltaTime * 6);
		
		// The timer runs only while aiming or loading, so laughing or waiting pauses the
		// countdown.
		if(cannonState == CANNONSTATE_AIMING || cannonState == CANNONSTATE_LOADING) {
			shootCounter += Time.deltaTime;
		}
		
		// Start shoot how soon
		if(turretState == TURRETSTATE_AMMOCREATED && cannonState == CANNONSTATE_AIMING && shootCounter > shootTimer - cannonPrefab.transform.animation[animationName[0]].length)
		{
			cannonState = CANNONSTATE_LOADING;
			if(!cannonPrefab.transform.animation.IsPlaying(animationName[1])) {
				loadCannon();
			}
		}
		
		if(cannonState == CANNONSTATE_LOADING && shootCounter > shootTimer && !cannonPrefab.transform.animation.IsPlaying(animationName[0]))
		{
			// Shoot can refuse by range or line of sight; the state then stays LOADING and it
			// retries each frame.
			if(Shoot() && penguinState != PENGUINSTATE_LAUGHING)
			{
				ammosInPipe = 0;
				shootCounter = 0;
				turretState = TURRETSTATE_EMPTY;
				cannonState = CANNONSTATE_SHOOT;
			}
		}
		
		// Back to AIMING only after the shoot clip finishes, so the next load cannot cut it off.
		if(cannonState == CANNONSTATE_SHOOT && !cannonPrefab.transform.animation.IsPlaying(animationName[1]))
		{
			shootCounter = 0;
			cannonState = CANNONSTATE_AIMING;
		}
	}

	/// <summary>
	/// Shoot.
	/// </summary>
	bool Shoot()
	{
        advVel = bird.rigidbody.velocity * cannonAdvance;
		
		float birdPosX = bird.position.x + advVel.x;
		
		float birdPosY = bird.position.y + advVel.y * 0.2f;
		float turretPosY = cannonTurret.transform.position.y;
		
		// These 2 rows are about shooting up to down
		Vector3 vec = new Vector3(birdPosX, birdPosY, bird.position.z);
		Vector3 vecTmp = vec - cannonTurret.transform.position;
		float dist = vecTmp.sqrMagnitude;
		
		// This row will correct the direction down to straight to the bird

		if ( (birdPosY < turretPosY) || (birdPosY < turretPosY + cannonHeight && dist < 15*15) ) { // When penguin is under the cannon, so make him look bit less forward
			vecTmp = bird.position - cannonTurret.transform.position;
			dist = vecTmp.sqrMagnitude;
		}

		float minDistance = GetComponent<SphereCollider>().radius * 1.5f;
		
		if(dist < 4*4 || dist > minDistance * minDistance)
		{
			return false;
		}
		
		int layer_mask = (1 << 14) | (1 << 16) | (1 << 22);
		
		
		if (Physics.Raycast (cannonBarrel.transform.position, -(cannonBarrel.transform.position - bird.position), Vector3.Distance (bird.position, cannonBarrel.transform.position), layer_mask) ) {
			return false;
		}
		
		// Ok finally shoot to here!
		int par = UnityEngine.Random.Range (2,5);
		

			cannonPrefab.transform.animation.Play (animationName [1]);
			

		// penguin' shoot animation
		penguinPrefab.transform.animation.Play(penguinAnimationName[par]);


		if(!smokePuff.particleSystem.isPlaying)
		{
			smokePuff.particleSystem.Play ();
		}
		
		// A destroyed ammo in the list resets to WAITING and returns true so the caller clears the
		// pipe.
		foreach( GameObject go in ammos ) {
			if(go == null) {
				ammosInPipe = 0;
				turretState = TURRETSTATE_EMPTY;
				cannonState = CANNONSTATE_WAITING;
				
				return true;
			}
			if(!go.GetComponent<AirAmmoScript>().shooted)
			{
				go.rigidbody.isKinematic = false;
				go.rigidbody.useGravity = false;
			}
		}
		
		Vector3 right = vecTmp.normalized;
		
		int i = 0;
		foreach(AirAmmoScript s in aScript)
		{
			if(!s.shooted) {
				s.cannonBarrelPosition = cannonBarrel.transform.position;
				s.SetState(1);
			}
		}
		
		// Force is recomputed as distance / (distance / speed) * 50, which is ammosSpeed * 50.
		// Example: 35 gives 1750.
		foreach(GameObject g in ammos)
		{
			if(ammoForce.Count == 0) {
				break;
			}
			
			AirAmmoScript ammoScript = g.transform.GetComponent<AirAmmoScript>();
			float distAmmo = CountAmmoDistance() - howMuchAmmoGoesOverBird;
			float timeAmmoNeedToReachBird = CountAmmoTime(distAmmo);

			ammoForce[i] = distAmmo / timeAmmoNeedToReachBird * 50;
			
			// A large arrival time keeps the ammo's own timing from acting before physics carries
			// it.
			ammoScript.TimeWhenAmmoReachBird = 50; // NEVER!
			
			// Now dirty trick. Add ammo force ourselfs!
			
			if(!ammoScript.shooted)
				g.transform.rigidbody.AddForce(right * ammoForce[i], ForceMode.Force);
			
			i++;
			
			if(i == ammoForce.Count) {
				i = 0;
			}
		}

		sfx.Shoot ();
		
		return true;
	}
		
	private void loadCannon()
	{
		cannonPrefab.transform.animation.Play(animationName[0]);
		penguinPrefab.transform.animation.Play(penguinAnimationName[0]);
	}

	/// <summary>
	/// Instantiates the excalamation dialog.
	/// </summary>
	/// <param name="prefab">Prefab.</param>
	/// <param name="position">Position.</param>
	private void InstantiateExclamationDialog( GameObject prefab, Vector3 position) {
		GameObject exclamationGo = (GameObject)Instantiate (prefab);
		exclamationGo.GetComponent<FloatingExclamationScript> ().start (position, false);
	}

	/// <summary>
	/// Gets the default text position.
	/// </summary>
	/// <returns>The default text position.</returns>
	private Vector3 getDefaultTextPosition() {
		return transform.position + Vector3.up * 3.5f * 2 + Vector3.right * 0.4f * 2;
	}

	private void CreateAmmo()
	{
		ammosInPipe = 1;
		ammoCounter += 1;
		GameObject go = (GameObject) Instantiate(ammoGameObject);
		ammos.Add(go);
		// The ammo is kinematic while in the barrel, so it stays in place until Shoot releases it.
		go.transform.position = cannonBarrel.transform.position + Vector3.back;
		go.transform.name = "Ammo" + ammoCounter;
		go.transform.parent = dynObjects;

		// came the idea hide ammo by having it's rigidbody disabled.
		// therefore it is disabled here at the beginning, and the rotation will be done by calculations.
		if(go.transform.rigidbody != null) {
			go.transform.rigidbody.isKinematic = true;
		}

		AirAmmoScript script = go.transform.GetComponent<AirAmmoScript>();
		aScript.Add (script);

		// Now we can calculate how much took it take to ammo to get from barrel to the bird
		float distance = CountAmmoDistance();
		float time = CountAmmoTime(distance);
		// ammoForce is rebuilt with one entry per new ammo, so Shoot cycles over a single value.
		ammoForce = new List<float>();
		ammoForce.Add( (distance / time) * 0.05f );
		
		// After the calculations set some informations to the awesome script
		if(time > 0)
		{
			script.TimeWhenAmmoReachBird = time;
		}

		script.rotatingAmmo = this.rotatingAmmo;
		script.destroyAmmoImmediately = true;
		script.cannon = this.transform;
        script.freezeParams = GetComponent<FreezeParams>();

		// When cannon is on it's way to shoot, do not change the cannon state
		if (cannonState != CANNONSTATE_SHOOT) {
			cannonState = CANNONSTATE_AIMING;
		}
	}

	/// <summary>
	/// Deletes the ammos that close to diying.
	/// </summary>
	public void deleteAmmos()
	{
		if(ammos.Count == 0) {
			return;
		}
		
		// Walks backwards because each call removes its item from ammos.
		for(int i = ammos.Count - 1; i >= 0; i--) {
			deleteAmmos(ammos[i]);
		}
	}

	/// <summary>
	/// Deletes the ammos.
	/// </summary>
	/// <param name="g">G.</param>
	public void deleteAmmos(GameObject g)
	{
		if(g == null) {
			return;
		}

		for(int i = 0; i < ammos.Count; i++) {
			if(ammos[i] == (GameObject) g) {
				ammos.RemoveAt (i);
				break;
			}
		}
		
		g.transform.GetComponent<BoxCollider>().enabled = false;

		Destroy (g.gameObject);
	}

	/// <summary>
	/// Rebuilds the "cannon" child from cannonVisual and rebinds the barrel and shoot puff; the
	/// barrel path must exist in the new visual.
	/// </summary>
	public void RefreshCannonVisual() {
		Transform cannonTransform = transform.FindChild("cannon");
		if(cannonTransform != null) { DestroyImmediate(cannonTransform.gameObject); }
		
		GameObject newCannon = new GameObject(); newCannon.transform.parent = transform;
		newCannon.transform.localPosition = Vector3.zero;
		newCannon.name = "cannon";
		
		GameObject cannonClone = (GameObject) Instantiate(cannonVisual, newCannon.transform.position, Quaternion.identity);
		cannonClone.transform.parent = newCannon.transform;
		if (cannonClone.name.Contains ("(Clone)")) {
			cannonClone.name = cannonClone.name.Replace("(Clone)", string.Empty);
		}
		
		newCannon.transform.localRotation = Quaternion.Euler(new Vector3(0,-90,0));
		
		cannonPrefab = cannonClone;
		
		cannonBarrel = transform.Find (cannonBarrel_path).gameObject;
		smokePuff = cannonBarrel.transform.Find ("pgunner_shootPuff_pf");

		cannonClone.transform.localPosition = Vector3.zero;
	}
	
	public void RefreshPenguinVisual() {
		Transform penguinTransform = transform.FindChild("penguin");
		if(penguinTransform != null) { DestroyImmediate(penguinTransform.gameObject); }
		
		GameObject newPenguin = new GameObject(); newPenguin.transform.parent = transform;
		newPenguin.transform.localPosition = penguinPivot;
		newPenguin.name = "penguin";
		
		GameObject penguinClone = (GameObject) Instantiate(penguinVisual, newPenguin.transform.position, Quaternion.identity);
		penguinClone.transform.parent = newPenguin.transform;
		if (penguinClone.name.Contains ("(Clone)")) {
			penguinClone.name = penguinClone.name.Replace("(Clone)", string.Empty);
		}
		
		newPenguin.transform.localRotation = Quaternion.Euler(new Vector3(-90f,-90,0));
		penguinClone.transform.localPosition = Vector3.zero;
		
		penguinPrefab = penguinClone;
	}
	
	public void RefreshVisuals() {
		if(transform.FindChild("cannon") == null) { RefreshCannonVisual(); }
		if(transform.FindChild("penguin") == null) { RefreshPenguinVisual(); }
	}

	public void RefreshPenguinPivot() {
		Transform penguinTransform = transform.FindChild("penguin");
		if(penguinTransform != null) { penguinTransform.localPosition = penguinPivot; }
	}
	
	/// <summary>
	/// Exclamation and sound only on first activation; the timer is preset so the first shot waits
	/// shootTimeAfterActivation.
	/// </summary>
	private void PenguinActivated() {
		if(firstTimeActivate) {
			InstantiateExclamationDialog (exclamationPrefab, getDefaultTextPosition());
			sfx.Activation();
		}
		
		firstTimeActivate = false;
		shootCounter = shootTimer-shootTimeAfterActivation;
		cannonState = CANNONSTATE_AIMING;
	}

	void OnTriggerEnter(Collider c)
	{
		if (cannonState == CANNONSTATE_DISABLED) {
			return;
		}

		// When turning set active don't spam by making too many times the same action
		if(showActivation) {
			showActivation = false;
			Invoke ("PenguinActivated", 1f);
		}
	}
	
	private void birdTriggered() {
		cannonState = CANNONSTATE_WAITING;
		shootCounter = 0;
		showActivation = true;
	}

	void OnTriggerExit(Collider c)
	{
		if (cannonState == CANNONSTATE_DISABLED) {
			return;
		}

		// Only layer 11 resets the cannon to waiting; other colliders leaving are ignored.
		if(c.gameObject.layer == 11) {
			// Set waiting state
			birdTriggered ();
		}
	}
	
}
