/*
 * On enable, stores the object found at objectPath in InstantiatedGO, or null if nothing matches,
 * then disables itself.
 */
using UnityEngine;

public class FindDynamicObject : DynamicGOBase {

	public string objectPath;
	
	void OnEnable()
	{
		_instantiatedGO = GameObject.Find(objectPath);
		
		enabled = false;
	}
	
}
