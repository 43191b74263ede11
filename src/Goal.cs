/*
 * Holds one goal's star and diamond thresholds and its treasure names. CanCollect compares the
 * thresholds with the assigned Stage's totals, while HasCollected checks that the player owns
 * every treasure.
 */
using System;
using System.Collections.Generic;


	public class Goal : IGoal
	{
		private int _index;
		private int _stars;
		private int _diamonds;
		private List<string> _treasures;

		private Stage _stage;

		public Goal(int aIndex, int aStars, int aDiamonds, List<string> aTreasures)
		{
			this._index = aIndex;
			this._stars = aStars;
			this._diamonds = aDiamonds;
			this._treasures = aTreasures;
		}

		public int Index
		{
			get { return _index; }
		}

		public Stage Stage
		{
			get { return _stage; }
			set { _stage = value; }
		}

		public int Stars
		{
			get { return _stars; }
		}
		
		public int Diamonds
		{
			get { return _diamonds; }
		}
		
		public List<string> Treasures
		{
			get { return _treasures; }
		}
		
		/// <summary>
		/// Stage must be assigned first. Both counts must meet or exceed their thresholds: 10 stars
		/// and 3 diamonds against thresholds 10 and 4 gives false.
		/// </summary>
		public bool CanCollect
		{
			get { return (_stage.CollectedStars >= _stars) && !(_stage.CollectedDiamonds < _diamonds); }
		}
		
		public bool HasCollected
		{
			get
			{
				// Doesn't handle partial treasure collection in any meaningful way
				bool result = true;
				// An empty treasure list leaves the result true.
				foreach (string t in _treasures)
				{
					result = result && (PlayerData.OwnUser.getProduct(t) == 1);	
				}
				return result;
			}
		}
	}
