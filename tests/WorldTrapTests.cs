/*
 * Tests of the level's traps and moving scenery, each building its objects in code, stepping the
 * engine and checking positions, colliders, bird state and sounds at set times. Seconds converts
 * time to steps at sixty per second, so every time in these tests is counted from the moment of
 * the last call. Most tests must call Engine.Step once after setup so the components wake before
 * any trigger or collision message is sent; messages are sent directly with SendMessage or Enter
 * rather than through real physics contacts.
 */
using UnityEngine;
using Xunit;

public class WorldTrapTests : WorldTest
{
	/// <summary>
	/// Builds a collision against c whose relative velocity has speed on x and whose single contact
	/// lies at (1, 1, 1) with an upward normal; the dead-zone test reads that contact point back as
	/// the death direction.
	/// </summary>
	static Collision Hit(Collider c, float speed = 0f)
	{
		return new Collision(c, new Vector3(speed, 0, 0), new ContactPoint(Vector3.one, Vector3.up, c, null));
	}

	[Fact]
	public void SpikeTrapRisesWhenTheBirdEntersThenSinksBack()
	{
		Bird(Vector3.zero);
		GameObject trap = Go("SpikeTrap");
		// Go nests each call under the one inside it, giving
		// trap/spikes/spikes_pf/spike_box/spike; the spike starts at local z -4.2, which the test
		// later expects as the raised height.
		GameObject spike = Go("spike", Go("spike_box", Go("spikes_pf", Go("spikes", trap))));
		spike.transform.localPosition = new Vector3(0, 0, -4.2f);
		BoxCollider hurt = spike.AddComponent<BoxCollider>();
		GameObject halo = Go("spike_box_halo", trap);
		halo.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		trap.AddComponent<SpikeTrapScript>();
		Engine.Step();
		// After the first step and before any entry, the harmful collider is expected to be off.
		Assert.False(hurt.enabled);

		Enter(trap);
		Seconds(0.6f);
		// 0.6 s after the bird enters, the spike is up (z -4.2), harmful and the halo shown.
		Assert.True(hurt.enabled && halo.activeSelf);
		Assert.Equal(-4.2f, spike.transform.localPosition.z, 3);
		Seconds(1f);
		Assert.False(hurt.enabled);
		// One second later it has sunk to z -6.5 and is harmless again.
		Assert.Equal(-6.5f, spike.transform.localPosition.z, 3);
		// Both counts are non-negative whole numbers, so a product of 1 holds only when each sound
		// played exactly once.
		Assert.Equal(1, Played(Sounds.EnvironmentSounds.IceSpikeTrapOn) * Played(Sounds.EnvironmentSounds.IceSpikeTrapOff));
		Seconds(5f);
		Assert.False(halo.activeSelf);
	}

	[Fact]
	public void FireNozzleBurstsEveryIntervalWithItsColliderAndBreath()
	{
		GameObject trap = Go("FireTrap");
		TrapFireNozzle nozzle = trap.AddComponent<TrapFireNozzle>();
		trap.AddComponent<TrapFireAudio>();
		BoxCollider flame = nozzle.boxCollideNode = Add<BoxCollider>("flameBox", trap);
		nozzle.particleEffect = Add<ParticleSystem>("flame", trap);
		// The sparks child starts inactive; GameObject.Find only finds active objects, so the
		// check below shows the burst switched it on.
		Go("sparks", nozzle.particleEffect.gameObject).SetActive(false);
		flame.enabled = false;
		nozzle.startDelay = 0.5f;
		Engine.Step();

		// With startDelay 0.5 the first burst begins at 0.5 s: collider on, particles playing, one
		// breath sound.
		Seconds(0.5f);
		Assert.True(flame.enabled && nozzle.particleEffect.isPlaying && GameObject.Find("sparks") != null);
		Assert.Equal(1, Played(Sounds.EnvironmentSounds.GargoyleBreath));
		Seconds(0.6f);
		// At 1.1 s the flame box has stretched to a y scale of 10; by 2.4 s it is off and flat,
		// and by 3.6 s the next burst has turned it on again.
		Assert.Equal(10f, flame.transform.localScale.y, 3);
		Seconds(1.3f);
		Assert.False(flame.enabled);
		Assert.Equal(0f, flame.transform.localScale.y);
		Seconds(1.2f);
		Assert.True(flame.enabled);
	}

