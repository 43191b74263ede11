/*
 * Holds references and sizes for a level-map ground strip. When clicked, it tells the map manager
 * above it to highlight nothing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UILevelMapGround : MonoBehaviour
{
	public Transform gradient;

	public Transform pattern;

	public Transform startEdge;

	public Transform endEdge;

	public int startEdgeOffset;

	public int endEdgeOffset;

	public int width = 1448;

	public int height = 200;

	/// <summary>
	/// Found by walking up the parents on each click.
	/// </summary>
	public void OnClick()
	{
		UILevelMapManager levelMapManager = NGUITools.FindInParents<UILevelMapManager>(base.gameObject);
		levelMapManager.HighlightNothing();
	}
}
