using System;


	/// <summary>
	/// What the level-cleared screen reads of a stage's goal.
	/// </summary>
	public interface IGoal
	{
		bool CanCollect { get; }

		bool HasCollected { get; }
	}
