/*
 * Pre-builds a pool of shatter pieces and hands them out on request. Start finds or creates the
 * root group object and starts a coroutine that creates StoringShatteringObject[type] copies of
 * shatteringObject[type], one per frame, and parks each one inactive under that group.
 * UseFragments then turns on the first inactive piece it finds and copies a source's transform and
 * cuts onto it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShatterCreator : MonoBehaviour {
	
	public const string DYNAMIC_OBJECTS_GROUP_NAME = "_000_DynamicObjects";
	public List<GameObject> shatteringObject = new List<GameObject>();
	
	//How many objects you want to store.
	public List<int> StoringShatteringObject = new List<int>();
	
	//Stored shattered objects.
	private List<List<GameObject>> objectTable = new List<List<GameObject>>();
	
	// Use this for initialization
	void Start () {
		Transform dynamicObjectsTransform = transform.Find("/"+DYNAMIC_OBJECTS_GROUP_NAME);
		if (dynamicObjectsTransform == null) {
			GameObject dynamicObjs = new GameObject(DYNAMIC_OBJECTS_GROUP_NAME);
			dynamicObjectsTransform = dynamicObjs.transform;
		}
		
		// Creation is spread across frames, so counts of 2 and 3 take five frames, and a type's
		// list is missing from objectTable until it is finished.
		StartCoroutine("createObjects", dynamicObjectsTransform);
		
	}
	
	IEnumerator createObjects(Transform dynamicObjectsTransform){
		objectTable = new List<List<GameObject>>();
		int typeCount = StoringShatteringObject.Count;
		
		
		for (int type = 0; type < typeCount; ++type)
		{
			List<GameObject> objectList = new List<GameObject>();
			
			for (int n = 0; n < StoringShatteringObject[type]; ++n)
			{
				yield return new WaitForEndOfFrame();
				
				GameObject shatteringPrefab = (GameObject) Instantiate (shatteringObject[type]);
				shatteringPrefab.name = "Breaking Block (type=" + type + ", n=" + n + ")";
				
				// Move the instantiated shattered objects to a neutral position
				shatteringPrefab.transform.parent = dynamicObjectsTransform;
				// Parks each piece at a fixed offset under the group while it waits inactive.
				shatteringPrefab.transform.localPosition = new Vector3(0,0,500f);
				
				
				// Make sure we're using these kind of properties
				// to ensure we retain maximum physics powa
				shatteringPrefab.transform.rigidbody.constraints = RigidbodyConstraints.None;
				shatteringPrefab.transform.rigidbody.useGravity = true;
				shatteringPrefab.transform.rigidbody.isKinematic = false;
				shatteringPrefab.transform.rigidbody.angularDrag = 0f;
				
				TrailRenderer trailRenderer = shatteringPrefab.GetComponent<TrailRenderer>();
				if(trailRenderer != null) trailRenderer.enabled = false;
				
				// A MeshCollider is replaced with a BoxCollider on the pooled piece.
				MeshCollider meshCollider = shatteringPrefab.transform.GetComponent<MeshCollider>();
				if (meshCollider != null){
					Destroy(meshCollider);
					
					//Add a box collider to the shattered 
					shatteringPrefab.AddComponent<BoxCollider>();
				}
				
				shatteringPrefab.SetActive (false);
				shatteringPrefab.renderer.enabled = true;
				
				objectList.Add (shatteringPrefab);
				
			}
			
			objectTable.Add(objectList);
		}
	}
	
	public GameObject UseFragments (Transform sourceTransform, GameObject shatteredPiecePrefab) 
	{
		GameObject result = null;
		
		// Types are searched in list order, so the first free piece of any type is returned.
		foreach (List<GameObject> objectList in objectTable)
		{
			foreach (GameObject obj in objectList)
			{
				// If we hit a free object.
				if (!obj.activeSelf) 
				{
					result = obj;
					break;
				}
			}
			if (result != null) break;
		}
		
		// Returns null when every piece is active or the pool has not been built yet.
		if (result == null) return result;

				result.SetActive(true);
			
				result.transform.localScale = sourceTransform.localScale;

				result.transform.position = sourceTransform.position;
				result.transform.rotation = sourceTransform.rotation;
		
				// Needs a ShatterTool on both the pooled piece and the source.
				result.transform.GetComponent<ShatterTool>().Cuts = sourceTransform.GetComponent<ShatterTool>().Cuts;
		
		return result;
	}
}
