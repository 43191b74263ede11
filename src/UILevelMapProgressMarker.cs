/*
 * Moves a marker toward a focus node with a velocity that accelerates toward the target, is capped
 * at maxSpeed and damped, while it tilts with a periodic sine sway plus extra tilt from its
 * horizontal velocity. SetFocusNode either snaps it onto the node or leaves Update to pull it
 * there, and movement waits until Time.time passes timeAfterCanMove.
 */
using UnityEngine;

public class UILevelMapProgressMarker : MonoBehaviour {
    public float timeAfterCanMove { get; set; }

    protected float swayTime = 0;
    public float swayDuration = 3.0f;
    public float swayAmount = 5.0f;

    public float acceleration = 1.0f;
    public float maxSpeed = 1.0f;
    public float dampen = 0.001f;

    public float velocitySwayAmount = 10.0f;
    public float velocitySwaySensitivity = 1.0f;

    public UILevelMapNodeBase focusOnNode;

    public Vector3 offset = Vector3.zero; // bias the target positon

    protected Vector3 currentPoint;
    protected Vector3 currentVelocity;
    protected Transform cachedTransform;

    void Start() {
        cachedTransform = transform;
        currentPoint = cachedTransform.localPosition;
    }

	void Update() {
        swayTime += Time.deltaTime;

		// Wraps the sway time so it stays within one period.
		if (swayTime >= swayDuration) swayTime -= swayDuration;

		float sway = Mathf.Sin(swayTime / swayDuration * Mathf.PI * 2) * swayAmount;
        
        // Generate a extra tilt amount from the current velocity at hand
        float velocitySway = BBMisc.SigmoidBipolar(currentVelocity.x * velocitySwaySensitivity) * velocitySwayAmount;

        cachedTransform.rotation = Quaternion.AngleAxis(sway + velocitySway, Vector3.forward);

		// Move towards the focus node if it has been assigned
		if (focusOnNode && Time.time > timeAfterCanMove) {
            Vector3 targetPoint = GetTargetPoint(focusOnNode);
            Vector3 deltaPos = targetPoint - currentPoint;

            // Acceleration grows with distance, speed is capped at maxSpeed, and drag grows with
            // speed squared. Example: distance 10, acceleration 1 and a 0.02 s frame add 0.2 to
            // the velocity.
            currentVelocity += deltaPos * acceleration * Time.deltaTime;
            currentVelocity = Vector3.ClampMagnitude(currentVelocity, maxSpeed);

            currentVelocity -= currentVelocity * currentVelocity.magnitude * dampen * Time.deltaTime;

            currentPoint += currentVelocity * Time.deltaTime;

            cachedTransform.localPosition = currentPoint;
        }
    }

    internal void SetFocusNode(UILevelMapLevel levelNode, bool snap) {
        focusOnNode = levelNode;

        if (snap) {
            currentPoint = GetTargetPoint(levelNode);
            currentVelocity = Vector3.zero;
            cachedTransform.localPosition = currentPoint;
        }
    }

    /// <summary>
    /// Converts the node's world position into the marker parent's local space and adds offset, so
    /// it works even when the node has a different parent.
    /// </summary>
    private Vector3 GetTargetPoint(UILevelMapNodeBase node) {
		Vector3 beaconWorldPos = node.transform.position;
		Vector3 localPoint = cachedTransform.parent.InverseTransformPoint(beaconWorldPos);

		return localPoint + offset;
    }
}
