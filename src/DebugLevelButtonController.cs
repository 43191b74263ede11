using UnityEngine;

public class DebugLevelButtonController : MonoBehaviour {

	string levelName;


	public void SetLevelName( string levelName)
	{
		this.levelName = levelName;
		transform.Find("Label").GetComponent<UILabel>().text = levelName; 	

		//By some reason when OnEnable is called ngui:s UITable script still considers the objects to be hidden which leads to the issue that all the objects are on top of each other. This is why the Widget collider is added here.
		NGUITools.AddWidgetCollider(gameObject);
	}

	/// <summary>
	/// The collider is added again on enable, so it exists whether or not SetLevelName ran first.
	/// </summary>
	public void OnEnable()
	{
		NGUITools.AddWidgetCollider(gameObject);
	}

	public void OnClick()
	{
		Debug.Log("Click "+levelName);
		LevelData.Instance.setLevelLoadedFrom(LevelData.LevelLoadedFrom.DebugLevelList);
		BBMisc.LoadLevel(levelName);
	}
}
