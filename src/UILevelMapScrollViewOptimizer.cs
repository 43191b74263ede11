/*
 * Samples its transform's local position at most once every 0.01 s, and reports moving for 0.15 s
 * after the measured speed last exceeded threshold; map nodes read moving and disableRopeWobble to
 * stop their rope wobble while scrolling.
 */
using UnityEngine;

public class UILevelMapScrollViewOptimizer : MonoBehaviour {

    public float threshold = 1;

    protected Transform mTrans;
    protected Vector3 lastPos;
	protected float lastPosTime = 0;

    /// <summary>
    /// Starts far in the past, so moving is false until the first fast movement.
    /// </summary>
    protected float lastTimeMoved = -100;

    public bool disableRopeWobble = true;

    public bool moving {
        get {
            return (Time.time - lastTimeMoved) < 0.15f;
        }
    }

    public void Start() {
        mTrans = transform;
    }

    public void LateUpdate() {
		// Find velocity since derivative of position is not always reliable
		float timeDelta = Time.time - lastPosTime;

		if (timeDelta > 0.01f) {
			Vector3 currPos = transform.localPosition;
			Vector3 posDeriv = (currPos - lastPos) / timeDelta;

			lastPosTime = Time.time;
			lastPos = currPos;

			if (Vector3.Magnitude(posDeriv) > threshold) {
				lastTimeMoved = Time.time;
			}
		}
    }
}
