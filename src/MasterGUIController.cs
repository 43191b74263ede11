/*
 * Manages the in-game GUI through one persistent instance: screens kept in additively loaded
 * scenes, pausing, navigation between full scenes, and the blurred camera background. ShowScreen
 * loads a screen's scene the first time it is needed, then hides every other visible screen and
 * shows the requested one, recording it in a history that ShowPreviousScreen pops. Pausing is
 * polled: RequestPause only records a requester GameObject, and each Update decides from the
 * active requesters whether to stop time, run a resume countdown or restart time. The navigation
 * methods record where the player came from, and the loaded scenes read this back through the
 * getters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LORNEREX;
using Debug = LORNEREX.Debug;

/// <summary>
/// Controls all GUI stuff (HUD, Pause Screen, Level Cleared Screen etc)
/// </summary>
public class MasterGUIController : MonoBehaviour
{
    public const string LEVEL_SELECTION_SCENE_NAME = "LevelMap";
    
    /// <summary>
    /// Used in two ways: as the additive scene behind UIScene.TreasureUI, and as the scene
    /// ShowTreasureGUI loads through FadeBlack.
    /// </summary>
    public const string TREASURE_GUI_SCENE_NAME = "TreasureUI (IngameGUI)";

    /// <summary>
    /// RestartLevel sends this in its analytics and uses it to choose the fade image: LevelCleared
    /// fades through the level-completed image, and the other values fade through the level-failed
    /// image.
    /// </summary>
    public enum RestartSource
    {
        Game,
        Pause,
        LevelCleared,
    }

    // Scene transition api
    // Add values to "UIScene" for new scenes
    // Remember to add them to the scene_inits.
    public enum UIScene
    {
        HUD,
        LevelCleared,
        PausedScreen,
        FriendManager,
        EmptyPanel, //for showing shop, treasure gui and level selection
        TreasureUI,
    }

    /// <summary>
    /// Set by ShowBeaconIsland, AppLoaded by default from Awake, and read back through
    /// getComingToBeaconIslandFrom.
    /// </summary>
    public enum ComingToBeaconIslandFrom
    {
        AppLoaded,
        Tutorial,
        LevelMap,
        Shop,
    }

    /// <summary>
    /// EndScreenShowTreasure is the only value for which ShowLevelSelectionGUI does not also show
    /// the EmptyPanel screen.
    /// </summary>
    public enum ComingToLevelMapFrom
    {
        Level,
        EndScreen,
        EndScreenShowTreasure,
        MainMenu,
        TreasureView,
        Shop,
        Tutorial,
    }

    /// <summary>
    /// LeaveTutorialIsland goes to the beacon island for Bootstrap and to the level map for
    /// LevelMap.
    /// </summary>
    public enum ComingToTutorialFrom
    {
        Bootstrap,
        LevelMap,
    }

    /// <summary>
    /// The type of callback ShowScreen runs once the screen is shown. It may be null.
    /// </summary>
    public delegate void VoidDelegate();

    private static MasterGUIController _instance;
    /// <summary>
    /// One entry per UIScene value, all six registered in Awake, so lookups by any enum value
    /// succeed. An entry's go stays null until the scene has been loaded and its panel found.
    /// </summary>
    private Dictionary<UIScene, UISceneSettings> sceneDict;
    /// <summary>
    /// Screens in the order they were shown, most recent last. Two equal entries never sit next to
    /// each other.
    /// </summary>
    private List<UIScene> sceneHistory;

    /// <summary>
    /// Awake changes this shared static format to show no decimals and to group digits with a
    /// space, so every user sees those settings. For example, 1234567 formatted with "N" gives "1
    /// 234 567". The culture is created with user overrides off, so its format is writable.
    /// </summary>
    public static readonly System.Globalization.NumberFormatInfo numberFormatInfo = new CultureInfo("en-US", false).NumberFormat;

    /// <summary>
    /// Creates the controller on first access, on a GameObject that survives scene loads.
    /// AddComponent runs Awake right away, so the dictionaries and lists exist before the instance
    /// is returned.
    /// </summary>
    public static MasterGUIController Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject newGo = new GameObject("MasterGUIController");
                DontDestroyOnLoad(newGo);
                _instance = newGo.AddComponent<MasterGUIController>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        // Init Pause mode
        _pauseState = PauseState.None;

        // These settings must be in place before any code formats numbers with numberFormatInfo.
        numberFormatInfo.NumberDecimalDigits = 0;
        numberFormatInfo.NumberGroupSeparator = " ";

        // Init scene handling, level grades etc
        sceneHistory = new List<UIScene>();
        // Screens must be registered here before ShowScreen or GetSceneGO is called, or the
        // lookups throw.
        sceneDict = new Dictionary<UIScene, UISceneSettings>();

        // GameObject paths are relative to '/' because when loading them with LoadLevelAdditive
        // they become top-level objects (root objects)
        AddSceneSetting(UIScene.HUD, "HUD (IngameGUI)", "/HUD/Camera/HUD Panel");
        AddSceneSetting(UIScene.LevelCleared, "LevelClearedPanel (IngameGUI)", "/LevelClearedPanel/Camera/Anchor/LevelClearedPanel");
        AddSceneSetting(UIScene.PausedScreen, "PausedPanel (IngameGUI)", "/PausedPanel/Camera/Anchor/PausedPanel");
        AddSceneSetting(UIScene.EmptyPanel, "EmptyPanel (IngameGUI)", "/EmptyPanel");
        AddSceneSetting(UIScene.FriendManager, "FriendManager (IngameGUI)", "/FriendManagerPanel/Camera/Anchor/FriendManagerPanel");
        AddSceneSetting(UIScene.TreasureUI, TREASURE_GUI_SCENE_NAME, "/Treasure View Holder/Treasure View Root/Camera/Treasure View Panel");

        // This component will be present on DontDestoyOnLoad object, which will be instantiated the first time MasterGuiController is loaded
        // This will draw debug stuff all the time, so we need to disable it explicitly
        HUDFPS hudfps = gameObject.AddComponent<HUDFPS>();
        hudfps.startRect = new Rect(20f, 200f, 75f, 50f);
        hudfps.updateColor = true;
        hudfps.allowDrag = true;
        hudfps.frequency = 0.5f;
        hudfps.nbDecimal = 1;
        hudfps.enabled = false;

        // Default
        comingToBeaconIslandFrom = ComingToBeaconIslandFrom.AppLoaded;

        // Starts true, so the first pause ends with a countdown even if its requester passed
        // false.
        _pauseRequesters = new List<GameObject>();

        _returnWithCountdownFromPause = true;
    }

    /// <summary>
    /// A second call with the same screen replaces the earlier settings.
    /// </summary>
    private void AddSceneSetting(UIScene s, string sceneName, string goPath)
    {
        UISceneSettings uiss = new UISceneSettings();
        uiss.sceneName = sceneName;
        uiss.goPath = goPath;

        sceneDict[s] = uiss;
    }

    public static bool IsRetina()
    {
        // For example, a height of 1536 pixels returns true and 1080 returns false.
        return Screen.height >= 1536;
    }

    /// <summary>
    /// Unlike Instance, this never creates the controller.
    /// </summary>
    public static bool IsInstantiated()
    {
        return _instance != null;
    }


    /// <summary>
    /// Shows the screen GO associated with the given enum value.
    /// </summary>
    public void ShowScreen(UIScene s, VoidDelegate loadedCallback)
    {
        // sceneJustLoaded starts true, so the first ShowScreen after it is set skips closing
        // popups and clears the flag. Every later call closes popups and dialogs first.
        if (this.sceneJustLoaded)
        {
            LORNEREX.Debug.LogTrace("Setting sceneJustLoaded to false, before showing screen " + s, LORNEREX.Debug.cat.IngameGUI, base.gameObject);
            this.sceneJustLoaded = false;
        }
        else
        {
            LORNEREX.Debug.LogTrace("Force closing popups for scene " + s, LORNEREX.Debug.cat.IngameGUI, base.gameObject);
            this.ForceClosePopUpsAndDialogs();
        }

        // When the scene is not loaded yet, this call returns before the screen appears, and
        // loadedCallback runs later from the coroutine.
        if (sceneDict[s].go == null)
        {
            Debug.LogInfo(s + " is not loaded, trying to load it", Debug.cat.IngameGUI);
            StartCoroutine(WaitForGUISceneToLoadCoroutine(s, loadedCallback));
            Debug.LogInfo("111111111111", Debug.cat.IngameGUI);
        }
        else
        {
            Debug.LogDebug(s + " is already loaded", Debug.cat.IngameGUI);
            HandleHidingAndShowingCurrentAndPreviousScreen(s, loadedCallback);
        }
    }

    /// <summary>
    /// Loads the screen's scene additively at low background priority, finds the panel by its
    /// absolute path, and deactivates the root so the show sequence runs on it. The priority stays
    /// Low after the load. If the panel is not found, the exception ends the coroutine, and neither
    /// the show nor the callback happens.
    /// </summary>
    private IEnumerator WaitForGUISceneToLoadCoroutine(UIScene s, VoidDelegate loadedCallback)
    {
        Debug.LogInfo(sceneDict[s].sceneName + " 2222222222222", Debug.cat.IngameGUI);
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        AsyncOperation ao = Application.LoadLevelAdditiveAsync(sceneDict[s].sceneName);
        yield return ao;
        Debug.LogDebug("Scene loaded: " + s, Debug.cat.IngameGUI);
        sceneDict[s].go = GameObject.Find(sceneDict[s].goPath);

        if (sceneDict[s].go == null)
        {
            throw new System.Exception("Couldn't load scene: " + s);
        }

        // Hide it
        sceneDict[s].rootGO.SetActive(false);
        // The root is inactive at this point, so the show branch runs for a freshly loaded screen.
        HandleHidingAndShowingCurrentAndPreviousScreen(s, loadedCallback);
    }

    /// <summary>
    /// Hides every other loaded screen whose panel is active, then shows s, adds it to the history
    /// and runs the callback. Both ShowScreen paths end here.
    /// </summary>
    private void HandleHidingAndShowingCurrentAndPreviousScreen(UIScene s, VoidDelegate loadedCallback)
    {
        foreach (KeyValuePair<UIScene, UISceneSettings> kvp in sceneDict)
        {
            if (kvp.Value.go == null)
            {
                continue;
            }

            // Visibility is read from the panel's own active flag, not from the root's.
            bool isVisible = sceneDict[kvp.Key].go.activeSelf;
            bool isNext = kvp.Key == s;

            if (!isNext && isVisible)
            {
                // If it's not the next screen, and it's visible, hide it
                // Fire event on all panels, so special panels will be able to listen
                EnvironmentManager.FireHideScreenBeforeEvent(kvp.Key);

                // Fire event on the root go first. We need to find the root GO, because not all IngameGUI scenes' panels are the root object
                sceneDict[kvp.Key].rootGO.BroadcastMessage("OnHideScreenBefore", SendMessageOptions.DontRequireReceiver);

                // This is a universal way to hide a GUI screen: We just move it far away

                // Move it, instead to hide it
                sceneDict[kvp.Key].rootGO.transform.localPosition = new Vector3(-10000, 0, 0);
                // Deactivation comes after the broadcast because BroadcastMessage reaches only
                // active objects.
                sceneDict[kvp.Key].rootGO.SetActive(false);
            }
        }

        // When the root is already active, no show events fire, but the history update and
        // callback below still run.
        if (sceneDict[s].rootGO.activeSelf)
        {
            Debug.LogWarning("Not showing '" + s + "', because it's already visible", Debug.cat.IngameGUI);
        }
        else
        {
            // Restore position
            sceneDict[s].rootGO.SetActive(true);

            // Fire event on all panels, so special panels will be able to listen
            EnvironmentManager.FireShowScreenBeforeEvent(s);

            // Receivers of OnShowScreenBefore see the root active but still at its previous
            // position. It reaches the origin only before OnShowScreenAfter.
            sceneDict[s].rootGO.BroadcastMessage("OnShowScreenBefore", SendMessageOptions.DontRequireReceiver);

            // Move it
            sceneDict[s].rootGO.transform.localPosition = Vector3.zero;

            EnvironmentManager.FireShowScreenAfterEvent(s);
            sceneDict[s].rootGO.BroadcastMessage("OnShowScreenAfter", SendMessageOptions.DontRequireReceiver);
        }

        // Do not allow adding same screen to the end
        if (sceneHistory.Count > 0
            && sceneHistory[sceneHistory.Count - 1] == s)
        {
            // Don't do anything
        }
        else
        {
            sceneHistory.Add(s);
        }

        if (loadedCallback != null)
        {
            // Runs at once for a loaded screen, or after the asynchronous load for a new one.
            loadedCallback();
        }
    }

    /// <summary>
    /// Needs at least two history entries; with fewer, the removals or the index throw. For
    /// example, [HUD, PausedScreen] becomes [] and then [HUD] again once ShowScreen adds the shown
    /// screen back.
    /// </summary>
    public void ShowPreviousScreen()
    {
        // Remove current screen
        sceneHistory.RemoveAt(sceneHistory.Count - 1);

        // Get last screen
        UIScene lastScreen = sceneHistory[sceneHistory.Count - 1];

        // Remove it, because we'll add it again during showing the screen
        sceneHistory.RemoveAt(sceneHistory.Count - 1);

        // Show it 
        ShowScreen(lastScreen, delegate
            {
            });
    }

    public GameObject GetSceneGO(UIScene s)
    {
        // Null until the screen's scene has been loaded.
        return sceneDict[s].go;
    }

    #region Pausing control

    /// <summary>
    /// None means time runs; Pause means time scale is 0; Countdown means time is still stopped
    /// while IngameGUIUpdate counts down before calling LeavePauseState.
    /// </summary>
    public enum PauseState
    {
        None,
        Pause,
        Countdown,
    }

    private PauseState _pauseState;

    /// <summary>
    /// Public, so other code can set it to skip popup closing on the next ShowScreen.
    /// </summary>
    public bool sceneJustLoaded = true;

    // Private list that holds all pause requesters
    private List<GameObject> _pauseRequesters;

    /// <summary>
    /// Once set by any requester it stays set until a countdown starts or the pause is left.
    /// </summary>
    private bool _returnWithCountdownFromPause;


    /// <summary>
    /// The level is started only after the HUD is shown and its updater reports that it has
    /// started.
    /// </summary>
    public void LevelStarted()
    {
        ShowScreen(UIScene.HUD, delegate
            {
                StartCoroutine(waitForHUDStartsAndLaunchLevel());
            });
    }

    /// <summary>
    /// Polls at the end of each frame, which still happens while time scale is 0, until the HUD
    /// updater exists and has started. It then waits one more frame, starts the level and fades in
    /// over 0.5 seconds.
    /// </summary>
    private IEnumerator waitForHUDStartsAndLaunchLevel()
    {
        while (IngameGUIUpdate.Instance == null)
        {
            Debug.LogInfo("waiting1", Debug.cat.IngameGUI);
            yield return new WaitForEndOfFrame();
        }
        while (!IngameGUIUpdate.Instance.isStarted())
        {
            Debug.LogInfo("waiting2", Debug.cat.IngameGUI);
            
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        Debug.LogInfo("done waiting", Debug.cat.IngameGUI);
        IngameGUIUpdate.Instance.OnLevelStart();
        Debug.LogInfo("done waiting2", Debug.cat.IngameGUI);
        FadeBlack.Instance.fadeIn(0.5f,null);
        Debug.LogInfo("done waiting3", Debug.cat.IngameGUI);
        
    }

    /// <summary>
    /// Requests that the game mode is changed to "Pause Mode"
    /// </summary>
    public void RequestPause(bool returnWithCountdown, GameObject requesterGO)
    {
        // A null requester could never count as active, so it is rejected at once.
        if (requesterGO == null)
        {
            throw new System.Exception("Pause requester is NULL");
        }

        // Passing false never clears an earlier true, so any requester asking for a countdown gets
        // one.
        if (returnWithCountdown)
        {
            _returnWithCountdownFromPause = true;
        }

        // Add to list
        if (!_pauseRequesters.Contains(requesterGO))
        {
            // The pause itself begins on the next Update, when PauseUpdateHandler sees this active
            // requester.
            _pauseRequesters.Add(requesterGO);
        }

    }

    /// <summary>
    /// This is only used in emergency-cases
    /// </summary>
    public void ClearAnyPauseMode()
    {
        // Does nothing while time runs, so listed requesters then stay in the list.
        if (_pauseState != PauseState.None)
        {
            Debug.LogWarning("ClearAnyPauseMode called, current pause mode is " + _pauseState, Debug.cat.IngameGUI);
            LeavePauseState();

            // The requesters are cleared after leaving the pause so that the next Update does not
            // pause again.
            _pauseRequesters.Clear();

            _returnWithCountdownFromPause = false;
        }
    }

    /// <summary>
    /// Runs every frame. None becomes Pause when any requester is active. Pause ends when none is
    /// active, through a countdown if one was requested and the game is in "level_playing", or
    /// immediately otherwise. Countdown is handled by neither branch, so new requesters do not
    /// pause again until the countdown's callback has left the pause.
    /// </summary>
    private void PauseUpdateHandler()
    {
        // Check if pause is requested
        bool anyRequesters = false;

        for (int i = 0; i < _pauseRequesters.Count; i++)
        {
            GameObject go = _pauseRequesters[i];

            // A destroyed GameObject compares equal to null here, so destroying a requester, such
            // as the shop root, releases its pause.
            if (go != null && go.activeInHierarchy)
            {
                anyRequesters = true;
            }
        }


        if (anyRequesters)
        {
            // If pause hasn't been activated, set it
            if (_pauseState == PauseState.None)
            {
                BBMisc.SetTimeScale(0f);
                _pauseState = PauseState.Pause;

                // Send analytics
                Analytics.SendEventAll(new AnalyticsObject("Level paused", "level", LevelData.CurrentLevelDescriptiveName));

                // The design event carries the player's position, so it is sent only when a player
                // exists.
                if (PlayerBirdScript.Instance != null)
                {
                    Analytics.SendGADesignEvent("Level:Pause", 0.0f, PlayerBirdScript.Instance.transform.position, false);
                }

                // Fire event
                EnvironmentManager.FirePauseModeChangedEvent(true);
            }
            // Otherwise keep it going on
            else
            {
                // Keep paused
            }
        }
        else
        {
            // If no pause requesters left, return to previous mode
            if (_pauseState == PauseState.None)
            {
                // This branch means that the game hasn't been paused
            }
            else if (_pauseState == PauseState.Pause)
            {

               // Outside active play, such as in the shop or menus, the pause ends without a
               // countdown.
               bool isPlaying = BBStateMachine.CurrentState == "level_playing";

                // Call IngameGUI.. to do a counter stuff

                if (_returnWithCountdownFromPause && isPlaying)
                {
                    // Clearing the flag first means a later pause gets no countdown unless a
                    // requester asks for one again.
                    _returnWithCountdownFromPause = false;
                    _pauseState = PauseState.Countdown;
                    IngameGUIUpdate.Instance.ResumeFromPause(delegate
                                                                 {
                                                                     // Now we are unpaused!
                                                                     LeavePauseState();
                                                                 });
                }
                else
                {
                    // Now we are unpaused!
                    LeavePauseState();
                }
            }
        }
    }

    /// <summary>
    /// The single exit from pausing: it restarts time at scale 1, resets the countdown flag, and
    /// reports the unpause through analytics and the pause event.
    /// </summary>
    private void LeavePauseState()
    {
        BBMisc.SetTimeScale(1f);

        _pauseState = PauseState.None;

        _returnWithCountdownFromPause = false;

        Analytics.SendEventAll(new AnalyticsObject("Level unpaused", "level", LevelData.CurrentLevelDescriptiveName));

        // Fire event
        EnvironmentManager.FirePauseModeChangedEvent(false);

    }
    #endregion

    /// <summary>
    /// Each controller is closed only if its instance exists.
    /// </summary>
    public void ForceClosePopUpsAndDialogs()
    {
        if (SpeechPopupController.Instance != null)
        {
            SpeechPopupController.Instance.ForceClosePopUps(false);
        }

        if (DialogManagerController.Instance != null)
        {
            DialogManagerController.Instance.ForceCloseDialogs();
        }
    }

    /// <summary>
    /// Sends a restart event with the level, each booster as "True" or "False", consumed litku and
    /// equipment. It records the restart, marks the level as loaded from the restart button, and
    /// reloads the current scene by name through a fade.
    /// </summary>
    public void RestartLevel(RestartSource aSource)
    {
        Debug.Log("Analytics to MIXPANEL");
        List<string> selectedBoosters = PlayerData.Instance.GetSelectedBoosters();
        AnalyticsObject analyticsObject = new AnalyticsObject("Level restarted");
        analyticsObject.AddProperty("from", aSource.ToString());
        analyticsObject.AddProperty("level", LevelData.CurrentLevelDescriptiveName);
        analyticsObject.AddProperty("booster_magnet", selectedBoosters.Contains("booster_magnet").ToString());
        analyticsObject.AddProperty("booster_helium", selectedBoosters.Contains("booster_helium").ToString());
        analyticsObject.AddProperty("booster_springs", selectedBoosters.Contains("booster_springs").ToString());
        analyticsObject.AddProperty("booster_acceleration", selectedBoosters.Contains("booster_acceleration").ToString());
        analyticsObject.AddProperty("booster_speed", selectedBoosters.Contains("booster_speed").ToString());
        analyticsObject.AddProperty("litku_used", ProductManager.Instance.LitkuConsumedDuringLevel);
        analyticsObject.AddProperty("hat", PlayerData.OwnUser.CurrentHat);
        analyticsObject.AddProperty("fender", PlayerData.OwnUser.CurrentFender);
        analyticsObject.AddProperty("bobopult", PlayerData.OwnUser.CurrentBobopult);

        Analytics.SendEventAll(analyticsObject);

        //Send restart event for retention analytics
        PlayerData.Instance.SaveRestartEvent();

        PlayerData.Instance.PlayerAnalyticsData.SendLitkuUsedInLevelAnalytics();

        Debug.Log("Analytics to GA");
        Analytics.SendGADesignEvent("Level:Restart", 0.0f, PlayerBirdScript.Instance.transform.position, false);

        // Restart
        LevelData.Instance.setLevelLoadedFrom(LevelData.LevelLoadedFrom.RestartButton);

        if (aSource == RestartSource.LevelCleared)
        {
            FadeBlack.Instance.FadeToLevelCompletedAndLoadLevelAsync(Application.loadedLevelName, 0.5f);
        }
        else
        {
            FadeBlack.Instance.FadeToLevelFailedAndLoadLevelAsync(Application.loadedLevelName, 0.5f);
        }
    }

    /// <summary>
    /// These three load helpers fade over 0.5 seconds and load asynchronously; they differ only in
    /// the image shown during the fade.
    /// </summary>
    public void LoadLevel(string aID)
    {
        FadeBlack.Instance.FadeToBlackAndLoadLevelAsync(aID, 0.5f);
    }

    public void LoadLevelCompletedImage(string aID)
    {
        FadeBlack.Instance.FadeToLevelCompletedAndLoadLevelAsync(aID, 0.5f);
    }

    public void LoadLevelFailedImage(string aID)
    {
        FadeBlack.Instance.FadeToLevelFailedAndLoadLevelAsync(aID, 0.5f);
    }

    /// <summary>
    /// The score is passed to the panel's LevelClearedGUIScript only after the screen is shown, so
    /// the panel has been loaded by then.
    /// </summary>
    public void LevelCompleted(GameScore gameScore)
    {

        ShowScreen(UIScene.LevelCleared, delegate
            {
                GetSceneGO(UIScene.LevelCleared).GetComponent<LevelClearedGUIScript>().LevelCompleted(gameScore);
            });
    }

    public void ShowDebugScreen()
    {
        BBMisc.LoadAdditive("DebugScreenUI (IngameGUI)");
    }

    public void HideDebugScreen()
    {
        // Hides by destroying the root object of the debug scene. It does nothing if that object
        // is absent.
        GameObject go = GameObject.Find("/DebugScreenUI");

        if (go != null)
        {
            GameObject.Destroy(go);
        }
    }

	public void ShowSideDebugScreen()
	{
        BBMisc.LoadAdditive("DebugSideScreen (IngameGUI)");
	}

    /// <summary>
    /// The coming to beacon island from.
    /// </summary>
    private ComingToBeaconIslandFrom comingToBeaconIslandFrom;

    /// <summary>
    /// The coming to tutorial island from.
    /// </summary>
    private ComingToTutorialFrom comingToTutorialFrom;

    /// <summary>
    /// The coming to level map from.
    /// </summary>
    private ComingToLevelMapFrom comingToLevelMapFrom;

    /// <summary>
    /// The show treasure map for stage.
    /// </summary>
    private Stage showTreasureMapForStage;

    /// <summary>
    /// If a shop already exists, it only switches the tab. Otherwise it closes popups, moves the
    /// state machine to "shop", records the current level index (or -1 without a level), reports
    /// analytics, and loads the shop scene additively.
    /// </summary>
    public void ShowShop(ShopTabController.Tab tab)
    {
        EventDelegate.Add(ShopController.onShopOpened, () =>
            {
                LORNEREX.Debug.LogDebug("Got ShopController.onShopOpened event", Debug.cat.IngameGUI);
            });

        // If instance exists already, its an error
        if (ShopController.Instance != null)
        {
            ShopController.Instance.ShowTab(tab);
            LORNEREX.Debug.LogWarning("Shop was already open?", Debug.cat.IngameGUI);
            return;
        }

        ForceClosePopUpsAndDialogs();

        BBStateMachine.ChangeState("shop");

        if (LevelData.Instance.CurrentLevel != null)
        {
            // The shop's origin is stored as the current level's index.
            LevelData.Instance.setShopLoadedFrom(LevelData.Instance.CurrentLevel.Index);
        }
        else
        {
            LevelData.Instance.setShopLoadedFrom(-1);
        }

        AnalyticsObject shopOpenedObject = new AnalyticsObject("Shop opened", "tab", tab.ToString());
        shopOpenedObject.AddProperty("level", LevelData.CurrentLevelDescriptiveName);
        Analytics.SendEventAll(shopOpenedObject);

        Analytics.SendGADesignEvent("Navigation:Shop", false);

        // Load
        Application.LoadLevelAdditive("ShopUI (IngameGUI)");
        // The shop controller is set up in a coroutine, after its scene has had time to appear.
        StartCoroutine(ShowShopCoroutine(tab));
    }

    /// <summary>
    /// Waits two frame ends so ShopController.Instance exists, then makes the shop a pause
    /// requester with countdown and wires its close button to HideShop.
    /// </summary>
    private IEnumerator ShowShopCoroutine(ShopTabController.Tab tab)
    {
        // Wait for the GUI to be loaded
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Destroying the shop root in HideShop removes this requester, so the pause ends on the
        // following Update.
        Instance.RequestPause(true, ShopController.Instance.gameObject);

        ShopController.Instance.ShowTab(tab);
        EventDelegate.Add(ShopController.Instance.onCloseButtonClicked, () =>
        {
            HideShop();
        });
    }

    /// <summary>
    /// Destroys the whole shop hierarchy from its root and returns the state machine to the state
    /// it had before "shop".
    /// </summary>
    public void HideShop()
    {
        GameObject.Destroy(ShopController.Instance.transform.root.gameObject);

        BBStateMachine.ReturnToPreviousState();

        Analytics.SendEventAll(new AnalyticsObject("Shop closed"));
    }

    /// <summary>
    /// Shows the tutorial island.
    /// </summary>
    public void ShowTutorialIsland(ComingToTutorialFrom comingToTutorialFrom)
    {
        // The stored origin decides where LeaveTutorialIsland goes afterwards.
        this.comingToTutorialFrom = comingToTutorialFrom;

        BBStateMachine.ChangeState("tutorial");
        GA.SettingsGA.SetCustomArea ("Tutorial");
        FadeBlack.Instance.FadeToBlackAndLoadLevelAsync("Level_00_tutorial", 0.5f);
    }
    /// <summary>
    /// Leaves the tutorial island.
    /// </summary>
    public void LeaveTutorialIsland(bool skipped)
    {
        if (comingToTutorialFrom == ComingToTutorialFrom.Bootstrap)
        {
            ShowBeaconIsland(ComingToBeaconIslandFrom.Tutorial);
        }
        else
        {
            ShowLevelSelectionGUI(MasterGUIController.ComingToLevelMapFrom.Tutorial);
        }
    }

    /// <summary>
    /// Shows the beacon island
    /// </summary>
    public void ShowBeaconIsland(ComingToBeaconIslandFrom comingToBeaconIslandFrom)
    {
        // Read back by the beacon island through getComingToBeaconIslandFrom.
        this.comingToBeaconIslandFrom = comingToBeaconIslandFrom;

        FadeBlack.Instance.FadeToBlackAndLoadLevelAsync("Beacon_Island", 0.5f);

        // analytics
        Analytics.SendGADesignEvent("Navigation:Main Menu", false);
    }

    public ComingToBeaconIslandFrom getComingToBeaconIslandFrom()
    {
        return comingToBeaconIslandFrom;
    }
    /// <summary>
    /// Shows the level selection GUI.
    /// </summary>
    public void ShowLevelSelectionGUI(ComingToLevelMapFrom aComingToLevelMapFrom, Stage aStage = null)
    {
        comingToLevelMapFrom = aComingToLevelMapFrom;
        showTreasureMapForStage = aStage;

        // Time scale is set directly here, so _pauseState keeps its value.
        BBMisc.SetTimeScale (1f);

        BBStateMachine.ChangeState("level_selection");

        FadeBlack fadeBlack = FadeBlack.Instance;
        if (fadeBlack != null)
        {
            FadeBlack.Instance.FadeToBlackAndLoadLevelAsync(LEVEL_SELECTION_SCENE_NAME, 0.5f);
        }
        else
        {
            LORNEREX.Debug.LogWarning("MasterGUIController.ShowLevelSelectionGUI(): 'fadeBlack' is null", Debug.cat.IngameGUI);
        }
        

        // Analytics
        Analytics.SendGADesignEvent("Navigation:Level Selection", false);
        if (aComingToLevelMapFrom != ComingToLevelMapFrom.EndScreenShowTreasure)
        {
            this.ShowScreen(UIScene.EmptyPanel, delegate
            {
            });
        }
        
    }

    public ComingToLevelMapFrom getComingToLevelMapFrom()
    {
        return comingToLevelMapFrom;
    }

    public Stage getShowTreasureMapForStage()
    {
        return showTreasureMapForStage;
    }

    /// <summary>
    /// Shows the treasure GUI.
    /// </summary>
    public void ShowTreasureGUI()
    {
        BBMisc.SetTimeScale (1f);

        BBStateMachine.ChangeState("treasure_ui");

        FadeBlack fadeBlack = FadeBlack.Instance;
        if (fadeBlack != null)
        {
            FadeBlack.Instance.FadeToBlackAndLoadLevelAsync(TREASURE_GUI_SCENE_NAME, 0.5f);
        }
        else
        {
            LORNEREX.Debug.LogWarning("MasterGUIController.ShowLevelSelectionGUI(): 'fadeBlack' is null", Debug.cat.IngameGUI);
        }
        

        this.ShowScreen(UIScene.EmptyPanel, delegate
        {
        });
    }


    #region Blur-background control


    public void ToggleBackgroundBlur()
    {
        if (IsBackgroundBlurred())
        {
            FadeOutBlurredBackground();
        }
        else
        {
            FadeInBlurredBackground();
        }
    }

    /// <summary>
    /// Returns false when there is no main camera or it has no BlurEffect.
    /// </summary>
    public bool IsBackgroundBlurred()
    {
        BlurEffect blur = getMainCameraBlurEffect();

        if (blur == null)
        {
            return false;
        }

        return blur.enabled;
    }

    /// <summary>
    /// Without a main camera or BlurEffect it logs an error and leaves everything unchanged, as
    /// does FadeOutBlurredBackground.
    /// </summary>
    public void FadeInBlurredBackground()
    {
        BlurEffect blur = getMainCameraBlurEffect();

        if (blur == null)
        {
            Debug.LogError("There is no Main Camera OR there is no BlurEffect, wont fade blur in", Debug.cat.IngameGUI);
            return;
        }
        blur.enabled = true;

    }

    public void FadeOutBlurredBackground()
    {
        BlurEffect blur = getMainCameraBlurEffect();

        if (blur == null)
        {
            Debug.LogError("There is no Main Camera OR there is no BlurEffect, wont fade blur out", Debug.cat.IngameGUI);
            return;
        }
        blur.enabled = false;
    }

    /// <summary>
    /// Returns the cam blur effect component which is attached to Main Camera, can be NULL if missing
    /// </summary>
    /// <returns>The cam blur effect.</returns>
    private BlurEffect getMainCameraBlurEffect()
    {
        if (Camera.main == null)
        {
            return null;
        }
        
        GameObject cam = Camera.main.gameObject;
        BlurEffect blur = cam.GetComponent<BlurEffect>();
        return blur;
    }

    /// <summary>
    /// Set by both blur methods below. LeaveBlurredBackgroundMode needs it set, or it throws.
    /// </summary>
    private Camera blurredMainCamera;

    /// <summary>
    /// Renders the main camera once, with a single blur iteration, into a new 256 by 256 texture
    /// with a 24-bit depth buffer. It then restores the camera target and the active render texture
    /// and returns the texture, which this method does not release. It needs a main camera with a
    /// BlurEffect. Afterwards the blur stays disabled with its iterations at 1.
    /// </summary>
    public Texture TakeBlurredLevelScreenshot()
    {
        Debug.Log("TakeBlurredLevelScreenshot", Debug.cat.IngameGUI);
        blurredMainCamera = Camera.main;

        Texture txt;

        RenderTexture tempRT = new RenderTexture(256, 256, 24, RenderTextureFormat.Default);
        tempRT.name = "Blurred Level Screenshot";
        RenderTexture backupRT = RenderTexture.active;
        RenderTexture.active = tempRT;

        blurredMainCamera.targetTexture = tempRT;

        // Pump up the blur iterationm, we need blur for the level failed screen
        BlurEffect blur = getMainCameraBlurEffect();
        blur.iterations = 1;
        blur.enabled = true;

        blurredMainCamera.Render();

        // Turn off, we don't need blur when entering levels
        blur.enabled = false;
        blurredMainCamera.targetTexture = null;
        RenderTexture.active = backupRT;
        txt = tempRT;


        return txt;
    }

    /// <summary>
    /// Same capture as above but at 512 by 512 without a depth buffer, keeping the blur's iteration
    /// count. It then disables the main camera, so the returned texture stands in for the scene
    /// until LeaveBlurredBackgroundMode enables that camera again.
    /// </summary>
    public Texture EnterBlurredBackgroundMode()
    {
        Debug.Log("EnterBlurredBackgroundMode", Debug.cat.IngameGUI);
        blurredMainCamera = Camera.main;

        RenderTexture tempRT = new RenderTexture(512, 512, 0);
        tempRT.name = "Camera Texture From BG";
        RenderTexture backupRT = RenderTexture.active;
        RenderTexture.active = tempRT;

        blurredMainCamera.targetTexture = tempRT;

        BlurEffect blur = getMainCameraBlurEffect();

        blur.enabled = true;

        blurredMainCamera.Render();

        blur.enabled = false;
        blurredMainCamera.targetTexture = null;
        RenderTexture.active = backupRT;

        blurredMainCamera.enabled = false;

        return tempRT;
    }

    public void LeaveBlurredBackgroundMode()
    {
        Debug.Log("LeaveBlurredBackgroundMode", Debug.cat.IngameGUI);
        blurredMainCamera.enabled = true;
    }

    #endregion

    #region "Update & Takedown"

    private void Update()
    {
        // The instance survives scene loads, so pause polling runs in every scene.
        PauseUpdateHandler();
    }

    #endregion

    #region Memory cleanup

    public void UnloadUnusedAssetsAndDoGarbageCollection()
    {
        StartCoroutine(UnloadUnusedAssetsAndDoGarbageCollectionCoroutine());
    }

    /// <summary>
    /// Waits frame by frame until Unity has unloaded unused assets, then runs a .NET garbage
    /// collection.
    /// </summary>
    private IEnumerator UnloadUnusedAssetsAndDoGarbageCollectionCoroutine()
    {
        float startTime = Time.realtimeSinceStartup;

        AsyncOperation async = Resources.UnloadUnusedAssets();

        while (!async.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        // Call the System.GC since the Unity one seems to be buggy *cough*
        System.GC.Collect();

        // Real time is used because Time.time stops while time scale is 0.
        float totalTime = Time.realtimeSinceStartup - startTime;
        Debug.LogTrace("Did memory clean up in " + totalTime + " seconds", Debug.cat.IngameGUI);
    }

    #endregion
}
