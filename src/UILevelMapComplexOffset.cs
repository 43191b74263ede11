/*
 * Scales and shifts the map so the area beside the sidebar keeps the 2048×1536 design proportions.
 * It also resets a panel's clip region to cover the screen height in the scaled space. This runs
 * once, in Start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UILevelMapComplexOffset : MonoBehaviour
{
	public UIPanel panelToAdjust;

	public float sidebarHeight = 1536f;

	public float sidebarWidth = 500f;

	private void Start()
	{
		UpdateOffset();
	}

	private void UpdateOffset()
	{
		// For a 1920×1080 screen with the defaults: the sidebar scale is 0.703, the scaled sidebar
		// is 351.6 px, the map is 1568.4 px wide with aspect 1.452, the design aspect is 1548/1536
		// = 1.008, so the scale is about 1.441.
		float sidebarScale = (float)Screen.height / sidebarHeight;
		float scaledSidebarWidth = sidebarWidth * sidebarScale;
		float mapWidth = (float)Screen.width - scaledSidebarWidth;
		float mapAspect = mapWidth / (float)Screen.height;
		float designMapWidth = 2048f - sidebarWidth;
		float designAspect = designMapWidth / 1536f;
		float scale = mapAspect / designAspect;
		base.transform.localScale = Vector3.one * scale;
		// Moves left by half the unscaled sidebar width, so -250 with the default width.
		float x = (0f - sidebarWidth) * 0.5f;
		base.transform.localPosition = new Vector3(x, 0f, 0f);
		if ((bool)panelToAdjust)
		{
			Vector4 baseClipRegion = panelToAdjust.baseClipRegion;
			baseClipRegion.x = 0f;
			baseClipRegion.y = 0f;
			// Clip height in local units, so it spans the screen once scaled: 1080 / 1.441 ≈
			// 749.5. Only x, y and height are changed.
			baseClipRegion.w = (float)Screen.height / scale;
			panelToAdjust.baseClipRegion = baseClipRegion;
			panelToAdjust.clipOffset = Vector2.zero;
			panelToAdjust.transform.localPosition = Vector3.zero;
		}
	}
}
