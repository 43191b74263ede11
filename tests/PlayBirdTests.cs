/*
 * Tests the bird's state machine by running a loaded level frame by frame with simulated button
 * presses. The scenarios are launch from the bobopult, balloon flight, landing, driving and
 * jumping, nitro paid from the litku balance, ice and fire dead zones, the tent, and ambience
 * after a scene reload. WaitInBobopult and Launch set up the level in a fixed order that the tests
 * build on. The modes list, filled by the handler that RecordModes registers, records each state
 * the bird enters.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayBirdTests : PlayLevelTest
{
	/// <summary>
	/// Only filled once RecordModes has subscribed, so states entered before that are never
	/// recorded.
	/// </summary>
	readonly List<string> modes = new List<string>();

	void RecordModes()
	{
		EnvironmentManager.PlayerModeChange += delegate(BirdState from, BirdState to) {
			// Only the target state is kept, so the list reads as the sequence of modes entered.
			modes.Add(to.ToString());
		};
	}

	/// <summary>
	/// The level waits in the bobopult state (the HUD's OnLevelStart sets it) and the bird sits in
	/// the bobopult until right is held.
	/// </summary>
	void WaitInBobopult()
	{
		LoadLevel();
		RecordModes();
		Engine.Step();
		BBStateMachine.ChangeState("level_bobopult");
		Engine.Step();
	}

	[Fact]
	public void TheBirdIsLaunchedFliesOnTheBalloonLandsOnWheelsDrivesAndJumps()
	{
		int movedFirst = 0;
		// Expected to fire exactly once, although the bird moves both by launch and later by left
		// input.
		EnvironmentManager.PlayerMovedFirstTimeInLevelEvent += delegate() { movedFirst++; };
		WaitInBobopult();
		Assert.Equal(BirdState.WaitingInBobopult, bird.birdState);

		Press(InputButtons.ControlButton.Right, true);
		// Two frames of holding right must launch the bird with horizontal speed above 10.
		Engine.Step(2);
		Assert.Equal(BirdState.BobopultLaunched, bird.birdState);
		Assert.True(bird.rigidbody.velocity.x > 10f);

		Press(InputButtons.ControlButton.Balloon, true);
		Assert.True(StepUntil(BirdState.Air, 30));
		float height = bird.transform.position.y;
		// With the balloon still held for 30 more frames, the bird must be both rising and higher
		// than when it entered Air.
		Engine.Step(30);
		Assert.True(bird.rigidbody.velocity.y > 0f && bird.transform.position.y > height);

		Press(InputButtons.ControlButton.Balloon, false);
		Press(InputButtons.ControlButton.Right, false);
		Assert.True(StepUntil(BirdState.Wheels));
		Engine.Step();
		// Precision 1 rounds both values to one decimal, so any height from about 0.45 to 0.55
		// passes.
		Assert.Equal(0.5f, bird.transform.position.y, 1);

		Press(InputButtons.ControlButton.Left, true);
		Engine.Step(120);
		Assert.True(bird.rigidbody.velocity.x < -5f);
		Assert.False(bird.isFacingRight());
		Press(InputButtons.ControlButton.Left, false);

		// A single frame of balloon while on wheels acts as a jump: the bird leaves the ground and
		// is above height 1 ten frames later.
		Press(InputButtons.ControlButton.Balloon, true);
		Engine.Step();
		Press(InputButtons.ControlButton.Balloon, false);
		Assert.Equal(BirdState.WheelsNotGrounded, bird.birdState);
		Engine.Step(10);
		Assert.True(bird.transform.position.y > 1f);
		Assert.True(StepUntil(BirdState.Wheels));

		Assert.Equal(1, movedFirst);
		// Landing passes through WheelsNotGrounded before Wheels, and the jump adds a second such
		// pair.
		Assert.Equal(new string[] { "Start", "WaitingInBobopult", "BobopultLaunched", "Air", "WheelsNotGrounded", "Wheels", "WheelsNotGrounded", "Wheels" }, modes.ToArray());
	}

	void Launch()
	{
		WaitInBobopult();
		Press(InputButtons.ControlButton.Right, true);
		Engine.Step(2);
		Press(InputButtons.ControlButton.Right, false);
		// The HUD's handler of the first move.
		BBStateMachine.ChangeState("level_playing");
	}

	[Fact]
	public void NitroBoostsOnlyWhileTheLitkuLasts()
	{
		List<int> nitro = new List<int>();
		EnvironmentManager.PlayerNitroEvent += delegate(int state) { nitro.Add(state); };
		Launch();
		int price = ProductManager.Instance.GetProduct("booster_nitro").litkuPrice;
		// Enough for exactly one nitro: with a price of 10 the balance is 19, leaving 9 after one
		// boost, which is short of a second.
		PlayerData.OwnUser.freeLitku = price * 2 - 1;
		float speed = bird.rigidbody.velocity.x;

		Press(InputButtons.ControlButton.Nitro, true);
		Engine.Step();
		Press(InputButtons.ControlButton.Nitro, false);
		Assert.True(bird.rigidbody.velocity.x > speed + 10f);
		Assert.Equal(new int[] { 0 }, nitro.ToArray());
		Assert.Equal(price - 1, ProductManager.Instance.AvailableTotalLitku);
		Assert.Contains(Mixpanel.Sent, l => l.StartsWith("SendEvent nitro_used {"));
		Engine.Step(70);
		// The boost reports 0 when used and 1 once it has run out within the 70 frames.
		Assert.Equal(new int[] { 0, 1 }, nitro.ToArray());

		Press(InputButtons.ControlButton.Nitro, true);
		// Holding nitro with too little litku must neither count a use nor raise another nitro
		// event.
		Engine.Step(70);
		Assert.Equal(1, bird.nitroUsedCount);
		Assert.Equal(2, nitro.Count);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AnIceDeadZoneFreezesTheBirdUntilTheIceBreaksAndKillsIt(bool nitroBreaksTheIce)
	{
		List<DeadParams> deaths = new List<DeadParams>();
		EnvironmentManager.PlayerDiedEvent += delegate(DeadParams p) { deaths.Add(p); };
		Launch();
		// Enough for one nitro, so the nitro case can pay to break the ice.
		PlayerData.OwnUser.freeLitku = 100;
		GameObject zone = new GameObject("IceWater");
		DeadZone deadZone = zone.AddComponent<DeadZone>();
		deadZone.dieReason = DeadParams.DieReason.Ice;
		deadZone.iceCubeAroundBird = Asset("IceCubeAroundBird");
		zone.AddComponent<FreezeParams>().seconds = 1f;

		// Calls the zone's trigger handler directly with the bird's collider, so no physics
		// contact is needed.
		zone.SendMessage("OnTriggerEnter", bird.collider);
		Assert.Equal(BirdState.Freezed, bird.birdState);
		Assert.Equal(bird.transform.position, GameObject.FindWithTag("aroundBird").transform.position);
		Assert.True(Camera.main.GetComponent<FrostEffect>().enabled);
		// Thirty frames do not end the one-second freeze, while the 31 further frames in the
		// no-nitro case do.
		Engine.Step(30);
		Assert.Equal(BirdState.Freezed, bird.birdState);
		Assert.Empty(deaths);

		if (nitroBreaksTheIce) {
			Press(InputButtons.ControlButton.Nitro, true);
			Engine.Step();
		} else {
			Engine.Step(31);
		}
		Assert.Equal(BirdState.Dead, bird.birdState);
		Assert.Equal(DeadParams.DieReason.Ice, Assert.Single(deaths).dieReason);
		Assert.Equal(nitroBreaksTheIce ? 1 : 0, bird.nitroUsedCount);
		// A nitro spent on the ice is consumed and reported as such.
		Assert.Equal(nitroBreaksTheIce ? 100 - ProductManager.Instance.GetProduct("booster_nitro").litkuPrice : 100, ProductManager.Instance.AvailableTotalLitku);
		// The analytics event for breaking the ice is expected only when nitro was used.
		Assert.Equal(nitroBreaksTheIce, Mixpanel.Sent.Exists(l => l.StartsWith("SendEvent nitro_used_break_icecube ")));
		Assert.Equal("death", BBStateMachine.CurrentState);
	}

	[Fact]
	public void AFireDeadZoneKillsOnlyAPlayingBirdAndTheDeadBirdStaysDead()
	{
		List<DeadParams> deaths = new List<DeadParams>();
		EnvironmentManager.PlayerDiedEvent += delegate(DeadParams p) { deaths.Add(p); };
		WaitInBobopult();
		GameObject zone = new GameObject("Fire");
		zone.AddComponent<DeadZone>().dieReason = DeadParams.DieReason.Fire;

		// A bird still waiting in the bobopult is not killed by the zone.
		zone.SendMessage("OnTriggerEnter", bird.collider);
		Assert.Equal(BirdState.WaitingInBobopult, bird.birdState);

		BBStateMachine.ChangeState("level_playing");
		zone.SendMessage("OnTriggerEnter", bird.collider);
		Assert.Equal(BirdState.Dead, bird.birdState);
		Assert.Same(zone.transform, Assert.Single(deaths).deathToThis);

		// Forcing a new state on a dead bird must not revive it or let it move again.
		bird.ChangeBirdState(BirdState.Wheels);
		Engine.Step(10);
		Assert.Equal(BirdState.Dead, bird.birdState);
		Assert.Equal(Vector3.zero, bird.rigidbody.velocity);
	}

	[Fact]
	public void TheTentTakesTheBirdToTheGoalAndHidesIt()
	{
		GameScore reached = null;
		EnvironmentManager.PlayerReachedTentEvent += delegate(GameScore score) { reached = score; };
		Launch();
		Engine.Step(30);

		// The score passed to the event must be the bird's own object, already marked final.
		tent.SendMessage("OnTriggerEnter", bird.collider);
		Assert.Equal(BirdState.Goal, bird.birdState);
		Assert.False(bird.bodyParts.gameObject.activeSelf);
		Assert.Same(bird.getGameScore(), reached);
		Assert.True(reached.isFinalScoreSet());
		Assert.Equal("Goal", modes[modes.Count - 1]);
	}

	[Fact]
	public void AfterTheTentTheNextLevelsAmbienceComesBackOnceTheBirdSetsOff()
	{
		Launch();
		tent.SendMessage("OnTriggerEnter", bird.collider);
		Engine.Step();

		// Reloads the same scene and sets off again, so the ambience must end up with exactly one
		// source, not one per load.
		Application.LoadLevel(level.SceneName);
		Engine.Step();
		BBStateMachine.ChangeState("level_bobopult");
		Engine.Step();
		Press(InputButtons.ControlButton.Right, true);
		Engine.Step(300);
		Assert.Single(MasterAudio.GetGroupInfo(Sounds.AmbienceEgyptExterior.Detail)._sources);
	}
}
