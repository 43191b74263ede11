/*
 * On enable, blends the view from fromCamera to toCamera over changeTime seconds through a
 * temporary camera. When done, it enables toCamera, destroys the temporary camera and disables
 * itself. fromCamera is left disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraSwitcher : MonoBehaviour {

    public Camera fromCamera;
    public Camera toCamera;
    public float changeTime;
    public AnimationCurve lerpCurve;
	
    void OnEnable()
    {
        StartCoroutine( PlayCameraAnimation() );
    }

    IEnumerator PlayCameraAnimation()
    {
        GameObject tempGO = new GameObject("Temporary Camera");
        Camera tempCam = tempGO.AddComponent<Camera>();
        // CopyFrom also matches the transform, so the first blended frame looks like fromCamera.
        // Both real cameras are then switched off, leaving only the temporary camera rendering.
        tempCam.CopyFrom(fromCamera);
        fromCamera.enabled = false;
        toCamera.enabled = false;

        // realtimeSinceStartup ignores Time.timeScale, so the blend still advances while the game
        // is paused or slowed.
        float startTime = Time.realtimeSinceStartup;
        while (true)
        {
            float timeElapsed = Time.realtimeSinceStartup - startTime;

            if (timeElapsed > changeTime)
                break;

            // pros runs from 0 to 1. For example, 0.5 s into a 2 s change gives 0.25, which
            // lerpCurve remaps before position, field of view and rotation are interpolated.
            float pros = timeElapsed / changeTime;
            float actualPros = lerpCurve.Evaluate(pros);
            tempCam.transform.position = Vector3.Lerp(fromCamera.transform.position, toCamera.transform.position, actualPros);
            tempCam.fieldOfView = Mathf.Lerp(fromCamera.fieldOfView, toCamera.fieldOfView, actualPros);
            tempCam.transform.rotation = Quaternion.Lerp(fromCamera.transform.rotation, toCamera.transform.rotation, actualPros);

            yield return new WaitForEndOfFrame();
        }

        toCamera.enabled = true;

        Destroy(tempGO);
        enabled = false;
    }
	
}
