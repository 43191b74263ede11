/*
 * Groups treasures and reward products under a title, reports whether the player owns every
 * treasure, and finds the world whose collection list holds this instance.
 */
using System.Collections;
using System.Collections.Generic;

public class Collection {
	private List<Treasure> _treasures;
	private List<BBProduct> _rewards; 
	private string _title;
	private World _world;

	

	public Collection (string aTitle, List<Treasure> aTreasures, List<BBProduct> aRewards)
	{
		_title = aTitle;
		_treasures = aTreasures;
		_rewards = aRewards;
	}
	
	public IList<Treasure> Treasures{
		get{
			return _treasures;	
		}
	}
	
	public IList<BBProduct> Rewards{
		get{
			return _rewards;	
		}
	}
	
	public string Title{
		get{
			return _title;	
		}
	}
	
	/// <summary>
	/// True only when getProduct returns exactly 1 for every treasure's treasureID. An empty
	/// treasure list yields true.
	/// </summary>
	public bool IsComplete{
		get{
			foreach (Treasure t in _treasures){
				if (PlayerData.OwnUser.getProduct(t.treasureID)!=1){
					return false;
				}
			}
			return true;
		}
	}
	
	public World ParentWorld{
		get{
		
		// The world is searched for once and then cached. If no world lists this instance, the
		// field stays null and the scan runs again on each access. Contains uses Equals, which
		// Collection does not override, so only this same instance matches.
		if (_world == null){
			foreach (World w in WorldData.Instance.AllWorlds){
				if (w.Collections.Contains(this)){
					_world = w;
					break;
				}
			}
		}
		return _world;
		}
	}

}
