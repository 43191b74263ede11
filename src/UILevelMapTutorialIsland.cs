/*
 * Opens the tutorial island, marked as coming from the level map, on a click of its wobble button;
 * the listener is one-shot.
 */
using UnityEngine;

public class UILevelMapTutorialIsland : MonoBehaviour
{
	public UIWobbleButton _button;
	
	public void Start()
	{
		EventDelegate.Add(_button.onClickUpAnimationStarted, GotoTutorial,  true);
	}
	
	private void GotoTutorial()
	{
		MasterGUIController.Instance.ShowTutorialIsland(MasterGUIController.ComingToTutorialFrom.LevelMap);
	}
}
