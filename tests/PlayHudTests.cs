/*
 * Drives a level through its HUD: touch buttons launching and steering the bird, the gem counter
 * and the par countdown, and the nitro button following the player's litku. It also covers the
 * resume countdown after a pause, the paused screen's continue, restart and level map buttons,
 * death, and the level cleared screen. LaunchWithHud starts level 4 and launches the bird.
 * PauseThroughTheHud registers a paused panel scene so that the HUD's pause request can load it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayHudTests : PlayLevelTest
{
	[Fact]
	public void TheHudStartsTheLevelAndItsTouchButtonsDriveTheBird()
	{
		// Level 1 with a par of 2 gems and 60 seconds, which the labels show as "0/2" and "60"
		// before launch.
		LoadLevel(1, 2, 60);
		StartLevelWithHud();
		Engine.Step(2);
		Assert.Equal("level_bobopult", BBStateMachine.CurrentState);
		Assert.True(hud.leftControlsTip.activeSelf && hud.rightControlsTip.activeSelf && hud.howToPlayButton.activeSelf);
		Assert.False(hud.boostersTip.activeSelf);
		Assert.False(hud.boosterRack.activeSelf);
		// Before launch, the left, fly and nitro colliders are off.
		Assert.False(leftButton.collider.enabled || flyButton.collider.enabled || nitroButton.collider.enabled);
		Assert.Equal("0/2", hud.tokensLabel.text);
		Assert.Equal("60", hud.timerLabel.text);

		Touch(rightButton);
		Engine.Step(3);
		Assert.Equal(BirdState.BobopultLaunched, bird.birdState);
		Assert.Equal("level_playing", BBStateMachine.CurrentState);
		Assert.True(leftButton.collider.enabled && flyButton.collider.enabled);

		Touch(rightButton, flyButton);
		Assert.True(StepUntil(BirdState.Air, 30));
		// A pressed button shows its down sprite where the up sprite stood, and moves the up
		// sprite 60000 units off in x and y.
		Assert.Equal(rightButton.downState.transform.localPosition, rightButton.upState.transform.localPosition + new Vector3(60000f, 60000f, 0f));
		// Lifting every touch releases the balloon and clears the move direction.
		Input.touches = new Touch[0];
		Engine.Step(2);
		Assert.False(bird.inputControls.balloonButtonDown);
		Assert.Equal(InputMoveDirection.None, bird.inputControls.inputMoveDirection);
	}

	/// <summary>
	/// Level 4 (no tips but the how-to-play button), started through the HUD; the bird launched
	/// by a touch on the right button and the touch lifted.
	/// </summary>
	void LaunchWithHud(int parTokens = 3, int parSeconds = 60)
	{
		LoadLevel(4, parTokens, parSeconds);
		StartLevelWithHud();
		Touch(rightButton);
		Engine.Step(3);
		Input.touches = new Touch[0];
		Engine.Step(2);
	}

	[Fact]
	public void TheGemCounterTurnsGoldAtParAndTheParCountdownShowsTenthsThenTurnsRed()
	{
		// Par is 1 gem and 6 seconds, so one gem reaches par and the countdown runs out after six
		// seconds.
		LaunchWithHud(1, 6);
		GameScore score = bird.getGameScore();
		// The gem is placed far away and fed straight to the score, so counting it does not depend
		// on flight.
		GemScript gem = Gem("Gem", new Vector3(500f, 500f, 0f));
		score.gemStartedFollowing(gem);
		score.gemCollected(gem);
		Engine.Step();
		Assert.Equal("1/1", hud.tokensLabel.text);
		Assert.Equal((Color)new Color32(255, 255, 100, 255), hud.tokensLabel.color);
		Assert.True(hud.gemIndicatorGold.activeSelf);
		Assert.False(hud.gemIndicatorGray.activeSelf);
		Engine.Step(40);
		// After 40 steps the score label has counted up to 500 for the gem.
		Assert.Equal("500", hud.ingameScoreUpdateScript.scoreLabel.text);

		while (tent.TimeElapsed < 1.5f) Engine.Step();
		Assert.Matches(@"^4\.\d$", hud.timerLabel.text);
		Assert.Equal(Color.green, hud.timerLabel.color);
		while (tent.TimeElapsed < 6.1f) Engine.Step();
		Assert.Equal("0.000", hud.timerLabel.text);
		Assert.Equal(Color.red, hud.timerLabel.color);
		Assert.False(hud.timeIndicatorGold.activeSelf);
	}

	[Fact]
	public void TheNitroButtonFollowsTheLitkuAndIsPressedWhileTheNitroRuns()
	{
		LaunchWithHud();
		// The sprite shown stands at the button's place, the others far off.
		Vector3 onScreen = Vector3.zero;
		Assert.Equal(onScreen, nitroButton.disabledState.transform.localPosition);

		// Litku equal to the nitro price enables the button.
		PlayerData.OwnUser.freeLitku = ProductManager.Instance.GetProduct("booster_nitro").litkuPrice;
		Engine.Step();
		Assert.NotEqual(onScreen, nitroButton.disabledState.transform.localPosition);
		Assert.Equal(onScreen, nitroButton.upState.transform.localPosition);

		Touch(nitroButton);
		Engine.Step(2);
		Input.touches = new Touch[0];
		Assert.Equal(onScreen, nitroButton.downState.transform.localPosition);
		// After the nitro has run, the button returns to its disabled sprite.
		Engine.Step(70);
		Assert.Equal(onScreen, nitroButton.disabledState.transform.localPosition);
	}

	[Fact]
	public void ResumingFromPauseCountsDownTwoOneGoBeforePlayGoesOn()
	{
		LaunchWithHud();
		GameObject pauseScreen = new GameObject("PausedPanel");
		// Pausing stops time; hiding the pause screen then starts the resume countdown.
		MasterGUIController.Instance.RequestPause(true, pauseScreen);
		Engine.Step();
		Assert.Equal(0f, Time.timeScale);

		pauseScreen.SetActive(false);
		Engine.Step();
		Assert.True(hud.pauseContinuePanel.activeSelf);
		Assert.False(hud.pauseContinue2.activeSelf);
		// The countdown shows 2, then 1, then Go, about 45 steps apart, with time still stopped.
		// Time resumes only after Go, and then the panel hides.
		Engine.Step(20);
		Assert.True(hud.pauseContinue2.activeSelf);
		Engine.Step(45);
		Assert.True(hud.pauseContinue1.activeSelf);
		Assert.False(hud.pauseContinue2.activeSelf);
		Engine.Step(45);
		Assert.True(hud.pauseContinueGo.activeSelf);
		Assert.False(hud.pauseMenuBackground.gameObject.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Engine.Step(45);
		Assert.Equal(1f, Time.timeScale);
		Engine.Step(30);
		Assert.False(hud.pauseContinuePanel.activeSelf);
	}

	PausedPanelController paused;

	/// <summary>
	/// A launched level paused through the HUD's pause, which shows the paused panel's scene: the
	/// panel with PausedPanelController and its buttons.
	/// </summary>
	void PauseThroughTheHud()
	{
		LaunchWithHud();
		// The scene builder nests the panel under Camera and Anchor objects, the layout the HUD's
		// pause is tested against.
		Engine.Scenes["PausedPanel (IngameGUI)"] = delegate() {
			GameObject panel = Child(Child(Child(new GameObject("PausedPanel"), "Camera"), "Anchor"), "PausedPanel");
			paused = panel.AddComponent<PausedPanelController>();
			paused.buttonContinue = Add<UIButton>(panel, "Continue");
			paused.buttonRestart = Add<UIButton>(panel, "Restart");
			paused.buttonLevelSelection = Add<UIButton>(panel, "LevelSelection");
		};
		// Three steps let the scene load and the pause take hold.
		hud.RequestFullPauseFromInsideLevel();
		Engine.Step(3);
		Assert.True(paused.gameObject.activeInHierarchy);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void ContinueOnThePausedScreenCountsDownAndPlayGoesOn()
	{
		PauseThroughTheHud();
		float elapsed = tent.TimeElapsed;
		paused.buttonContinue.gameObject.SendMessage("OnClick");
		Engine.Step(2);
		Assert.False(paused.gameObject.activeInHierarchy);
		Assert.True(hud.pauseContinuePanel.activeInHierarchy);
		Engine.Step(160);
		Assert.Equal(1f, Time.timeScale);
		// Elapsed level time grows again once play resumes.
		Assert.True(tent.TimeElapsed > elapsed);
	}

	[Fact]
	public void RestartOnThePausedScreenReloadsTheLevel()
	{
		PauseThroughTheHud();
		PlayerBirdScript firstBird = bird;
		paused.buttonRestart.gameObject.SendMessage("OnClick");
		// A restart from the paused screen sends a "Level restarted" event marked as from Pause,
		// then reloads the same scene with a new bird.
		Assert.Contains(Mixpanel.Sent, l => l.StartsWith("SendEvent Level restarted") && l.Contains("\"from\":\"Pause\""));
		Engine.Step(60);
		Assert.NotSame(firstBird, PlayerBirdScript.Instance);
		Assert.Equal(level.SceneName, Application.loadedLevelName);
	}

	[Fact]
	public void TheLevelMapOnThePausedScreenLeavesTheLevel()
	{
		// Both scenes are registered because leaving the level loads the level map and an empty
		// panel.
		Engine.Scenes["LevelMap"] = delegate() { new GameObject("LevelMapRoot"); };
		Engine.Scenes["EmptyPanel (IngameGUI)"] = delegate() { new GameObject("EmptyPanel"); };
		PauseThroughTheHud();
		paused.buttonLevelSelection.gameObject.SendMessage("OnClick");
		Engine.Step(60);
		Assert.Equal("LevelMap", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void DeathHidesTheControlsRefusesPauseAndReloadsTheLevel()
	{
		LaunchWithHud();
		PlayerBirdScript firstBird = bird;
		GameObject fire = new GameObject("Fire");
		fire.AddComponent<DeadZone>().dieReason = DeadParams.DieReason.Fire;
		// Entering a fire dead zone kills the bird and starts the buttons' hide animation.
		fire.SendMessage("OnTriggerEnter", bird.collider);
		Assert.True(rightButton.buttonHolderAnimation.IsPlaying("hide"));

		Engine.Scenes["PausedPanel (IngameGUI)"] = delegate() {
			Child(Child(Child(new GameObject("PausedPanel"), "Camera"), "Anchor"), "PausedPanel");
		};
		// A pause request after death is refused: no paused panel appears and time keeps running.
		hud.RequestFullPauseFromInsideLevel();
		Engine.Step(60);
		Assert.Null(GameObject.Find("/PausedPanel"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Same(firstBird, PlayerBirdScript.Instance);
		// The level then reloads by itself, with a new bird and AutoRestart as the load reason.
		Engine.Step(90);
		Assert.NotNull(PlayerBirdScript.Instance);
		Assert.NotSame(firstBird, PlayerBirdScript.Instance);
		Assert.Equal(level.SceneName, Application.loadedLevelName);
		Assert.Equal(LevelData.LevelLoadedFrom.AutoRestart, LevelData.Instance.getLevelLoadedFrom());
	}

	[Fact]
	public void TheTentPlaysTheFireworksAndAfterTheWaitOrASkipShowsTheLevelCleared()
	{
		LaunchWithHud();
		RegisterLevelClearedScene();
		Touch(rightButton);
		Engine.Step(2);
		// Reaching the tent plays the fireworks, lights the goal indicator and stops the timer,
		// but the cleared screen is not shown yet.
		tent.SendMessage("OnTriggerEnter", bird.collider);
		Engine.Step(10);
		Assert.True(GameObject.Find("firework_2").particleSystem.isPlaying);
		Assert.True(hud.goalIndicatorGold.activeSelf);
		Assert.StartsWith("-59.", hud.timerLabel.text);
		Engine.Step(30);
		Assert.Null(cleared);

		Input.touches = new Touch[0];
		Engine.Step(2);
		// Touches are cleared first; a new touch on the fly button then skips the wait, and the
		// cleared screen shows 0 of 3 gems.
		Touch(flyButton);
		Engine.Step(4);
		Assert.NotNull(cleared);
		Assert.True(cleared.gameObject.activeInHierarchy);
		Assert.Equal("0/3", cleared.gemsText.text);
	}

	[Fact]
	public void WithoutASkipTheLevelClearedShowsAfterTheWait()
	{
		LaunchWithHud();
		RegisterLevelClearedScene();
		tent.SendMessage("OnTriggerEnter", bird.collider);
		// Without a skip, the cleared screen appears between 80 and 110 steps after reaching the
		// tent.
		Engine.Step(80);
		Assert.Null(cleared);
		Engine.Step(30);
		Assert.NotNull(cleared);
	}
}
