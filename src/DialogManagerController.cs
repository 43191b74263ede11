/*
 * Manages a single dialog at a time, kept across scene loads and reached through a static
 * Instance. ShowDialog loads a prefab by name from Resources, places it under dialogHolder, gives
 * the DialogParameters a fresh DialogSessionVariables and plays the show animation. A state field
 * runs Hidden, FadingIn, Visible, FadingOut and back to Hidden. Show is accepted only from Hidden
 * and hide only from Visible, so calls made during an animation are logged and dropped. When the
 * hide animation ends, the dialog is destroyed, its exit listener is released, analytics and
 * onCloseDialog run, and then the session's delayedEvent fires.
 */
using UnityEngine;
using Debug = LORNEREX.Debug;

public class DialogManagerController : MonoBehaviour {
	

	private static DialogManagerController _instance;

	[SerializeField]
	public GameObject clickMask;
	[SerializeField]
	public GameObject dialogHolder;
	[SerializeField]
	public AnimationClip showDialogAnimation;
	[SerializeField]
	public AnimationClip hideDialogAnimation;
	
	private DialogState _dialogState;
	
	private DialogParameters parameters;


	public enum DialogState {
		Hidden
		,FadingIn
		,Visible
		,FadingOut
	}
	
	
	/// <summary>
	/// The most recently awakened controller becomes the static instance.
	/// </summary>
	void Awake() {
		_instance = this;
		Object.DontDestroyOnLoad(this);
		
		_dialogState = DialogState.Hidden;
	}

	void OnDestroy() {
		_instance = null;
	}
	
	public static void EnsureInstanceIsReady() {
		BBMisc.LoadAdditive ("DialogManager (IngameGUI)");
	}
	

	#region Instance attributes

	// access the instance
	public static DialogManagerController Instance {
		get {
			return _instance;
		}
	}
	
	#endregion
	
	#region Instance methods	

	public void ShowDialog(DialogParameters dp) {
		LORNEREX.Debug.LogTrace ("ShowDialog", LORNEREX.Debug.cat.mainMenu, dp.gameObject);

		// A dialog still fading out blocks a new one; the caller gets only a warning and no
		// queueing.
		if (_dialogState != DialogState.Hidden) {
			LORNEREX.Debug.LogWarning ("Trying to show a dialog, but there is already a dialog in state " + _dialogState, LORNEREX.Debug.cat.mainMenu, gameObject);
			return;
		}
		parameters = null;
		
		// load the prefab
		string dialogResourcePath = "Dialog Manager Dialogs/" + dp.dialogName;
		GameObject prefab = Resources.Load<GameObject>(dialogResourcePath);
		if (prefab == null) {
			throw new System.Exception("There is no dialog at " + dialogResourcePath);
		}

		_dialogState = DialogState.FadingIn;
		
		
		
		parameters = dp;
		// Each show gets a new session, so success and delayedEvent never carry over from an
		// earlier showing of the same parameters.
		parameters.sessionVariables = new DialogSessionVariables();

		// The prefab's local position is saved here and written back after AddChild.
		Vector3 originalPosition = prefab.transform.localPosition;
	
		// add the prefab to the dialog holder
		GameObject go = NGUITools.AddChild(dialogHolder, prefab);
		CameraQueue.Instance.AddQueueObject(go, (bool obj) => { 
		});
		CameraQueue.Instance.SetShouldBeActive(go, true);
		if (!go.activeSelf) {
			go.SetActive(true);
		}
		if (dp.pauseGame) {
			MasterGUIController.Instance.RequestPause(false, go);
		}

		// reapply position, because AddChild resets it?
		go.transform.localPosition = originalPosition;
		
		// remember in session object
		dp.sessionVariables.dialog = go;

		// initialize events
		EventDelegate.Execute(dp.onShowDialog);
		// The onShowDialog delegates run first, then every component on the new dialog receives
		// OnShowDialog with the parameters, as DialogHelper does.
		go.BroadcastMessage("OnShowDialog", dp, SendMessageOptions.DontRequireReceiver);

		if (dp.showClickMask) {
			clickMask.SetActive(true);
		}
		
		// The listener set here is released by the same switch in OnHideDialogComplete, so
		// exitClickType must not change while the dialog is open.
		switch (dp.exitClickType) {
			case DialogParameters.ExitClickType.NoExit:
				break;

			case DialogParameters.ExitClickType.ClickMaskClick:
				initClickMaskListener();
				break;
				
			case DialogParameters.ExitClickType.ClickOutsideDialog:
				initOutsideClickListener();
				break;
		}
		
		// The state turns Visible only when this animation completes; until then clicks outside
		// and HideDialog calls are ignored.
		dialogHolder.GetComponent<EQEQAnimationManager>().PlayAnimation(showDialogAnimation.name, OnShowDialogComplete);
		
		AnalyticsObject ao = new AnalyticsObject("Dialog opened", "name", parameters.dialogName);
		Analytics.SendEventAll(ao);
		Analytics.SendGADesignEvent(string.Format("Dialog:{0}:Open", parameters.dialogName), false);
	}
	
	
	private void OnShowDialogComplete() {
		Debug.LogTrace("OnShowDialogComplete", Debug.cat.mainMenu, gameObject);

		_dialogState = DialogState.Visible;
	}
	
	
	public void HideDialog(DialogParameters dp) {
		LORNEREX.Debug.LogTrace ("HideDialog", LORNEREX.Debug.cat.mainMenu, dp.gameObject);

		if (_dialogState != DialogState.Visible) {
			LORNEREX.Debug.LogWarning ("Trying to hide a dialog, but there is already a dialog in state " + _dialogState, LORNEREX.Debug.cat.mainMenu, gameObject);
			return;
		}

		_dialogState = DialogState.FadingOut;
		
		dp.sessionVariables.dialog.BroadcastMessage("OnHideDialog", dp, SendMessageOptions.DontRequireReceiver);
		
		// Components get OnHideDialog before the animation, and OnHideDialogComplete only after
		// it, just before destruction.
		dialogHolder.GetComponent<EQEQAnimationManager>().PlayAnimation(hideDialogAnimation.name, () => { OnHideDialogComplete();	});
	}

