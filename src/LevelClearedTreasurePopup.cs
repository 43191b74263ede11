using UnityEngine;

/// <summary>
/// Pop-up of the level-cleared screen telling that this run opened a treasure chest. Its button
/// goes to the level map, which then opens the treasure map of the goal's stage.
/// </summary>
public class LevelClearedTreasurePopup : MonoBehaviour {

	public GameObject starChest;
	public GameObject diamondChest;
	public UILabel messageLabel;

	private Goal goal;

	public void Init(Goal aGoal) {
		goal = aGoal;
		bool diamondGoal = aGoal.Diamonds > 0;
		if (starChest != null) {
			starChest.SetActive(!diamondGoal);
		}
		if (diamondChest != null) {
			diamondChest.SetActive(diamondGoal);
		}
		if (messageLabel != null) {
			messageLabel.text = diamondGoal ? aGoal.Diamonds + " diamonds collected!" : aGoal.Stars + " stars collected!";
		}
		MasterAudio.PlaySound(Sounds.TreasureSounds.ChestIcon);
		transform.localScale = Vector3.one * 0.01f;
		TweenScale.Begin(gameObject, 0.3f, Vector3.one).method = UITweener.Method.BounceIn;
	}

	public void OnOpenTreasureClicked() {
		MasterAudio.PlaySound(Sounds.GUISounds.Select);
		LevelData.Instance.LevelSelectionLoadedFromIndex = LevelData.Instance.CurrentLevel.Index;
		MasterGUIController.Instance.ShowLevelSelectionGUI(MasterGUIController.ComingToLevelMapFrom.EndScreenShowTreasure, goal.Stage);
	}
}
