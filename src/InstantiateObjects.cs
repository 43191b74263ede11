/*
 * On enable, instantiates prefab under holder, exposes it through InstantiatedGO and disables
 * itself.
 */
using UnityEngine;

public class InstantiateObjects : DynamicGOBase {

	public GameObject prefab;
	public Transform holder;
	public bool changePosition;
	public Vector3 position;
	
	void OnEnable(){

		// The prefab's local position is read first and reapplied after reparenting, because
		// setting parent keeps the world position. changePosition then substitutes position.
		Vector3 local_position = prefab.transform.localPosition;
		
		_instantiatedGO = Instantiate(prefab) as GameObject;
		
		
		_instantiatedGO.transform.parent = holder;
		_instantiatedGO.transform.localPosition = local_position;
		
		if(changePosition)
		{
			_instantiatedGO.transform.localPosition = position;
		}
		
		enabled = false;
	}
	
}
