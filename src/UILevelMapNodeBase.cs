using UnityEngine;
using static Sounds;

/// <summary>
/// Base class for map nodes. Its wave motion along the normal depends on ownerRope and is stopped
/// while the scroll view moves.
/// </summary>
public class UILevelMapNodeBase : MonoBehaviour {

    public float waveAmount = 1.0f;

    public UILevelMapNodeBase nextNode;
    public UILevelMapNodeBase prevNode;
    public Vector3 normal { get; set; }
    public UISplineRope ownerRope { get; set; }

    public float pathDistance;
    protected Vector3 origPos;
    /// <summary>
    /// Starts far away so the first Update always places the node.
    /// </summary>
    protected Vector3 oldPos = Vector3.up * -1000;
    protected float lastTimeEnabled = 0;

    protected UILevelMapScrollViewOptimizer optimizer;

    // Some things need to be initialized once the node is visible
    protected bool justEnabled = false;

    public virtual void Start() {
        origPos = transform.localPosition;
        optimizer = NGUITools.FindInParents<UILevelMapScrollViewOptimizer>(gameObject);
    }
    
    public virtual void OnEnable() {
        justEnabled = true;
    }

    public void OnDrawGizmos() {
		if (nextNode) {
			Debug.DrawLine(transform.position, nextNode.transform.position, Color.green);
		}
		Debug.DrawRay(transform.position, normal * 0.1f, Color.blue);
	}

    public virtual void Update() {

        if (!ownerRope) {
            return; // this could happen if the levelmanager is reloaded in the middle of this node being updated
        }


        // Don't move node while scrolling
        if (optimizer && optimizer.disableRopeWobble) {
            return;
        }
        // justEnabled lets a freshly enabled node position itself while scrolling. Nothing in this
        // class clears it.
        if (optimizer && optimizer.moving && !justEnabled) {
            return;
        }

        // Sine wave movement along spline normal
        float timeDelta = ownerRope.time - pathDistance;

        // Pulse animation
        float pulseDistanceDelta = ownerRope.time / ownerRope.pulseInterval - pathDistance / ownerRope.pulseMovementSpeed;

        // A cycle offset
        float cycle = Mathf.Floor(pulseDistanceDelta);
        // The fractional part of the pulse phase, scaled by pulseWidth and clamped. A larger width
        // makes the pulse occupy a shorter part of each cycle.
        float factor = pulseDistanceDelta - cycle;
        factor = Mathf.Clamp01(factor * ownerRope.pulseWidth);

        float pulse = ownerRope.pulseShape.Evaluate(factor) * ownerRope.pulseAmplitude;

        Vector3 pos = origPos + normal * waveAmount * (Mathf.Sin(timeDelta * ownerRope.waveFrequency) * ownerRope.waveAmplitude + pulse);

        float distToOld = Vector3.Distance(pos, oldPos);

        // A jump of more than 5 units plays an ambience sound. Moves of 0.5 or less are ignored to
        // avoid small transform writes.
        if (distToOld > 5f && oldPos != Vector3.up * -1000) {
            MasterAudio.PlaySound(LevelSelectionAmbienceEgypt.Details, 1, null, 0, null, false, false);
        }

        if (distToOld > 0.5f) {

            transform.localPosition = pos;
            oldPos = pos;
        }
    }

    public virtual float WantsToPerformEvent() {
        return -1;
    }

    /**
     * Callback invoked when the node may perform whatever node-specific animation
     * it wanted to do.
     * 
     * May be overridden if testing whether the node wants to perform an event is not 
     * enough to convey the scheduling needs.
     * 
     * @see WantsToPerformEvent
     */
    public virtual void PerformEvent() {
    }

    public virtual void UpdateData() {
    }

    internal void SetVisible(bool visible) {
        // A node shown within the last second stays visible even when asked to hide, which stops
        // flicker during fast scrolling.
        if (!visible && Time.time - lastTimeEnabled < 1f) {
            return; // keep recently shown nodes visible, since the scroll view is velocity controlled
        }

        if (visible) {
            lastTimeEnabled = Time.time;
        }

        gameObject.SetActive(visible);
    }
}
