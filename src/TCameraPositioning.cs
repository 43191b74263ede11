/*
 * Computes each call where the camera should sit: getCameraVector returns an x/y offset from the
 * bird plus an absolute z distance. In the Start and WaitingInBobopult states it frames the
 * bobopult, and in Goal it frames the bird. Otherwise it blends positions from the predicted path,
 * the facing direction, ground ahead and open space measured by two TCameraEmptySpaceAnalyzer
 * instances. The distance mixes speed and openness between TCamera's minimum and maximum.
 */
using UnityEngine;

public class TCameraPositioning
{
	#region --------------- private
	private TCamera tCamera;
	private Rigidbody playerBody;
	private PlayerBirdScript playerScript;
	private TCameraEmptySpaceAnalyzer emptySpaceFromBird;
	private TCameraEmptySpaceAnalyzer emptySpaceFromBirdLinearFuture;
	private TCameraGroundAnalyzer groundFromBird;
	/// <summary>
	/// Counts consecutive calls with usable ground and resets to 0 when ground is lost; ground
	/// weighting fades in over 30 calls.
	/// </summary>
	private int normalGroundAvailableCounter;
	/// <summary>
	/// Set to 1 while framing the bobopult, then multiplied by 0.995 per call, for example about
	/// 0.61 after 100 calls.
	/// </summary>
	private float lockedPosition;

	public TCameraPositioning(TCamera tCamera, Rigidbody playerBody, PlayerBirdScript playerScript)
	{
		this.tCamera = tCamera;
		this.playerBody = playerBody;
		this.playerScript = playerScript;
		// Start indexes 0 and 3 make the two analyzers, each casting one ray per call, refresh
		// different directions on the same call.
		this.emptySpaceFromBird = new TCameraEmptySpaceAnalyzer(0);
		this.emptySpaceFromBirdLinearFuture = new TCameraEmptySpaceAnalyzer(3);
		this.groundFromBird = new TCameraGroundAnalyzer();

		this.normalGroundAvailableCounter = 0;
		this.lockedPosition = 0f;
	}

