using UnityEngine;
using System.Collections;

/// <summary>
/// The black screen between scenes: fades to black, loads the scene when black, and fades back
/// in when the new scene asks for it. Fades run on unscaled time, so they also run while paused.
/// </summary>
public class FadeBlack : MonoBehaviour
{
	public delegate void FadeDoneDelegate();

	static FadeBlack _instance;

	/// <summary>
	/// Optional: the full-screen widget that shows the black; its alpha follows the fade.
	/// </summary>
	public UIWidget blackWidget;
	/// <summary>
	/// Optional pictures shown while fading to the next level after a clear or a failure.
	/// </summary>
	public GameObject levelCompletedImage;
	public GameObject levelFailedImage;
	public LevelTitleHolder levelTitleHolder;

	float _alpha;
	int _fadeId;
	bool _loading;

	/// <summary>
	/// The one in the scene, else one created on a persistent object.
	/// </summary>
	public static FadeBlack Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (FadeBlack)FindObjectOfType(typeof(FadeBlack));
				if (_instance == null)
				{
					GameObject go = new GameObject("FadeBlack");
					_instance = go.AddComponent<FadeBlack>();
				}
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(transform.root.gameObject);
		if (levelTitleHolder == null)
		{
			GameObject holder = new GameObject("LevelTitleHolder");
			holder.transform.parent = transform;
			levelTitleHolder = holder.AddComponent<LevelTitleHolder>();
		}
	}

	/// <summary>
	/// 0 is clear, 1 is black.
	/// </summary>
	public float alpha
	{
		get { return _alpha; }
		private set
		{
			_alpha = value;
			if (blackWidget != null)
			{
				blackWidget.alpha = value;
			}
		}
	}

	/// <summary>
	/// Fades from black to clear over aSeconds, then calls aCallback.
	/// </summary>
	public void fadeIn(float aSeconds, FadeDoneDelegate aCallback = null)
	{
		StartCoroutine(FadeInRoutine(aSeconds, aCallback));
	}

	IEnumerator FadeInRoutine(float aSeconds, FadeDoneDelegate aCallback)
	{
		yield return Fade(0f, aSeconds);
		SetImages(null);
		if (aCallback != null)
		{
			aCallback();
		}
	}

	public void LoadLevelAsync(string aSceneName, float aSeconds)
	{
		FadeAndLoad(aSceneName, aSeconds, null);
	}

	public void FadeToBlackAndLoadLevelAsync(string aSceneName, float aSeconds)
	{
		FadeAndLoad(aSceneName, aSeconds, null);
	}

	public void FadeToLevelCompletedAndLoadLevelAsync(string aSceneName, float aSeconds)
	{
		FadeAndLoad(aSceneName, aSeconds, levelCompletedImage);
	}

	public void FadeToLevelFailedAndLoadLevelAsync(string aSceneName, float aSeconds)
	{
		FadeAndLoad(aSceneName, aSeconds, levelFailedImage);
	}

	/// <summary>
	/// A request while another scene is loading is ignored, so one load is never cut by another.
	/// </summary>
	void FadeAndLoad(string aSceneName, float aSeconds, GameObject aImage)
	{
		if (_loading)
		{
			Debug.LogWarning("FadeBlack: already loading a scene, not loading " + aSceneName);
			return;
		}
		_loading = true;
		SetImages(aImage);
		StartCoroutine(FadeAndLoadRoutine(aSceneName, aSeconds));
	}

	IEnumerator FadeAndLoadRoutine(string aSceneName, float aSeconds)
	{
		yield return Fade(1f, aSeconds);
		yield return Application.LoadLevelAsync(aSceneName);
		_loading = false;
	}

	// A newer fade stops an older one.
	IEnumerator Fade(float aTarget, float aSeconds)
	{
		int id = ++_fadeId;
		float from = alpha;
		float t = 0f;
		while (t < aSeconds)
		{
			t += Time.unscaledDeltaTime;
			alpha = Mathf.Lerp(from, aTarget, t / aSeconds);
			yield return null;
			if (id != _fadeId)
			{
				yield break;
			}
		}
		alpha = aTarget;
	}

	void SetImages(GameObject aShown)
	{
		if (levelCompletedImage != null)
		{
			levelCompletedImage.SetActive(levelCompletedImage == aShown);
		}
		if (levelFailedImage != null)
		{
			levelFailedImage.SetActive(levelFailedImage == aShown);
		}
	}
}
