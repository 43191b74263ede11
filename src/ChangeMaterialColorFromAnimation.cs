/*
 * Every frame, in edit mode too, writes mColor into each shared material of the renderer.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class ChangeMaterialColorFromAnimation : MonoBehaviour {

	[SerializeField]
	public Color mColor = Color.white;
 	
 	private void Update()
	{
		for (int i=0; i<renderer.sharedMaterials.Length; i++)
		{
			renderer.sharedMaterials[i].color = mColor;
		}
	}
}
