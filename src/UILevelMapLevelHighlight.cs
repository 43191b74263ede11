using UnityEngine;

/// <summary>
/// Marker over the selected level node. It keeps its node while dimmed, so the play button can
/// still fall back to that level, and follows the node as it wobbles.
/// </summary>
public class UILevelMapLevelHighlight : MonoBehaviour {

	/// <summary>
	/// Shown while enabled; this object itself when not set.
	/// </summary>
	public GameObject visual;
	public Vector3 offset = Vector3.zero;

	private UILevelMapLevel selectedNode;

	public Level getSelectedNodeLevel() {
		return selectedNode != null ? selectedNode.level : null;
	}

	public void setSelectedNode(UILevelMapLevel node) {
		selectedNode = node;
		Follow();
	}

	/// <summary>
	/// Without a selected node nothing is shown.
	/// </summary>
	public void setEnabled(bool enable) {
		(visual != null ? visual : gameObject).SetActive(enable && selectedNode != null);
		Follow();
	}

	private void LateUpdate() {
		Follow();
	}

	private void Follow() {
		if (selectedNode != null) {
			transform.position = selectedNode.transform.position + offset;
		}
	}
}
