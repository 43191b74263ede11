/*
 * On Awake, also in the editor, replaces this object's children with recolored clones of
 * copyElementsFrom's children. Each clone is shifted by offset along local up.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode()]
public class UILevelMapShadowAutomation : MonoBehaviour {
	public Transform copyElementsFrom;
	public Color color = Color.white;
	public int offset = -100;
	
	
	void Awake() {
		RebuildShadows();
	}
	
	void RebuildShadows() {
		// Children are gathered first so the hierarchy isn't changed while being iterated; the
		// editor outside play mode needs DestroyImmediate.
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform) {
			children.Add(child);
		}
		foreach (Transform child in children) {
			if (Application.isEditor && !Application.isPlaying) {
				DestroyImmediate(child.gameObject);
			} else {
				Destroy(child.gameObject);
			}
		}
		foreach (Transform copy in copyElementsFrom) {
			Transform newItem = Instantiate(copy) as Transform;
			newItem.parent = transform;
			newItem.localScale = copy.localScale;
			newItem.position = copy.position;
			newItem.localPosition = newItem.localPosition + Vector3.up * offset;
			UISprite[] sprites = newItem.GetComponentsInChildren<UISprite>();
			foreach (UISprite sprite in sprites) {
				sprite.color = color;
			}
		}
	}

}
