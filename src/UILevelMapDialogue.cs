/*
 * On start, shows the level-map intro speech popup while the player's furthest level played has an
 * index below 2.
 */
using UnityEngine;

public class UILevelMapDialogue : MonoBehaviour
{
	public SpeechPopupParameters levelMapIntro;

	private void Start()
	{
		if (PlayerData.OwnUser.furthestLevelPlayed.Index < 2)
		{
			SpeechPopupController.Instance.ShowPopup(levelMapIntro, null);
		}
	}
}
