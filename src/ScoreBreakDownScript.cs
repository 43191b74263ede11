using UnityEngine;

/// <summary>
/// Score breakdown of the level-cleared screen: an icon that opens it and a pop-up listing where
/// the score came from (gems, ice cubes, penguins, the goal, the two pars and the time bonus).
/// Both start hidden; a hidden part fades out and is then switched off.
/// </summary>
public class ScoreBreakDownScript : MonoBehaviour {

	public GameObject icon;
	public GameObject popup;

	public UILabel gemsLabel;
	public UILabel iceCubesLabel;
	public UILabel penguinsLabel;
	public UILabel goalLabel;
	public UILabel gemParLabel;
	public UILabel timeParLabel;
	public UILabel timeBonusLabel;
	public UILabel totalLabel;

	private bool iconShown;
	private bool popupShown;

	private void Awake() {
		if (icon != null) {
			icon.SetActive(false);
		}
		if (popup != null) {
			popup.SetActive(false);
		}
	}

	public void setup(GameScore gameScore, bool gemPar, bool timePar) {
		SetLine(gemsLabel, gameScore.getGemsCollected(), GameScore.SCORE_GEM);
		SetLine(iceCubesLabel, gameScore.getIceCubesShattered(), GameScore.SCORE_ICECUBE);
		SetLine(penguinsLabel, gameScore.getPenguinsKilled(), GameScore.SCORE_PENGUINKILL);
		SetPoints(goalLabel, GameScore.SCORE_GOAL);
		SetPoints(gemParLabel, gemPar ? GameScore.SCORE_GEMPAR : 0);
		SetPoints(timeParLabel, timePar ? GameScore.SCORE_TIMEPAR : 0);
		SetPoints(timeBonusLabel, gameScore.getTimeBonus());
		SetPoints(totalLabel, gameScore.getFinalScore());
	}

	/// <summary>
	/// For example 12 gems read "12 x 500 = 6 000".
	/// </summary>
	private void SetLine(UILabel label, int count, int pointsEach) {
		if (label != null) {
			label.text = count + " x " + pointsEach + " = " + BBMisc.FormatWithThousandSeparator(count * pointsEach);
		}
	}

	private void SetPoints(UILabel label, int points) {
		if (label != null) {
			label.text = BBMisc.FormatWithThousandSeparator(points);
		}
	}

	public void showIcon(float duration) {
		iconShown = true;
		Fade(icon, duration, true);
	}

	public void hideIcon(float duration) {
		iconShown = false;
		Fade(icon, duration, false);
	}

	public void showPopup(float duration) {
		popupShown = true;
		Fade(popup, duration, true);
	}

	public void hidePopup(float duration) {
		popupShown = false;
		Fade(popup, duration, false);
	}

	/// <summary>
	/// The switch-off after a fade-out is skipped when the part was shown again meanwhile.
	/// </summary>
	private void Fade(GameObject part, float duration, bool show) {
		if (show) {
			part.SetActive(true);
		} else if (!part.activeSelf) {
			return;
		}
		TweenAlpha tween = TweenAlpha.Begin(part, duration, show ? 1f : 0f);
		if (show) {
			return;
		}
		if (duration <= 0f) {
			part.SetActive(false);
		} else {
			EventDelegate.Add(tween.onFinished, delegate() {
				if (!(part == icon ? iconShown : popupShown)) {
					part.SetActive(false);
				}
			}, true);
		}
	}
}
