/*
 * Orders game objects by world position, x first and y only to break ties, for sorting through
 * IComparer.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectPositionCompare : IComparer<GameObject>
{
    public int Compare(GameObject gameObject1, GameObject gameObject2)
    {
        if (gameObject1.transform.position.x < gameObject2.transform.position.x) return -1;
        if (gameObject1.transform.position.x > gameObject2.transform.position.x) return 1;
        // Only equal x reaches here, so (2,5) sorts before (2,7); z is never compared.
        if (gameObject1.transform.position.y < gameObject2.transform.position.y) return -1;
        if (gameObject1.transform.position.y > gameObject2.transform.position.y) return 1;
        return 0;
    }
 }