	/// <summary>
	/// A mine at x with a 3-unit sphere collider and a 2 s freeze; its mesh gets its own material
	/// so the blink colour can be read back.
	/// </summary>
	static IceMine Mine(float x)
	{
		GameObject go = Go("IceMine");
		go.transform.position = new Vector3(x, 0, 0);
		go.AddComponent<SphereCollider>().radius = 3f;
		go.AddComponent<FreezeParams>().seconds = 2f;
		IceMine mine = go.AddComponent<IceMine>();
		mine.visualMesh = Add<MeshRenderer>("mesh", go);
		mine.visualMesh.material = new Material();
		mine.explosionParticles = Add<ParticleSystem>("boom", go);
		return mine;
	}

	[Fact]
	public void IceMineCountsDownExplodesFreezesTheBirdByDistanceAndSetsOffItsNeighbour()
	{
		// The bird sits 2.5 units from the first mine and 1.5 from the near one; the far one at x
		// 40 is out of reach of both.
		PlayerBirdScript bird = Bird(new Vector3(2.5f, 0, 0));
		IceMine first = Mine(0f), near = Mine(4f), far = Mine(40f);
		// The near mine freezes for only 0.4 s so its freeze value can be told apart from the
		// first mine's after both explode.
		near.GetComponent<FreezeParams>().seconds = 0.4f;
		Engine.Step();

		Enter(first);
		Seconds(0.5f);
		// Half a second after entry the mine is still shown and blinking, with the _Blink alpha
		// above 0.5.
		Assert.True(first.visualMesh.enabled && first.visualMesh.material.GetColor("_Blink").a > 0.5f);
		Seconds(0.15f);
		// By 0.65 s it has exploded: mesh and collider off, particles playing and the bird pushed
		// toward +x and frozen.
		Assert.False(first.visualMesh.enabled || first.collider.enabled);
		Assert.True(first.explosionParticles.isPlaying && bird.rigidbody.velocity.x > 0f);
		Assert.Equal(BirdState.Freezed, bird.birdState);
		// The first mine's freeze time has gone from 2 to 1.5, and the near mine at x 4 is still
		// intact at this moment.
		Assert.Equal(1.5f, first.GetComponent<FreezeParams>().seconds, 3);
		Assert.True(near.visualMesh.enabled);
		Seconds(0.15f);
		// A further 0.15 s later the near mine has gone off too, set off by its neighbour, while
		// the mine at x 40 stays.
		Assert.True(!near.visualMesh.enabled && far.visualMesh.enabled);
		Assert.Equal(0.38f, near.GetComponent<FreezeParams>().seconds, 3);
	}

	// The bird, the following camera and a boulder trap with its activation trigger.
	TrapBoulder BoulderTrap()
	{
		Bird(Vector3.zero);
		TCamera cam = Add<TCamera>("Camera");
		cam.tag = "MainCamera";
		cam.gameObject.AddComponent<Camera>();
		// Fill gives the camera an object for each unset public field, so levelFollowingPath
		// exists and can take a path node.
		Fill(cam, cam.gameObject);
		Go("node", cam.levelFollowingPath.gameObject).AddComponent<CameraPathNode>();
		GameObject trapGo = Go("BoulderTrap");
		trapGo.AddComponent<Rigidbody>().isKinematic = true;
		TrapBoulder trap = trapGo.AddComponent<TrapBoulder>();
		trap.boulder = Go("boulder", trapGo);
		trap.boulder.AddComponent<Rigidbody>().isKinematic = true;
		// The boulder starts hidden; the test expects activation to show it.
		trap.boulder.SetActive(false);
		// A single activation trigger; the test later expects it deactivated once the boulder
		// launches.
		trap.triggerActive.Add(Go("activate").transform);
		return trap;
	}

