/*
 * Renders one log row: a colored one-line summary plus an optional expanded label holding the
 * message and stack trace. The row counts as expanded when the full-content label's object is
 * active, and every text change refreshes the row's collider to fit.
 */
using System.Collections.Generic;
using UnityEngine;

public class LogEntryController : MonoBehaviour {
	public UILabel firstLineLabel;
	public UILabel fullContentLabel;
	
	private Dictionary<LogType, string> colorCodes;
	private IngameLogEntry _ile;
	
	void Awake() {
		// Covers all five LogType values, so the lookup in SetLogEntry cannot miss. The values are
		// NGUI color tags, which the summary closes with "[-]".
		colorCodes = new Dictionary<LogType, string>();
		colorCodes[LogType.Assert] = "[00ff00]"; // Green
		colorCodes[LogType.Error] = "[ff0000]"; // Red
		colorCodes[LogType.Exception] = "[aa0000]"; // Dark red
		colorCodes[LogType.Log] = "[aaaaaa]"; // Gray
		colorCodes[LogType.Warning] = "[aaaa00]"; // Yellow
	}
	
	public bool contentVisible {
		get {
			return fullContentLabel.gameObject.activeSelf;
		}
		set {
			fullContentLabel.gameObject.SetActive(value);
		}
	}
	
	public void SetLogEntry(IngameLogEntry ile) {
		_ile = ile;
		// Both labels are cleared first, so a null entry leaves an empty row.
		firstLineLabel.text = string.Empty;
		fullContentLabel.text = string.Empty;
		if (ile != null) {
			firstLineLabel.text = colorCodes[ile.type] + ile.type.ToString() + "[-] - " + ile.logString;

			if (contentVisible) {
				fullContentLabel.text = _ile.logString + "\n\n" + _ile.stackTrace;
			}
		}
		NGUITools.UpdateWidgetCollider(gameObject);
	}

	public void HideFullContent() {
		contentVisible = false;
		fullContentLabel.text = string.Empty;
		NGUITools.UpdateWidgetCollider(gameObject);
	}
	
	public void ToggleFullContent() {
		contentVisible = !contentVisible;
		if (contentVisible) {
			fullContentLabel.text =  _ile.logString + "\n\n" + _ile.stackTrace;
		} else {
			fullContentLabel.text = string.Empty;
		}
		NGUITools.UpdateWidgetCollider(gameObject);
	}
}
