/*
 * Shows one goal chest on the treasure map as closed, open or collected, and handles taps on it.
 * Init must set the goal before ShowState, which reads the goal's diamond count to show a diamond
 * on the active chest. A tap on a closed or collected chest plays that chest's animation and
 * floats up a message. A tap on an open chest sends CollectTreasure with the goal to the
 * ancestors.
 */
using UnityEngine;
using LORNEREX;

public class TreasureDialogGoal : MonoBehaviour
{
	public enum State
	{
		Closed, Open, Collected
	}
	
	private State _state;
	
	public GameObject closedChest;
	public GameObject openChest;
	public GameObject collectedChest;
	public GameObject closedChestDiamond;
	public GameObject openChestDiamond;
	public GameObject collectedChestDiamond;
	
	public GameObject MissingStars;
	public UILabel MissingStarsLabel;
	
	public GameObject AlreadyCollected;
	public UILabel AlreadyCollectedTreasureLabel;
	
	/// <summary>
	/// Set by the map before ShowState; when true, the closed-chest message asks for the earlier
	/// treasure instead of the star or diamond count.
	/// </summary>
	[HideInInspector] public bool collectPrevious;
	
	private Goal _goal;

	private void Start ()
	{
		MissingStars.SetActive(false);
		AlreadyCollected.SetActive(false);
	}

	public void Init(Goal aGoal)
	{
		_goal = aGoal;
	}
	
	public void ShowState (State aState)
	{
		_state = aState;
		
		closedChest.SetActive(aState == State.Closed);
		openChest.SetActive(aState == State.Open);
		collectedChest.SetActive(aState == State.Collected);
		
		// Only the chest matching the state gets its diamond switched on; the open chest keeps its
		// diamond under a different child path.
		if (_goal.Diamonds > 0)
		{
			// show diamond
			if (closedChest.activeSelf)
			{
				var diamond = closedChest.transform.Find("Chest/Lid animation/Diamond");
				diamond.gameObject.SetActive(true);
			}
			if (openChest.activeSelf)
			{
				var diamond = openChest.transform.Find("Chest animation/Lid/Lid Animation/Diamond");
				diamond.gameObject.SetActive(true);
			}
			if (collectedChest.activeSelf)
			{
				var diamond = collectedChest.transform.Find("Chest/Lid animation/Diamond");
				diamond.gameObject.SetActive(true);
			}
		}
	}
	
	private void OnClick ()
	{
		LORNEREX.Debug.LogDebug("TreasureDialogGoal click!");
		// Closed goal was tapped - shake and show message
		if (_state == State.Closed)
		{
			closedChest.transform.GetComponentInChildren<Animation>().Play();
			ShowMissingText();
		}
		else if (_state == State.Collected)
		{
			collectedChest.transform.GetComponentInChildren<Animation>().Play();
			ShowCollectedText();
		}
		// Open goal was tapped - start treasure collection
		else
		{
			SendMessageUpwards("CollectTreasure", _goal);
		}
	}
	
	private void ShowMissingText () {
		MissingStars.SetActive(true);
		MissingStars.transform.localPosition = Vector3.zero;
		MissingStarsLabel.alpha = 1;
		if (_goal.Diamonds > 0)
		{
			MissingStarsLabel.text = "Collect " + _goal.Diamonds + " diamonds";
		}
		else
		{
			MissingStarsLabel.text = "Collect " + _goal.Stars + " stars";
		}
		
		// This check comes last so it overrides the count text set just above.
		if (collectPrevious) {
			MissingStarsLabel.text = "Collect earlier treasure first!";
		}
		// The message rises 100 units over 1.2 seconds and fades over 0.3 seconds after a 0.9
		// second delay, so it is gone just as the rise ends. Position and alpha are reset first so
		// a repeat tap restarts it.
		TweenPosition.Begin(MissingStars, 1.2f, new Vector3(0, 100, 0));
		var animator = TweenAlpha.Begin(MissingStarsLabel.gameObject, 0.3f, 0);
		animator.delay = 0.9f;
	}
	
	private void ShowCollectedText () {
		AlreadyCollected.SetActive(true);
		AlreadyCollected.transform.localPosition = Vector3.zero;
		AlreadyCollectedTreasureLabel.alpha = 1;
		AlreadyCollectedTreasureLabel.text = "Already collected!";
		TweenPosition.Begin(AlreadyCollected, 1.2f, new Vector3(0, 100, 0));
		var animator = TweenAlpha.Begin(AlreadyCollectedTreasureLabel.gameObject, 0.3f, 0);
		animator.delay = 0.9f;
	}
}
