/*
 * Checks how collectables react to the bird. A gem in range and in sight follows the bird, is
 * scored and is then removed, while a wall or the bird's death stops that. A gem group fires its
 * event only when its gems are taken in time, and a litku cube grants free litku after its pickup
 * runs. StartLevel records EnvironmentManager's gem events as text so the tests can compare their
 * order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayCollectableTests : PlayLevelTest
{
	/// <summary>
	/// Holds strings of the form "follows name" and "collected name", in the order the events fire.
	/// </summary>
	readonly List<string> gemEvents = new List<string>();

	/// <summary>
	/// The level with the bird waiting in the bobopult at the origin; the gem events recorded.
	/// </summary>
	void StartLevel()
	{
		LoadLevel();
		// The handlers are added after LoadLevel and before the first step, so events from the
		// first frame are caught.
		EnvironmentManager.GemStartedFollowingPlayerEvent += delegate(GameObject g) { gemEvents.Add("follows " + g.name); };
		EnvironmentManager.GemCollectedEvent += delegate(GameObject g) { gemEvents.Add("collected " + g.name); };
		Engine.Step();
	}

	[Fact]
	public void AGemInRangeAndInSightFliesToTheBirdScoresAndIsRemoved()
	{
		StartLevel();
		// This spot lies within the bird's default follow range and in sight.
		GemScript gem = Gem("Gem", new Vector3(2.5f, 1.5f, 0f));
		Engine.Step(15);
		Assert.Equal("follows Gem", gemEvents[0]);
		Assert.True(gem.transform.position.x < 2.5f);

		Engine.Step(60);
		Assert.Equal(new string[] { "follows Gem", "collected Gem" }, gemEvents.ToArray());
		Assert.True(gem.isPickedUp());
		Assert.Equal(1, bird.getGameScore().getGemsCollected());
		// Once picked up, the gem hides its hideOnPickupArr objects at once and is destroyed
		// later.
		Assert.False(gem.hideOnPickupArr[0].activeSelf);
		Engine.Step(95);
		Assert.True(gem == null);
	}

	[Fact]
	public void AGemWaitsWhileAWallHidesTheBirdAndStopsFollowingADeadBird()
	{
		StartLevel();
		GameObject wall = new GameObject("Wall");
		wall.layer = 14;
		wall.transform.position = new Vector3(4f, 2f, 0f);
		// A tall box between the bird and the gem hides the bird, so even with the follow range
		// raised to 10 the gem waits.
		wall.AddComponent<BoxCollider>().size = new Vector3(0.5f, 6f, 4f);
		GemScript gem = Gem("Gem", new Vector3(5f, 2f, 0f));
		bird.collectableStartFollowRange = 10f;
		Engine.Step(30);
		Assert.Empty(gemEvents);

		Object.Destroy(wall);
		// With the wall gone, the gem starts following within a few steps.
		Engine.Step(12);
		Assert.Equal(new string[] { "follows Gem" }, gemEvents.ToArray());
		BBStateMachine.ChangeState("level_playing");
		bird.Die(null);
		Engine.Step(120);
		Assert.Equal(new string[] { "follows Gem" }, gemEvents.ToArray());
		Assert.False(gem.isPickedUp());
		// A direct gemCollected call for this gem after death leaves the count at 0.
		bird.getGameScore().gemCollected(gem);
		Assert.Equal(0, bird.getGameScore().getGemsCollected());
	}

	/// <summary>
	/// A gem group with its gems, the first one in the bird's reach and the others further on.
	/// </summary>
	Transform GemGroup(string name, params float[] gemX)
	{
		GameObject group = new GameObject(name);
		group.AddComponent<iceGemGroupScript>();
		for (int i = 0; i < gemX.Length; i++) {
			// Each gem is parented to the group object.
			Gem("gem_" + i, new Vector3(gemX[i], 1.5f, 0f), group.transform);
		}
		return group.transform;
	}

	[Fact]
	public void AGemGroupTakenInTimeFiresTheGroupEventAndPlaysItsEffectWhereTheLastGemWas()
	{
		StartLevel();
		List<iceGemGroupScript> groups = new List<iceGemGroupScript>();
		EnvironmentManager.GemGroupCollectedEvent += delegate(iceGemGroupScript g) { groups.Add(g); };
		Transform group = GemGroup("gem_group_01", 2f, 2.5f, 2.8f);
		// The effect object carries the group's name. The test expects the burst to play from
		// under it, near the bird, where the last gem was taken.
		GameObject effect = new GameObject("gem_group_01");
		GameObject burst = Asset("gem_group_burst");
		burst.AddComponent<ParticleSystem>();
		burst.AddComponent<iceGemGroupCollectedPFXScript>();
		effect.AddComponent<iceGemGroupCollectedScript>().particleSystems = new ParticleSystem[] { burst.particleSystem };
		Engine.Step(90);

		Assert.Same(group.GetComponent<iceGemGroupScript>(), Assert.Single(groups));
		Assert.Equal(3, bird.getGameScore().getGemsCollected());
		ParticleSystem played = effect.GetComponentInChildren<ParticleSystem>();
		Assert.True(played.isPlaying);
		Assert.True(Vector3.Distance(played.transform.position, bird.transform.position) < 3f);
		Engine.Step(90);
		// The effect is destroyed after it has played.
		Assert.True(played == null);
	}

	[Fact]
	public void AGemGroupNotTakenInTimeFiresNoGroupEvent()
	{
		StartLevel();
		int groupEvents = 0;
		EnvironmentManager.GemGroupCollectedEvent += delegate(iceGemGroupScript g) { groupEvents++; };
		GemGroup("gem_group_02", 2f, 40f);
		Engine.Step(200);
		// The second gem, at x 40, is out of reach until the bird is moved next to it after 200
		// steps, too late for the group; both gems still count.
		bird.transform.position = new Vector3(38f, 0.5f, 0f);
		Engine.Step(150);
		Assert.Equal(2, bird.getGameScore().getGemsCollected());
		Assert.Equal(0, groupEvents);
	}

	[Fact]
	public void AnActivatedLitkuCubeInSightFliesToTheBirdAndGrantsFreeLitku()
	{
		LoadLevel();
		StartLevelWithHud();
		int litku = ProductManager.Instance.AvailableFreeLitku;
		GameObject cube = new GameObject("LitkuCube");
		cube.SetActive(false);
		cube.transform.position = new Vector3(2f, 1.5f, 0f);
		cube.AddComponent<SphereCollider>().isTrigger = true;
		LitkuCollectable litkuCube = cube.AddComponent<LitkuCollectable>();
		litkuCube.containerPrefab = Asset("litku_container");
		cube.SetActive(true);
		Engine.Step();
		// Once given an ID and activated, the cube's trigger collider is on.
		litkuCube.SetLitkuId("7");
		litkuCube.Activate();
		Assert.True(cube.collider.enabled);

		cube.SendMessage("OnTriggerEnter", bird.collider);
		// The first touch turns the trigger off.
		Assert.False(cube.collider.enabled);
		Engine.Step(40);
		Assert.False(cube.activeSelf);
		// The litku is not granted when the cube is hidden; it comes after the cube is destroyed,
		// adding the free_litku_icecube price.
		Assert.Equal(litku, ProductManager.Instance.AvailableFreeLitku);
		Engine.Step(70);
		Assert.True(cube == null);
		Assert.Equal(litku + ProductManager.Instance.GetProduct("free_litku_icecube").litkuPrice, ProductManager.Instance.AvailableFreeLitku);
	}
}
