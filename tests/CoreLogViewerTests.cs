/*
 * Checks the in-game log capture and the debug screen's log panel that shows it. The first test
 * installs the logger, counts its new-entry event and checks that warnings, exceptions and plain
 * lines are stored in pages in the order they arrive. The second test builds the panel by hand and
 * steps the engine once so the panel fills its table. It then drives the panel with OnClick
 * messages and checks the page label, the row text and how a row expands.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoreLogViewerTests : GameTest
{
	[Fact]
	public void TheLoggerCapturesEveryLineWithItsTypeInPagesAndTellsOfEachNewOne()
	{
		// The expected count of 42 is one event per line: the warning, the exception and the 40
		// plain lines.
		IngameLogger.MakeSureLoggerIsInstalled();
		int told = 0;
		IngameLogger.NewLogEntryEvent += delegate { told++; };

		ErrorLogger.LogWarning("low fuel");
		ErrorLogger.LogException(new System.InvalidOperationException("broken save"));
		for (int i = 0; i < 40; i++)
		{
			Debug.Log("line " + i);
		}

		Assert.Equal(42, told);
		// Three pages with two entries on the last one means the first 40 entries fill two pages,
		// so a page holds ENTRIES_PER_PAGE = 20 entries.
		Assert.Equal(3, IngameLogger.Instance.NumPages);
		List<IngameLogEntry> first = IngameLogger.Instance.GetEntries(0);
		Assert.Equal(IngameLogger.ENTRIES_PER_PAGE, first.Count);
		Assert.Equal(LogType.Warning, first[0].type);
		Assert.Equal("low fuel", first[0].logString);
		Assert.Equal(LogType.Exception, first[1].type);
		// An exception entry's text is its type name, a colon and its message.
		Assert.Equal("InvalidOperationException: broken save", first[1].logString);
		Assert.Contains(GA.Sent, l => l.StartsWith("Error error InvalidOperationException: broken save"));
		List<IngameLogEntry> last = IngameLogger.Instance.GetEntries(2);
		Assert.Equal(2, last.Count);
		// Index 1 on page 2 is entry 41, the last of the plain lines.
		Assert.Equal("line 39", last[1].logString);
	}

	// The debug screen's log panel: a table in a scroll view, paging buttons and the row prefab.
	static DebugLogPanelController Panel()
	{
		// The row is registered as the "LogEntry" resource and is also given to the panel as its
		// prefab, with the two labels its controller writes to.
		GameObject row = new GameObject("LogEntry");
		Engine.Resources["LogEntry"] = row;
		row.AddComponent<BoxCollider>();
		LogEntryController entry = row.AddComponent<LogEntryController>();
		entry.firstLineLabel = Child(row, "FirstLine").AddComponent<UILabel>();
		entry.fullContentLabel = Child(row, "FullContent").AddComponent<UILabel>();

		GameObject root = new GameObject("DebugLogPanel");
		DebugLogPanelController panel = root.AddComponent<DebugLogPanelController>();
		panel.logEntryPrefab = row;
		GameObject scroll = Child(root, "ScrollView");
		scroll.AddComponent<UIScrollView>();
		panel.table = Child(scroll, "Table").AddComponent<UITable>();
		panel.nextButton = Child(root, "Next");
		panel.previousButton = Child(root, "Previous");
		panel.pageLabel = Child(root, "Page").AddComponent<UILabel>();
		return panel;
	}

	static LogEntryController Row(DebugLogPanelController panel, int i)
	{
		// Rows are named "Entry" plus a zero-padded three-digit index, so row 1 is "Entry001".
		return panel.table.transform.Find("Entry" + i.ToString().PadLeft(3, '0')).GetComponent<LogEntryController>();
	}

	[Fact]
	public void ThePanelPagesThroughTheLogWrappingAroundAndARowExpandsOnClick()
	{
		IngameLogger.MakeSureLoggerIsInstalled();
		for (int i = 0; i < 21; i++)
		{
			Debug.Log("line " + i);
		}
		Debug.LogError("no connection");
		DebugLogPanelController panel = Panel();
		// One step lets the panel build its 20 rows for the first of the two pages that 22 entries
		// need.
		Engine.Step();
		Assert.Equal(20, panel.table.transform.childCount);
		Assert.Equal("1 / 2", panel.pageLabel.text);
		// A row's first line is the type name inside a colour tag, a dash, and then the text.
		Assert.Equal("[aaaaaa]Log[-] - line 0", Row(panel, 0).firstLineLabel.text);

		panel.nextButton.SendMessage("OnClick");
		Assert.Equal("2 / 2", panel.pageLabel.text);
		Assert.Equal("[ff0000]Error[-] - no connection", Row(panel, 1).firstLineLabel.text);
		// Page 2 holds only entries 20 and 21, so row 2 stays blank until the late line arrives
		// and fills it at once, with no step needed.
		Assert.Equal(string.Empty, Row(panel, 2).firstLineLabel.text);
		Debug.Log("late line");
		Assert.Equal("[aaaaaa]Log[-] - late line", Row(panel, 2).firstLineLabel.text);

		Row(panel, 1).gameObject.SendMessage("OnClick");
		Assert.True(Row(panel, 1).contentVisible);
		// The expanded content is the message followed by two newlines.
		Assert.Equal("no connection\n\n", Row(panel, 1).fullContentLabel.text);
		Row(panel, 1).gameObject.SendMessage("OnClick");
		Assert.False(Row(panel, 1).contentVisible);

		// Next on the last page wraps to page 1, and Previous on page 1 wraps back to the last
		// page.
		panel.nextButton.SendMessage("OnClick");
		Assert.Equal("1 / 2", panel.pageLabel.text);
		panel.previousButton.SendMessage("OnClick");
		Assert.Equal("2 / 2", panel.pageLabel.text);
	}
}
