using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Named pools of inactive prefab instances (use through Singleton&lt;PrefabPool&gt;.Instance). A key
/// with no pool created takes its prefab from Resources under that key.
/// </summary>
public class PrefabPool
{
	Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
	Dictionary<string, Stack<GameObject>> _free = new Dictionary<string, Stack<GameObject>>();

	/// <summary>
	/// Adds aCount inactive instances; calling it again for the same key adds more.
	/// </summary>
	public void CreatePool(string aKey, GameObject aPrefab, int aCount)
	{
		_prefabs[aKey] = aPrefab;
		if (!_free.ContainsKey(aKey))
		{
			_free[aKey] = new Stack<GameObject>();
		}
		for (int i = 0; i < aCount; i++)
		{
			GameObject go = (GameObject)Object.Instantiate(aPrefab);
			go.SetActive(false);
			_free[aKey].Push(go);
		}
	}

	/// <summary>
	/// An active instance: a free one if any is left (destroyed ones are skipped), else a new one.
	/// </summary>
	public GameObject GetFromPool(string aKey)
	{
		Stack<GameObject> free;
		if (_free.TryGetValue(aKey, out free))
		{
			while (free.Count > 0)
			{
				GameObject pooled = free.Pop();
				if (pooled != null)
				{
					pooled.SetActive(true);
					return pooled;
				}
			}
		}
		GameObject prefab;
		if (!_prefabs.TryGetValue(aKey, out prefab) || prefab == null)
		{
			prefab = Resources.Load(aKey) as GameObject;
			if (prefab == null)
			{
				Debug.LogError("PrefabPool: no prefab for " + aKey);
				return null;
			}
			_prefabs[aKey] = prefab;
		}
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.SetActive(true);
		return go;
	}

	/// <summary>
	/// As GetFromPool, placed under aParent at its origin with unit scale and aParent's layer.
	/// </summary>
	public GameObject GetFromPoolAndParent(string aKey, GameObject aParent)
	{
		GameObject go = GetFromPool(aKey);
		if (go != null)
		{
			Transform t = go.transform;
			t.parent = aParent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = aParent.layer;
		}
		return go;
	}

	/// <summary>
	/// Inactivates aObject and moves it to the root for later use; with no pool of that key it
	/// is destroyed.
	/// </summary>
	public void ReleaseToPool(string aKey, GameObject aObject)
	{
		Stack<GameObject> free;
		if (!_free.TryGetValue(aKey, out free))
		{
			Object.Destroy(aObject);
			return;
		}
		aObject.SetActive(false);
		aObject.transform.parent = null;
		if (!free.Contains(aObject))
		{
			free.Push(aObject);
		}
	}

	/// <summary>
	/// Destroys the free instances and forgets the pool; instances in use are left alone.
	/// </summary>
	public void DestroyPool(string aKey)
	{
		Stack<GameObject> free;
		if (_free.TryGetValue(aKey, out free))
		{
			foreach (GameObject go in free)
			{
				if (go != null)
				{
					Object.Destroy(go);
				}
			}
			_free.Remove(aKey);
		}
		_prefabs.Remove(aKey);
	}
}
