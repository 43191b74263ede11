/*
 * On an NGUI click, relays "PrevClicked" by SendMessageUpwards to this object and its ancestors.
 */
using UnityEngine;

public class PrevButtonClick : MonoBehaviour {
	public void OnClick () {
		SendMessageUpwards("PrevClicked");
	}
}
