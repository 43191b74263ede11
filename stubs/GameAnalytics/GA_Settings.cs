// Stand-in for GameAnalytics: GA.SettingsGA; the custom area names where later events happen, recorded in GA.Sent as "Area <name>".
public class GA_Settings
{
	public string CustomArea = "";

	public void SetCustomArea(string customArea)
	{
		CustomArea = customArea;
		GA.Record("Area " + customArea);
	}
}
