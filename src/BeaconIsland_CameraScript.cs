/*
 * Moves the camera holder between a start node, a generator node, a balloon node and, after a
 * replay scene loads, a cycle of camera nodes found under an object named IntroLevelHolder. Each
 * move request stores a from and to pose, a speed and a zeroed moveState, then sets the state.
 * Update advances moveState by speed times frame time, eases it through introLevelMoveEase and
 * blends position and rotation. When a move finishes, an intro-node move turns into an idle wait
 * before the next node, and a main-node move turns into Waiting. During the first main-node move
 * after a replay load, the main script is told once when the holder crosses x -100.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeaconIsland_CameraScript : MonoBehaviour
{
	public BeaconIsland_MainScript mainScript;
	
	public Transform cameraHolder;
	public Camera mainCamera;
	
	public GameObject cameraZPositionAnimationHolder;
	public GameObject cameraRotationAnimationHolder;
	
	public Transform startNode;
	public Transform generatorNode;
	public Transform balloonNode;
	public AnimationCurve introLevelMoveEase;
	public float moveBetweenIntroLevelNodesSpeed;
	public float waitBetweenIntroLevelNodesTime;
	public float moveToGeneratorSpeed;
	public float moveToBalloonSpeed;
	public float moveBackToIntroSpeed;
	
	public Transform lookTarget;
	
	
	private GameObject introLevelHolder;
	private List<Transform> introLevelCameraNodes;
	
	public State state;
	
	private Vector3 moveFromPosition;
	private Vector3 moveToPosition;
	private Quaternion moveFromRotation;
	private Quaternion moveToRotation;
		
	private float moveState;
	private float moveSpeed;
	
	private int introLevelNodeIndex;
	private float introLevelNodeIdleCounter;
	
	/// <summary>
	/// True means there is no pending notification. Only notifyReplaySceneLoaded clears it, so
	/// switchingToIsland fires at most once per replay load.
	/// </summary>
	private bool notifiedSwitchingToIsland;
	
	/// <summary>
	/// Set by an instant move to the generator. It stops the intro node cycle from starting until
	/// moveBackToIntro clears it.
	/// </summary>
	private bool skippedIntro;
	
	public enum State
	{
		Waiting,
		IdleInIntroLevelNode,
		MovingBetweenIntroLevelNodes,
		MovingBetweenMainNodes
	}
	
	
	void Start ()
	{
		cameraHolder.transform.position = startNode.transform.position;
		cameraHolder.transform.rotation = startNode.transform.rotation;
		skippedIntro = false;
		
		state = State.Waiting;
		notifiedSwitchingToIsland = true;	// Let's not call this for the first time.
	}
	
	void Update ()
	{
		if (state == State.IdleInIntroLevelNode)
		{
			introLevelNodeIdleCounter += UnityEngine.Time.deltaTime;
			if (introLevelNodeIdleCounter >= this.waitBetweenIntroLevelNodesTime)
			{
				introLevelNodeIndex ++;
				// Wraps around so the nodes loop. With 3 nodes, the index runs 0, 1, 2, 0.
				if (introLevelNodeIndex >= introLevelCameraNodes.Count)
				{
					introLevelNodeIndex = 0;
				}
				this.moveToIntroLevelNode();
			}
		}
		else if (state == State.MovingBetweenIntroLevelNodes || state == State.MovingBetweenMainNodes)
		{
			// Progress per second equals moveSpeed, so a move lasts 1/moveSpeed seconds. For
			// example, a speed of 0.5 gives a two-second move.
			moveState += moveSpeed * Time.deltaTime;
			
			if (moveState >= 1f)
			{
				// Snaps exactly onto the target, since moveState may overshoot 1 on the last
				// frame.
				cameraHolder.transform.position = moveToPosition;
				cameraHolder.transform.rotation = moveToRotation;
				
				if (state == State.MovingBetweenIntroLevelNodes)
				{
					introLevelNodeIdleCounter = 0f;
					state = State.IdleInIntroLevelNode;
				}
				else
				{
					state = State.Waiting;
				}
			}
			else
			{
				float easedMoveState = this.easeInAndOut(moveState);
			
				cameraHolder.transform.position = Vector3.Lerp (moveFromPosition, moveToPosition, easedMoveState);
				cameraHolder.transform.rotation = Quaternion.Lerp (moveFromRotation, moveToRotation, easedMoveState);
			
			
				if (state == State.MovingBetweenMainNodes && !notifiedSwitchingToIsland)
				{
					// The first frame a main-node move puts the holder beyond x -100 triggers the
					// callback, which passes the intro level holder.
					if (cameraHolder.transform.position.x > -100f)
					{
						notifiedSwitchingToIsland = true;
						mainScript.switchingToIsland (introLevelHolder);
					}
				}
			} 
		}
	}
	
	
	/// <summary>
	/// Must be called once the replay scene is present. It looks up the nodes, then starts cycling
	/// from node 0 unless the intro was skipped.
	/// </summary>
	public void notifyReplaySceneLoaded ()
	{
		notifiedSwitchingToIsland = false;
		this.getPossibleIntroLevelNodes();
		this.startLevelIntroductionCameraMovements();
	}
	
	private void startLevelIntroductionCameraMovements ()
	{
		// If no nodes were found or the intro was skipped, the camera stays in its current state.
		if (null != introLevelCameraNodes && !skippedIntro)
		{
			introLevelNodeIndex = 0;
			this.moveToIntroLevelNode();
		}
	}
	
	
	public void moveToGenerator (bool instant)
	{		
		// Stops the camera animations and zeroes the two holders' local offsets, so the view at
		// the generator depends only on the holder pose.
		mainCamera.animation.Stop();
		cameraZPositionAnimationHolder.animation.Stop();
		cameraZPositionAnimationHolder.transform.localPosition = Vector3.zero;
		cameraZPositionAnimationHolder.transform.localEulerAngles = Vector3.zero;
		cameraRotationAnimationHolder.animation.Stop();
		cameraRotationAnimationHolder.transform.localPosition = Vector3.zero;
		cameraRotationAnimationHolder.transform.localEulerAngles = Vector3.zero;
		
		if (!instant)
		{
			moveFromPosition = cameraHolder.transform.position;
			moveFromRotation = cameraHolder.transform.rotation;
			moveToPosition = generatorNode.position;
			moveToRotation = generatorNode.rotation;
			
			moveState = 0f;
			moveSpeed = moveToGeneratorSpeed;
		
			state = State.MovingBetweenMainNodes;
		}
		else
		{
			// An instant jump marks the intro as skipped, so a later replay load will not start
			// the node cycle.
			skippedIntro = true;
			
			cameraHolder.transform.position = generatorNode.position;
			cameraHolder.transform.rotation = generatorNode.rotation;
			state = State.Waiting;
		}
	}
	
	public void moveToBalloon ()
	{		
		moveFromPosition = cameraHolder.transform.position;
		moveFromRotation = cameraHolder.transform.rotation;
		moveToPosition = balloonNode.position;
		moveToRotation = balloonNode.rotation;
		
		moveState = 0f;
		moveSpeed = moveToBalloonSpeed;
		
		state = State.MovingBetweenMainNodes;
	}
	
	public void moveBackToIntro ()
	{
		moveFromPosition = cameraHolder.transform.position;
		moveFromRotation = cameraHolder.transform.rotation;
		moveToPosition = startNode.position;
		moveToRotation = startNode.rotation;
		
		moveState = 0f;
		moveSpeed = moveBackToIntroSpeed;
		skippedIntro = false;
		
		state = State.MovingBetweenMainNodes;
		
		// When intro nodes are known, this call replaces the start-node move just set up with a
		// move to the first intro node at intro speed. Otherwise the start-node move stands.
		this.startLevelIntroductionCameraMovements();
	}
	
	public void fastForward ()
	{
		// Affects only the current move, because every move request resets moveSpeed. Repeated
		// calls compound, so two calls give 25 times the speed.
		moveSpeed *= 5f;
	}
	
	public bool isInWaitingState ()
	{
		// Idling at an intro node also counts as waiting.
		return (state == State.Waiting || state == State.IdleInIntroLevelNode);
	}
	
	/// <summary>
	/// Returns raw, un-eased progress. After a move ends, it keeps its last value, which is at
	/// least 1.
	/// </summary>
	public float getMoveState ()
	{
		return moveState;
	}
	
	
	/// <summary>
	/// Finds the holder and its "CameraNodes" child by name and collects the direct children in
	/// hierarchy order. If the lookup fails, a list from an earlier successful lookup is left in
	/// place.
	/// </summary>
	private bool getPossibleIntroLevelNodes ()
	{
		introLevelHolder = GameObject.Find("IntroLevelHolder");
		if (introLevelHolder != null)
		{
			Transform nodeHolder = introLevelHolder.transform.FindChild ("CameraNodes");
			if (nodeHolder != null)
			{
				introLevelCameraNodes = new List<Transform>();
				foreach (Transform node in nodeHolder)
				{
					introLevelCameraNodes.Add (node);
				}
				return true;
			}
		}
		return false;
	}
	
	private void moveToIntroLevelNode ()
	{
		moveFromPosition = cameraHolder.transform.position;
		moveFromRotation = cameraHolder.transform.rotation;
		moveToPosition = introLevelCameraNodes[introLevelNodeIndex].position;
		moveToRotation = introLevelCameraNodes[introLevelNodeIndex].rotation;
		
		moveState = 0f;
		moveSpeed = moveBetweenIntroLevelNodesSpeed;
		
		state = State.MovingBetweenIntroLevelNodes;
	}
	
	
	/// <summary>
	/// The curve shape comes from the inspector, and it is used both for intro-node moves and for
	/// main-node moves.
	/// </summary>
	private float easeInAndOut (float value)
	{
		return introLevelMoveEase.Evaluate(value);
	}

}
