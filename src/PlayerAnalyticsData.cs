/*
 * Keeps per-player counters of litku, deaths and restarts for each of three star tiers, plus a
 * count of plays in the current app session. The Add methods update the in-memory tables, Save
 * writes all tiers to PlayerPrefs as JSON, and Load replaces the tables with what was saved.
 * SessionPlays is fed by a state-machine event and is neither saved nor loaded. A separate method
 * builds and sends a litku-usage analytics event from the level's consumption totals.
 */
using UnityEngine;
using System.Collections.Generic;
using LORNEREX;
using Debug = LORNEREX.Debug;

public class PlayerAnalyticsData {

	private const string PLAYER_ANALYTICS_KEY = "player_analytics";
	private const string STAR_KEY = "star_";
	private const string LITKU_BEFORE_STAR = "litku";
	private const string DEATHS_BEFORE_STAR = "deaths";
	private const string RESTARTS_BEFORE_STAR = "restarts";
    /// <summary>
    /// Keyed by star tier 1..3. Each inner dictionary holds the litku, deaths and restarts counters
    /// for that tier.
    /// </summary>
    private Dictionary<int, Dictionary<string,int>> _starData;

	private int sessionPlays;

    public PlayerAnalyticsData() {

        // Stars
        _starData = new Dictionary<int, Dictionary<string,int>>();
        // Creates tiers 1..3 with every counter at zero. The Add loops use Count as their top
        // tier, so they depend on these keys being exactly 1..Count.
        for ( int i = 1; i <= 3; ++i ) {
            _starData[i] = new Dictionary<string,int>();
            _starData[i][LITKU_BEFORE_STAR] = 0;
            _starData[i][DEATHS_BEFORE_STAR] = 0;
            _starData[i][RESTARTS_BEFORE_STAR] = 0;
        }

		// Play statistics in this app session
		BBStateMachine.StateChangedEvent += HandleStateChangedEvent;
    }

	private void HandleStateChangedEvent(string aFrom, string aTo)
	{
		// A play is counted when the state machine leaves the "level_bobopult" state, whatever
		// state comes next.
		if (aFrom == "level_bobopult") {
			sessionPlays++;
		}
	}

	internal void AddLitkuBeforeStar( int aStarAmount, int aLitkuAmount ) {
        // Adds to every tier at or above aStarAmount. For aStarAmount=2, tiers 2 and 3 get the
        // litku. An amount of 0 or 1 reaches all three tiers, and 4 or more reaches none.
        for ( int i = _starData.Count; i >= 1; --i ) {
            if ( aStarAmount <= i ) {
                _starData[i][LITKU_BEFORE_STAR] += aLitkuAmount;
            }
        }
    }

    public int GetLitkuBeforeStar( int aStar ) {
        // A missing tier or missing counter gives 0. This covers tiers outside 1..3 and data
        // loaded without a counter key.
        if ( _starData.ContainsKey( aStar ) && _starData[aStar].ContainsKey( LITKU_BEFORE_STAR ) ) {
            return System.Convert.ToInt32(_starData[aStar][LITKU_BEFORE_STAR]);
        }
        return 0;
    }

    internal void AddDeathBeforeStar( int aStarAmount ) {
		// Uses the same tier rule as AddLitkuBeforeStar: one death is added to each tier i where
		// aStarAmount <= i.
		for ( int i = _starData.Count; i >= 1; --i ) {
			if ( aStarAmount <= i ) {
                _starData[i][DEATHS_BEFORE_STAR]++;
            }
		}
    }

    public int GetDeathsBeforeStar( int aStar ) {
		if ( _starData.ContainsKey( aStar ) && _starData[aStar].ContainsKey( DEATHS_BEFORE_STAR ) ) {
			return System.Convert.ToInt32(_starData[aStar][DEATHS_BEFORE_STAR]);
		}
		return 0;
    }

	internal void AddRestartBeforeStar( int aStarAmount ) {
		// Uses the same tier rule: one restart is added to each tier at or above aStarAmount.
		for ( int i = _starData.Count; i >= 1; --i ) {
			if ( aStarAmount <= i ) {
				_starData[i][RESTARTS_BEFORE_STAR]++;
			}
		}
	}
	
