/*
 * Debug panel whose buttons change the player's free and bought litku through ProductManager,
 * dispatched by each button's GameObject name. A toggle button, held for one second, shows or
 * hides the controls and its own sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IngameGUILitkuDebug : MonoBehaviour {
	public GameObject decrFreeLitku;
	public GameObject incrFreeLitku;
	public GameObject decrBoughtLitku;
	public GameObject incrBoughtLitku;
	public GameObject resetLitku;
	
	public GameObject toggle;
	
	private static IngameGUILitkuDebug _instance;
	private bool _shouldToggle;
	
	
	/// <summary>
	/// Only the first instance registers handlers; later ones return early and stay inert.
	/// </summary>
	void Awake () {
		if (_instance == null) {
			_instance = this;
		} else {
			return;
		}
		
		UIEventListener.Get(decrFreeLitku).onClick += OnClick;
		UIEventListener.Get(incrFreeLitku).onClick += OnClick;
		UIEventListener.Get(decrBoughtLitku).onClick += OnClick;
		UIEventListener.Get(incrBoughtLitku).onClick += OnClick;
		UIEventListener.Get(resetLitku).onClick += OnClick;
		UIEventListener.Get(toggle).onPress += OnPress;
	}
	
	void OnClick (GameObject go) {
		Debug.Log(go.name);
		
		// Names that match no case are ignored.
		switch(go.name) {
			case "Decr Free": ProductManager.Instance.DebugGrantFreeLitku(-100); break;
			case "Decr Bought": ProductManager.Instance.DebugGrantBoughtLitku(-100); break;
			case "Incr Free": ProductManager.Instance.DebugGrantFreeLitku(100); break;
			case "Incr Bought": ProductManager.Instance.DebugGrantBoughtLitku(100); break;
			case "Reset": 
				// Granting minus the current balance zeroes it, e.g. 250 available becomes 0.
				ProductManager.Instance.DebugGrantBoughtLitku(-1*ProductManager.Instance.AvailableBoughtLitku);
				ProductManager.Instance.DebugGrantFreeLitku(-1*ProductManager.Instance.AvailableFreeLitku);
				break;
		}
	}
	
	void OnDestroy() {
		_instance = null;
	}
	
	void OnPress(GameObject go, bool isActive) {
		Debug.Log(go.name);
		
		switch(go.name) {
			// Press starts a coroutine with true and release with false; both write the shared
			// _shouldToggle flag.
			case "Toggle": StartCoroutine(_instance.toggleDebug(isActive)); break;
		}
	}
	
	/// <summary>
	/// Static entry point that hands the panel's scene name to BBMisc.LoadAdditive.
	/// </summary>
	public static void LoadLitkuDebug(){
		BBMisc.LoadAdditive("LitkuDebug (IngameGUI)");
	}
	
	private IEnumerator toggleDebug(bool isActive){
		Debug.Log("TOGGLEDEBUG");
		_shouldToggle = isActive;
		
		yield return new WaitForSeconds(1f);
		
		// Still true only if the button was not released during the wait, so a short tap changes
		// nothing.
		if (_shouldToggle) {
			GameObject controls = Radical.FindChildIncludingDeactivated(transform, "DebugLitku Controls").gameObject;
			controls.SetActive(!controls.activeSelf);
		
			GameObject toggleButton = Radical.FindChildIncludingDeactivated(transform, "Toggle").gameObject;
			toggleButton.GetComponent<UISprite>().enabled = !toggleButton.GetComponent<UISprite>().enabled;
		}
	}
}
