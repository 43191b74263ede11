/*
 * Steers one missile towards a zeppelin target chosen by the zeppelin's health component. Launch
 * aims it at the first waypoint, and rigidbody thrust drives it there. Once it crosses z > 0, it
 * wanders towards random points placed along the line to the final target and re-picks one every
 * 0.5 s. Within 50 units it moves straight at the target. Touching an object with the target's
 * name detonates it at once. If the zeppelin leaves or no target exists, it aborts: it climbs
 * straight up and self-destructs after 1 s. Update does nothing until the missile is launched, and
 * stops for good after detonation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class boboMissileProjectileScript : MonoBehaviour
{
	public GameObject missileModel;
	public Collider missileTrigger;
	public ParticleSystem trailParticles;
	public ParticleSystem explosionParticles;
	public ParticleSystem debrisParticles;
	public ParticleSystem tendrilParticles;
	
	// Actual navigation variables
	private int nextWaypoint = -1;
	private float missileThrust = 5.0f;
	private bool missileLaunched = false;
	private bool missileAborted = false;
	private bool missileDetonated = false;
	private GameObject currentMissileTarget;
	private GameObject finalMissileTarget;
	[HideInInspector] public List<GameObject> waypoints;
	private GameObject randomWaypointObj;
	/// <summary>
	/// Stays true through the waypoint and wandering phases, which use physics thrust. It becomes
	/// false for the final approach, which moves the transform directly.
	/// </summary>
	private bool selectRandomWaypoint = true;
	private Rigidbody rb;
	private float missileRotationSpeed = 0.5f;
	private Quaternion neededRotation;

	[HideInInspector] public GameObject zeppelinPrefab;
	private zeppelinMotionScript zMain;
	private zeppelinHealthScript zHealth;
	private IEnumerator detonateCoroutine;
	private IEnumerator wanderingCoroutine;
	private PlaySoundResult shootMissileSFX;
	
	// Use this for initialization
	void Start ()
	{
		zMain = zeppelinPrefab.GetComponent<zeppelinMotionScript>();
		zHealth = zeppelinPrefab.GetComponent<zeppelinHealthScript>();
		rb = GetComponent<Rigidbody>();
	}
	
	void ShootMissileSFX () {
		shootMissileSFX = MasterAudio.PlaySound3DAtTransform(Sounds.ZeppelinSounds.birdShootMissile, transform, 1f, null, 0.1f);
	}
	
	public void launchMissile () {
		missileTrigger.enabled = true;
		if (!trailParticles.isPlaying) trailParticles.Play();
		finalMissileTarget = zHealth.selectTarget();
		
		// nextWaypoint goes from -1 to 0, so the missile first heads for waypoints[0].
		getNextTarget(false);
		Invoke("ShootMissileSFX", 0.5f);
		
		missileLaunched = true;
	}
	
	void Update ()
	{
		// Also pauses steering while time is slowed (timeScale < 1).
		if (Time.timeScale < 1f || missileDetonated || !missileLaunched) return;
		
		if (zMain.zeppelinLeaving && !missileAborted) abortMissile();
		
		// These ramps step once per frame, not per second. Thrust needs about 250 frames to go
		// from 5 to 2500. Rotation speed needs 45 frames to go from 0.5 to 5.
		missileThrust = Mathf.MoveTowards(missileThrust, 2500.0f, 10.0f);			// Slowly increase missile thrust
		missileRotationSpeed = Mathf.MoveTowards(missileRotationSpeed, 5.0f, 0.1f);	// Slowly increase roll trigger force
		
		// Setting nextWaypoint to waypoints.Count makes this switch fire only once. After it,
		// targets come only from the random-waypoint branch.
		if (transform.position.z > 0 && nextWaypoint < waypoints.Count && !missileAborted) {		// Terminator
			nextWaypoint = waypoints.Count;
			getNextTarget(true);
		}

		// Rotation of missile towards target. missileRotationSpeed determines what direction missile points, but not how quickly missile rotates towards that direction
		if (missileAborted) neededRotation = Quaternion.LookRotation(Vector3.up);
		else neededRotation = Quaternion.LookRotation(currentMissileTarget.transform.position-transform.position);
		// The Slerp factor grows as missileRotationSpeed ramps up, so the nose follows the target
		// more tightly later in flight.
		transform.rotation = Quaternion.Slerp(transform.rotation, neededRotation, Time.deltaTime*missileRotationSpeed);
		
		if (!missileAborted && selectRandomWaypoint) rb.AddForce(transform.forward * missileThrust * Time.deltaTime);
		else {
			// At full thrust (2500) this moves the missile 75 units per second.
			float walkingSpeed = missileThrust * 0.03f * Time.deltaTime;
			if (missileAborted) transform.position = Vector3.MoveTowards(transform.position, transform.position+new Vector3(0, 100f, 0), walkingSpeed);
			else transform.position = Vector3.MoveTowards(transform.position, currentMissileTarget.transform.position, walkingSpeed);
		}
	}
	
	void OnTriggerEnter (Collider other) {		// Target detection
		// Matching is by name, not by object reference. Any collider whose GameObject carries the
		// target's name detonates the missile.
		if (other && other.gameObject && finalMissileTarget != null && other.gameObject.name == finalMissileTarget.name && !missileDetonated) {
			missileDetonated = true;
			detonateCoroutine = detonateMissile(0);
			StartCoroutine(detonateCoroutine);
		}
	}
	
	void getNextTarget (bool waypointIsRandom) {
		if (waypointIsRandom) {
			// Beyond 50 units the missile keeps wandering. Each new point lies 30 units along the
			// line towards the target, plus up to 10 units of random offset.
			if (finalMissileTarget != null && Vector3.Distance(transform.position, finalMissileTarget.transform.position) > 50.0f) {
				if (wanderingCoroutine != null) StopCoroutine(wanderingCoroutine);
				if (!randomWaypointObj) randomWaypointObj = new GameObject();
				
				Vector3 vecto = finalMissileTarget.transform.position - transform.position;
				vecto.Normalize();
				Vector3 randomVector = transform.position + vecto*30f + (Random.insideUnitSphere * 10.0f);
				randomWaypointObj.transform.position = randomVector;
				currentMissileTarget = randomWaypointObj;
				
				wanderingCoroutine = wanderingMissile();
				StartCoroutine(wanderingCoroutine);
			} else {
				// Clearing selectRandomWaypoint switches Update from thrust to direct MoveTowards
				// at the final target.
				waypointIsRandom = selectRandomWaypoint = false;
				if (wanderingCoroutine != null) StopCoroutine(wanderingCoroutine);
				Destroy(randomWaypointObj);
				currentMissileTarget = finalMissileTarget;
				
				// No target was ever selected, so the missile aborts instead of homing.
				if (currentMissileTarget == null) abortMissile();
			}
		} else {
			if (nextWaypoint+1 < waypoints.Count) {
				nextWaypoint++;
				currentMissileTarget = waypoints[nextWaypoint];
			} else {
				Debug.Log("boboMissileProjectileScript::getNextTarget: missile could not figure out next target! This should not happen");
				abortMissile();
			}
		}
	}
	
	void abortMissile () {
		missileAborted = true;
		if (wanderingCoroutine != null) StopCoroutine(wanderingCoroutine);
		if (randomWaypointObj) Destroy(randomWaypointObj);
		// An abort waits 1 s before exploding, while a hit detonates with a delay of 0.
		detonateCoroutine = detonateMissile(1f);
		StartCoroutine(detonateCoroutine);
	}
	
	IEnumerator detonateMissile (float delayTimer) {
		yield return new WaitForSeconds(delayTimer);	// Wait before commencing self-destruction
		
		if (trailParticles.isPlaying) trailParticles.enableEmission = false;
		missileModel.SetActive(false);
		rb.isKinematic = true;
		// Only a real hit reparents the explosion to the target, shifts it 10 units towards
		// negative z and starts the target's damage effect. Emission is off during the move and
		// turned back on afterwards.
		if (!missileAborted) {
			explosionParticles.enableEmission = debrisParticles.enableEmission = tendrilParticles.enableEmission = false;
			Radical.SetParent(explosionParticles.transform, currentMissileTarget);
			explosionParticles.transform.position += new Vector3(0, 0, -10.0f);
			zeppelinDamageScript zDMG = currentMissileTarget.GetComponent<zeppelinDamageScript>();
			if (zDMG != null) zDMG.startEffect();
			explosionParticles.enableEmission = debrisParticles.enableEmission = tendrilParticles.enableEmission = true;
		}
		explosionParticles.transform.localEulerAngles = new Vector3(0, 0, 0);
		if (!explosionParticles.isPlaying) explosionParticles.Play();
		
		MasterAudio.PlaySound3DAtTransform(Sounds.ZeppelinSounds.zeppelinHitted, transform, 1f, null, 0.1f);
		Destroy(gameObject, 5.0f);
	}
	
	IEnumerator wanderingMissile () {
		// Each wandering leg lasts 0.5 s before a fresh random point is chosen.
		yield return new WaitForSeconds(0.5f);
		getNextTarget(true);
	}
	
	void OnDestroy () {
		if (detonateCoroutine != null) StopCoroutine(detonateCoroutine);
	}
}
