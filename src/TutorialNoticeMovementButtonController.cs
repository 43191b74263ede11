/*
 * Forwards each call to the method of the same name on IngameGUIUpdate.Instance, so a component on
 * this object can start these notices.
 */
using UnityEngine;

public class TutorialNoticeMovementButtonController : MonoBehaviour {

	public void PlayNoticeLeftButton()
	{
		IngameGUIUpdate.Instance.PlayNoticeLeftButton();
	}
	
	public void PlayNoticeRightButton()
	{
		IngameGUIUpdate.Instance.PlayNoticeRightButton();
	}
	
	public void PlayNoticeFlyButton()
	{
		IngameGUIUpdate.Instance.PlayNoticeFlyButton();
	}
	
	public void PlayNoticeNitroButton()
	{		
		IngameGUIUpdate.Instance.PlayNoticeNitroButton();
	}	
}
