/*
 * Builds penguin enemies from bare GameObjects and checks their behaviour over simulated time: the
 * penguin cannon's wake, aim, shot, freeze, ram and stomp; the rapid shooter's wake, hit, reload
 * and death; and the penguin battle music. Helpers from WorldTest place the bird, fire trigger
 * entries and exits, advance game time and count played sounds. Each test follows one timeline, so
 * its asserts hold only at those times after entry. Enemy roots stay inactive while assembled and
 * are activated once all children and fields are set, so components start with a complete object.
 */
using UnityEngine;
using Xunit;

public class WorldEnemyTests : WorldTest
{
	/// <summary>
	/// Builds the cannon's hierarchy at the child paths it looks up, with its two triggers,
	/// exclamation and ammo prefabs; the freeze time is 2 seconds.
	/// </summary>
	PenguinCannonScript Cannon()
	{
		GameObject root = Go("PenguinCannon");
		root.SetActive(false);
		root.AddComponent<SphereCollider>().radius = 20f;
		root.AddComponent<FreezeParams>().seconds = 2f;
		GameObject rig = Go("pgunner_turret_rig_pf", Go("cannon", root));
		Anim(rig, "load", "shoot", "death");
		Go("pgunner_groundPuff_pf", rig).AddComponent<ParticleSystem>();
		GameObject barrel = Go("cannon_barrel__CA", Go("cannon_turret__CA", Go("pgunner2_turret", rig)));
		Go("pgunner_shootPuff_pf", barrel).AddComponent<ParticleSystem>();
		Anim(Go("penguin_pf", Go("penguin", root)), "load", "laugh", "shoot1", "shoot2", "shoot3", "death");
		GameObject triggers = Go("Triggers", root);
		Go("RamHit", triggers).AddComponent<BoxCollider>();
		Go("PenguinHit", triggers).AddComponent<BoxCollider>();
		// Both triggers point back to the root so their scripts can reach the cannon.
		triggers.transform.Find("RamHit").gameObject.AddComponent<RamHitScript>().root = root.transform;
		triggers.transform.Find("PenguinHit").gameObject.AddComponent<PenguinHitScript>().root = root.transform;
		PenguinCannonScript cannon = root.AddComponent<PenguinCannonScript>();
		root.AddComponent<PenguinCannonSFXScript>();
		cannon.exclamationPrefab = Prefab("exclamation");
		cannon.exclamationPrefab.AddComponent<FloatingExclamationScript>();
		cannon.ammoGameObject = Prefab("ammo");
		cannon.ammoGameObject.AddComponent<Rigidbody>();
		cannon.ammoGameObject.AddComponent<BoxCollider>();
		cannon.ammoGameObject.AddComponent<AirAmmoScript>();
		// Activating only now starts the components on the finished object.
		root.SetActive(true);
		return cannon;
	}

	Animation PenguinAnim(PenguinCannonScript cannon)
	{
		// The penguin's animation is the one the tests read to follow the cannon's states.
		return cannon.transform.Find("penguin/penguin_pf").animation;
	}

	/// <summary>
	/// From entry: no ammo at 0.9 s; exclamation, squawk and a kinematic ammo held at 1.1 s;
	/// loading at 2.3 s; the shot at 3.3 s, flying in +x toward the bird at x = 20. The ammo
	/// freezes the bird and the penguin laughs, then a hit from above bounces the bird at 15, kills
	/// the penguin for SCORE_PENGUINKILL and hides it 1.1 s later.
	/// </summary>
	[Fact]
	public void PenguinCannonWakesAimsShootsLaughsOnAHitAndDiesWhenJumpedOn()
	{
		GameScore score = Score();
		PlayerBirdScript bird = Bird(new Vector3(20, 0, 0));
		PenguinCannonScript cannon = Cannon();
		Engine.Step();
		Enter(cannon);
		Seconds(0.9f);
		Assert.Null(GameObject.Find("Ammo1"));
		Seconds(0.2f);
		Assert.True(GameObject.Find("exclamation(Clone)") != null && Played(Sounds.PenguinSounds.PenguinSquawk) == 1);
		GameObject ammo = GameObject.Find("Ammo1");
		Assert.True(ammo.rigidbody.isKinematic);
		Seconds(1.2f);
		Assert.True(PenguinAnim(cannon).IsPlaying("load"));
		Seconds(1f);
		Assert.True(ammo.GetComponent<AirAmmoScript>().shooted && ammo.rigidbody.velocity.x > 0f);
		Assert.Equal(1, Played(Sounds.PenguinSounds.IceCannonShoot));

		Enter(ammo);
		Assert.Equal(BirdState.Freezed, bird.birdState);
		Assert.Equal(1, Played(Sounds.PenguinSounds.PenguinLaugh));
		Engine.Step();
		// The ammo is destroyed by the next frame, after the hit.
		Assert.True(ammo == null);
		Assert.True(PenguinAnim(cannon).IsPlaying("laugh"));

		Enter(cannon.transform.Find("Triggers/PenguinHit"));
		Assert.Equal(15f, bird.rigidbody.velocity.y);
		Engine.Step();
		Assert.True(PenguinAnim(cannon).IsPlaying("death") && Played(Sounds.PenguinSounds.PenguinGurgle) == 1);
		Assert.Equal(GameScore.SCORE_PENGUINKILL, score.getTotalScoreWithoutTimeBonus());
		Seconds(1.1f);
		// Both the penguin mesh and the cannon's collider are off once the death has played.
		Assert.False(PenguinAnim(cannon).gameObject.activeSelf || cannon.collider.enabled);
	}

