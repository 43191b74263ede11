/*
 * Checks the debug screen. It opens through MasterGUIController, lists every level as a button
 * that loads it, switches between its levels, options and log panels, and its option buttons
 * change settings, litku, locks, root objects, boosters and record scores. BuildDebugScreen is
 * registered as the debug scene, so ShowDebugScreen builds it on the next step. OptionButton finds
 * an option by the start of its label, since many labels end with the current value. The last test
 * covers the in-game litku debug panel, which a long press on its toggle opens.
 */
using UnityEngine;
using Xunit;
using static MenuParts;

public class MenuDebugTests : GameTest
{
	/// <summary>
	/// The scene name the debug screen is registered under in Engine.Scenes.
	/// </summary>
	const string SCENE = "DebugScreenUI (IngameGUI)";

	// A button prefab with a "Label" child, as the debug screen's buttons are.
	static GameObject ButtonPrefab<T>(string path) where T : Component
	{
		GameObject button = Prefab(path);
		Child(button, "Label").AddComponent<UILabel>();
		button.AddComponent<T>();
		return button;
	}

	// The debug screen scene: the tab buttons, the level list, the options and the log panels.
	static void BuildDebugScreen()
	{
		// Each panel is a child of the root, and the options and log panels start inactive, so the
		// levels panel is the one shown at first.
		GameObject root = new GameObject("DebugScreenUI");
		DebugScreenController screen = root.AddComponent<DebugScreenController>();
		screen.backButton = Child(root, "Back");
		screen.levelNameLabel = Child(root, "LevelName").AddComponent<UILabel>();
		screen.informationLabel = Child(root, "Information").AddComponent<UILabel>();
		screen.levelsButton = Child(root, "LevelsTab");
		screen.optionsButton = Child(root, "OptionsTab");
		screen.logButton = Child(root, "LogTab");

		screen.levelsPanel = Child(root, "Levels");
		DebugLoadLevelController levels = screen.levelsPanel.AddComponent<DebugLoadLevelController>();
		levels.levelsPanel = screen.levelsPanel;
		levels.theGrid = Child(screen.levelsPanel, "Grid").AddComponent<UIGrid>();
		// The level list is filled with copies of this prefab, one button per level.
		levels.debugLevelButtonPrefab = ButtonPrefab<DebugLevelButtonController>("test/DebugLevelButton");

		screen.optionsPanel = Child(root, "Options");
		screen.optionsPanel.SetActive(false);
		DebugOptionsPanelController options = screen.optionsPanel.AddComponent<DebugOptionsPanelController>();
		options.closeButton = Child(screen.optionsPanel, "Close").AddComponent<UILabel>();
		options.buttonGrid = Child(screen.optionsPanel, "Grid").AddComponent<UIGrid>();
		// Each option becomes a copy of this toggle prefab inside buttonGrid.
		options.debugScreenToggleButtonPrefab = ButtonPrefab<DebugScreenToggleButtonController>("test/DebugToggleButton");

		screen.logPanel = Child(root, "Log");
		screen.logPanel.SetActive(false);
	}

	static GameObject OpenDebugScreen()
	{
		// Registers the scene builder, asks for the debug screen, and after one step returns its
		// root. The leading slash makes Find match root objects only.
		Engine.Scenes[SCENE] = BuildDebugScreen;
		MasterGUIController.Instance.ShowDebugScreen();
		Engine.Step();
		return GameObject.Find("/DebugScreenUI");
	}

	static GameObject OptionButton(GameObject root, string labelStart)
	{
		// Inactive buttons are searched too. The first match wins, and null means no option has
		// such a label.
		foreach (DebugScreenToggleButtonController b in root.GetComponentsInChildren<DebugScreenToggleButtonController>(true)) {
			if (b.transform.Find("Label").GetComponent<UILabel>().text.StartsWith(labelStart)) return b.gameObject;
		}
		return null;
	}

