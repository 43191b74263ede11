/*
 * Keeps the game's level and stargate tables behind one lazily created instance. Levels enter
 * through AddLevels, which stores them by scene name and then rebuilds the index and ID lookups
 * from that map, so the scene name map is the source of truth; gates are stored directly under
 * index and ID. It also carries navigation state that screens set and read: where the current
 * level was loaded from, where the shop was opened from, and the level selection index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using LORNEREX;

	public class LevelData
	{
		public const String TUTORIAL_ISLAND_LEVEL_NAME = "Level_00_tutorial";
		public const String BEACON_ISLAND_LEVEL_NAME = "Beacon_Island";

	    public enum LevelLoadedFrom
	    {
	        NoSource,
	        LevelSelection,
	        PreviousLevel,
	        RestartButton,
	        DebugLevelList,
            Shop,
            AutoRestart
	    }

        public enum ShopLoadedFrom
		{
            NotSet,
			Level,
			Level_EndScreen,
			BeaconIsland,
			BeaconIsland_TentOverflow,
			LevelMap
		}
        public Dictionary<int, Level>.KeyCollection IDs
		{
			get { return _idArray.Keys; }
		}
		
        public Dictionary<int, Level>.ValueCollection AllLevels
		{
			get { return _idArray.Values; }
		}

		public Dictionary<int, Stargate>.ValueCollection AllGates
		{
			get { return _stargates.Values; }
		}

	    /// <summary>
	    /// -1 means the shop was not opened from a level; any index of 0 or more counts as opened
	    /// from one, and setShopLoadedFrom with no argument clears it.
	    /// </summary>
	    private int shopLoadedFromLevelIndex = -1;

		Dictionary<int, Level> _indexArray;
		Dictionary<string, Level> _sceneNameArray;
		Dictionary<int, Level> _idArray;
		
		Dictionary<int, Stargate> _stargates;
		Dictionary<string, Stargate> _stargateIDArray;
	    LevelLoadedFrom levelLoadedFrom = LevelLoadedFrom.NoSource;
	    int _levelSelectionLoadedFromIndex;

		private LevelData()
		{
			_indexArray = new Dictionary<int, Level>();
			_sceneNameArray = new Dictionary<string, Level>();
			_idArray = new Dictionary<int, Level>();
			
			_stargates = new Dictionary<int, Stargate>();
			_stargateIDArray = new Dictionary<string, Stargate>();
		}

        /// <summary>
        /// Reset by newInitFromJSON and increased only through addNonDebugLevelCount.
        /// </summary>
        int nonDebugLevelCount;
        
        public void newInitFromJSON(){
            nonDebugLevelCount = 0;
        }
		
		public static string CurrentLevelDescriptiveName
		{
			get
			{
				Level l = LevelData.Instance.CurrentLevel;
				// Falls back to the raw scene name for scenes not in the table. The tutorial scene
				// gets a synthesized level with index -1, so its name comes out as "-001".
				if (l == null)
					return Application.loadedLevelName;
				else
					return l.AnalyticsName;
			}
		}
		
		public Level CurrentLevel
		{
			get
			{ 
				return GetLevelBySceneName(Application.loadedLevelName);
			}
		}
		
		public Level GetLevelBySceneName(string aSceneName)
		{
			if (!_sceneNameArray.ContainsKey(aSceneName)) {
				// The tutorial level is not stored in any table. A new instance with ID and index
				// -1 and no World is built on every call, and it is absent from the index and ID
				// lookups.
				if (aSceneName.Equals(TUTORIAL_ISLAND_LEVEL_NAME))
					return new Level(-1, TUTORIAL_ISLAND_LEVEL_NAME, -1, "BOBO ISLAND", string.Empty, 0, 0, 0, 0, 1);
				return null;
			}
			return _sceneNameArray[aSceneName];
		}

		public Level GetLevelByIndex(int aIndex)
		{
			if (!_indexArray.ContainsKey(aIndex))
				return null;
			return _indexArray[aIndex];
		}

		public Stargate GetGateByIndex(int aIndex)
		{
			if (!_stargates.ContainsKey(aIndex))
				return null;
			return _stargates[aIndex];
		}

		public Stargate GetGateByID(string aID)
		{
			if (!_stargateIDArray.ContainsKey(aID))
				return null;
			return _stargateIDArray[aID];
		}
		
		public Level GetLevelByID(int aID)
		{
			if (!_idArray.ContainsKey(aID))
				return null;
			return _idArray[aID];
		}

        public void AddLevels(IList<Level> aLevels)
        {
            foreach (Level level in aLevels)
            {
                // A level whose scene name is already present replaces the earlier one, and the
                // rebuild below drops the old one from the other lookups too.
                _sceneNameArray[level.SceneName] = level;
            }
            RebuildOtherArrays();
        }

        public void AddGates(IList<Stargate> aGates)
        {
            foreach (Stargate gate in aGates)
            {
                // Gates with a repeated index or ID overwrite earlier ones; unlike levels, no
                // rebuild follows.
                _stargates[gate.Index] = gate;
                _stargateIDArray[gate.ID] = gate;
            }
        }

        public void addNonDebugLevelCount(int toAdd){
            nonDebugLevelCount += toAdd;
        }

        public int getNonDebugLevelCount(){
            return nonDebugLevelCount;
        }
		
		public int LevelSelectionLoadedFromIndex
		{
			get {return _levelSelectionLoadedFromIndex;}
			set {_levelSelectionLoadedFromIndex = value;}
		}

        public void setShopLoadedFrom(int shopLoadedFromLevelIndex = -1) {
            LORNEREX.Debug.LogDebug("setShopLoadedFrom " + shopLoadedFromLevelIndex, LORNEREX.Debug.cat.Info5);
            this.shopLoadedFromLevelIndex = shopLoadedFromLevelIndex;
        }

        public bool isShopLoadedFromLevel() {
            return shopLoadedFromLevelIndex > -1;
        }
        
        public int getShopLoadedFromLevelIndex() {
            return shopLoadedFromLevelIndex;
        }

        public void setLevelLoadedFrom(LevelLoadedFrom levelLoadedFrom)
	    {
	        this.levelLoadedFrom = levelLoadedFrom;
	    }

		public LevelLoadedFrom getLevelLoadedFrom()
		{
			return this.levelLoadedFrom;
		}

		void RebuildOtherArrays()
		{
			// Fresh dictionaries discard stale entries. If two levels share an Index or ID,
			// whichever is visited last wins, and dictionary order is not specified.
			_indexArray = new Dictionary<int, Level>();
			_idArray = new Dictionary<int, Level>();
			string[] keys = new string[_sceneNameArray.Keys.Count];
			_sceneNameArray.Keys.CopyTo(keys, 0);
			foreach (string key in keys)
			{
				Level level = _sceneNameArray[key];
				_indexArray[level.Index] = level;
				_idArray[level.ID] = level;
			}
		}
		
	private static LevelData instance;
	/// <summary>
	/// Created lazily on first access, filled from the level table that ships with the game
	/// (WorldData.FillLevelData), and kept for the life of the process.
	/// </summary>
	public static LevelData Instance {
		get {
			if (instance == null)
			{
				// instance is assigned before filling, so a read of Instance during
				// WorldData.FillLevelData returns this partly filled object instead of creating
				// another.
				instance = new LevelData();
				WorldData.FillLevelData(instance);
			}
			return instance;
		}
	}
		
	}
