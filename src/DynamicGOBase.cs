/*
 * Base class exposing a created or found GameObject through the read-only InstantiatedGO property.
 */
using UnityEngine;

public class DynamicGOBase : MonoBehaviour {

	protected GameObject _instantiatedGO;
	
	public GameObject InstantiatedGO
	{
		get{ return _instantiatedGO; }
	}
}
