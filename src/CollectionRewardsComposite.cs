using System.Collections.Generic;

/// <summary>
/// Sums a list of reward products. For reward products coinPrice is the number of coins granted,
/// as in ProductManager.GrantRewards.
/// </summary>
public class CollectionRewardsComposite
{
	private int _coins;

	public CollectionRewardsComposite(IEnumerable<BBProduct> aRewards)
	{
		if (aRewards == null)
		{
			return;
		}
		foreach (BBProduct reward in aRewards)
		{
			_coins += reward.coinPrice;
		}
	}

	public int Coins
	{
		get { return _coins; }
	}

	public override string ToString()
	{
		return "[CollectionRewardsComposite: coins=" + _coins + "]";
	}
}
