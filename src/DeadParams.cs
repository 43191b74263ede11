using UnityEngine;

/// <summary>
/// How the bird died: the reason, where the hit came from and what killed it; an ice death also
/// carries how long to freeze and the ice cube to show around the bird.
/// </summary>
public class DeadParams : ScriptableObject
{
	public enum DieReason { Fire, Ice, Water, Spikes }

	public DieReason dieReason;
	public Vector3 deathFromDirection;
	public Transform deathToThis;
	public FreezeParams freezeParams;
	public GameObject iceCubeAroundBird;

	public override string ToString()
	{
		return "[DeadParams, dieReason=" + dieReason + "]";
	}
}
