/*
 * Loads the StartScene scene when NGUI sends this object a click.
 */
using UnityEngine;

public class LoadStartScreen : MonoBehaviour {

	void OnClick() {
		Debug.LogWarning ("Loading StartScene scene");

		BBMisc.LoadLevel("StartScene");
	}
}
