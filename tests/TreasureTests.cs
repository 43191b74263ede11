/*
 * Tests treasure granting, its cache and the treasure screens against a stubbed engine, building
 * each screen from bare GameObjects. The constructor logs every grant event into one shared list
 * and registers ten treasure models. Static builders assemble the treasure dialog, its two maps,
 * goal chests, path nodes and reward prefabs, and register the prefabs in Engine.Resources. Each
 * test seeds products or level records through PlayerData and Play, drives the UI with
 * SendMessage("OnClick") and Engine.Step, then checks labels, active flags, material names, saved
 * products and the grant log. One test serves treasure definitions from registered cloud functions
 * and drops the manager's singleton to show they come back from a cache.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// TreasureManager's grants and cache, and the treasure screens.
public class TreasureTests : GameTest
{
	/// <summary>
	/// One entry per grant event, in the order raised: "T" for a treasure or "F" for a fragment,
	/// then the success flag and the ID, such as "F True egypt_t1_1". Tests compare the whole list,
	/// so both the order and the count of events matter.
	/// </summary>
	readonly List<string> grants = new List<string>();

	/// <summary>
	/// Runs before every test: it subscribes the grant log to both grant events and registers a
	/// model for each of ten treasures under "Treasures/&lt;id&gt;".
	/// </summary>
	public TreasureTests()
	{
		// The worlds, stages and goals come from the level table that ships with the game (Resources/levels).
		TreasureManager.TreasureGrantProcessed += delegate(bool ok, Treasure t, string m, Exception e) { grants.Add("T " + ok + " " + t.treasureID); };
		// Each handler reads only the success flag and the ID; the message and exception arguments
		// are ignored.
		TreasureManager.FragmentGrantProcessed += delegate(bool ok, Fragment f, string m, Exception e) { grants.Add("F " + ok + " " + f.fragmentID); };
		// Five treasures for each of the two worlds, matching the IDs the tests grant and look up.
		foreach (string id in new[] { "egypt_t1", "egypt_t2", "egypt_t3", "egypt_t4", "egypt_t5", "ireland_t1", "ireland_t2", "ireland_t3", "ireland_t4", "ireland_t5" })
		{
			GameObject model = new GameObject(id);
			Engine.Resources["Treasures/" + id] = model;
			TreasurePrefabController controller = model.AddComponent<TreasurePrefabController>();
			// Each material gets a distinct name so assertions can read which material a part was
			// given: "owned" for a collected piece, "hidden" for one not yet collected.
			controller.material = new Material { name = "owned" };
			controller.blackMaterial = new Material { name = "black" };
			controller.hiddenMaterial = new Material { name = "hidden" };
			controller.children = new List<MeshRenderer>();
			// Four parts, Part0 to Part3, each with a MeshRenderer; the scaling test gives Part0 a
			// mesh.
			for (int i = 0; i < 4; i++) controller.children.Add(Child(model, "Part" + i).AddComponent<MeshRenderer>());
		}
	}

	// The handshake's flag is no event or singleton, so the next test's run would start signed in.
	public override void Dispose()
	{
		// Reflection is needed because the field is static and non-public; it is reset before the
		// base class tears down.
		typeof(UnityLayer).GetField("_isAuthenticated", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		base.Dispose();
	}

	// A prefab asset: its scripts run only in the copies that Instantiate makes.
	static GameObject Prefab(string aName)
	{
		// The object is both registered under "j14a/" plus its name and returned, so callers can
		// add components and children to the registered prefab.
		GameObject go = new GameObject(aName);
		Engine.Resources["j14a/" + aName] = go;
		return go;
	}

	/// <summary>
	/// Walks a slash-separated path below aParent, reusing a child with that name or creating one,
	/// and adds a UILabel to the last object. Reuse lets "Tier1/Label" land under a Tier1 header
	/// built earlier, rather than under a second Tier1.
	/// </summary>
	static UILabel Label(GameObject aParent, string aPath)
	{
		GameObject go = aParent;
		foreach (string name in aPath.Split('/'))
		{
			Transform found = go.transform.Find(name);
			go = found != null ? found.gameObject : Child(go, name);
		}
		return go.AddComponent<UILabel>();
	}

	// The three-star and diamond levels of the first stage (Egypt 1: levels 1 to 5).
	static void Play(int aStarsEach, int aScore)
	{
		// Level indexes 1 to 5; every level gets the same stars and score.
		for (int i = 1; i <= 5; i++)
		{
			// aStarsEach of 1 gives {true, false, false}, so five levels hold 5 stars; 3 gives all
			// true, 15 stars.
			List<bool> stars = new List<bool> { aStarsEach > 0, aStarsEach > 1, aStarsEach > 2 };
			// Each call records a new result for the level, so a later Play with a higher score
			// updates the same five levels.
			PlayerData.Instance.SetRecordScore(new RecordScore(PlayerData.OwnUser, LevelData.Instance.GetLevelByIndex(i).ID, 1, 20f, aScore, stars, new List<string>()));
		}
	}

	/// <summary>
	/// Builds a goal chest in three states (closed, open, collected) plus the missing-stars and
	/// already-collected panels. Each state holds an inactive "Diamond" at the path the dialog
	/// looks up: "Chest/Lid animation/Diamond" in closed and collected, "Chest animation/Lid/Lid
	/// Animation/Diamond" in open.
	/// </summary>
	static TreasureDialogGoal GoalChest(GameObject aParent, string aName)
	{
		GameObject go = Child(aParent, aName);
		TreasureDialogGoal goal = go.AddComponent<TreasureDialogGoal>();
		goal.closedChest = Child(go, "Closed");
		Child(goal.closedChest, "Chest").AddComponent<Animation>();
		Child(goal.closedChest.transform.Find("Chest").gameObject, "Lid animation");
		Child(goal.closedChest.transform.Find("Chest/Lid animation").gameObject, "Diamond").SetActive(false);
		goal.openChest = Child(go, "Open");
		Child(Child(Child(Child(goal.openChest, "Chest animation"), "Lid"), "Lid Animation"), "Diamond").SetActive(false);
		goal.collectedChest = Child(go, "Collected");
		Child(goal.collectedChest, "Chest").AddComponent<Animation>();
		Child(Child(goal.collectedChest.transform.Find("Chest").gameObject, "Lid animation"), "Diamond").SetActive(false);
		goal.MissingStars = Child(go, "Missing");
		goal.MissingStarsLabel = Label(goal.MissingStars, "Label");
		goal.AlreadyCollected = Child(go, "Already");
		goal.AlreadyCollectedTreasureLabel = Label(goal.AlreadyCollected, "Label");
		return goal;
	}

	/// <summary>
	/// Creates aCount nodes named Node0, Node1 and so on, each with six marker objects (dots,
	/// holders, filled star and diamond) that the maps switch on or off per level.
	/// </summary>
	static List<TreasureDialogPathNode> Path(GameObject aParent, int aCount)
	{
		List<TreasureDialogPathNode> path = new List<TreasureDialogPathNode>();
		for (int i = 0; i < aCount; i++)
		{
			GameObject go = Child(aParent, "Node" + i);
			TreasureDialogPathNode node = go.AddComponent<TreasureDialogPathNode>();
			node.starDot = Child(go, "StarDot");
			node.diamondDot = Child(go, "DiamondDot");
			node.holderStar = Child(go, "HolderStar");
			node.filledStar = Child(go, "FilledStar");
			node.holderDiamond = Child(go, "HolderDiamond");
			node.filledDiamond = Child(go, "FilledDiamond");
			path.Add(node);
		}
		return path;
	}

	// The level map's treasure dialog as its scene holds it, hidden until a chest is clicked.
	static TreasureDialog BuildDialog()
	{
		// The dialog starts inactive, so its components do not start until a test activates it.
		GameObject go = new GameObject("TreasureDialog");
		go.SetActive(false);
		TreasureDialog dialog = go.AddComponent<TreasureDialog>();
		// A short animation time lets a few Engine.Step calls finish the dialog's moves.
		dialog.dialogAnimateTime = 0.1f;
		dialog.upPosition = new Vector3(0, 50, 0);
		dialog.Background = Child(go, "Background");
		dialog.treasureMap = Child(go, "Map");
		dialog.rewardRevealUIParent = Child(go, "RevealParent");

		GameObject three = Child(dialog.treasureMap, "Map3Goals");
		TreasureDialogMap3Goals map3 = three.AddComponent<TreasureDialogMap3Goals>();
		map3.stageTitle = Label(three, "Title");
		map3.levelsInfo = Label(three, "Levels");
		map3.starCount = Label(three, "Stars");
		map3.diamondCount = Label(three, "Diamonds");
		map3.closeButton = Child(three, "Close").AddComponent<UIWobbleButton>();
		// The three-goal map takes a 19-node path.
		map3.path = Path(three, 19);
		map3.goal1 = GoalChest(three, "Goal1");
		map3.goal2 = GoalChest(three, "Goal2");
		map3.goal3 = GoalChest(three, "Goal3");
		map3.firstTimeTip = Child(three, "FirstTimeTip");
		dialog.mapWith3Goals = map3;

		GameObject diamonds = Child(dialog.treasureMap, "MapDiamond");
		TreasureDialogMapDiamondGoal mapD = diamonds.AddComponent<TreasureDialogMapDiamondGoal>();
		mapD.stageTitle = Label(diamonds, "Title");
		mapD.levelsInfo = Label(diamonds, "Levels");
		mapD.starCount = Label(diamonds, "Stars");
		mapD.diamondCount = Label(diamonds, "Diamonds");
		mapD.closeButton = Child(diamonds, "Close").AddComponent<UIWobbleButton>();
		mapD.path3Parent = Child(diamonds, "Path3");
		// The diamond map holds five alternative paths of 3, 6, 9, 12 and 15 nodes; the diamond
		// test checks that the 15-node one is shown for the five-level first stage.
		mapD.path3 = Path(mapD.path3Parent, 3);
		mapD.path6Parent = Child(diamonds, "Path6");
		mapD.path6 = Path(mapD.path6Parent, 6);
		mapD.path9Parent = Child(diamonds, "Path9");
		mapD.path9 = Path(mapD.path9Parent, 9);
		mapD.path12Parent = Child(diamonds, "Path12");
		mapD.path12 = Path(mapD.path12Parent, 12);
		mapD.path15Parent = Child(diamonds, "Path15");
		mapD.path15 = Path(mapD.path15Parent, 15);
		mapD.goalChest = GoalChest(diamonds, "GoalChest");
		dialog.mapWithDiamonds = mapD;

		// Both prefabs go through Prefab, so the dialog works with copies made by Instantiate and
		// finds them by type below itself afterwards.
		dialog.rewardChestPrefab = BuildChestPrefab();
		dialog.rewardRevealUIContentsPrefab = BuildRevealPrefab();
		return dialog;
	}

	/// <summary>
	/// The reward chest the dialog opens after a goal is claimed; its distinctly named star and
	/// diamond materials show which kind of goal was claimed.
	/// </summary>
	static GameObject BuildChestPrefab()
	{
		GameObject go = Prefab("RewardChest");
		TreasureRevealChest chest = go.AddComponent<TreasureRevealChest>();
		chest.treasureContainer = Child(go, "Container");
		chest.ChestPopupAnimation = Child(go, "Popup").AddComponent<Animation>();
		chest.ChestLidAnimation = Child(go, "Lid").AddComponent<Animation>();
		chest.LightbeamAnimation = Child(go, "Beam").AddComponent<Animation>();
		chest.TreasureAnimation = Child(go, "Treasure").AddComponent<Animation>();
		chest.GoldenGlow = Child(go, "Glow").AddComponent<ParticleSystem>();
		chest.Starburst = Child(go, "Starburst").AddComponent<ParticleSystem>();
		chest.LightbeamSparkles = Child(go, "Sparkles").AddComponent<ParticleSystem>();
		chest.chestMeshes = Child(go, "Meshes").AddComponent<MeshRenderer>();
		chest.starMesh = new Material { name = "star" };
		chest.diamondMesh = new Material { name = "diamond" };
		chest.TreasureTitle = Label(go, "TreasureTitle/Label");
		chest.FragmentTitle = Label(go, "FragmentTitle/Label");
		chest.TreasureName = Label(go, "Name");
		chest.TreasureDescription = Label(go, "Description");
		chest.TreasurePieceNumber = Label(go, "PieceNumber");
		// One chained assignment sets all four reveal delays to 0.1 seconds; with the 0.5-second
		// dispel delay the whole reveal ends within the 60 frames the first test steps.
		chest.ChestPopupAnimationDelay = chest.ChestLidAnimationDelay = chest.LightbeamSparklesDelay = chest.TreasureRevealDelay = 0.1f;
		chest.AllowDispelDelay = 0.5f;
		chest.TextFadeInTime = 0.1f;
		return go;
	}

	/// <summary>
	/// Four reward rows (piece, treasure, collection, world), each with an Animation object holding
	/// Reward and Title labels; Label reuses the Animation child just created.
	/// </summary>
	static GameObject BuildRevealPrefab()
	{
		GameObject go = Prefab("RewardReveal");
		RewardRevealUI reveal = go.AddComponent<RewardRevealUI>();
		GameObject[] rows = new GameObject[4];
		string[] names = { "Piece", "Treasure", "Collection", "World" };
		for (int i = 0; i < 4; i++)
		{
			rows[i] = Child(go, names[i]);
			Child(rows[i], "Animation").AddComponent<Animation>();
			Label(rows[i], "Animation/Reward");
			Label(rows[i], "Animation/Title");
		}
		reveal.pieceObject = rows[0];
		reveal.treasureObject = rows[1];
		reveal.collectionObject = rows[2];
		reveal.worldObject = rows[3];
		reveal.rewardContainer = Child(go, "Container");
		return go;
	}

	/// <summary>
	/// One star on each of five levels gives 5 stars, enough for the first goal but not the second.
	/// Claiming the first goal grants piece egypt_t1_1, saves it, pays 100 coins and reveals it as
	/// one piece of three.
	/// </summary>
	[Fact]
	public void AnOpenChestOnTheTreasureMapGrantsItsPieceAndRevealsIt()
	{
		Play(1, 100);
		TreasureDialog dialog = BuildDialog();
		int coins = 0;
		// Adds every coin change so the test can check the total paid by the grant.
		ProductManager.CoinAmountsChanged += delegate(int a) { coins += a; };

		// Show runs while the dialog is still inactive; activating it and stepping lets its
		// components start with that stage.
		dialog.Show(WorldData.Instance.GetStage(1));
		dialog.gameObject.SetActive(true);
		Engine.Step();
		TreasureDialogMap3Goals map = dialog.mapWith3Goals;
		Assert.Equal(new object[] { "Egypt 1", "LEVELS 1-5", "5" }, new object[] { map.stageTitle.text, map.levelsInfo.text, map.starCount.text });
		Assert.True(map.goal1.openChest.activeSelf);
		Assert.True(map.goal2.closedChest.activeSelf);
		Assert.True(map.firstTimeTip.activeSelf);
		// A closed chest answers a click by showing how many stars it needs.
		map.goal2.gameObject.SendMessage("OnClick");
		Assert.Equal("Collect 10 stars", map.goal2.MissingStarsLabel.text);

		map.goal1.gameObject.SendMessage("OnClick");
		// Sixty frames let the reveal chest's timed steps play out.
		Engine.Step(60);

		Assert.Equal(1, PlayerData.OwnUser.getProduct("egypt_t1_1"));
		Assert.Equal(new List<string> { "F True egypt_t1_1" }, grants);
		// The product list is saved to PlayerPrefs under "playerdata".
		Assert.Contains("egypt_t1_1", PlayerPrefs.GetString("playerdata"));
		Assert.Equal(100, coins);
		RewardRevealUI reveal = dialog.rewardRevealUIParent.GetComponentInChildren<RewardRevealUI>();
		Assert.Equal("100", reveal.pieceObject.transform.Find("Animation/Reward").GetComponent<UILabel>().text);
		// The treasure row stays hidden because only one of its three pieces is owned.
		Assert.False(reveal.treasureObject.activeSelf);
		TreasureRevealChest chest = dialog.GetComponentInChildren<TreasureRevealChest>();
		Assert.Equal("1 of 3 pieces of The Symbol of B'Caaaaw collected", chest.TreasurePieceNumber.text);
		// This goal was reached by stars, so the chest uses the star material.
		Assert.Equal("star", chest.chestMeshes.material.name);
		List<MeshRenderer> parts = chest.treasureContainer.GetComponentInChildren<TreasurePrefabController>().children;
		// Part0 stands for the owned first piece; the other two pieces are still hidden.
		Assert.Equal(new[] { "owned", "hidden", "hidden" }, new[] { parts[0].material.name, parts[1].material.name, parts[2].material.name });

		// Clicking the background dismisses the reveal and closes the dialog.
		dialog.Background.SendMessage("OnClick");
		Engine.Step();

		Assert.False(dialog.gameObject.activeSelf);
		// Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
		// see.
		Assert.True(chest == null);
	}

	/// <summary>
	/// With pieces 1 and 2 owned, granting piece 3 also completes egypt_t1, and the treasure event
	/// comes before the fragment's. The unknown ID raises no event. In the second grant the owned
	/// piece and treasure are refused, while egypt_t2 is granted whole without any of its pieces.
	/// </summary>
	[Fact]
	public void TheLastPieceCompletesItsTreasureAndRepeatsAreRefused()
	{
		PlayerData.OwnUser.setProduct("egypt_t1_1", 1);
		PlayerData.OwnUser.setProduct("egypt_t1_2", 1);

		TreasureManager.Instance.GrantGoal(new Goal(2, 15, 0, new List<string> { "egypt_t1_3", "unknown" }), "test");
		TreasureManager.Instance.GrantGoal(new Goal(2, 15, 0, new List<string> { "egypt_t1_3", "egypt_t1", "egypt_t2" }), "test");

		Assert.Equal(new List<string> { "T True egypt_t1", "F True egypt_t1_3", "F False egypt_t1_3", "T False egypt_t1", "T True egypt_t2" }, grants);
		Assert.True(PlayerData.OwnUser.HasProduct("egypt_t2"));
		Assert.False(PlayerData.OwnUser.HasProduct("unknown"));
		Assert.True(TreasureManager.Instance.HasEverCollectedTreasure);
	}

	[Fact]
	public void TheServersTreasuresAndFragmentsAreCachedForTheNextRun()
	{
		// Stands in for the server: each registered function returns parsed JSON to the manager's
		// cloud calls.
		Parse.ParseCloud.RegisterFunction("gameversion", r => MiniJSON.Json.Deserialize("{\"gameversion\":1}"));
		Parse.ParseCloud.RegisterFunction("gettreasures", r => MiniJSON.Json.Deserialize(
			"[{\"treasureID\":\"egypt_t1\",\"name\":\"Sun Disk\",\"description\":\"New\",\"fragments\":[\"egypt_t1_1\",\"egypt_t1_2\"],\"rewards\":[\"reward_treasure\"]}]"));
		Parse.ParseCloud.RegisterFunction("getfragments", r => MiniJSON.Json.Deserialize(
			"[{\"fragmentID\":\"egypt_t1_1\",\"name\":\"Left half\",\"description\":\"\",\"rewards\":[]}]"));
		// Reading Instance creates the layer, and two steps let its cloud calls complete.
		Assert.NotNull(UnityLayer.Instance);
		Engine.Step(2);

		PlayerData.OwnUser.setProduct("egypt_t1_1", 1);
		// The served egypt_t1 has only two fragments, so owning piece 1 and granting piece 2
		// completes it, while the local table counts three pieces.
		TreasureManager.Instance.GrantGoal(new Goal(0, 5, 0, new List<string> { "egypt_t1_2" }), "test");
		Assert.Equal("T True egypt_t1", grants[0]);
		Assert.Equal("Left half", TreasureManager.Instance.GetFragment("egypt_t1_1").name);

		// Dropping the singleton makes the next Instance a new manager, which has to read the
		// definitions back from the cache.
		typeof(TreasureManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

		Treasure cached = TreasureManager.Instance.GetTreasure("egypt_t1");
		Assert.Equal("Sun Disk", cached.name);
		Assert.Equal(new List<string> { "egypt_t1_1", "egypt_t1_2" }, cached.fragments);
		// egypt_t2 was not served, so its local definition stays in place alongside the cached
		// ones.
		Assert.Equal("The Statue of Horus", TreasureManager.Instance.GetTreasure("egypt_t2").name);
		Assert.Equal("Left half", TreasureManager.Instance.GetFragment("egypt_t1_1").name);
	}

	/// <summary>
	/// Owning all three egypt_t1 pieces switches the stage to the diamond map. A score of 500
	/// leaves the chest closed with its diamond shown; replaying at 10000 fills all 15 diamonds,
	/// opens the chest and claiming it grants egypt_t5_1.
	/// </summary>
	[Fact]
	public void OnceTheFirstThreeAreCollectedTheDiamondMapShowsTheLegendaryPiece()
	{
		foreach (string id in new[] { "egypt_t1_1", "egypt_t1_2", "egypt_t1_3" }) PlayerData.OwnUser.setProduct(id, 1);
		Play(3, 500);
		TreasureDialog dialog = BuildDialog();
		TreasureDialogMapDiamondGoal map = dialog.mapWithDiamonds;
		// Here the dialog is active before Show, unlike the first test, so Show updates the maps
		// immediately.
		dialog.gameObject.SetActive(true);
		Engine.Step();

		dialog.Show(WorldData.Instance.GetStage(1));
		Assert.True(map.gameObject.activeSelf);
		Assert.False(dialog.mapWith3Goals.gameObject.activeSelf);
		Assert.True(map.path15Parent.activeSelf);
		Assert.False(map.path3Parent.activeSelf);
		Assert.True(map.goalChest.closedChest.activeSelf);
		Assert.True(map.goalChest.closedChest.transform.Find("Chest/Lid animation/Diamond").gameObject.activeSelf);

		// The higher score replaces each level's record, and the second Show reads the new totals.
		Play(3, 10000);
		dialog.Show(WorldData.Instance.GetStage(1));
		Assert.Equal("15", map.diamondCount.text);
		Assert.True(map.path15[14].filledDiamond.activeSelf);
		Assert.True(map.goalChest.openChest.activeSelf);

		map.goalChest.gameObject.SendMessage("OnClick");
		Engine.Step();
		Assert.Equal(1, PlayerData.OwnUser.getProduct("egypt_t5_1"));
		// A diamond goal makes the reveal chest use the diamond material.
		Assert.Equal("diamond", dialog.GetComponentInChildren<TreasureRevealChest>().chestMeshes.material.name);
	}

	// The treasure view's row of one collection: tier headers, world icons, rewards and four slots.
	static TreasureCollection CollectionRow()
	{
		GameObject prefab = Prefab("CollectionRow");
		TreasureCollection row = prefab.AddComponent<TreasureCollection>();
		foreach (string header in new[] { "Tier1", "Tier2", "Tier3" })
		{
			// Each tier header gets a Checkbox with an inactive Done mark, then a Label that Label
			// places under the same header.
			Child(Child(prefab, header), "Checkbox");
			Child(prefab.transform.Find(header + "/Checkbox").gameObject, "Done").SetActive(false);
			Label(prefab, header + "/Label");
		}
		row.tier1Header = prefab.transform.Find("Tier1").gameObject;
		row.tier2Header = prefab.transform.Find("Tier2").gameObject;
		row.tier3Header = prefab.transform.Find("Tier3").gameObject;
		row.worldIcons = Child(prefab, "Icons");
		// Both world icons start inactive; the row enables those of its worlds.
		Child(row.worldIcons, "Egypt").SetActive(false);
		Child(row.worldIcons, "Ireland").SetActive(false);
		row.coinReward = Label(prefab, "Coins");
		row.notAwardedUI = Child(prefab, "NotAwarded");
		row.awardedUI = Child(prefab, "Awarded");
		UITexture[] slots = new UITexture[4];
		// Four slots, each a UITexture for the rendered model with a Name label below it.
		for (int i = 0; i < 4; i++)
		{
			slots[i] = Child(prefab, "Slot" + i).AddComponent<UITexture>();
			Label(slots[i].gameObject, "Name");
		}
		row.slot1 = slots[0]; row.slot2 = slots[1]; row.slot3 = slots[2]; row.slot4 = slots[3];
		return row;
	}

	/// <summary>
	/// One Egypt piece and all four Ireland treasures are owned, so the Egypt rows are unrewarded
	/// while the Ireland common collection is complete.
	/// </summary>
	[Fact]
	public void TheTreasureViewRendersEveryCollectionAndShowsATreasureWhenClicked()
	{
		PlayerData.OwnUser.setProduct("egypt_t2_1", 1);
		foreach (string id in new[] { "ireland_t1", "ireland_t2", "ireland_t3", "ireland_t4" }) PlayerData.OwnUser.setProduct(id, 1);
		GameObject go = new GameObject("TreasureView");
		TreasureView view = go.AddComponent<TreasureView>();
		view.renderTextureCamera = Child(go, "RenderCamera").AddComponent<Camera>();
		view.scrollContainer = Child(go, "Scroll").transform;
		view.CollectionCellHeight = 100;
		view.WorldCollectionCellHeight = 50;
		view.collectionPrefab = CollectionRow().gameObject;
		view.collectionRewardInfoPrefab = Prefab("WorldRow");
		TreasureCollectionRewardInfo info = view.collectionRewardInfoPrefab.AddComponent<TreasureCollectionRewardInfo>();
		info.title = Label(view.collectionRewardInfoPrefab, "Title");
		info.worldIcons = Child(view.collectionRewardInfoPrefab, "Icons");
		Child(info.worldIcons, "Egypt").SetActive(false);
		Child(info.worldIcons, "Ireland").SetActive(false);
		info.tier1Check = Child(view.collectionRewardInfoPrefab, "Check1");
		info.tier2Check = Child(view.collectionRewardInfoPrefab, "Check2");
		info.goldLabel = Label(view.collectionRewardInfoPrefab, "Gold");
		info.notAwardedUI = Child(view.collectionRewardInfoPrefab, "NotAwarded");
		info.awardedUI = Child(view.collectionRewardInfoPrefab, "Awarded");
		GameObject detail = Child(go, "Detail");
		detail.SetActive(false);
		view.detailedView = detail.AddComponent<TreasureUIInfo>();
		view.detailedView.name = Label(detail, "Name");
		view.detailedView.description = Label(detail, "Description");
		view.detailedView.container = Child(detail, "Container").transform;
		view.detailedView.background = Child(detail, "Background");

		// Twenty frames let the view build every row and render its models.
		Engine.Step(20);

		Transform scroll = view.scrollContainer;
		// Six rows: for each world an info row followed by two collection rows (Egypt at 0 to 2,
		// Ireland at 3 to 5).
		Assert.Equal(6, scroll.childCount);
		TreasureCollectionRewardInfo egypt = scroll.GetChild(0).GetComponent<TreasureCollectionRewardInfo>();
		Assert.Equal(new object[] { "Egypt", "2000", false }, new object[] { egypt.title.text, egypt.goldLabel.text, egypt.awardedUI.activeSelf });
		TreasureCollection egyptCommon = scroll.GetChild(1).GetComponent<TreasureCollection>();
		// Only the slot of a treasure with an owned piece shows its name; the others stay blank.
		Assert.Equal(new[] { "", "The Statue of Horus", "", "" }, Array.ConvertAll(new[] { egyptCommon.slot1, egyptCommon.slot2, egyptCommon.slot3, egyptCommon.slot4 }, s => s.GetComponentInChildren<UILabel>().text));
		Assert.NotNull(egyptCommon.slot1.mainTexture);
		Assert.Equal("1000", egyptCommon.coinReward.text);
		Assert.Equal("Legendary", scroll.GetChild(2).GetComponent<TreasureCollection>().tier3Header.transform.Find("Label").GetComponent<UILabel>().text);
		TreasureCollection irelandCommon = scroll.GetChild(4).GetComponent<TreasureCollection>();
		Assert.True(irelandCommon.awardedUI.activeSelf);
		Assert.True(irelandCommon.tier1Header.transform.Find("Checkbox/Done").gameObject.activeSelf);
		Assert.True(scroll.GetChild(3).GetComponent<TreasureCollectionRewardInfo>().tier1Check.activeSelf);

		// A click on a slot opens the detail view with that treasure's name and one model copy in
		// its container.
		egyptCommon.slot2.gameObject.SendMessage("OnClick");
		Assert.True(detail.activeSelf);
		Assert.Equal("The Statue of Horus", view.detailedView.name.text);
		Assert.Equal(1, view.detailedView.container.childCount);
		view.detailedView.background.SendMessage("OnClick");
		Assert.False(detail.activeSelf);
		egyptCommon.slot3.gameObject.SendMessage("OnClick");
		// A treasure with no owned piece is named "Hidden treasure" in the detail view.
		Assert.Equal("Hidden treasure", view.detailedView.name.text);
	}

	[Fact]
	public void ARenderedTreasureIsScaledToFillTheRenderCameraView()
	{
		// A root-level camera; the square 256x256 target gives aspect 1, so the view is as wide as
		// it is tall.
		Camera camera = Child(null, "RenderCamera").AddComponent<Camera>();
		camera.targetTexture = new RenderTexture(256, 256, 24);
		camera.transform.position = new Vector3(0, 0, -10);
		Mesh unitSquare = new Mesh();
		// The two opposite corners give the mesh 1x1 bounds in the model's XY plane, facing the
		// camera 10 units away.
		unitSquare.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
		((GameObject)Engine.Resources["Treasures/egypt_t1"]).transform.Find("Part0").gameObject.AddComponent<MeshFilter>().sharedMesh = unitSquare;
		TreasureCollection row = CollectionRow();
		// The row is given Egypt's first collection, whose first treasure is egypt_t1.
		row.Init(0, WorldData.Instance.GetWorldByTitle("Egypt").Collections[0], "Common", "Egypt");

		// As the treasure view does once a frame: the model is shown to the camera, then destroyed at the frame's end.
		row.RenderTreasure(camera);

		// At 10 units the view is 2 * 10 * tan(30°) = 11.55 wide; the 1x1 model fills 0.95 of it.
		Assert.Equal(10.97f, GameObject.Find("egypt_t1(Clone)").transform.localScale.x, 2);
	}
}
