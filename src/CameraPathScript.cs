/*
 * Builds a smoothed camera path from the numerically sorted child nodes and moves a target
 * position back and forth along it while auto-following. FingerGestures drag and pinch events
 * switch to manual panning and zooming, both clamped to a box around the nodes. After six seconds
 * without touches, a coroutine resumes following from the path point closest to the camera and
 * eases the speed back in with iTween. init must run before update or any gesture, since it fills
 * pathPoints and the bounds. The class reads the camera's position but only produces targets
 * through getCurrentPositionOnPath.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CameraPathScript : MonoBehaviour
{
	public bool pathFollowingStartFromBird = true;
	
	public float pathFollowingSpeedNew = 0.1f;

	public float zLerpSpeed = 1;

	
	private Vector3[] pathPoints;

	/// <summary>
	/// Progress along the path; getCurrentPositionOnPathWithNormalZ folds it into a 0..1 ping-pong,
	/// so each whole unit is one pass.
	/// </summary>
	private float followPathState;

	private float currentPathFollowingSpeedNew;


	private Vector3[] bezierPathPoints;



	private bool autoFollowPath;

	private float lastTouchTime;

	private float lastPinchTime;


	private Bounds cameraPathBounds;


	/// <summary>
	/// Position returned while manual; update also overwrites it with the path position during
	/// auto-follow, so manual control starts from there.
	/// </summary>
	private Vector3 cameraDragTargetPosition;

	/// <summary>
	/// Zoom depth that replaces z in every returned position, kept inside the bounds' z range.
	/// </summary>
	private float cameraPinchTargetZ;


	// Use this for initialization
	void Start () 
	{
		autoFollowPath = true;

		FingerGestures.OnGestureEvent += HandleOnGestureEvent;
	}

	void OnDestroy()
	{
		removeEventListeners();
	}

	public void init()
	{
		createPathPoints();

		createPathBounds();

		// Starts fully zoomed out at the smallest z, which createPathBounds places at least 70
		// units behind the first node.
		cameraPinchTargetZ = cameraPathBounds.min.z;

		reset();
	}

	public void reset()
	{
		followPathState = 0f;

		currentPathFollowingSpeedNew = pathFollowingSpeedNew;
	}

	public void removeEventListeners()
	{
		FingerGestures.OnGestureEvent -= HandleOnGestureEvent;
	}

	void HandleOnGestureEvent (Gesture gesture)
	{
		lastTouchTime = Time.time;		

		if (gesture is DragGesture) 
		{
			if (autoFollowPath)
			{
				// Speed drops to 0 so the camera is still when following resumes; the coroutine
				// ramps it back up. Only one coroutine starts per drag session because
				// autoFollowPath stays false until it finishes.
				currentPathFollowingSpeedNew = 0f;

				autoFollowPath = false;

				StartCoroutine(enableAutoFollowPath(6f));
			}
			
			OnDrag(gesture as DragGesture);
		}

		if (gesture is PinchGesture)
		{
			OnPinch(gesture as PinchGesture);
		}
	}
	
	public void update()
	{
		if (autoFollowPath)
		{
			// Path points are about one unit apart, so dividing by their count keeps world speed
			// roughly constant. Example: speed 0.1 and 200 points gives 0.05 per second, a
			// 20-second pass.
			followPathState += currentPathFollowingSpeedNew * (100f/pathPoints.Length) * Time.deltaTime;
				
			cameraDragTargetPosition = getCurrentPositionOnPath();
		}
	}


	private void OnDrag(DragGesture gesture)
	{
		// Ignores drags within 0.1 s of a pinch so the fingers' movement while zooming doesn't
		// also pan.
		if (lastPinchTime > (Time.time - 0.1f))
		{
			return;
		}

		Vector2 deltaPosition = gesture.DeltaMove;

		if (Mathf.Abs(deltaPosition.magnitude) < 2f)
		{
			return;
		}


		// Pan distance grows with zoom depth. Example: z = -64 gives sqrt 8 × 0.25 = 2, so a
		// 10-unit drag pans 20, capped at 250.
		deltaPosition = Vector2.ClampMagnitude(deltaPosition * Mathf.Sqrt(Mathf.Abs(cameraPinchTargetZ)) * 0.25f, 250f);

		Vector3 cameraPosition = TCamera.Instance.transform.position - (Vector3)deltaPosition;

		cameraPosition = new Vector3(Mathf.Clamp(cameraPosition.x, cameraPathBounds.min.x, cameraPathBounds.max.x),
		                             Mathf.Clamp(cameraPosition.y, cameraPathBounds.min.y, cameraPathBounds.max.y),
		                             Mathf.Clamp(cameraPinchTargetZ, cameraPathBounds.min.z, cameraPathBounds.max.z));


		if (cameraPathBounds.Contains(cameraPosition))
		{
			cameraDragTargetPosition = cameraPosition;

			EnvironmentManager.FireLevelPreviewCameraDraggedOrPinchedEvent();
		}
	}
	
	private void OnPinch(PinchGesture gesture)
	{
		onPinch(gesture.Delta / 2f, true);
	}

	public void onPinch(float gestureDelta, bool fireEvent)
	{
		// Faster z easing while pinching; the coroutine sets it back to 1 when auto-following
		// resumes.
		zLerpSpeed = 10;

		lastPinchTime = Time.time;

		
		float targetZ = cameraPinchTargetZ + gestureDelta;
			
		targetZ = Mathf.Clamp(targetZ, cameraPathBounds.min.z, cameraPathBounds.max.z);

		cameraPinchTargetZ = targetZ;

		if (fireEvent)
		{
			EnvironmentManager.FireLevelPreviewCameraDraggedOrPinchedEvent();
		}
	}

	IEnumerator enableAutoFollowPath(float time)
	{
		// Each gesture pushes lastTouchTime forward, so this waits until `time` seconds pass with
		// no touch at all.
		while (lastTouchTime > Time.time - time)
		{
			yield return new WaitForSeconds(0.1f);
		}


		Vector3 closestPoint = pathPoints[0];

		for (int i = 0; i < pathPoints.Length; i++) 
		{
			Vector3 pathPoint = pathPoints[i];
			
			if (Vector3.Distance(TCamera.Instance.transform.position, pathPoint) < Vector3.Distance(TCamera.Instance.transform.position, closestPoint))
			{
				closestPoint = pathPoint;
				
				// Maps the closest index to a path fraction. Example: index 50 of 100 gives 0.525.
				followPathState = Mathf.Clamp01((float)i / (float)pathPoints.Length * 1.05f);
			}
		}


		zLerpSpeed = 1;


		autoFollowPath = true;

		yield return new WaitForSeconds(1f);


        // Both callbacks check autoFollowPath, so a drag during the three-second ease keeps the
        // speed at 0 instead of being overwritten.
        Action<object> d = f => {
					if (autoFollowPath)
					{
						currentPathFollowingSpeedNew = (float)f;
					}
			};

        Action<object> d1 = f => {
					if (autoFollowPath)
					{
						currentPathFollowingSpeedNew = pathFollowingSpeedNew;
					}
			};

		iTween.ValueTo(gameObject, iTween.Hash("from", currentPathFollowingSpeedNew,
		                                       "to", pathFollowingSpeedNew,
		                                       "time", 3f,
		                                       "onupdate", d,
		                                       "oncomplete", d1, 
		                                       "easetype", iTween.EaseType.easeInOutSine));
	}

	public Vector3 getCurrentPositionOnPath()
	{
		Vector3 position = getCurrentPositionOnPathWithNormalZ();

		position.z = cameraPinchTargetZ;

		return position;
	}

	private Vector3 getCurrentPositionOnPathWithNormalZ()
	{
		if (!autoFollowPath)
		{
			return cameraDragTargetPosition;
		}
		

		// Triangle wave: state 0, 0.5, 1, 1.5, 2 map to 0, 0.5, 1, 0.5, 0, so the camera runs to
		// the end and back.
		float pos1 = Mathf.Abs(((followPathState + 1f) % 2f) - 1f);
		
		if (!pathFollowingStartFromBird)
		{
			pos1 = 1 - pos1;
		}
		
		
		float pos2;
		
		// Easing: the first and last 10% of time cover 5% of the path each, quadratically, and the
		// middle is linear from 0.05 to 0.95. Example: pos1 0.05 gives 0.0125, pos1 0.1 gives
		// 0.05.
		if (pos1 < 0.1f)
		{
			pos2 = Mathf.Pow(pos1 * 10f, 2f) * 0.05f;
		}
		else if (pos1 > 0.9f)
		{
			pos2 = 0.95f + ((1 - Mathf.Pow(1 - (pos1 - 0.9f) * 10f, 2f)) * 0.05f);
		}
		else
		{
			pos2 = ((pos1 - 0.1f) / 0.8f) * 0.9f + 0.05f;
		}
		
		
		Vector3 targetPosition = getInterpolatedVector(pathPoints, pos2);

		return targetPosition;
	}

	/// <summary>
	/// Raw lookup with no easing and no zoom override.
	/// </summary>
	public Vector3 getPosition(float pos)
	{
		Vector3 position = getInterpolatedVector(pathPoints, pos);

		return position;
	}

	public CameraPathNode[] getCameraPathNodes()
	{
		CameraPathNode[] nodes = transform.GetComponentsInChildren<CameraPathNode>();

		// Array.Sort uses CameraPathNode.CompareTo, so nodes follow the numeric value of their
		// names.
		Array.Sort(nodes);

		return nodes;
	}
	
	/// <summary>
	/// type 1 keeps the first-to-last trace and -1 the last-to-first trace. Any other value
	/// averages the two. Fewer than two nodes yield an empty path.
	/// </summary>
	public Vector3[] createPathPoints(int type = 0)
	{
		CameraPathNode[] cameraPathNodes = getCameraPathNodes();

		if (cameraPathNodes.Length < 2)
		{
			pathPoints = new Vector3[0];

			return pathPoints;
		}


		Vector3[] pathPointssTop = createPathPoints(cameraPathNodes, 1);

		
		
		Vector3[] pathPointssBottom = createPathPoints(cameraPathNodes, -1);


		if (type == 1)
		{
			pathPoints = pathPointssTop;

			return pathPoints;
		}

		if (type == -1)
		{
			pathPoints = pathPointssBottom;

			return pathPoints;
		}
		
		
		int cyclesTop = pathPointssTop.Length;
		
		int cyclesBottom = pathPointssBottom.Length;
		
		
		// About the mean length plus one. Example: 100 and 104 points give 103.
		int cycles = ((cyclesTop + cyclesBottom) + 2) / 2;

		Vector3[] finalPathPoints = new Vector3[cycles];

		for (int i = 0; i < cycles; i ++)
		{
			float pos = 1f * i / (cycles - 1f);
			
			// The bottom trace runs from the last node to the first, so reading it at 1 - pos
			// aligns both traces in the same node order.
			finalPathPoints[i] = getInterpolatedVector(pathPointssTop, pos) * 0.5f + 
				getInterpolatedVector(pathPointssBottom, 1f - pos) * 0.5f;
		}
		
		
		pathPoints = finalPathPoints;

		return pathPoints;
	}

	/// <summary>
	/// Steers from the first node toward each node in turn, one unit per step, and records each
	/// step. The heading turns toward the target with weight 0.075 + 0.675 × angle/180, so sharper
	/// turns steer harder (90° gives 0.4125). It returns once the last node is reached.
	/// </summary>
	private Vector3[] createPathPoints(CameraPathNode[] cameraPathNodes, int dir)
	{
		int firstNodeId = dir > 0 ? 0 : cameraPathNodes.Length - 1;

		int lastNodeId = dir > 0 ? cameraPathNodes.Length - 1 : 0;
				
		List<Vector3> pathPointsList = new List<Vector3>();
			

		Vector3 pathPoint = cameraPathNodes[firstNodeId].transform.position;

		Vector3 currentDir = Vector3.zero;


		int currentIndex = firstNodeId + dir;
				
		bool haveLowX = false;

		bool haveLowY = false;


		while (true)
		{
			float xx = cameraPathNodes[currentIndex].transform.position.x - pathPoint.x;
			
			float yy = cameraPathNodes[currentIndex].transform.position.y - pathPoint.y;
			



			Vector3 delta = cameraPathNodes[currentIndex].transform.position - pathPoint;
			
			Vector3 deltaNormalized = delta.normalized;
			
			float angleDif = Vector3.Angle(currentDir, deltaNormalized) / 180f;
			
			currentDir += deltaNormalized * (0.075f + angleDif * 0.675f);
			
			currentDir = currentDir.normalized;
			
			pathPoint += currentDir;
			
			pathPointsList.Add(pathPoint);


			float xx2 = cameraPathNodes[currentIndex].transform.position.x - pathPoint.x;
			
			float yy2 = cameraPathNodes[currentIndex].transform.position.y - pathPoint.y;


			// Set when the x offset to the target changes sign or becomes or stops being zero,
			// meaning the step crossed the target's x; it stays set until the target changes.
			haveLowX = haveLowX || (xx2 < 0 && xx > 0) || (xx2 > 0 && xx < 0) || (xx2 == 0 && xx != 0) || (xx2 != 0 && xx == 0);

			haveLowY = haveLowY || (yy2 < 0 && yy > 0) || (yy2 > 0 && yy < 0) || (yy2 == 0 && yy != 0) || (yy2 != 0 && yy == 0);

			// && binds tighter than ||: a node is reached when both axes are crossed, or one is
			// crossed while the pre-step distance is at most 1.
			if ((haveLowX && haveLowY) || (haveLowX || haveLowY) && delta.sqrMagnitude <= 1f)
			{
				if (currentIndex == lastNodeId)
				{
					return pathPointsList.ToArray();
				}

				
				currentIndex += dir;

				haveLowX = haveLowY = false;
			}


			// Guard against a trace that never reaches its node.
			if (pathPointsList.Count > 100000)
			{
				Debug.LogError("createPathPoints: List length unexpected long");

				return pathPointsList.ToArray();
			}
		}
	}

	private void createPathBounds()
	{
		CameraPathNode[] cameraPathNodes = getCameraPathNodes();

		// Indexes node 0, so at least one node must exist. The box is stretched 40 units forward
		// and 70 back in z from the first node to leave room for zooming.
		Bounds bounds = new Bounds(cameraPathNodes[0].transform.position, Vector3.zero);

		bounds.Encapsulate(cameraPathNodes[0].transform.position + Vector3.forward * 40);
		
		bounds.Encapsulate(cameraPathNodes[0].transform.position - Vector3.forward * 70);

		foreach (CameraPathNode cameraPathNode in cameraPathNodes)
		{
			bounds.Encapsulate(cameraPathNode.transform.position);
		}

		cameraPathBounds = bounds;
	}
	
	/// <summary>
	/// Linear lookup with pos from 0 to 1. Example: 5 points and pos 0.3 give fId 1.2, so 0.8 ×
	/// a[1] + 0.2 × a[2]. Positions outside the range clamp to the end points.
	/// </summary>
	Vector3 getInterpolatedVector(Vector3[] array, float pos)
	{
		float fId = pos * (array.Length - 1);
		
		int intId = Mathf.FloorToInt(fId);
		
		
		if (intId < 0)
		{
			return array[0];
		}
		
		if (intId >= array.Length - 1)
		{
			return array[array.Length - 1];
		}
		

		return array[intId] * (1F - (fId - intId)) + array[intId + 1] * (fId - intId);
	}
}
