/*
 * Tests of the level menus: the level map scene with its world 1 nodes, gate, chest and sidebars,
 * the older level selection of bag pages with its paging and legend, and the book navigation
 * buttons. BuildLevelMap and BuildLevelSelection put the scenes together from the MenuParts
 * helpers, wiring each component's references while its root is inactive, and OpenLevelMap
 * registers the map as a loadable scene and opens it as the game does from the end screen. The
 * tests then tap nodes, send NGUI messages such as OnClick and OnPress, step the engine and read
 * the GUI objects and PlayerData.
 */
using UnityEngine;
using Xunit;
using static MenuParts;

public class MenuLevelMapTests : GameTest
{
	static GameObject Box(string path)
	{
		GameObject box = Prefab(path);
		// One label serves as the rank, name, score and level texts, and one as all three medal
		// counts.
		RankListBoxRefs refs = box.AddComponent<RankListBoxRefs>();
		refs.picture = Add<UITexture>(box, "Picture");
		refs.rankWidget = Add<UIWidget>(box, "RankWidget");
		refs.rankLabel = refs.nameLabel = refs.scoreLabel = refs.levelLabel = Add<UILabel>(box, "Label");
		refs.medalGoldLabel = refs.medalSilverLabel = refs.medalBronzeLabel = Add<UILabel>(box, "Medals");
		refs.fbIcon = Child(box, "FB");
		refs.gcIcon = Child(box, "GC");
		return box;
	}

	// The world ranking list of the sidebar and of the old level selection.
	internal static UIRankingSidebar RankingSidebar(GameObject parent, string name)
	{
		// The row prefab is built only while Engine.Resources lacks it, so the second sidebar of
		// the level map reuses the first one's.
		if (!Engine.Resources.ContainsKey("test/RankRow")) {
			RankListBoxBaseScript row = Prefab("test/RankRow").AddComponent<RankListBoxBaseScript>();
			// Every medal tier shares the one box prefab.
			row.goldBoxPrefab = row.silverBoxPrefab = row.bronzeBoxPrefab = row.otherBoxPrefab = Box("test/RankBox");
		}
		UIRankingSidebar sidebar = Add<UIRankingSidebar>(parent, name);
		sidebar.listContent = Child(sidebar.gameObject, "List").transform;
		sidebar.rankListItemPrefab = (GameObject)Engine.Resources["test/RankRow"];
		sidebar.worldTitle = Add<UILabel>(sidebar.gameObject, "Title");
		return sidebar;
	}

	static UILevelMapLevel LevelNode(GameObject world, int index, float y)
	{
		GameObject go = Child(world, "Level" + index);
		// Nodes step right by 0.1 per level index, so level 6 sits at x 0.6.
		go.transform.localPosition = new Vector3(0.1f * index, y, 0);
		Wobble(go);
		UILevelMapLevel node = go.AddComponent<UILevelMapLevel>();
		node.levelIndex = index;
		node.labelNumber = Add<UILabel>(go, "Number");
		node.lockIcon = Child(go, "Lock");
		node.stars = new[] { Child(go, "Star1"), Child(go, "Star2"), Child(go, "Star3") };
		node.diamond = Child(go, "Diamond");
		node.highlightObject = Child(go, "Highlight");
		return node;
	}

	static UILevelMapGate GateNode(GameObject world, int gateIndex, float y)
	{
		GameObject go = Child(world, "Gate" + gateIndex);
		go.transform.localPosition = new Vector3(0, y, 0);
		Wobble(go);
		go.AddComponent<BoxCollider>();
		UILevelMapGate gate = go.AddComponent<UILevelMapGate>();
		gate.gateIndex = gateIndex;
		gate.bottomPrefab = Prefab("test/GateBottom").transform;
		gate.platformPrefab = Prefab("test/GatePlatform").transform;
		gate.labelTime = Add<UILabel>(go, "Time");
		gate.starContainer = Child(go, "Stars");
		gate.labelStars = Add<UILabel>(gate.starContainer, "Label");
		gate.starIcon = Child(gate.starContainer, "Icon");
		gate.spriteLock = Add<UISprite>(go, "Lock").transform;
		gate.spriteDoorLeft = Add<UISprite>(go, "DoorLeft").transform;
		gate.spriteDoorRight = Add<UISprite>(go, "DoorRight").transform;
		gate.spriteSign = Add<UISprite>(go, "Sign").transform;
		return gate;
	}

