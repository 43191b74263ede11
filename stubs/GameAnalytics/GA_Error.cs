// Stand-in for GameAnalytics: error events, recorded in GA.Sent as "Error <severity> <message>".
public class GA_Error
{
	public enum SeverityType
	{
		critical,
		error,
		warning,
		info,
		debug
	}

	public void NewErrorEvent(SeverityType severity, string message)
	{
		GA.Record("Error " + severity + " " + message);
	}
}
