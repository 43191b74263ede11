using UnityEngine;
using System.Collections;

/// <summary>
/// Sits in the tutorial level: tells listeners when the tutorial has loaded, and leaves the
/// tutorial when it is finished.
/// </summary>
public class TutorialTriggerController : MonoBehaviour
{
	public delegate void TutorialLoadedDelegate();
	public static event TutorialLoadedDelegate OnTutorialLoadedEvent;

	void Start()
	{
		StartCoroutine(FireLoadedNextFrame());
	}

	// One frame later, so every listener of the level has run its Start and subscribed.
	IEnumerator FireLoadedNextFrame()
	{
		yield return null;
		if (OnTutorialLoadedEvent != null)
		{
			OnTutorialLoadedEvent();
		}
	}

	/// <summary>
	/// The tutorial was played through: it counts as played and the game goes on to where the
	/// tutorial was opened from.
	/// </summary>
	public static void LeaveTutorialOnSuccess()
	{
		PlayerData.Instance.SetFirstTimePlayed(true);
		MasterGUIController.Instance.LeaveTutorialIsland(false);
	}
}
