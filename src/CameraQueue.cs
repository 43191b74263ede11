/*
 * Holds one persistent queue of objects with bool callbacks and lets at most one of them be told
 * it is active. SetShouldBeActive flags an entry and moves it to the front when flagging it on.
 * ReactivateObjects then passes true to the first flagged entry in list order and false to every
 * other entry. ClearList drops entries whose GameObject was destroyed, and Update reruns the
 * callbacks as soon as it finds such an entry.
 */
using UnityEngine;
using System.Collections.Generic;


class QueueObject
{
	public GameObject go;
	public System.Action<bool> callback;
	public bool shouldBeActive;
}
	public class CameraQueue : MonoBehaviour
	{
		static CameraQueue _instance;
		List<QueueObject> _queueList;
		public static bool IsIstantiated { get { return _instance != null; } }
		/// <summary>
		/// Creates the host GameObject on first access and keeps it across scene loads; _queueList
		/// is only allocated on this path.
		/// </summary>
		public static CameraQueue Instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject go = new GameObject("CameraQueue");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<CameraQueue>();
					_instance._queueList = new List<QueueObject>();
				}

				return _instance;
			}
		}

		void Start () 
		{

		}
		void Update()
		{
			for (int i = 0; i < _queueList.Count; ++i)
			{
				if (_queueList[i].go == null)
				{
					ClearList();
					ReactivateObjects();
					break;
				}
			}
		}

		public void AddQueueObject(GameObject go, System.Action<bool> callback)
		{
			QueueObject obj = new QueueObject();
			obj.go = go;
			obj.callback = callback;

			_queueList.Add(obj);
		}

		/// <summary>
		/// Throws when go was never added, so SetShouldBeActive needs an earlier AddQueueObject
		/// call for the same object.
		/// </summary>
		QueueObject FindQueueObject(GameObject go)
		{
			foreach (QueueObject obj in _queueList)
			{
				if (obj.go == go)
				{
					return obj;
				}
			}

			throw new System.Exception("Couldn't find queue object for: " + go.name);
		}


		void ClearList()
		{
			_queueList.RemoveAll(
				delegate(QueueObject obj)
				{
					if (obj.go == null)
					{
						obj.callback = null;						
						return true;
					}

					return false;
				});
		}

		public void SetShouldBeActive(GameObject go, bool shouldBeActive)
		{
			ClearList();
			
			if (go == null)
			{
				LORNEREX.Debug.LogWarning("Warning, you are trying to do something with a deleted gameobject!", LORNEREX.Debug.cat.Camera, null);
				return;
			}
			
			QueueObject obj = FindQueueObject(go);
			obj.shouldBeActive = shouldBeActive;

			// Turning an object on moves it to index 0, so the most recent object turned on
			// receives the single true callback.
			if (shouldBeActive)
			{
				_queueList.Remove(obj);
				_queueList.Insert(0, obj);
			}

			ReactivateObjects();
		}

		
		void ReactivateObjects()
		{
			bool first = false;
			foreach (QueueObject obj in _queueList)
			{
				if (obj.shouldBeActive && first == false)
				{
					first = true;
					obj.callback(true);
				}
				else
				{
					obj.callback(false);
				}
			}
		}

		[ContextMenu("Print List")]
		void PrintList()
		{
			LORNEREX.Debug.LogInfo("CameraQueue::PrintList, items: " + _queueList.Count, LORNEREX.Debug.cat.Camera, null);

			ClearList();
			int i = 1;
			foreach (QueueObject obj in _queueList)
			{

				LORNEREX.Debug.LogInfo(" - " + i + ". name: " + obj.go.name + ", shouldBeActive: " + obj.shouldBeActive, LORNEREX.Debug.cat.Camera, null);
				++i;
			}
		}
	}
