using System.Collections.Generic;

/// <summary>
/// One world of levels (Egypt, Ireland) with its stages, its treasure collections and the reward
/// for completing them all. Collections and rewards are built on first use from TreasureManager and
/// ProductManager: the world's treasures but the last form the common collection, the last one
/// the legendary.
/// </summary>
public class World
{
	private int _index;
	private string _title;
	private List<Level> _levels;
	private List<Collection> _collections;
	private List<BBProduct> _rewards;

	public World(int aIndex, string aTitle, List<Level> aLevels)
	{
		_index = aIndex;
		_title = aTitle;
		_levels = aLevels;
		foreach (Level level in _levels)
		{
			level.World = this;
		}
	}

	/// <summary>
	/// 1-based.
	/// </summary>
	public int Index
	{
		get { return _index; }
	}

	public string Title
	{
		get { return _title; }
	}

	public List<Level> AllLevels
	{
		get { return _levels; }
	}

	public int FirstLevelIndex
	{
		get { return _levels[0].Index; }
	}

	/// <summary>
	/// Inclusive.
	/// </summary>
	public int LastLevelIndex
	{
		get { return _levels[_levels.Count - 1].Index; }
	}

	public int StarsGained
	{
		get
		{
			int stars = 0;
			foreach (Level level in _levels)
			{
				stars += PlayerData.Instance.GetStarCount(level.ID);
			}
			return stars;
		}
	}

	public IList<Collection> Collections
	{
		get
		{
			if (_collections == null)
			{
				_collections = new List<Collection>();
				// Treasure ids are "<world>_t<n>", e.g. egypt_t1.
				List<Treasure> treasures = new List<Treasure>();
				for (int i = 1; TreasureManager.Instance.GetTreasure(TreasurePrefix + i) != null; i++)
				{
					treasures.Add(TreasureManager.Instance.GetTreasure(TreasurePrefix + i));
				}
				if (treasures.Count > 0)
				{
					List<BBProduct> reward = new List<BBProduct> { ProductManager.Instance.GetProduct(BBProduct.Rewards.Collection) };
					_collections.Add(new Collection("Common", treasures.GetRange(0, treasures.Count - 1), reward));
					_collections.Add(new Collection("Legendary", treasures.GetRange(treasures.Count - 1, 1), new List<BBProduct>(reward)));
				}
			}
			return _collections;
		}
	}

	public IList<BBProduct> Rewards
	{
		get
		{
			if (_rewards == null)
			{
				_rewards = new List<BBProduct> { ProductManager.Instance.GetProduct(BBProduct.Rewards.World) };
			}
			return _rewards;
		}
	}

	public bool AreAllCollectionCompleted
	{
		get
		{
			foreach (Collection collection in Collections)
			{
				if (!collection.IsComplete)
				{
					return false;
				}
			}
			return Collections.Count > 0;
		}
	}

	/// <summary>
	/// Start of the world's treasure and fragment ids, e.g. "egypt_t".
	/// </summary>
	internal string TreasurePrefix
	{
		get { return _title.ToLower() + "_t"; }
	}

	public override string ToString()
	{
		return "[World: index=" + _index + ", title=" + _title + ", levels=" + FirstLevelIndex + "-" + LastLevelIndex + "]";
	}
}