	// The level map scene: the scroll view with world 1's first six levels, its first gate and
	// its first chest, the marker and highlight, the play buttons and the sidebars.
	static void BuildLevelMap()
	{
		// An orthographic camera of size 1 at z -10 sees y from -1 to 1, where every node below is
		// placed.
		GameObject camera = new GameObject("UICamera");
		camera.tag = "MainCamera";
		Camera cam = camera.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 1f;
		camera.transform.position = new Vector3(0, 0, -10);

		GameObject root = new GameObject("LevelMap");
		// The root stays inactive until every reference is set, so the manager wakes with its
		// scene complete.
		root.SetActive(false);
		UILevelMapManager map = root.AddComponent<UILevelMapManager>();
		GameObject scroll = Child(root, "ScrollView");
		scroll.AddComponent<UIPanel>();
		scroll.AddComponent<UIScrollView>();
		scroll.AddComponent<UILevelMapScrollViewOptimizer>();
		map.treasureDialog = Child(root, "TreasureDialog");
		map.TreasureNotificationIcon = Child(root, "TreasureNotification");
		map.playButtonEnabled = Child(root, "Play");
		map.playButtonDisabled = Child(root, "PlayDisabled");
		map._progressIndicator = Add<LevelMapProgressIndicator>(root, "ProgressIndicator");
		map._progressIndicator.worldTitle = Add<UILabel>(map._progressIndicator.gameObject, "Title");

		UIScoreSidebar score = Add<UIScoreSidebar>(root, "ScoreSidebar");
		score.scrollableList = Add<UIScrollView>(score.gameObject, "Scroll");
		score.listContent = Child(score.scrollableList.gameObject, "List").transform;
		score.generatingInfo = Child(score.gameObject, "Generating");
		score.scoreListPlayerPrefab = Prefab("test/ScoreRow");
		score.scoreListSocialMediaPrefab = Prefab("test/SocialRow");
		score.levelNumber = Add<UILabel>(score.gameObject, "Number");
		score.levelName = score.tabLevel = score.tabWorld = Add<UILabel>(score.gameObject, "Titles");
		score.unlockTooltip = Child(score.gameObject, "UnlockTooltip");
		score.itemCountPerPage = 5;
		map.levelScoreSidebar = score;
		map.levelSetRankingSidebar = RankingSidebar(root, "RankingSidebar");
		map.globalRankingSidebar = RankingSidebar(root, "GlobalRankingSidebar");

		Add<UILevelMapGround>(scroll, "Ground");
		GameObject world = Child(scroll, "World1");
		world.AddComponent<UILevelMapWorld>().worldIndex = 1;
		// Levels 1 to 5 climb from y -0.25 to 0.15 in steps of 0.1; the gate follows at 0.2 and
		// level 6, behind it, at 0.3.
		for (int i = 1; i <= 5; i++) LevelNode(world, i, -0.35f + 0.1f * i);
		GateNode(world, 1, 0.2f);
		LevelNode(world, 6, 0.3f);
		UILevelMapTreasure treasure = Child(world, "Treasure1").AddComponent<UILevelMapTreasure>();
		Wobble(treasure.gameObject);
		// The chest belongs to stage 1 and sits at (0.3, 0.05), among the first levels.
		treasure.stageIndex = 1;
		treasure.transform.localPosition = new Vector3(0.3f, 0.05f, 0);
		treasure.visibleContent = Child(treasure.gameObject, "Content");
		treasure.bottomPrefab = Prefab("test/ChestBottom").transform;
		treasure.closedChest = Child(treasure.visibleContent, "Closed");
		treasure.openChest = Child(treasure.visibleContent, "Open");
		treasure.collectedChest = Child(treasure.visibleContent, "Collected");
		treasure.firstTimeTip = Child(treasure.gameObject, "Tip");
		map.progressMarker = Add<UILevelMapProgressMarker>(scroll, "ProgressMarker");
		map.levelSelectionHighlight = Add<UILevelMapLevelHighlight>(scroll, "Highlight");
		Add<UILevelMapTutorialIsland>(scroll, "TutorialIsland")._button = Wobble(Child(scroll, "TutorialButton"));
		root.SetActive(true);
	}