	[Fact]
	public void TheDebugScreenListsTheDebugLevelsAndAClickLoadsOne()
	{
		// Set when the Egypt_01 scene delegate runs, showing the load really happened.
		bool loaded = false;
		Engine.Scenes["Egypt_01"] = delegate() { loaded = true; };

		GameObject root = OpenDebugScreen();

		Assert.NotNull(root);
		Assert.Equal("Level Name: " + Application.loadedLevelName, root.GetComponent<DebugScreenController>().levelNameLabel.text);
		// The information label reports the engine's screen of 1024 by 768 at 160 dpi.
		Assert.Equal("Screen: 1024 * 768, 160 dpi", root.GetComponent<DebugScreenController>().informationLabel.text);
		DebugLevelButtonController[] buttons = root.GetComponentsInChildren<DebugLevelButtonController>();
		// The shipped list: the levels of levels.txt.
		Assert.Equal(LevelData.Instance.AllLevels.Count, buttons.Length);
		Assert.Equal("Egypt_01", buttons[0].transform.Find("Label").GetComponent<UILabel>().text);
		Assert.Equal("Ireland_20", buttons[buttons.Length - 1].transform.Find("Label").GetComponent<UILabel>().text);
		// Each level button gets a BoxCollider.
		Assert.NotNull(buttons[0].GetComponent<BoxCollider>());

		DebugScreenController screen = root.GetComponent<DebugScreenController>();
		// Each tab shows its own panel and hides the one shown before.
		screen.optionsButton.SendMessage("OnClick");
		Assert.True(screen.optionsPanel.activeSelf);
		Assert.False(screen.levelsPanel.activeSelf);
		screen.logButton.SendMessage("OnClick");
		Assert.True(screen.logPanel.activeSelf);
		Assert.False(screen.optionsPanel.activeSelf);
		screen.levelsButton.SendMessage("OnClick");
		Assert.False(screen.logPanel.activeSelf);

		// Clicking the first button loads Egypt_01 in one step and records DebugLevelList as the
		// source. The root then compares equal to null, Unity's check for a destroyed object, and
		// no logged line mentions an exception.
		buttons[0].SendMessage("OnClick");
		Engine.Step();

		Assert.True(loaded);
		Assert.Equal("Egypt_01", Application.loadedLevelName);
		Assert.Equal(LevelData.LevelLoadedFrom.DebugLevelList, LevelData.Instance.getLevelLoadedFrom());
		Assert.True(root == null);
		Assert.DoesNotContain(logged, l => l.Contains("Exception"));
	}

	[Fact]
	public void OptionTogglesFlipTheirSettingAndRelabelTheirButton()
	{
		GameObject root = OpenDebugScreen();
		root.GetComponent<DebugScreenController>().optionsButton.SendMessage("OnClick");
		Engine.Step();
		// HUDFPS lives on the MasterGUIController object, and its toggle enables it.
		HUDFPS fps = GameObject.Find("MasterGUIController").GetComponent<HUDFPS>();

		OptionButton(root, "Toggle FPS Counter").SendMessage("OnClick");
		Assert.True(fps.enabled);

		// Two clicks from 0 end at 4x anti-aliasing, and the label follows the setting.
		GameObject aa = OptionButton(root, "Toggle AA: 0");
		aa.SendMessage("OnClick");
		aa.SendMessage("OnClick");
		Assert.Equal(4, QualitySettings.antiAliasing);
		Assert.Equal("Toggle AA: 4", aa.transform.Find("Label").GetComponent<UILabel>().text);

		// Turning logging off sets debugLevel to -1 and relabels the button OFF.
		GameObject logging = OptionButton(root, "Toggle logging: ON");
		logging.SendMessage("OnClick");
		Assert.Equal(-1, QUAVIRA.debug.debugLevel);
		Assert.Equal("Toggle logging: OFF", logging.transform.Find("Label").GetComponent<UILabel>().text);
	}

	[Fact]
	public void OptionActionsResetLitkuUnlockLevelsToggleRootObjectsAndCloseTheScreen()
	{
		// Root objects get "Toggle" options by name. Those whose name starts with "_locked" get
		// none.
		GameObject scenery = new GameObject("BG Mountains");
		new GameObject("_locked Lights");
		GameObject root = OpenDebugScreen();
		root.GetComponent<DebugScreenController>().optionsButton.SendMessage("OnClick");
		Engine.Step();

		OptionButton(root, "Reset litku to 10").SendMessage("OnClick");
		Assert.Equal(10, ProductManager.Instance.AvailableTotalLitku);
		OptionButton(root, "Reset litku to 0").SendMessage("OnClick");
		Assert.Equal(0, ProductManager.Instance.AvailableTotalLitku);

		// Level 40 starts locked, and "Unlock all levels" opens it.
		Level fortieth = LevelData.Instance.GetLevelByIndex(40);
		Assert.True(PlayerData.Instance.IsLocked(fortieth.ID));
		OptionButton(root, "Unlock all levels").SendMessage("OnClick");
		Assert.False(PlayerData.Instance.IsLocked(fortieth.ID));

		OptionButton(root, "Toggle BG Mountains").SendMessage("OnClick");
		Assert.False(scenery.activeSelf);
		Assert.Null(OptionButton(root, "Toggle _locked"));

		// After one step no booster is selected.
		OptionButton(root, "TemporarilyDisableAllBoosters").SendMessage("OnClick");
		Engine.Step();
		Assert.Empty(PlayerData.Instance.GetSelectedBoosters());

		// The Close label removes the screen, and so does the Back button of a newly opened one.
		root.transform.Find("Options/Close").gameObject.SendMessage("OnClick");
		Engine.Step();
		Assert.True(root == null);
		OpenDebugScreen().GetComponent<DebugScreenController>().backButton.SendMessage("OnClick");
		Engine.Step();
		Assert.Null(GameObject.Find("/DebugScreenUI"));
	}

