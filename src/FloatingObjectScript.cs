/*
 * Alternates a trap's spring joint between its start stiffness and 80, and can rebuild the trap's
 * floating pieces. Start caches the pieces under the "floatingObject" child and the joint's start
 * spring. RefreshFloatingObject recreates the container and its pieces through BaseTrap helpers.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloatingObjectScript : BaseTrap {
	
	public GameObject floatingObject;
    public bool BcIsTrigger;
    public Material BcMaterial;
    public Vector3 BcCenter;
    public Vector3 BcSize;

	SpringJoint sJoint;
	float startSpring;
	float counter;

    List<GameObject> floatingObjectPrefab = new List<GameObject>();

    #region Loops

	void Start ()
    {
		GetFloatingObject ();
		sJoint = transform.GetComponent<SpringJoint>();
		startSpring = sJoint.spring;
	}

    void GetFloatingObject()
    {            
        // The list is filled only while it is empty, and this needs a child named exactly
        // "floatingObject".
        if(floatingObjectPrefab.Count == 0)
        {
            Transform[] tfs = transform.Find("floatingObject").GetComponentsInChildren<Transform>();

            foreach (Transform tf in tfs)
            {
                // GetComponentsInChildren also returns the container itself, so it is filtered out
                // by name.
                if (tf.gameObject.name != "floatingObject")
                {
                    floatingObjectPrefab.Add(tf.gameObject);
                }
            }
        }
    }

	void Update ()
    {
		counter += Time.deltaTime;

        // The spring holds its start value for just over 3 seconds, then 80 for just over 0.1
        // seconds, then returns to the start value; counter resets at each switch.
        if (sJoint.spring == 80f && counter > 0.1)
        {
            counter = 0;
            sJoint.spring = startSpring;
        }
		
		if (sJoint.spring == startSpring && counter > 3)
        {
			counter = 0;
			sJoint.spring = 80;
		}

	}

    #endregion
    
    public void RefreshFloatingObject()
    {
        GameObject floatingObjCollector = CreateChild("floatingObject", Vector3.zero, Quaternion.Euler(new Vector3(-90, 0, 0)), Vector3.one);

        floatingObjectPrefab = InstantiatePrefabs(floatingObject, floatingObjectPrefab, floatingObjCollector, 1, false);
    }
}
