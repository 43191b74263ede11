/*
 * Replaces a placeholder with one gem prefab. Start picks an index, spawns that prefab at the
 * placeholder's position under the same parent with the prefab's own rotation and scale, and then
 * destroys the placeholder. The index is static, so every placeholder in a scene shares one
 * choice.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiamondPlaceholderController : MonoBehaviour
{
    public List<GameObject> gemPrefabs;

    public static int prefabToUse = -1;

    void Start()
    {
        // The first placeholder to start picks at random, and the int Random.Range excludes its
        // upper bound. Later placeholders reuse the stored value.
        if (prefabToUse < 0)
        {
            prefabToUse = Random.Range(0, gemPrefabs.Count);
        }
        else
        {
            // Wraps a preset or shared index into range. For example, 5 with 3 prefabs gives 2.
            prefabToUse %= gemPrefabs.Count;
        }

        GameObject gemObj = Instantiate(gemPrefabs[prefabToUse], transform.position, gemPrefabs[prefabToUse].transform.localRotation) as GameObject;

        gemObj.transform.parent = transform.parent;
        gemObj.transform.localScale = gemPrefabs[prefabToUse].transform.localScale;
        Destroy(gameObject);
    }

    [ExecuteInEditMode]
    void OnDrawGizmos()
    {
        Gizmos.color = new Color(0, 0, 1, 0.5f);
        Gizmos.DrawCube(transform.position,Vector3.one);
    }
}
