// Stand-in for GameAnalytics: GA.API, the event senders.
public class GA_API
{
	public readonly GA_Design Design = new GA_Design();
	public readonly GA_Business Business = new GA_Business();
	public readonly GA_Error Error = new GA_Error();
}
