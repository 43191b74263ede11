/*
 * Runs level 2 to the tent and checks the level-cleared screen that follows. Clear loads the level
 * through the base class, collects gems into the bird's GameScore, reaches the tent and passes the
 * score to MasterGUIController, after which the base class's cleared field holds the screen's
 * script. Each test then steps the engine and reads the stars, labels, saved record, analytics
 * line or button results. Stored records, player prefs and the replays folder are set up before
 * Clear where a test depends on them.
 */
using UnityEngine;
using Xunit;

public class PlayLevelClearedTests : PlayLevelTest
{
	/// <summary>
	/// Set by Clear from the bird's GameScore; the theory reads it for the expected total.
	/// </summary>
	GameScore score;

	/// <summary>
	/// Level 2 (one gem for the gem par, 60 s for the time par, diamonds from 40 000) run to the
	/// tent with that many gems in that time; then the HUD's call shows the level-cleared screen.
	/// </summary>
	void Clear(int gems, float seconds, int storedRecord = 0)
	{
		LoadLevel(2, 1, 60, 40000);
		// Only the level-cleared scene is registered here; the HUD's own start is skipped by
		// setting the state directly below.
		RegisterLevelClearedScene();
		Engine.Step();
		BBStateMachine.ChangeState("level_bobopult");
		// Right is held for two steps once play is in level_bobopult.
		Press(InputButtons.ControlButton.Right, true);
		Engine.Step(2);
		score = bird.getGameScore();
		for (int i = 0; i < gems; i++) {
			GemScript gem = Gem("Gem" + i, new Vector3(500f, 500f, 0f));
			// Follow comes before collect for each gem, and every gem is made far from the bird at
			// (500, 500).
			score.gemStartedFollowing(gem);
			score.gemCollected(gem);
		}
		// seconds is the run's time against the 60 s par: 50 shows as -10.00 in the time label.
		score.reachedTent(tent.transform.position, seconds);
		// Written after the run but before LevelCompleted, so the screen compares against it; 0
		// leaves no stored record.
		if (storedRecord > 0) {
			PlayerData.Instance.SetRecordScore(RecordScore.Create(PlayerData.OwnUser, level, 1, 40f, storedRecord, new bool[] { true, true, true }, new string[0]));
		}
		MasterGUIController.Instance.LevelCompleted(score);
		Engine.Step(2);
	}

	LevelCleared3DStar.Icon[] Icons()
	{
		LevelCleared3DStar.Icon[] icons = new LevelCleared3DStar.Icon[3];
		// Item 0 is the level's own star; items 1 and 2 follow gems and time, in the order the
		// theory expects them.
		for (int i = 0; i < 3; i++) icons[i] = cleared.levelCleared3DStars.items[i].icon;
		return icons;
	}

	[Fact]
	public void ClearingTheLevelShowsTheStarsSavesAndSubmitsTheRecordAndUnlocksTheNextLevel()
	{
		string replays = System.IO.Path.Combine(Application.persistentDataPath, "replays");
		// Removes earlier replays so that ReplayExists shows this run wrote one.
		if (System.IO.Directory.Exists(replays)) System.IO.Directory.Delete(replays, true);
		Clear(1, 50f);
		Assert.Equal("1/1", cleared.gemsText.text);
		Assert.Equal("-10.00", cleared.timeText.text);
		RecordScore record = PlayerData.Instance.GetRecordScoreForUser(level.ID, PlayerData.OwnUser);
		// 40 500 is above the 40 000 diamond score given to LoadLevel, and the test expects three
		// diamond icons.
		Assert.Equal(40500, record.score);
		Assert.True(record.SavedToLocal);
		Assert.True(LORNEREX.FileManager.ReplayExists(record));
		Assert.False(PlayerData.Instance.IsLocked(LevelData.Instance.GetLevelByIndex(3).ID));

		// 480 steps let the score count up and the stars settle before the screen is read.
		Engine.Step(8 * 60);
		Assert.Equal(40500, cleared.scoreText.value);
		Assert.Equal(new LevelCleared3DStar.Icon[] { LevelCleared3DStar.Icon.Diamond, LevelCleared3DStar.Icon.Diamond, LevelCleared3DStar.Icon.Diamond }, Icons());
		Assert.True(cleared.personalBestBannerScript.bannerWidget.gameObject.activeSelf);
		Assert.True(cleared.buttonNextLevel.gameObject.activeSelf);
		Assert.False(record.SavedToServer);
		// No server save, and the speech popup holds the no-internet note.
		Assert.Same(cleared.noInternetNotification, speechPopup.parameters);
	}

