/*
 * Fills a scrollable sidebar with a level's score list, which a coroutine builds one row per
 * frame. setScoreList skips the level already shown and increments runningScoreListCoroutineID.
 * Each coroutine checks that ID after its yields and quits once a newer call has replaced it, so
 * only the latest build finishes. Rows are placed top-down by addNewItemToList, which moves a
 * shared listY cursor downward. addScoreToList picks colours and notes for the player's current
 * and previous scores.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIScoreSidebar : MonoBehaviour {
	private static readonly Color32 COLOR_L_NAME_PLAYER_CURRENT = new Color32(180, 255, 120, 255);
	private static readonly Color32 COLOR_L_SCORE_PLAYER_CURRENT = new Color32(255, 255, 255, 255);
	private static readonly Color32 COLOR_L_NAME_PLAYER_OLD = new Color32(90, 155, 0, 255);
	private static readonly Color32 COLOR_L_SCORE_PLAYER_OLD = new Color32(125, 215, 0, 255);
	private static readonly Color32 COLOR_L_NAME_FRIEND = new Color32(120, 60, 30, 255);
	private static readonly Color32 COLOR_L_SCORE_FRIEND = new Color32(180, 130, 60, 255);

	public UIScrollView scrollableList;
	public Transform listContent;
	public GameObject generatingInfo;
	public GameObject scoreListPlayerPrefab;
	public GameObject scoreListSocialMediaPrefab;
	public GameObject scoreListInviteFriendsFB;
	public GameObject scoreListIdentifySwitchPrefab;
	public UILabel levelNumber;
	public UILabel levelName;
	public UILabel tabLevel;
	public UILabel tabWorld;
	public GameObject unlockInfoButton;
	public GameObject unlockTooltip;
	public int itemCountPerPage;
	public bool runningInLevelCleared;
	public bool allowClickingUsers;
	
	/// <summary>
	/// Holds the rows from the last build and is iterated by setSelectedPlayerPointer, so it is
	/// null until a build reaches the score loop.
	/// </summary>
	private List<PlayerScoreListItem> gameObjectsInScoreList;
	int runningScoreListCoroutineID;
	/// <summary>
	/// Set only when a build completes and null while one runs, so a repeated call for the same
	/// level during a build starts it again.
	/// </summary>
	Level currentLevelDisplayed;
	
	void Awake() {
		runningScoreListCoroutineID = 0;
		currentLevelDisplayed = null;
	}

	public void setTitles(Level level) {
		levelNumber.text = "Level " + level.IndexWithinWorld;
		levelName.text = level.Title;		
	}

	public void setTabs(Level level) {
		tabLevel.text = "Level " + level.IndexWithinWorld;
		tabWorld.text = "World";
	}

	/// <summary>
	/// Clearing the cached level makes the next setScoreList rebuild even when it is given the same
	/// level.
	/// </summary>
	public void forceSettingScoreListOnNextUpdate() {
		currentLevelDisplayed = null;
	}

	public void setScoreList(Level level, List<RecordScore> recordScoreList, RecordScore playerScore) {
		LORNEREX.Debug.LogDebug("UIScoreSidebar.setScoreList(...): level="+level.ID+", currentLevelDisplayed="+(currentLevelDisplayed != null ? currentLevelDisplayed.ID : -1), LORNEREX.Debug.cat.UI, gameObject);
		if (level == currentLevelDisplayed) {
			return;
		}
		runningScoreListCoroutineID += 1;
		// Stays cleared until the new build completes, so an interrupted build never marks its
		// level as shown.
		currentLevelDisplayed = null;
		LORNEREX.Debug.LogDebug("UIScoreSidebar.setScoreList(...): Starting coroutine, runningScoreListCoroutineID="+runningScoreListCoroutineID, LORNEREX.Debug.cat.UI, gameObject);
		StartCoroutine(_setScoreList(level, recordScoreList, playerScore, runningScoreListCoroutineID));
	}
	
	System.Collections.IEnumerator _setScoreList(Level level, List<RecordScore> recordScoreList, RecordScore playerScore, int runningID) {
		int recordScoreListLength = recordScoreList.Count;
		
		// The identify-switch row is added only when its prefab is set and there is a Facebook or
		// Game Center connection.
		bool addingSwitch = scoreListIdentifySwitchPrefab != null && (ExternalConnectionManager.Instance.IsConnected(ExternalConnectionManager.Platform.Facebook) || ExternalConnectionManager.Instance.IsConnected(ExternalConnectionManager.Platform.GameCenter));

		int playerItemIndexInList = -1;
		for (int i = 0; i < recordScoreListLength; i++) {
			if (recordScoreList[i] == playerScore) {
				playerItemIndexInList = i;
				break;
			}
		}
		// Repositioning is needed when the player's score is in the list and either the
		// level-cleared view is running or its index is at least itemCountPerPage minus 1, minus
		// one more when the switch row is added. Example: with itemCountPerPage 6 and the switch
		// row, the threshold is 4, so player index 4 triggers it.
		bool isGoingToNeedRepositioning = playerItemIndexInList >= 0 && (playerItemIndexInList >= itemCountPerPage - 1 - (addingSwitch ? 1 : 0) || runningInLevelCleared);
		// Fades the list out and the generating notice in while the rows are rebuilt out of sight;
		// otherwise the list stays fully visible.
		if (isGoingToNeedRepositioning) {
			TweenAlpha.Begin(scrollableList.gameObject, 0.1f, 0.0f);
			TweenAlpha.Begin(generatingInfo.gameObject, 0.1f, 0.25f);
			yield return new WaitForSeconds(0.15f);
		} else {
			TweenAlpha.Begin(generatingInfo.gameObject, 0.0f, 0.0f);
			TweenAlpha.Begin(scrollableList.gameObject, 0.0f, 1.0f);
			yield return new WaitForEndOfFrame();
		}
		if (runningScoreListCoroutineID != runningID) yield break;
		
		scrollableList.ResetPosition(); // prevents delays in scrolling from effecting the list items' position
		yield return new WaitForEndOfFrame();

		LORNEREX.Debug.LogDebug("UIScoreSidebar._setScoreList(...): level="+level+", runningID="+runningID+", runningScoreListCoroutineID="+runningScoreListCoroutineID, LORNEREX.Debug.cat.UI, gameObject);
		if (runningScoreListCoroutineID != runningID) yield break;
		
		// Old rows are removed only after the yields above, and only by the coroutine that is
		// still current.
		BBMisc.DestroyAndInactivateChildren(listContent);
		
		// Add score list:
		LORNEREX.Debug.LogDebug("Record score length:"+recordScoreList.Count, LORNEREX.Debug.cat.UI, gameObject);
		// listY is the top edge for the next row; it starts at 0 and decreases by each row's
		// height and margin.
		float listY = 0.0f;

		if (addingSwitch) {
			addNewItemToList(scoreListIdentifySwitchPrefab, 220, ref listY, 0.0f);
		}

		gameObjectsInScoreList = new List<PlayerScoreListItem>();
		PlayerScoreListItem playerItem = null;

		int position = 0;
		bool passedOwnCurrentScore = false;
		bool passedOwnPreviousScore = false;
		bool spaceBetweenTop3added = false;
		for (int i = 0; i < recordScoreListLength; i++) {
			// A row belongs to the player either as the exact current score object or, for any
			// other record, through the same user ObjectId.
			bool ownCurrentScore = (recordScoreList[i] == playerScore),
				ownPreviousScore = !ownCurrentScore && playerScore != null && recordScoreList[i].userInfo.ObjectId == playerScore.userInfo.ObjectId;
			// Once one of the player's two scores has appeared, the other one later in the list
			// gets position -1 and does not advance the rank counter.
			bool willBeRemovedOrNotAdded = (ownCurrentScore && passedOwnPreviousScore) || (ownPreviousScore && passedOwnCurrentScore);
			float addTopMargin = 0.0f;
			// A single 30-unit gap is inserted before the first counted row at rank index 3, which
			// separates the top three.
			if (!spaceBetweenTop3added && position >= 3 && !willBeRemovedOrNotAdded) {
				addTopMargin = 30;
				spaceBetweenTop3added = true;
			}
			PlayerScoreListItem listItem = addScoreToList(level, i, recordScoreList[i], willBeRemovedOrNotAdded ? -1 : position, ownCurrentScore, ownPreviousScore, passedOwnCurrentScore, passedOwnPreviousScore, ref listY, addTopMargin);
			gameObjectsInScoreList.Add(listItem);
			if (ownCurrentScore) {
				playerItem = listItem;
				if (allowClickingUsers) {
					setSelectedPlayerPointer(playerItem);
				}
			}
			if (!willBeRemovedOrNotAdded) {
				position += 1;
			}
			if (ownCurrentScore) passedOwnCurrentScore = true;
			if (ownPreviousScore) passedOwnPreviousScore = true;
			// Adds one row per frame; the generation check after each yield stops this build as
			// soon as a newer one starts.
			yield return new WaitForEndOfFrame();
			if (runningScoreListCoroutineID != runningID) yield break;
		}
		if (scoreListInviteFriendsFB != null && ExternalConnectionManager.Instance.IsConnected(ExternalConnectionManager.Platform.Facebook)) {
			addNewItemToList(scoreListInviteFriendsFB, 220, ref listY, 50.0f);
		}
		if (scoreListSocialMediaPrefab != null && !ExternalConnectionManager.Instance.AreAllSupportedPlatformsConnected) {
			addNewItemToList(scoreListSocialMediaPrefab, 300, ref listY, 50.0f);
		}
		
		if (isGoingToNeedRepositioning) {
			yield return new WaitForEndOfFrame();
			if (runningScoreListCoroutineID != runningID) yield break;
			// Scrolls so the player's row comes into view; playerItem is set by this point because
			// repositioning requires the player's score to be in the list.
			scrollableList.MoveRelative(new Vector3(0.0f, -playerItem.transform.localPosition.y - 550.0f, 0.0f));
			scrollableList.Press(false);
		}
		TweenAlpha.Begin(generatingInfo.gameObject, 0.1f, 0.0f);
		TweenAlpha.Begin(scrollableList.gameObject, 0.1f, 1.0f);
		currentLevelDisplayed = level;
	}
	
	PlayerScoreListItem addScoreToList(Level level, int index, RecordScore recordScore, int position, bool ownCurrentScore, bool ownPreviousScore, bool passedOwnCurrentScore, bool passedOwnPreviousScore, ref float listY, float addTopMargin) {
		
		// Outside the level-cleared view, the current score is coloured and passed to setUp as a
		// previous score.
		if (!runningInLevelCleared && ownCurrentScore) {
			ownCurrentScore = false;
			ownPreviousScore = true;
		}

		GameObject listItem = addNewItemToList(scoreListPlayerPrefab, 220, ref listY, addTopMargin);
		
		Color colorName = ownCurrentScore ? COLOR_L_NAME_PLAYER_CURRENT : ownPreviousScore ? COLOR_L_NAME_PLAYER_OLD : COLOR_L_NAME_FRIEND;
		Color colorScore = ownCurrentScore ? COLOR_L_SCORE_PLAYER_CURRENT : ownPreviousScore ? COLOR_L_SCORE_PLAYER_OLD : COLOR_L_SCORE_FRIEND;

		PlayerScoreListItem.Note note = PlayerScoreListItem.Note.None;
		// Notes are set only in the level-cleared view: a previous score shown before the current
		// one is marked PersonalBest, and one shown after it PreviousBest.
		if (runningInLevelCleared) {
			if (!ownCurrentScore && ownPreviousScore && !passedOwnCurrentScore && !passedOwnPreviousScore) {
				note = PlayerScoreListItem.Note.PersonalBest;
			}
			if (!ownCurrentScore && ownPreviousScore && passedOwnCurrentScore && !passedOwnPreviousScore) {
				note = PlayerScoreListItem.Note.PreviousBest;
			}
		}

		PlayerScoreListItem script = listItem.GetComponent<PlayerScoreListItem>();
		script.setUp(this, position, index, recordScore, ownCurrentScore, ownPreviousScore, level, note, colorName, colorScore);
		
		return script;
	}
	
	GameObject addNewItemToList(GameObject prefab, float height, ref float listY, float addTopMargin) {
		GameObject obj = (GameObject)Instantiate(prefab);
		obj.transform.parent = listContent;
		obj.transform.localScale = Vector3.one;
		// Example: with listY at -220, a margin of 30 and a height of 220, the row centre lands at
		// -360 and listY becomes -470.
		if (addTopMargin > 0) {
			listY = listY - addTopMargin;
		}
		obj.transform.localPosition = new Vector3(0.0f, listY - height * 0.5f, 0.0f);
		listY = listY - height;
		return obj;
	}
	
	/// <summary>
	/// Passes true only to the matching row and false to every other row.
	/// </summary>
	public void setSelectedPlayerPointer(PlayerScoreListItem selectedPlayerItem) {
		foreach (PlayerScoreListItem item in gameObjectsInScoreList) {
			item.updateBackground(item == selectedPlayerItem);
		}
	}
	
	public void switchUnlockTooltip() {
		if (unlockTooltip.activeSelf) {
			hideUnlockTooltip();
		} else {
			showUnlockTooltip();
		}
	}

	public void showUnlockTooltip() {
		unlockTooltip.SetActive(true);
	}

	public void hideUnlockTooltip() {
		unlockTooltip.SetActive(false);
	}

}
