using UnityEngine;

/// <summary>
/// Holds the scene's objects that only some platforms show; the debug screen turns them all on or
/// off together.
/// </summary>
public class PlatformDependentController : MonoBehaviour
{
	public static PlatformDependentController Instance { get; private set; }

	public GameObject[] platformDependentObjects = new GameObject[0];

	bool _allActive = true;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void ToggleAllActive()
	{
		_allActive = !_allActive;
		foreach (GameObject go in platformDependentObjects)
		{
			if (go != null)
			{
				go.SetActive(_allActive);
			}
		}
	}
}
