/*
 * Spawns ten background birds once at start, spaced along x by random gaps, at random heights, all
 * at a fixed depth of 170.
 */
using UnityEngine;

public class BackgroundBirdGenerator : MonoBehaviour {

	public GameObject backgroundBirdPrefab;

	public float minXDistance;
	public float maxXDistance;

	// Use this for initialization
	void Start () {

		float xDistanceFloats = Random.Range(minXDistance, maxXDistance);

		for (int i = 0; i < 10; ++i)
		{
			Vector3 position;
			position.x = xDistanceFloats;
			position.y = Random.Range(20.0f, 60.0f);
			position.z = 170f;
			
			Instantiate(backgroundBirdPrefab, position, Quaternion.identity);

			// Gaps accumulate, so with min 5 and max 10 the tenth bird lands somewhere between x
			// 50 and 100.
			xDistanceFloats += Random.Range(minXDistance, maxXDistance);
		}

	}
}
