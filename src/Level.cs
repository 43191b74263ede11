/*
 * Describes one level with values fixed at construction, plus settable World and Stage links.
 * Derived names such as IndexWithinWorld, TitleWithIndex and ToString depend on World being
 * assigned.
 */
using System;
using LORNEREX;


	public class Level
	{
		private int _id;
		
		private string _scene;
		private int _index;
		
		private string _title;
		private string _description;
		
		private bool _isSpecial;
		private int _starsToUnlock;
		
		private int _version;

		private int _parTokens;
		private int _parSeconds;
    	private readonly int diamondScoreLimit;

        private bool _isBonus;
        private string _levelType;
        private string _lightingMood;

		/// <summary>
		/// World and Stage are not set by the constructor and stay null until assigned through
		/// their setters.
		/// </summary>
		private World _world;
		private Stage _stage;
		
        private bool _isZeppelin = false;

        public Level(int aID, string aScene, int aIndex, string aTitle, string aDescription, int aStarsToUnlock, int aParTokens, int aParSeconds, int diamondScoreLimit, int aVersion, bool aIsBonus = false, string levelType = "E", string lightingMood = "Day", bool zeppelin = false)
		{
			this._id = aID;
			this._scene = aScene;
			this._index = aIndex;
			this._title = aTitle;
			this._description = aDescription;
			// Any positive unlock requirement marks the level special; 0 or a negative value does
			// not.
			this._isSpecial = aStarsToUnlock > 0;
			this._starsToUnlock = aStarsToUnlock;
			this._parTokens = aParTokens;
			this._parSeconds = aParSeconds;
        	this.diamondScoreLimit = diamondScoreLimit;
			this._version = aVersion;
            this._isBonus = aIsBonus;
            _levelType = levelType;
            _lightingMood = lightingMood;
			_isZeppelin = zeppelin;
		}

		public override string ToString()
		{
			// Reads TitleWithIndex, so this throws a NullReferenceException if World has not been
			// assigned.
			return string.Format("[Level: ID={0}, SceneName={1}, Index={2}, Title={3}, TitleWithIndex={4}, Description={5}, DescriptiveName={6}, IsSpecial={7}, StarsToUnlock={8}, ParTokens={9}, ParSeconds={10}, Version={11}, IsBonus={12}, LevelType={13}]", ID, SceneName, Index, Title, TitleWithIndex, Description, AnalyticsName, IsSpecial, StarsToUnlock, ParTokens, ParSeconds, Version, IsBonus, LevelType);
		}

		public int ID
		{
			get { return _id; }
		}
		
		public World World
		{
			get { return _world; }
			set { _world = value; }
		}
		
		public Stage Stage
		{
			get { return _stage; }
			set { _stage = value; }
		}

		public string SceneName
        {
            get { return _scene; }
        }
		
		public int Index 
		{
			get { return _index; }
		}
		
		/// <summary>
		/// Converts the global index into a 1-based position within its world, e.g. index 25 in a
		/// world whose first level index is 21 gives 5.
		/// </summary>
		public int IndexWithinWorld
        {
            get { return _index - _world.FirstLevelIndex + 1; }
        }

		public string Title
		{
			get { return _title; }
		}
		
		public string TitleWithIndex
		{
			get 
			{
				string result = IndexWithinWorld.ToString();
				// Pads a single digit to two: position 5 gives "05: " plus the title, while 12
				// gives "12: " unchanged.
				if (result.Length == 1) 
				{
					result = "0" + result;
				}
				return result + ": " + Title;
			}
		}

		public string Description
		{
			get { return _description; }
		}

		public string AnalyticsName
		{
			// Zero-pads to at least three digits, e.g. 7 becomes "007" and 123 stays "123"; longer
			// indexes are not cut.
			get { return Index.ToString("D3"); }
		}

		public bool IsSpecial
		{
			get { return _isSpecial; }
		}
		
		public int StarsToUnlock
		{
			get { return _starsToUnlock; }
		}
		
		public int ParTokens
		{
			get { return _parTokens; }
		}
		
		public int ParSeconds
		{
			get { return _parSeconds; }
		}
		
	    public int getDiamondScoreLimit() {
	        return diamondScoreLimit;
	    }

		public int Version
		{
			get { return _version; }
		}
		
        public bool IsBonus
        {
            get { return _isBonus; }
        }

        public string LevelType
        {
            get { return _levelType; }
        }

	    public string LightingMood {
	        get {
	            return _lightingMood;
	        }
	    }

		public bool IsZeppelin
		{
			get { return _isZeppelin; }
		}
	}