	[Theory]
	[InlineData(0, 70f, LevelCleared3DStar.Icon.Missing, LevelCleared3DStar.Icon.Missing)]
	[InlineData(0, 50f, LevelCleared3DStar.Icon.Missing, LevelCleared3DStar.Icon.Star)]
	[InlineData(1, 70f, LevelCleared3DStar.Icon.Star, LevelCleared3DStar.Icon.Missing)]
	public void ARunShortOfAParShowsAMissingStarAndNoTimeBonus(int gems, float seconds, LevelCleared3DStar.Icon gemStar, LevelCleared3DStar.Icon timeStar)
	{
		Clear(gems, seconds);
		Engine.Step(5 * 60);
		Assert.Equal(new LevelCleared3DStar.Icon[] { LevelCleared3DStar.Icon.Star, gemStar, timeStar }, Icons());
		Assert.False(cleared.triStarTimeBonus.activeSelf);
		// With a star missing, the shown total leaves out the time bonus.
		Assert.Equal(score.getTotalScoreWithoutTimeBonus(), cleared.scoreText.value);
		Assert.True(cleared.tipRestart.activeSelf);
	}

	[Fact]
	public void AJumpFromNoStarToThreeSendsEachStarsOwnCounts()
	{
		// Deaths per star that earlier runs saved.
		PlayerPrefs.SetString("player_analytics", "{\"star_1\":{\"litku\":0,\"deaths\":1,\"restarts\":0},\"star_2\":{\"litku\":0,\"deaths\":2,\"restarts\":0},\"star_3\":{\"litku\":0,\"deaths\":2,\"restarts\":0}}");
		Clear(1, 50f);
		// The level-cleared event among the lines Mixpanel recorded as sent.
		string sent = Mixpanel.Sent.Find(l => l.StartsWith("SendEvent Level cleared "));
		Assert.Contains("\"deaths_before_1_star\":1,", sent);
		Assert.Contains("\"tries_before_1_star\":1,", sent);
		Assert.Contains("\"deaths_before_2_stars\":2,", sent);
		Assert.Contains("\"deaths_before_3_stars\":2,", sent);
	}

	[Fact]
	public void ARunBelowTheStoredRecordIsNotSavedNorSubmitted()
	{
		// A stored 45 000 is higher than this run's 40 500.
		Clear(1, 50f, 45000);
		Engine.Step(8 * 60);
		Assert.Equal(45000, PlayerData.Instance.GetRecordScoreForUser(level.ID, PlayerData.OwnUser).score);
		Assert.Equal(40500, cleared.scoreText.value);
		Assert.False(cleared.personalBestBannerScript.bannerWidget.gameObject.activeSelf);
		Assert.Null(speechPopup.parameters);
	}

	[Theory]
	[InlineData("restart")]
	[InlineData("levelmap")]
	[InlineData("next")]
	[InlineData("shop")]
	public void TheButtonsWorkOnceTheScreenIsShown(string button)
	{
		// Builders for the scenes that the map and shop buttons load.
		Engine.Scenes["LevelMap"] = delegate() { new GameObject("LevelMapRoot"); };
		Engine.Scenes["EmptyPanel (IngameGUI)"] = delegate() { new GameObject("EmptyPanel"); };
		Engine.Scenes["ShopUI (IngameGUI)"] = delegate() { new GameObject("ShopUI"); };
		Clear(1, 50f);
		PlayerBirdScript firstBird = bird;
		UIButton pressed = button == "restart" ? cleared.buttonRestart : button == "levelmap" ? cleared.buttonLevelSelection : button == "next" ? cleared.buttonNextLevel : cleared.buttonShop;
		// Clicked before the screen's animation ends: 60 steps later the bird is still the same
		// instance.
		pressed.gameObject.SendMessage("OnClick");
		Engine.Step(60);
		Assert.Same(firstBird, PlayerBirdScript.Instance);

		Engine.Step(8 * 60);
		// After 480 more steps the same click takes effect.
		pressed.gameObject.SendMessage("OnClick");
		Engine.Step(60);
		switch (button) {
		case "restart":
			Assert.Equal("Level_02", Application.loadedLevelName);
			Assert.NotSame(firstBird, PlayerBirdScript.Instance);
			Assert.Equal(LevelData.LevelLoadedFrom.RestartButton, LevelData.Instance.getLevelLoadedFrom());
			break;
		case "levelmap":
			Assert.Equal("LevelMap", Application.loadedLevelName);
			Assert.Equal("level_selection", BBStateMachine.CurrentState);
			// The level map is told to return to index 2, the cleared level.
			Assert.Equal(2, LevelData.Instance.LevelSelectionLoadedFromIndex);
			break;
		case "next":
			Assert.Equal("Level_03", Application.loadedLevelName);
			Assert.Equal(LevelData.LevelLoadedFrom.PreviousLevel, LevelData.Instance.getLevelLoadedFrom());
			break;
		case "shop":
			Assert.Equal("shop", BBStateMachine.CurrentState);
			Assert.NotNull(GameObject.Find("/ShopUI"));
			break;
		}
	}

	[Fact]
	public void ATouchOnTheShownScreenSkipsTheAnimationToTheButtons()
	{
		Clear(1, 50f);
		// Space held counts as the skipping touch; 45 steps, far short of 480, already show the
		// final score and the buttons.
		Input.SetKey(KeyCode.Space, true);
		Engine.Step(45);
		Assert.Equal(40500, cleared.scoreText.value);
		Assert.Equal(LevelCleared3DStar.Icon.Diamond, Icons()[2]);
		Assert.True(cleared.buttonShop.gameObject.activeSelf);
		Assert.True(cleared.scoreListObject.activeSelf);
	}
}
