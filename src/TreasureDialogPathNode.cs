/*
 * Switches a path node's sprites to show one state.
 */
using UnityEngine;
using LORNEREX;

public class TreasureDialogPathNode : MonoBehaviour
{
	public enum PathStates
	{
		Hidden, StarDot, DiamondDot, EmptyStar, FilledStar, EmptyDiamond, FilledDiamond		
	}
	
	public GameObject starDot;
	public GameObject diamondDot;
	public GameObject holderStar;
	public GameObject filledStar;
	public GameObject holderDiamond;
	public GameObject filledDiamond;
	
	void Start()
	{
		
	}
	
	/// <summary>
	/// Every sprite is set on each call, so no earlier state lingers; the holder shows for empty
	/// and filled states, with the fill on top only when filled.
	/// </summary>
	public void ShowState(PathStates aState) {
		starDot.SetActive(false);
		diamondDot.SetActive(false);
		holderStar.SetActive(aState == PathStates.EmptyStar || aState == PathStates.FilledStar);
		filledStar.SetActive(aState == PathStates.FilledStar);
		holderDiamond.SetActive(aState == PathStates.EmptyDiamond || aState == PathStates.FilledDiamond);
		filledDiamond.SetActive(aState == PathStates.FilledDiamond);
	}
}
