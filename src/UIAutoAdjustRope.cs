/*
 * Gives the UISplineRope on the same object the transforms of a chain of level-map nodes. The list
 * is rebuilt on enable and on inspector edits, in edit mode too.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class UIAutoAdjustRope : MonoBehaviour
{
	public UILevelMapNodeBase startNode;

	public UILevelMapNodeBase endNode;

	public void OnEnable()
	{
		RecreateRopeObjects();
	}

	public void OnValidate()
	{
		RecreateRopeObjects();
	}

	/// <summary>
	/// Returns without changes if there is no rope component.
	/// </summary>
	private void RecreateRopeObjects()
	{
		UISplineRope rope = GetComponent<UISplineRope>();
		if (!rope)
		{
			return;
		}
		List<Transform> list = new List<Transform>();
		int count = 0;
		UILevelMapNodeBase node = startNode;
		// Follows nextNode from startNode and stops before endNode, at a null link, or after 50
		// nodes. The 50-node cap ends the walk if the links loop. For A→B→C with endNode C, the
		// list is [A, B]; if startNode is endNode, it is empty.
		while (node != null && node != endNode && count < 50)
		{
			list.Add(node.transform);
			node = node.nextNode;
			count++;
		}
		rope.objects = list;
	}
}
