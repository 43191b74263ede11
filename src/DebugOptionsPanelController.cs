/*
 * Builds a runtime debug menu. Start fills a UIGrid with buttons made from a prefab, and
 * AddToggleButton wires each one to a handler that receives the clicked button. The handlers flip
 * scene objects, render and quality settings, logging, currency balances and lighting, or build
 * fake level scores that a coroutine submits one at a time. Several handlers rewrite their own
 * button text through DebugScreenToggleButtonController, so the label shows the new state. The FPS
 * counter, the player bird and the lighting mood are cached in fields during Start, so the
 * handlers that use them depend on Start having run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LORNEREX;

public class DebugOptionsPanelController : MonoBehaviour {
	/// <summary>
	/// Cached from PlayerBirdScript.gObj near the end of Start; the visibility toggle acts on this
	/// stored reference rather than looking the bird up again.
	/// </summary>
	private GameObject playerBird;
	/// <summary>
	/// Filled in Start with the root objects whose names begin with "BG ".
	/// </summary>
	private List<GameObject> bgItems;

	private HUDFPS _fpsCounter;
	
	/// <summary>
	/// Mood last chosen through the toggle button. It is seeded from LightingSetterAsset only when
	/// a level is loaded, and the toggle button exists only in that case.
	/// </summary>
	LightingSetterAsset.LightingMood _lightingMood;
	
	public UILabel closeButton;
	public UIGrid buttonGrid;
	public GameObject debugScreenToggleButtonPrefab;
	
	
	// Use this for initialization
	void Start () {
		// Destroys the root object of the close button's transform hierarchy, so everything under
		// that root goes, not just the button.
		UIEventListener.Get(closeButton.gameObject).onClick += delegate(GameObject clicked) {
			Object.Destroy(clicked.transform.root.gameObject);
		};

		// Looked up by scene object name once; the FPS counter toggle flips this cached component.
		_fpsCounter = GameObject.Find("MasterGUIController").GetComponent<HUDFPS>();

		BBMisc.DestroyAndInactivateChildren(buttonGrid.transform);

		// The initial ON text is a fixed string and is not read from the cameras; the handler
		// rewrites the label after each click.
		AddToggleButton("Toggle Water FX Camera: ON", delegate(GameObject clicked){
			OnToggleWaterFXcamera(clicked);
		});
		
		AddToggleButton("Get lots of ghosts", delegate(GameObject clicked) {
			OnDebugGetLotsOfGhosts(clicked);
		});
		
		AddToggleButton("Unlock all levels", OnUnlockAllLevels);
		AddToggleButton("Generate 1 star score on all levels", OnGenerate1Star);
		AddToggleButton("Generate 2 star score on all levels", OnGenerate2Star);
		AddToggleButton("Generate 3 star score on all levels", OnGenerate3Star);
		AddToggleButton("Generate fire diamond score on all levels", OnGenerateFireDiamonds);
		AddToggleButton("Generate random score on all levels", OnGenerateRandomStars);
		AddToggleButton("Toggle PlayerBird Visibility", OnTogglePlayerBirdVisibility);
		AddToggleButton("Toggle FPS Counter", OnToggleFPSCounter);
		AddToggleButton("Toggle PlayerBird Gears", OnTogglePlayerBirdGears);
		AddToggleButton("Toggle PlayerBird Balloon", delegate(GameObject clicked){ PlayerBirdScript.Instance.ToggleBalloon(); });
		AddToggleButton("Toggle PlayerBird Effects", delegate(GameObject clicked){ PlayerBirdScript.Instance.ToggleVisualEffects(); });
		AddToggleButton("Toggle Platform Dependent", delegate(GameObject clicked){ PlatformDependentController.Instance.ToggleAllActive(); });
		AddToggleButton("Replace SkinnedMeshRenderers with MeshRenderers", delegate(GameObject clicked){ PlayerBirdScript.Instance.ReplaceSkinnedMeshRenderersWithMeshRenderers(); });
		AddToggleButton("Toggle ReplayBird Visibility", OnToggleReplayBirdVisibility);
		AddToggleButton("Toggle Track Mesh Colliders", OnToggleTrackMeshColliders);
		AddToggleButton("Collect Garbage & stuff", OnCollectGarbage);
		AddToggleButton("Toggle Camera Blur", OnToggleCameraBlur);
		AddToggleButton("Increment litku (by friend gift amount)", OnLitkuIncrease);
		AddToggleButton("Decrement litku (by friend gift amount)", OnLitkuDecrease);
		AddToggleButton("Reset litku to 0", OnLitkuReset0);
		AddToggleButton("Reset litku to 10", OnLitkuReset10);
		// The logging, AA and FPS labels show the current value when the panel is built, and their
		// handlers rewrite the label after every click.
		AddToggleButton("Toggle logging: " + (QUAVIRA.debug.debugLevel < 0 ? "OFF" : "ON"), OnToggleLogging);
		AddToggleButton("Toggle AA: " + QualitySettings.antiAliasing, OnToggleAA);
		AddToggleButton("Toggle FPS: " + Application.targetFrameRate, OnToggleFPS);
		AddToggleButton("Delete All Replay Bird Textures", OnDeleteAllReplayBirdTexture);
		AddToggleButton("Get PhotoBooth Render Stats", OnGetPhotoBoothRenderStats);
		AddToggleButton("TemporarilyDisableAllBoosters", OnTemporarilyDisableAllBoosters);
		AddToggleButton("Show new shop", OnShowNewShop);
		
		// Adds one button for each resolution the screen reports; each button switches to that
		// width and height in full screen.
		foreach (Resolution res in Screen.resolutions) {
			AddToggleButton("Change resolution to "+res.width+"x"+res.height, delegate(GameObject clicked){ 
				LORNEREX.Debug.Log("Trying to change resolution to "+res.width+"x"+res.height, LORNEREX.Debug.cat.Default);
				Screen.SetResolution(res.width, res.height, true);
			});
		}
		
		AddToggleButton("Crash player (allocate a lot of memory)", delegate(GameObject clicked){ 
			LORNEREX.Debug.Log("Trying to allocate a lot of memory", LORNEREX.Debug.cat.Default);
			// Each chunk is 1,048,576 characters, about 2 MB as UTF-16. Every += copies into a new
			// string, so after 500 passes the last string holds about 1 GB, on top of the copies
			// made along the way.
			string chunk = new string('X', 1024*1024);
			string memory = string.Empty;
			for (int i = 0; i < 500; i++) {
				memory += chunk;
			}
			LORNEREX.Debug.Log("Memory allocation done", LORNEREX.Debug.cat.Default);
		});
		
        AddToggleButton("Crash player (stack overflow?)", delegate(GameObject clicked){ 
            crash();
        });
		
		
		// The mood button is added only when a level is loaded. At build time both parts of its
		// label show the same mood, because the field was just read from the same call.
		if (LevelData.Instance.CurrentLevel != null) {
			_lightingMood = LightingSetterAsset.Instance.GetLightingMood();
			AddToggleButton("Toggle mood (default: " + LightingSetterAsset.Instance.GetLightingMood().ToString() +
				", selected: " + _lightingMood.ToString() + ")",
				OnToggleLightingMood);
		}


		
		buttonGrid.Reposition();
		playerBird = PlayerBirdScript.gObj;

		bgItems = new List<GameObject>();
		// A separator with a no-op handler marks where the per-root-object toggles begin.
		AddToggleButton("---------------------------------", delegate(GameObject clicked) {});
		foreach(GameObject go in BBMisc.FindAllRootObjects()) {
			// Copying the loop variable into a local gives each delegate its own captured object.
			GameObject clickerGO = go;
			// Root objects named with the "_locked" prefix get no toggle and are not checked for
			// the BG prefix either.
			if (clickerGO.name.StartsWith("_locked")) {
				continue;
			}
			AddToggleButton("Toggle " + clickerGO.name, delegate(GameObject clicked) {
				clickerGO.SetActive(clickerGO.activeSelf ? false : true);
			});
			if (go.name.StartsWith("BG ")) {
				bgItems.Add(go);
			}
		}
	}
	
	/// <summary>
	/// Calls itself with no exit condition, so each call recurses until the call stack overflows.
	/// </summary>
	void crash()
	{
	    crash();
	}
	
	/// <summary>
	/// Instantiates the prefab as a child of the grid, sets its label and subscribes the handler.
	/// NGUI passes the clicked button's GameObject to the handler, which is how handlers find their
	/// own button to relabel it.
	/// </summary>
	void AddToggleButton(string label, UIEventListener.VoidDelegate clickDelegate) {
		GameObject newItem = NGUITools.AddChild(buttonGrid.gameObject, debugScreenToggleButtonPrefab);
		newItem.GetComponent<DebugScreenToggleButtonController>().SetToggleButtonProperties(label);
		UIEventListener.Get(newItem).onClick += clickDelegate;
	}

	void OnUnlockAllLevels(GameObject go) {
		// Passes the fixed value 40 to PlayerData's debug unlock.
		PlayerData.Instance.DebugUnlockUntil(40);
	}
	
	void OnTogglePlayerBirdVisibility(GameObject go) {
		UnityEngine.Debug.Log("OnTogglePlayerBirdVisibility");
		// Flips the cached bird's active state; deactivating it also hides all of its children.
		playerBird.SetActive(playerBird.activeSelf ? false : true);
	}

	void OnToggleFPSCounter(GameObject go) {
		_fpsCounter.enabled = !_fpsCounter.enabled;
	}

	void OnToggleReplayBirdVisibility(GameObject go) {
		UnityEngine.Debug.Log("OnToggleReplayBirdVisibility");
		Object[] replayBirdControllers = FindObjectsOfType(typeof(ReplayBirdController));
		foreach(ReplayBirdController replayBirdController in replayBirdControllers) {
			replayBirdController.gameObject.SetActive(replayBirdController.gameObject.activeSelf ? false : true);
		}
	}

	void OnTogglePlayerBirdVisualEffects(GameObject go) {
		UnityEngine.Debug.Log("OnTogglePlayerBirdVisualEffects");
		PlayerBirdScript.Instance.ToggleVisualEffects();
	}
	
	void OnTogglePlayerBirdGears(GameObject go) {
		UnityEngine.Debug.Log("OnTogglePlayerBirdGears");
		PlayerBirdScript.Instance.GetComponent<BirdAppearanceController>().ToggleGearVisibility();
	}

	void OnGenerateRandomStars(GameObject go) {
		GenerateStarScores(-1); // Random stars
	}
	void OnGenerate1Star(GameObject go) {
		GenerateStarScores(1); // 1 star
	}
	void OnGenerate2Star(GameObject go) {
		GenerateStarScores(2); // 2 stars
	}
	void OnGenerate3Star(GameObject go) {
		GenerateStarScores(3); // 3 stars
	}
	void OnGenerateFireDiamonds(GameObject go) {
		GenerateStarScores(4); // FireDiamond
	}
	
	/// <summary>
	/// Builds one RecordScore for each level of the Egypt and Ireland worlds. Each tier adds to the
	/// ones below it: 1 leaves tokens at 0 and time one second over par, 2 sets tokens to par, 3
	/// puts time one second under par, and 4 also sets points to the diamond limit. Example:
	/// ParSeconds 30, ParTokens 5 and stars 3 give tokens 5, time 29 and flags true, true, true.
	/// </summary>
	void GenerateStarScores(int aHowManyStars) {
		List<RecordScore> records = new List<RecordScore>();

		List<Level> levels = new List<Level>();
		levels.AddRange(WorldData.Instance.GetWorldByTitle("Egypt").AllLevels);
		levels.AddRange(WorldData.Instance.GetWorldByTitle("Ireland").AllLevels);

		foreach(Level level in levels) {
			int tokens = 0;
			float time = level.ParSeconds + 1f;
			int points = 0;
			int stars = aHowManyStars;
			if (stars == -1) {
				// The int overload of Random.Range excludes the upper bound, so this yields 1, 2
				// or 3, and random mode never produces the diamond tier.
				stars = Random.Range(1,4);
			}
			if (stars >= 2) {
				tokens = level.ParTokens;
			}
			if (stars >= 3) {
				time = level.ParSeconds - 1;
			}
			if (stars >= 4) {
				points = level.getDiamondScoreLimit();
			}

			// The flags come from the final tokens and time, not from the star count. With stars 1
			// on a level whose ParTokens is 0, the second flag is still true, since 0 >= 0.
			List<bool> targetsMet = new List<bool>(3);
			targetsMet.Add(true);
			targetsMet.Add(tokens >= level.ParTokens);
			targetsMet.Add(time <= level.ParSeconds);

			List<string> completedChallenges = new List<string>();

			RecordScore newRecordScore = new RecordScore(PlayerData.OwnUser, level.ID, tokens, time, points, targetsMet, completedChallenges);
			records.Add(newRecordScore);
		}

		// Submission runs as a coroutine on this component, so deactivating or destroying the
		// panel stops it partway through the list.
		StartCoroutine(SubmitFakeScores(records));
	}
	
	IEnumerator SubmitFakeScores(List<RecordScore> aScores) {
		LORNEREX.Debug.LogInfo("Submitting " + aScores.Count + " fake scores.", LORNEREX.Debug.cat.Backend, null);
		foreach(RecordScore score in aScores) {
			// Each fake score carries a replay zip built from an empty string.
			byte[] zipData = FileManager.Zip(string.Empty); // No replay
			Parse.ParseFile replayFile = new Parse.ParseFile("replay.zip", zipData);
			UnityLayer.SubmitScore(score, replayFile);
			LORNEREX.Debug.LogInfo("Submitted fake score for " + score.level, LORNEREX.Debug.cat.Backend, null);

			// Waits 0.2 s after each submission, so N levels take about 0.2·N seconds; the local
			// record is stored only after that wait.
			yield return new WaitForSeconds(0.2f);

			PlayerData.Instance.SetRecordScore(score);
		}
		LORNEREX.Debug.LogInfo("All fake scores sent.", LORNEREX.Debug.cat.Backend, null);
		
	}

	void OnCollectGarbage(GameObject go) {
		UnityEngine.Debug.LogError("OnCollectGarbage");
		MasterGUIController.Instance.UnloadUnusedAssetsAndDoGarbageCollection();
	}

	void OnToggleCameraBlur(GameObject go) {
		UnityEngine.Debug.LogError("OnToggleCameraBlur");
		MasterGUIController.Instance.ToggleBackgroundBlur();
	}
	
	void OnToggleLogging(GameObject go) {
		UnityEngine.Debug.Log("On ToggleLogging click");
		// Only exactly -1 switches logging on, at level 999; any other value, including other
		// negatives, turns it off by setting -1. The OFF message is logged while the old level is
		// still in place.
		if (QUAVIRA.debug.debugLevel == -1) {
			QUAVIRA.debug.debugLevel = 999;
			QUAVIRA.debug.debuggerActive = true;
			LORNEREX.Debug.Log(QUAVIRA.debug.cat.Default, "Logging ON", 0, null);
		} else {
			LORNEREX.Debug.Log(QUAVIRA.debug.cat.Default, "Logging OFF", 0, null);
			QUAVIRA.debug.debugLevel = -1;
			QUAVIRA.debug.debuggerActive = true;
		}		
		go.GetComponent<DebugScreenToggleButtonController>().SetToggleButtonProperties("Toggle logging: " + (QUAVIRA.debug.debugLevel < 0 ? "OFF" : "ON"));
	}

	void OnToggleAA(GameObject go) {
		// Cycles through 0, 2, 4, 8 and back to 0. Any other sample count, such as 1 or 3, falls
		// to the default case and resets to 0.
		switch (QualitySettings.antiAliasing) {
			default:
				QualitySettings.antiAliasing = 0;
				break;
			case 0:
				QualitySettings.antiAliasing = 2;
				break;
			case 2:
				QualitySettings.antiAliasing = 4;
				break;
			case 4:
				QualitySettings.antiAliasing = 8;
				break;
			case 8:
				QualitySettings.antiAliasing = 0;
				break;
		}
		go.GetComponent<DebugScreenToggleButtonController>().SetToggleButtonProperties("Toggle AA: " + QualitySettings.antiAliasing);
		LORNEREX.Debug.Log("QualitySettings.antiAliasing: " + QualitySettings.antiAliasing, LORNEREX.Debug.cat.Default);
	}

	void OnToggleFPS(GameObject go) {
		// Only 30 moves to 60; any other target, such as 60 or Unity's default of -1, moves to 30.
		if (Application.targetFrameRate == 30) {
			Application.targetFrameRate = 60;
		} else {
			Application.targetFrameRate = 30;
		}
		go.GetComponent<DebugScreenToggleButtonController>().SetToggleButtonProperties("Toggle FPS: " + Application.targetFrameRate);
		LORNEREX.Debug.Log("Application.targetFrameRate: " + Application.targetFrameRate, LORNEREX.Debug.cat.Default);
	}

	void OnLitkuIncrease(GameObject go) {
		LORNEREX.Debug.Log("Increased litku by " + ProductManager.Instance.GetProduct("free_litku_friendbeacon").litkuPrice, LORNEREX.Debug.cat.Default);
		// Grants the friend-beacon product, while the decrement consumes that product's
		// litkuPrice, so both buttons move the balance by the same price. Every litku handler
		// syncs to the server after changing the balance.
		ProductManager.Instance.GrantFreeLitku(ProductManager.Instance.GetProduct("free_litku_friendbeacon"));
		ProductManager.Instance.SyncLitkuToServer();
	}
	
	void OnLitkuDecrease(GameObject go) {
		LORNEREX.Debug.Log("Decreased litku by " + ProductManager.Instance.GetProduct("free_litku_friendbeacon").litkuPrice, LORNEREX.Debug.cat.Default);
		ProductManager.Instance.ConsumeLitku(ProductManager.Instance.GetProduct("free_litku_friendbeacon").litkuPrice);
		ProductManager.Instance.SyncLitkuToServer();
	}

	void OnLitkuReset0(GameObject go) {
		LORNEREX.Debug.Log("Reseted litku to 0", LORNEREX.Debug.cat.Default);
		// Consumes whatever AvailableTotalLitku reports, which brings the balance to 0.
		ProductManager.Instance.ConsumeLitku(ProductManager.Instance.AvailableTotalLitku);
		ProductManager.Instance.SyncLitkuToServer();
	}

	void OnLitkuReset10(GameObject go) {
		LORNEREX.Debug.Log("Reseted litku to 10", LORNEREX.Debug.cat.Default);
		ProductManager.Instance.ConsumeLitku(ProductManager.Instance.AvailableTotalLitku);
		// Clears the balance to 0 first, so the grant leaves exactly 10.
		ProductManager.Instance.DebugGrantFreeLitku(10);
		ProductManager.Instance.SyncLitkuToServer();
	}
	
	void OnDeleteAllReplayBirdTexture(GameObject go) {
		ReplayBirdPhotoBoothController.ClearTextureCache();
	}

	void OnGetPhotoBoothRenderStats(GameObject go) {
		// The per-render figure is the total time divided by the total count.
		LORNEREX.Debug.LogInfo(ReplayBirdPhotoBoothController.totalRenderCount + " replays rendered in " + ReplayBirdPhotoBoothController.totalRenderTime + " seconds, one render: " + ReplayBirdPhotoBoothController.totalRenderTime / ReplayBirdPhotoBoothController.totalRenderCount + " seconds", LORNEREX.Debug.cat.Default, null);
	}
	
	void OnTemporarilyDisableAllBoosters(GameObject go) {
		TemporarilyDisableAllBoosters.TemporarilyDisableBoosters();
	}

	
	void OnShowNewShop(GameObject go) {
		MasterGUIController.Instance.ShowShop(ShopTabController.Tab.Fuel);
	}
	
	void OnToggleLightingMood(GameObject go) {
		// Day, and any mood other than Night, goes to Night; Night goes to Day. The field records
		// the choice, so the next click flips it back.
		switch (_lightingMood) {
		case LightingSetterAsset.LightingMood.Day:
		default:
			LightingSetterAsset.Instance.SetMood(LightingSetterAsset.LightingMood.Night);
			_lightingMood = LightingSetterAsset.LightingMood.Night;
			break;
		case LightingSetterAsset.LightingMood.Night:
			LightingSetterAsset.Instance.SetMood(LightingSetterAsset.LightingMood.Day);
			_lightingMood = LightingSetterAsset.LightingMood.Day;
			break;
		}

		go.GetComponent<DebugScreenToggleButtonController>().SetToggleButtonProperties("Toggle mood (default: " + LightingSetterAsset.Instance.GetLightingMood().ToString() +
                                                                                        ", selected: " + _lightingMood.ToString() + ")");
	}

	void OnToggleTrackMeshColliders(GameObject go) {
		string[] trackGOs = new string[] { "_L_track__terrain", "_L_track__floating" };
		
		int enabledCount = 0, disabledCount = 0;
		foreach (string trackGOName in trackGOs) {
			// The leading slash limits GameObject.Find to top-level objects with exactly this
			// name.
			GameObject trackGO = GameObject.Find("/" + trackGOName);
			foreach (MeshCollider mc in trackGO.GetComponentsInChildren<MeshCollider>()) {
				// Each collider is flipped on its own, so a mixed set stays mixed. The counts are
				// taken after the flip.
				mc.enabled = !mc.enabled;
				enabledCount += (mc.enabled ? 1 : 0);
				disabledCount += (mc.enabled ? 0 : 1);
			}
		}
		UnityEngine.Debug.Log("Track mesh colliders enabled: " + enabledCount + ", disabled: " + disabledCount);
	}

	void OnDebugGetLotsOfGhosts(GameObject go) {
		LORNEREX.Debug.Log("Requesting lots of ghosts from backend", LORNEREX.Debug.cat.Default);
		UnityLayer.DebugGetLotsOfGhosts(PlayerData.OwnUser);
	}

	void OnToggleWaterFXcamera(GameObject go) {
		LORNEREX.Debug.Log("Toggling water FX camera", LORNEREX.Debug.cat.Default);
		// Passing true includes inactive children, and the camera on TCamera's own object is
		// skipped, so only child cameras flip. The label is rewritten for each camera, so it ends
		// up showing the state of the last one in the list.
		Camera[] cameras = TCamera.Instance.gameObject.GetComponentsInChildren<Camera>(true);
		foreach (Camera c in cameras) {
			if (c.gameObject == TCamera.Instance.gameObject) {
				continue;
			}
			c.enabled = !c.enabled;
			go.GetComponent<DebugScreenToggleButtonController>().SetToggleButtonProperties("Toggle Water FX Camera: " + (c.enabled ? "ON" : "OFF"));
		}
	}
}
