/*
 * Shows a button for each external account not yet connected, moves the panel left by one grid
 * cell per visible button, and hooks each visible button's press to a connect method. OnEnable
 * sets the visibility and then adds the listeners, and OnDisable removes them. The add and remove
 * helpers only touch buttons that are active at that moment. A connect call first detaches the
 * listeners and subscribes once to the friends-ready event. HandleExternalConnectionReady then
 * unsubscribes, hides the button of a platform that is now connected, reattaches the listeners and
 * opens a friends download dialog.
 */
using Facebook;
using Facebook.MiniJSON;

using System.Collections.Generic;
using UnityEngine;
using LORNEREX;

public class SocialMediaLinks : MonoBehaviour
{
	public GameObject facebookButton, twitterButton, gamecenterButton;
	public UIGrid externalConnections;
	public GameObject downloadDialogParent;
	public GameObject downloadDialogPrefab;
	/// <summary>
	/// Recorded in Awake so that every OnEnable starts from the same place before shifting; without
	/// the reset, the shifts would add up over repeated enables.
	/// </summary>
	private Vector3 initialPosition;

	void Awake(){
		initialPosition = transform.localPosition;
	}

	void OnDisable()
	{
		DisableListeners();
	}

	void OnEnable()
	{
		transform.localPosition = initialPosition;
		facebookButton.SetActive(!ExternalConnectionManager.Instance.IsConnected(ExternalConnectionManager.Platform.Facebook));
		// Twitter is forced hidden, so its shift and listener branches do not run after OnEnable.
		twitterButton.SetActive(false);
		gamecenterButton.SetActive(!ExternalConnectionManager.Instance.IsConnected(ExternalConnectionManager.Platform.GameCenter) && ExternalConnectionManager.Instance.IsSupportedPlatform(ExternalConnectionManager.Platform.GameCenter));
		if (facebookButton.activeSelf)
		{
			// The shift is one cell width in world units, which is the cell width times the grid's
			// world x scale; for example, two visible buttons with 100-unit cells at scale 0.5
			// move the panel 100 to the left.
			transform.Translate(Vector3.left * externalConnections.cellWidth * externalConnections.transform.lossyScale.x);
		}
		if (gamecenterButton.activeSelf)
		{
			transform.Translate(Vector3.left * externalConnections.cellWidth * externalConnections.transform.lossyScale.x);
		}
		if (twitterButton.activeSelf)
		{
			transform.Translate(Vector3.left * externalConnections.cellWidth * externalConnections.transform.lossyScale.x);
		}
		EnableListeners();
	}

	void DisableListeners()
	{
		if (facebookButton.activeSelf)
			EventDelegate.Remove(facebookButton.GetComponent<UIWobbleButton>().onButtonUpStarted, ConnectFacebook);
		if (gamecenterButton.activeSelf)
			EventDelegate.Remove(gamecenterButton.GetComponent<UIWobbleButton>().onButtonUpStarted, ConnectGamecenter);
		if (twitterButton.activeSelf)
			EventDelegate.Remove(twitterButton.GetComponent<UIWobbleButton>().onButtonUpStarted, ConnectTwitter);
	}

	void EnableListeners()
	{
		if (facebookButton.activeSelf)
			EventDelegate.Add(facebookButton.GetComponent<UIWobbleButton>().onButtonUpStarted, ConnectFacebook);
		if (gamecenterButton.activeSelf)
			EventDelegate.Add(gamecenterButton.GetComponent<UIWobbleButton>().onButtonUpStarted, ConnectGamecenter);
		if (twitterButton.activeSelf)
			EventDelegate.Add(twitterButton.GetComponent<UIWobbleButton>().onButtonUpStarted, ConnectTwitter);
	}
	
	public void ConnectFacebook()
	{
		LORNEREX.Debug.LogDebug("ConnectFacebook", LORNEREX.Debug.cat.General, null);
		DisableListeners();
		// Subscribing before Connect means a ready event raised during the call is still caught;
		// the handler removes itself on the first event.
		ExternalConnectionManager.ExternalFriendsReady += HandleExternalConnectionReady;
		ExternalConnectionManager.Instance.Connect(ExternalConnectionManager.Platform.Facebook, true);
	}
	
	public void ConnectGamecenter()
	{
		LORNEREX.Debug.LogDebug("ConnectGamecenter", LORNEREX.Debug.cat.General, null);
		DisableListeners();
		ExternalConnectionManager.ExternalFriendsReady += HandleExternalConnectionReady;
		ExternalConnectionManager.Instance.Connect(ExternalConnectionManager.Platform.GameCenter, true);
	}

	public void ConnectTwitter()
	{
		LORNEREX.Debug.LogDebug("ConnectTwitter", LORNEREX.Debug.cat.General, null);
	}
	
	public void InviteFacebook()
	{
		DisableListeners();
		BBFacebookUtils.InviteFriends(BBConfig.INVITE_FACEBOOK_MESSAGE, title: BBConfig.INVITE_FACEBOOK_TITLE, callback: appRequestCallback);
		LORNEREX.Debug.LogDebug("Invite Facebook", LORNEREX.Debug.cat.GUI, null);
	}
	
	void HandleExternalConnectionReady (ExternalConnection ec)
	{
		ExternalConnectionManager.ExternalFriendsReady -= HandleExternalConnectionReady;

		if (ec.Platform == ExternalConnectionManager.Platform.Facebook && ec.IsConnected())
		{
			facebookButton.SetActive(false);
		}

		if (ec.Platform == ExternalConnectionManager.Platform.GameCenter && ec.IsConnected())
		{
			gamecenterButton.SetActive(false);
		}

		// Listeners are added again after the connected platform's button is hidden, so that
		// button gets none.
		EnableListeners();
		if (ec.IsConnected())
		{
			// Show connected friends dialog
			GameObject dialog = NGUITools.AddChild(downloadDialogParent, downloadDialogPrefab);
			dialog.GetComponent<FriendDownloadDialog>().Init(ec);
		}
	}
	
	void appRequestCallback(FBResult result) {
		EnableListeners();
		if (result != null) {
			// The result text is parsed as a JSON object, and a "cancelled" key is checked before
			// a "request" key.
			var responseObject = Json.Deserialize(result.Text) as Dictionary<string, object>;
			object obj = 0;
			if (responseObject.TryGetValue ("cancelled", out obj)) {
				LORNEREX.Debug.LogDebug("Request cancelled", LORNEREX.Debug.cat.GUI, null);
			} else if (responseObject.TryGetValue ("request", out obj)) {
				LORNEREX.Debug.LogDebug("Request sent! " + obj.ToString(), LORNEREX.Debug.cat.GUI, null);
			}
		}
	}
}
