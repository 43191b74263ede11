using UnityEngine;

/// <summary>
/// The running score of the HUD. The shown number rolls to the target score at a steady speed that
/// covers each change in countTime seconds, so points arrive as a quick roll rather than a jump.
/// </summary>
public class IngameScoreUpdate : MonoBehaviour {

	public UILabel scoreLabel;
	public float countTime = 0.5f;

	private int targetScore;
	private float shownScore;
	private float rollSpeed;
	private int drawnScore = -1;

	public void Reset() {
		targetScore = 0;
		shownScore = 0f;
		rollSpeed = 0f;
		Draw(0);
	}

	/// <summary>
	/// Called every frame; only a changed target sets a new roll speed.
	/// </summary>
	public void setTargetScore(int score) {
		if (score != targetScore) {
			targetScore = score;
			rollSpeed = Mathf.Abs(targetScore - shownScore) / countTime;
		}
	}

	private void Update() {
		shownScore = Mathf.MoveTowards(shownScore, targetScore, rollSpeed * Time.deltaTime);
		Draw(Mathf.RoundToInt(shownScore));
	}

	private void Draw(int score) {
		if (score != drawnScore) {
			drawnScore = score;
			scoreLabel.text = BBMisc.FormatWithThousandSeparator(score);
		}
	}
}
