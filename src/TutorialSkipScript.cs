/*
 * Runs the tutorial's skip button. It hides itself outside the tutorial state. A click sends an
 * analytics event, marks the first play done, resets the level selection index and opens Beacon
 * Island.
 */
using UnityEngine;

public class TutorialSkipScript : MonoBehaviour 
{
	/// <summary>
	/// Blocks repeated clicks; it is set false on the first click and nothing in this class sets it
	/// back.
	/// </summary>
	bool _buttonEnabled = true;

	public void Awake()
	{
		if (BBStateMachine.CurrentState != "tutorial")
		{
			gameObject.SetActive(false);
		}
	}
	
	public void SetButtonEnabled(bool aValue)
	{
		_buttonEnabled = aValue;
	}

	public void OnClickCallback()
	{
		Analytics.SendEventAll(new AnalyticsObject("Tutorial skipped", null, null));

		PlayerData.Instance.SetFirstTimePlayed(true);
		LevelData.Instance.LevelSelectionLoadedFromIndex = 0;
		MasterGUIController.Instance.ShowBeaconIsland(MasterGUIController.ComingToBeaconIslandFrom.Tutorial);
	}
	
	// UI Skip button event handler
	void OnClick() 
	{ 
		if (!_buttonEnabled)
		{
			return;
		}

		// Disabled before the wobble check, so a second click is ignored in both paths.
		SetButtonEnabled(false);

		UIWobbleButton wobbleButton = GetComponent<UIWobbleButton>();
		// With a UIWobbleButton present, OnClickCallback is not called from here.
		if (wobbleButton != null)
		{
			// Wobble button is not finished in this frame yet
			return;
		}

		OnClickCallback();
	}
}
