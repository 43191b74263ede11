/*
 * Tests of UnityLayer's server calls and of the standalone parser classes. Each test registers
 * canned JSON answers per cloud function with Answer, which also records the request that function
 * received. Touching UnityLayer.Instance starts the handshake, and two engine steps finish it, as
 * the handshake test asserts. Later calls need one more step before their results can be checked.
 * Assertions then read the events fired, what landed in PlayerData, UserInfoCache and LevelData,
 * and the recorded requests.
 */
using System;
using System.Collections.Generic;
using Parse;
using UnityEngine;
using Xunit;

// Server messages, from UnityLayer's calls through the parser classes.
public class BackendMessageTests : GameTest
{
	const int LevelID = 9001;
	/// <summary>
	/// Keeps only the last request each cloud function received, keyed by function name; a second
	/// call to the same function overwrites the first.
	/// </summary>
	readonly Dictionary<string, IDictionary<string, object>> requests = new Dictionary<string, IDictionary<string, object>>();

	// The handshake's flag is no event or singleton, so the next test's run would start signed in.
	public override void Dispose()
	{
		// GetField finds the private static field by name; if UnityLayer's field were renamed,
		// GetField would give null and SetValue would throw a NullReferenceException, failing the
		// teardown of every test here.
		typeof(UnityLayer).GetField("_isAuthenticated", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
		base.Dispose();
	}

	// The server answers as JSON text, read the way the Parse SDK hands it on.
	void Answer(string aFunction, string aJson)
	{
		// The handler records the request, then deserializes the JSON afresh on each call, so the
		// code under test gets MiniJSON's types: objects as Dictionary<string, object>, lists as
		// List<object>, whole numbers as long and decimals as double.
		ParseCloud.RegisterFunction(aFunction, delegate(IDictionary<string, object> aRequest) {
			requests[aFunction] = aRequest;
			return MiniJSON.Json.Deserialize(aJson);
		});
	}

	static Level AddLevel()
	{
		// The tests expect version 3 in the outgoing level lists, and 3 matches only the last
		// argument here.
		Level level = new Level(LevelID, "j14a_level", 901, "Test level", "", 0, 10, 30, 5000, 3);
		LevelData.Instance.AddLevels(new List<Level> { level });
		return level;
	}

	static string ScoreJson(string aUser, int aScore)
	{
		// One entry of a getlevelscores answer; gems, finalTime, stars and boosters are fixed, so
		// entries differ only in user and score.
		return "{\"userInfo\":\"" + aUser + "\",\"level\":" + LevelID + ",\"gems\":4,\"finalTime\":40.5,\"score\":" + aScore
			+ ",\"stars\":{\"completed\":true,\"par_gems\":true,\"par_time\":false},\"boosters\":[\"booster_speed\"]}";
	}

	[Fact]
	public void GetLevelScoresFillsPlayerDataWithTheScoresOfKnownPlayers()
	{
		AddLevel();
		string own = PlayerData.OwnUser.ObjectId;
		Answer("gameversion", "{\"gameversion\":1}");
		// The 7 after Ann is no user object; the test expects it to be passed over without
		// breaking the handshake.
		Answer("getfollowing", "[{\"objectId\":\"ann\",\"name\":\"Ann\"},7]");
		// Three scores for the added level: Ann is followed, own is the player, and "stranger" is
		// neither. The second entry, level 5, was never added and carries no scores.
		Answer("getlevelscores", "{\"levels\":[{\"level_id\":" + LevelID + ",\"scores\":[" + ScoreJson("ann", 900) + "," + ScoreJson(own, 800) + "," + ScoreJson("stranger", 999) + "]},{\"level_id\":5}]}");
		int updates = 0;
		PlayerData.ScoresUpdatedEvent += delegate { updates++; };
		Assert.NotNull(UnityLayer.Instance);
		Engine.Step(2);

		UnityLayer.GetLevelScores();
		Engine.Step();

		Assert.Equal(1, updates);
		// Serializing and reading back turns the request into MiniJSON's types, so the level id
		// compares as a long.
		List<object> sent = (List<object>)MiniJSON.Json.Deserialize(MiniJSON.Json.Serialize(requests["getlevelscores"]["levels"]));
		Assert.Contains(sent, l => ((Dictionary<string, object>)l)["id"].Equals((long)LevelID) && ((Dictionary<string, object>)l)["version"].Equals(3L));
		List<RecordScore> scores = PlayerData.Instance.GetRecordScores(LevelID);
		// The stranger's 999, the highest score, is dropped, leaving only followed users and the
		// player, in the order of the answer.
		Assert.Equal(new[] { "ann", own }, scores.ConvertAll(s => s.userInfo.ObjectId));
		Assert.Equal(new object[] { 4, 40.5f, 900 }, new object[] { scores[0].gems, scores[0].finalTime, scores[0].score });
		// The three flags follow the answer's stars map in the order completed, par_gems,
		// par_time.
		Assert.Equal(new List<bool> { true, true, false }, PlayerData.Instance.GetStars(LevelID));
	}

	[Fact]
	public void TheHandshakeMarksTheLayerAuthenticatedAndLoadsTheSocialLists()
	{
		Answer("gameversion", "{\"gameversion\":2}");
		Answer("getfollowing", "[{\"objectId\":\"ann\",\"name\":\"Ann\"}]");
		// The null follower is skipped, so Followers holds only Bob; total_count 40 does not
		// change the list's length.
		Answer("getfollowers", "{\"followers\":[{\"objectId\":\"bob\",\"name\":\"Bob\"},null],\"total_count\":40}");
		Answer("getfollowsuggestions", "[{\"objectId\":\"cid\",\"name\":\"Cid\",\"displayName\":\"C\"}]");
		int ready = 0;
		ConnectionManager.ServerConnectionReady += delegate { ready++; };

		Assert.NotNull(UnityLayer.Instance);
		Engine.Step(2);

		Assert.True(UnityLayer.IsAuthenticated);
		Assert.Equal(1, ready);
		// The layer sends version 1 while the answer says 2: the mismatch is only logged, and
		// authentication and ServerConnectionReady still follow.
		Assert.Equal(1L, Convert.ToInt64(requests["gameversion"]["version"]));
		Assert.Equal("Ann", UserInfoCache.Instance.Following[0].name);
		Assert.Equal("bob", UserInfoCache.Instance.Followers[0].ObjectId);
		Assert.Single(UserInfoCache.Instance.Followers);
		Assert.Equal("C", UserInfoCache.Instance.FollowSuggestions[0].displayName);
		// The cache returns the same UserInfo object for "ann" that it holds in Following, not a
		// copy.
		Assert.Same(UserInfoCache.Instance.Following[0], UserInfoCache.Instance.GetUserInfo("ann"));
		Assert.Contains(logged, l => l.Contains("expects game version 2"));
	}

	[Fact]
	public void AnAcceptedScoreSendsItsReplayAndIsMarkedSaved()
	{
		AddLevel();
		Application.LoadLevel("j14a_level");
		Answer("submitscore", "{\"score_id\":77}");
		Answer("submitreplay", "{\"replay_code\":\"r77\"}");
		RecordScore submitted = null;
		UnityLayer.ScoreSubmittedEvent += delegate(RecordScore s) { submitted = s; };
		// In the request, 5 goes out as tokens, 33.25 as time, 1500 as score, and the stars list
		// as completed, par_coins, par_time.
		RecordScore score = new RecordScore(PlayerData.OwnUser, LevelID, 5, 33.25f, 1500, new List<bool> { true, false, true }, new List<string> { "booster_speed" });
		ParseFile file = new ParseFile("replay.zip", new byte[] { 1 });

		UnityLayer.SubmitScore(score, file);
		Engine.Step();

		Assert.Same(score, submitted);
		Assert.True(score.SavedToServer);
		Assert.Contains(file, ParseFile.Saved);
		IDictionary<string, object> sent = requests["submitscore"];
		// Outgoing stars use the key par_coins, while the scores answer in the first test uses
		// par_gems.
		Assert.Equal("{\"completed\":true,\"par_coins\":false,\"par_time\":true}", MiniJSON.Json.Serialize(sent["stars"]));
		Assert.Equal(new object[] { 1500, 5, 33.25f, LevelID, 3 }, new object[] { sent["score"], sent["tokens"], sent["time"], sent["level_id"], sent["level_version"] });
		// None of the RecordScore arguments supplies this gear list.
		Assert.Equal(new List<string> { "hat_basic", "fender_basic", "bobopult_basic" }, sent["gear"]);
		// The score_id from the submitscore answer, 77, is passed on to the replay request.
		Assert.Equal(77, requests["submitreplay"]["score_id"]);
		Assert.Equal((long)LevelID, new TJSON((string)requests["submitreplay"]["data"]).GetLong("level"));
	}

	/// <summary>
	/// With no answer, no submitscore function is registered and the failure code is 100; an answer
	/// that is not an object, or that lacks score_id, gives 107.
	/// </summary>
	[Theory]
	[InlineData(null, 100)]
	[InlineData("{\"id\":77}", 107)]
	[InlineData("[77]", 107)]
	public void AScoreWithoutServerOrReadableAnswerFiresTheFailure(string aAnswer, int aCode)
	{
		AddLevel();
		if (aAnswer != null) Answer("submitscore", aAnswer);
		int code = 0;
		UnityLayer.ScoreSubmitFailedEvent += delegate(int c, string m, Exception e) { code = c; };
		RecordScore score = new RecordScore(PlayerData.OwnUser, LevelID, 5, 33f, 1500, null, new List<string>());
		// Set true first so that the final assertion shows a failure clears the flag, not merely
		// that it was never set.
		score.SavedToServer = true;

		UnityLayer.SubmitScore(score, null);
		Engine.Step();

		Assert.Equal(aCode, code);
		Assert.False(score.SavedToServer);
	}

	[Fact]
	public void ParsersWithoutACallBuildTheirRequestsAndReadTheirAnswers()
	{
		Level level = AddLevel();
		List<string> friends = new List<string> { "f1" };

		Assert.Equal(12, FollowParser.CreateRequest(12)["user_id"]);
		Assert.Equal(13, UnfollowParser.CreateRequest(13)["user_id"]);
		Assert.Equal("code", GetReplayParser.CreateRequest("code")["replay_code"]);
		Assert.Same(friends, SaveFriendsParser.CreateRequest(friends)["friend_ids"]);
		// Levelset entries are sent with the same id and version shape as the getlevelscores
		// request.
		Assert.Equal("[{\"id\":9001,\"version\":3}]", MiniJSON.Json.Serialize(GetLevelsetStandingsParser.CreateRequest(new[] { level })["levelset"]));
		Assert.True(FollowParser.ParseResponse(Read("{\"ok\":true}")));
		Assert.False(UnfollowParser.ParseResponse(Read("{\"ok\":null}")));
		Assert.Equal("http://r/1", GetReplayParser.ParseResponse(Read("{\"replay_url\":\"http://r/1\"}")));
		// The 3 is no object and yields a null entry rather than an exception.
		List<Dictionary<string, object>> saved = SaveFriendsParser.ParseResponse(Read("{\"friends\":[{\"objectId\":\"f1\"},3]}"));
		Assert.Equal("f1", saved[0]["objectId"]);
		Assert.Null(saved[1]);
		// Both entries name level 9001; the test expects the second entry's standings to replace
		// the first's, with score 3.5 read as the int 4.
		Dictionary<int, List<Dictionary<string, int>>> standings = GetLevelsetStandingsParser.ParseResponse((List<object>)MiniJSON.Json.Deserialize(
			"[{\"level_id\":9001,\"standings\":[{\"rank\":2,\"score\":2.5}]},{\"level_id\":9001,\"standings\":[{\"rank\":1,\"score\":3.5}]}]"));
		Assert.Equal(1, standings[LevelID][0]["rank"]);
		Assert.Equal(4, standings[LevelID][0]["score"]);
	}

	[Fact]
	public void ParsersWithoutACallRejectMalformedAnswers()
	{
		// A missing key gives KeyNotFoundException, a value that cannot be read as bool or int
		// gives FormatException, and friends given as an object instead of a list gives
		// NullReferenceException.
		Assert.Throws<KeyNotFoundException>(() => FollowParser.ParseResponse(Read("{}")));
		Assert.Throws<FormatException>(() => UnfollowParser.ParseResponse(Read("{\"ok\":\"maybe\"}")));
		Assert.Throws<KeyNotFoundException>(() => GetReplayParser.ParseResponse(Read("{\"url\":\"x\"}")));
		Assert.Throws<NullReferenceException>(() => SaveFriendsParser.ParseResponse(Read("{\"friends\":{}}")));
		Assert.Throws<KeyNotFoundException>(() => GetLevelsetStandingsParser.ParseResponse((List<object>)MiniJSON.Json.Deserialize("[{\"level_id\":1}]")));
		Assert.Throws<FormatException>(() => GetLevelsetStandingsParser.ParseResponse((List<object>)MiniJSON.Json.Deserialize("[{\"level_id\":1,\"standings\":[{\"rank\":\"first\"}]}]")));
	}

	static Dictionary<string, object> Read(string aJson)
	{
		return (Dictionary<string, object>)MiniJSON.Json.Deserialize(aJson);
	}
}