	[Fact]
	public void BoulderLaunchesOnceOnTheBirdShakesTheCameraIsCappedAndStopped()
	{
		TrapBoulder trap = BoulderTrap();
		GameObject trapGo = trap.gameObject;
		// The 50-unit impulse is larger than maxSpeed 20, so the launch speed read after one step
		// shows the cap.
		trap.startImpulse = new Vector3(50, 0, 0);
		trap.maxSpeed = 20f;
		trap.boulderLifeTime = 3f;
		string mode = null;
		EnvironmentManager.EnvModeChange += delegate(string m) { mode = m; };
		Engine.Step();

		// A collider on layer 0 named rock does not launch the boulder.
		trap.OnTriggerActive(Other());
		Assert.False(trap.boulder.activeSelf);
		// The bird's body launches it: boulder shown, trigger hidden, environment mode "chase" and
		// a camera shake of 0.5.
		trap.OnTriggerActive(BirdBody());
		Assert.True(trap.boulder.activeSelf && !trap.triggerActive[0].gameObject.activeSelf);
		Assert.Equal("chase", mode);
		Assert.Equal(0.5f, TCamera.Instance.getSpecialRulesTotalCameraShake(), 3);
		Engine.Step();
		Assert.Equal(20f, trap.boulder.rigidbody.velocity.magnitude, 2);
		// A collider on layer 28 stops the boulder's constant force.
		trap.OnTriggerStop(Other(28));
		Assert.Equal(Vector3.zero, trap.boulder.constantForce.force);
		// The shake has ended half a second later.
		Seconds(0.5f);
		Assert.Equal(0f, TCamera.Instance.getSpecialRulesTotalCameraShake());
		Seconds(3f);
		// Unity's == reports a destroyed object as null, so this shows the whole trap was removed
		// after its 3 s lifetime.
		Assert.True(trapGo == null);
	}

	[Fact]
	public void BoulderLaunchedDuringTheLightShakeLeavesTheCameraStillAfterBothShakes()
	{
		TrapBoulder trap = BoulderTrap();
		// Adds the light-shake trigger so the boulder can be launched while that shake is still
		// running.
		trap.triggerShake.Add(Go("shake").transform);
		Engine.Step();

		trap.OnTriggerShake(BirdBody());
		// The light shake alone gives 0.15; the boulder is launched 0.2 s later, and 0.6 s after
		// that no shake is left from either.
		Assert.Equal(0.15f, TCamera.Instance.getSpecialRulesTotalCameraShake(), 3);
		Seconds(0.2f);
		trap.OnTriggerActive(BirdBody());
		Assert.True(trap.boulder.activeSelf);
		Seconds(0.6f);
		Assert.Equal(0f, TCamera.Instance.getSpecialRulesTotalCameraShake());
	}

	/// <summary>
	/// Rows: fire while playing kills; ice freezes; water leaves the bird as it was; fire during
	/// the bobopult state does nothing; fire 0.2 s after the last death does nothing.
	/// </summary>
	[Theory]
	[InlineData(DeadParams.DieReason.Fire, "level_playing", 9f, BirdState.Dead)]
	[InlineData(DeadParams.DieReason.Ice, "level_playing", 9f, BirdState.Freezed)]
	[InlineData(DeadParams.DieReason.Water, "level_playing", 9f, BirdState.WheelsNotGrounded)]
	[InlineData(DeadParams.DieReason.Fire, "level_bobopult", 9f, BirdState.WheelsNotGrounded)]
	[InlineData(DeadParams.DieReason.Fire, "level_playing", 0.2f, BirdState.WheelsNotGrounded)]
	public void DeadZoneKillsOrFreezesTheBirdWhilePlayedAndNotTwiceInHalfASecond(DeadParams.DieReason reason, string state, float sinceLastDeath, BirdState expected)
	{
		PlayerBirdScript bird = Bird(Vector3.zero);
		DeadZone zone = Add<DeadZone>("DeadZone");
		zone.gameObject.AddComponent<FreezeParams>().seconds = 2f;
		zone.dieReason = reason;
		DeadParams died = null;
		EnvironmentManager.PlayerDiedEvent += delegate(DeadParams p) { died = p; };
		Engine.Step();
		BBStateMachine.ChangeState(state);
		// lastDeathTime is static and compared with real time, so it is set back by sinceLastDeath
		// to make the last death that long ago.
		DeadZone.lastDeathTime = Time.realtimeSinceStartup - sinceLastDeath;

		zone.SendMessage("OnCollisionEnter", Hit(BirdBody()));
		Assert.Equal(expected, bird.birdState);
		// The died event is expected only when the bird dies, naming this zone and the (1, 1, 1)
		// contact point from Hit as the direction.
		Assert.Equal(expected == BirdState.Dead, died != null && died.deathToThis == zone.transform && died.deathFromDirection == Vector3.one);
	}

