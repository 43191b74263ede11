/*
 * Drives a stationary enemy that, once the player's hierarchy enters its trigger, aims at the
 * player and fires pooled projectiles in volleys, reloading after a set number of bullets. Each
 * physics step, FixedUpdate does one of two things: if a raycast sees the player, it aims
 * precisely and may start a volley or a reload; otherwise it aims with a drifting "whereabouts"
 * offset. Volleys, reloads and the one-time activation sequence run as coroutines that coordinate
 * only through the flags isActive, isReloading, isDead and firstShot, plus lastShootTime and
 * shotsFired. A child death trigger calls OnTriggerEnterDeath, and model animation events arrive
 * through animationEvent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

[RequireComponent(typeof(RapidShooterSFX))]
public class RapidShooter : MonoBehaviour
{
	/// <summary>
	/// Set when the player's hierarchy enters the trigger and cleared on exit or death; volleys,
	/// voice lines and the post-reload re-aim all stop once it drops.
	/// </summary>
	private bool isActive;
	/// <summary>
	/// True from the start of a reload until its re-aim ends; while set, FixedUpdate neither aims
	/// nor fires.
	/// </summary>
	private bool isReloading;
	private bool isDead;
	/// <summary>
	/// Pool key that RapidShooterProjectile also uses when it releases itself.
	/// </summary>
	public static string prefabPool = "RAPIDSHOOTER";
	public GameObject psoldierPrefab;
	public GameObject projectile;
	public GameObject exclamationPrefab;
	
	[Range(1.0f, 50.0f)]
	public int projectileSpeed = 40;
	[Range(1.0f, 10.0f)]
	public int amount = 1;
	[Range(1.0f, 10.0f)]
	public int reloadAfter = 5;
	[Range(0, 2.0f)]
	public float interval = 1.0f;
	[Range(0, 0.3f)]
	public float bulletInterval = 0.075f;
	[Range(0, 3.0f)]
	public float reactionTime = 1.0f;
	
	private float lastShootTime;
	/// <summary>
	/// False until the activation sequence runs; cleared on exit so the next entry plays it again.
	/// </summary>
	private bool firstShot = false;
	private int shotsFired = 0;
	
	/// <summary>
	/// Points at the model's "psoldier_pf" child, whose Animation component every clip lookup and
	/// playback uses.
	/// </summary>
	private GameObject psoldier;
	private ParticleSystem deathPuff;
	
	// Optimisation variables
	Transform _muzzleFlash;
	Transform _reloadSmoke;
	Transform _rifleRoot;
	static Dictionary<string, int> ars;
	
	List<string> _deathAnimations = new List<string>();
	List<string> _shootAnimations = new List<string>();
	List<string> _reloadAnimations = new List<string>();
		
	/// <summary>
	/// Child transforms are found by path on first access and cached; if the child is missing, the
	/// property returns null and searches again next time.
	/// </summary>
	Transform muzzleFlash
	{
		get
		{
			if (_muzzleFlash == null)
			{
				_muzzleFlash = transform.FindChild("Muzzle Flash");
			}
			return _muzzleFlash;
		}
	}
	
	Transform reloadSmoke
	{
		get
		{
			if (_reloadSmoke == null)
			{
				_reloadSmoke = transform.FindChild("Reload Smoke");
			}
			return _reloadSmoke;
		}
	}
	
	Transform rifleRoot
	{
		get
		{
			if (_rifleRoot == null)
			{
				_rifleRoot = transform.FindChild("Rapid_shooter_mesh/psoldier_pf/psoldier_rifle_root__CA");
			}
			return _rifleRoot;
		}
	}
	
	/// <summary>
	/// On first use this and the two properties below collect every clip whose name contains their
	/// fragment and cache the list; later calls only pick from the cache. If no clip matches, they
	/// throw.
	/// </summary>
	string randomDeathAnimation
	{
		get
		{
			if (_deathAnimations.Count == 0)
			{
				foreach (AnimationState state in psoldier.animation)
				{
					if (state.name.Contains("rapid_shooter_death"))
					{
						_deathAnimations.Add(state.name);
					}
				}
			}
			if (_deathAnimations.Count == 0)
			{
				throw new Exception("Penguin Soldier does not have death animations defined");
			}
			// The int overload excludes its upper bound, so the index runs from 0 to Count-1.
			return _deathAnimations[UnityEngine.Random.Range(0, _deathAnimations.Count)];
		}
	} 
	
	string randomShootAnimation
	{
		get
		{
			if (_shootAnimations.Count == 0)
			{
				foreach (AnimationState state in psoldier.animation)
				{
					if (state.name.Contains("rapid_shooter_shoot"))
					{
						_shootAnimations.Add(state.name);
					}
				}
			}
			if (_shootAnimations.Count == 0)
			{
				throw new Exception("Penguin Soldier does not have shoot animations defined");
			}
			return _shootAnimations[UnityEngine.Random.Range(0, _shootAnimations.Count)];
		}
	}
	
	string randomReloadAnimation
	{
		get
		{
			if (_reloadAnimations.Count == 0)
			{
				foreach (AnimationState state in psoldier.animation)
				{
					if (state.name.Contains("rapid_shooter_reload"))
					{
						_reloadAnimations.Add(state.name);
					}
				}
			}
			if (_reloadAnimations.Count == 0)
			{
				throw new Exception("Penguin Soldier does not have reload animations defined");
			}
			return _reloadAnimations[UnityEngine.Random.Range(0, _reloadAnimations.Count)];
		}
	}
	
	// Use this for initialization
	public void Start ()
	{
		// Pre-fills the shared projectile pool with five instances.
		Singleton<PrefabPool>.Instance.CreatePool(prefabPool, projectile, 5);
		GameObject temp = (GameObject) Instantiate(psoldierPrefab);
		temp.transform.position = transform.position;
		temp.transform.rotation = transform.rotation;
		temp.transform.parent = this.transform;
		temp.name = psoldierPrefab.name;
		psoldier = temp;
		// psoldier is narrowed to the "psoldier_pf" child, which carries the Animation.
		psoldier = temp.transform.Find("psoldier_pf").gameObject;
		// Yaw 90 with pitch 0 is what aim() produces when the player is straight to the left.
		transform.rotation = Quaternion.Euler(0, 90, 0);
		deathPuff = transform.FindChild("Death Puff").gameObject.GetComponent<ParticleSystem>();
	}
	
	public void FixedUpdate()
	{
		if(!isDead && isActive && !isReloading)
		{
			if (!isReloading && hasLineOfSight())
			{
				aim();
				
				// shoot() sets lastShootTime as its first step, so only one volley starts per
				// interval even while its bullets are still leaving.
				if(this.lastShootTime + interval < Time.fixedTime)
				{
					this.StartCoroutine(shoot());
				}
				else if(shotsFired > 0 && shotsFired % reloadAfter == 0)
				{
					// A reload starts only between volleys, when the interval has not yet elapsed
					// and shotsFired is a nonzero multiple of reloadAfter.
					this.StartCoroutine(reload());
				}
			}
			else if (!isReloading)
			{
				aimWhereabouts();
			}
		}
	}
	
	IEnumerator randomVO()
	{
		// First voice line comes after 1 to 2 seconds, then every 2 to 4 seconds while active and
		// alive.
		yield return new WaitForSeconds(UnityEngine.Random.Range(1.0f, 2.0f));
		while (isActive && !isDead)
		{
			GetComponent<RapidShooterSFX>().randomVO();
			yield return new WaitForSeconds(UnityEngine.Random.Range(2.0f, 4.0f));
		}
	}
	
	IEnumerator reload() {	
		isReloading = true;
		StartCoroutine("ReloadSfx");
		string reloadAnim = randomReloadAnimation;
		psoldier.animation.Play(reloadAnim);
		// Blocks for the reload clip's length; the sound started above plays 0.4 seconds in.
		yield return new WaitForSeconds(psoldier.animation.GetClip(reloadAnim).length);
		// Then re-aims for at most 0.5 seconds. It stops early if exit or death clears
		// isReloading.
		yield return StartCoroutine(acquireTargetAfterReload());
		// The count resets even when isReloading was already cleared by exit.
		shotsFired = 0;
		isReloading = false;
	}
	
	IEnumerator ReloadSfx() {
		yield return new WaitForSeconds(0.4f);
		GetComponent<RapidShooterSFX>().Reload();		
	}
	
	IEnumerator acquireTargetAfterReload()
	{
		float startTime = Time.time;
		while (isReloading && Time.time < startTime + 0.5f)
		{
			aimWhereabouts();		
			yield return new WaitForEndOfFrame();
		}
	}
	
	private bool hasLineOfSight()
	{
		Transform target = PlayerBirdScript.Instance.transform;
		
		RaycastHit hit;
		// Points from an eye 1.5 units above the shooter to a spot 0.5 units along the player's
		// own up axis.
		Vector3 targetDirection = target.position + target.TransformDirection(Vector3.up) * 0.5f - (transform.position + Vector3.up * 1.5f);
		
		float dott = Vector3.Dot(targetDirection.normalized, Vector3.up);
		// A dot below -0.5 means the target lies more than 30 degrees below horizontal, so it
		// counts as unseen without a raycast.
		if (dott < -0.5f) {
			return false;
		}
		
		// Casts against layers 11, 14 and 16 only. The player is seen only if the first hit's root
		// has the player's root name.
		if(Physics.Raycast(transform.position + Vector3.up * 1.5f, targetDirection, out hit, Mathf.Infinity, 1 << 11 | 1 << 14 | 1 << 16))
		{
			if (hit.collider.transform.root.name == PlayerBirdScript.Instance.transform.root.name)
			{
				return true;
			} 
			else 
			{
				return false;
			}
		} 
		else
		{
			return false;
		}
	}
	
	Vector3 getWhereaboutsTargetDirection()
	{
		// Truncating Time.time/2 gives the same seed for each two-second window, so the offset
		// below changes every two seconds instead of every step.
		UnityEngine.Random.seed = (int) (Time.time / 2);
		Vector3 origTarget = PlayerBirdScript.Instance.transform.position + PlayerBirdScript.Instance.transform.TransformDirection(Vector3.up) * 0.5f - transform.position;
		Vector3 normTarget = origTarget.normalized;
		
		// Adds the same random amount, between -0.5 and 0.5, to x and y of the unit direction.
		return normTarget + new Vector3(1, 1, 0) * UnityEngine.Random.Range(-0.5f, 0.5f);
	}
	
	void aimWhereabouts()
	{
		Vector3 targetDirection = getWhereaboutsTargetDirection();
				
		// Ranges from 0 (player directly left) to 2 (directly right), with 1 for straight above or
		// below.
		float dot = 1 + Vector3.Dot (targetDirection.normalized, Vector3.right);
		
		bool over = transform.position.y > PlayerBirdScript.Instance.transform.position.y;
		
		// When the shooter is above the player it tilts 1 degree up; otherwise it uses the same
		// pitch formula as aim().
		Quaternion downAngle = over ? Quaternion.Euler (-1f, 90 - (dot / 2) * 180, 0) : Quaternion.Euler (25 - Math.Abs ((dot - 1) * 25), 90 - (dot / 2) * 180, 0);
		
		// Eases toward the target pose. With a 0.02 s fixed step, t is 0.1, closing 10% of the gap
		// each step.
		transform.rotation = Quaternion.Lerp(transform.rotation, downAngle, Time.fixedDeltaTime * 5);
	
		Quaternion before = rifleRoot.rotation;
		
		rifleRoot.LookAt(rifleRoot.position + targetDirection);
		// Keeps the LookAt pitch less 90, and sets the yaw 180 degrees off the body's yaw.
		Quaternion after = Quaternion.Euler( rifleRoot.eulerAngles.x - 90 , -90 - (dot / 2) * 180, 0);
		rifleRoot.rotation = Quaternion.Lerp(before, after, Time.fixedDeltaTime * 5);
		// Places the reload smoke at a fixed offset along the rifle's local down and forward axes.
		reloadSmoke.position = rifleRoot.position + rifleRoot.TransformDirection(Vector3.up * -1.7f) + rifleRoot.TransformDirection(Vector3.forward * 0.4f);
	}
	
	void aim()
	{
		Vector3 targetDirection = (PlayerBirdScript.Instance.transform.position + (PlayerBirdScript.Instance.transform.TransformDirection(Vector3.up) * 0.5f) - transform.position);
		float dot = 1 + Vector3.Dot (targetDirection.normalized, Vector3.right);
		// Guards against rounding pushing the value below zero.
		if (dot < 0){
			dot = 0;
		}
		// Example: player up-right at 45 degrees gives dot 1.707, yaw 90-153.6 = -63.6 and pitch
		// 25-17.7 = 7.3.
		Quaternion angle = Quaternion.Euler( 25 - Mathf.Abs((dot - 1) * 25), 90 - ((dot / 2) * 180), 0);
		transform.rotation = angle;
	
		// LookAt supplies the pitch toward the lead point; the next line then replaces the yaw and
		// roll.
		rifleRoot.LookAt(getAimWithAdvance());
		rifleRoot.rotation = Quaternion.Euler( rifleRoot.eulerAngles.x - 90 , -90 - ((dot / 2) * 180), 0);
		muzzleFlash.position = rifleRoot.position + rifleRoot.TransformDirection(Vector3.up * -1.7f) + rifleRoot.TransformDirection(Vector3.forward * 0.4f);
			
	}

	public void OnTriggerEnter(Collider c)
	{
		// Activates only once per entry, and never after death.
		if(isDead || isActive || c.transform.root.name != PlayerBirdScript.Instance.transform.root.name) 
		{
			return;
		}
		isActive = true;
	}
	
	public void OnTriggerEnterDeath(Collider c)
	{
		this.isDead = true;
		this.isActive = false;
		isReloading = false;
		// StopAll halts any shoot or reload clip so the death clip plays alone.
		psoldier.animation.Play(randomDeathAnimation, PlayMode.StopAll);
		// Bounces the player up at 10 units/s, keeping its x velocity and zeroing z.
		PlayerBirdScript.Instance.rigidbody.velocity = new Vector3(PlayerBirdScript.Instance.rigidbody.velocity.x / 1.0f, 10, 0);
		GetComponent<RapidShooterSFX>().death();
		// Disabling the collider stops this object's trigger callbacks after death.
		GetComponent<Collider>().enabled = false;
		PlayerBirdScript.Instance.getGameScore().soldierPenguinKilled(transform.position);
		GetComponent<RapidShooterSFX>().NotActivatedAnymore();
	}
	public void animationEvent(string eventName)
	{
		LORNEREX.Debug.LogTrace("ANIMATION EVENT: " + eventName, LORNEREX.Debug.cat.Animation, null);
		
		switch(eventName)
		{
			case "deathpuff":
				// Hides the model and plays the puff particles.
				psoldier.SetActive(false);
				deathPuff.Play();
				break;
			default:
				LORNEREX.Debug.LogError("Unknown animation event", LORNEREX.Debug.cat.Animation, null);
				break;
		}
	}
	
	public void OnTriggerExit(Collider c)
	{
		// After death isActive is already false, so the exit is ignored.
		if(!isActive || c.transform.root.name != PlayerBirdScript.Instance.transform.root.name) 
		{
			return;
		}
		this.isActive = false;
		this.isReloading = false;
		this.firstShot = false;	
		// Stopping by name works because randomVO is started by name.
		this.StopCoroutine("randomVO");
		GetComponent<RapidShooterSFX>().NotActivatedAnymore();
	}
	
	IEnumerator shoot() {
		lastShootTime = Time.fixedTime;		
		if (!firstShot){
			// The first volley waits for the activation sequence, which also pushes lastShootTime
			// ahead by reactionTime.
			yield return StartCoroutine(activationSequence());
			if (isActive && !isDead) 
			{
				StartCoroutine("randomVO");
			}
		}
		
		float distance = Vector3.Distance (transform.position, PlayerBirdScript.Instance.transform.position);
		Vector3 shootDirectionStart = PlayerBirdScript.Instance.transform.position + (PlayerBirdScript.Instance.transform.TransformDirection(Vector3.up));
		// distance/projectileSpeed approximates flight time. Example: distance 20, speed 40 and
		// player velocity (10,0,0) put this point 5 units ahead in x.
		Vector3 shootDirectionEnd = PlayerBirdScript.Instance.transform.position + (PlayerBirdScript.Instance.transform.TransformDirection(Vector3.up)) + (PlayerBirdScript.Instance.rigidbody.velocity * distance / projectileSpeed);
		
		Vector3 advanceVector = (shootDirectionEnd - shootDirectionStart) * distance / projectileSpeed * 0;
		// Ends the volley early if the shooter is deactivated or killed between bullets.
		for(int i = 0; i < amount && isActive && !isDead; i++)
		{
			GameObject go = Singleton<PrefabPool>.Instance.GetFromPool(prefabPool);
			// Gives the projectile a way to report player hits back to this shooter.
			go.GetComponent<RapidShooterProjectile>().rapidShooterParent = this;
			// Scales both target points by 0.995 to 1.005, a slight spread per bullet.
			float inaccuracy = UnityEngine.Random.Range(0.995f, 1.005f);
		
			muzzleFlash.LookAt(PlayerBirdScript.Instance.transform);
			muzzleFlash.position = rifleRoot.position + rifleRoot.TransformDirection(Vector3.up * -1.8f) + rifleRoot.TransformDirection(Vector3.forward * 0.3f);
			muzzleFlash.particleSystem.Simulate(0.005f, true);
			muzzleFlash.particleSystem.Play();
			go.transform.position = rifleRoot.position + rifleRoot.TransformDirection(Vector3.up * -0.9f) + rifleRoot.TransformDirection(Vector3.forward * 0.3f);
			            
            // Flattens spawn and aim onto the z = 0 plane.
            go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, 0);
			// With amount 4, t is 0.25, 0.5, 0.75 and 1, sweeping the bullets from the player's
			// current point toward the lead point.
			Vector3 targetVector = Vector3.Lerp(shootDirectionStart * inaccuracy + advanceVector, shootDirectionEnd * inaccuracy + advanceVector, (float)(i + 1) / (float)amount);
			go.transform.LookAt(new Vector3(targetVector.x, targetVector.y, 0));
			go.rigidbody.velocity = go.transform.TransformDirection(Vector3.forward) * projectileSpeed;
			if (!isDead)
			{
				psoldier.animation.Play(randomShootAnimation);
			}
			GetComponent<RapidShooterSFX>().Shoot();
			shotsFired++;
			yield return new WaitForSeconds(bulletInterval);
		}
	}
	
	Vector3 getAimWithAdvance()
	{
		// Returns the same lead point that shoot() computes, since a Lerp at t = 1 yields its end
		// point.
		float distance = Vector3.Distance (transform.position, PlayerBirdScript.Instance.transform.position);
		Vector3 shootDirectionStart = PlayerBirdScript.Instance.transform.position + (PlayerBirdScript.Instance.transform.TransformDirection(Vector3.up));
		Vector3 shootDirectionEnd = PlayerBirdScript.Instance.transform.position + (PlayerBirdScript.Instance.transform.TransformDirection(Vector3.up)) + (PlayerBirdScript.Instance.rigidbody.velocity * distance / projectileSpeed);
		Vector3 advanceVector = (shootDirectionEnd - shootDirectionStart) * distance / projectileSpeed * 0;
		return Vector3.Lerp(shootDirectionStart + advanceVector, shootDirectionEnd + advanceVector, 1f);
	}
	
	IEnumerator activationSequence()
	{
		// Set at once so no later shoot() replays activation while this one is waiting.
		this.firstShot = true;
		this.lastShootTime = Time.fixedTime + reactionTime;
		Vector3 origPos = transform.position;
		
// Punches the shooter up 1 unit over 1 second, starting after two thirds of reactionTime.
Hashtable props = iTween.Hash("amount", Vector3.up * 1.0f
              ,"delay", reactionTime / 1.5f
		      ,"time", 1.0f
              ,"space", Space.World
             ,"onstart", new Action<object>(
				 o =>{
					 		GetComponent<RapidShooterSFX>().Activation();
							InstantiateExclamationDialog(exclamationPrefab, getDefaultTextPosition());
					}
			      )
			,"onupdate", new Action<object>(
			 o =>{
				 if (!isDead)
				 {
			 		if (transform.position.y < origPos.y)
				 	{
			     		transform.position = transform.position;	
					}
				 }
		      
			} )
			,"oncomplete", new Action<object>(
			 o =>{
				 if (!isDead)
				 {
					// Restores the exact start position unless the shooter died during the punch.
					transform.position = origPos;
				 }
			} )
		);
		iTween.PunchPosition(gameObject, props);
		

		
		// Holds the first volley back for the full reactionTime.
		yield return new WaitForSeconds(reactionTime);
	}
	
	Vector3 getDefaultTextPosition()
	{
		// Places the exclamation 5 units up and 0.5 units left of the shooter.
		return transform.position + Vector3.up * 5.0f + Vector3.left * 0.5f;
	}
	
	private void InstantiateExclamationDialog(GameObject prefab, Vector3 position) 
	{
		GameObject gObj = (GameObject) Instantiate(prefab);
		gObj.GetComponent<FloatingExclamationScript>().start(position, false);
	}
	
	public void PlayerHitBySnowball()
	{
		GetComponent<RapidShooterSFX>().hitBird();	
	}
	
	private void OnDestroy()
	{
		//Destroy pool for bullets
		Singleton<PrefabPool>.Instance.DestroyPool(prefabPool);
	}
	
	[ExecuteInEditMode]
	private void OnDrawGizmos()
	{
		// Draws a translucent red 2 x 3.5 x 2 box sitting on the shooter's position.
		Bounds bounds = new Bounds(transform.position + Vector3.up * 1.0f, new Vector3(2, 3.5f, 2));
		Gizmos.color = new Color(0.5f, 0, 0, 0.5f);
		Gizmos.DrawCube(transform.position + Vector3.up * bounds.extents.y, new Vector3(bounds.size.x, bounds.size.y, bounds.size.z));
	}
}
