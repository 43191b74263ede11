/*
 * Stores the freeze duration in seconds for ice deaths, default 1.5.
 */
using UnityEngine;

public class FreezeParams : MonoBehaviour {
	public float seconds = 1.5f;
	public override string ToString() {
		return "[FreezeParams, seconds=" + this.seconds + "]";
	}
}
