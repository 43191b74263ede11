/*
 * Describes one dialog as an inspector-configured component: prefab name, pause, click mask, exit
 * mode, product to buy and event lists. ShowDialog and HideDialog forward this object to
 * DialogManagerController, which also fires its onShowDialog and onCloseDialog lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogParameters : MonoBehaviour {

	[SerializeField]
	public string dialogName;

	[SerializeField]
	public bool pauseGame;

	[SerializeField]
	public bool showClickMask;
	
	public enum ExitClickType {
		NoExit	// only closable via script
		,ClickMaskClick	// only by clicking on the click mask
		,ClickOutsideDialog	// by clicking on any empty space
	}

	[SerializeField]
	public ExitClickType exitClickType;

	[SerializeField]
	public string productToBuy;

	[SerializeField]
	public MonoBehaviour extraParameters;

	/// <summary>
	/// Set by the manager on each show and cleared when the close completes, so it is null while
	/// the dialog is not open.
	/// </summary>
	[HideInInspector]
	public DialogSessionVariables sessionVariables;

	// feel free to add more events

	[HideInInspector]
	public List<EventDelegate> onCloseDialog = new List<EventDelegate>();

	[HideInInspector]
	public List<EventDelegate> onShowDialog = new List<EventDelegate>();

	[HideInInspector]
	public List<EventDelegate> onPurchaseSuccess = new List<EventDelegate>();

	public void ShowDialog() {
		DialogManagerController.Instance.ShowDialog(this);
	}

	public void HideDialog() {
		DialogManagerController.Instance.HideDialog(this);
	}

	/// <summary>
	/// Called by helpers such as DialogHelper once ProductManager reports a successful purchase.
	/// </summary>
	public void FirePurchaseSuccessEvent() {
		EventDelegate.Execute(onPurchaseSuccess);
	}


	#region Testing LPC setup

	/// <summary>
	/// Editor context menu entry that shows the dialog one second later through Invoke by method
	/// name.
	/// </summary>
	[ContextMenu("Show Dialog (with delay)")]
	private void ShowDialogWithDelay() {
		Invoke("ShowDialogWithDelayCoroutine", 1f);
	}

	private void ShowDialogWithDelayCoroutine() {
		ShowDialog();
	}

	#endregion

}
