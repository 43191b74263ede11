using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The rope through a chain of map nodes (objects, in rope order, as UIAutoAdjustRope fills them).
/// It hands each node itself as ownerRope, the node's distance along the rope (pathDistance) and
/// the rope's normal there, and runs the clock (time) that the nodes' wave and pulse read. Node
/// positions are taken in their parent's space, as the nodes move in localPosition.
/// </summary>
public class UISplineRope : MonoBehaviour {

	public List<Transform> objects = new List<Transform>();
	public float time;

	public float waveFrequency = 2f;
	public float waveAmplitude = 3f;

	// Pulse: a bump that runs along the rope every pulseInterval seconds at pulseMovementSpeed
	// units a second. Off while pulseAmplitude is 0.
	public float pulseInterval = 4f;
	public float pulseMovementSpeed = 400f;
	public float pulseWidth = 4f;
	public float pulseAmplitude = 0f;
	public AnimationCurve pulseShape = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	private List<Transform> linkedObjects;
	private int linkedCount = -1;

	private void Start() {
		LinkNodes();
	}

	private void Update() {
		time += Time.deltaTime;
		// objects may be replaced or refilled after Start (UIAutoAdjustRope runs on enable).
		if (objects != linkedObjects || objects.Count != linkedCount) {
			LinkNodes();
		}
	}

	private void LinkNodes() {
		linkedObjects = objects;
		linkedCount = objects.Count;
		float distance = 0f;
		for (int i = 0; i < objects.Count; i++) {
			Vector3 pos = objects[i].localPosition;
			Vector3 prev = i > 0 ? objects[i - 1].localPosition : pos;
			Vector3 next = i < objects.Count - 1 ? objects[i + 1].localPosition : pos;
			distance += Vector3.Distance(prev, pos);
			Vector3 tangent = (next - prev).normalized;

			UILevelMapNodeBase node = objects[i].GetComponent<UILevelMapNodeBase>();
			if (node != null) {
				node.ownerRope = this;
				node.pathDistance = distance;
				node.normal = new Vector3(-tangent.y, tangent.x, 0f);
			}
		}
	}
}
