/*
 * Runs in both edit mode and play mode. On Start it logs how many root-level objects with certain
 * names exist, plus one message for each match.
 */
using System.Collections.Generic;
using UnityEngine;

//Check that the Level is not broken
[ExecuteInEditMode]
public class LevelErrorCheck : MonoBehaviour 
{
	
	void Start() 
	{
		CheckErrorsLate();
	}
	
	// Check for errors
	public void CheckErrorsLate() 
	{
		List<string> errors = CheckErrors();
		
		Debug.Log("errorlist: "+errors.Count);
		foreach (string str in errors)
		{
			Debug.Log("errormsg: "+str);
		}
	}
	
	public List<string> CheckErrors() {
		List<string> errorList = new List<string>();
		
		// The leading slash limits Find to root objects, so a same-named object nested under
		// another one is not reported.
		if (GameObject.Find("/Everyplay")) errorList.Add ("This object has Everyplay component, which is obsolete");
		if (GameObject.Find("/Save Game Manager")) errorList.Add ("This object has Save Game Manager component, which is obsolete");
		if (GameObject.Find("/GameStuff")) errorList.Add ("This object has GameStuff component, which is obsolete");
		
		return errorList;
	}
	
	void PropertyMods(GameObject xxxGO, List<string> l) 
	{
	}
} //class
