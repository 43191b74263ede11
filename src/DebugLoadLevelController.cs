/*
 * Builds a debug level picker by reading a JSON array of level names from a Resources text asset
 * and adding one button per name to the grid.
 */
using UnityEngine;
using System.Collections.Generic ;
using MiniJSON;


public class DebugLoadLevelController : MonoBehaviour {

	public GameObject debugLevelButtonPrefab;
	public GameObject levelsPanel;
	public UIGrid theGrid;

	// Use this for initialization
	void Start () {
		List<string> debugLevelList = GetDebugLevelList();
		foreach(string levelName in debugLevelList)
		{
			GameObject go = NGUITools.AddChild(theGrid.gameObject,debugLevelButtonPrefab);
			go.GetComponent<DebugLevelButtonController>().SetLevelName(levelName);
		}		
	}
	
	public List<string> GetDebugLevelList()
	{
		List<string> ret = new List<string>();

		TextAsset levelListJson = Resources.Load("debuglevels.js") as TextAsset;
		string json = System.Text.Encoding.Default.GetString(levelListJson.bytes);
		
		// The JSON must be a top-level array whose elements are all strings, because each one is
		// cast to string below.
		var array = MiniJSON.Json.Deserialize(json) as List<object>;			
		
		foreach(var v in array)
		{
			ret.Add((string)v);
		}		
		
		return ret;
	}

}
