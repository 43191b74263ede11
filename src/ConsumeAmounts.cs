/// <summary>
/// How much of a consume came from free and from paid (bought) currency. ProductManager builds it
/// from its negative deltas; Free and Paid give the amounts spent as positive numbers, so callers
/// test them with "&gt; 0" and subtract them from the negative consume counters.
/// </summary>
public class ConsumeAmounts
{
	private int _free;
	private int _paid;

	public ConsumeAmounts(int aFreeDelta, int aPaidDelta)
	{
		_free = -aFreeDelta;
		_paid = -aPaidDelta;
	}

	public int Free
	{
		get { return _free; }
	}

	public int Paid
	{
		get { return _paid; }
	}

	public override string ToString()
	{
		return "[ConsumeAmounts: free=" + _free + ", paid=" + _paid + "]";
	}
}
