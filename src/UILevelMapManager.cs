/*
 * Drives the level-selection map screen. On start it gathers every map node under this object,
 * sorts the generic nodes by world height and, after a short layout delay, highlights a starting
 * level, places the progress marker and fades in. Highlighting a level swaps the sidebars, scrolls
 * the map and sets the play button, and pressing play (or touching the already highlighted level)
 * loads that level's scene. A coroutine lets nodes run their own events one at a time, scrolling
 * each into view first, while Update hides nodes outside the viewport and re-requests highscores
 * every few minutes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LORNEREX;
using Debug = LORNEREX.Debug;

/// <summary>
/// Expects the UIScrollView and all map nodes to sit below it in the hierarchy, because
/// CollectNodes and Start find them with GetComponentsInChildren.
/// </summary>
public class UILevelMapManager : MonoBehaviour {

    public UIScoreSidebar levelScoreSidebar;
    /// <summary>
    /// HighlightLevelInner shows only levelScoreSidebar and HighlightWorld shows only
    /// levelSetRankingSidebar; both hide globalRankingSidebar.
    /// </summary>
    public UIRankingSidebar levelSetRankingSidebar, globalRankingSidebar;

	private const float SCORE_UPDATE_INTERVAL = 300; // The interval in realtime seconds for score updates
    /// <summary>
    /// Sorted by ascending world y in CollectNodes, and UpdateVisibilityOptimization depends on
    /// that order for its single sweep.
    /// </summary>
    protected UILevelMapNodeBase[] nodes;
    /// <summary>
    /// Not sorted; FindLevelNodeForLevel and FindLevelNodeById search it linearly and return the
    /// first match.
    /// </summary>
    protected UILevelMapLevel[] levels;
    protected bool levelsSorted;
    protected UILevelMapGate[] gates;
    protected UILevelMapTreasure[] treasures;
    protected UILevelMapWorld[] worlds;
	public LevelMapProgressIndicator _progressIndicator;

	public GameObject treasureDialog;
	
    protected UIScrollView scrollView;
    /// <summary>
    /// Cleared once a level load starts, so another play press during the fade plays the forbidden
    /// sound instead of loading a second time.
    /// </summary>
    protected bool allowedToLoadLevel = true;
    /// <summary>
    /// True while ProcessEventsFunc runs; ProcessEvents checks it so at most one event loop runs at
    /// a time.
    /// </summary>
    protected bool processRunning;
    /// <summary>
    /// Set by GateUnlockedEvent and turned into a ProcessEvents call on the next Update.
    /// </summary>
    protected bool shouldProcessEvents;
    /// <summary>
    /// A sorted copy of the highlighted level's record scores, handed to the score sidebar.
    /// </summary>
    private List<RecordScore> recordScoreList;
    /// <summary>
    /// Null while a world rather than a level is shown, as after HighlightWorld.
    /// </summary>
    protected Level highlightedLevel;

    protected Camera cam;
    protected UILevelMapScrollViewOptimizer scrollViewOptimizer;
    public GameObject playButtonEnabled;
    public GameObject playButtonDisabled;
    public UILevelMapLevelHighlight levelSelectionHighlight;
    public UILevelMapProgressMarker progressMarker;
	public GameObject TreasureNotificationIcon;
	/// <summary>
	/// Static, so at most one map instance subscribes at a time. OnDestroy unsubscribes and clears
	/// it, so a reloaded map subscribes again.
	/// </summary>
	private static bool STATE_LISTENER_ADDED = false;

	/// <summary>
	/// Set by LoadAllHighscores; while it is still 0, the first request from Update comes once
	/// realtime passes SCORE_UPDATE_INTERVAL.
	/// </summary>
	private float _lastScoreUpdateTime;

    /// <summary>
    /// Publishes this map through the static Instance before Start runs; OnDestroy clears it again.
    /// </summary>
    void Awake() {
        instance = this;
    }

	private static UILevelMapManager instance;

	public static UILevelMapManager Instance {
        get { return instance; }
    }

    /// <summary>
    /// CollectNodes must run before LoaderFunc starts, because the coroutine's steps read nodes,
    /// levels and treasures.
    /// </summary>
    void Start() {
		treasureDialog.SetActive(false);

        GA.SettingsGA.SetCustomArea("LevelMap");
        scrollView = GetComponentInChildren<UIScrollView>();
        CollectNodes();
        StartCoroutine(LoaderFunc());
        // The static flag keeps a map from adding a second state listener while one is still
        // subscribed.
        if (!STATE_LISTENER_ADDED) {
			BBStateMachine.StateChangedEvent += this.HandleStateChangedEvent;
			STATE_LISTENER_ADDED = true;
		}
		// Unlike the state listener, these two handlers are added with no guard; OnDestroy removes
		// them.
		EnvironmentManager.NewFriendsAddedEvent += this.newFriendsAdded;
        EnvironmentManager.PlayerIdentifyChangedEvent += this.playerIdentifyChanged;
    }

	/// <summary>
	/// On entering "level_intro", copies the current level's ID and its star count into
	/// PlayerData's chosen-level fields; every other transition is ignored.
	/// </summary>
	private void HandleStateChangedEvent(string aFrom, string aTo) {
		if (aTo == "level_intro") {
			Level level = LevelData.Instance.CurrentLevel;
			PlayerData.chosenLevelID = level.ID;
			PlayerData.chosenLevelStars = PlayerData.Instance.GetStars(level.ID);
		}
	}

    /// <summary>
    /// Runs up to the first yield inside Start. It subscribes, requests scores when authenticated
    /// and hides the play button, then after 0.5 s it starts node events, highlights the session
    /// level, switches to the first world's ranking (which clears that level highlight), places the
    /// marker, culls off-screen nodes, sets up level leaders and fades in.
    /// </summary>
    IEnumerator LoaderFunc() {
        Analytics.SendEventAll(new AnalyticsObject("LevelSelection opened"));

        EnsureGUICamera();

        PlayerData.ScoresUpdatedEvent += this.StandingsLoaded;
        PlayerData.GateUnlockedEvent += this.GateUnlockedEvent;
        TreasureManager.FragmentGrantProcessed += HandleFragmentGrantProcessed;

        if (UnityLayer.IsAuthenticated) {
            LoadAllHighscores();
        }

        scrollViewOptimizer = GetComponentInChildren<UILevelMapScrollViewOptimizer>();


        // -1 hides both buttons, since TogglePlayButton only activates one of them for 1 or 0.
        TogglePlayButton(-1); // Hide

        yield return new WaitForSeconds(0.5f); // give the UI a little time to layout first

        // Only starts the event coroutine, which waits a further 0.5 s, so the highlighting below
        // runs before any node event.
        ProcessEvents();

        HighlightSessionLevel();
        HighlightWorld(1);
        SetupProgressMarker();

		// The first culling pass runs before the fade, so nodes outside the view are already
		// disabled when the screen appears.
		UpdateVisibilityOptimization();
		
        setUpLevelLeaders();
        
        FadeIn();

		// Show treasure dialog when coming to the map from the end screen with a treasure to show
		if(MasterGUIController.Instance.getComingToLevelMapFrom() == MasterGUIController.ComingToLevelMapFrom.EndScreenShowTreasure)
		{
			// The stage comes from MasterGUIController, which recorded it when leaving the end
			// screen.
			ShowTreasureMap(MasterGUIController.Instance.getShowTreasureMapForStage());
		}

	}

	/// <summary>
	/// A failed grant is ignored and the error arguments are unused. On success every chest
	/// refreshes, and for one specific fragment ID the notification icon is shown once the treasure
	/// dialog has closed.
	/// </summary>
	private void HandleFragmentGrantProcessed(bool aSuccess, Fragment aFragment, string aErrorMessage = null, System.Exception e = null) {
		// Update chests when fragment is granted
        if(aSuccess) {
        	foreach(var treasure in treasures) {
				treasure.UpdateData();
			}

			if(aFragment.fragmentID == "egypt_t1_1") {
				StartCoroutine (ShowTreasureTooltipAfterMapGoesAway ());
			}
		}
	}

	/// <summary>
	/// Polls the dialog every 0.2 s; if it is already inactive, the icon appears without any wait.
	/// </summary>
	private IEnumerator ShowTreasureTooltipAfterMapGoesAway() {
		while (treasureDialog.activeSelf) {
			yield return new WaitForSeconds (0.2f);
		}
		TreasureNotificationIcon.SetActive (true);
	}

	/// <summary>
	/// Mirrors every subscription from Start and LoaderFunc. Clearing the static flag lets the next
	/// map instance add the state listener again.
	/// </summary>
	void OnDestroy() {
        PlayerData.ScoresUpdatedEvent -= this.StandingsLoaded;
        PlayerData.GateUnlockedEvent -= this.GateUnlockedEvent;
		TreasureManager.FragmentGrantProcessed -= HandleFragmentGrantProcessed;
		EnvironmentManager.NewFriendsAddedEvent -= this.newFriendsAdded;
        EnvironmentManager.PlayerIdentifyChangedEvent -= this.playerIdentifyChanged;
		BBStateMachine.StateChangedEvent -= this.HandleStateChangedEvent;
		STATE_LISTENER_ADDED = false;
		instance = null;
    }

    /// <summary>
    /// Looks up the camera that renders this object's layer only while none is cached; IsOnScreen
    /// and UpdateVisibilityOptimization call it before using cam.
    /// </summary>
    void EnsureGUICamera() {
        if (cam == null) {
            cam = NGUITools.FindCameraForLayer(gameObject.layer);
        }
    }

    void FadeIn() {
        FadeBlack.Instance.fadeIn(0.5f);
    }

    void CollectNodes() {
        nodes = GetComponentsInChildren<UILevelMapNodeBase>();
        levels = GetComponentsInChildren<UILevelMapLevel>();
        gates = GetComponentsInChildren<UILevelMapGate>();
        treasures = GetComponentsInChildren<UILevelMapTreasure>();
        // The comparator never returns 0, so nodes at the same height end up in no fixed order.
        System.Array.Sort<UILevelMapNodeBase>(nodes, (a, b) => { return a.transform.position.y < b.transform.position.y ? -1 : 1; });
        worlds = GetComponentsInChildren<UILevelMapWorld>();
    }

    /// <summary>
    /// Snaps the marker onto the highlighted level's node when the marker is active. Placing
    /// timeAfterCanMove one second in the past makes the marker's Time.time &gt; timeAfterCanMove
    /// check pass at once.
    /// </summary>
    void SetupProgressMarker() {
        if (progressMarker.gameObject.activeSelf) {

            // find the node we want to focus on
            UILevelMapLevel node = FindLevelNodeForLevel(highlightedLevel);
            Debug.LogDebug("Setting progress marker to " + node, Debug.cat.Level, gameObject);

            if (node != null) {
                progressMarker.SetFocusNode(node, true);
            }

            // Since snapping zeroed the marker's velocity and put it on its target, the movement
            // that is now allowed starts from rest.
            progressMarker.timeAfterCanMove = Time.time - 1f; // Don't run tween animations after we manually positioned it
        }
    }

    /**
     * Brings the progress marker into the highlighted level.
     */
    void UpdateProgressMarker() {
        if (progressMarker.gameObject.activeSelf) {
            // The marker stays where it was when the new level is locked.
            if (PlayerData.Instance.IsLocked(highlightedLevel.ID)) {
                return; // don't show progress marker if highlighted level is locked
            }
            Debug.LogDebug("Moving progress marker to " + highlightedLevel, Debug.cat.Level, gameObject);
            
            UILevelMapLevel foundNode = FindLevelNodeForLevel(highlightedLevel);

            if (foundNode != null) {
                ScrollToView(foundNode.transform, false);
                progressMarker.SetFocusNode(foundNode, false);
            } else {
                Debug.LogWarning("Trying to move progress marker to unknown level node", Debug.cat.Level, gameObject);
            }
        }
    }

    /// <summary>
    /// Chooses the last level played. If that is also the furthest level reached, it moves on to
    /// the next index when that level exists and is unlocked. Example: last = furthest = index 5
    /// and index 6 is unlocked, so 6 is highlighted; if 6 is locked or missing, 5 stays
    /// highlighted. The marker and scroll view then jump there instantly.
    /// </summary>
    void HighlightSessionLevel() {
        Debug.LogTrace("HighlightSessionLevel(): Start choosing session level highlight", Debug.cat.Level, gameObject);
        Debug.LogDebug("LevelData.Instance.GetLevelByIndex(1) = " + LevelData.Instance.GetLevelByIndex(1), Debug.cat.Level, gameObject);
        Debug.LogDebug("WorldData.Instance.GetWorld(1) = " + WorldData.Instance.GetWorld(1), Debug.cat.Level, gameObject);

        Level levelToHighlight = PlayerData.Instance.lastLevelPlayed;

        Debug.LogDebug("levelToHighlight (last level played) = " + levelToHighlight, Debug.cat.Level, gameObject);
        Debug.LogDebug("PlayerData.OwnUser.furthestLevelPlayed = " + PlayerData.OwnUser.furthestLevelPlayed, Debug.cat.Level, gameObject);


        // was the level last played the level we are currently standing on?
        if (PlayerData.OwnUser.furthestLevelPlayed == levelToHighlight) {
            // find next level
            Level nextLevel = LevelData.Instance.GetLevelByIndex(levelToHighlight.Index + 1);
            Debug.LogDebug("nextLevel = " + nextLevel, Debug.cat.Level, gameObject);

            if (nextLevel != null) {
                Debug.LogDebug("PlayerData.Instance.IsLocked(nextLevel.ID) = " + PlayerData.Instance.IsLocked(nextLevel.ID), Debug.cat.Level, gameObject);

                if (!PlayerData.Instance.IsLocked(nextLevel.ID)) {
                    levelToHighlight = nextLevel;
                }
            }
        }

        Debug.LogDebug("Highlighting level " + levelToHighlight, Debug.cat.Level, gameObject);
        HighlightLevel(levelToHighlight);
        UILevelMapLevel node = FindLevelNodeForLevel(levelToHighlight);

        if (node != null) {
            // move the progress marker here
            if (progressMarker.gameObject.activeSelf) {
                progressMarker.SetFocusNode(node, true);
            }

            ScrollToView(node.transform, true);
        }

    }

    void UpdateLevelData() {
        foreach (UILevelMapNodeBase node in nodes) {
            node.UpdateData();
        }
    }


    /**
    * Links the play button to the highlighted level
    **/
    public void OnClickPlayButton() {

        Level level = highlightedLevel;

        if (level == null) {
            // No level highlighted, maybe a level is reachable?
            level = levelSelectionHighlight.getSelectedNodeLevel();
        }
        
        if (level != null && allowedToLoadLevel && !PlayerData.Instance.IsLocked(level.ID)) {

            MasterAudio.PlaySound(Sounds.GUISounds.Select, 1, null, 0, null, false, false);
            Analytics.SendEventAll(new AnalyticsObject("Level selected", "level", level.AnalyticsName));

			allowedToLoadLevel = false;
			// Set before the fade starts loading, so the source is recorded by the time the level
			// scene loads.
			LevelData.Instance.setLevelLoadedFrom(LevelData.LevelLoadedFrom.LevelSelection);
			FadeBlack.Instance.FadeToLevelCompletedAndLoadLevelAsync(level.SceneName, 0.5f);
        } else {
            MasterAudio.PlaySound(Sounds.GUISounds.ForbiddenSelect, 1, null, 0, null, false, false);
        }
    }

    /// <summary>
    /// 1 shows the enabled button, 0 the disabled one, and any other value hides both.
    /// </summary>
    void TogglePlayButton(int state) {
        playButtonEnabled.SetActive(state == 1);
        playButtonDisabled.SetActive(state == 0);
    }

    /// <summary>
    /// Turns the stage index into a Stage through WorldData and opens the treasure dialog for it.
    /// </summary>
    public void ChestClicked(int aStageIndex) {
        Debug.LogDebug("ChestClickedupper", Debug.cat.Level, null);
        ShowTreasureMap(WorldData.Instance.GetStage(aStageIndex));
    }

	private void ShowTreasureMap(Stage aStage) {
		// The dialog is given its stage before its GameObject is activated.
		treasureDialog.GetComponent<TreasureDialog> ().Show (aStage);

		treasureDialog.SetActive (true);
	}

	/// <summary>
	/// Re-highlights the level referenced by the level-set ranking sidebar's tab; does nothing when
	/// that is null.
	/// </summary>
	public void highlightPreviouslySelectedLevel() {
		Level level = levelSetRankingSidebar.getTabLevelReference();
		if (level != null) {
			HighlightLevel(level);
		}
	}
	
	/**
* Highlights a level on level set click.
*/
	public void HighlightLevel(Level aLevel) {
		HighlightLevelInner(aLevel, false);

	}

	/**
* Highlights a level, from touch, not only from menu.
*/
	public void HighlightLevelFromTouch(Level aLevel) {
		HighlightLevelInner(aLevel, true);
	}
	/**
* Highlights a level.
* @param level: the level that is to be highlighted.
* @param aFromTouch: determines if this is a level choosing from touch (from the players fingr) or from the menu(from code/script).
*/
	private void HighlightLevelInner(Level aLevel, bool aFromTouch) {
		Debug.LogDebug("Highlighting level " + aLevel, Debug.cat.Level, gameObject);
		Analytics.SendEventAll(new AnalyticsObject("Level preview", "level", aLevel.AnalyticsName));

		// Compares by reference. A repeat call from the menu (aFromTouch false) just runs the
		// highlight again.
		if (highlightedLevel == aLevel && aFromTouch) {
			OnClickPlayButton();
			return;
		}

		removeCurrentLevelHighlight();
		highlightedLevel = aLevel;

		levelScoreSidebar.gameObject.SetActive(true);
		levelSetRankingSidebar.hideRankTooltip();
		levelScoreSidebar.hideUnlockTooltip();
		levelSetRankingSidebar.gameObject.SetActive(false);
		globalRankingSidebar.gameObject.SetActive(false);

		setUpHighlightedLevelTopList();
		levelScoreSidebar.setTitles(aLevel);
		levelScoreSidebar.setTabs(aLevel);
		levelSetRankingSidebar.setTabs(aLevel);

		UILevelMapLevel nodeForLevel = FindLevelNodeForLevel(highlightedLevel);

		if (nodeForLevel) {
			nodeForLevel.Highlight(true);

			// The negative margin narrows the accepted viewport band to y 0.2–0.8. Example: a node
			// at viewport y 0.9 fails the test and is scrolled to; one at 0.5 is left in place.
			if (!IsOnScreen(nodeForLevel.transform, -0.2f)) {
				ScrollToView(nodeForLevel.transform, false);
			}

			// Only runs when a node was found, so the play button keeps its last state for a level
			// with no node.
			TogglePlayButton(PlayerData.Instance.IsLocked(highlightedLevel.ID) ? 0 : 1); // disable when selected level is locked, enable when available
		}

		if (levelSelectionHighlight) {
			// nodeForLevel may be null here and is passed on as is.
			levelSelectionHighlight.setSelectedNode(nodeForLevel);
			levelSelectionHighlight.setEnabled(true);
		}

		// Must come after highlightedLevel is set above, since UpdateProgressMarker reads it.
		UpdateProgressMarker();
	}

	/// <summary>
	/// Copies the record scores into a new list before sorting, so the collection PlayerData
	/// returned is not reordered. The player's own score is fetched separately and passed
	/// alongside.
	/// </summary>
	private void setUpHighlightedLevelTopList() {
		Debug.LogDebug("UILevelMapManager.setUpHighlightedLevelTopList(): highlightedLevel=" + highlightedLevel, Debug.cat.Level, gameObject);
		recordScoreList = new List<RecordScore>(PlayerData.Instance.GetRecordScores(highlightedLevel.ID));
		recordScoreList.Sort(PlayerLevelData.CompareScores);
		RecordScore ownRecordScore = PlayerData.Instance.GetRecordScoreForUser(highlightedLevel.ID, PlayerData.OwnUser);
		levelScoreSidebar.setScoreList(highlightedLevel, recordScoreList, ownRecordScore);
	}

    /// <summary>
    /// Clears any level highlight and dims the selection, then shows only the level-set ranking for
    /// the given world. World indices here start at 1, matching GetWorld(i + 1) in
    /// UpdateVisibilityOptimization.
    /// </summary>
    public void HighlightWorld(int worldIndex) {
        Debug.LogDebug("Highlighting world " + worldIndex, Debug.cat.Level, gameObject);
        removeCurrentLevelHighlight();
        dimSelection();

        levelSetRankingSidebar.gameObject.SetActive(true);
        levelScoreSidebar.gameObject.SetActive(false);
        globalRankingSidebar.gameObject.SetActive(false);

        levelSetRankingSidebar.SetStandings(WorldData.Instance.GetWorld(worldIndex), false);
    }

    /// <summary>
    /// Shows the first world's ranking instead of a level.
    /// </summary>
    public void HighlightNothing() {
        HighlightWorld(1);
    }

    /// <summary>
    /// Does nothing when no level is highlighted; otherwise the node is un-highlighted and
    /// highlightedLevel becomes null.
    /// </summary>
    void removeCurrentLevelHighlight() {
        if (highlightedLevel != null) {
            UILevelMapLevel nodeForLevel = FindLevelNodeForLevel(highlightedLevel);

            if (nodeForLevel) {
                nodeForLevel.Highlight(false);
            }

            highlightedLevel = null;
        }
    }

    private void dimSelection() {
        if (levelSelectionHighlight) {
            levelSelectionHighlight.setEnabled(false);
        }
    }
    
    /// <summary>
    /// Each exit from the map sends an analytics event before handing the screen switch to
    /// MasterGUIController.
    /// </summary>
    public void BackToMenu() {
        Analytics.SendEventAll(new AnalyticsObject("LevelSelection closed (back to mainmenu)"));
		MasterGUIController.Instance.ShowBeaconIsland(MasterGUIController.ComingToBeaconIslandFrom.LevelMap);
    }

    public void OpenTreasureView() {
        Analytics.SendEventAll(new AnalyticsObject("LevelSelection closed (opening treasure view)"));
		MasterGUIController.Instance.ShowTreasureGUI();
	}

    public void OpenShop() {
        Analytics.SendEventAll(new AnalyticsObject("LevelSelection closed (opening shop)"));
        MasterGUIController.Instance.ShowShop(ShopTabController.Tab.Hats);
    }

    /// <summary>
    /// Clears the deferred request first. When a loop is already running the request is absorbed,
    /// since that loop rescans every node on each pass.
    /// </summary>
    private void ProcessEvents() {
        shouldProcessEvents = false;
        if (!processRunning) {
            StartCoroutine(ProcessEventsFunc());
        }
    }

    /// <summary>
    /// Each pass picks the node with the smallest non-negative WantsToPerformEvent value; a
    /// negative value means no event, as in the base class. Example: values -1, 3 and 1 pick the
    /// node returning 1. The node is scrolled into view if needed before PerformEvent, and the loop
    /// ends once no node wants an event.
    /// </summary>
    IEnumerator ProcessEventsFunc() {
        processRunning = true;

        yield return new WaitForSeconds(0.5f); // hang around a little, evens out GUI


        while (true) {
            // Find node wanting to perform event
            UILevelMapNodeBase nodeToPerform = null;
            float nodeToPerformTime = float.MaxValue;
            foreach (UILevelMapNodeBase node in nodes) {
                float timeToPerform = node.WantsToPerformEvent();

                if (timeToPerform >= 0 && timeToPerform < nodeToPerformTime) {
                    nodeToPerform = node;
                    nodeToPerformTime = timeToPerform;
                }
            }

            // Waits one frame between choosing a node and acting on it.
            yield return null; // kick in changes

            if (nodeToPerform == null) {
                // Processed all nodes: exit.
                break;
            }


            if (!IsOnScreen(nodeToPerform.transform)) {
                Vector3 localPos = ScrollToView(nodeToPerform.transform, false);

                Transform scrollViewTransform = scrollView.transform;
                // Waits until the scroll view's local position is within 5 units of the target
                // that ScrollToView returned.
                while (Vector3.Distance(scrollViewTransform.localPosition, localPos) > 5f) {
                    // wait until finished scrolling. this is not actually mathematically sound, since the local position is just set to the value, so we use a distance "heuristic"
                    yield return null;
                }

                yield return new WaitForSeconds(0.5f); // hang around a little, evens out GUI
            }


            yield return new WaitForSeconds(0.2f); // nice effect, node state transitions at viewing to player on borderline cases

            // Perform event
            nodeToPerform.PerformEvent();
        }

        processRunning = false;
    }

    /// <summary>
    /// The target is the negated item position in the scroll view's local space, with x and z
    /// zeroed so only vertical scrolling happens. Instant mode sets the position directly;
    /// otherwise SpringPanel animates toward it with strength 4. The target is returned so callers
    /// can wait for the scroll to arrive.
    /// </summary>
    Vector3 ScrollToView(Transform item, bool instant) {
        Debug.LogDebug("ScrollToView " + item + ", instant " + instant, Debug.cat.Level, gameObject);

		Vector3 position = item.position;
        Vector3 localPos = -scrollView.transform.InverseTransformPoint(position);

        localPos.z = 0;
        localPos.x = 0;


        if (instant) {
            Vector3 currentLocalPos = scrollView.transform.localPosition;

            scrollView.transform.localPosition = localPos;


            // this small hack keeps the scrolling springing in from the newly set local position
            UIPanel scrollViewPanel = scrollView.GetComponent<UIPanel>();
            Vector3 positonDelta = localPos - currentLocalPos;
            Vector2 clipOffset = scrollViewPanel.clipOffset;

            // Shifts the panel clip offset opposite to the jump so the clip region stays aligned
            // with the content. Example: moving from y 0 to y -300 adds 300 to clipOffset.y.
            clipOffset.x -= positonDelta.x;
            clipOffset.y -= positonDelta.y;
            scrollViewPanel.clipOffset = clipOffset;
        } else {
            SpringPanel.Begin(scrollView.gameObject, localPos, 4);
        }

        return localPos;
    }


    /// <summary>
    /// Checks only the vertical viewport coordinate, against the range [-margin, 1 + margin]; a
    /// negative margin shrinks the range.
    /// </summary>
    bool IsOnScreen(Transform t, float margin = 0) {
        // do a bunch of transforms to get the final coordinate to work locally in the scroll view's space
		Vector3 worldPos = t.position;

        EnsureGUICamera();
        Vector3 screenspace = cam.WorldToViewportPoint(worldPos);

        bool result =
               screenspace.y >= (0-margin)
            && screenspace.y <= (1+margin);

        return result;
    }

    /**
	 * Hides nodes that are outside of the current screen
	 * This is greatly optimizing GUI drawing performance, since a lot of GameObjects have been disabled
	 */
    void UpdateVisibilityOptimization() {
        bool aboveStartline = false;
        bool belowEndline = true;
        float mult = 0.1f;

        EnsureGUICamera();
        float minViewPortY = cam.ViewportToWorldPoint(new Vector3(0.5f, 0 - mult, 0)).y;
        float maxViewPortY = cam.ViewportToWorldPoint(new Vector3(0.5f, 1 + mult, 0)).y;

        // Half the world-space height of the extended band, used below when checking a world's
        // markers.
        float worldOffset = (maxViewPortY - minViewPortY) / 2;

        for (int i = 0; i < nodes.Length; i++) {
            UILevelMapNodeBase node = nodes[i];
            Vector3 pos = node.transform.position;

            if (!aboveStartline) {
                aboveStartline = pos.y >= minViewPortY;
            } else if (belowEndline) {
                belowEndline = pos.y <= maxViewPortY;
            }

            bool visible = aboveStartline && belowEndline;

            // Override this one since it may not be drawn correctly as a result of the "ExpandWithSelection" optimization
            bool shouldExpandToSelectedNode = false;
            if (node is UILevelMapLevel) {
                shouldExpandToSelectedNode = ((UILevelMapLevel)node).level == highlightedLevel;
            }

            node.SetVisible(visible || shouldExpandToSelectedNode);
        }

        // Update world indicators
        for (int i = 0; i < worlds.Length; i++) {
            UILevelMapWorld world = worlds[i];
            if (world.markerStart == null || world.markerEnd == null) {
                continue;
            }

            float startY = world.markerStart.position.y;
            float endY = world.markerEnd.position.y;
            // A world's marker is shown while its start lies below the band's top and its end lies
            // above the band's bottom.
            bool visible = startY < maxViewPortY && endY > minViewPortY;

            if (visible) {
                bool shouldImplicitlyUpdateWorld = (startY - worldOffset < -1) && (endY + worldOffset > 1);

                // The indicator is re-initialised only when the world changes, so its text is not
                // rebuilt every frame.
                if (shouldImplicitlyUpdateWorld && (i + 1) != _progressIndicator.CurrentWorldIndex) {
                    _progressIndicator.Init(WorldData.Instance.GetWorld(i + 1)); // Update world text
                }
            }

            world.gameObject.SetActive(visible);
        }
    }

    /// <summary>
    /// Handles a deferred event request, culls nodes every frame and re-requests scores once
    /// SCORE_UPDATE_INTERVAL realtime seconds have passed; LoadAllHighscores restarts that timer.
    /// </summary>
    void Update() {
        if (shouldProcessEvents) {
            ProcessEvents();
        }

        UpdateVisibilityOptimization();

		// Dynamically update scores if needed
		if (_lastScoreUpdateTime + SCORE_UPDATE_INTERVAL < Time.realtimeSinceStartup) {
			LoadAllHighscores();
		}
    }

    /**
    * Marks a level for unlocking
    **/
    internal void UnlockLevel(Level level, float waitTime) {
        UILevelMapLevel nodeForLevel = FindLevelNodeForLevel(level);

        if (nodeForLevel != null) {
            nodeForLevel.locked = false;
            nodeForLevel.showUnlockTime = Time.time + waitTime;
            ProcessEvents();
        }

    }


    /// <summary>
    /// Matches by reference and returns the first match; a null argument matches the first node
    /// whose level is null.
    /// </summary>
    private UILevelMapLevel FindLevelNodeForLevel(Level level) {
        foreach (UILevelMapLevel node in levels) {
            if (node.level == level) {
                return node;
            }
        }
        return null;
    }

    /// <summary>
    /// Skips nodes with no level; returns null when no ID matches.
    /// </summary>
    private UILevelMapLevel FindLevelNodeById(int id) {
        foreach (UILevelMapLevel node in levels) {
            if (node.level != null && node.level.ID == id) {
                return node;
            }
        }
        return null;
    }

    private UILevelMapGate FindLevelMapGateById(string id) {
        foreach (UILevelMapGate gate in gates) {
            if (gate.gate.ID == id) {
                return gate;
            }
        }
        return null;
    }

    /// <summary>
    /// The timer restarts when the request is sent, not when the results arrive.
    /// </summary>
    void LoadAllHighscores() {
		_lastScoreUpdateTime = Time.realtimeSinceStartup;

        UnityLayer.GetLevelScores();
        Debug.LogDebug("Requested all highscores", Debug.cat.Level, gameObject);
    }

    void StandingsLoaded() {
        Debug.LogDebug("Standings loaded, refresh", Debug.cat.Level, gameObject);
    }

    /// <summary>
    /// Event processing is deferred to the next Update through the flag, and every gate refreshes
    /// its data after a 2-second wait.
    /// </summary>
    void GateUnlockedEvent(PlayerGateData gate, string unlockMethod) {
        Debug.LogDebug("GateUnlockedEvent", Debug.cat.Level, gameObject);

        shouldProcessEvents = true;
        StartCoroutine(UpdateAllGates());
    }

    IEnumerator UpdateAllGates() {
        yield return new WaitForSeconds(2); // Should not make any difference whether the wait is before the unlocked-events are triggered or after

        foreach (UILevelMapGate gate in gates) {
            gate.UpdateData();
        }
    }
    
    void setUpLevelLeaders() {
        Debug.LogDebug("UILevelMapManager.setUpLevelLeaders(): levels.Length=" + levels.Length, Debug.cat.Level, gameObject);
        foreach (UILevelMapLevel level in levels) {
            level.setUpLevelLeader();
        }
    }

    /// <summary>
    /// Refreshes only each level leader's name and photo, not the full leader setup that
    /// setUpLevelLeaders performs.
    /// </summary>
    void playerIdentifyChanged() {
        foreach (UILevelMapLevel level in levels) {
            level.setUpLevelLeaderNameAndPhoto();
        }
    }

	/// <summary>
	/// Rebuilds the level leaders, refreshes the ranking if it is visible, forces the score sidebar
	/// to take its list again on its next update, and rebuilds the top list when a level is
	/// highlighted.
	/// </summary>
	void newFriendsAdded() {
		Debug.LogDebug("UILevelMapManager.newFriendsAdded()", Debug.cat.Level, gameObject);
        setUpLevelLeaders();

		Debug.LogDebug("UILevelMapManager.newFriendsAdded(): levelSetRankingSidebar.gameObject.activeSelf=" + levelSetRankingSidebar.gameObject.activeSelf, Debug.cat.Level, gameObject);
		if (levelSetRankingSidebar.gameObject.activeSelf) {
			levelSetRankingSidebar.refreshStandings();
		}
		levelScoreSidebar.forceSettingScoreListOnNextUpdate();

		Debug.LogDebug("UILevelMapManager.newFriendsAdded(): highlightedLevel=" + highlightedLevel, Debug.cat.Level, gameObject);
		if (highlightedLevel != null) {
			setUpHighlightedLevelTopList();
		}
    }
}
