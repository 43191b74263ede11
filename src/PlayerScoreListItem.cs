using UnityEngine;

/// <summary>
/// One row of a level's score list (UIScoreSidebar): rank, name, photo, score, stars and a
/// diamond for a diamond score, with a note on the player's older best. In the level-cleared
/// screen (allowClickingUsers) a click shows that score's details there.
/// </summary>
public class PlayerScoreListItem : MonoBehaviour {

	public enum Note { None, PersonalBest, PreviousBest }

	public UILabel positionLabel;
	public UILabel nameLabel;
	public UILabel scoreLabel;
	public UITexture picture;
	public GameObject[] stars;
	public GameObject diamond;
	public GameObject personalBestNote;
	public GameObject previousBestNote;
	public UISprite background;
	public string backgroundSpriteName;
	public string selectedBackgroundSpriteName;

	private UIScoreSidebar sidebar;
	private RecordScore recordScore;

	/// <summary>
	/// aPosition is the 0-based rank, or -1 for an unranked duplicate of the player's score, which
	/// shows no rank. aIndex is the place in the list.
	/// </summary>
	public void setUp(UIScoreSidebar aSidebar, int aPosition, int aIndex, RecordScore aRecordScore, bool aOwnCurrentScore, bool aOwnPreviousScore, Level aLevel, Note aNote, Color aNameColor, Color aScoreColor) {
		sidebar = aSidebar;
		recordScore = aRecordScore;
		UserInfo user = aRecordScore.UserInfoFromCache != null ? aRecordScore.UserInfoFromCache : aRecordScore.userInfo;

		positionLabel.text = aPosition >= 0 ? (aPosition + 1).ToString() : string.Empty;

		string playerName = BBMisc.getCleanedUpNickname(user.name);
		if (playerName.Length > 12) {
			playerName = playerName.Substring(0, 11) + "..";
		}
		nameLabel.text = playerName;
		nameLabel.color = aNameColor;
		scoreLabel.text = BBMisc.FormatWithThousandSeparator(aRecordScore.score);
		scoreLabel.color = aScoreColor;

		for (int i = 0; stars != null && i < stars.Length; i++) {
			stars[i].SetActive(i < aRecordScore.stars.Count && aRecordScore.stars[i]);
		}
		if (diamond != null) {
			int diamondLimit = aLevel.getDiamondScoreLimit();
			diamond.SetActive(diamondLimit > 0 && aRecordScore.score >= diamondLimit);
		}
		if (personalBestNote != null) {
			personalBestNote.SetActive(aNote == Note.PersonalBest);
		}
		if (previousBestNote != null) {
			previousBestNote.SetActive(aNote == Note.PreviousBest);
		}

		if (picture != null) {
			Texture2D realPhoto = null;
			if (BBConfig.GetInt(BBConfig.USE_REALNAMES) == BBConfig.USE_REALNAMES_YES) {
				realPhoto = user.realPhoto;
			}
			if (realPhoto != null) {
				picture.mainTexture = realPhoto;
			} else {
				ReplayBirdPhotoBoothController.MakeTexture2D(ReplayBirdPhotoBoothController.CameraAngle.Stylish, BirdAppearanceData.CreateFromUser(user), picture);
			}
		}

		updateBackground(false);
	}

	public void updateBackground(bool selected) {
		string spriteName = selected ? selectedBackgroundSpriteName : backgroundSpriteName;
		if (background != null && !string.IsNullOrEmpty(spriteName)) {
			background.spriteName = spriteName;
		}
	}

	public RecordScore getRecordScore() {
		return recordScore;
	}

	private void OnClick() {
		if (sidebar != null && sidebar.allowClickingUsers) {
			SendMessageUpwards("ShowDetailsFor", this);
		}
	}
}
