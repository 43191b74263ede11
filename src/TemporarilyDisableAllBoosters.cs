using UnityEngine;
using LORNEREX;
using System.Collections.Generic;

/// <summary>
/// This class will disable all players boosters for the duration it's
/// activated. You should only have one instance of this active at any
/// given time.
/// </summary>
public class TemporarilyDisableAllBoosters : MonoBehaviour {

	private List<string> temporaryBoostersList;
	
	// Use this for initialization
	void Start () {
		temporaryBoostersList = new List<string>();
		// While this object exists, PlayerData reads boosters from the empty list, so none are
		// active. The event makes listeners re-read them now.
		PlayerData.Instance.getTemporaryBoostersMethod = new PlayerData.GetTemporaryBoostersDelegate(GetTemporaryBoostersDelegate);
		PlayerData.Instance.FireSelectedBoostersChangedEvent();
	}
	
	void OnDestroy() {
		LORNEREX.Debug.Log("Disabling temporary boosters override");
		// Clears the override unconditionally. A second instance destroyed early would end the
		// first one's override too.
		PlayerData.Instance.getTemporaryBoostersMethod = null;
	}
	
	public List<string> GetTemporaryBoostersDelegate()
	{
		return temporaryBoostersList;
	}
	
	/// <summary>
	/// The override lasts until the created GameObject is destroyed. Nothing here destroys it.
	/// </summary>
	public static void TemporarilyDisableBoosters()
	{
		LORNEREX.Debug.Log("Temporarily disabling all boosters");
		GameObject go = new GameObject("TemporarilyDisableBoosters");
		go.AddComponent<TemporarilyDisableAllBoosters>();
	}
}
