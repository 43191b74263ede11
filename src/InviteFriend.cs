using UnityEngine;

/// <summary>
/// The invite-friends sign on Beacon Island. Tapping it invites Facebook friends, or first connects
/// Facebook when the player is not signed in.
/// </summary>
public class InviteFriend : MonoBehaviour
{
	private static InviteFriend _instance;

	public static InviteFriend Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public void ShowSelf()
	{
		gameObject.SetActive(true);
	}

	void OnClick()
	{
		if (ExternalConnectionManager.Instance.IsConnected(ExternalConnectionManager.Platform.Facebook))
		{
			BBFacebookUtils.InviteFriends(BBConfig.INVITE_FACEBOOK_MESSAGE, title: BBConfig.INVITE_FACEBOOK_TITLE);
		}
		else
		{
			ExternalConnectionManager.Instance.Connect(ExternalConnectionManager.Platform.Facebook, true);
		}
	}
}
