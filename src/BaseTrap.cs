/*
 * Builds and arranges child visuals for trap objects: it replaces named children, clones a visual
 * object several times under a folder object, and moves whole lists of those clones. Subclasses
 * set prefabName before calling InstantiatePrefabs, which uses it for naming and then clears it,
 * so each call that wants custom names must set it again. The list helpers walk the target list by
 * index and skip null entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseTrap : MonoBehaviour {
	
	/// <summary>
	/// One-shot name prefix for the next InstantiatePrefabs call; empty means clones keep the
	/// source object's name.
	/// </summary>
	protected string prefabName = string.Empty;
	protected Vector3 prefabsLocalPosition = Vector3.zero;
	
	protected virtual GameObject CreateChild(string childName, Vector3 pos, Quaternion rot, Vector3 scale)
	{
		// If a child with this name exists, its local rotation and scale replace the passed
		// values, and it is destroyed at once so a later lookup by name finds only the new object;
		// position always comes from pos.
		Transform t = transform.FindChild(childName);
		
		if(t!=null)
		{
			rot = t.localRotation;	
			scale = t.localScale;
			DestroyImmediate(t.gameObject);
		}
		
		GameObject go = new GameObject();
		go.transform.parent = transform;
		go.transform.localPosition = pos;
		go.name = childName;
		go.transform.localRotation = rot;
		go.transform.localScale = scale;
		return go;
	}
		
	/// <summary>
	/// The shorter overloads fill in defaults: no rigidbody, zero rotation and unit scale.
	/// </summary>
	protected virtual List<GameObject> InstantiatePrefabs(GameObject visualStuff, List<GameObject> prefabList, GameObject folderObject, int howmany)
	{
		return InstantiatePrefabs(visualStuff, prefabList, folderObject, howmany, false, Quaternion.Euler(Vector3.zero), Vector3.one);
	}
	
	protected virtual List<GameObject> InstantiatePrefabs(GameObject visualStuff, List<GameObject> prefabList, GameObject folderObject, int howmany, bool addRigidBody)
	{
		return InstantiatePrefabs(visualStuff, prefabList, folderObject, howmany, addRigidBody, Quaternion.Euler(Vector3.zero), Vector3.one);
	}
	
	protected virtual List<GameObject> InstantiatePrefabs(GameObject visualStuff, List<GameObject> prefabList, GameObject folderObject, int howmany, bool addRigidBody, Quaternion rot)
	{
		return InstantiatePrefabs(visualStuff, prefabList, folderObject, howmany, addRigidBody, rot, Vector3.one);
	}
	
	protected virtual List<GameObject> InstantiatePrefabs(GameObject visualStuff, List<GameObject> prefabList, GameObject folderObject, int howmany, bool addRigidBody, Quaternion rot, Vector3 scale)
	{

		for(int i = 0; i < howmany; i++)
		{				
			GameObject newPrefab = (GameObject)Instantiate (visualStuff, folderObject.transform.position, Quaternion.identity);
			
			newPrefab.transform.parent = folderObject.transform;
			newPrefab.transform.localPosition = Vector3.zero;
			newPrefab.transform.localRotation = rot;
			newPrefab.transform.localScale = scale;
			
			// With prefabName "Spike", the third clone (i = 2) is named "Spike_2"; the index
			// restarts at 0 on every call.
			if(prefabName != string.Empty)
			{
				newPrefab.name = prefabName+"_"+i;
			}
			// Unity appends "(Clone)" to instantiated names, so it is stripped here.
			if(newPrefab.name.Contains("(Clone)"))
			{
				newPrefab.name = newPrefab.name.Replace("(Clone)",string.Empty);
			}
			if(addRigidBody)
			{
				// A kinematic body is added only when none exists, so a rigidbody already on the
				// visual keeps its settings.
				if(newPrefab.transform.rigidbody == null)
				{
					newPrefab.AddComponent<Rigidbody>();
					newPrefab.transform.rigidbody.isKinematic = true;
				}
				newPrefab.AddComponent<SpikeScript>();
			}
			// Clones are appended to the caller's list, and that same list is returned.
			prefabList.Add(newPrefab);
		}

		if(howmany > prefabList.Count)
		{
			for(int i = howmany; i < prefabList.Count; i++)
			{
				Destroy(prefabList[i]);
				prefabList.Remove(prefabList[i]);
			}
		}
		prefabName = string.Empty;
		prefabsLocalPosition = Vector3.zero;
		return prefabList;
	}
	
	protected virtual void AddToPrefabListsPosition (List<GameObject> targetPrefabList, Vector3 pos)
	{
		int count = targetPrefabList.Count;
		for (int i = 0; i < count; i++) {
			if (targetPrefabList [i] != null) {
				// Offsets rather than sets: a local position of (1, 2, 0) with pos (0, 1, 0)
				// becomes (1, 3, 0).
				targetPrefabList [i].transform.localPosition = new Vector3 (targetPrefabList [i].transform.localPosition.x + pos.x, targetPrefabList [i].transform.localPosition.y + pos.y, 
				                                                            targetPrefabList [i].transform.localPosition.z + pos.z); 
			}
		}
	}
	
	protected virtual void ChangePrefabListsPosition(List<GameObject> targetPrefabList, Vector3 pos, bool local)
	{
		int count = targetPrefabList.Count;
		for(int i = 0; i < count; i++)
		{
			if(targetPrefabList[i] != null)
			{
				if(local)
				{
					targetPrefabList[i].transform.localPosition = new Vector3(pos.x, pos.y, pos.z);
				}
				else
				{
					targetPrefabList[i].transform.position = new Vector3(pos.x, pos.y, pos.z);
				}
			}
		}
	}
	
	
	/// <summary>
	/// pos is read at the same index as the target, so it needs at least as many entries as
	/// targetPrefabList.
	/// </summary>
	protected virtual void ChangePrefabListsPosition(List<GameObject> targetPrefabList, List<Vector3> pos, bool local)
	{
		int count = targetPrefabList.Count;
		for(int i = 0; i < count; i++)
		{
			if(targetPrefabList[i] != null)
			{
				if(local)
				{
					targetPrefabList[i].transform.localPosition = new Vector3(pos[i].x, pos[i].y, pos[i].z);
				}
				else
				{
					targetPrefabList[i].transform.position = new Vector3(pos[i].x, pos [i].y, pos[i].z);
				}
			}
		}
	}
	
	/// <summary>
	/// Copies position by index; the source list must be at least as long as the target, and a pair
	/// is skipped if either side is null.
	/// </summary>
	protected virtual void SetPrefabListsToSamePosition(List<GameObject> targetPrefabList, List<GameObject> sourcePrefabList, bool local)
	{
		int count = targetPrefabList.Count;
		for(int i = 0; i < count; i++)
		{
			if(targetPrefabList[i] != null && sourcePrefabList[i] != null)
			{
				if(local)
				{
					targetPrefabList[i].transform.localPosition = sourcePrefabList[i].transform.localPosition;
				}
				else
				{
					targetPrefabList[i].transform.position = sourcePrefabList[i].transform.position;
				}
			}
		}
	}
}
