/*
 * Offers Facebook and Game Center connect buttons on the score list. Init shows each button only
 * while its platform is not connected, with Game Center also requiring platform support, then
 * wires click handlers to the visible buttons. A press removes the handlers, then either sends a
 * Facebook invite or starts a connection. A friends-ready event or the invite callback re-arms the
 * buttons, and a successful connection opens a friend download dialog created from a prefab.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;
using LORNEREX;
using Facebook.MiniJSON;
using Debug = LORNEREX.Debug;


public class ScoreListSocialMedia : MonoBehaviour {
	public GameObject facebookButton;
	public GameObject gamecenterButton;
	public GameObject downloadDialogPrefab;
	public GameObject downloadDialogParent;
	
	// Use this for initialization
	void Start () {
        Init();
	}

    /// <summary>
    /// This runs from Start and again after each friends-ready event, so button visibility follows
    /// the current connection state.
    /// </summary>
    public void Init() {
		facebookButton.SetActive(!ExternalConnectionManager.Instance.IsConnected(ExternalConnectionManager.Platform.Facebook));
		gamecenterButton.SetActive(!ExternalConnectionManager.Instance.IsConnected(ExternalConnectionManager.Platform.GameCenter) && ExternalConnectionManager.Instance.IsSupportedPlatform(ExternalConnectionManager.Platform.GameCenter));
		
    	EnableListeners();

		// When only Game Center is shown, it takes over the Facebook button's position so the row
		// has no gap.
		if (!this.facebookButton.activeSelf && this.gamecenterButton.activeSelf) {
			this.gamecenterButton.transform.localPosition = this.facebookButton.transform.localPosition;
		}
    }

	
	/// <summary>
	/// Only visible buttons are unhooked, matching how EnableListeners hooked them. This relies on
	/// visibility not changing between the two calls.
	/// </summary>
	private void DisableListeners() {
		if (this.facebookButton.activeSelf) {
			EventDelegate.Remove(this.facebookButton.GetComponent<UIWobbleButton>().onButtonUpStarted, this.ConnectFacebook);
        }
		if (this.gamecenterButton.activeSelf) {
        	EventDelegate.Remove(this.gamecenterButton.GetComponent<UIWobbleButton>().onButtonUpStarted, this.ConnectGamecenter);
        }
	}
	
	private void EnableListeners() {
		if (this.facebookButton.activeSelf) {
			EventDelegate.Add(this.facebookButton.GetComponent<UIWobbleButton>().onButtonUpStarted, this.ConnectFacebook);
        }
		if (this.gamecenterButton.activeSelf) {
        	EventDelegate.Add(this.gamecenterButton.GetComponent<UIWobbleButton>().onButtonUpStarted, this.ConnectGamecenter);
        }
	}
	
	/// <summary>
	/// Listeners are removed first so another press cannot start a second request while this one is
	/// pending.
	/// </summary>
	private void ConnectFacebook() {
		DisableListeners();
		if (ExternalConnectionManager.Instance.IsConnected(ExternalConnectionManager.Platform.Facebook)) {
			//do invite
			BBFacebookUtils.InviteFriends(BBConfig.INVITE_FACEBOOK_MESSAGE, null, null, null, null, null, BBConfig.INVITE_FACEBOOK_TITLE, appRequestCallback);
		} else {
        	// The subscription comes before Connect, so a friends-ready event raised during the
        	// call is not missed.
        	ExternalConnectionManager.ExternalFriendsReady += this.HandleExternalFriendsReady;
			ExternalConnectionManager.Instance.Connect(ExternalConnectionManager.Platform.Facebook, true);
		}
	}
	
	private void ConnectGamecenter() {
		DisableListeners();
        ExternalConnectionManager.ExternalFriendsReady += this.HandleExternalFriendsReady;
		ExternalConnectionManager.Instance.Connect(ExternalConnectionManager.Platform.GameCenter, true);
	}
	
	/// <summary>
	/// Re-enables the buttons, then parses the invite response JSON. It logs a cancellation if the
	/// "cancelled" key is present, otherwise a sent request if "request" is present.
	/// </summary>
	private void appRequestCallback(FBResult result) {
		EnableListeners();
		Debug.LogDebug("appRequestCallback", Debug.cat.General, null);
		if (result != null) {
			var jsonResponse = Json.Deserialize(result.Text) as Dictionary<string, object>;
			object obj;
			if (jsonResponse.TryGetValue("cancelled", out obj)) {
				Debug.LogDebug("Request cancelled", Debug.cat.GUI, null);
			} else if (jsonResponse.TryGetValue("request", out obj)) {
				Debug.LogDebug("Request sent!", Debug.cat.GUI, null);
			}
		}
	}
	
	/// <summary>
	/// The handler unsubscribes itself, so each connect attempt gets one callback. Init then
	/// refreshes the buttons and re-adds their listeners.
	/// </summary>
	private void HandleExternalFriendsReady(ExternalConnection ec) {
        ExternalConnectionManager.ExternalFriendsReady -= this.HandleExternalFriendsReady;
        
        this.Init();
		if (ec.IsConnected()) {
			// The dialog is created under the configured parent only when the connection
			// succeeded, and it is given that connection.
			GameObject go = NGUITools.AddChild(this.downloadDialogParent, this.downloadDialogPrefab);
			go.SetActive(true);
			go.GetComponent<FriendDownloadDialog>().Init(ec);
		}
	}
}
