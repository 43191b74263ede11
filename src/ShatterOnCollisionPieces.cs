using UnityEngine;

/// <summary>
/// One piece of a shattered ice cube: its object and the particle prefab played where it lies.
/// </summary>
public class ShatterOnCollisionPieces
{
	public GameObject particle;
	public GameObject pieceGo;
}
