/*
 * Samples ground on layer 14 by casting rays straight down at four points ahead of an origin, at
 * 0, 0.5, 1 and 2 times the x direction. getGroundPositionVector averages only the points that
 * were hit. Callers check isAtLeastOnePoint first, because otherwise there are no points to
 * average.
 */
using UnityEngine;

public class TCameraGroundAnalyzer
{
	private static readonly float[] DISTANCE_MULTIPLIERS = {0f, 0.5f, 1f, 2f};
	private static readonly int DISTANCE_MULTIPLIER_COUNTS = DISTANCE_MULTIPLIERS.Length;

	private bool drawDebugRay;

	private Vector3[] groundPoints;
	private bool haveAtLeastOnePoint;

	public TCameraGroundAnalyzer()
	{
		this.drawDebugRay = false;

		this.groundPoints = new Vector3[DISTANCE_MULTIPLIER_COUNTS];
	}

	public TCameraGroundAnalyzer(bool drawDebugRay)
	{
		this.drawDebugRay = drawDebugRay;

		this.groundPoints = new Vector3[DISTANCE_MULTIPLIER_COUNTS];
	}

	/// <summary>
	/// Updates ground relataed to positions.
	/// </summary>
	/// <param name="origin">Origin</param>
	/// <param name="birdXDirection">Cannot be zero</param>
	public void update(Vector3 origin, float birdXDirection)
	{
		haveAtLeastOnePoint = false;

		if (birdXDirection == 0)
			return;

		float oX = origin.x;
		float oY = origin.y;

		// Magnitudes below 1 become a unit step, for example 0.3 becomes 1 and -0.2 becomes -1;
		// larger values keep their size and widen the spacing.
		if (Mathf.Abs(birdXDirection) < 1f)
			birdXDirection = (birdXDirection > 0f ? 1f : -1f);

		for(int i=0; i<DISTANCE_MULTIPLIER_COUNTS; i++)
		{
			groundPoints[i] = getGroundPoint(oX, birdXDirection, DISTANCE_MULTIPLIERS[i], oY, drawDebugRay);
			// Vector3.zero serves as the no-hit marker for a sample.
			if (groundPoints[i] != Vector3.zero)
				haveAtLeastOnePoint = true;
		}
	}

	public bool isAtLeastOnePoint()
	{
		return haveAtLeastOnePoint;
	}

	public Vector3 getGroundPositionVector()
	{
		Vector3 sum = Vector3.zero;
		int counter = 0;
		for (int i=0; i<DISTANCE_MULTIPLIER_COUNTS; i++)
		{
			if (groundPoints[i] != Vector3.zero)
			{
				sum += groundPoints[i];
				counter++;
			}
		}
		Vector3 average = sum / counter;

		return average;
	}

	// oX - origin x
	// dx - direction x
	// multip - multiplier of the distance
	// oY - origin y
	private Vector3 getGroundPoint(float oX, float dx, float multip, float oY, bool drawDebugRay)
	{
		float distanceX = dx * multip; // relative to dx (-1 or 1)
		// Starts higher the farther out it samples, never below 5. For example, multiplier 2 with
		// dx 1 gives distanceX 2 and height max(7, 5) = 7, and the ray reaches 1.5 times that,
		// 10.5 units down.
		float distanceY = Mathf.Max(2f + Mathf.Abs(distanceX) * 2.5f, 5f);

		Vector3 startPoint = new Vector3(oX + distanceX, oY + distanceY, 0);

		// Down
		RaycastHit raycastHit;
		if (Physics.Raycast(startPoint, Vector3.down, out raycastHit, distanceY * 1.5f, 1 << 14))
		{
			if (drawDebugRay)
				Debug.DrawLine(startPoint, raycastHit.point, Color.white);

			return raycastHit.point;
		}

		return Vector3.zero;
	}
}
