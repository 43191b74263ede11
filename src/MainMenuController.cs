using UnityEngine;

/// <summary>
/// The main menu's screen over the beacon island: the tent fuel meter, the litku meter, the start
/// button, which takes the island to the generator, and the missions button, hidden until the
/// island shows it, which takes the island to the balloon.
/// </summary>
public class MainMenuController : MonoBehaviour
{
	public static MainMenuController Instance;

	public TentFuelMeterScript tentFuelMeterScript;
	public LitkuMeter newLitkuMeter;
	public GameObject missionsButton;

	void Awake()
	{
		Instance = this;
		if (missionsButton != null) missionsButton.SetActive(false);
	}

	void OnDestroy()
	{
		if (Instance == this) Instance = null;
	}

	public void ShowMissionsButton()
	{
		if (missionsButton != null) missionsButton.SetActive(true);
	}

	public void onClickStart()
	{
		BeaconIsland_MainScript island = (BeaconIsland_MainScript)FindObjectOfType(typeof(BeaconIsland_MainScript));
		if (island != null && island.testCanClickStartButton()) {
			island.startButtonClicked();
		}
	}

	public void onClickMissions()
	{
		// The island is in its own scene, under the menu's additively loaded one.
		BeaconIsland_MainScript island = (BeaconIsland_MainScript)FindObjectOfType(typeof(BeaconIsland_MainScript));
		if (island != null && island.missionsButtonClicked() && missionsButton != null) {
			missionsButton.SetActive(false);
		}
	}
}
