/*
 * On Start, publishes this object's shared material at materialIndex as
 * GemRotation.gemShineMaterial.
 */
using UnityEngine;
using static Sounds;

public class diamondShineUvAnim : MonoBehaviour {
  
	public int materialIndex;

void Start()
{
		GemRotation.gemShineMaterial = gameObject.renderer.sharedMaterials[materialIndex];
}
}
