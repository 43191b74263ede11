/*
 * Writes button text into the UILabel on the child named "Label"; the options panel uses this to
 * relabel its buttons.
 */
using UnityEngine;

public class DebugScreenToggleButtonController : MonoBehaviour {
	public void SetToggleButtonProperties(string levelName) {
		transform.Find("Label").GetComponent<UILabel>().text = levelName;
	}
	
	public void OnEnable() {
	}
	
	public void OnClick() {
	}
	
}
