/*
 * Hosts the treasure map dialog for one stage and runs the collect cycle. Show picks between the
 * three-goal map and the diamond map and slides the map up. A tapped open goal reaches
 * CollectTreasure through SendMessageUpwards, and that method asks TreasureManager for the grant.
 * When the fragment grant succeeds, the handler slides the map down and spawns a chest and a
 * RewardRevealUI. TreasureCollected removes both and either reopens the map for the same stage or
 * closes the dialog.
 */
using System;

using UnityEngine;

using LORNEREX;

public class TreasureDialog : MonoBehaviour
{
	public AnimationCurve downAnimation = AnimationCurve.Linear (0, 0, 1, 1);
	public AnimationCurve upAnimation = AnimationCurve.Linear (0, 0, 1, 1);
	
	public Vector3 downPosition;
	public Vector3 upPosition;
	public float dialogAnimateTime;
	public GameObject treasureMap;
	public TreasureDialogMap3Goals mapWith3Goals;
	public TreasureDialogMapDiamondGoal mapWithDiamonds;
	public GameObject rewardRevealUIContentsPrefab;
	public GameObject rewardRevealUIParent;
	private GameObject rewardRevealUI;
	public GameObject rewardChestPrefab;
	private GameObject rewardChest;
	public GameObject Background;
	private Stage _stage;
	
	public void Start() {
		UIEventListener.Get (Background.gameObject).onClick += OnDimmerClick;
		// The grant events are static, so they are unsubscribed in OnDestroy; otherwise a
		// destroyed dialog would stay referenced and still be called.
		TreasureManager.FragmentGrantProcessed += HandleFragmentGrantProcessed;
		TreasureManager.TreasureGrantProcessed += HandleTreasureGrantProcessed;
	}
	
	void OnDestroy () {
		TreasureManager.FragmentGrantProcessed -= HandleFragmentGrantProcessed;
		TreasureManager.TreasureGrantProcessed -= HandleTreasureGrantProcessed;
	}
	
	public void Show(Stage aStage) {
		_stage = aStage;
		treasureMap.gameObject.SetActive(true);
		
		// The three-goal map is used while any of the first three goals can be collected or while
		// they are not all collected; only after that does the diamond map appear.
		var showsThreeGoalMap = aStage.CanCollectFromFirstThree || !aStage.HasCollectedFirstThree;
		
		mapWith3Goals.gameObject.SetActive(showsThreeGoalMap);
		mapWithDiamonds.gameObject.SetActive(!showsThreeGoalMap);
		LORNEREX.Debug.LogDebug("Stars:" + aStage.CollectedStars + ", diamonds:" + aStage.CollectedDiamonds);
		if (showsThreeGoalMap) {
			mapWith3Goals.Init(aStage);
		} else {
			mapWithDiamonds.Init(aStage);
		}
		
		// Resetting to downPosition first means each Show, including the reopen after a
		// collection, slides up from the same start.
		treasureMap.transform.localPosition = downPosition;
		AnimateUp ();
	}
	
	void OnDimmerClick(GameObject go) {
		LORNEREX.Debug.LogDebug("TreasureDialog::OnDimmerClick");
		CloseTreasureDialog ();
	}
	
	public void CloseTreasureDialog () {
		gameObject.SetActive(false);
	}
	
	public void CollectTreasure(Goal aGoal) {
		// Unhooking the dimmer means a background tap can no longer close the dialog once a grant
		// has been requested.
		UIEventListener.Get (Background.gameObject).onClick -= OnDimmerClick;
		TreasureManager.Instance.GrantGoal(aGoal, "LevelMap");
	}
	
	public void TreasureCollected() {
		LORNEREX.Debug.LogDebug("Treasure has been collected");
		Destroy(rewardChest);
		Destroy(rewardRevealUI);
		
		// The stored stage decides whether another goal is open; if one is, the map is rebuilt
		// from that stage.
		if (_stage.CanCollectSomething) {
			Show(_stage);
		} else {
			CloseTreasureDialog();
		}
	}
	
	private void AnimateDown () {
		var animator = TweenPosition.Begin(treasureMap, dialogAnimateTime, downPosition);
		animator.animationCurve = downAnimation;
	}
	
	private void AnimateUp () {
		var animator = TweenPosition.Begin(treasureMap, dialogAnimateTime, upPosition);
		animator.animationCurve = upAnimation;
	}
	
	void HandleTreasureGrantProcessed (bool aSuccess, Treasure aTreasure, string aErrorMessage = null, Exception e = null)
	{
		// Do nothing
	}
	
	void HandleFragmentGrantProcessed (bool aSuccess, Fragment aFragment, string aErrorMessage = null, Exception e = null)
	{
		// A failed grant leaves the map shown and starts no chest or reward reveal.
		if (!aSuccess) {
			LORNEREX.Debug.LogDebug("Fragment grant failed: " + aErrorMessage);
			return;
		}
		AnimateDown();
		LORNEREX.Debug.LogDebug("HandleTreasureGrantProcessed");
		rewardChest = Instantiate(rewardChestPrefab) as GameObject;
		rewardChest.SetActive(true);
		rewardChest.transform.SetParent(transform);
		// SetParent keeps the world transform by default, so scale and local position are reset
		// after parenting to put the clone at the parent's origin.
		rewardChest.transform.localScale = Vector3.one;
		rewardChest.transform.localPosition = new Vector3(0, 0, 0);
		// The chest is told whether the diamond map was showing when the grant came in.
		rewardChest.GetComponent<TreasureRevealChest>().RevealTreasure(aFragment, Background, mapWithDiamonds.gameObject.activeSelf);
		
		rewardRevealUI = Instantiate(rewardRevealUIContentsPrefab) as GameObject;
		rewardRevealUI.SetActive(true);
		rewardRevealUI.transform.SetParent(rewardRevealUIParent.transform);
		rewardRevealUI.transform.localScale = Vector3.one;
		rewardRevealUI.transform.localPosition = new Vector3(0, 0, 0);
		rewardRevealUI.GetComponent<RewardRevealUI>().Show(aFragment);
	}
}
