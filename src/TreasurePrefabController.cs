/*
 * Sets a treasure prefab's per-fragment materials and snapshots it into a UI texture. Init chooses
 * a material for each child mesh. Create2D renders a camera into its target texture and copies the
 * pixels into a new Texture2D.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasurePrefabController : MonoBehaviour 
{
	private const int TEXTURE_SIZE = 256;
	public Material material;
	public Material hiddenMaterial;
	public Material blackMaterial;
	public List<MeshRenderer> children;

	/// <summary>
	/// aVisibleChildren[i] drives children[i], so the array must not be longer than the list. Owned
	/// parts get material; others get blackMaterial in silhouette mode, otherwise hiddenMaterial.
	/// </summary>
	public void Init(bool[] aVisibleChildren, bool aSilhouetteMode = false)
	{
		//marks this prefab to look only as described visibleChildren indicates
		for (int i = 0; i < aVisibleChildren.Length; i++)
		{
			if (aVisibleChildren[i])
			{
				children[i].material = material;
			}
			else if (aSilhouetteMode)
			{
				children[i].material = blackMaterial;
			}
			else
			{
				children[i].material = hiddenMaterial;
			}
		}
	}

	public void Create2D(Camera aCamera, UITexture aTexture)
	{
		RenderTexture oldRt = RenderTexture.active;
		// ReadPixels reads from the active render texture, so the camera's target is made active
		// here and the previous one restored afterwards.
		RenderTexture.active = aCamera.targetTexture;

		aCamera.Render();

		Texture2D target = new Texture2D(TEXTURE_SIZE, TEXTURE_SIZE, TextureFormat.ARGB32, false, true);
		target.name = name;
		// Copies a 256×256 region starting at the origin of the active texture.
		target.ReadPixels(new Rect(0, 0, TEXTURE_SIZE, TEXTURE_SIZE), 0, 0);
		target.Apply(); 

		aTexture.mainTexture = (Texture) target;

		RenderTexture.active = oldRt;
	}
}