	static UILevelMapManager OpenLevelMap()
	{
		// Loading a scene by name runs the delegate registered for it, so opening the level
		// selection GUI builds the map and an empty in-game panel.
		Engine.Scenes["EmptyPanel (IngameGUI)"] = delegate() { new GameObject("EmptyPanel"); };
		Engine.Scenes["LevelMap"] = BuildLevelMap;
		MasterGUIController.Instance.ShowLevelSelectionGUI(MasterGUIController.ComingToLevelMapFrom.EndScreen);
		// 150 steps let the transition from the end screen finish; the first test checks that the
		// black fade is back to 0.
		Engine.Step(150);
		return UILevelMapManager.Instance;
	}

	static UILevelMapLevel Node(UILevelMapManager map, int index)
	{
		// The path follows the names BuildLevelMap and LevelNode give the objects.
		return map.transform.Find("ScrollView/World1/Level" + index).GetComponent<UILevelMapLevel>();
	}

	[Fact]
	public void TheLevelMapOpensOnTheSessionLevelAndADoubleTapPlaysIt()
	{
		bool played = false;
		// The level's scene only records that it was loaded.
		Engine.Scenes["Egypt_01"] = delegate() { played = true; };

		UILevelMapManager map = OpenLevelMap();

		Assert.Equal("level_selection", BBStateMachine.CurrentState);
		Assert.Equal(0f, FadeBlack.Instance.alpha, 3);
		UILevelMapLevel first = Node(map, 1);
		Assert.Equal("1", first.labelNumber.text);
		Assert.False(first.lockIcon.activeSelf);
		Assert.True(Node(map, 2).lockIcon.activeSelf);
		Assert.True(map.levelSetRankingSidebar.gameObject.activeSelf);
		Assert.Equal("Egypt", map._progressIndicator.worldTitle.text);
		// The marker's target is the first node's world position in the space of the marker's
		// parent; within 0.01 counts as on it.
		Vector3 markerTarget = map.progressMarker.transform.parent.InverseTransformPoint(first.transform.position);
		Assert.True(Vector3.Distance(markerTarget, map.progressMarker.transform.localPosition) < 0.01f);

		// Level 2 is locked: tapping it still opens its score sidebar, but with the disabled play
		// button, and Play then loads nothing.
		Tap(Node(map, 2));
		Assert.True(map.levelScoreSidebar.gameObject.activeSelf);
		Assert.Equal("Level 2", map.levelScoreSidebar.levelNumber.text);
		Assert.True(map.playButtonDisabled.activeSelf);
		map.OnClickPlayButton();
		Engine.Step(60);
		Assert.False(played);

		// On an open level the first tap selects and highlights it and a second tap on the same
		// node plays it.
		Tap(first);
		Assert.True(first.highlightObject.activeSelf);
		Assert.True(map.playButtonEnabled.activeSelf);
		Tap(first);
		Engine.Step(40);

		Assert.True(played);
		Assert.Equal("Egypt_01", Application.loadedLevelName);
		Assert.Equal(LevelData.LevelLoadedFrom.LevelSelection, LevelData.Instance.getLevelLoadedFrom());
		// Beyond loading, no logged line of the whole flow may mention an exception.
		Assert.DoesNotContain(logged, l => l.Contains("Exception"));
	}

