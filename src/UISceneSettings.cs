/*
 * Holds a scene name, an object path and an object, and exposes that object's hierarchy root.
 */
using UnityEngine;
using Facebook;
using Facebook.MiniJSON;

using LORNEREX;

class UISceneSettings
{
	public string sceneName;
	public string goPath;
	public GameObject go;
	public GameObject rootGO
	{
		get{ return go.transform.root.gameObject; }
	}
}