	[Fact]
	public void JellyBlockAndWoodenBlockBreakOnTheBirdAndAreRemoved()
	{
		GameObject jelly = Go("jelly");
		jelly.AddComponent<BoxCollider>();
		BreakingBlock block = jelly.AddComponent<BreakingBlock>();
		block.breakingPuff = Add<ParticleSystem>("puff", jelly);
		block.breakingBlocks = Add<ParticleSystem>("blocks", jelly);
		block.breakingPuff.startLifetime = block.breakingBlocks.startLifetime = 1f;
		block.solidBlock = Go("skin", jelly);
		GameObject wood = Go("woodblock");
		// The crate is built inactive so its fields are set before it wakes, and Fill supplies
		// unset ones such as BlockVisualGeo and particleFx.
		wood.SetActive(false);
		GameObject part = Go("part", wood);
		part.AddComponent<Rigidbody>();
		BoxCollider partCollider = part.AddComponent<BoxCollider>();
		blockBreakTrigger crate = wood.AddComponent<blockBreakTrigger>();
		crate.blockParts = new GameObject[] { part };
		Fill(crate, wood);
		wood.SetActive(true);
		Engine.Step();

		// A hit from layer 0 must break neither block; one from layer 11 must break both, so the
		// check runs on each layer in turn.
		foreach (int layer in new int[] { 0, 11 }) {
			jelly.SendMessage("OnCollisionEnter", Hit(Other(layer)));
			wood.SendMessage("OnCollisionEnter", Hit(Other(layer)));
			Assert.Equal(layer == 11, block.breakingBlocks.isPlaying && !part.rigidbody.isKinematic);
		}
		Assert.True(!crate.BlockVisualGeo.activeSelf && crate.particleFx.isPlaying);
		// At 0.3 s the jelly's collider and skin are off, and the crate part has lost its collider
		// and begun to shrink.
		Seconds(0.3f);
		Assert.False(jelly.collider.enabled || block.solidBlock.activeSelf);
		Assert.True(partCollider == null && part.transform.localScale.x < 1f);
		// Timeline: the jelly is gone by 1.8 s; the part is gone by 4.3 s while the crate remains;
		// the crate is gone by 5.3 s.
		Seconds(1.5f);
		Assert.True(jelly == null);
		Seconds(2.5f);
		Assert.True(part == null && wood != null);
		Seconds(1f);
		Assert.True(wood == null);
	}

	[Fact]
	public void WoodenCrateBreaksOnAHardHitReleasingItsContent()
	{
		GameObject crate = Go("crate");
		crate.AddComponent<WoodenCrate>();
		GameObject gem = Go("gem", Go("Content", crate)), piece = Go("piece", Go("Breaking", crate));
		gem.SetActive(false);
		piece.SetActive(false);
		GameObject box = Go("Crate Box", crate);
		box.AddComponent<MeshRenderer>();
		box.AddComponent<BoxCollider>();
		Engine.Step();

		// A relative speed of 9 leaves the crate whole; 10 breaks it, showing the content,
		// unparenting it and hiding the box.
		crate.SendMessage("OnCollisionEnter", Hit(Other(11), 9f));
		Assert.False(gem.activeSelf);
		crate.SendMessage("OnCollisionEnter", Hit(Other(11), 10f));
		Assert.True(gem.activeSelf && piece.activeSelf && gem.transform.parent == null);
		Assert.False(box.renderer.enabled || box.collider.enabled);
		Seconds(1.1f);
		// 1.1 s after the break the released gem is at (0, 2.5, 0).
		Assert.Equal(new Vector3(0, 2.5f, 0), gem.transform.position);
		Seconds(2f);
		// The crate is destroyed by 3.1 s, but the gem survives because it was unparented.
		Assert.True(crate == null && gem != null);
	}

