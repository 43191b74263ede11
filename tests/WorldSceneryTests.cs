/*
 * Exercises the scenery and effect scripts of the simulated world: wind-driven leaves and dust,
 * wind trails, light blending set off by inside and outside checks, and gem rotation and shine. It
 * also covers tween-driven bounce, wobble and looking glass, UI texture scrolling and parallax,
 * assorted per-frame effects, triggered hide, show and move steps, and ceiling dust. Each fact
 * wires components with the WorldTest helpers and fixes random ranges by giving min and max equal
 * values. It then steps the engine or lets seconds pass and asserts the resulting values.
 */
using UnityEngine;
using Xunit;

public class WorldSceneryTests : WorldTest
{
	/// <summary>
	/// Tags the camera MainCamera so Camera.main resolves to it, and places it at z = -40.
	/// </summary>
	static Camera MainCamera()
	{
		Camera cam = Add<Camera>("Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -40);
		return cam;
	}

	[Fact]
	public void WindBlowsTheLeavesAndDuneDustByTheLevelsMoodAndCalmsDown()
	{
		// The "Night" mood is what makes both effects take nightMaterial.
		InLevel(1, "Night");
		windControllerScript wind = Add<windControllerScript>("wind");
		wind.windActive = wind.gusting = true;
		// Setting each min equal to its max makes wind speed, gust length and calm length fixed.
		wind.minWindSpeed = wind.maxWindSpeed = 10f;
		wind.minGustLength = wind.maxGustLength = 1.5f;
		wind.minCalmLength = wind.maxCalmLength = 15f;
		flyingLeavesScript leaves = Add<flyingLeavesScript>("leaves");
		duneDustPuffScript dust = Add<duneDustPuffScript>("dust");
		leaves.transform.position = dust.transform.position = new Vector3(0, 0, 340);
		leaves.leavesActive = dust.dustActive = true;
		leaves.windController = dust.windController = wind.gameObject;
		leaves.leafPFX = Add<MeshRenderer>("leafFx").gameObject.AddComponent<ParticleSystem>();
		dust.dustPFX = Add<MeshRenderer>("dustFx").gameObject.AddComponent<ParticleSystem>();
		leaves.leafPFX.duration = dust.dustPFX.duration = 1f;
		leaves.nightMaterial = dust.nightMaterial = new Material();
		Engine.Step();

		// With the configured 10, the leaves report a wind speed of 9.5, and the values below
		// follow from the same fixed inputs.
		Assert.Equal(9.5f, flyingLeavesScript.windSpeed);
		Assert.Same(leaves.nightMaterial, leaves.leafPFX.renderer.material);
		Assert.True(leaves.leafPFX.isPlaying && dust.dustPFX.isPlaying);
		Assert.Equal(7.5f, dust.dustPFX.startLifetime);
		Assert.Equal(13f, dust.dustPFX.startSize);
		Assert.Equal(2f, leaves.leafPFX.emissionRate);
		Assert.Equal(3.67f, leaves.leafPFX.startLifetime, 3);
		// The gust lasts 1.5 s, so by 2.1 s the wind is calm and the dust sees speed 0.
		Seconds(2.1f);
		Assert.True(flyingLeavesScript.calmNow && duneDustPuffScript.windSpeed == 0f);
		// The 15 s calm still holds 6 s later, and by then both emission rates have dropped to
		// zero.
		Seconds(6f);
		Assert.Equal(0f, dust.dustPFX.emissionRate + leaves.leafPFX.emissionRate);
	}

	[Fact]
	public void WindTrailsKeepSpawningAroundTheCameraAndVanish()
	{
		MainCamera();
		windTrailControllerScript trails = Add<windTrailControllerScript>("trails");
		trails.windTrailObject = Prefab("trail");
		Anim(Go("Animation", trails.windTrailObject), "wind_trail_animation1", "wind_trail_animation2", "wind_trail_animation3", "wind_trail_animation4");
		Engine.Step();
		GameObject first = GameObject.Find("trail(Clone)");
		Assert.True(GameObject.Find("trail(Clone)/Animation").animation.isPlaying);
		// The first trail is spawned outside the z range (-5, 15).
		Assert.False(first.transform.position.z > -5f && first.transform.position.z < 15f);
		// Within 2.1 s the first trail is gone and another one exists.
		Seconds(2.1f);
		Assert.True(first == null);
		Assert.NotNull(GameObject.Find("trail(Clone)"));
	}

	[Fact]
	public void LightsFadeInsideAndOutsideWhenTheBirdPassesTheChecks()
	{
		// Ambient starts white; state 2 is blue, light1 is brighter and turned 90 degrees, and
		// ambient 2 is black, so every blended value can be told apart.
		RenderSettings.ambientLight = Color.white;
		GameObject root = Go("lighting");
		root.SetActive(false);
		LightTransformScript lights = root.AddComponent<LightTransformScript>();
		Fill(lights, root);
		lights.light1_state2.color = lights.light2_state2.color = Color.blue;
		lights.light1_state2.intensity = 3f;
		lights.light1_state2.transform.rotation = Quaternion.Euler(0, 90, 0);
		lights.ambientlight_color2 = Color.black;
		GameObject checks = Go("checks", root);
		GameObject inside = Add<InsideCheckScript>("in", checks).gameObject, outside = Add<OutsideCheckScript>("out", checks).gameObject;
		GameObject door = Add<MainTriggerScript>("door", checks).gameObject;
		root.SetActive(true);
		Engine.Step();
		// The state-2 lights are disabled at start and serve only as blend targets.
		Assert.False(lights.light1_state2.enabled || lights.light2_state2.enabled);

		// Entries with Other(11) and a plain Other() at the inside check leave light1 white.
		Enter(outside, Other(11));
		Enter(inside, Other());
		Seconds(0.5f);
		Assert.Equal(Color.white, lights.light1_state1.color);
		// Entering inside and then outside with Other(11) blends to state 2: blue, intensity 3,
		// yaw 90 and black ambient.
		Enter(inside, Other(11));
		Seconds(0.5f);
		Enter(outside, Other(11));
		Seconds(0.6f);
		Assert.Equal(Color.blue, lights.light2_state1.color);
		Assert.Equal(3f, lights.light1_state1.intensity, 1);
		Assert.Equal(90f, lights.light1_state1.transform.eulerAngles.y, 0);
		Assert.Equal(Color.black, RenderSettings.ambientLight);
		// A further outside entry fades back to state 1 within 1.1 s, with ambient nearly white.
		Enter(outside, Other(11));
		Seconds(1.1f);
		Assert.Equal(Color.white, lights.light1_state1.color);
		Assert.True(RenderSettings.ambientLight.r > 0.9f);
		// The main door trigger switches to state 2 again.
		Enter(door, Other(11));
		Seconds(1.1f);
		Assert.Equal(Color.blue, lights.light1_state1.color);
		// Destroying the lighting root puts ambient back to white.
		Object.Destroy(root);
		Engine.Step();
		Assert.Equal(Color.white, RenderSettings.ambientLight);
	}

	[Fact]
	public void LightTransformBlendsItsLightsBetweenTheTwoStates()
	{
		LightTransform lights = Add<LightTransform>("lighting");
		Fill(lights, lights.gameObject);
		lights.light1_state2.color = lights.light2_state2.color = Color.black;
		lights.light2_state2.transform.rotation = Quaternion.Euler(0, 90, 0);
		// Halfway to a black state 2 the state-1 lights read Color.grey (0.5, 0.5, 0.5), and
		// light2's yaw lands at 45, half of state 2's 90.
		lights.lightBlend = 0.5f;
		Engine.Step();
		Assert.False(lights.light1_state2.enabled);
		Assert.Equal(Color.grey, lights.light1_state1.color);
		Assert.Equal(Color.grey, lights.light2_state1.color);
		Assert.Equal(45f, lights.light2_state1.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void GemsTurnWithTheSharedRotationAndShine()
	{
		MainCamera();
		// The bird is placed at y = 50, away from the gems.
		Bird(new Vector3(0, 50, 0), true);
		GameObject gem = Go("gem");
		gem.SetActive(false);
		GemAnimation spinning = gem.AddComponent<GemAnimation>();
		spinning.animClip = Anim(gem, "gem_spin").clip;
		GameObject gem2 = Go("gem2");
		gem2.SetActive(false);
		GemAnimation2 turning = gem2.AddComponent<GemAnimation2>();
		turning.rotator = Go("rotator", gem2);
		turning.objectToHide1 = Add<MeshRenderer>("halo", gem2).gameObject;
		GemAnimation3 plain = Add<GemAnimation3>("gem3");
		plain.rotator = Go("rotator", plain.gameObject);
		MeshRenderer shine = Add<MeshRenderer>("diamond");
		shine.sharedMaterials = new Material[] { new Material(), new Material() };
		shine.gameObject.AddComponent<diamondShineUvAnim>().materialIndex = 1;
		gem.SetActive(true);
		gem2.SetActive(true);
		// After 30 steps the clip speed, shared material and shared rotation are all set.
		Engine.Step(30);

		// The spin clip runs at speed 4.
		Assert.Equal(4f, gem.animation["gem_spin"].speed);
		// Material index 1 of the diamond is published as the shared GemRotation.gemShineMaterial.
		Assert.Same(shine.sharedMaterials[1], GemRotation.gemShineMaterial);
		// Both rotators copy the single shared GemRotation.gemRotation.
		Assert.Equal(GemRotation.gemRotation, plain.rotator.transform.rotation);
		Assert.Equal(GemRotation.gemRotation, turning.rotator.transform.rotation);
		// After the 30 steps the halo's local yaw reads 30.
		Assert.Equal(30f, turning.objectToHide1.transform.localEulerAngles.y, 0);
		// end() removes the gem by the next step.
		plain.end();
		Engine.Step();
		Assert.True(plain == null);
	}

	[Fact]
	public void BounceWobbleAndLookingGlassAnimateByTweens()
	{
		BounceComponent bounce = Add<BounceComponent>("tile");
		bounce.animation = ScriptableObject.CreateInstance<BounceAnimation>();
		bounce.delayBetweenLoops = 0.5f;
		GameObject icon = Go("icon");
		icon.SetActive(false);
		WobbleComponent wobble = icon.AddComponent<WobbleComponent>();
		wobble.animation = ScriptableObject.CreateInstance<WobbleAnimation>();
		wobble.autoPlay = wobble.loop = true;
		icon.SetActive(true);
		GameObject glass = Go("glass");
		Go("Small", glass).transform.localScale = Vector3.one * 0.5f;
		Go("Large", glass).transform.localScale = Vector3.one * 2f;
		LookingGlassScript looking = glass.AddComponent<LookingGlassScript>();
		Engine.Step();
		// The Large child is hidden at start.
		Assert.False(glass.transform.Find("Large").gameObject.activeSelf);

		// After 0.31 s the tile is 19 to 20 units up, the wobble is at scale 0.9, and the 0.3 s
		// TransformToBig has given Small the Large child's scale of 2.
		bounce.Play(true);
		looking.TransformToBig(0.3f);
		Seconds(0.31f);
		Assert.InRange(bounce.transform.localPosition.y, 19f, 20f);
		Assert.Equal(0.9f, icon.transform.localScale.x, 1);
		Assert.Equal(Vector3.one * 2f, glass.transform.Find("Small").localScale);
		// Half a second later both loops are back at rest.
		Seconds(0.5f);
		Assert.Equal(0f, bounce.transform.localPosition.y);
		Assert.Equal(1f, icon.transform.localScale.x, 1);
		// StopLooping lets the current loop finish: the tile is still up at 0.8 s and at rest 1.3
		// s later, and the icon ends at scale one.
		bounce.StopLooping();
		wobble.StopLooping(true);
		Seconds(0.8f);
		Assert.True(bounce.transform.localPosition.y > 5f);
		Seconds(1.3f);
		Assert.Equal(0f, bounce.transform.localPosition.y);
		Assert.Equal(Vector3.one, icon.transform.localScale);
		// SetToSmall applies at once, restoring Small to 0.5.
		looking.SetToSmall();
		Assert.Equal(Vector3.one * 0.5f, glass.transform.Find("Small").localScale);
	}

	[Fact]
	public void UITextureStepsItsFramesAndParallaxFollowsItsObject()
	{
		UITexture strip = Add<UITexture>("strip");
		strip.mainTexture = new Texture2D(64, 64);
		strip.width = strip.height = 64;
		strip.gameObject.AddComponent<UITextureUVAnimation>().speed = 2f;
		Transform followed = Go("camera").transform;
		UIParallax far = Add<UIParallax>("far");
		far.objectToFollow = followed;
		far.relativeParallaxSpeed = 0.5f;
		far.transform.localScale = Vector3.one * 0.25f;
		far.restoreScale = true;
		Engine.Step();
		Seconds(0.6f);
		// At speed 2, after the step and 0.6 s, the strip's uv offset is 0.25.
		Assert.Equal(new Rect(0.25f, 0, 1, 1), strip.uvRect);
		// Moving the followed object to (10, 4, 0) puts the far layer at twice that, (20, 8, 0),
		// and restoreScale brings its 0.25 scale back to one.
		followed.position = new Vector3(10, 4, 0);
		Engine.Step();
		Assert.Equal(new Vector3(20, 8, 0), far.transform.position);
		Assert.Equal(Vector3.one, far.transform.localScale);
	}

	[Fact]
	public void EffectScriptsDoTheirPartOverFrames()
	{
		Animation anim = Anim(Go("anim"), "fly");
		AnimationSpeedup speedup = Add<AnimationSpeedup>("speedup");
		speedup.animComp = anim;
		speedup.animClip = anim.clip;
		speedup.animSpeed = 3f;
		MeshRenderer tinted = Add<MeshRenderer>("tinted");
		tinted.sharedMaterials = new Material[] { new Material() };
		tinted.gameObject.AddComponent<ChangeMaterialColorFromAnimation>().mColor = Color.red;
		UIWidget widget = Add<UIWidget>("widget");
		widget.gameObject.AddComponent<ChangeNGUIWidgetColorFromAnimation>().mColor = Color.green;
		ParticleSystem burst = Add<ParticleSystem>("burst");
		// A non-looping 0.5 s burst with 0.2 s lifetime is still active after one step and
		// disabled within a second.
		burst.loop = false;
		burst.duration = 0.5f;
		burst.startLifetime = 0.2f;
		burst.gameObject.AddComponent<DisableGameObjectAfterParticleSystemFinished>();
		burst.Play();
		MeshFilter filter = Add<MeshFilter>("mesh");
		filter.sharedMesh = new Mesh();
		// A bounds multiplier of 4 keeps the centre at one and scales the size from one to four.
		filter.sharedMesh.bounds = new Bounds(Vector3.one, Vector3.one);
		filter.gameObject.AddComponent<FrustumHack>().boundsMultiplier = 4f;
		GameObject parent = Go("parent");
		parent.transform.position = new Vector3(5, 0, 0);
		ParentInPlaybackMode child = Add<ParentInPlaybackMode>("child");
		// The child is put under the parent at x = 5 and ends at world position zero.
		child.parentObject = parent;
		MoveSample mover = Add<MoveSample>("mover");
		RotateSample rotator = Add<RotateSample>("rotator");
		Add<SampleInfo>("info");
		GameObject flies = Go("fireflies");
		flies.SetActive(false);
		firefliesScript fireflies = flies.AddComponent<firefliesScript>();
		fireflies.launchingFirefliesPS = Add<ParticleSystem>("launching", flies);
		fireflies.flyingFirefliesPS = Add<ParticleSystem>("flying", flies);
		// With spawn rate 20 the flying system emits at 10, and the launching object is
		// deactivated.
		fireflies.fireflySpawnRate = 20;
		flies.SetActive(true);
		BackgroundBirdGenerator birds = Add<BackgroundBirdGenerator>("birds");
		// Equal min and max distance of 10 give ten birds, the tenth found sitting at x = 100, z =
		// 170 and a height between 20 and 60; it has moved to x = 88 a second later.
		birds.minXDistance = birds.maxXDistance = 10f;
		birds.backgroundBirdPrefab = Prefab("bgBird");
		birds.backgroundBirdPrefab.AddComponent<BackgroundBirdController>();
		Engine.Step();

		Assert.True(burst.gameObject.activeSelf);
		Assert.Equal(3f, anim["fly"].speed);
		Assert.Equal(Color.red, tinted.sharedMaterials[0].color);
		Assert.Equal(Color.green, widget.color);
		Assert.Equal(new Bounds(Vector3.one, Vector3.one * 4f), filter.sharedMesh.bounds);
		Assert.True(child.transform.parent == parent.transform && child.transform.position == Vector3.zero);
		Assert.False(fireflies.launchingFirefliesPS.gameObject.activeSelf);
		Assert.True(fireflies.flyingFirefliesPS.isPlaying && fireflies.flyingFirefliesPS.emissionRate == 10f);
		Object[] flock = Object.FindObjectsOfType(typeof(BackgroundBirdController));
		Assert.Equal(10, flock.Length);
		Transform last = ((BackgroundBirdController)flock[9]).transform;
		Assert.Equal(100f, last.position.x, 0);
		Assert.True(last.position.z == 170f && last.position.y >= 20f && last.position.y <= 60f);
		Seconds(1f);
		Assert.Equal(88f, last.position.x, 0);
		Assert.False(burst.gameObject.activeSelf);
		Assert.NotEqual(Vector3.zero, mover.transform.position);
		Assert.NotEqual(Quaternion.identity, rotator.transform.rotation);
	}

	[Fact]
	public void TriggeredEffectsHideShowMoveAndCallWhenTheBirdEnters()
	{
		GameObject door = Go("door");
		DisableOnTriggerEnter closer = door.AddComponent<DisableOnTriggerEnter>();
		// The null slot sits beside the barrier in the list, and the barrier is hidden 0.5 s after
		// the entry.
		closer.gameObjArr = new GameObject[] { Go("barrier"), null };
		closer.TimeBeforeDisabling = 0.5f;
		TriggerEventWhenHit hit = door.AddComponent<TriggerEventWhenHit>();
		int entered = 0, left = 0;
		EventDelegate.Add(hit.onTriggerEnter, delegate() { entered++; });
		EventDelegate.Add(hit.onTriggerExit, delegate() { left++; });
		GameObject show = Go("show");
		show.SetActive(false);
		GameObject holder = Go("holder");
		holder.transform.position = new Vector3(0, 3, 0);
		GameObject actor = Go("actor");
		actor.SetActive(false);
		InstantiateObjects spawn = actor.AddComponent<InstantiateObjects>();
		spawn.prefab = Prefab("crate");
		spawn.prefab.transform.localPosition = new Vector3(1, 0, 0);
		spawn.holder = holder.transform;
		ToggleObjects toggle = actor.AddComponent<ToggleObjects>();
		toggle.objectsToHide = new GameObject[] { closer.gameObjArr[0] };
		toggle.objectsToShow = new GameObject[] { show };
		toggle.soundsToPlay = new string[] { "pop" };
		toggle.particlesToPlay = new GameObject[] { Add<ParticleSystem>("sparks").gameObject };
		ToggleParentChange change = new ToggleParentChange();
		change.objectToMove = actor;
		change.newParent = Go("stage");
		change.resetPosition = true;
		toggle.parentsToChange = new ToggleParentChange[] { change };
		ToggleParent reparent = actor.AddComponent<ToggleParent>();
		reparent.objectToParent = show;
		reparent.newParentObject = holder;
		reparent.beforeDelay = 0.2f;
		foreach (MonoBehaviour step in new MonoBehaviour[] { spawn, toggle, reparent }) step.enabled = false;
		actor.SetActive(true);
		TriggerFromAnimation cue = Add<TriggerFromAnimation>("cue");
		cue.animated_object = spawn;
		Engine.Step();

		// An entry by Other(11) alone raises no event; with the "bodyTrigger" argument, one enter
		// and one exit are counted.
		Enter(door, Other(11));
		Assert.Equal(0, entered);
		Enter(door, Other(11, "bodyTrigger"));
		Exit(door, Other(11, "bodyTrigger"));
		Assert.True(entered == 1 && left == 1);
		Seconds(0.6f);
		Assert.False(closer.gameObjArr[0].activeSelf);

		// ActivatePlay enables the spawn step, which disables itself again after placing the crate
		// at the holder (0, 3, 0) plus the prefab's (1, 0, 0).
		cue.SendMessage("ActivatePlay");
		Assert.False(spawn.enabled);
		Assert.Equal(new Vector3(1, 3, 0), spawn.InstantiatedGO.transform.position);
		toggle.objectsToHide[0] = spawn.gameObject;
		toggle.enabled = reparent.enabled = true;
		// Two steps later the toggle has hidden the crate, shown "show", played "pop" and the
		// sparks, and the crate sits under the stage at local position zero.
		Engine.Step(2);
		Assert.False(spawn.InstantiatedGO.activeSelf);
		Assert.True(show.activeSelf);
		Assert.Equal(1, Played("pop"));
		Assert.True(toggle.particlesToPlay[0].particleSystem.isPlaying);
		Assert.Same(change.newParent.transform, spawn.InstantiatedGO.transform.parent);
		Assert.Equal(Vector3.zero, spawn.InstantiatedGO.transform.localPosition);
		// After the 0.2 s beforeDelay, "show" is under the holder and both steps are disabled.
		Seconds(0.2f);
		Assert.Same(holder.transform, show.transform.parent);
		Assert.False(toggle.enabled || reparent.enabled);
	}

	[Fact]
	public void CeilingDustFindsTheFloorAndShowersWhileSeen()
	{
		// The floor collider at y = -10 is what the dust script finds below the ceiling.
		Add<BoxCollider>("floor").transform.position = new Vector3(0, -10, 0);
		GameObject ceiling = Go("ceiling");
		ceiling.SetActive(false);
		ceilingDustShowerScript dust = ceiling.AddComponent<ceilingDustShowerScript>();
		dust.smallDustCollider = Go("smallLanding").transform;
		dust.smallDustParticleFx.Add(Add<ParticleSystem>("small"));
		dust.largeDustParticleFx.Add(Add<ParticleSystem>("landing"));
		// Chances of 40 and 80 are rescaled to a total of 100: 40/120 rounds to 33 and 80/120 to
		// 67.
		dust.largeDustFxChance = 40;
		dust.smallDustFxChance = 80;
		ceiling.SetActive(true);
		Engine.Step();
		Assert.True(dust.smallDustFxChance == 67 && dust.largeDustFxChance == 33);
		// The small landing point is set half a unit above the floor, at -9.5, and the large
		// effect gets a 0.95 start delay.
		Assert.Equal(-9.5f, dust.smallDustCollider.position.y);
		Assert.Equal(0.95f, dust.largeDustParticleFx[0].startDelay, 3);

		// Once visible, a shower is playing within 0.6 s.
		dust.SendMessage("OnBecameVisible");
		Seconds(0.6f);
		Assert.True(dust.smallDustParticleFx[0].isPlaying || dust.largeDustParticleFx[0].isPlaying);
		dust.SendMessage("OnBecameInvisible");
	}
}
