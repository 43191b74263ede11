/*
 * Sends a Facebook friend invite when its button is released. The handler is attached as one-shot,
 * so after one press it is gone until the request callback attaches it again. This prevents a
 * second invite while one is pending. The callback parses the response JSON and logs whether the
 * request was cancelled or sent.
 */
using UnityEngine;
using System.Collections.Generic;
using LORNEREX;
using Debug = LORNEREX.Debug;

public class ScoreListInviteFriendFB : MonoBehaviour {
    public UIWobbleButton inviteButton;

    // Use this for initialization
    void Start () {
        // With no button assigned, nothing is attached and the script does nothing.
        if (inviteButton != null) {
            EventDelegate.Add(inviteButton.onButtonUpStarted, Invite, true);
        }
    }

    private void Invite() {
        BBFacebookUtils.InviteFriends(BBConfig.INVITE_FACEBOOK_MESSAGE, null, null, null, null, null, BBConfig.INVITE_FACEBOOK_TITLE, appRequestCallback);
    }


    private void appRequestCallback(FBResult result) {
        // The handler is re-armed first, so the button works again whatever the result, including
        // a null one.
        EventDelegate.Add(inviteButton.onButtonUpStarted, Invite, true);

        Debug.LogDebug("appRequestCallback", Debug.cat.General, null);
        if (result != null) {
            // The response text is parsed as a JSON object. The "cancelled" key is checked before
            // "request", and a response with neither is not logged.
            var jsonResponse = MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
            object obj;
            if (jsonResponse.TryGetValue("cancelled", out obj)) {
                Debug.LogDebug("Request cancelled", Debug.cat.GUI, null);
            } else if (jsonResponse.TryGetValue("request", out obj)) {
                Debug.LogDebug("Request sent!", Debug.cat.GUI, null);
            }
        }
    }

}
