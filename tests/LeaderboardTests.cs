/*
 * Checks the leaderboard views against record scores put into PlayerData. It covers the
 * three-place podium, the world top list and its XP rules, the ranking sidebar's rows and medal
 * boxes, a single rank row, and the score sidebar with its paging and its handling of repeated
 * requests. Score makes a record from a user, a level index, a score and a star count.
 * SetTiedScores gives two users an equal 39 XP so that tie handling can be checked. Views are
 * built from bare GameObjects holding just the fields they read, prefabs are registered under
 * their names in Engine.Resources, and Engine.Step lets the views' updates run.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LeaderboardTests : GameTest
{
	static UILabel Label(GameObject aParent, string aName)
	{
		return Child(aParent, aName).AddComponent<UILabel>();
	}

	/// <summary>
	/// Three star flags, the first aCount of them true: Stars(2) is {true, true, false}, and any
	/// count above 3 gives three true flags.
	/// </summary>
	static List<bool> Stars(int aCount)
	{
		return new List<bool> { aCount > 0, aCount > 1, aCount > 2 };
	}

	/// <summary>
	/// A record for the level at aLevelIndex. The 10 and 30f are the same in every score these
	/// tests make, so records differ only in user, level, score and stars.
	/// </summary>
	static RecordScore Score(UserInfo aUser, int aLevelIndex, int aScore, int aStars)
	{
		return new RecordScore(aUser, LevelData.Instance.GetLevelByIndex(aLevelIndex).ID, 10, 30f, aScore, Stars(aStars));
	}

	// Level 1's diamond score is 4100, level 2's 4200. Dora: a diamond and first place on level 1
	// (20 + 10), last place with no star on level 2 (0 + 9); Emil: three stars and second place on
	// level 1 (15 + 9), a star and first place on level 2 (5 + 10). Both have 39 XP.
	static void SetTiedScores(UserInfo aDora, UserInfo aEmil)
	{
		PlayerData.Instance.SetRecordScore(Score(aDora, 1, 4100, 3));
		PlayerData.Instance.SetRecordScore(Score(aEmil, 1, 4000, 3));
		PlayerData.Instance.SetRecordScore(Score(aEmil, 2, 100, 1));
		PlayerData.Instance.SetRecordScore(Score(aDora, 2, 50, 0));
	}

	[Fact]
	public void RankingTop3ShowsTheFirstWorldsBestThreeByXpWhenScoresArriveAndHidesWhenFewerRemain()
	{
		// The podium gets a 0.5 s drop clip and three positions. Each position has Name and Score
		// labels, a medal renderer and a disabled WobbleByTime.
		GameObject podium = new GameObject("Top3");
		Animation animation = podium.AddComponent<Animation>();
		animation.clip = new AnimationClip { name = "drop", length = 0.5f };
		RankingTop3 top3 = podium.AddComponent<RankingTop3>();
		GameObject[] positions = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			positions[i] = Child(podium, "Pos" + (i + 1));
			Label(positions[i], "Name");
			Label(positions[i], "Score");
			Child(positions[i], "leaderbirdmedal_generic_pf").AddComponent<MeshRenderer>();
			positions[i].AddComponent<WobbleByTime>().enabled = false;
		}
		top3.pos1 = positions[0];
		top3.pos2 = positions[1];
		top3.pos3 = positions[2];
		top3.goldTexture = new Texture2D(2, 2);
		top3.silverTexture = new Texture2D(2, 2);
		top3.bronzeTexture = new Texture2D(2, 2);
		Engine.Step();
		// With no scores yet, the podium hides itself on its first step.
		Assert.False(podium.activeSelf);

		// Bob's display name is stored with quotes around it, and the podium is expected to show
		// it as plain Bob.
		UserInfo alice = new UserInfo("alice", "Alice"), bob = new UserInfo("bob", "\"Bob\""), cleo = new UserInfo("cleo", "Cleo");
		PlayerData.Instance.SetRecordScore(Score(alice, 1, 5000, 3));
		PlayerData.Instance.SetRecordScore(Score(bob, 1, 3000, 2));
		PlayerData.Instance.SetRecordScore(Score(cleo, 1, 1000, 1));
		PlayerData.Instance.SetRecordScore(Score(bob, 2, 4000, 3));
		PlayerData.Instance.SetRecordScore(Score(cleo, 2, 2000, 1));
		// A score in the second world doesn't count in the first.
		PlayerData.Instance.SetRecordScore(Score(new UserInfo("dan", "Dan"), 21, 9999, 3));

		// Setting scores shows the podium with no step needed. Bob's 44 fits the rules given above
		// SetTiedScores: 2 stars (10) plus second place (9) on level 1, then 3 stars (15) plus
		// first place (10) on level 2. He ranks above Alice, whose diamond (20) and first place
		// (10) on level 1 make 30.
		Assert.True(podium.activeSelf);
		string[] names = new string[3], xp = new string[3];
		for (int i = 0; i < 3; i++)
		{
			names[i] = positions[i].transform.Find("Name").GetComponent<UILabel>().text;
			xp[i] = positions[i].transform.Find("Score").GetComponent<UILabel>().text;
		}
		Assert.Equal(new[] { "Bob", "Alice", "Cleo" }, names);
		Assert.Equal(new[] { "44", "30", "27" }, xp);
		// Gold goes to first place and bronze to third.
		Assert.Same(top3.goldTexture, positions[0].transform.Find("leaderbirdmedal_generic_pf").GetComponent<Renderer>().material.mainTexture);
		Assert.Same(top3.bronzeTexture, positions[2].transform.Find("leaderbirdmedal_generic_pf").GetComponent<Renderer>().material.mainTexture);
		// The drop animation plays when the podium appears, and 40 steps later the positions'
		// wobble is switched on.
		Assert.True(animation.isPlaying);
		Engine.Step(40);
		Assert.True(positions[1].GetComponent<WobbleByTime>().enabled);

		// HideSelf deactivates the podium and switches the wobble off again.
		top3.HideSelf();
		Engine.Step(40);
		Assert.False(podium.activeSelf);
		Assert.False(positions[1].GetComponent<WobbleByTime>().enabled);

		// The server's answer has no scores on the levels they played: the podium stays hidden.
		Parse.ParseCloud.RegisterFunction("getlevelscores", r => MiniJSON.Json.Deserialize("{\"levels\":[{\"level_id\":"
			+ LevelData.Instance.GetLevelByIndex(1).ID + "},{\"level_id\":" + LevelData.Instance.GetLevelByIndex(2).ID + "}]}"));
		// GetLevelScores calls the function registered on ParseCloud above, so the reply arrives
		// within the test.
		UnityLayer.GetLevelScores();
		Engine.Step();
		Assert.False(podium.activeSelf);
	}

	[Fact]
	public void WorldTopListBreaksAnXpTieByDiamondScoresAndAddsTheUnrankedOwnPlayerLast()
	{
		UserInfo dora = new UserInfo("dora", "Dora"), emil = new UserInfo("emil", "Emil");
		SetTiedScores(dora, emil);

		// Dora and Emil both have 39 XP. Dora comes first because she has one diamond score and
		// Emil has none.
		List<MedalTableUser> list = MedalTable.getWorldTopList(WorldData.Instance.GetWorld(1));
		Assert.Equal(3, list.Count);
		Assert.Same(dora, list[0].User);
		Assert.Equal(39, list[0].XP);
		Assert.Same(emil, list[1].User);
		Assert.Equal(39, list[1].XP);
		Assert.Equal(1, list[0].getDiamondScoreCount());
		Assert.Equal(1, list[0].GetPositionCount(1));
		Assert.Equal(1, list[0].GetPositionCount(2));
		// The own player has no scores but is still appended as the last entry, with 0 XP and no
		// positions.
		Assert.Same(PlayerData.OwnUser, list[2].User);
		Assert.Equal(0, list[2].XP);
		Assert.Equal(0, list[2].GetPositionCount(1));
		// Inputs outside the rules: four stars give -1 XP, and position 10 gives 0.
		Assert.Equal(-1, MedalTable.getXpPointsFromStarCount(4, false));
		Assert.Equal(0, MedalTable.getXpPointsFromPosition(10));
	}

	static GameObject BoxPrefab(string aPath)
	{
		// A box prefab registered in Engine.Resources under aPath, with every RankListBoxRefs
		// field set. Rows of any rank can then fill it, whichever of the four box kinds they pick.
		GameObject box = new GameObject(aPath);
		Engine.Resources[aPath] = box;
		RankListBoxRefs refs = box.AddComponent<RankListBoxRefs>();
		refs.picture = Child(box, "Picture").AddComponent<UITexture>();
		refs.rankWidget = Child(box, "Rank").AddComponent<UIWidget>();
		refs.rankLabel = Label(box, "RankLabel");
		refs.nameLabel = Label(box, "Name");
		refs.scoreLabel = Label(box, "Score");
		refs.levelLabel = Label(box, "Level");
		refs.medalGoldLabel = Label(box, "Gold");
		refs.medalSilverLabel = Label(box, "Silver");
		refs.medalBronzeLabel = Label(box, "Bronze");
		refs.fbIcon = Child(box, "FB");
		refs.gcIcon = Child(box, "GC");
		return box;
	}

	[Fact]
	public void RankingSidebarRowsShareTheRankOfEqualXpAndFillTheMedalBoxes()
	{
		GameObject row = new GameObject("RankRow");
		Engine.Resources["RankRow"] = row;
		RankListBoxBaseScript rowScript = row.AddComponent<RankListBoxBaseScript>();
		rowScript.goldBoxPrefab = BoxPrefab("GoldBox");
		rowScript.silverBoxPrefab = BoxPrefab("SilverBox");
		rowScript.bronzeBoxPrefab = BoxPrefab("BronzeBox");
		rowScript.otherBoxPrefab = BoxPrefab("OtherBox");
		GameObject sidebarGO = new GameObject("RankingSidebar");
		UIRankingSidebar sidebar = sidebarGO.AddComponent<UIRankingSidebar>();
		sidebar.listContent = Child(sidebarGO, "List").transform;
		sidebar.rankListItemPrefab = row;
		UserInfo dora = new UserInfo("dora", "Dorothea Longname");
		// Emil is read from JSON with a Facebook external user, so his row should show the
		// Facebook icon. Dora's long name tests the cut.
		UserInfo emil = new UserInfo(new TJSON("{\"objectId\":\"emil\",\"name\":\"Emil\",\"externalUsers\":{\"Facebook\":\"fb-emil\"}}"));
		SetTiedScores(dora, emil);

		// SetStandings builds the rows, and two steps are enough for all three rows to exist.
		sidebar.SetStandings(WorldData.Instance.GetWorld(1), false);
		Engine.Step(2);

		Assert.Equal(3, sidebar.listContent.childCount);
		RankListBoxRefs[] rows = new RankListBoxRefs[3];
		for (int i = 0; i < 3; i++)
		{
			rows[i] = sidebar.listContent.GetChild(i).GetComponentInChildren<RankListBoxRefs>();
		}
		// Equal XP gives equal rank, so Dora and Emil both get gold boxes. The rank label shows 1
		// only on the first of them and is empty on the second. The own player, third, gets bronze
		// and rank 3.
		Assert.StartsWith("GoldBox", rows[0].name);
		Assert.StartsWith("GoldBox", rows[1].name);
		Assert.StartsWith("BronzeBox", rows[2].name);
		Assert.Equal(new[] { "1", "", "3" }, new[] { rows[0].rankLabel.text, rows[1].rankLabel.text, rows[2].rankLabel.text });
		// Names longer than 11 characters are cut to 11 and followed by two dots: "Dorothea
		// Longname" becomes "Dorothea Lo..".
		Assert.Equal("Dorothea Lo..", rows[0].nameLabel.text);
		Assert.Equal("39", rows[0].scoreLabel.text);
		Assert.Equal("Level 1", rows[0].levelLabel.text);
		// Dora's medals: one first place (level 1), one second (level 2) and no third, shown as
		// "-".
		Assert.Equal(new[] { "1", "1", "-" }, new[] { rows[0].medalGoldLabel.text, rows[0].medalSilverLabel.text, rows[0].medalBronzeLabel.text });
		Assert.False(rows[0].fbIcon.activeSelf);
		Assert.True(rows[1].fbIcon.activeSelf);
		// Dora's row has a picture texture even though she has no external account.
		Assert.NotNull(rows[0].picture.mainTexture);

		// New scores rebuild the list: Emil's diamond on level 2 puts him first alone.
		PlayerData.Instance.SetRecordScore(Score(emil, 2, 4200, 3));
		Engine.Step();
		Assert.Equal(3, sidebar.listContent.childCount);
		Assert.Equal("Emil", sidebar.listContent.GetChild(0).GetComponentInChildren<RankListBoxRefs>().nameLabel.text);
		// Emil now has 24 + 30 = 54 XP against Dora's 39, so he is alone in first and Dora drops
		// to a silver box.
		Assert.StartsWith("SilverBox", sidebar.listContent.GetChild(1).GetComponentInChildren<RankListBoxRefs>().name);
	}

	[Fact]
	public void RankListItemRedrawsTrophyAndIconsOnlyWhenTheRankChanges()
	{
		GameObject rowGO = new GameObject("Row");
		RankListItemScript item = rowGO.AddComponent<RankListItemScript>();
		item.backgroundSprite = Child(rowGO, "Bg").AddComponent<UISprite>();
		item.nameLabel = Label(rowGO, "Name");
		item.nameLabel.gameObject.AddComponent<WobbleComponent>().animation = ScriptableObject.CreateInstance<WobbleAnimation>();
		item.pointsLabel = Label(rowGO, "Points");
		item.picture = Child(rowGO, "Picture").AddComponent<UITexture>();
		item.trophyGold = Child(rowGO, "Gold").AddComponent<UISprite>();
		item.trophySilver = Child(rowGO, "Silver").AddComponent<UISprite>();
		item.trophyBronze = Child(rowGO, "Bronze").AddComponent<UISprite>();
		item.trophyOther = Child(rowGO, "Other").AddComponent<UISprite>();
		item.trophyOtherLabel = Label(rowGO, "OtherLabel");
		item.countGold = Label(rowGO, "CountGold");
		item.countSilver = Label(rowGO, "CountSilver");
		item.countBronze = Label(rowGO, "CountBronze");
		item.fbIcon = Child(rowGO, "FB");
		item.gcIcon = Child(rowGO, "GC");
		UserInfo emil = new UserInfo(new TJSON("{\"objectId\":\"emil\",\"name\":\"Emil\",\"externalUsers\":{\"Facebook\":\"fb-emil\"}}"));
		SetTiedScores(new UserInfo("dora", "Dora"), emil);
		List<MedalTableUser> list = MedalTable.getWorldTopList(WorldData.Instance.GetWorld(1));

		// list[2] is the own player. At rank 1 with the third argument true, the row gets the "me"
		// background, a green name, the gold trophy and no Facebook icon.
		item.init(list[2], 1, true, false);
		Assert.Equal("scorelist_userinfo_rank_me_bg_texture.psd", item.backgroundSprite.spriteName);
		Assert.Equal((Color)new Color32(90, 155, 0, 255), item.nameLabel.color);
		Assert.True(item.trophyGold.gameObject.activeSelf);
		Assert.False(item.fbIcon.activeSelf);

		// Same rank, another user: the trophy and icons stay as they were.
		item.init(list[1], 1, false, false);
		// The name and the background still follow the new user.
		Assert.Equal("Emil", item.nameLabel.text);
		Assert.Equal("scorelist_userinfo_rank_bg_texture.psd", item.backgroundSprite.spriteName);
		Assert.False(item.fbIcon.activeSelf);

		// Rank 5 is past the three trophies. The other trophy shows the number, and only now does
		// Emil's Facebook icon appear.
		item.init(list[1], 5, false, false);
		Assert.True(item.fbIcon.activeSelf);
		Assert.False(item.trophyGold.gameObject.activeSelf);
		Assert.True(item.trophyOther.gameObject.activeSelf);
		Assert.Equal("5", item.trophyOtherLabel.text);
		// Emil's medals from SetTiedScores: first on level 2, second on level 1, no third.
		Assert.Equal(new[] { "1", "1", "-" }, new[] { item.countGold.text, item.countSilver.text, item.countBronze.text });
	}

	static UIScoreSidebar MakeScoreSidebar(bool aLevelCleared)
	{
		// A score sidebar with its row prefab, social item and invite item, paging five items at a
		// time. aLevelCleared chooses whether it runs as on the level-cleared screen.
		GameObject rowPrefab = new GameObject("ScoreRow");
		Engine.Resources["ScoreRow"] = rowPrefab;
		PlayerScoreListItem row = rowPrefab.AddComponent<PlayerScoreListItem>();
		row.positionLabel = Label(rowPrefab, "Position");
		row.nameLabel = Label(rowPrefab, "Name");
		row.scoreLabel = Label(rowPrefab, "Score");
		row.previousBestNote = Child(rowPrefab, "PreviousBest");
		row.personalBestNote = Child(rowPrefab, "PersonalBest");
		GameObject social = new GameObject("SocialItem");
		Engine.Resources["SocialItem"] = social;

		GameObject go = new GameObject("ScoreSidebar");
		UIScoreSidebar sidebar = go.AddComponent<UIScoreSidebar>();
		sidebar.scrollableList = Child(go, "Scroll").AddComponent<UIScrollView>();
		sidebar.listContent = Child(sidebar.scrollableList.gameObject, "List").transform;
		sidebar.generatingInfo = Child(go, "Generating");
		sidebar.scoreListPlayerPrefab = rowPrefab;
		sidebar.scoreListSocialMediaPrefab = social;
		sidebar.scoreListInviteFriendsFB = new GameObject("InviteItem");
		sidebar.itemCountPerPage = 5;
		sidebar.runningInLevelCleared = aLevelCleared;
		return sidebar;
	}

	static PlayerScoreListItem Row(UIScoreSidebar aSidebar, int aIndex)
	{
		return aSidebar.listContent.GetChild(aIndex).GetComponent<PlayerScoreListItem>();
	}

	[Fact]
	public void LevelClearedScoreListRanksThePlayersNewScoreAndMarksTheOldOneUnranked()
	{
		UIScoreSidebar sidebar = MakeScoreSidebar(true);
		Engine.Step();
		UserInfo own = PlayerData.OwnUser;
		Level level = LevelData.Instance.GetLevelByIndex(1);
		// ownNew is both in the list and passed as the new score. The older own 4000 stays in the
		// list beside it.
		RecordScore ownNew = Score(own, 1, 4500, 3);
		List<RecordScore> scores = new List<RecordScore> {
			Score(new UserInfo("alice", "Alice"), 1, 5000, 3), ownNew, Score(own, 1, 4000, 2),
			Score(new UserInfo("bob", "Bob"), 1, 3000, 2), Score(new UserInfo("cleo", "Cleo"), 1, 1000, 1)
		};

		sidebar.setScoreList(level, scores, ownNew);
		Engine.Step(30);

		// Five score rows plus one social item.
		Assert.Equal(6, sidebar.listContent.childCount);
		string[] positions = new string[5];
		for (int i = 0; i < 5; i++)
		{
			positions[i] = Row(sidebar, i).positionLabel.text;
		}
		// The old own score shows an empty position and takes no rank, so Bob is 3 and Cleo 4.
		Assert.Equal(new[] { "1", "2", "", "3", "4" }, positions);
		// The row with the new own score gets a light green name, and only the old one carries the
		// previous-best note.
		Assert.Equal((Color)new Color32(180, 255, 120, 255), Row(sidebar, 1).nameLabel.color);
		Assert.True(Row(sidebar, 2).previousBestNote.activeSelf);
		Assert.False(Row(sidebar, 1).previousBestNote.activeSelf);
		// 220 a row, with 30 more before the fourth ranked one; the connect item comes 50 below.
		Assert.Equal(-770f, Row(sidebar, 3).transform.localPosition.y);
		Assert.Equal(-1020f, Row(sidebar, 4).transform.localPosition.y);
		Assert.StartsWith("SocialItem", sidebar.listContent.GetChild(5).name);
		Assert.Equal(-1330f, sidebar.listContent.GetChild(5).localPosition.y);
	}

	[Fact]
	public void ScoreListKeepsOnlyTheLatestRequestAndSkipsTheSameLevelUntilForced()
	{
		UIScoreSidebar sidebar = MakeScoreSidebar(false);
		Engine.Step();
		Level first = LevelData.Instance.GetLevelByIndex(1), second = LevelData.Instance.GetLevelByIndex(2);
		List<RecordScore> firstScores = new List<RecordScore> { Score(new UserInfo("alice", "Alice"), 1, 5000, 3) };
		List<RecordScore> secondScores = new List<RecordScore> { Score(new UserInfo("bob", "Bob"), 2, 3000, 2), Score(new UserInfo("cleo", "Cleo"), 2, 1000, 1) };

		// Two requests before any step: only the second one, level 2, is built, giving Bob's and
		// Cleo's rows plus the social item.
		sidebar.setScoreList(first, firstScores, null);
		sidebar.setScoreList(second, secondScores, null);
		Engine.Step(30);
		Assert.Equal(3, sidebar.listContent.childCount);
		Assert.Equal("Bob", Row(sidebar, 0).nameLabel.text);

		// The same level again is skipped even though the scores differ, so Bob stays first.
		sidebar.setScoreList(second, firstScores, null);
		Engine.Step(30);
		Assert.Equal("Bob", Row(sidebar, 0).nameLabel.text);

		// After forceSettingScoreListOnNextUpdate the same-level call rebuilds the list: Alice's
		// one row plus the social item.
		sidebar.forceSettingScoreListOnNextUpdate();
		sidebar.setScoreList(second, firstScores, null);
		Engine.Step(30);
		Assert.Equal(2, sidebar.listContent.childCount);
		Assert.Equal("Alice", Row(sidebar, 0).nameLabel.text);
	}
}
