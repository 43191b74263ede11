using UnityEngine;

/// <summary>
/// Loads the named scene additively as soon as this object wakes.
/// </summary>
public class SyrovoLoadTest : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		BBMisc.LoadAdditive("Syrovo - PVR Test");
	}
	
}
