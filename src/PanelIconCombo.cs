/*
 * Pairs a clipped bag panel with its paging icon and caches the UIGrid found under the panel once,
 * at construction.
 */
using UnityEngine;

public class PanelIconCombo
{
	public readonly GameObject bagPanelClipPoint;
	public readonly UIGrid uiGrid;
	public readonly PagingIconScript pagingIconActive;

	public PanelIconCombo(GameObject bagPanelClipPoint, PagingIconScript pagingIconActive)
	{
		this.bagPanelClipPoint = bagPanelClipPoint;
		this.uiGrid = (UIGrid) bagPanelClipPoint.GetComponentInChildren<UIGrid>();
		this.pagingIconActive = pagingIconActive;
	}
}
