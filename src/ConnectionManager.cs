/// <summary>
/// State of the connection to the game's server. UnityLayer raises ServerConnectionReady once its
/// handshake with the server has succeeded; listeners then load their data from the server.
/// </summary>
public static class ConnectionManager
{
	public delegate void VoidDelegate();

	public static event VoidDelegate ServerConnectionReady;

	/// <summary>
	/// A standalone build runs without the store and the server. This is the device build, which
	/// uses both (ProductManagerExternalFactory creates the Google Play store).
	/// </summary>
	public static bool IsStandalone
	{
		get { return false; }
	}

	internal static void FireServerConnectionReady()
	{
		if (ServerConnectionReady != null)
		{
			ServerConnectionReady();
		}
	}
}
