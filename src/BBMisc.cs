using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Small helpers shared by the scripts: scene loading, time scale, text formatting, hierarchy
/// search and clean-up, and legacy Animation control.
/// </summary>
public static class BBMisc
{
	static BBMisc()
	{
		// Same settings as MasterGUIController.Awake, so formatting before it has run agrees.
		MasterGUIController.numberFormatInfo.NumberDecimalDigits = 0;
		MasterGUIController.numberFormatInfo.NumberGroupSeparator = " ";
	}

	public static void LoadLevel(string aSceneName)
	{
		Application.LoadLevel(aSceneName);
	}

	public static void LoadAdditive(string aSceneName)
	{
		Application.LoadLevelAdditive(aSceneName);
	}

	public static void SetTimeScale(float aScale)
	{
		Time.timeScale = aScale;
	}

	/// <summary>
	/// 1234567 gives "1 234 567".
	/// </summary>
	public static string FormatWithThousandSeparator(int aValue)
	{
		return aValue.ToString("N0", MasterGUIController.numberFormatInfo);
	}

	/// <summary>
	/// Trims the name and the quotes that some platforms put around aliases; null gives "".
	/// </summary>
	public static string getCleanedUpNickname(string aName)
	{
		if (aName == null)
		{
			return string.Empty;
		}
		return aName.Trim().Trim('"', '\u201C', '\u201D').Trim();
	}

	/// <summary>
	/// aMillis is the par time minus the time, so under par is positive: 12340 gives "-12.34",
	/// -2100 gives "+2.10" (as in golf). Without aWithSign only the digits are shown.
	/// </summary>
	public static string getTimeStringUnderOrOverPar(int aMillis, bool aWithSign)
	{
		int abs = Mathf.Abs(aMillis);
		string digits = (abs / 1000) + "." + ((abs % 1000) / 10).ToString("00");
		if (!aWithSign)
		{
			return digits;
		}
		return (aMillis >= 0 ? "-" : "+") + digits;
	}

	/// <summary>
	/// Whole seconds, floored: 12.7 gives "12".
	/// </summary>
	public static string convertTimeToSeconds(float aTime)
	{
		return Mathf.FloorToInt(aTime).ToString();
	}

	/// <summary>
	/// Bipolar sigmoid, from -1 to 1, 0 at 0.
	/// </summary>
	public static float SigmoidBipolar(float x)
	{
		return 2f / (1f + Mathf.Exp(-x)) - 1f;
	}

	/// <summary>
	/// Depth-first search of aRoot and everything below it; null when no object has that name.
	/// </summary>
	public static Transform FindChildByName(Transform aRoot, string aName)
	{
		if (aRoot.name == aName)
		{
			return aRoot;
		}
		foreach (Transform child in aRoot)
		{
			Transform found = FindChildByName(child, aName);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Every transform below aRoot, at any depth, aRoot itself not included.
	/// </summary>
	public static List<Transform> GetAllChildren(Transform aRoot)
	{
		List<Transform> result = new List<Transform>();
		foreach (Transform child in aRoot)
		{
			result.Add(child);
			result.AddRange(GetAllChildren(child));
		}
		return result;
	}

	public static List<GameObject> FindAllRootObjects()
	{
		List<GameObject> result = new List<GameObject>();
		foreach (Object o in Object.FindObjectsOfType(typeof(GameObject)))
		{
			GameObject go = (GameObject)o;
			if (go.transform.parent == null)
			{
				result.Add(go);
			}
		}
		return result;
	}

	public static void DestroyChildren(Transform aParent)
	{
		foreach (Transform child in GetChildren(aParent))
		{
			Object.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame; the children are inactivated at once so
	/// grids and searches already leave them out.
	/// </summary>
	public static void DestroyAndInactivateChildren(Transform aParent)
	{
		foreach (Transform child in GetChildren(aParent))
		{
			child.gameObject.SetActive(false);
			Object.Destroy(child.gameObject);
		}
	}

	static List<Transform> GetChildren(Transform aParent)
	{
		List<Transform> result = new List<Transform>();
		foreach (Transform child in aParent)
		{
			result.Add(child);
		}
		return result;
	}

	// aClipName null means the animation's default clip.
	static string ClipName(Animation aAnimation, string aClipName)
	{
		return aClipName ?? aAnimation.clip.name;
	}

	public static void SetAnimationToFirstFrame(Animation aAnimation, string aClipName = null)
	{
		aAnimation[ClipName(aAnimation, aClipName)].time = 0f;
		aAnimation.Sample();
	}

	public static void SetAnimationToLastFrame(Animation aAnimation, string aClipName = null)
	{
		AnimationState state = aAnimation[ClipName(aAnimation, aClipName)];
		state.time = state.length;
		aAnimation.Sample();
	}

	/// <summary>
	/// Plays from where the clip stands; from the start when it stands at its end.
	/// </summary>
	public static void PlayAnimationForwards(Animation aAnimation, string aClipName = null)
	{
		string name = ClipName(aAnimation, aClipName);
		AnimationState state = aAnimation[name];
		state.speed = 1f;
		if (state.time >= state.length)
		{
			state.time = 0f;
		}
		aAnimation.Play(name);
	}

	/// <summary>
	/// Plays backwards from where the clip stands; from the end when it stands at its start.
	/// </summary>
	public static void PlayAnimationBackwards(Animation aAnimation, string aClipName = null)
	{
		string name = ClipName(aAnimation, aClipName);
		AnimationState state = aAnimation[name];
		state.speed = -1f;
		if (state.time <= 0f)
		{
			state.time = state.length;
		}
		aAnimation.Play(name);
	}

	public static T[] GetAllComponentsInChildren<T>(this Transform aRoot) where T : Component
	{
		return aRoot.GetComponentsInChildren<T>(true);
	}

	/// <summary>
	/// Parents aChild under aParent, keeping its local position, rotation and scale.
	/// </summary>
	public static void SetParent(this GameObject aChild, GameObject aParent)
	{
		aChild.transform.SetParent(aParent.transform, false);
	}
}