	[Fact]
	public void SpringCratesLaunchTheBirdUpOnceUntilTheirAnimationRearms()
	{
		PlayerBirdScript bird = Bird(Vector3.zero);
		GameObject spring = Go("spring", Go("holder"));
		BoxCollider box = spring.AddComponent<BoxCollider>();
		box.isTrigger = true;
		Animation anim = Anim(spring, "idle", "launch");
		spring.AddComponent<SpringCrateFunctionalScript>();
		SpringCrate2 plain = Add<SpringCrate2>("crate2");
		plain.anim = Anim(plain.gameObject, "pop");
		Engine.Step();

		// A rock collider does not launch; the bird's body sets its velocity to (0, 50, 0) and
		// plays the launch clip.
		Enter(spring, Other());
		Assert.Equal(Vector3.zero, bird.rigidbody.velocity);
		Enter(spring);
		Assert.Equal(new Vector3(0, 50, 0), bird.rigidbody.velocity);
		Assert.True(anim.IsPlaying("launch"));
		// At 0.15 s the box is solid with centre z 0.9, blocking a second launch; by 0.85 s it is
		// a trigger at the origin again.
		Seconds(0.15f);
		Assert.False(box.isTrigger);
		Assert.Equal(new Vector3(0, 0, 0.9f), box.center);
		Seconds(0.7f);
		Assert.True(box.isTrigger && box.center == Vector3.zero);

		Enter(plain);
		Assert.True(plain.anim.isPlaying);
	}

	[Fact]
	public void GearsAndWheelsSpinAndCarryTheBirdWhileItTouchesThem()
	{
		PlayerBirdScript bird = Bird(new Vector3(0, 5, 0));
		RotatingGear gear = Add<RotatingGear>("gear");
		RotatingWheel wheel = Add<RotatingWheel>("wheel");
		wheel.visualMesh = Go("mesh", wheel.gameObject);
		GameObject physical = Go("physicalGear");
		physical.AddComponent<Rigidbody>().useGravity = false;
		physical.AddComponent<RotatingGearPhysics>();
		// Sixty steps are one second: the gear turns to 20°, the wheel mesh to 300°, and the
		// physical gear spins at about 3.1.
		Engine.Step(60);
		Assert.Equal(20f, gear.transform.eulerAngles.y, 0);
		Assert.Equal(300f, wheel.visualMesh.transform.eulerAngles.y, 0);
		Assert.InRange(physical.rigidbody.angularVelocity.magnitude, 3f, 3.2f);

		// A rock's collision leaves the bird's sub-state Normal; the bird's own collider puts it
		// on a moving platform.
		gear.SendMessage("OnCollisionEnter", Hit(Other()));
		Assert.Equal(BirdSubState.Normal, bird.birdSubState);
		wheel.SendMessage("OnCollisionEnter", Hit(bird.collider));
		Assert.Equal(BirdSubState.MovingPlatform, bird.birdSubState);
		wheel.SendMessage("OnCollisionStay", Hit(bird.collider));
		wheel.SendMessage("OnCollisionStay", Hit(bird.collider));
		// After two stay messages from the wheel the bird moves at 10/60 on x.
		Assert.Equal(new Vector3(10f / 60f, 0, 0), bird.rigidbody.velocity);
		// Leaving the gear, not the wheel, is enough to return the bird to Normal.
		gear.SendMessage("OnCollisionExit", Hit(bird.collider));
		Assert.Equal(BirdSubState.Normal, bird.birdSubState);
	}