	/// <summary>
	/// With the bird 10 right and 5 up, atan(5 / 10) = 26.57°, and the barrel tilts up by that as a
	/// negative x rotation. DeltaAngle turns the stored 333.43 into -26.57, inside the -27.1 to -26
	/// range.
	/// </summary>
	[Fact]
	public void PenguinCannonTiltsTheBarrelUpByTheArctangentOfTheBirdsOffset()
	{
		Score();
		Bird(new Vector3(10, 5, 0));
		PenguinCannonScript cannon = Cannon();
		Engine.Step();
		Enter(cannon);
		Seconds(2f);
		float tilt = cannon.transform.Find("cannon/pgunner_turret_rig_pf/pgunner2_turret/cannon_turret__CA/cannon_barrel__CA").localEulerAngles.x;
		Assert.InRange(Mathf.DeltaAngle(0f, tilt), -27.1f, -26f);
	}

	/// <summary>
	/// On wheels 11 rams and 9 does not, so the speed limit lies between them; in the air even 20
	/// does not ram.
	/// </summary>
	[Theory]
	[InlineData(BirdState.Wheels, 11f, true)]
	[InlineData(BirdState.Wheels, 9f, false)]
	[InlineData(BirdState.Air, 20f, false)]
	public void PenguinCannonIsRammedOnlyByAFastBirdOnWheels(BirdState state, float speed, bool rammed)
	{
		Score();
		PlayerBirdScript bird = Bird(new Vector3(20, 0, 0));
		PenguinCannonScript cannon = Cannon();
		Engine.Step();
		bird.birdState = state;
		bird.rigidbody.velocity = new Vector3(speed, 0, 0);
		Enter(cannon.transform.Find("Triggers/RamHit"));
		Engine.Step();
		Assert.Equal(rammed, PenguinAnim(cannon).IsPlaying("death"));
	}

	[Fact]
	public void PenguinCannonStopsForGoodWhenTheBirdReachesTheTent()
	{
		Score();
		Bird(new Vector3(20, 0, 0));
		PenguinCannonScript cannon = Cannon();
		Engine.Step();
		// The tent event comes before the bird enters, so the cannon must ignore the later entry.
		EnvironmentManager.FirePlayerReachedTentEvent(null);
		Enter(cannon);
		// Three seconds is past the 1.1 s at which a woken cannon squawks and shows its ammo.
		Seconds(3f);
		Assert.Null(GameObject.Find("Ammo1"));
		Assert.Equal(0, Played(Sounds.PenguinSounds.PenguinSquawk));
	}

