/*
 * Each time ToggleParent is enabled, it waits beforeDelay seconds, moves objectToParent under
 * newParentObject, waits afterDelay seconds and disables itself, so a later enable repeats the
 * move.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ToggleParentChange
{
    public GameObject objectToMove;
    public GameObject newParent;
    public bool resetPosition = false;
    public bool resetRotation = false;
}

public class ToggleParent : MonoBehaviour
{
    public GameObject objectToParent;
    public GameObject newParentObject;

    public float beforeDelay;
    public float afterDelay;

    void OnEnable()
    {
        StartCoroutine(DoStuffCoroutine());
    }

    private IEnumerator DoStuffCoroutine()
    {
        yield return new WaitForSeconds(beforeDelay);
        var go = objectToParent;
        // Assigning Transform.parent keeps the object's world position, rotation and scale.
        go.transform.parent = newParentObject.transform;
        yield return new WaitForSeconds(afterDelay);

        enabled = false;
    }
}