	private void OnHideDialogComplete() {
		Debug.LogTrace("OnHideDialogComplete", Debug.cat.mainMenu, parameters.gameObject);

		parameters.sessionVariables.dialog.BroadcastMessage("OnHideDialogComplete", parameters, SendMessageOptions.DontRequireReceiver);

		Destroy (parameters.sessionVariables.dialog);
		
		clickMask.SetActive(false);

		switch (parameters.exitClickType) {
			case DialogParameters.ExitClickType.NoExit:
				break;

			case DialogParameters.ExitClickType.ClickMaskClick:
				releaseClickMaskListener();
				break;
				
			case DialogParameters.ExitClickType.ClickOutsideDialog:
				releaseOutsideClickListener();
				break;
		}

		// Hidden is set before the close events so an onCloseDialog handler or the delayedEvent
		// may show another dialog.
		_dialogState = DialogState.Hidden;
		
		if (parameters.sessionVariables.success) {
			AnalyticsObject ao = new AnalyticsObject("Dialog success", "name", parameters.dialogName);
			Analytics.SendEventAll(ao);
			Analytics.SendGADesignEvent(string.Format("Dialog:{0}:Success", parameters.dialogName), false);
		} else {
			AnalyticsObject ao = new AnalyticsObject("Dialog canceled", "name", parameters.dialogName);
			Analytics.SendEventAll(ao);
			Analytics.SendGADesignEvent(string.Format("Dialog:{0}:Cancel", parameters.dialogName), false);
		}
		
		DialogParameters closedParameters = parameters;
		DialogSessionVariables closedSession = parameters.sessionVariables;
		EventDelegate.Execute(closedParameters.onCloseDialog);
		AnalyticsObject ao2 = new AnalyticsObject("Dialog closed", "name", closedParameters.dialogName);
		Analytics.SendEventAll(ao2);
		Analytics.SendGADesignEvent(string.Format("Dialog:{0}:Close", closedParameters.dialogName), false);

		// Captured now because the session reference is cleared below.
		DialogSessionVariables.VoidDelegate delayedEvent = closedSession.delayedEvent;

		// we need to reset the session variables before firing the event
		if (closedParameters.sessionVariables == closedSession) {
			closedParameters.sessionVariables = null;
			if (parameters == closedParameters) {
				parameters = null;
			}
		}
		
		// Runs last, once the state is Hidden and the session is detached, so it can open a shop
		// or restart a level.
		if (delayedEvent != null) {
			Debug.LogTrace("There is a delayed event for the closed dialog, executing it now", Debug.cat.mainMenu, gameObject);
			delayedEvent.Invoke();
		}
	}

	/// <summary>
	/// Resets at once without animations, analytics, close events or listener release, and destroys
	/// everything under dialogHolder.
	/// </summary>
	public void ForceCloseDialogs() 
	{
		clickMask.SetActive(false);
		_dialogState = DialogState.Hidden;

		BBMisc.DestroyChildren(dialogHolder.transform);
	}
	
	// listener for the LOD between OnPress and OnPress(false)
	private void initOutsideClickListener() {
		UICamera.genericEventHandler = this.gameObject;
	}
	
	/// <summary>
	/// Only press-down counts. A hit whose root transform matches this controller's root counts as
	/// inside; any other hit, or no collider, tries to hide.
	/// </summary>
	private void OnPress(bool isDown) {
		if (!isDown) {
			return;
		}
		
		
		GameObject targetedGameObject = null;
		if (UICamera.lastHit.collider != null) {
			targetedGameObject = UICamera.lastHit.collider.gameObject;
		}
		
		bool clickInsideDialog = false;
		if (targetedGameObject != null && targetedGameObject.transform.root == transform.root) {
			clickInsideDialog = true;
		}
		
		Debug.LogTrace("OnPress, isDown: " + isDown + ", clickInsideDialog: " + clickInsideDialog, Debug.cat.mainMenu, targetedGameObject);

		if (!clickInsideDialog) {
			HideDialog(parameters);
		}
	}
	
	private void releaseOutsideClickListener() {
		UICamera.genericEventHandler = null;
	}
	

	private void initClickMaskListener() {
		UIEventListener.Get(clickMask).onClick += OnClickMaskClicked;
	}
	
	private void releaseClickMaskListener() {
		UIEventListener.Get(clickMask).onClick -= OnClickMaskClicked;
	}
	
	private void OnClickMaskClicked(GameObject go) {
		HideDialog(parameters);
	}

	#endregion

}
