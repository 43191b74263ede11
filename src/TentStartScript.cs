/*
 * Builds the tent area at start from prefabs placed at marker transforms: a tent and flag chosen
 * by a level index, optional props, and firework particle systems. The markers are then destroyed
 * or hidden. When rescueBobo is set, the real tent starts hidden behind a frozen tent, and the
 * playerRescuedBobo event swaps them and plays ice shards. The component exposes itself as a
 * static Instance with methods to play fireworks, raise the flag, fetch the dance marker and
 * rebuild the tent when the level index changes.
 */
using UnityEngine;

public class TentStartScript : MonoBehaviour 
{

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; if two exist, the latest Awake wins.
	/// </summary>
	static TentStartScript instance;

	public TentAnimationsScript 	tentAnimationsScript;

	/// <summary>
	/// Negative values fall back to level 0; values 0 to 2 index the per-level arrays directly.
	/// </summary>
	[Range(-1, 2)]
	public int 						testTentLevel;
	public bool						rescueBobo;
	public GameObject				frozenTent;
	private GameObject				frozenTentInstance;
	public ParticleSystem			iceShardsFX;

	public GameObject[]				tentModel;
	public GameObject[]				flagModel;
	public GameObject[] 			stuffModels;
	public GameObject[]				particles;

	public Transform				tentMarker;
	public Transform[]				stuffMarkers;
	public Transform[]				particlesMarker;

	public Transform				birdDancePositionMarker;

	public string					flagPoleRoot;

	public AnimationClip[]							flagAnim;
	public AnimationClip[]							tentWaveAnim;
	public AnimationClip[]							tentJumpAnim;

	GameObject								tentObject;
	ParticleSystem[]						fireworks;
	/// <summary>
	/// Level of the tent currently built; -1 from Awake means none yet, so any valid level differs
	/// from it.
	/// </summary>
	int										currentlyCreatedTentLevel;
	TentNickListScript						tentNickListScript;

	public static TentStartScript Instance
	{
		get {return instance;}
	}

	void Awake()
	{
		instance = this;
		currentlyCreatedTentLevel = -1;
	}

	void OnDestroy()
	{
		instance = null;
		EnvironmentManager.playerRescuedBobo -= thawFrozenTent;
	}

	void Start () 
	{
		tentMarker.gameObject.SetActive(false);
		int tentLevel = getCurrentTentAsLevelIndex();
		createTent(tentLevel);

		if (rescueBobo)
		{
			createFrozenTent(tentLevel);
			// Subscribed only here; thawFrozenTent and OnDestroy both unsubscribe, and removing a
			// handler that is not attached does nothing.
			EnvironmentManager.playerRescuedBobo += thawFrozenTent;
		}
		
		int markersCount = stuffMarkers.Length;
		int gameobjectCount = stuffModels.Length;
		for (var i = 0; i < markersCount; i++) 
		{
			// Props pair with markers by index; markers beyond the props array get no prop, and a
			// null prop yields no instance.
			createInstance((i < gameobjectCount) ? stuffModels[i] : null, stuffMarkers[i].position, stuffMarkers[i]);
			Destroy(stuffMarkers[i].gameObject); // we remove these marker behaviours even if we are not able to place stuff there just to make them less confusing for level designers 
		}

		// particles is indexed by marker index, so it needs at least as many entries as
		// particlesMarker.
		fireworks = new ParticleSystem[particlesMarker.Length];
		for (var i = 0; i < particlesMarker.Length; i++) 
		{
			// Unlike props, each fireworks marker needs a prefab, because particleSystem is read
			// straight from the returned instance.
			fireworks[i] = createInstance(particles[i], particlesMarker[i].position, particlesMarker[i]).particleSystem;
			Destroy(particlesMarker[i].gameObject);
		}

		if (birdDancePositionMarker != null)
		{
			birdDancePositionMarker.gameObject.SetActive(false);
		}
	}
	
