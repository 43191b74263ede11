/*
 * Serializable record holding an animation script and an alreadyPlayed flag.
 */
using UnityEngine;


[System.Serializable]
public class AnimControllerData
{
	public MonoBehaviour animationScript;
	public bool alreadyPlayed;
}