	public int GetRestartsBeforeStar( int aStar ) {
		if ( _starData.ContainsKey( aStar ) && _starData[aStar].ContainsKey( RESTARTS_BEFORE_STAR ) ) {
			return System.Convert.ToInt32(_starData[aStar][RESTARTS_BEFORE_STAR]);
		}
		return 0;
	}

    public int GetTriesBeforeStar( int aStar ) {
        // Counts a try as either a death or a restart, so both go through the tier checks in their
        // getters.
        return GetRestartsBeforeStar(aStar) + GetDeathsBeforeStar(aStar);
    }
    
	public int GetSessionPlays()
	{
		return sessionPlays;
	}
	
	internal void Save()
	{
		// Builds one JSON object with a "star_<tier>" entry per tier, each holding that tier's
		// counter dictionary.
		TJSON starJson = new TJSON();
        foreach ( int starKey in _starData.Keys ) {
            Dictionary<string, object> itemsDict = new Dictionary<string, object>();
            foreach ( string key in _starData[starKey].Keys ) {
                itemsDict.Add( key, _starData[starKey][key] );
            }
            TJSON starJSon = new TJSON( itemsDict );
			starJson.Add(STAR_KEY + starKey, starJSon);
        }
		
		string playerAnalyticsString = starJson.GetJSONinSingleString();
		Debug.LogInfo("Player analytics save: " + playerAnalyticsString);
		
		PlayerPrefs.SetString(PLAYER_ANALYTICS_KEY, playerAnalyticsString);
		// Flushes PlayerPrefs to storage right away instead of waiting for the engine to do it.
		PlayerPrefs.Save();
	}
	
	internal void Load()
	{
		// With no saved key, the current tables are left as they are.
		if (PlayerPrefs.HasKey(PLAYER_ANALYTICS_KEY)) {
			string playerAnalyticsString = PlayerPrefs.GetString(PLAYER_ANALYTICS_KEY);
			Debug.LogInfo("Player analytics load: " + playerAnalyticsString);
			
            Dictionary<int, Dictionary<string,int>> dict = new Dictionary<int, Dictionary<string,int>>();			
            TJSON playerAnalyticsJson = new TJSON( playerAnalyticsString );

			//Stars
			foreach (int starKey in _starData.Keys) {
				TJSON starJSon = playerAnalyticsJson.GetTJSON(STAR_KEY + starKey);
				Dictionary<string,int> itemsDict = new Dictionary<string,int>();
                // Copies every saved key for the tier, so the loaded tier holds exactly the
                // counters that were saved.
                foreach (string itemKey in starJSon.Keys()) {
					itemsDict.Add(itemKey, starJSon.GetInt(itemKey));
                }
				dict[starKey] = itemsDict;
            }
			
            // Replaces the whole table, so any adds made before Load and never saved are lost.
            _starData = dict;
		}
    }

