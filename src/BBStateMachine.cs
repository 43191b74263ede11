using UnityEngine;

/// <summary>
/// The game's current screen state by name: startscreen, level_selection, level_intro,
/// level_bobopult, level_playing, death, shop, treasure_ui, tutorial.
/// </summary>
public static class BBStateMachine
{
	public delegate void StateChangedDelegate(string aFrom, string aTo);
	public static event StateChangedDelegate StateChangedEvent;

	static string _currentState = "startscreen";
	static string _previousState = null;

	public static string CurrentState
	{
		get { return _currentState; }
	}

	/// <summary>
	/// Changing to the current state does nothing, so the previous state is never the same one.
	/// </summary>
	public static void ChangeState(string aState)
	{
		if (aState == _currentState)
		{
			return;
		}
		string from = _currentState;
		_previousState = from;
		_currentState = aState;
		LORNEREX.Debug.Log("State " + from + " -> " + aState, LORNEREX.Debug.cat.STATE);
		if (StateChangedEvent != null)
		{
			StateChangedEvent(from, aState);
		}
	}

	/// <summary>
	/// Goes back to the state before the last change (e.g. out of the shop); with none, stays.
	/// </summary>
	public static void ReturnToPreviousState()
	{
		if (_previousState != null)
		{
			ChangeState(_previousState);
		}
	}
}
