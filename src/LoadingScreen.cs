/*
 * Keeps one persistent loading overlay and starts a level load behind it. LoadLevel either uses
 * the live instance or, when there is none, loads the overlay scene additively and queues the
 * level for the new instance's Awake to pick up. A load marks level selection as the origin,
 * resets the progress bar and hands the scene to FadeBlack; HideLoadScreen hides the overlay
 * afterwards.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour {
	
	private static LoadingScreen _instance;
	private static Level _queuedLevel;
	
	GameObject _loadScreenGO;
	
	string _loadingLevelID;
	
	private UISprite _bar;
	
	void Awake() {
		_loadScreenGO = GameObject.Find("/LoadingScreen");
		DontDestroyOnLoad(_loadScreenGO);
		
		_bar = transform.Find("ProgressAnchor/Bar").GetComponent<UISprite>();
		
		if (_instance != null) {
			throw new System.Exception("There is already an instance of LoadingScreen!");
		}
		
		_instance = this;
		// A level queued while no instance existed starts loading as soon as this instance wakes;
		// otherwise the overlay starts hidden.
		if (_queuedLevel != null) {
			Debug.Log ("There is a queued level to load: "+_queuedLevel.SceneName);
			StartLoadingScreenCoroutine(_queuedLevel);
		} else {
			_loadScreenGO.SetActive(false);
		}
		
	}
	
	void OnDestroy() {
		// Both statics are cleared together, so a queued level does not outlive the instance that
		// would have loaded it.
		_instance = null;
		_queuedLevel = null;
	}
	
	public static void LoadLoadingScreen() {
		if (_instance == null) {
			Debug.LogWarning("There is not instance of LoadingScreen, trying to load it");
			BBMisc.LoadAdditive("LoadingScreen (IngameGUI)");
		} else {
			Debug.LogWarning("There already is a loading screen? NOT trying reload it.");
		}
	}
	
	public static void LoadLevel(Level aLevel) {
		
		if (_instance == null) {
			Debug.LogWarning("There is not instance of LoadingScreen, trying to load it");
			BBMisc.LoadAdditive("LoadingScreen (IngameGUI)");
			if (_queuedLevel != null) {
				Debug.LogWarning("_queuedLevel is already defined! Is there a problem loading the loading screen?");
			}
			_queuedLevel = aLevel;
			
		} else {
			_instance.StartLoadingScreenCoroutine(aLevel);
		}
		
	}
	
	public static void HideLoadScreen() {
		if (!_instance || !_instance._loadScreenGO ) {
			return;
		}
		if (_instance._loadScreenGO.activeSelf) {
			_instance._loadScreenGO.SetActive(false);
		} else {
			Debug.LogWarning ("The load screen was already hid, this might be a problem.");
		}
	}
	
	private void StartLoadingScreenCoroutine(Level aLevel) {
		_loadScreenGO.SetActive(true);
		StartCoroutine(LoadLevelCoroutine(aLevel.SceneName));
	}
	
	private IEnumerator LoadLevelCoroutine(string aID) {
		Debug.LogWarning ("Starting to load level "+aID+" asyncronously");
		_loadingLevelID = aID;
		
		LevelData.Instance.setLevelLoadedFrom(LevelData.LevelLoadedFrom.LevelSelection);
		
		_bar.fillAmount = 0;
		
		// One frame passes between resetting the bar and starting the fading load.
		yield return null;
		
		FadeBlack.Instance.LoadLevelAsync(_loadingLevelID, 0.5f);
		
		
	}
}