	[Fact]
	public void RotatingGearSpinsUpWhileTheBirdIsInItsAreaAndGripsTheWheelsInside()
	{
		// The bird is given wheels so the gear can change their friction and brake torque.
		PlayerBirdScript bird = Bird(Vector3.zero, true);
		GameObject gearGo = Go("Rotating_gear_pf");
		gearGo.AddComponent<Rigidbody>().isKinematic = true;
		GameObject tooth = Go("tooth", Go("gear", gearGo));
		RotatingGearScript gear = gearGo.AddComponent<RotatingGearScript>();
		GameObject area = Go("area");
		area.AddComponent<RotatingGearTriggerScript>();
		gear.triggerArea = new GameObject[] { area };
		gear.particles = new GameObject[] { Go("dust") };
		gear.particles[0].AddComponent<ParticleSystem>();
		gear.speed = 0.5f;
		gear.acceleration = 0.6f;
		gear.stiffness = 3f;
		Engine.Step();

		Enter(area);
		float fastest = 0f;
		// The peak angular speed over one second must stay within speed 0.5 and acceleration 0.6,
		// settling at -0.5 on z.
		for (int i = 0; i < 60; i++) {
			Engine.Step();
			fastest = Mathf.Max(fastest, gearGo.rigidbody.angularVelocity.magnitude);
		}
		// Entering the area also moves the tooth to layer 25 and starts the dust.
		Assert.True(tooth.layer == 25 && gear.particles[0].particleSystem.isPlaying);
		Assert.InRange(fastest, 0.5f, 0.6f);
		Assert.Equal(-0.5f, gearGo.rigidbody.angularVelocity.z, 2);
		bird.rigidbody.velocity = new Vector3(10, 0, 0);
		// The contact pairs a new collider on the gear with the bird's collider, as a grip of the
		// wheels inside the gear.
		Collision grip = new Collision(bird.collider, Vector3.zero, new ContactPoint(Vector3.zero, Vector3.up, gearGo.AddComponent<BoxCollider>(), bird.collider));
		gearGo.SendMessage("OnCollisionEnter", grip);
		BirdStateWheels wheels = bird.GetComponent<BirdStateWheels>();
		WheelCollider tyre = bird.newWheels[0].GetComponent<WheelCollider>();
		Assert.Equal(gearGo, wheels.birdRotatingInsideThis);
		// The tyre's forward stiffness takes the gear's stiffness of 3.
		Assert.Equal(3f, tyre.forwardFriction.stiffness);
		Engine.Step();
		// After a step the extra brake torque is 0.96 times the bird's dynamic wheel torque.
		Assert.Equal(0.96f * bird.dynamicWheelTorque, wheels.extraBrakeTorque, 3);
		gearGo.SendMessage("OnCollisionExit", grip);
		// Leaving restores the wheels: no gear, no extra brake torque, sideways stiffness 1.
		Assert.True(wheels.birdRotatingInsideThis == null && wheels.extraBrakeTorque == 0f && tyre.sidewaysFriction.stiffness == 1f);
		Exit(area);
		Seconds(1f);
		// Once the bird leaves the area the gear slows below 0.5 within a second.
		Assert.True(gearGo.rigidbody.angularVelocity.magnitude < 0.5f);
	}

	[Fact]
	public void SpeedRampPushesTheBirdAfterItsDelayWhileTheBodyIsInside()
	{
		PlayerBirdScript bird = Bird(Vector3.zero);
		SpeedRampScript ramp = Add<SpeedRampScript>("ramp");
		ramp.MovingForce = new Vector3(60, 0, 0);
		Engine.Step();

		// A layer-11 collider named "wheel" is not the body, so the ramp ignores it.
		Enter(ramp, Other(11, "wheel"));
		Assert.Equal(BirdSubState.Normal, bird.birdSubState);
		Enter(ramp);
		Assert.Equal(BirdSubState.SpeedRamp, bird.birdSubState);
		// No push during the first 0.25 s; by 0.5 s the bird is moving.
		Seconds(0.25f);
		Assert.Equal(0f, bird.rigidbody.velocity.x);
		Seconds(0.25f);
		Exit(ramp);
		float speed = bird.rigidbody.velocity.x;
		Seconds(0.25f);
		// Velocity unchanged a quarter second after leaving shows the push stopped on exit.
		Assert.True(speed > 0f && speed == bird.rigidbody.velocity.x);
		Assert.Equal(BirdSubState.Normal, bird.birdSubState);
	}

