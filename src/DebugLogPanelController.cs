/*
 * Shows the in-game log one page at a time in a fixed pool of 20 entry widgets named Entry000 to
 * Entry019. Start builds the pool and subscribes to IngameLogger's new-entry event, and OnDestroy
 * unsubscribes. The paging buttons change currentPage, and UpdatePageCount wraps it around the
 * page count. RedrawUI then fills each slot from IngameLogger's entries for that page and
 * repositions the table. A new log entry redraws the panel only while it is active and showing the
 * last page.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugLogPanelController : MonoBehaviour {

	public GameObject logEntryPrefab;
	public UITable table;

	public GameObject nextButton;
	public GameObject previousButton;
	public UILabel pageLabel;

	int currentPage = 0;

	// Use this for initialization
	void Start () {	

		BBMisc.DestroyAndInactivateChildren(table.transform);

		UIEventListener.Get(nextButton).onClick += OnNextButtonClick;
		UIEventListener.Get(previousButton).onClick += OnPreviousButtonClick;
		
		for (int i = 0; i < 20; i++) {
			GameObject obj = NGUITools.AddChild(table.gameObject,logEntryPrefab);
			// HideAllFullContent and RedrawUI look slots up by this exact name, so the format must
			// match in all three places.
			obj.name = "Entry"+i.ToString().PadLeft(3,'0');
			UIEventListener.Get(obj).onClick += OnEntryClick;
		}		
		HideAllFullContent();
		RedrawUI();

		// Listen to new log entries from IngameLogger
		IngameLogger.NewLogEntryEvent += OnNewLogEntryEvent;
	}

	void OnDestroy() 
	{
		// Remove us from the IngameLogger events.
		IngameLogger.NewLogEntryEvent -= OnNewLogEntryEvent;
	}
	
	// Update is called once per frame
	void Update () {	
	}

	void OnNextButtonClick(GameObject go)
	{
		currentPage ++;
		HideAllFullContent();
		RedrawUI();
		// Scrolls back to the top after the page content has changed.
		table.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}

	void OnPreviousButtonClick(GameObject go)
	{
		currentPage --;
		HideAllFullContent();
		RedrawUI();
		table.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}

	void OnEntryClick(GameObject go)
	{
		LogEntryController entryController = go.GetComponent<LogEntryController>();
		entryController.ToggleFullContent();

		table.Reposition();
	}

	void OnNewLogEntryEvent()
	{
		//number of pages might have changed, update UI
		if(!gameObject.activeInHierarchy)
			return;
		UpdatePageCount();

		//don't redraw the UI if we're not on the last page
		if(currentPage+1 != IngameLogger.Instance.NumPages)
			return;

		RedrawUI();
	}

	void HideAllFullContent()
	{
		for (int i = 0; i < 20; i++) {			
			string goName = "Entry"+i.ToString().PadLeft(3,'0');
			Transform t = table.transform.Find(goName);
			LogEntryController entryController = t.GetComponent<LogEntryController>();
			entryController.HideFullContent();
		}		
	}

	void UpdatePageCount()
	{
		// Wraps past either end: with 3 pages, page -1 becomes 2 and page 3 becomes 0.
		if(currentPage < 0) 
			currentPage = IngameLogger.Instance.NumPages-1;
		if(currentPage >= IngameLogger.Instance.NumPages) 
			currentPage = 0;
		pageLabel.text = (currentPage+1).ToString()+ " / "+IngameLogger.Instance.NumPages;
	}

	void RedrawUI()
	{
		UpdatePageCount();
		
		//Get entries for current page
		List<IngameLogEntry> entries = IngameLogger.Instance.GetEntries(currentPage);

		for (int i = 0; i < 20; i++) {
			IngameLogEntry currentEntry = null;
			// Slots beyond the page's entry count get null, which SetLogEntry receives for empty
			// rows.
			if(i < entries.Count)
			{
				currentEntry = entries[i];
			}
			string goName = "Entry"+i.ToString().PadLeft(3,'0');
			Transform t = table.transform.Find(goName);
			LogEntryController entryController = t.GetComponent<LogEntryController>();
			entryController.SetLogEntry(currentEntry);
		}		
	
		table.Reposition();
	}
}