	public void playFireworks(int index)
	{
		fireworks[index].Play();
	}

	public void addFinishedPlayerNick(string nick, bool localPlayer)
	{
		tentNickListScript.setFlagUp();
	}

	public Transform getBirdDancePositionMarker()
	{
		return birdDancePositionMarker;
	}

	public void reCreateTentIfNeeded()
	{
		int tentLevel = getCurrentTentAsLevelIndex();
		// Rebuilds only when the level index has changed since the last build.
		if (tentLevel == currentlyCreatedTentLevel)
			return;

		if (tentObject != null)
		{
			Destroy(tentObject);
		}
		createTent(tentLevel);
	}


	void createTent(int tentLevel)
	{
		// The tent sits 1.85 units below the marker and the flag 2.55 above it; the flag is then
		// reparented to the pole named flagPoleRoot if the tent has one.
		tentObject = createInstance(tentModel[tentLevel], tentMarker.position + Vector3.down * 1.85f);
		
		GameObject flag = createInstance(flagModel[tentLevel], tentMarker.position + Vector3.up * 2.55f);

		Transform flagPoleTransform = tentObject.transform.FindChild(flagPoleRoot);
		if (flagPoleTransform != null)
		{
			flag.transform.parent = flagPoleTransform;
		}
		
		setRotations(tentObject.transform, tentModel[tentLevel], tentMarker);
		
		// Animation names come from the same level index, so the clip arrays need entries for
		// every level used.
		tentAnimationsScript.setAnimationNames(tentObject, tentWaveAnim[tentLevel].name, tentJumpAnim[tentLevel].name);

		tentNickListScript = GetComponent<TentNickListScript>();
		if (tentNickListScript != null)
		{
			tentNickListScript.setFlagReference(flag);
		}

		currentlyCreatedTentLevel = tentLevel;

		if (rescueBobo)
		{
			// With rescueBobo the tent is built hidden, rebuilds included, until thawFrozenTent
			// shows it.
			tentObject.SetActive(false);
		}
	}

	void createFrozenTent(int tentLevel)
	{
		frozenTentInstance = createInstance(frozenTent, tentMarker.position + Vector3.down * 1.85f);
		// Uses the current level's tent prefab rotation, so the frozen tent lines up with the tent
		// it stands in for.
		setRotations(frozenTentInstance.transform, tentModel[tentLevel], tentMarker);
	}

	void thawFrozenTent()
	{
		frozenTentInstance.SetActive(false);
		tentObject.SetActive(true);
		iceShardsFX.Play();
		EnvironmentManager.playerRescuedBobo -= thawFrozenTent;
	}

	int getCurrentTentAsLevelIndex()
	{

		if (testTentLevel >= 0)
			return testTentLevel;

		return 0;
	}




	/// <summary>
	/// Returns null for a null prefab, which the props loop relies on.
	/// </summary>
	GameObject createInstance(GameObject prefab, Vector3 position, Transform markerTransform)
	{
		GameObject instance = null;

		if (prefab != null)
		{
			instance = createInstance(prefab, position);
			setRotations(instance.transform, prefab, markerTransform);
		}
		return instance;
	}

	GameObject createInstance(GameObject prefab, Vector3 position)
	{
		GameObject instance = (GameObject)Instantiate(prefab);
		// Resets the name to the prefab's, without the suffix Instantiate adds.
		instance.name = prefab.name;
		instance.transform.position = position;
		return instance;
	}

	/// <summary>
	/// Parents to the marker, copies the prefab's local rotation, then reparents under this object;
	/// reparenting keeps the world rotation, so the result is the prefab's rotation relative to the
	/// marker.
	/// </summary>
	void setRotations(Transform transformToSet, GameObject prefab, Transform markerTransform)
	{
		transformToSet.parent = markerTransform;
		transformToSet.localRotation = prefab.transform.localRotation;
		transformToSet.parent = transform;
	}

}
