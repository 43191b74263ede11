/*
 * Drives MasterGUIController through screen switching, pause requests, level restart and the shop,
 * with the state machine reset to "startscreen" before and after each test. Screens come from
 * scenes registered in Engine.Scenes, and these scenes build chains of objects by name. ShowScreen
 * loads a scene over later steps, so the tests step the engine before they check roots, positions,
 * callbacks and the show and hide events. The pause tests watch Time.timeScale and
 * PauseModeChangedEvent as requester objects are destroyed or deactivated. The restart and shop
 * tests check the sent event records and the state changes.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoreScreenNavigationTests : GameTest
{
	public CoreScreenNavigationTests()
	{
		// The state is reset both here and in Dispose, so a state that one test leaves behind does
		// not carry into the next.
		BBStateMachine.ChangeState("startscreen");
	}

	public override void Dispose()
	{
		BBStateMachine.ChangeState("startscreen");
		base.Dispose();
	}

	// Registers a GUI scene whose objects stand at the path MasterGUIController looks up.
	static void RegisterScene(string sceneName, params string[] path)
	{
		// Each name becomes a child of the one before it, so "HUD", "Camera", "HUD Panel" gives
		// /HUD/Camera/HUD Panel.
		Engine.Scenes[sceneName] = delegate() {
			Transform parent = null;
			foreach (string name in path)
			{
				GameObject go = new GameObject(name);
				if (parent != null) go.transform.parent = parent;
				parent = go.transform;
			}
		};
	}

	static GameObject Root(MasterGUIController.UIScene s)
	{
		// GetSceneGO returns the deepest object of the chain, as the lookup of "/HUD/Camera/HUD
		// Panel" below shows, so the root is the first name in the path.
		return MasterGUIController.Instance.GetSceneGO(s).transform.root.gameObject;
	}

	[Fact]
	public void ShowScreenHidesTheScreenShownBeforeAndShowPreviousScreenGoesBack()
	{
		RegisterScene("HUD (IngameGUI)", "HUD", "Camera", "HUD Panel");
		RegisterScene("PausedPanel (IngameGUI)", "PausedPanel", "Camera", "Anchor", "PausedPanel");
		List<string> events = new List<string>();
		EnvironmentManager.ShowScreenAfterEvent += delegate(MasterGUIController.UIScene s) { events.Add("show " + s); };
		EnvironmentManager.HideScreenBeforeEvent += delegate(MasterGUIController.UIScene s) { events.Add("hide " + s); };
		MasterGUIController gui = MasterGUIController.Instance;

		int loaded = 0;
		gui.ShowScreen(MasterGUIController.UIScene.HUD, delegate { loaded++; });
		// The callback waits for the scene to load, and it has run after two steps.
		Assert.Equal(0, loaded);
		Engine.Step(2);
		Assert.Equal(1, loaded);
		Assert.True(Root(MasterGUIController.UIScene.HUD).activeSelf);
		Assert.Same(GameObject.Find("/HUD/Camera/HUD Panel"), gui.GetSceneGO(MasterGUIController.UIScene.HUD));

		gui.ShowScreen(MasterGUIController.UIScene.PausedScreen, delegate { loaded++; });
		Engine.Step(2);
		Assert.Equal(2, loaded);
		Assert.True(Root(MasterGUIController.UIScene.PausedScreen).activeSelf);
		// A hidden screen is both deactivated and moved to x = -10000, while the screen shown sits
		// at the origin.
		Assert.Equal(Vector3.zero, Root(MasterGUIController.UIScene.PausedScreen).transform.localPosition);
		Assert.False(Root(MasterGUIController.UIScene.HUD).activeSelf);
		Assert.Equal(new Vector3(-10000, 0, 0), Root(MasterGUIController.UIScene.HUD).transform.localPosition);

		gui.ShowPreviousScreen();
		Assert.True(Root(MasterGUIController.UIScene.HUD).activeSelf);
		Assert.Equal(Vector3.zero, Root(MasterGUIController.UIScene.HUD).transform.localPosition);
		Assert.False(Root(MasterGUIController.UIScene.PausedScreen).activeSelf);
		// When screens switch, the old screen's hide event fires before the new screen's show
		// event, and going back repeats that order.
		Assert.Equal(new List<string> { "show HUD", "hide HUD", "show PausedScreen", "hide PausedScreen", "show HUD" }, events);
	}

	[Fact]
	public void RequestPauseStopsTimeUntilTheRequesterIsGone()
	{
		List<bool> changes = new List<bool>();
		EnvironmentManager.PauseModeChangedEvent += delegate(bool paused) { changes.Add(paused); };
		GameObject requester = new GameObject("Dialog");

		// The pause takes effect over steps: after three, timeScale is 0 and one change (true) has
		// been raised.
		MasterGUIController.Instance.RequestPause(false, requester);
		Engine.Step(3);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(new List<bool> { true }, changes);
		Assert.Contains(Mixpanel.Sent, l => l.StartsWith("SendEvent Level paused"));

		// Destroying the only requester lifts the pause within two steps.
		Object.Destroy(requester);
		Engine.Step(2);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(new List<bool> { true, false }, changes);
		Assert.Contains(Mixpanel.Sent, l => l.StartsWith("SendEvent Level unpaused"));
	}

	[Fact]
	public void EveryActiveRequesterHoldsThePauseAndClearAnyPauseModeDropsThemAll()
	{
		List<bool> changes = new List<bool>();
		EnvironmentManager.PauseModeChangedEvent += delegate(bool paused) { changes.Add(paused); };
		MasterGUIController gui = MasterGUIController.Instance;
		// A null requester is rejected with an exception.
		Assert.Throws<System.Exception>(() => gui.RequestPause(false, null));
		GameObject shop = new GameObject("Shop");
		GameObject dialog = new GameObject("Dialog");
		gui.RequestPause(false, shop);
		gui.RequestPause(false, dialog);
		gui.RequestPause(false, dialog);
		Engine.Step();

		// Deactivating a requester releases it as destroying does, and the pause holds while any
		// requester is still active: deactivating dialog leaves shop holding the pause.
		dialog.SetActive(false);
		Engine.Step();
		Assert.Equal(0f, Time.timeScale);
		shop.SetActive(false);
		Engine.Step();
		Assert.Equal(1f, Time.timeScale);
		// Only one true and one false are recorded, however many requesters join or leave.
		Assert.Equal(new List<bool> { true, false }, changes);

		// Reactivating shop pauses again, so a deactivated requester stays on the list.
		// ClearAnyPauseMode then unpauses, and a new request whose dialog is made active pauses
		// once more, which gives the last three changes.
		shop.SetActive(true);
		Engine.Step();
		gui.ClearAnyPauseMode();
		Engine.Step();
		gui.RequestPause(false, dialog);
		dialog.SetActive(true);
		Engine.Step();
		Assert.Equal(new List<bool> { true, false, true, false, true }, changes);
	}

	[Fact]
	public void RestartLevelSendsItsAnalyticsAndReloadsTheLevelBehindTheFade()
	{
		int builds = 0;
		// The build count shows when the level scene is actually rebuilt.
		Engine.Scenes["Level_03"] = delegate() {
			builds++;
			new GameObject("Bird").AddComponent<PlayerBirdScript>();
		};
		Application.LoadLevel("Level_03");
		Engine.Step();
		GameObject failedImage = new GameObject("Failed");
		FadeBlack.Instance.levelFailedImage = failedImage;

		// RestartLevel sends its events with the source, marks the load as coming from the restart
		// button and shows the failed image at once. The level is rebuilt only later, within 40
		// steps here.
		MasterGUIController.Instance.RestartLevel(MasterGUIController.RestartSource.Pause);
		Assert.Contains(Mixpanel.Sent, l => l.StartsWith("SendEvent Level restarted") && l.Contains("\"from\":\"Pause\""));
		Assert.Contains(GA.Sent, l => l.StartsWith("Design Level:Restart"));
		Assert.Equal(LevelData.LevelLoadedFrom.RestartButton, LevelData.Instance.getLevelLoadedFrom());
		Assert.True(failedImage.activeSelf);
		Assert.Equal(1, builds);

		Engine.Step(40);
		Assert.Equal(2, builds);
		Assert.Equal("Level_03", Application.loadedLevelName);
		Assert.Equal(1f, FadeBlack.Instance.alpha);
	}

	// The shop's scene, with a Fuel tab whose selected look is the given object.
	internal static void RegisterShopScene(GameObject fuelSelected)
	{
		// The shop controller gets its parts from components on the root, and the Fuel tab shows
		// it is selected by activating its selectedState object.
		Engine.Scenes["ShopUI (IngameGUI)"] = delegate() {
			GameObject root = new GameObject("ShopUI");
			ShopController shop = root.AddComponent<ShopController>();
			shop.audioController = root.AddComponent<ShopAudioController>();
			shop.productBrowserController = root.AddComponent<ShopProductBrowserController>();
			shop.tabGroupController = root.AddComponent<ShopTabGroupController>();
			GameObject gold = new GameObject("InsufficientGold");
			gold.transform.parent = root.transform;
			shop.insufficientGoldController = gold.AddComponent<ShopInsufficientGoldController>();
			GameObject tab = new GameObject("FuelTab");
			tab.transform.parent = root.transform;
			ShopTabController fuel = tab.AddComponent<ShopTabController>();
			fuel.tab = ShopTabController.Tab.Fuel;
			fuel.selectedState = fuelSelected;
		};
	}

	[Fact]
	public void ShowShopOpensThePausingShopOnItsTabAndItsCloseButtonHidesIt()
	{
		GameObject fuelSelected = new GameObject("Selected");
		fuelSelected.SetActive(false);
		RegisterShopScene(fuelSelected);
		// The test starts from level_selection so it can check that closing the shop returns to
		// that state.
		BBStateMachine.ChangeState("level_selection");

		// ShowShop switches the state to "shop" and sends the opened event at once. The scene, the
		// selected tab and the pause follow within three steps.
		MasterGUIController.Instance.ShowShop(ShopTabController.Tab.Fuel);
		Assert.Equal("shop", BBStateMachine.CurrentState);
		Assert.Contains(Mixpanel.Sent, l => l.StartsWith("SendEvent Shop opened") && l.Contains("\"tab\":\"Fuel\""));
		Engine.Step(3);
		Assert.NotNull(ShopController.Instance);
		Assert.True(fuelSelected.activeSelf);
		Assert.Equal(0f, Time.timeScale);

		// Closing removes the ShopUI root, restores the earlier state and sets timeScale back to 1
		// within two steps.
		ShopController.Instance.OnCloseButtonClicked();
		Engine.Step(2);
		Assert.Null(GameObject.Find("/ShopUI"));
		Assert.Equal("level_selection", BBStateMachine.CurrentState);
		Assert.Contains(Mixpanel.Sent, l => l.StartsWith("SendEvent Shop closed"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheHistoryKeepsOneEntryForARepeatedScreenAndAScreenMissingFromItsSceneIsAnError()
	{
		RegisterScene("HUD (IngameGUI)", "HUD", "Camera", "HUD Panel");
		RegisterScene("PausedPanel (IngameGUI)", "PausedPanel", "Camera", "Anchor", "PausedPanel");
		RegisterScene("FriendManager (IngameGUI)", "FriendManager");
		MasterGUIController gui = MasterGUIController.Instance;
		int called = 0;
		gui.ShowScreen(MasterGUIController.UIScene.HUD, null);
		Engine.Step(2);
		// Showing the screen that is already on top runs the callback at once, without a step, and
		// adds no history entry. So one ShowPreviousScreen from PausedScreen reaches HUD, and a
		// second one throws ArgumentOutOfRangeException.
		gui.ShowScreen(MasterGUIController.UIScene.HUD, delegate { called++; });
		Assert.Equal(1, called);
		gui.ShowScreen(MasterGUIController.UIScene.PausedScreen, null);
		Engine.Step(2);

		gui.ShowPreviousScreen();
		Assert.True(Root(MasterGUIController.UIScene.HUD).activeSelf);
		Assert.Throws<System.ArgumentOutOfRangeException>(() => gui.ShowPreviousScreen());

		// The FriendManager scene builds only a root with no object at the path the controller
		// looks for. The load logs "Couldn't load scene", the callback never runs and GetSceneGO
		// stays null.
		gui.ShowScreen(MasterGUIController.UIScene.FriendManager, delegate { called++; });
		Engine.Step(2);
		Assert.Equal(1, called);
		Assert.Contains(logged, l => l.Contains("Couldn't load scene: FriendManager"));
		Assert.Null(gui.GetSceneGO(MasterGUIController.UIScene.FriendManager));
	}
}
