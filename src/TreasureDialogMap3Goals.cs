/*
 * Draws the three-goal treasure map for a stage: the labels, a path of star nodes with the first
 * two goal chests set into it, and the state of all three chests. Init lays out the path from the
 * goals' star thresholds and then calls InitChests. InitChests works out for each goal whether it
 * is collected, open, or locked behind an earlier uncollected goal. The stage must have at least
 * three goals.
 */
using System.Collections.Generic;

using UnityEngine;

using LORNEREX;

public class TreasureDialogMap3Goals : MonoBehaviour
{
	public UILabel stageTitle;
	public UILabel levelsInfo;
	public UILabel starCount;
	public UILabel diamondCount;
	public UIWobbleButton closeButton;

	/// <summary>
	/// Nodes in order; each of the first two goals takes two consecutive nodes, so the path needs
	/// four more nodes than the star slots it shows.
	/// </summary>
	public List<TreasureDialogPathNode> path;
	public TreasureDialogGoal goal1;
	public TreasureDialogGoal goal2;
	public TreasureDialogGoal goal3;
	
	public GameObject firstTimeTip;
	public GameObject MoreStarsTip;
	public GameObject MoreStarsTipLabel;
	
	private Stage _stage;
	
	void Start()
	{
		EventDelegate.Add (closeButton.onClickUpAnimationStarted, OnCloseClick);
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
		
		var starsGoal1 = aStage.Goals[0].Stars;
		var starsGoal2 = aStage.Goals[1].Stars;
		var starsGoal3 = aStage.Goals[2].Stars;
		// index is minus the count of nodes taken by goal chests, so i + index is the star number
		// a node stands for. With goals at 3, 6 and 9 stars: nodes 0–2 are stars 0–2, nodes 3–4
		// hold goal 1, nodes 5–7 stars 3–5, nodes 8–9 goal 2, nodes 10–12 stars 6–8, and node 13
		// onward star dots. A star node is filled when its number is below CollectedStars.
		var index = 0;
		for (var i = 0; i < path.Count; i++) {
			if (i >= starsGoal1 && i < (starsGoal1 + 1)) {
				// path[i + 1] is read, so a goal cannot fall on the last node; the extra i++ skips
				// the second node the chest covers.
				goal1.transform.position = Vector3.Lerp(path[i].transform.position, path[i+1].transform.position, 0.5f);
				path[i].ShowState(TreasureDialogPathNode.PathStates.Hidden);
				path[i+1].ShowState(TreasureDialogPathNode.PathStates.Hidden);
				i++;
				index -= 2;
			} else if ((i - 2) >= starsGoal2 && (i - 2) < (starsGoal2 + 1)) {
				goal2.transform.position = Vector3.Lerp(path[i].transform.position, path[i+1].transform.position, 0.5f);
				path[i].ShowState(TreasureDialogPathNode.PathStates.Hidden);
				path[i+1].ShowState(TreasureDialogPathNode.PathStates.Hidden);
				i++;
				index -= 2;
			} else if ((i + index) >= starsGoal3) {
				path[i].ShowState(TreasureDialogPathNode.PathStates.StarDot);
			} else if ((i + index) < aStage.CollectedStars) {
				path[i].ShowState(TreasureDialogPathNode.PathStates.FilledStar);
			} else {
				path[i].ShowState(TreasureDialogPathNode.PathStates.EmptyStar);
			}
		}
		InitChests();
	}
	
	public void InitChests () {
		
		var collectedStars = _stage.CollectedStars;
		var goals = _stage.Goals;
		var hasCollected1 = hasAllTreasuresFromGoal(goals[0]);
		var hasCollected2 = hasAllTreasuresFromGoal(goals[1]);
		var hasCollected3 = hasAllTreasuresFromGoal(goals[2]);
		// Goals 2 and 3 open only once every earlier goal is collected; when the stars suffice but
		// an earlier goal is not collected, collectPrevious makes the chest's tap message point
		// there.
		var canCollect1 = goals[0].Stars <= collectedStars; 
		var canCollect2 = goals[1].Stars <= collectedStars && hasCollected1;
		var canCollect3 = goals[2].Stars <= collectedStars && hasCollected1 && hasCollected2;
		var collectPrevious1 = false;
		var collectPrevious2 = goals[1].Stars <= collectedStars && !hasCollected1;
		var collectPrevious3 = goals[2].Stars <= collectedStars && (!hasCollected1 || !hasCollected2);
		
		goal1.Init(goals[0]);
		goal2.Init(goals[1]);
		goal3.Init(goals[2]);
		
		SetGoalState(goal1, hasCollected1, canCollect1, collectPrevious1);
		SetGoalState(goal2, hasCollected2, canCollect2, collectPrevious2);
		SetGoalState(goal3, hasCollected3, canCollect3, collectPrevious3);
		
		// The first-time tip shows only when the first chest is open and uncollected and the
		// player has never collected a treasure.
		firstTimeTip.SetActive(canCollect1 && !hasCollected1 && !TreasureManager.Instance.HasEverCollectedTreasure);
	}
	
	private bool hasAllTreasuresFromGoal (Goal aGoal) {
		// A goal with no treasures counts as collected; otherwise every treasure must be owned
		// with a count of exactly 1.
		foreach (var treasureId in aGoal.Treasures) {
			if (PlayerData.OwnUser.getProduct(treasureId) != 1) {
				return false;
			}
		}
		return true;
	}
	
	private void SetGoalState (TreasureDialogGoal aGoal, bool hasCollected, bool canCollect, bool collectPrevious) {
		// collectPrevious is set before ShowState so it is in place for the next tap; collected
		// wins over open, and open over closed.
		aGoal.collectPrevious = collectPrevious;
		if (hasCollected)
		{
			aGoal.ShowState(TreasureDialogGoal.State.Collected);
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