	/// <summary>
	/// The shooter wakes 1.8 s after entry with exclamation and activation sound and fires at 2.1
	/// s. The snowball throws the bird at 40 to 45 with drag 15, which drops to 0.5 by 0.4 s later,
	/// when the reload starts. A hit from above bounces the bird at 10 and kills the shooter.
	/// </summary>
	[Fact]
	public void RapidShooterWakesShootsHitsTheBirdReloadsAndDiesFromAbove()
	{
		GameScore score = Score();
		PlayerBirdScript bird = Bird(new Vector3(15, 1.5f, 0));
		GameObject battle = Go("battle");
		battle.AddComponent<BoxCollider>();
		battle.AddComponent<PenguinBattleScript>();
		// The battle and music objects exist so the shooter's sound script has a battle to report
		// to.
		Music();
		GameObject root = Go("Rapid_shooter_pf");
		root.SetActive(false);
		root.AddComponent<BoxCollider>().isTrigger = true;
		Go("Muzzle Flash", root).AddComponent<ParticleSystem>();
		Go("Reload Smoke", root);
		Go("Death Puff", root).AddComponent<ParticleSystem>();
		RapidShooter shooter = root.AddComponent<RapidShooter>();
		// Adding RapidShooter also gives the root a RapidShooterSFX, whose battle link is set
		// here.
		shooter.GetComponent<RapidShooterSFX>().penguinBattleTriggerer = battle;
		// One shot before reloading, so the reload follows the first snowball.
		shooter.reloadAfter = 1;
		shooter.psoldierPrefab = Prefab("Rapid_shooter_mesh");
		GameObject soldier = Go("psoldier_pf", shooter.psoldierPrefab);
		Anim(soldier, "rapid_shooter_death1", "rapid_shooter_shoot1", "rapid_shooter_reload1");
		soldier.AddComponent<RapidShooterAnimationHandler>();
		Go("psoldier_rifle_root__CA", soldier);
		shooter.projectile = Prefab("snowball");
		shooter.projectile.AddComponent<Rigidbody>().useGravity = false;
		shooter.projectile.AddComponent<TrailRenderer>();
		shooter.projectile.AddComponent<RapidShooterProjectile>();
		Go("impact", shooter.projectile).AddComponent<ParticleSystem>();
		shooter.exclamationPrefab = Prefab("exclamation");
		shooter.exclamationPrefab.AddComponent<FloatingExclamationScript>();
		Go("death", root).AddComponent<BoxCollider>().gameObject.AddComponent<RapidShooterDeathTrigger>();
		root.SetActive(true);
		Engine.Step();

		// Entry is called directly with the bird's collider rather than through the trigger
		// helper.
		shooter.OnTriggerEnter(BirdBody());
		Seconds(1.8f);
		Assert.True(GameObject.Find("exclamation(Clone)") != null && Played(Sounds.PenguinSounds.RapidShooterActivation) == 1);
		Seconds(0.3f);
		Assert.Equal(1, Played(Sounds.PenguinSounds.RapidShooterShoot));
		RapidShooterProjectile ball = (RapidShooterProjectile)Object.FindObjectOfType(typeof(RapidShooterProjectile));
		Assert.True(ball.rigidbody.velocity.x > 35f);

		ball.OnTriggerEnter(bird.collider);
		Assert.Equal(1, Played(Sounds.PenguinSounds.RapidShooterImpactPlayer));
		// The hit is logged to analytics with the bird's position formatted to one decimal.
		Assert.Contains("Design Level:Hit:Snowball (15.0, 1.5, 0.0)", GA.Sent);
		Assert.InRange(bird.rigidbody.velocity.magnitude, 40f, 45f);
		Assert.Equal(15f, bird.rigidbody.drag);
		Seconds(0.4f);
		Assert.Equal(0.5f, bird.rigidbody.drag);
		Assert.Equal(1, Played(Sounds.PenguinSounds.RapidShooterReload));
		Assert.True(root.transform.Find("Rapid_shooter_mesh/psoldier_pf").animation.IsPlaying("rapid_shooter_reload1"));

		Enter(root.transform.Find("death"));
		Assert.True(bird.rigidbody.velocity.y == 10f && !root.collider.enabled);
		// The product equals 1 only when each sound was played exactly once.
		Assert.Equal(1, Played(Sounds.PenguinSounds.RapidShooterDie) * Played(Sounds.PenguinSounds.PenguinKilledMusic));
		Assert.Equal(1, score.getPenguinsKilled());
		// The animation event "deathpuff" hides the soldier mesh and plays the death puff.
		root.transform.Find("Rapid_shooter_mesh/psoldier_pf").SendMessage("animationEvent", "deathpuff");
		Assert.False(root.transform.Find("Rapid_shooter_mesh/psoldier_pf").gameObject.activeSelf);
		Assert.True(root.transform.Find("Death Puff").particleSystem.isPlaying);
		Seconds(0.6f);
		Assert.Equal(1, Played(Sounds.BirdDefaultSounds.BirdDeath));
	}

	/// <summary>
	/// Entering schedules the appearance sound, switches to "intensive" by 0.6 s and stops the
	/// looping ambience by 1.1 s. Leaving returns "normal", and a second entry keeps the first
	/// sound. With one penguin, killing it relaxes the music, disables the trigger and plays the
	/// kill music, returning to "normal" after about 6 s.
	/// </summary>
	[Fact]
	public void PenguinBattleMusicRisesOnEntryAndRelaxesWhenAllPenguinsAreDown()
	{
		Bird(Vector3.zero);
		BirdAudioController music = Music();
		PenguinBattleScript battle = Go("battle").AddComponent<PenguinBattleScript>();
		battle.gameObject.AddComponent<BoxCollider>();
		// One penguin, so a single KillPenguin finishes the battle.
		battle.penguins = 1;
		Engine.Step();
		music.FadeInTheMusicInAir();
		MasterAudio.PlaySound(Sounds.AmbienceEgyptExterior.Music);
		// The looping ambience lets the test see the battle stop it.
		Voice(Sounds.AmbienceEgyptExterior.Music).audio.loop = true;

		Enter(battle);
		Assert.True(PenguinBattleScript.triggered);
		PlaySoundResult appears = PenguinBattleScript.sfx;
		Assert.True(appears.SoundScheduled);
		Seconds(0.6f);
		Assert.Equal("intensive", Song());
		Seconds(0.5f);
		Assert.False(Voice(Sounds.AmbienceEgyptExterior.Music).IsPlaying);
		Exit(battle);
		Assert.Equal("normal", Song());
		Enter(battle);
		// The same result object shows that re-entry schedules no second appearance sound.
		Assert.Same(appears, PenguinBattleScript.sfx);

		battle.KillPenguin();
		Assert.Equal("relaxed", Song());
		Assert.True(!battle.collider.enabled && Played(Sounds.PenguinSounds.PenguinKilledMusic) == 1);
		Seconds(6.1f);
		Assert.Equal("normal", Song());
	}
}
