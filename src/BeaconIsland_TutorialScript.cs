using UnityEngine;

/// <summary>
/// The beacon island's tips, shown through the speech popup: how to crank the generator (once per
/// player, kept in PlayerPrefs until the first containers have dropped), and that the tent is too
/// small for a container's fuel (once a visit). While a tip that waits for its continue click is
/// up, the island takes no clicks.
/// </summary>
public class BeaconIsland_TutorialScript : MonoBehaviour
{
	const string TUTORIAL_DONE_KEY = "BeaconIslandTutorialDone";

	public SpeechPopupParameters crankTip;        // when the generator is first reached
	public SpeechPopupParameters keepCrankingTip; // at the first tap that doesn't activate it yet
	public SpeechPopupParameters containersTip;   // when the first containers have dropped
	public SpeechPopupParameters tentTooSmallTip; // when a container breaks for lack of tent room

	private SpeechPopupParameters shownTip;
	private bool waitingForClick;
	private bool keepCrankingShown;
	private bool tentTooSmallShown;

	bool tutorialDone {
		get { return PlayerPrefs.GetInt(TUTORIAL_DONE_KEY, 0) == 1; }
	}

	public void sceneReady()
	{
		if (!tutorialDone) show(crankTip);
	}

	public void playerTapped()
	{
		if (tutorialDone || keepCrankingShown) return;
		keepCrankingShown = true;
		show(keepCrankingTip);
	}

	public void beaconActivated()
	{
		hide();
	}

	public void containersDropped()
	{
		if (tutorialDone) return;
		PlayerPrefs.SetInt(TUTORIAL_DONE_KEY, 1);
		show(containersTip);
	}

	public void tentTooSmall()
	{
		if (tentTooSmallShown) return;
		tentTooSmallShown = true;
		show(tentTooSmallTip);
	}

	public void disableAll()
	{
		hide();
	}

	public bool isWaitingForPopupClick()
	{
		return waitingForClick;
	}

	void show(SpeechPopupParameters tip)
	{
		SpeechPopupController popups = SpeechPopupController.Instance;
		if (tip == null || popups == null) return;
		shownTip = tip;
		waitingForClick = tip.hasContinue;
		popups.ShowPopup(tip, delegate {
			if (shownTip == tip) {
				shownTip = null;
				waitingForClick = false;
			}
		});
	}

	void hide()
	{
		SpeechPopupParameters tip = shownTip;
		shownTip = null;
		waitingForClick = false;
		if (tip != null && SpeechPopupController.Instance != null) SpeechPopupController.Instance.HidePopup(tip);
	}
}