	// A moving trap over one object at a steady velocity, set up before it wakes as a scene's is.
	static GameObject MovingTrap(GameObject block, Vector3 amount, Vector3 velocity, Vector3 rotateAmount, Vector3 rotateVelocity, float triggerTime)
	{
		GameObject trapGo = Go("movingTrap");
		// Inactive during setup so the trap wakes with all its arrays in place; each array holds
		// one entry for the single moved object.
		trapGo.SetActive(false);
		MovingTrapTriggerScript trap = trapGo.AddComponent<MovingTrapTriggerScript>();
		trap.movingObject = new GameObject[] { block };
		trap.movingAmount = new Vector3[] { amount };
		trap.movingVelocity = new Vector3[] { velocity };
		trap.stabileVelocity = new bool[] { true };
		trap.maxVelocity = new float[] { 1f };
		trap.rotateAmount = new Vector3[] { rotateAmount };
		trap.rotateVelocity = new Vector3[] { rotateVelocity };
		trap.triggerTime = new float[] { triggerTime };
		trapGo.SetActive(true);
		return trapGo;
	}

	[Fact]
	public void MovingTrapAndTowerMoveOnceWhenTheBirdEnters()
	{
		GameObject block = Go("block");
		block.isStatic = true;
		GameObject trapGo = MovingTrap(block, new Vector3(3, 0, 0), new Vector3(0.5f, 0, 0), Vector3.zero, Vector3.zero, 0.5f);
		GameObject tower = Go("tower");
		tower.AddComponent<MovingTowerScript>();
		GameObject towerTrigger = Go("trigger", tower);
		towerTrigger.AddComponent<MovingTowerTriggerScript>();
		Engine.Step();
		// Waking clears the block's static flag so it can be moved.
		Assert.False(block.isStatic);

		// A layer-11 collider named "bodyTrigger" stands for the bird's body, so no bird is
		// needed; the tower ignores the layer-0 collider.
		Enter(trapGo, Other(11, "bodyTrigger"));
		Enter(towerTrigger, Other());
		Seconds(0.45f);
		// At 0.45 s, before the 0.5 s trigger time, the test reads a zero sum as neither object
		// having moved.
		Assert.Equal(0f, block.transform.position.x + tower.transform.position.y);
		Enter(towerTrigger, Other(11));
		Seconds(1f);
		// By 1.45 s the block has moved its full 3 units and the tower has sunk to about -2.5.
		Assert.Equal(3f, block.transform.position.x, 4);
		Assert.Equal(-2.5f, tower.transform.position.y, 1);
		// Entering again does not move the block a second time; the tower ends at -5.
		Enter(trapGo, Other(11, "bodyTrigger"));
		Enter(towerTrigger, Other(11));
		Seconds(2f);
		Assert.Equal(3f, block.transform.position.x, 4);
		Assert.Equal(-5f, tower.transform.position.y, 4);
	}

	[Fact]
	public void MovingTrapTurnsItsObjectByTheLargestRotateAmountWhenTheBirdEnters()
	{
		GameObject block = Go("block");
		GameObject trapGo = MovingTrap(block, Vector3.zero, Vector3.zero, new Vector3(90, 90, 0), new Vector3(0, 1, 0), 0f);

		Enter(trapGo, Other(11, "bodyTrigger"));
		Seconds(3f);

		// With rotate amount (90, 90, 0) and speed 1 on y, the block ends near 90° on y after 3 s.
		Assert.InRange(block.transform.eulerAngles.y, 90f, 91f);
	}

