/*
 * Checks that player, level, gate, catalogue and server records survive a trip to JSON or a save
 * and back, and how record scores are ranked. PlayerData and UserInfoCache are built from
 * PlayerPrefs. NewRun clears both singletons through reflection, so the next access reads the
 * saved data back as a new launch would. AddLevel registers level 9001 for tests that need a known
 * level. Score builds a record with fixed gems, time, stars and boosters, so only the user and the
 * score vary.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Parse;
using UnityEngine;
using Xunit;

// The records to JSON and back, and the order of record scores.
public class DataRecordTests : GameTest
{
	const int LevelID = 9001;

	static Level AddLevel()
	{
		Level level = new Level(LevelID, "j14a_level", 901, "Test level", "", 0, 10, 30, 5000, 3);
		LevelData.Instance.AddLevels(new List<Level> { level });
		return level;
	}

	// A new launch of the player: the singletons built from PlayerPrefs are made again.
	static void NewRun()
	{
		// Setting the private static _instance to null makes the next Instance access build a new
		// object from the saved data.
		typeof(PlayerData).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		typeof(UserInfoCache).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
	}

	static RecordScore Score(UserInfo user, int score)
	{
		return new RecordScore(user, LevelID, 7, 31.5f, score, new List<bool> { true, false, true }, new List<string> { "booster_magnet" });
	}

	[Fact]
	public void PlayerDataSavesScoresLevelsAndGatesThatTheNextRunReadsBack()
	{
		AddLevel();
		UserInfo own = PlayerData.OwnUser;
		RecordScore score = Score(own, 1234);
		score.ReplayURL = "http://replays/1";
		PlayerData.Instance.SetRecordScore(score);
		PlayerGateData gate = PlayerData.Instance.GetGateData("gate_1");
		gate.unLock(PlayerGateData.UnlockMethodCollection.Bought);
		gate.unlockTimerActivated = new DateTime(2015, 3, 4, 5, 6, 7);
		PlayerData.Instance.SetPlayerHasSeenGateUnlock("gate_1");

		// Nothing above saves explicitly, yet the score, the level state and the gate fields all
		// come back after this point.
		NewRun();

		Assert.Equal(own.ObjectId, PlayerData.OwnUser.ObjectId);
		// The score read back is flagged CreatedFromCache and keeps its replay URL, stars and
		// boosters.
		RecordScore back = PlayerData.Instance.GetRecordScoreForUser(LevelID, PlayerData.OwnUser);
		Assert.Equal(new object[] { LevelID, 7, 31.5f, 1234, "http://replays/1", true },
			new object[] { back.level, back.gems, back.finalTime, back.score, back.ReplayURL, back.CreatedFromCache });
		Assert.Equal(new List<bool> { true, false, true }, back.stars);
		Assert.Equal(new List<string> { "booster_magnet" }, back.boosters);
		// After the new run, the level reads as unlocked and carries the stars of the score that
		// was set.
		Assert.False(PlayerData.Instance.IsLocked(LevelID));
		Assert.Equal(new List<bool> { true, false, true }, PlayerData.Instance.GetStars(LevelID));
		PlayerGateData gateBack = PlayerData.Instance.GetGateData("gate_1");
		Assert.Equal(new object[] { false, "Bought", true, new DateTime(2015, 3, 4, 5, 6, 7), PlayerData.OwnUser },
			new object[] { gateBack.locked, gateBack.unlockMethod, gateBack.hasSeenUnlock, gateBack.unlockTimerActivated, gateBack.userInfo });
	}

	[Fact]
	public void AFriendsLevelAndGateRecordsReadBackTheirJsonWithTheirOwner()
	{
		// The friend is one of the users that the last run saved.
		PlayerPrefs.SetString("playerdata", "{\"users\":[{\"objectId\":\"ann\",\"name\":\"Ann\"}]}");
		Assert.NotNull(PlayerData.OwnUser);
		UserInfo ann = UserInfoCache.Instance.GetUserInfo("ann");
		PlayerLevelData level = new PlayerLevelData(LevelID);
		level.locked = true;
		level.world = "Egypt";
		level.stars = new List<bool> { false, true, true };
		level.userInfo = ann;
		PlayerGateData gate = new PlayerGateData("gate_2");
		gate.userInfo = ann;

		// Each record goes to text and is parsed back, and its owner comes back as a user equal to
		// the cached one.
		PlayerLevelData levelBack = new PlayerLevelData(new TJSON(level.getData().ToString()));
		PlayerGateData gateBack = new PlayerGateData(new TJSON(gate.getData().ToString()));

		Assert.Equal(new object[] { LevelID, true, "Egypt", ann }, new object[] { levelBack.levelId, levelBack.locked, levelBack.world, levelBack.userInfo });
		Assert.Equal(level.stars, levelBack.stars);
		// A new gate defaults to locked, with unlock method "Locked", not seen and no timer date.
		Assert.Equal(new object[] { "gate_2", true, "Locked", false, null, ann }, new object[] { gateBack.gateID, gateBack.locked, gateBack.unlockMethod, gateBack.hasSeenUnlock, gateBack.unlockTimerActivated, gateBack.userInfo });
	}

	[Fact]
	public void AScoreOfAnUnknownUserReadsAsNothing()
	{
		AddLevel();
		// "stranger" is not in the user cache, so reading the score back gives null. With no
		// ReplayURL set, the JSON has no replay_url key.
		TJSON json = Score(new UserInfo("stranger", "Stranger"), 10).JSONify();

		Assert.Null(RecordScore.CreateFromJSON(new TJSON(json.ToString())));
		Assert.False(json.ContainsKey("replay_url"));
	}

	[Fact]
	public void CatalogueRecordsReadBackTheirJson()
	{
		Treasure treasure = new Treasure("egypt_t1", "Sun Disk", "A disk", new List<string> { "egypt_t1_1", "egypt_t1_2" }, new List<string> { "reward_treasure" });
		Fragment fragment = new Fragment("egypt_t1_1", "Piece", "A piece", new List<string> { "reward_piece" });
		BBProduct product = new BBProduct("coin_S", "Coins", 5, 6500, 0.99f, "A few coins");
		product.FormattedPrice = "0,99 €";

		Treasure treasureBack = new Treasure(new TJSON(treasure.JSONify().ToString()));
		Fragment fragmentBack = new Fragment(new TJSON(fragment.JSONify().ToString()));
		BBProduct productBack = new BBProduct(new TJSON(product.JSONify().ToString()));

		Assert.Equal(new object[] { "egypt_t1", "Sun Disk", "A disk" }, new object[] { treasureBack.treasureID, treasureBack.name, treasureBack.description });
		Assert.Equal(treasure.fragments, treasureBack.fragments);
		Assert.Equal(treasure.rewards, treasureBack.rewards);
		Assert.Equal(new object[] { "egypt_t1_1", "Piece", "A piece" }, new object[] { fragmentBack.fragmentID, fragmentBack.name, fragmentBack.description });
		Assert.Equal(fragment.rewards, fragmentBack.rewards);
		Assert.Equal(new object[] { "coin_S", "Coins", "A few coins", 5, 6500, 0.99f, "0,99 €" },
			new object[] { productBack.productID, productBack.name, productBack.description, productBack.litkuPrice, productBack.coinPrice, productBack.realPrice, productBack.FormattedPrice });
	}

	[Fact]
	public void AProductWithoutOptionalKeysGetsTheirDefaults()
	{
		// The JSON has no description or coinPrice key and an empty formatted string, so
		// description becomes empty, coinPrice becomes 0 and FormattedPrice falls back to the real
		// price as text.
		BBProduct product = new BBProduct(new TJSON("{\"productID\":\"litku_S\",\"name\":\"Litku\",\"litkuPrice\":100,\"realPrice\":1.5,\"formatted\":\"\"}"));

		Assert.Equal(string.Empty, product.description);
		Assert.Equal(0, product.coinPrice);
		Assert.Equal(1.5f.ToString(), product.FormattedPrice);
	}

	[Fact]
	public void ServerRecordsSaveEachFieldUnderItsOwnName()
	{
		UserInfo user = new UserInfo("u1", "Bobo");
		ScoreAggregation aggregation = new ScoreAggregation(user, 1200, 40, 9);
		aggregation.scoreAvg = 600.5f;
		aggregation.gemsAvg = 20.25f;
		aggregation.starsAvg = 2.5f;
		aggregation.levelsCompleted = 2;
		UserAssociation association = new UserAssociation("fb_42", user);
		User player = new User();
		player.UserInfo = user;

		// After SaveAsync each field is on the saved Parse object under its own key, so the tests
		// look up the copies by key name.
		aggregation.SaveAsync();
		association.SaveAsync();
		player.SaveAsync();

		Assert.Equal(new object[] { 1200, 40, 9, 600.5f, 20.25f, 2.5f, 2 },
			new object[] { aggregation.score, aggregation.gems, aggregation.stars, aggregation.scoreAvg, aggregation.gemsAvg, aggregation.starsAvg, aggregation.levelsCompleted });
		ParseObject saved = ParseObject.SavedCopies("ScoreAggregation")[0];
		Assert.Equal(new object[] { 9, 600.5f, 2 }, new object[] { saved["stars"], saved["scoreAvg"], saved["levelsCompleted"] });
		Assert.Same(user, ParseObject.SavedCopies("UserAssociation")[0]["userInfo"]);
		Assert.Equal("fb_42", ParseObject.SavedCopies("UserAssociation")[0]["foreignId"]);
		Assert.Same(user, ParseObject.SavedCopies("_User")[0]["userInfo"]);
		// Two users whose UserInfo shares the id "u1" but not the name compare equal.
		Assert.Equal(player, new User { UserInfo = new UserInfo("u1", "Other name") });
	}

	[Fact]
	public void ScoresRankHighestFirstThenEarliestAndOnePerUser()
	{
		AddLevel();
		UserInfo ann = new UserInfo("ann", "Ann");
		UserInfo bob = new UserInfo("bob", "Bob");
		UserInfo cid = new UserInfo("cid", "Cid");
		// The two scores tie at 500 and are saved in this order, and that puts bob ahead of ann
		// even though ann's score is set first.
		RecordScore first = Score(bob, 500);
		first.SaveAsync();
		RecordScore later = Score(ann, 500);
		later.SaveAsync();

		PlayerData.Instance.SetRecordScore(later);
		PlayerData.Instance.SetRecordScore(Score(cid, 100));
		PlayerData.Instance.SetRecordScore(first);
		// Cid's 900 replaces cid's 100 and takes place 0, the top, because each user keeps one
		// score in the list.
		int place = PlayerData.Instance.SetRecordScore(Score(cid, 900));

		Assert.Equal(0, place);
		Assert.Equal(new[] { "cid", "bob", "ann" }, PlayerData.Instance.GetRecordScores(LevelID).ConvertAll(s => s.userInfo.ObjectId));
		// The standing is counted from 1: ann is third in the list and gets 3, while
		// SetRecordScore's place counts from 0.
		Assert.Equal(3, PlayerData.Instance.GetLevelStandingForUser(LevelID, ann));
		RecordScore again = Score(bob, 500);
		again.SaveAsync();
		// Two scores by the same user with the same values compare as 0, even though again was
		// saved later.
		Assert.Equal(0, PlayerLevelData.CompareScores(first, again));
	}
}
