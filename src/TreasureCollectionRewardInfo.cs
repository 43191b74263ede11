/*
 * Fills a world reward row with the title, two tier checkmarks, the gold total and the world icon,
 * then picks the awarded or not-awarded panel.
 */
using UnityEngine;

public class TreasureCollectionRewardInfo : MonoBehaviour
{
	public UILabel title;
	public GameObject worldIcons;
	public GameObject tier1Check;
	public GameObject tier2Check;
	public UILabel goldLabel;
	public GameObject notAwardedUI;
	public GameObject awardedUI;

	public void Init(string aTitle, bool aTier1Done, bool aTier2Done, int aGoldReward)
	{
		title.text = aTitle;
		tier1Check.SetActive(aTier1Done);
		tier2Check.SetActive(aTier2Done);
		goldLabel.text = aGoldReward.ToString();
		// aTitle also names the icon child under worldIcons.
		worldIcons.transform.Find(aTitle).gameObject.SetActive(true);

		// Awarded only when both tiers are done.
		awardedUI.SetActive(aTier1Done && aTier2Done);
		notAwardedUI.SetActive(!aTier1Done || !aTier2Done);
	}
}