	[Fact]
	public void WallExplodesWhenTheBoulderHitsItAndLetsItThrough()
	{
		GameObject wall = Go("wall");
		wall.AddComponent<MeshRenderer>();
		wall.AddComponent<BoxCollider>();
		Go("ExplodingPosition", wall).transform.localPosition = new Vector3(0, 2, 0);
		WallExplosionScript script = wall.AddComponent<WallExplosionScript>();
		script.explosionPrefab = Prefab("explosion");
		script.GoBoulderThroughtWithoutDecreasingVelocity = true;
		Collider boulder = Other();
		boulder.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(1, 0, 0);
		Engine.Step();

		// An untagged collider makes no explosion; once tagged "BoulderTrap" it makes one at
		// ExplodingPosition, (0, 2, 0).
		wall.SendMessage("OnCollisionEnter", Hit(boulder, 8f));
		Assert.Null(GameObject.Find("explosion(Clone)"));
		boulder.tag = "BoulderTrap";
		wall.SendMessage("OnCollisionEnter", Hit(boulder, 8f));
		Assert.Equal(new Vector3(0, 2, 0), GameObject.Find("explosion(Clone)").transform.position);
		// The boulder's x velocity becomes 8, the hit speed, so it passes through without slowing.
		Assert.Equal(8f, boulder.rigidbody.velocity.x);
		Assert.False(wall.renderer.enabled || wall.collider.enabled);
		Seconds(3.1f);
		// The wall is destroyed by 3.1 s.
		Assert.True(wall == null);
	}

	[Fact]
	public void FlamePitCracklesWhileTheBirdIsInsideDuringPlay()
	{
		Bird(Vector3.zero);
		FlamePitScript pit = Add<FlamePitScript>("pit");
		Engine.Step();
		// During the bobopult state entering the pit plays nothing.
		BBStateMachine.ChangeState("level_bobopult");
		Enter(pit);
		Assert.Equal(0, Played(Sounds.EnvironmentSounds.FirePit));

		BBStateMachine.ChangeState("level_playing");
		Enter(pit);
		// A second entry while playing does not add a second voice; the voice follows the pit and
		// stops on exit.
		Enter(pit);
		Assert.Equal(1, Played(Sounds.EnvironmentSounds.FirePit));
		Assert.Equal(pit.transform, Voice(Sounds.EnvironmentSounds.FirePit).ObjectToFollow);
		Exit(pit);
		Assert.False(Voice(Sounds.EnvironmentSounds.FirePit).IsPlaying);
	}

	[Fact]
	public void LianaHoldsItsLinksToThePlaneAndPushesItsEndUntilGrabbed()
	{
		GameObject liana = Go("liana");
		GameObject end = Go("Rope1_End", liana), link = Go("link", Go("Rope", liana));
		end.AddComponent<Rigidbody>().useGravity = false;
		link.AddComponent<Rigidbody>().useGravity = false;
		link.AddComponent<BoxCollider>();
		link.AddComponent<UltimateRopeLink>();
		LianaUltimateScript script = liana.AddComponent<LianaUltimateScript>();
		script.forceDirection = RopeForceDirection.Right;
		script.forceState = RopeForceState.Strong;
		Engine.Step();

		// On waking the rope link's collider is off and it is locked to the plane.
		Assert.False(link.collider.enabled);
		Assert.Equal(RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY, link.rigidbody.constraints);
		// A strong rightward force puts (1000, 1000, 0) on the rope end.
		Assert.Equal(new Vector3(1000, 1000, 0), end.constantForce.force);
		script.RemoveConstantForce();
		Engine.Step();
		// One step after RemoveConstantForce the ConstantForce is gone and grabFirstTime is false.
		Assert.True(end.GetComponent<ConstantForce>() == null && !script.grabFirstTime);
	}

	[Fact]
	public void FloatingObjectJoltsItsSpringEveryThreeSecondsAndRebuildsItsVisual()
	{
		GameObject floater = Go("floater");
		SpringJoint joint = floater.AddComponent<SpringJoint>();
		joint.spring = 40f;
		Go("buoy", Go("floatingObject", floater));
		FloatingObjectScript script = floater.AddComponent<FloatingObjectScript>();
		script.floatingObject = Prefab("barrel");
		Engine.Step();
		// At 3.05 s the spring is doubled from 40 to 80; 0.1 s later it is back to 40.
		Seconds(3.05f);
		Assert.Equal(80f, joint.spring);
		Seconds(0.1f);
		Assert.Equal(40f, joint.spring);

		// Refreshing replaces the floatingObject child's content with one child named "barrel".
		script.RefreshFloatingObject();
		Transform rebuilt = floater.transform.Find("floatingObject");
		Assert.Equal(1, rebuilt.childCount);
		Assert.Equal("barrel", rebuilt.GetChild(0).name);
	}
}
