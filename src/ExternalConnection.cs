/// <summary>
/// The player's link to one external platform, handed to listeners when a connect attempt ends.
/// </summary>
public class ExternalConnection
{
	private ExternalConnectionManager.Platform _platform;
	private bool _isConnected;

	public ExternalConnection(ExternalConnectionManager.Platform aPlatform)
	{
		_platform = aPlatform;
	}

	public ExternalConnectionManager.Platform Platform
	{
		get { return _platform; }
	}

	public bool IsConnected()
	{
		return _isConnected;
	}

	internal void SetConnected(bool aConnected)
	{
		_isConnected = aConnected;
	}

	public override string ToString()
	{
		return "[ExternalConnection: " + _platform + ", connected=" + _isConnected + "]";
	}
}