	/// <param name="birdPosition">Position of the player</param>
	public Vector3 getCameraVector(Vector3 birdPosition)
	{
		bool ignoreAndDoNotCalc = false;
		Vector3 posVector = Vector3.zero;
		float distanceMultip = 0f;

		lockedPosition *= 0.995f;
		if (lockedPosition < 0f)
			lockedPosition = 0f;

		// At least the environment is changed, recalc surrounded empty space.
		emptySpaceFromBird.update(birdPosition);

		// Every path replaces -1: the bobopult case sets 1, and every other case uses the
		// surrounding-space value.
		float distanceMultpSurr = -1f;
		// Before bird start during bobopult wait.
		if (playerScript.birdState == BirdState.Start || playerScript.birdState == BirdState.WaitingInBobopult)
		{
			BobopultScript bobopultScript = PlayerBirdScript.Instance.getBobopultScript();
			if (bobopultScript != null)
			{
				posVector = bobopultScript.transform.position + tCamera.cameraBobopultLaunchWaitPosition;
				distanceMultip = 1f;
				distanceMultpSurr = 1f;

				lockedPosition = 1f;
				ignoreAndDoNotCalc = true;
			}
		}

		if (!ignoreAndDoNotCalc)
		{
			distanceMultpSurr = getRelativeDistanceBySpaceAround(emptySpaceFromBird);
		}

		// During the Total Goal Dance.
		if (!ignoreAndDoNotCalc && playerScript.birdState == BirdState.Goal)
		{
			// Looks 1.5 units above the bird, plus 3 to the right when facing right;
			// distanceMultip 0 leaves the distance to the openness term alone.
			posVector = birdPosition + (Vector3.up * 1.5f);
			if (playerScript.isFacingRight())
				posVector += (Vector3.right * 3);

			distanceMultip = 0f;
			ignoreAndDoNotCalc = true;
		}

		// Normal and dynamic movement.
		if (!ignoreAndDoNotCalc)
		{
			// Speed becomes a 0..1 fraction, full at 24 units/s, and look-ahead time falls from
			// 1.7 at rest to 0.2 at full speed. For example, speed 6 gives 0.25, square root 0.5,
			// and time 0.95.
			float velocityBySpeedpMultip = Mathf.Min(playerBody.velocity.magnitude/24f, 1f);
			float linearFutureout = 1.7f - (Mathf.Sqrt(velocityBySpeedpMultip) * 1.5f);

			Vector3 facingVector = playerScript.getFacingVector();
			Vector3 birdLinearFuturePosition = birdPosition + (playerBody.velocity + facingVector) * linearFutureout;
			Vector3 birdLinearFuturePositionWithCollision = getLinearFuturePositionWithCollision(birdPosition, birdLinearFuturePosition);

			// Is from ground?
			bool isGrounded = false;
			if (playerScript.birdState == BirdState.Wheels || playerScript.birdState == BirdState.WheelsNotGrounded)
			{
				CurrentGround currentGround = playerScript.getCurrentGround();
				if (currentGround.isGroundValid(false) && currentGround.getGroundObject(false).layer == 14)
				{
					Vector3 grounPoint = currentGround.getGroundPoint(false);
					// Samples ground ahead from the contact point, toward the predicted x
					// position.
					groundFromBird.update(grounPoint, birdLinearFuturePosition.x - birdPosition.x);

					if (groundFromBird.isAtLeastOnePoint())
					{
						isGrounded = true;
						normalGroundAvailableCounter++;
					}
				}
			}

			if (!isGrounded)
				normalGroundAvailableCounter = 0;

			// Update other values which we need
			emptySpaceFromBirdLinearFuture.update(birdPosition * 0.25f + birdLinearFuturePositionWithCollision * 0.75f);

			// Calculate different positions we need
			bool wideScreen = tCamera.isWideScreen();
			Vector3 positionByLinearFuture = getPositionByLinearFuture(birdPosition, birdLinearFuturePosition, birdLinearFuturePositionWithCollision, wideScreen);
			Vector3 positionByBirdFacing = getPositionByBirdFacing(birdPosition, facingVector, wideScreen);
			Vector3 positionByGround = isGrounded ? getPositionByGroundChanges(groundFromBird) : Vector3.zero;
			Vector3 positionBySurroundingSpace = getPositionBySurroudingSpace(emptySpaceFromBird);
			Vector3 positionBySurroundingFutureSpace = getPositionBySurroudingFutureSpace(emptySpaceFromBirdLinearFuture);

			Vector3 cameraVectorNotMoved;
			Vector3 cameraVectorPrependMovement;

			if (isGrounded)
			{
				// Ground weight ramps in over 30 grounded calls. After 15 calls groundLinearIn is
				// 0.5, which gives a resting mix of 0.3 facing, 0.55 space and 0.15 ground; each
				// mix sums to 1.
				float groundLinearIn = Mathf.Min(normalGroundAvailableCounter/30f, 1f);

				cameraVectorNotMoved = positionByBirdFacing * 0.3f + positionBySurroundingSpace * (0.4f + ((1f - groundLinearIn) * 0.3f)) + positionByGround * (0.3f * groundLinearIn);
				cameraVectorPrependMovement = positionByLinearFuture * 0.4f + positionBySurroundingFutureSpace * (0.1f + ((1f - groundLinearIn) * 0.5f)) + positionByGround * (0.5f * groundLinearIn);
			}
			else
			{
				cameraVectorNotMoved = positionByBirdFacing * 0.3f + positionBySurroundingSpace * 0.7f;
				cameraVectorPrependMovement = positionByLinearFuture * 0.4f + positionBySurroundingFutureSpace * 0.6f;
			}

			// Prepend proportionally to speed
			posVector = cameraVectorNotMoved * (1f - velocityBySpeedpMultip) + cameraVectorPrependMovement * velocityBySpeedpMultip;
			distanceMultip = getRelativeDistanceBySpeed();
		}

		// Calculate cameraDistance and return
		float zDistanceMin = tCamera.getZdistanceMinumum();
		float zDistanceMax = tCamera.getZdistanceMaximum();

		// Weights speed at 65% and openness at 35%, mapped linearly between TCamera's minimum and
		// maximum z distance.
		float bySpeedMultip = distanceMultip * 0.65f + distanceMultpSurr * 0.35f;
		float cameraDistance = zDistanceMin + (zDistanceMax - zDistanceMin) * bySpeedMultip;
		
		Vector3 vectorToReturn = new Vector3(posVector.x - birdPosition.x, posVector.y - birdPosition.y, cameraDistance);
		return vectorToReturn;
	}

	public float getLockedPosition()
	{
		return lockedPosition;
	}

	// By player's speed
	private float getRelativeDistanceBySpeed()
	{
		float speedMagn = playerBody.velocity.magnitude;
		// Squared so distance grows slowly at low speed, for example speed 10 gives 0.5, squared
		// 0.25; the result saturates from 20 units/s.
		float bySpeedMultip = speedMagn / 20f;

		return getRelativeDistance(Mathf.Pow(bySpeedMultip, 2f));
	}

	private float getRelativeDistanceBySpaceAround(TCameraEmptySpaceAnalyzer emptySpaceFromBird)
	{
		// Openness is scaled by 1.25 minus 0.15, so openness of 0.12 or less gives 0, and 0.92 or
		// more gives 1.
		float bySurroundingMultip = (emptySpaceFromBird.getRelativeEmptySpaceAround() * 1.25f) - 0.15f;

		return getRelativeDistance(bySurroundingMultip);
	}

	/// <summary>
	/// Clamps to 0..1, then averages the input with a curve made of two square-root halves that is
	/// steep near 0.5 and flat near 0 and 1. For example, 0.25 gives a curve value of about 0.146
	/// and a result of about 0.198; 0, 0.5 and 1 map to themselves.
	/// </summary>
	private float getRelativeDistance(float multip)
	{
		if (multip < 0f)
			multip = 0f;
		else if (multip > 1f)
			multip = 1f;

		float resultMultip;
		if (multip < 0.5f)
			resultMultip = (1f - Mathf.Sqrt(1f - (multip*2f)))/2f;
		else
			resultMultip = Mathf.Sqrt((multip-0.5f)*2f)/2f + 0.5f;

		float randomMedianMultip = multip*0.5f + resultMultip*0.5f;
		return randomMedianMultip;
	}