	[Fact]
	public void TheOneAndTwoStarScoreButtonsRecordScoresThatMissTheTimeTarget()
	{
		GameObject root = OpenDebugScreen();
		root.GetComponent<DebugScreenController>().optionsButton.SendMessage("OnClick");
		Engine.Step();
		// The id of the first level, whose record score for the own player each button writes.
		int first = LevelData.Instance.GetLevelByIndex(1).ID;

		// "Generate 1 star" leaves one star flag set and "Generate 2 star" two. Each gets 15 steps
		// before its record is read.
		OptionButton(root, "Generate 1 star").SendMessage("OnClick");
		Engine.Step(15);
		Assert.Equal(new[] { true, false, false }, PlayerData.Instance.GetRecordScoreForUser(first, PlayerData.OwnUser).stars);
		OptionButton(root, "Generate 2 star").SendMessage("OnClick");
		Engine.Step(15);
		Assert.Equal(new[] { true, true, false }, PlayerData.Instance.GetRecordScoreForUser(first, PlayerData.OwnUser).stars);
	}

	[Fact]
	public void TheLitkuDebugButtonsGrantAndResetLitkuAndAHeldToggleShowsTheControls()
	{
		// The panel's fields are set while its root is inactive, and its controls start hidden.
		Engine.Scenes["LitkuDebug (IngameGUI)"] = delegate() {
			GameObject root = new GameObject("LitkuDebug");
			root.SetActive(false);
			IngameGUILitkuDebug d = root.AddComponent<IngameGUILitkuDebug>();
			GameObject controls = Child(root, "DebugLitku Controls");
			d.decrFreeLitku = Child(controls, "Decr Free");
			d.incrFreeLitku = Child(controls, "Incr Free");
			d.decrBoughtLitku = Child(controls, "Decr Bought");
			d.incrBoughtLitku = Child(controls, "Incr Bought");
			d.resetLitku = Child(controls, "Reset");
			d.toggle = Child(root, "Toggle");
			d.toggle.AddComponent<UISprite>();
			controls.SetActive(false);
			root.SetActive(true);
		};
		IngameGUILitkuDebug.LoadLitkuDebug();
		Engine.Step();
		GameObject litku = GameObject.Find("/LitkuDebug");
		GameObject controls = litku.transform.Find("DebugLitku Controls").gameObject;
		GameObject toggle = litku.transform.Find("Toggle").gameObject;

		// A press released after 30 steps leaves the controls hidden. A press held for 70 steps
		// shows them and hides the toggle's sprite.
		toggle.SendMessage("OnPress", true);
		Engine.Step(30);
		toggle.SendMessage("OnPress", false);
		Engine.Step(70);
		Assert.False(controls.activeSelf);
		toggle.SendMessage("OnPress", true);
		Engine.Step(70);
		Assert.True(controls.activeSelf);
		Assert.False(toggle.GetComponent<UISprite>().enabled);

		// Incr Bought leaves 100 bought litku. Decr Free takes 100 free, but never below 0, and
		// Reset brings the total to 0.
		int free = ProductManager.Instance.AvailableFreeLitku;
		controls.transform.Find("Incr Bought").gameObject.SendMessage("OnClick");
		controls.transform.Find("Decr Free").gameObject.SendMessage("OnClick");
		Assert.Equal(100, ProductManager.Instance.AvailableBoughtLitku);
		Assert.Equal(Mathf.Max(0, free - 100), ProductManager.Instance.AvailableFreeLitku);
		controls.transform.Find("Reset").gameObject.SendMessage("OnClick");
		Assert.Equal(0, ProductManager.Instance.AvailableTotalLitku);
	}
}