	[Fact]
	public void TheGateNodeShowsTheStarsItNeedsAndOpensWithTheLevelsBehindItWhenUnlocked()
	{
		UILevelMapManager map = OpenLevelMap();
		UILevelMapGate gate = map.transform.Find("ScrollView/World1/Gate1").GetComponent<UILevelMapGate>();

		Assert.Equal("egypt_gate_1", gate.gate.ID);
		// Before unlocking, the gate asks for 10 stars with its star container shown, and level 6
		// behind it is locked.
		Assert.Equal("Get 10", gate.labelStars.text);
		Assert.True(gate.starContainer.activeSelf);
		Assert.True(Node(map, 6).lockIcon.activeSelf);

		// Unlocking up to level 6 runs the gate's opening within 300 steps: the lock gets a
		// Rigidbody, the stars hide, the gate's collider is disabled and level 6 unlocks.
		PlayerData.Instance.DebugUnlockUntil(6);
		Engine.Step(300);

		Assert.True(PlayerData.Instance.GetGateData("egypt_gate_1").hasSeenUnlock);
		Assert.NotNull(gate.spriteLock.GetComponent<Rigidbody>());
		Assert.False(gate.starContainer.activeSelf);
		Assert.False(gate.GetComponent<BoxCollider>().enabled);
		Assert.False(Node(map, 6).lockIcon.activeSelf);
	}

	[Fact]
	public void AnOffScreenGateOpensOnceTheMapHasScrolledToIt()
	{
		Transform gate = OpenLevelMap().transform.Find("ScrollView/World1/Gate1");
		// y 34 puts the gate far above the view of -1 to 1, so the map must scroll before the gate
		// opens.
		gate.localPosition = new Vector3(0, 34, 0);

		PlayerData.Instance.DebugUnlockUntil(6);
		int frames = 0;
		while (!PlayerData.Instance.GetGateData("egypt_gate_1").hasSeenUnlock && frames++ < 600) Engine.Step();

		// If the unlock is never seen the loop ends with frames at 601, because the last, failing
		// comparison still increments it; a value below 600 means the unlock was seen first.
		Assert.True(frames < 600);
		// The camera shows -1 to 1 in y: the gate is on screen when it opens.
		Assert.InRange(gate.position.y, -1f, 1f);
	}

	[Fact]
	public void AClickOnTheGroundClearsTheHighlightAndTheTutorialIslandLeadsToTheTutorial()
	{
		bool tutorial = false;
		Engine.Scenes["Level_00_tutorial"] = delegate() { tutorial = true; };
		UILevelMapManager map = OpenLevelMap();
		Tap(Node(map, 1));

		// A click on the ground clears the selection: highlight off, and the score sidebar
		// replaced by the level set ranking.
		map.transform.Find("ScrollView/Ground").gameObject.SendMessage("OnClick");
		Assert.False(Node(map, 1).highlightObject.activeSelf);
		Assert.True(map.levelSetRankingSidebar.gameObject.activeSelf);
		Assert.False(map.levelScoreSidebar.gameObject.activeSelf);
		Assert.False(map.levelSelectionHighlight.gameObject.activeSelf);

		// The tutorial island's button loads Level_00_tutorial and puts the state machine in the
		// tutorial state.
		Tap(map.transform.Find("ScrollView/TutorialButton"));
		Engine.Step(40);
		Assert.True(tutorial);
		Assert.Equal("tutorial", BBStateMachine.CurrentState);
	}

	static void Button(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UISprite>();
		go.AddComponent<UIButton>();
		go.AddComponent<TweenAlpha>();
	}

	// The level tile prefab of the pool, wired as the scene's is.
	static void TilePrefab()
	{
		GameObject tile = Prefab("LevelTile");
		// These child names are looked up on each tile; the tests read LevelNumber,
		// OpenBackground, LockedBackground and Glow.
		foreach (string part in new[] { "LockedBackground", "OpenBackground", "Glow", "GlowSmall", "LockedSpecialBackground", "OpenSpecialBackground", "Star1", "Star2", "Star3", "Medal" }) {
			Child(tile, part);
		}
		Add<UILabel>(tile, "LevelNumber");
		Add<UILabel>(tile, "StarCount");
		tile.AddComponent<UIDragScrollView>();
		// The bounce component gets an animation asset created from code.
		tile.AddComponent<BounceComponent>().animation = ScriptableObject.CreateInstance<BounceAnimation>();
		Wobble(tile);
		tile.AddComponent<LevelTile>();
	}

