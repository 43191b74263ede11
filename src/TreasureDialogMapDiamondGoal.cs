/*
 * Draws the diamond-goal treasure map for a stage, which the dialog uses once the first three
 * goals are done. Init fills the labels and shows the one path variant whose length matches the
 * fourth goal's diamond count. It marks that path's nodes as collected, pending or beyond the
 * goal, then sets the single chest from the goal's own collected and collectable flags.
 */
using System.Collections.Generic;
using UnityEngine;
using LORNEREX;

public class TreasureDialogMapDiamondGoal : MonoBehaviour
{
	public UILabel stageTitle;
	public UILabel levelsInfo;
	public UILabel starCount;
	public UILabel diamondCount;
	public UIWobbleButton closeButton;

	public GameObject path3Parent;
	public List<TreasureDialogPathNode> path3;

	public GameObject path6Parent;
	public List<TreasureDialogPathNode> path6;

	public GameObject path9Parent;
	public List<TreasureDialogPathNode> path9;

	public GameObject path12Parent;
	public List<TreasureDialogPathNode> path12;

	public GameObject path15Parent;
	public List<TreasureDialogPathNode> path15;
	public TreasureDialogGoal goalChest;
	
	private List<GameObject> pathParents;
	private Stage _stage;
	
	void Start()
	{
		EventDelegate.Add (closeButton.onClickUpAnimationStarted, OnCloseClick);
		pathParents = new List<GameObject>();
		pathParents.Add(path3Parent);
		pathParents.Add(path6Parent);
		pathParents.Add(path9Parent);
		pathParents.Add(path12Parent);
		pathParents.Add(path15Parent);
	}
	
	void OnDestroy()
	{
		EventDelegate.Remove (closeButton.onClickUpAnimationStarted, OnCloseClick);
	}

	void OnCloseClick()
	{
		SendMessageUpwards("CloseTreasureDialog");
	}
	
	public void Init(Stage aStage) {
		_stage = aStage;
		LORNEREX.Debug.LogDebug("Stage to use: " + aStage);
		stageTitle.text = aStage.Title;
		levelsInfo.text = "LEVELS " + aStage.FirstLevel.IndexWithinWorld + "-" + aStage.LastLevel.IndexWithinWorld;
		starCount.text = aStage.CollectedStars.ToString();
		diamondCount.text = aStage.CollectedDiamonds.ToString();
		
		// The stage must have at least four goals; the fourth is the diamond goal.
		var goal = aStage.Goals[3];
		var diamonds = goal.Diamonds;
		// Only counts of 3, 6, 9, 12 or 15 have a path; for any other count every parent is hidden
		// and the loop below still works on path15.
		path3Parent.SetActive(goal.Diamonds == 3);
		path6Parent.SetActive(goal.Diamonds == 6);
		path9Parent.SetActive(goal.Diamonds == 9);
		path12Parent.SetActive(goal.Diamonds == 12);
		path15Parent.SetActive(goal.Diamonds == 15);
		var pathObjects = path15;
		if (path12Parent.activeSelf) {
			pathObjects = path12;
		} else if (path9Parent.activeSelf) {
			pathObjects = path9;
		} else if (path6Parent.activeSelf) {
			pathObjects = path6;
		} else if (path3Parent.activeSelf) {
			pathObjects = path3;
		}
		
		// Example with 6 diamonds and 2 collected: nodes 0–1 are filled, nodes 2–6 are empty, and
		// nodes from 7 onward are star dots.
		for (var i = 0; i < pathObjects.Count; i++) {
			if (i > diamonds) {
				pathObjects[i].ShowState(TreasureDialogPathNode.PathStates.StarDot);
			} else if (i < aStage.CollectedDiamonds) {
				pathObjects[i].ShowState(TreasureDialogPathNode.PathStates.FilledDiamond);
			} else {
				pathObjects[i].ShowState(TreasureDialogPathNode.PathStates.EmptyDiamond);
			}
		}
		goalChest.Init(goal);
		// Unlike the three-goal map, this map does not set the chest's collectPrevious flag.
		SetGoalState(goalChest, goal.HasCollected, goal.CanCollect);
	}
	
	private void SetGoalState (TreasureDialogGoal aGoal, bool hasCollected, bool canCollect) {
		if (hasCollected)
		{
			aGoal.ShowState (TreasureDialogGoal.State.Collected);
		}
		else if (canCollect)
		{
			aGoal.ShowState(TreasureDialogGoal.State.Open);
		}
		else
		{
			aGoal.ShowState(TreasureDialogGoal.State.Closed);
		}
	}
}
