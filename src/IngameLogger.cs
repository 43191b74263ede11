using UnityEngine;
using System;
using System.Collections.Generic;

public class IngameLogEntry
{
    public string logString;
    public string stackTrace;
    public LogType type;
}

public class IngameLogger : MonoBehaviour
{
    public const int ENTRIES_PER_PAGE = 20;
    private static IngameLogger _instance;

    private List<IngameLogEntry> _ingameLogEntryList;
    private List<IngameLogEntry> _ingameExceptionEntryList;

    public delegate void NewLogEntryHandler();

    public static event NewLogEntryHandler NewLogEntryEvent;

    public static void MakeSureLoggerIsInstalled()
    {
        if (_instance != null) return; // Already installed

        GameObject go = new GameObject("IngameLogger");
        GameObject.DontDestroyOnLoad(go);
        _instance = go.AddComponent<IngameLogger>();

        _instance._ingameLogEntryList = new List<IngameLogEntry>();
        _instance._ingameExceptionEntryList = new List<IngameLogEntry>();

#if !UNITY_EDITOR
        Application.RegisterLogCallback(_instance.HandleLog);
#endif
	}

    public static IngameLogger Instance { get { return _instance; } }

	public int NumPages { get { return Mathf.CeilToInt(_ingameLogEntryList.Count/(float)ENTRIES_PER_PAGE); } }

    public List<IngameLogEntry> GetEntries(int pageNum)
    {
        int totalEntries = _ingameLogEntryList.Count;

        int firstEntry = pageNum * ENTRIES_PER_PAGE;
        int amountOfEntries = Mathf.Min(ENTRIES_PER_PAGE, totalEntries - firstEntry);

        return _ingameLogEntryList.GetRange(firstEntry, amountOfEntries);
    }

    private void HandleLog(string logString, string stackTrace, LogType type)
    {
		IngameLogEntry entry = new IngameLogEntry();
        entry.logString = logString;
        entry.stackTrace = stackTrace;
        entry.type = type;

        _ingameLogEntryList.Add(entry);
        if (type == LogType.Exception)
        {
            _ingameExceptionEntryList.Add(entry);

            GA.API.Error.NewErrorEvent(GA_Error.SeverityType.error, logString + ": " + stackTrace);
        }
        
        if (NewLogEntryEvent != null) NewLogEntryEvent();
    }

    private void LogParse(string logString, string stackTrace, LogType type)
    {
        UnityLayer.Log(logString, stackTrace, type);
    }
}
