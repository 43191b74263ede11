// Stand-in for GameAnalytics: business (money) events, recorded in GA.Sent as "Business <name> <currency> <amount>".
public class GA_Business
{
	public void NewEvent(string eventName, string currency, int amount)
	{
		GA.Record("Business " + eventName + " " + currency + " " + amount);
	}
}
