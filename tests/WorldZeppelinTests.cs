/*
 * Tests of the zeppelin chase: Level builds the bird, music, camera, zeppelin and follow trigger
 * into the shared fields, and every test calls it first. The follow trigger starts the chase,
 * during which the zeppelin moves toward the bird, switches the music and attacks with reticles
 * and freeze rays. Tests then check leaving the area, the tent retreat, the freeze hit and the
 * bird's missile breaking the critical part.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WorldZeppelinTests : WorldTest
{
	PlayerBirdScript bird;
	zeppelinMotionScript motion;
	zeppelinAttackScript attack;
	zeppelinFollowScript follow;
	zeppelinDamageScript home;

	/// <summary>
	/// The bird, its music, the camera, the zeppelin (parked) with its attack, health and two
	/// parts (the critical home part and one more), and the trigger that calls it.
	/// </summary>
	void Level()
	{
		bird = Bird(Vector3.zero);
		BirdAudioController music = Music();
		GameObject cam = Go("Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, -50);
		GameObject root = Go("Zeppelin");
		// The root stays inactive until all its scripts and parts are set, then wakes together in
		// one step.
		root.SetActive(false);
		root.AddComponent<FreezeParams>().seconds = 2f;
		motion = root.AddComponent<zeppelinMotionScript>();
		motion.zeppelinObject = Go("zeppelin", root);
		motion.zeppelinObject.transform.position = new Vector3(0, 20, 30);
		motion.zeppelinObject.AddComponent<Animator>();
		motion.bottomLimiter = Go("limiter");
		motion.bottomLimiter.transform.position = new Vector3(0, 10, 0);
		attack = root.AddComponent<zeppelinAttackScript>();
		attack.freezeRayGun = Go("gun", motion.zeppelinObject);
		attack.freezeRay = Prefab("ray");
		attack.freezeRay.AddComponent<LineRenderer>();
		attack.freezeRay.AddComponent<zeppelinFreezeRayScript>();
		attack.freezeFlash = Prefab("flash");
		attack.freezeFlash.AddComponent<zeppelinFreezeFlashScript>();
		attack.targetReticle = Prefab("reticle");
		attack.targetReticle.AddComponent<zeppelinReticleScript>().visuals = Go("visuals", attack.targetReticle);
		// With no spread, the freeze flash is expected at (0, 1, 0).
		attack.shotSpread = 0f;
		zeppelinHealthScript health = root.AddComponent<zeppelinHealthScript>();
		// One point of health, with the first part, "home", marked critical below.
		health.zeppelinHealth = 1;
		health.debrisObj = Debris();
		health.targets = new List<GameObject>();
		foreach (string part in new string[] { "home", "tail" }) {
			zeppelinDamageScript damage = Go(part, motion.zeppelinObject).AddComponent<zeppelinDamageScript>();
			damage.gameObject.AddComponent<BoxCollider>();
			damage.zHealth = health;
			damage.particleEffects = new List<ParticleSystem> { Go("smoke", damage.gameObject).AddComponent<ParticleSystem>() };
			GameObject bit = Go("bit", damage.gameObject);
			bit.AddComponent<Rigidbody>().isKinematic = true;
			bit.AddComponent<ConstantForce>();
			damage.blowyBits = new List<GameObject> { bit };
			damage.debrisObj = health.debrisObj;
			health.targets.Add(damage.gameObject);
		}
		home = health.targets[0].GetComponent<zeppelinDamageScript>();
		home.criticalPart = true;
		follow = Go("followTrigger").AddComponent<zeppelinFollowScript>();
		follow.mainScript = motion;
		root.SetActive(true);
		Engine.Step();
		// The music is faded in so song changes can be read from the playlist.
		music.FadeInTheMusicInAir();
	}

	static GameObject Debris()
	{
		GameObject debris = Prefab("debris");
		debris.AddComponent<ParticleSystem>();
		debris.AddComponent<Rigidbody>().useGravity = false;
		debris.AddComponent<ConstantForce>();
		debris.AddComponent<zeppelinDebrisScript>().debrisMesh = Go("mesh", debris);
		return debris;
	}

	Vector3 Zeppelin { get { return motion.zeppelinObject.transform.position; } }

	[Fact]
	public void ZeppelinTailsTheBirdInItsAreaLeavesWhenItGoesAndRetreatsAtTheTent()
	{
		Level();
		// Long intervals keep the zeppelin from firing so this test sees only its movement.
		attack.attackInterval = 100f;
		attack.aimDelay = 100f;
		// Before being called the zeppelin is parked at z -200.
		Assert.Equal(-200f, Zeppelin.z);

		follow.OnTriggerStay(BirdBody());
		// Entering the area brings it to (0, 100, 30), switches to the intensive song and starts
		// the attack with its arrival sound.
		Assert.Equal(new Vector3(0, 100, 30), Zeppelin);
		Assert.Equal("intensive", Song());
		Assert.True(attack.zeppelinAttacking && Played(Sounds.ZeppelinSounds.zeppelinArrives) == 1);
		bird.transform.position = new Vector3(30, 0, 0);
		Seconds(15f);
		// Following the bird to x 30 for 15 s, it settles at the limiter's height of 10.
		Assert.Equal(30f, Zeppelin.x, 0);
		Assert.Equal(10f, Zeppelin.y, 0);

		follow.OnTriggerExit(BirdBody());
		Assert.True(Song() == "normal" && !attack.zeppelinAttacking);
		// After leaving it parks again within 4 s; an entry right away does not restart the chase,
		// one 1.1 s later does.
		Seconds(4f);
		Assert.Equal(-200f, Zeppelin.z);
		follow.OnTriggerStay(BirdBody());
		Assert.False(motion.zeppelinTailing);
		Seconds(1.1f);
		follow.OnTriggerStay(BirdBody());
		Assert.True(motion.zeppelinTailing);

		// Reaching the tent ends the chase; after 12 s the zeppelin has retreated past x 250 and
		// does not return.
		EnvironmentManager.FirePlayerReachedTentEvent(null);
		Assert.False(motion.zeppelinTailing);
		Seconds(12f);
		Assert.True(motion.zeppelinRetreated && Zeppelin.x > 250f);
		follow.OnTriggerExit(BirdBody());
		Seconds(6f);
		follow.OnTriggerStay(BirdBody());
		Assert.False(motion.zeppelinTailing);
	}

	[Fact]
	public void ZeppelinAimsAVolleyOfReticlesAndFreezesTheBirdWithItsRay()
	{
		Level();
		motion.startFollow();
		// 0.7 s into the chase a volley of three reticles and three rays is aimed, before the bird
		// is hit.
		Seconds(0.7f);
		Assert.Equal(3, Object.FindObjectsOfType(typeof(zeppelinReticleScript)).Length);
		Assert.Equal(3, Object.FindObjectsOfType(typeof(zeppelinFreezeRayScript)).Length);
		Assert.True(GameObject.Find("reticle(Clone)/visuals").activeSelf && bird.birdState != BirdState.Freezed);

		Seconds(1.25f);
		// By 1.95 s the bird is frozen and both the zap and hit sounds have played once each.
		Assert.Equal(BirdState.Freezed, bird.birdState);
		Assert.True(motion.zeppelinObject.GetComponent<Animator>().GetBool("zeppelinFiring"));
		Assert.Equal(1, Played(Sounds.ZeppelinSounds.iceLaserZapClose) * Played(Sounds.ZeppelinSounds.zeppelinHitBird));
		zeppelinFreezeRayScript ray = (zeppelinFreezeRayScript)Object.FindObjectOfType(typeof(zeppelinFreezeRayScript));
		Assert.True(ray.rayTarget == bird.gameObject && ray.GetComponent<LineRenderer>().positions.Length > 2);
		Assert.Equal(new Vector3(0, 1, 0), GameObject.Find("flash(Clone)").transform.position);
		// The flash is gone 1.1 s later; after 2.5 s more, the reticles are removed and the attack
		// has ended.
		Seconds(1.1f);
		Assert.Null(GameObject.Find("flash(Clone)"));
		Seconds(2.5f);
		Assert.Empty(Object.FindObjectsOfType(typeof(zeppelinReticleScript)));
		Assert.False(attack.zeppelinAttacking);

		// Chasing again after the hit, it aims a new volley.
		motion.startFollow();
		Seconds(0.7f);
		Assert.Equal(3, Object.FindObjectsOfType(typeof(zeppelinReticleScript)).Length);
	}

	[Fact]
	public void BirdFiresTheMissileAtTheTailingZeppelinWhichBreaksAndRetreats()
	{
		// Loads level index 4 before building the scene.
		InLevel(4);
		Level();
		boboMissileTriggerScript trigger = Add<boboMissileTriggerScript>("missileButton");
		trigger.buttonObj = Go("cap", Go("button"));
		GameObject sign = Go("sign");
		sign.AddComponent<BoxCollider>();
		Anim(sign, "tutorial_sign_bounce_animation", "tutorial_sign_hide_animation", "tutorial_sign_appear_animation");
		trigger.tutorialScript = sign.AddComponent<boboMissileTutorialScript>();
		trigger.tutorialScript.tutorialAnimation = sign.animation;
		GameObject launcherGo = Go("launcher");
		launcherGo.SetActive(false);
		boboMissileMainScript launcher = launcherGo.AddComponent<boboMissileMainScript>();
		launcher.zeppelinPrefab = motion.gameObject;
		launcher.missileTrigger = trigger;
		trigger.mainScript = launcher;
		launcher.waypoints = new List<GameObject> { Add<MeshRenderer>("waypoint").gameObject };
		launcher.waypoints[0].transform.position = new Vector3(0, 10, 10);
		launcher.missilePrefab = Prefab("missile");
		launcher.missilePrefab.AddComponent<Rigidbody>().useGravity = false;
		boboMissileProjectileScript missile = launcher.missilePrefab.AddComponent<boboMissileProjectileScript>();
		missile.waypoints = new List<GameObject>();
		Fill(missile, launcher.missilePrefab);
		Fill(launcher, launcherGo);
		launcher.launcherObject.position = new Vector3(0, 0, -5);
		launcherGo.SetActive(true);
		Engine.Step();
		Assert.False(launcher.waypoints[0].renderer.enabled);

		// Before the zeppelin is tailing, entering only presses the button to -0.4, which returns
		// to 0 within 1.1 s.
		Enter(trigger);
		Assert.Equal(-0.4f, trigger.buttonObj.transform.localPosition.y);
		Seconds(1.1f);
		Assert.Equal(0f, trigger.buttonObj.transform.localPosition.y);
		Enter(sign);
		Assert.True(sign.animation.IsPlaying("tutorial_sign_hide_animation"));

		attack.aimDelay = 100f;
		follow.OnTriggerStay(BirdBody());
		// With the zeppelin tailing, entering fires: trigger and sign disabled, launch effect and
		// sound played.
		Enter(trigger);
		Assert.False(trigger.gameObject.activeSelf || sign.collider.enabled);
		Assert.True(launcher.launchEffect.isPlaying);
		Assert.Equal(1, Played(Sounds.ZeppelinSounds.birdTriggersMissile));
		GameObject flying = GameObject.Find("missile(Clone)");
		Seconds(6f);
		// The missile reaches within 2 units of the home part in 6 s; the hit is then sent
		// directly.
		Assert.True(Vector3.Distance(flying.transform.position, home.transform.position) < 2f);
		Enter(flying, home.collider);
		Seconds(0.15f);
		Assert.False(flying.transform.Find("missileModel").gameObject.activeSelf);
		Assert.Same(home.transform, GameObject.Find("explosionParticles").transform.parent);
		Assert.True(home.particleEffects[0].isPlaying);
		Assert.Null(home.blowyBits[0].transform.parent);
		Assert.False(home.blowyBits[0].rigidbody.isKinematic);
		Assert.True(motion.preventZeppelinLeaving);
		Assert.NotNull(GameObject.Find("debris(Clone)/mesh"));
		// 2.5 s later the loose bits are destroyed while the missile remains; by 10 s more the
		// zeppelin has retreated and the missile is gone.
		Seconds(2.5f);
		Assert.True(flying != null);
		Assert.True(home.blowyBits[0] == null);
		Seconds(10f);
		Assert.True(motion.zeppelinRetreated);
		Assert.True(flying == null);
	}
}