    #region Analytics
    public void SendLitkuUsedInLevelAnalytics() {
        // Litku consumed minus nitro consumed. For free litku 10 with nitro 4, litkuFreeAmount is
        // 6.
        int litkuFreeAmount = ProductManager.Instance.FreeLitkuConsumedDuringLevel - ProductManager.Instance.FreeNitroConsumedDuringLevel;
        int litkuBoughtAmount = ProductManager.Instance.BoughtLitkuConsumedDuringLevel - ProductManager.Instance.BoughtNitroConsumedDuringLevel;
        int litkuConsumedAmount = litkuFreeAmount + litkuBoughtAmount;

        List<string> selectedLicences = PlayerData.Instance.GetSelectedBoosters();
        // The non-nitro litku is split evenly across the selected boosters. With two selected,
        // each gets half.
        float amountMultiplier = 1.0f / selectedLicences.Count;

        // Each flag is 1 or 0 and zeroes the share of a booster that is not selected.
        int heliumLicenceSelectedInt = selectedLicences.Contains("booster_helium") ? 1 : 0;
        int magnetLicenceSelectedInt = selectedLicences.Contains("booster_magnet") ? 1 : 0;
        int springsLicenceSelectedInt = selectedLicences.Contains("booster_springs") ? 1 : 0;
        int accelerationLicenceSelectedInt = selectedLicences.Contains("booster_acceleration") ? 1 : 0;
        int speedLicenceSelectedInt = selectedLicences.Contains("booster_speed") ? 1 : 0;

        AnalyticsObject analyticsObject = new AnalyticsObject("Litku used in level", "level", LevelData.CurrentLevelDescriptiveName);
        analyticsObject.AddProperty("nitro_free", ProductManager.Instance.FreeNitroConsumedDuringLevel);
        analyticsObject.AddProperty("nitro_bought", ProductManager.Instance.BoughtNitroConsumedDuringLevel);
        analyticsObject.AddProperty("nitro_total", ProductManager.Instance.FreeNitroConsumedDuringLevel + ProductManager.Instance.BoughtNitroConsumedDuringLevel);

        // Worked example: with litkuFreeAmount 6, two boosters and helium selected, this is
        // floor(6 * 0.5 * 1) = 3. Flooring can make the booster shares add up to less than the
        // total.
        analyticsObject.AddProperty("helium_free", Mathf.FloorToInt(litkuFreeAmount * amountMultiplier * heliumLicenceSelectedInt));
        analyticsObject.AddProperty("helium_bought", Mathf.FloorToInt(litkuBoughtAmount * amountMultiplier * heliumLicenceSelectedInt));
        analyticsObject.AddProperty("helium_total", Mathf.FloorToInt(litkuConsumedAmount * amountMultiplier * heliumLicenceSelectedInt));

        analyticsObject.AddProperty("magnet_free", Mathf.FloorToInt(litkuFreeAmount * amountMultiplier * magnetLicenceSelectedInt));
        analyticsObject.AddProperty("magnet_bought", Mathf.FloorToInt(litkuBoughtAmount * amountMultiplier * magnetLicenceSelectedInt));
        analyticsObject.AddProperty("magnet_total", Mathf.FloorToInt(litkuConsumedAmount * amountMultiplier * magnetLicenceSelectedInt));

        analyticsObject.AddProperty("springs_free", Mathf.FloorToInt(litkuFreeAmount * amountMultiplier * springsLicenceSelectedInt));
        analyticsObject.AddProperty("springs_bought", Mathf.FloorToInt(litkuBoughtAmount * amountMultiplier * springsLicenceSelectedInt));
        analyticsObject.AddProperty("springs_total", Mathf.FloorToInt(litkuConsumedAmount * amountMultiplier * springsLicenceSelectedInt));

        analyticsObject.AddProperty("acceleration_free", Mathf.FloorToInt(litkuFreeAmount * amountMultiplier * accelerationLicenceSelectedInt));
        analyticsObject.AddProperty("acceleration_bought", Mathf.FloorToInt(litkuBoughtAmount * amountMultiplier * accelerationLicenceSelectedInt));
        analyticsObject.AddProperty("acceleration_total", Mathf.FloorToInt(litkuConsumedAmount * amountMultiplier * accelerationLicenceSelectedInt));

        analyticsObject.AddProperty("speed_free", Mathf.FloorToInt(litkuFreeAmount * amountMultiplier * speedLicenceSelectedInt));
        analyticsObject.AddProperty("speed_bought", Mathf.FloorToInt(litkuBoughtAmount * amountMultiplier * speedLicenceSelectedInt));
        analyticsObject.AddProperty("speed_total", Mathf.FloorToInt(litkuConsumedAmount * amountMultiplier * speedLicenceSelectedInt));

        // Nitro is added back, so these totals equal the raw free, bought and combined litku
        // consumed in the level.
        analyticsObject.AddProperty("litku_total_free", litkuFreeAmount + ProductManager.Instance.FreeNitroConsumedDuringLevel);
        analyticsObject.AddProperty("litku_total_bought", litkuBoughtAmount + ProductManager.Instance.BoughtNitroConsumedDuringLevel);
        analyticsObject.AddProperty("litku_total", litkuConsumedAmount + ProductManager.Instance.FreeNitroConsumedDuringLevel + ProductManager.Instance.BoughtNitroConsumedDuringLevel);
        Analytics.SendEventAll(analyticsObject);
    }
    #endregion

}
