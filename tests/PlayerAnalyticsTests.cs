/*
 * Checks the player analytics. A bird's death sends its events to the Mixpanel and GameAnalytics
 * recorders. Deaths, restarts, litku and tries are counted per star and saved under
 * "player_analytics" for the next run, and plays are counted from screen state changes.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlayerAnalyticsTests : GameTest
{
	/// <summary>
	/// Returns the first recorded line with that prefix, or null when none was sent.
	/// </summary>
	static string SentTo(List<string> aSent, string aStart)
	{
		return aSent.Find(delegate(string line) { return line.StartsWith(aStart); });
	}

	[Fact]
	public void BirdsDeathSendsItsEventsAndLitkuUseToGameAnalyticsAndMixpanelAndCountsTheDeath()
	{
		Application.LoadLevel("Egypt_02");
		PlayerData.OwnUser.freeLitku = 100;
		PlayerData.OwnUser.setProduct(BBProduct.Booster.Helium, 1);
		PlayerData.OwnUser.setProduct(BBProduct.Booster.Magnet, 1);
		// These 7 litku show as 3 for helium and 3 for magnet in the litku event. litku_total_free
		// adds the nitro's 10 to them, giving 17.
		ProductManager.Instance.ConsumeLitku(7);
		GameObject bird = new GameObject("Bird");
		bird.transform.position = new Vector3(3f, 1f, 0f);
		PlayerBirdScript birdScript = bird.AddComponent<PlayerBirdScript>();
		bird.AddComponent<BirdStateDead>();
		DeadParams deadParams = ScriptableObject.CreateInstance<DeadParams>();
		deadParams.dieReason = DeadParams.DieReason.Spikes;
		// A nitro of 10 litku: counted in the totals, not shared among the boosters.
		birdScript.nitroUsedCount = 1;
		EnvironmentManager.FirePlayerNitroEvent(0);

		birdScript.ChangeBirdState(BirdState.Dead, deadParams);

		Assert.Equal("death", BBStateMachine.CurrentState);
		Assert.Contains("\"reason\":\"Spikes\"", SentTo(Mixpanel.Sent, "SendEvent Bird died "));
		string litku = SentTo(Mixpanel.Sent, "SendEvent Litku used in level ");
		Assert.Contains("\"level\":\"002\"", litku);
		Assert.Contains("\"helium_free\":3,", litku);
		Assert.Contains("\"magnet_total\":3,", litku);
		Assert.Contains("\"springs_free\":0,", litku);
		Assert.Contains("\"litku_total_free\":17,", litku);
		Assert.Contains("Design Bird died", GA.Sent);
		Assert.Contains("Design Litku used in level", GA.Sent);
		Assert.Contains("Design Level:Death:Spikes (3.0, 1.0, 0.0)", GA.Sent);
		// No star was earned yet, so the death counts toward every star, up to the saved "star_3"
		// entry.
		Assert.Equal(1, PlayerData.Instance.PlayerAnalyticsData.GetDeathsBeforeStar(1));
		TJSON saved = new TJSON(PlayerPrefs.GetString("player_analytics"));
		Assert.Equal(1, saved.GetTJSON("star_3").GetInt("deaths"));
	}

	[Fact]
	public void CountsGoToTheStarStillToEarnAndTheOnesAfterAndComeBackInTheNextRun()
	{
		Application.LoadLevel("Egypt_02");
		int levelID = LevelData.Instance.CurrentLevel.ID;
		PlayerData.Instance.SaveDeathEvent("Fire");
		PlayerData.Instance.SaveLitkuConsumedOnLevel(7);
		// With one star earned, the restart and the 4 litku count only toward stars 2 and 3. That
		// gives litku of 7, 11, 11 and restarts of 0, 1, 1.
		PlayerData.Instance.SetRecordScore(new RecordScore(PlayerData.OwnUser, levelID, 5, 40f, 1000, new List<bool> { true, false, false }));
		PlayerData.Instance.SaveRestartEvent();
		PlayerData.Instance.SaveLitkuConsumedOnLevel(4);
		// With all three stars there is no star still to earn: nothing is counted.
		PlayerData.Instance.SetRecordScore(new RecordScore(PlayerData.OwnUser, levelID, 5, 40f, 2000, new List<bool> { true, true, true }));
		PlayerData.Instance.SaveDeathEvent("Ice");

		// A new run: PlayerData is made again and loads what was saved.
		typeof(PlayerData).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		PlayerAnalyticsData data = PlayerData.Instance.PlayerAnalyticsData;
		Assert.Equal(new[] { 7, 11, 11 }, new[] { data.GetLitkuBeforeStar(1), data.GetLitkuBeforeStar(2), data.GetLitkuBeforeStar(3) });
		Assert.Equal(new[] { 1, 1, 1 }, new[] { data.GetDeathsBeforeStar(1), data.GetDeathsBeforeStar(2), data.GetDeathsBeforeStar(3) });
		Assert.Equal(new[] { 0, 1, 1 }, new[] { data.GetRestartsBeforeStar(1), data.GetRestartsBeforeStar(2), data.GetRestartsBeforeStar(3) });
		// The death and the restart make 2 tries before star 3, and star 4 reads 0.
		Assert.Equal(2, data.GetTriesBeforeStar(3));
		Assert.Equal(0, data.GetTriesBeforeStar(4));
	}

	[Fact]
	public void APlayIsCountedEachTimeTheStateLeavesTheBobopult()
	{
		PlayerAnalyticsData data = PlayerData.Instance.PlayerAnalyticsData;
		BBStateMachine.ChangeState("level_intro");
		BBStateMachine.ChangeState("level_bobopult");
		BBStateMachine.ChangeState("level_playing");
		// The change from bobopult to playing counted one play, and playing to death adds none.
		BBStateMachine.ChangeState("death");
		Assert.Equal(1, data.GetSessionPlays());
		BBStateMachine.ChangeState("level_bobopult");
		// Leaving the bobopult for the shop also counts, even though no play state was entered.
		BBStateMachine.ChangeState("shop");
		Assert.Equal(2, data.GetSessionPlays());
	}
}
