using System.Collections.Generic;
using Debug = LORNEREX.Debug;

/// <summary>
/// Connects the player to external platforms and loads the friends found there. Facebook signs in
/// through FB; Game Center exists only on iOS devices, so it is not supported here. Every connect
/// attempt ends with ExternalFriendsReady, connected or not.
/// </summary>
public class ExternalConnectionManager
{
	public enum Platform
	{
		Facebook,
		GameCenter
	}

	public delegate void ExternalConnectionDelegate(ExternalConnection aConnection);

	public static event ExternalConnectionDelegate ExternalFriendsReady;

	private const string FACEBOOK_PERMISSIONS = "public_profile,user_friends";

	private static ExternalConnectionManager _instance;

	private Dictionary<Platform, ExternalConnection> _connections = new Dictionary<Platform, ExternalConnection>();

	public static ExternalConnectionManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ExternalConnectionManager();
			}
			return _instance;
		}
	}

	public bool IsSupportedPlatform(Platform aPlatform)
	{
		return aPlatform == Platform.Facebook;
	}

	public bool IsConnected(Platform aPlatform)
	{
		return GetConnection(aPlatform).IsConnected();
	}

	public bool AreAllSupportedPlatformsConnected
	{
		get
		{
			foreach (Platform platform in System.Enum.GetValues(typeof(Platform)))
			{
				if (IsSupportedPlatform(platform) && !IsConnected(platform))
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// With aInteractive the player is asked to sign in; otherwise only an existing sign-in is
	/// used. Once connected, the friends the server links to the account are loaded.
	/// </summary>
	public void Connect(Platform aPlatform, bool aInteractive)
	{
		ExternalConnection connection = GetConnection(aPlatform);
		if (!IsSupportedPlatform(aPlatform))
		{
			// Answered on the next frame, as a sign-in answers later: a button that connects on
			// tap and listens again on the answer must not get it within its own tap.
			UnityLayer.Instance.StartCoroutine(FireNextFrame(connection));
		}
		else if (FB.IsLoggedIn)
		{
			Connected(connection);
		}
		else if (!aInteractive)
		{
			FireExternalFriendsReady(connection);
		}
		else
		{
			FB.Login(FACEBOOK_PERMISSIONS, delegate(FBResult aResult) {
				Debug.LogDebug("Facebook login: " + (aResult != null ? aResult.Text : "no result"), Debug.cat.Networking);
				if (FB.IsLoggedIn)
				{
					Connected(connection);
				}
				else
				{
					FireExternalFriendsReady(connection);
				}
			});
		}
	}

	private void Connected(ExternalConnection aConnection)
	{
		aConnection.SetConnected(true);
		UnityLayer.GetFriends(delegate {
			FireExternalFriendsReady(aConnection);
		});
	}

	private ExternalConnection GetConnection(Platform aPlatform)
	{
		ExternalConnection connection;
		if (!_connections.TryGetValue(aPlatform, out connection))
		{
			connection = new ExternalConnection(aPlatform);
			_connections[aPlatform] = connection;
		}
		return connection;
	}

	private static System.Collections.IEnumerator FireNextFrame(ExternalConnection aConnection)
	{
		yield return null;
		FireExternalFriendsReady(aConnection);
	}

	private static void FireExternalFriendsReady(ExternalConnection aConnection)
	{
		if (ExternalFriendsReady != null)
		{
			ExternalFriendsReady(aConnection);
		}
	}
}