	/// <param name="wideScreen">future offsets are stretched 2.25 times</param>
	private Vector3 getPositionByLinearFuture(Vector3 birdPosition, Vector3 birdLinearFuturePosition, Vector3 birdLinearFuturePositionWithCollision, bool wideScreen)
	{
		// Both branches weight the raw prediction at 25% and the collision-limited one at 75%.
		if (!wideScreen)
			return birdLinearFuturePosition*0.25f + birdLinearFuturePositionWithCollision*0.75f;

		return (birdPosition + (birdLinearFuturePosition-birdPosition)*2.25f)*0.25f + (birdPosition + (birdLinearFuturePositionWithCollision-birdPosition)*2.25f)*0.75f;
	}

	/// <param name='wideScreen'>x3.25 if widescreen</param>
	private Vector3 getPositionByBirdFacing(Vector3 birdPosition, Vector3 birdFacingVector, bool wideScreen)
	{
		// Six units along the facing vector, or 19.5 on wide screens.
		return birdPosition + (birdFacingVector * 6f * (wideScreen ? 3.25f : 1f));
	}

	private Vector3 getPositionByGroundChanges(TCameraGroundAnalyzer groundFromBird)
	{
		// Three units above the average ground point; only reached when isGrounded guarantees at
		// least one point.
		return groundFromBird.getGroundPositionVector() + (Vector3.up * 3f);
	}

	private Vector3 getPositionBySurroudingSpace(TCameraEmptySpaceAnalyzer emptySpaceFromBird)
	{
		// The mean direction vector times 15, the analyzer's ray length, shifts the probe origin
		// toward open space.
		return emptySpaceFromBird.getOrigin() + (emptySpaceFromBird.getEmptySpaceDirectionVector() * 15);
	}

	private Vector3 getPositionBySurroudingFutureSpace(TCameraEmptySpaceAnalyzer emptySpaceFromBirdLinearFuture)
	{
		// 14 not 15, because sinc delay.
		return emptySpaceFromBirdLinearFuture.getOrigin() + (emptySpaceFromBirdLinearFuture.getEmptySpaceDirectionVector() * 14);
	}

	private Vector3 getLinearFuturePositionWithCollision(Vector3 birdPosition, Vector3 birdLinearFuturePosition)
	{
		float distance = Vector3.Distance(birdPosition, birdLinearFuturePosition);
		if (distance == 0f)
			return birdLinearFuturePosition;

		Vector3 direction = (birdLinearFuturePosition - birdPosition).normalized;
		float returnValue = -1f;
		Vector3 returnPoint = Vector3.zero;

		// Fans rays from -heightMultip to +heightMultip around the path in 0.2 steps and returns
		// the first ray that is free at full length.
		float heightMultip = playerScript.birdState == BirdState.Air ? 0.4f : 0.8f;
		
		// Because with height also add width.
		for (float heightMulitpIndex=-heightMultip; heightMulitpIndex<=heightMultip; heightMulitpIndex+=0.2f)
		{
			Vector3 upDownDirection = (direction + (Vector3.up * heightMulitpIndex)).normalized;
			float distanceToStaticThing = getLinearFuturePositionCollisionDistance(birdPosition, upDownDirection, distance);
			// Nothing hit in this direction, the whole distance is free.
			if (distanceToStaticThing < 0f)
				return birdPosition + upDownDirection * distance;

			// Otherwise keeps the hit that lets the camera look farthest along the path.
			if (distanceToStaticThing > returnValue)
			{
				returnValue = distanceToStaticThing;
				returnPoint = birdPosition + upDownDirection * distanceToStaticThing;
			}
		}

		// Farthest hit point; it is the bird position when every hit is within 0.5 units of the
		// bird.
		return returnPoint;
	}

	private float getLinearFuturePositionCollisionDistance(Vector3 birdPosition, Vector3 direction, float maxDistance)
	{
		RaycastHit raycastHit;
		// Ignores layers 11 and 12, the same mask as the empty-space rays.
		if (Physics.Raycast(birdPosition, direction, out raycastHit, maxDistance, ~((1 << 11) | (1 << 12))))
		{
			// A hit closer than 0.5 gives 0, so the caller keeps the point at the bird.
			return Mathf.Max(raycastHit.distance - 0.5f, 0f); // So, not directly attach the center (then harder when bird returning).
		}

		return -1f;
	}

	private void debugDrawX(Vector3 point)
	{
		debugDrawX(point, Color.white);
	}

	private void debugDrawX(Vector3 point, Color color)
	{
		Debug.DrawLine(point + Vector3.left + Vector3.up, point + Vector3.right + Vector3.down, color);
		Debug.DrawLine(point + Vector3.right + Vector3.up, point + Vector3.left + Vector3.down, color);
	}
	#endregion // private ---------------
}
