/*
 * Offers connect buttons for Facebook and Game Center only when each is not yet connected; Twitter
 * is always hidden. A press removes the button listeners, waits on ExternalFriendsReady and starts
 * the connection. When that reports, buttons of now-connected platforms are hidden, listeners go
 * back on the remaining visible buttons, and on success a friend download dialog opens under the
 * nearest UIPanel.
 */
using UnityEngine;

public class PlayWithFriendsDialogHelper : MonoBehaviour {

	[SerializeField]
	public UIGrid grid;

	[SerializeField]
	public GameObject facebookButton;

	[SerializeField]
	public GameObject twitterButton;

	[SerializeField]
	public GameObject gamecenterButton;

	[SerializeField]
	public GameObject downloadDialogParent;

	[SerializeField]
	public GameObject downloadDialogPrefab;

	
	private void Start() {
		Init();
	}

	public void Init() {
		facebookButton.SetActive(!ExternalConnectionManager.Instance.IsConnected(ExternalConnectionManager.Platform.Facebook));
		twitterButton.SetActive(false);
		gamecenterButton.SetActive(!ExternalConnectionManager.Instance.IsConnected(ExternalConnectionManager.Platform.GameCenter));
		
		grid.Reposition();
		
		EnableListeners();
	}

	/// <summary>
	/// Listeners are keyed by which buttons are active, so they must be removed before any button
	/// visibility changes.
	/// </summary>
	private void DisableListeners() {
		if (facebookButton.activeSelf) {
			EventDelegate.Remove(facebookButton.GetComponent<UIWobbleButton>().onButtonUpStarted, ConnectFacebook);
		}
		if (gamecenterButton.activeSelf) {
			EventDelegate.Remove(gamecenterButton.GetComponent<UIWobbleButton>().onButtonUpStarted, ConnectGamecenter);
		}
		if (twitterButton.activeSelf) {
			EventDelegate.Remove(twitterButton.GetComponent<UIWobbleButton>().onButtonUpStarted, ConnectTwitter);
		}
	}

	private void EnableListeners() {
		if (facebookButton.activeSelf) {
			EventDelegate.Add(facebookButton.GetComponent<UIWobbleButton>().onButtonUpStarted, ConnectFacebook);
		}
		if (gamecenterButton.activeSelf) {
			EventDelegate.Add(gamecenterButton.GetComponent<UIWobbleButton>().onButtonUpStarted, ConnectGamecenter);
		}
		if (twitterButton.activeSelf) {
			EventDelegate.Add(twitterButton.GetComponent<UIWobbleButton>().onButtonUpStarted, ConnectTwitter);
		}
	}

	/// <summary>
	/// Listeners are removed for the length of the connection so further presses cannot start a
	/// second connect.
	/// </summary>
	public void ConnectFacebook() {
		DisableListeners();

		ExternalConnectionManager.ExternalFriendsReady += HandleExternalConnectionReady;

		ExternalConnectionManager.Instance.Connect(ExternalConnectionManager.Platform.Facebook, true);
	}
	
	public void ConnectGamecenter() {
		DisableListeners();

		ExternalConnectionManager.ExternalFriendsReady += HandleExternalConnectionReady;

		ExternalConnectionManager.Instance.Connect(ExternalConnectionManager.Platform.GameCenter, true);
	}
	
	public void ConnectTwitter() {
	}
	
	/// <summary>
	/// Unsubscribes first so each press handles exactly one report.
	/// </summary>
	private void HandleExternalConnectionReady(ExternalConnection ec) {

		ExternalConnectionManager.ExternalFriendsReady -= HandleExternalConnectionReady;


		// hide depending on type
		if (ec.Platform == ExternalConnectionManager.Platform.Facebook  &&  ec.IsConnected()) {
			facebookButton.SetActive(false);
		}
		if (ec.Platform == ExternalConnectionManager.Platform.GameCenter  &&  ec.IsConnected()) {
			gamecenterButton.SetActive(false);
		}

		// Runs after the hiding above, so only buttons still shown get listeners back; after a
		// failed connect both return.
		EnableListeners();

		if (ec.IsConnected()) {
			GameObject downloadDialog = NGUITools.AddChild(transform.GetComponentInParent<UIPanel>().gameObject, downloadDialogPrefab);
			downloadDialog.GetComponent<FriendDownloadDialog>().Init(ec);
		}
	}

}
