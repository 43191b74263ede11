// Stand-in for NGUI: Reposition lays the active children out in a table, each cell as large as its widgets.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public enum Direction { Down, Up }

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;

	protected void Start() { Reposition(); }

	// Columns are as wide as their widest cell and rows as high as their highest; with no
	// column count everything goes in one row.
	public void Reposition()
	{
		List<Transform> children = UIGrid.ActiveChildren(transform);
		int cols = columns > 0 ? columns : Mathf.Max(children.Count, 1);
		int rows = (children.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[children.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < children.Count; ++i)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(children[i], children[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < children.Count; ++c)
			{
				Transform child = children[r * cols + c];
				Bounds b = bounds[r * cols + c];
				float py = direction == Direction.Down ? -(y + padding.y) - b.max.y : y + padding.y - b.min.y;
				child.localPosition = new Vector3(x + padding.x - b.min.x, py, child.localPosition.z);
				x += colWidth[c] + padding.x * 2f;
			}
			y += rowHeight[r] + padding.y * 2f;
		}
	}
}
