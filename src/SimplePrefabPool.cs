using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses instances of a prefab: an instance counts as free once it is inactive again (as the
/// particle effects turn themselves off when finished), so nothing is released by hand.
/// </summary>
public class SimplePrefabPool
{
	public static SimplePrefabPool Instance
	{
		get { return Singleton<SimplePrefabPool>.Instance; }
	}

	Dictionary<GameObject, List<GameObject>> _instances = new Dictionary<GameObject, List<GameObject>>();

	public GameObject GetFromPool(GameObject aPrefab)
	{
		List<GameObject> list;
		if (!_instances.TryGetValue(aPrefab, out list))
		{
			list = new List<GameObject>();
			_instances[aPrefab] = list;
		}
		list.RemoveAll(go => go == null);
		foreach (GameObject go in list)
		{
			if (!go.activeSelf)
			{
				return go;
			}
		}
		GameObject created = (GameObject)Object.Instantiate(aPrefab);
		list.Add(created);
		return created;
	}
}
