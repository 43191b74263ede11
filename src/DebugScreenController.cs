/*
 * Runs the debug screen's header and tab bar. Start shows the loaded scene name, the screen size
 * and the DPI, and wires the back button and three tab buttons. Each tab handler activates its own
 * panel and deactivates the other two, so exactly one panel is active after any tab click. Back
 * asks MasterGUIController to hide the screen.
 */
using UnityEngine;

public class DebugScreenController : MonoBehaviour {
	public GameObject backButton;
	
	public UILabel levelNameLabel;
	
	public GameObject levelsPanel;
	public GameObject optionsPanel;
	public GameObject logPanel;
	
	public GameObject levelsButton;
	public GameObject optionsButton;
	public GameObject logButton;
	
	public UILabel informationLabel;
	
	void Start () {
		levelNameLabel.text = "Level Name: " + Application.loadedLevelName;

		UIEventListener.Get(backButton).onClick += OnClickBackButton;
		
		UIEventListener.Get(optionsButton).onClick += OnOptionsButtonClick;
		UIEventListener.Get(levelsButton).onClick += OnLevelsButtonClick;
		UIEventListener.Get(logButton).onClick += OnLogButtonClick;
		
		informationLabel.text = "Screen: " + Screen.width + " * " + Screen.height + ", " + Screen.dpi + " dpi";
	}
	
	void OnClickBackButton(GameObject go) {
		MasterGUIController.Instance.HideDebugScreen();
	}
	
	void OnOptionsButtonClick(GameObject go) {
		levelsPanel.SetActive(false);
		optionsPanel.SetActive(true);
		logPanel.SetActive(false);
	}
	
	void OnLevelsButtonClick(GameObject go) {
		levelsPanel.SetActive(true);
		optionsPanel.SetActive(false);
		logPanel.SetActive(false);
	}
	void OnLogButtonClick(GameObject go) {
		levelsPanel.SetActive(false);
		optionsPanel.SetActive(false);
		logPanel.SetActive(true);
	}
}
