using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// World top list beside the level map: one row a player, ranked by the MedalTable XP of the
/// world, with a world tab and a tab back to the level highlighted before. Players with the same XP
/// share the rank of the first of them. The list is rebuilt when scores are updated.
/// </summary>
public class UIRankingSidebar : MonoBehaviour {

	public Transform listContent;
	/// <summary>
	/// A row holding a RankListBoxBaseScript.
	/// </summary>
	public GameObject rankListItemPrefab;
	public float itemHeight = 110f;
	public UIScrollView scrollView;
	public UILabel worldTitle;
	public UILabel tabLevel;
	public UILabel tabWorld;
	public GameObject rankTooltip;

	private World currentWorld;
	private Level tabLevelReference;

	private void Start() {
		PlayerData.ScoresUpdatedEvent += refreshStandings;
	}

	private void OnDestroy() {
		PlayerData.ScoresUpdatedEvent -= refreshStandings;
	}

	/// <summary>
	/// Rebuilds the list for aWorld. Unless aKeepScrollPosition, the list is scrolled back to the
	/// top.
	/// </summary>
	public void SetStandings(World aWorld, bool aKeepScrollPosition) {
		currentWorld = aWorld;
		if (worldTitle != null) {
			worldTitle.text = aWorld.Title;
		}

		BBMisc.DestroyAndInactivateChildren(listContent);
		List<MedalTableUser> topList = MedalTable.getWorldTopList(aWorld);
		UserInfo ownUser = PlayerData.OwnUser;
		int userPosition = 0;
		for (int i = 0; i < topList.Count; i++) {
			if (i == 0 || topList[i].XP != topList[i - 1].XP) {
				userPosition = i + 1;
			}
			GameObject row = (GameObject)Instantiate(rankListItemPrefab);
			row.transform.parent = listContent;
			row.transform.localScale = Vector3.one;
			row.transform.localPosition = new Vector3(0f, -itemHeight * (i + 0.5f), 0f);
			bool localPlayer = ownUser != null && topList[i].User.ObjectId == ownUser.ObjectId;
			row.GetComponent<RankListBoxBaseScript>().init(topList[i], i + 1, userPosition, localPlayer);
		}

		if (scrollView != null && !aKeepScrollPosition) {
			scrollView.ResetPosition();
		}
	}

	public void refreshStandings() {
		if (currentWorld != null) {
			SetStandings(currentWorld, true);
		}
	}

	/// <summary>
	/// The level tab names the level highlighted before the world list was shown.
	/// </summary>
	public void setTabs(Level level) {
		tabLevelReference = level;
		if (tabLevel != null) {
			tabLevel.text = "Level " + level.IndexWithinWorld;
		}
		if (tabWorld != null) {
			tabWorld.text = "World";
		}
	}

	public Level getTabLevelReference() {
		return tabLevelReference;
	}

	public void switchRankTooltip() {
		if (rankTooltip != null) {
			rankTooltip.SetActive(!rankTooltip.activeSelf);
		}
	}

	public void hideRankTooltip() {
		if (rankTooltip != null) {
			rankTooltip.SetActive(false);
		}
	}
}