	// The old world map's level selection: StartGUI/Camera/Anchor with the world map, the dimmer
	// and the level selection window of bag pages, slid in on the given world.
	static LevelSelection BuildLevelSelection(int world = 1)
	{
		TilePrefab();
		GameObject clipPoint = Prefab("test/BagPanelClipPoint");
		Child(clipPoint, "DragBG").AddComponent<UIDragScrollView>();
		// Four tiles per grid row; the page size of twelve comes from LevelSelection, as the first
		// selection test shows.
		Add<UIGrid>(clipPoint, "Grid").maxPerLine = 4;
		GameObject pagingIcon = Prefab("test/PagingIcon");
		pagingIcon.AddComponent<UISprite>().width = 20;
		pagingIcon.AddComponent<UIButton>();
		Add<UISprite>(pagingIcon, "Active").width = 40;
		pagingIcon.AddComponent<PagingIconScript>();

		// The Home test finds WorldMap again by its full StartGUI/Camera/Anchor path.
		GameObject anchor = Child(Child(new GameObject("StartGUI"), "Camera"), "Anchor");
		Child(anchor, "WorldMap");
		Child(Child(anchor, "WorldPanels"), "Dimmer");
		GameObject go = Child(anchor, "LevelSelection");
		go.SetActive(false);
		GameObject container = Child(go, "Container");
		GameObject bagPanel = Child(container, "BagPanel");
		// The bag panel clips to 1170 by 800 around its centre.
		bagPanel.AddComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 1170, 800);
		bagPanel.AddComponent<UIScrollView>();
		bagPanel.AddComponent<UICenterOnChild>();
		Child(container, "Paging");
		Button(container, "ArrowBack");
		Button(container, "ArrowForward");
		Add<UILabel>(Child(container, "Title"), "Label");
		Child(container, "Home").AddComponent<HomeButton>();
		LevelSelection selection = go.AddComponent<LevelSelection>();
		selection.bagPanelClipPointPrefab = clipPoint;
		selection.pagingIconPrefab = pagingIcon;
		selection._legendButton = Child(go, "LegendButton");
		GameObject legend = Child(go, "Legend");
		legend.AddComponent<UIPanel>();
		Button(legend, "CloseIcon");
		Child(legend, "Background");
		selection._legend = legend.AddComponent<RankingLegendScript>();
		selection.rankingSidebar = RankingSidebar(go, "RankingSidebar");
		anchor.AddComponent<MasterLevelSelectionView>();
		go.SetActive(true);
		// One step lets the components wake before SlideIn lays the world out, and another lets
		// the pages settle before the tests read them.
		Engine.Step();
		selection.SlideIn(WorldData.Instance.GetWorld(world), true);
		Engine.Step();
		return selection;
	}

	static PagingIconScript PageIcon(LevelSelection selection, int page)
	{
		return selection.transform.Find("Container/Paging/PagingIcon " + page).GetComponent<PagingIconScript>();
	}

	[Fact]
	public void LevelSelectionLaysTheWorldOutInPagesOfTwelveAndPlaysATappedOpenLevel()
	{
		bool played = false;
		Engine.Scenes["Egypt_01"] = delegate() { played = true; };
		LevelSelection selection = BuildLevelSelection();

		Assert.Equal("Egypt", selection.transform.Find("Container/Title/Label").GetComponent<UILabel>().text);
		Transform page0 = selection.transform.Find("Container/BagPanel/BagPanelClipPoint 0/Grid");
		Transform page1 = selection.transform.Find("Container/BagPanel/BagPanelClipPoint 1/Grid");
		// World 1's twenty levels fill a first page of 12 and leave 8 for the second, which the
		// arrow test shows to be the last.
		Assert.Equal(12, page0.childCount);
		Assert.Equal(8, page1.childCount);
		Transform first = page0.Find("Bag 0001");
		Assert.Equal("1", first.Find("LevelNumber").GetComponent<UILabel>().text);
		Assert.True(first.Find("OpenBackground").gameObject.activeSelf);
		Assert.True(first.Find("Glow").gameObject.activeSelf);
		// Only level 1 is open at the start, so it glints and bag 2 shows the locked background.
		Assert.True(page0.Find("Bag 0002/LockedBackground").gameObject.activeSelf);
		Assert.True(PageIcon(selection, 0).transform.Find("Active").gameObject.activeSelf);
		Assert.False(selection.transform.Find("Container/ArrowBack").gameObject.activeSelf);

		// A locked bag ignores the tap; the open bag 1 then loads Egypt_01.
		Tap(page0.Find("Bag 0002"));
		Engine.Step(40);
		Assert.False(played);
		Tap(first);
		Engine.Step(40);

		Assert.True(played);
		Assert.Equal("Egypt_01", Application.loadedLevelName);
	}

	static void AssertGlintOnPage(LevelSelection selection, int page, string bag)
	{
		Transform panel = selection.transform.Find("Container/BagPanel");
		// The clip point the panel is centred on names the page shown.
		Assert.Equal("BagPanelClipPoint " + page, panel.GetComponent<UICenterOnChild>().centeredObject.name);
		Assert.True(panel.Find("BagPanelClipPoint " + page + "/Grid/" + bag + "/Glow").gameObject.activeSelf);
	}

	[Fact]
	public void TheSecondWorldOfTheOwnUserAloneGlintsItsLevelWithoutStarsOnThatLevelsPage()
	{
		// Levels 21 to 34 get a record with all three stars, so 35 is the first unlocked level
		// without them; its glint is expected on page 1 of world 2.
		PlayerData.Instance.DebugUnlockUntil(40);
		for (int i = 21; i <= 34; i++) {
			PlayerData.Instance.SetRecordScore(RecordScore.Create(PlayerData.OwnUser, LevelData.Instance.GetLevelByIndex(i), 1, 40f, 1000, new bool[] { true, true, true }, new string[0]));
		}
		AssertGlintOnPage(BuildLevelSelection(2), 1, "Bag 0035");
	}

	[Fact]
	public void ComingBackFromALevelOnTheSecondPageOfAWorldOpensThatPage()
	{
		// The level the player came back from decides the page: level 33 must open page 1 of world
		// 2, with its bag glinting.
		LevelData.Instance.LevelSelectionLoadedFromIndex = 33;
		AssertGlintOnPage(BuildLevelSelection(2), 1, "Bag 0033");
	}

	[Fact]
	public void AWorldOnOnePageHasNoPagingAndTheNextWorldScrollsBetweenItsPagesAgain()
	{
		LevelSelection selection = BuildLevelSelection();
		UIScrollView scroll = selection.transform.Find("Container/BagPanel").GetComponent<UIScrollView>();
		// A world of world 1's first six levels fits one page, so it gets no paging icons and the
		// scroll view is disabled.
		selection.SlideIn(new World(3, "Oasis", WorldData.Instance.GetWorld(1).AllLevels.GetRange(0, 6)), true);
		Engine.Step();
		Assert.Equal(6, selection.transform.Find("Container/BagPanel/BagPanelClipPoint 0/Grid").childCount);
		Assert.Equal(0, selection.transform.Find("Container/Paging").childCount);
		Assert.False(scroll.enabled);

		// Sliding to world 2 afterwards must rebuild its two paging icons and enable scrolling
		// again, so nothing of the one-page world remains.
		selection.SlideIn(WorldData.Instance.GetWorld(2), true);
		Engine.Step();
		Assert.Equal(2, selection.transform.Find("Container/Paging").childCount);
		Assert.True(scroll.enabled);
	}

	[Fact]
	public void ArrowsSwipesAndPageIconsMoveBetweenPagesWithinTheWorld()
	{
		LevelSelection selection = BuildLevelSelection();
		GameObject forward = selection.transform.Find("Container/ArrowForward").gameObject;
		UICenterOnChild center = selection.transform.Find("Container/BagPanel").GetComponent<UICenterOnChild>();

		// The forward arrow moves to page 1, the last of world 1, and hides itself.
		forward.SendMessage("OnClick");
		Assert.Equal("BagPanelClipPoint 1", center.centeredObject.name);
		Assert.False(forward.activeSelf);

		// The UI camera shows the 2048x1536 layout on the screen.
		UICamera.currentCamera = Add<Camera>(null, "UICamera");
		UICamera.currentCamera.transform.position = new Vector3(1024, 768, -10);
		UICamera.currentCamera.orthographic = true;
		UICamera.currentCamera.orthographicSize = 768;
		SwipeGesture swipe = new SwipeGesture();
		swipe.Direction = FingerGestures.SwipeDirection.Right;
		swipe.StartPosition = new Vector2(10, 10);
		// A swipe right that starts at (10, 10), near the screen corner, is ignored; the same
		// swipe from the screen centre goes back to page 0, and on page 0 a further one stays
		// there.
		selection.OnSwipe(swipe);
		Assert.Equal("BagPanelClipPoint 1", center.centeredObject.name);
		swipe.StartPosition = new Vector2(Screen.width / 2, Screen.height / 2);
		selection.OnSwipe(swipe);
		Assert.Equal("BagPanelClipPoint 0", center.centeredObject.name);
		selection.OnSwipe(swipe);
		Assert.Equal("BagPanelClipPoint 0", center.centeredObject.name);

		// A page icon's click centres its own page.
		PageIcon(selection, 1).SendMessage("OnClick");
		Assert.Equal("BagPanelClipPoint 1", center.centeredObject.name);
	}

	[Fact]
	public void TheRankingLegendShowsWhileHeldOrAsADialogAndHomeReturnsToTheWorldMap()
	{
		LevelSelection selection = BuildLevelSelection();
		GameObject legend = selection._legend.gameObject;

		// Holding the button opens the legend and releasing closes it; a plain click opens it as a
		// dialog, closed by a click on its background.
		selection._legendButton.SendMessage("OnPress", true);
		Engine.Step(40);
		Assert.True(selection._legend.IsAlreadyOpen());
		selection._legendButton.SendMessage("OnPress", false);
		Engine.Step(40);
		Assert.False(legend.activeSelf);

		selection._legendButton.SendMessage("OnClick");
		Engine.Step(40);
		Assert.True(selection._legend.IsDialog());
		legend.transform.Find("Background").gameObject.SendMessage("OnClick");
		Engine.Step(40);
		Assert.False(legend.activeSelf);

		// Home hides the level selection and shows the world map again.
		selection.transform.Find("Container/Home").gameObject.SendMessage("OnClick");
		Assert.False(selection.gameObject.activeSelf);
		Assert.True(GameObject.Find("StartGUI/Camera/Anchor/WorldMap").activeSelf);
	}

	[Theory]
	[InlineData(false, true, false, true)]
	[InlineData(true, true, true, false)]
	[InlineData(true, false, false, false)]
	public void BookNavigationShowsPrevWhenEnabledAndExactlyOneNextButton(bool prev, bool next, bool locked, bool nextShown)
	{
		GameObject book = new GameObject("Book");
		book.SetActive(false);
		// The three button children exist before the book is activated and the navigation
		// component wakes.
		foreach (string button in new[] { "Prev", "Next", "NextDisabled" }) Child(book, button);
		BookNavigationControls nav = book.AddComponent<BookNavigationControls>();
		book.SetActive(true);

		// Next shows only when next is allowed and not locked; in the other rows NextDisabled
		// takes its place, so exactly one of the two is active. The counts 3 and 10 are the same
		// in every row.
		nav.SetButtons(prev, next, locked, 3, 10);

		Assert.Equal(prev, book.transform.Find("Prev").gameObject.activeSelf);
		Assert.Equal(nextShown, book.transform.Find("Next").gameObject.activeSelf);
		Assert.Equal(!nextShown, book.transform.Find("NextDisabled").gameObject.activeSelf);
	}
}
