/*
 * Checks the level and world tables and level loading. A level tile's click loads its scene, the
 * loading screen loads a level and stays for reuse, and LevelData and WorldData answer lookups by
 * index, id, scene name and title from the shipped level list. Scenes are registered in
 * Engine.Scenes as delegates that create a marker object, so a test sees which scene loaded by
 * finding that object. The table tests only read data, and the traced numbers follow its layout:
 * two worlds of twenty levels, stages of five, and a gate between each pair of stages.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelWorldTests : GameTest
{
	static LevelTile MakeTile(GameObject aParent)
	{
		// A tile holding the named labels and child objects a level tile scene has, plus the
		// bounce and wobble components it is placed beside.
		GameObject tile = Child(aParent, "Tile");
		Child(tile, "LevelNumber").AddComponent<UILabel>();
		Child(tile, "StarCount").AddComponent<UILabel>();
		foreach (string name in new[] { "LockedBackground", "OpenBackground", "Glow", "GlowSmall", "LockedSpecialBackground", "OpenSpecialBackground", "Star1", "Star2", "Star3", "Medal" })
		{
			Child(tile, name);
		}
		tile.AddComponent<BounceComponent>();
		tile.AddComponent<UIWobbleButton>();
		return tile.AddComponent<LevelTile>();
	}

	[Fact]
	public void ClickedLevelTileLoadsTheLevelsSceneAndCurrentLevelFollowsIt()
	{
		Engine.Scenes["Egypt_01"] = delegate() { new GameObject("Egypt_01 ground"); };
		Engine.Scenes["IngameGUI (IngameGUI)"] = delegate() { new GameObject("IngameGUI"); };
		GameObject view = new GameObject("MasterLevelSelection");
		GameObject worldMap = Child(view, "WorldMap");
		GameObject levelSelection = Child(view, "LevelSelection");
		GameObject dimmer = Child(Child(view, "WorldPanels"), "Dimmer");
		// The view has WorldMap, LevelSelection and WorldPanels/Dimmer children, which a click on
		// an open tile hides.
		view.AddComponent<MasterLevelSelectionView>();
		LevelTile locked = MakeTile(levelSelection);
		LevelTile open = MakeTile(levelSelection);
		Level level = LevelData.Instance.GetLevelByIndex(1);
		// open is level 1 and unlocked; locked is level 2 with the second argument true.
		open.InitButton(level, false, new List<bool> { false, false, false }, 0);
		locked.InitButton(LevelData.Instance.GetLevelByIndex(2), true, new List<bool> { false, false, false }, 0);
		Engine.Step();

		// A locked tile loads nothing: even after 60 steps loadedLevelName stays empty and the
		// world map stays shown.
		locked.LevelButtonClicked();
		Engine.Step(60);
		Assert.Equal("", Application.loadedLevelName);
		Assert.True(worldMap.activeSelf);

		// An open tile hides the map, the level selection and the dimmer at once. Within 60 steps
		// it loads Egypt_01, which removes the selection view and makes level 1 current.
		open.LevelButtonClicked();
		Assert.False(worldMap.activeSelf);
		Assert.False(levelSelection.activeSelf);
		Assert.False(dimmer.activeSelf);
		Engine.Step(60);
		Assert.Equal("Egypt_01", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("/Egypt_01 ground"));
		Assert.Null(GameObject.Find("/MasterLevelSelection"));
		Assert.Same(level, LevelData.Instance.CurrentLevel);

		// The in-game GUI loads on top of the level: the level stays the current one.
		Application.LoadLevelAdditive("IngameGUI (IngameGUI)");
		Engine.Step();
		Assert.NotNull(GameObject.Find("/IngameGUI"));
		Assert.Same(level, LevelData.Instance.CurrentLevel);
		// The descriptive name of level index 1 is its index padded to three digits.
		Assert.Equal("001", LevelData.CurrentLevelDescriptiveName);

		// A scene that is no level clears CurrentLevel, and the descriptive name falls back to the
		// scene name. The tutorial island gives a level whose id is -1.
		Application.LoadLevel("StartScene");
		Assert.Null(LevelData.Instance.CurrentLevel);
		Assert.Equal("StartScene", LevelData.CurrentLevelDescriptiveName);
		Application.LoadLevel(LevelData.TUTORIAL_ISLAND_LEVEL_NAME);
		Assert.Equal(-1, LevelData.Instance.CurrentLevel.ID);
	}

	[Fact]
	public void LoadingScreenLoadsItsSceneThenTheQueuedLevelAndStaysForTheNext()
	{
		Engine.Scenes["LoadingScreen (IngameGUI)"] = delegate() {
			GameObject screen = new GameObject("LoadingScreen");
			// The screen's bar starts full, so the 0 read later shows the loading screen reset it.
			Child(Child(screen, "ProgressAnchor"), "Bar").AddComponent<UISprite>().fillAmount = 1f;
			screen.AddComponent<LoadingScreen>();
		};
		Engine.Scenes["Ireland_03"] = delegate() { new GameObject("Ireland_03 ground"); };
		Engine.Scenes["Ireland_04"] = delegate() { new GameObject("Ireland_04 ground"); };
		Level level = LevelData.Instance.GetLevelBySceneName("Ireland_03");

		// LoadLevel first loads the loading screen scene, shown after one step. Within 60 more
		// steps the queued level is current, its scene is loaded, and LevelSelection is recorded
		// as the source.
		LoadingScreen.LoadLevel(level);
		Engine.Step();
		GameObject screenGO = GameObject.Find("/LoadingScreen");
		Assert.True(screenGO.activeSelf);
		Engine.Step(60);
		Assert.Same(level, LevelData.Instance.CurrentLevel);
		Assert.NotNull(GameObject.Find("/Ireland_03 ground"));
		Assert.Equal(LevelData.LevelLoadedFrom.LevelSelection, LevelData.Instance.getLevelLoadedFrom());
		Assert.Equal(0f, screenGO.transform.Find("ProgressAnchor/Bar").GetComponent<UISprite>().fillAmount);

		// Hiding deactivates the screen but keeps it. The next LoadLevel shows the same object
		// again, and index 24 is Ireland_04 since Ireland_01 is 21. The source goes back to
		// LevelSelection even though it was reset to NoSource, and only one LoadingScreen exists
		// at the end.
		LoadingScreen.HideLoadScreen();
		Assert.False(screenGO.activeSelf);
		LevelData.Instance.setLevelLoadedFrom(LevelData.LevelLoadedFrom.NoSource);
		LoadingScreen.LoadLevel(LevelData.Instance.GetLevelByIndex(24));
		Assert.True(screenGO.activeSelf);
		Engine.Step(60);
		Assert.Equal("Ireland_04", Application.loadedLevelName);
		Assert.Equal(LevelData.LevelLoadedFrom.LevelSelection, LevelData.Instance.getLevelLoadedFrom());
		Assert.Single(Object.FindObjectsOfType(typeof(LoadingScreen)));
	}

	[Fact]
	public void LevelTableGivesLevelsByNameIndexAndIdAndGatesBetweenThem()
	{
		LevelData data = LevelData.Instance;
		// Forty levels, none of them debug ones. Index 21 is Ireland_01, and indexes end at 40, so
		// 41 gives null, as does an id of -5.
		Assert.Equal(40, data.AllLevels.Count);
		Assert.Equal(40, data.getNonDebugLevelCount());
		Level level = data.GetLevelBySceneName("Ireland_01");
		Assert.Same(level, data.GetLevelByIndex(21));
		Assert.Same(level, data.GetLevelByID(level.ID));
		Assert.Null(data.GetLevelByIndex(41));
		Assert.Null(data.GetLevelByID(-5));
		// The beacon island scene has no entry in the level table.
		Assert.Null(data.GetLevelBySceneName(LevelData.BEACON_ISLAND_LEVEL_NAME));

		// Seven gates, one after every five levels. Gate 4 sits between 16 to 20 and 21 to 25, the
		// border between the worlds, so it leads to the next world and gate 3 does not. Gate 7
		// opens 36 to 40, and there is no gate 8.
		Assert.Equal(7, data.AllGates.Count);
		Stargate worldGate = data.GetGateByIndex(4);
		Assert.Same(worldGate, data.GetGateByID(worldGate.ID));
		Assert.True(worldGate.IsGateToNextWorld);
		Assert.Equal(new[] { 16, 17, 18, 19, 20 }, Indexes(worldGate.LevelsBefore));
		Assert.Equal(new[] { 21, 22, 23, 24, 25 }, Indexes(worldGate.LevelsAfter));
		Assert.False(data.GetGateByIndex(3).IsGateToNextWorld);
		Assert.Equal(new[] { 36, 37, 38, 39, 40 }, Indexes(data.GetGateByIndex(7).LevelsAfter));
		Assert.Null(data.GetGateByIndex(8));
	}

	[Fact]
	public void WorldsHoldTwentyLevelsInStagesWithStarAndDiamondGoalsAndTheirCollections()
	{
		List<World> worlds = WorldData.Instance.AllWorlds;
		// Egypt holds 1 to 20 and Ireland 21 to 40, so level 23 is Ireland's third. With two
		// worlds GetWorld counts from 1, and world 3 is null.
		Assert.Equal(new[] { "Egypt", "Ireland" }, new[] { worlds[0].Title, worlds[1].Title });
		World ireland = WorldData.Instance.GetWorldByTitle("Ireland");
		Assert.Equal(21, ireland.FirstLevelIndex);
		Assert.Equal(40, ireland.LastLevelIndex);
		Level level = LevelData.Instance.GetLevelByIndex(23);
		Assert.Same(ireland, WorldData.Instance.GetWorldForLevel(level));
		Assert.Equal(3, level.IndexWithinWorld);
		Assert.Null(WorldData.Instance.GetWorld(3));

		// Stage 5 is Ireland's first five levels. Its goals ask for 5, 10 and 15 stars and then 15
		// diamonds, and the second and fourth goals name a treasure each. With 40 levels in stages
		// of five, GetStage(9) is null.
		Stage stage = WorldData.Instance.GetStage(5);
		Assert.Same(stage, level.Stage);
		Assert.Equal(new[] { 21, 22, 23, 24, 25 }, Indexes(stage.Levels));
		Assert.Equal(new[] { 5, 10, 15, 0 }, new[] { stage.Goals[0].Stars, stage.Goals[1].Stars, stage.Goals[2].Stars, stage.Goals[3].Stars });
		Assert.Equal(15, stage.Goals[3].Diamonds);
		Assert.Equal(new List<string> { "ireland_t1_2" }, stage.Goals[1].Treasures);
		Assert.Equal(new List<string> { "ireland_t5_1" }, stage.Goals[3].Treasures);
		Assert.Equal(new List<string> { "egypt_t5_4" }, WorldData.Instance.GetStage(4).Goals[3].Treasures);
		Assert.Null(WorldData.Instance.GetStage(9));

		// Egypt's first collection holds treasures t1 to t4 and its second only t5, which links
		// back both to that collection and to world 1.
		IList<Collection> collections = WorldData.Instance.GetWorld(1).Collections;
		Assert.Equal(new[] { "egypt_t1", "egypt_t2", "egypt_t3", "egypt_t4" }, TreasureIds(collections[0]));
		Assert.Equal(new[] { "egypt_t5" }, TreasureIds(collections[1]));
		Assert.Same(collections[1], TreasureManager.Instance.GetTreasure("egypt_t5").ParentCollection);
		Assert.Same(WorldData.Instance.GetWorld(1), collections[1].ParentWorld);
	}

	/// <summary>
	/// The Index of each level in aLevels, in order, so a test can compare it with an int array.
	/// </summary>
	static int[] Indexes(IList<Level> aLevels)
	{
		int[] result = new int[aLevels.Count];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = aLevels[i].Index;
		}
		return result;
	}

	/// <summary>
	/// The treasureID of each treasure in aCollection, in order.
	/// </summary>
	static string[] TreasureIds(Collection aCollection)
	{
		string[] result = new string[aCollection.Treasures.Count];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = aCollection.Treasures[i].treasureID;
		}
		return result;
	}
}
