using UnityEngine;

/// <summary>
/// The paused screen's buttons. Continue goes back to the HUD, which leaves the panel inactive, so
/// MasterGUIController's pause handler resumes the level with its countdown. Restart and level map
/// leave the level and cancel a resume still running.
/// </summary>
public class PausedPanelController : MonoBehaviour {

	public UIButton buttonContinue;
	public UIButton buttonRestart;
	public UIButton buttonLevelSelection;

	void Start () {
		EventDelegate.Add(buttonContinue.onClick, delegate() {
			MasterGUIController.Instance.ShowScreen(MasterGUIController.UIScene.HUD, null);
		});

		// Passing true removes them after the first click, so one press cannot start two scene
		// changes.
		EventDelegate.Add(buttonRestart.onClick, delegate() {
			IngameGUIUpdate.Instance.CancelResumeFromPause();
			MasterGUIController.Instance.RestartLevel(MasterGUIController.RestartSource.Pause);
		}, true);

		EventDelegate.Add(buttonLevelSelection.onClick, delegate() {
			IngameGUIUpdate.Instance.CancelResumeFromPause();
			// ShowLevelSelectionGUI sets the time scale back to 1.
			MasterGUIController.Instance.ShowLevelSelectionGUI(MasterGUIController.ComingToLevelMapFrom.Level);
		}, true);
	}
}
