/*
 * On an NGUI click, relays "NextClicked" by SendMessageUpwards to this object and its ancestors.
 */
using UnityEngine;

public class NextButtonClick : MonoBehaviour {
	public void OnClick () {
		// Unity's default for this call logs an error if no receiver in the chain has the method.
		SendMessageUpwards("NextClicked");
	}
}
