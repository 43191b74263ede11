/*
 * At start, scales the mesh bounds by boundsMultiplier around the same center, changing the box
 * Unity uses for culling.
 */
using UnityEngine;

public class FrustumHack : MonoBehaviour
{
	public float boundsMultiplier = 1f;

	void Start () {
		var filter = GetComponent<MeshFilter>();
		var bounds = filter.mesh.bounds.size;
		filter.sharedMesh.bounds = new Bounds(filter.mesh.bounds.center, bounds*boundsMultiplier);
		Debug.Log("Bounds now:"+filter.sharedMesh.bounds);
	}
}
