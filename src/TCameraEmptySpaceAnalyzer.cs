/*
 * Measures free space around a point by casting 16 rays spread evenly in the XY plane, each up to
 * 15 units long. Each hit distance is stored divided by 15, so 1 means open. The first update
 * casts all 16 rays; later updates recast only one direction, stepping through
 * DIRECTIONS_UPDATE_INDEXES, so each direction is refreshed every 16 calls while the origin moves
 * every call. The stored values then give an overall openness and a direction toward open space.
 */
using UnityEngine;

public class TCameraEmptySpaceAnalyzer
{
	private const bool RUN_EACH_RAYCAST_ON_EVERY_FRAME = false; // If false, will run each raycast alternatively, seems to look ok to optimize a little.

	private const int DIRECTIONS_COUNT = 16;
	private const float MAX_DISTANCE = 15f;

	/// <summary>
	/// Visits directions in a spread-out order (0, 8, 4, 12, ...), so consecutive refreshes land on
	/// distant angles rather than neighbouring ones.
	/// </summary>
	private static readonly int[] DIRECTIONS_UPDATE_INDEXES = { 0, 8, 4, 12, 2, 10, 6, 14, 1, 9, 5, 13, 3, 11, 7, 15 };
	private bool drawDebugRay;
	private Vector3[] directions;

	private int currentUpdateIndex;

	//

	private Vector3 origin;
	private float[] relativeDistances;

	public TCameraEmptySpaceAnalyzer(int raycastStartIndex) : this(raycastStartIndex, false)
	{
	}

	/// <param name="raycastStartIndex">at which direction index start. 0..15 range, 4/12 and 2/10 recommended</param>
	public TCameraEmptySpaceAnalyzer(int raycastStartIndex, bool drawDebugRay)
	{
		this.drawDebugRay = drawDebugRay;

		createDirections();
		// This is an index into DIRECTIONS_UPDATE_INDEXES, not a direction, so analyzers with
		// different start indexes refresh different directions on the same call.
		currentUpdateIndex = raycastStartIndex;
	}

	public void update(Vector3 origin)
	{
		this.origin = origin;

		bool firstUpdate = false;
		if (relativeDistances == null)
		{
			relativeDistances = new float[DIRECTIONS_COUNT];
			firstUpdate = true;
		}

		if (firstUpdate)
		{
			for (int i=0; i<DIRECTIONS_COUNT; i++)
				relativeDistances[i] = getDistanceToObstacle(origin, directions[i], drawDebugRay) / MAX_DISTANCE;
		}
		else
		{
			int directionIndex = DIRECTIONS_UPDATE_INDEXES[currentUpdateIndex];
			currentUpdateIndex = (currentUpdateIndex + 1) % DIRECTIONS_COUNT;

			relativeDistances[directionIndex] = getDistanceToObstacle(origin, directions[directionIndex], drawDebugRay) / MAX_DISTANCE;
		}
	}

	//

	public Vector3 getOrigin()
	{
		return origin;
	}

	public float getRelativeEmptySpaceAround()
	{
		float sum = 0f;
		for (int i=0; i<DIRECTIONS_COUNT; i++)
			sum += relativeDistances[i];

		return sum/DIRECTIONS_COUNT;
	}

	public Vector3 getEmptySpaceDirectionVector()
	{
		Vector3 dirVector = Vector3.zero;
		int counter = 0;
		for (int i=0; i<DIRECTIONS_COUNT; i++)
		{
			dirVector += directions[i] * relativeDistances[i];
			counter++;
		}

		// counter is always 16 here, so this is the plain mean; with every ray free, the evenly
		// spaced unit vectors sum to about zero.
		return dirVector/counter;
	}

	//

	private void createDirections()
	{
		directions = new Vector3[DIRECTIONS_COUNT];

		// DIRECTIONS_COUNT equally round directions.
		float stepFromOther = Mathf.PI * 2f / DIRECTIONS_COUNT;
		for (int i=0; i<DIRECTIONS_COUNT; i++)
		{
			float angle = stepFromOther * 0.5f + stepFromOther * i;
			directions[i] = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f);
		}
	}

	private float getDistanceToObstacle(Vector3 origin, Vector3 direction, bool drawDebugRay)
	{
		RaycastHit raycastHit;
		if (Physics.Raycast(origin, direction, out raycastHit, MAX_DISTANCE, ~((1 << 11) | (1 << 12))))
		{
			if (drawDebugRay)
				Debug.DrawLine(origin, origin + direction * raycastHit.distance, Color.red);

			return raycastHit.distance;
		}

		if (drawDebugRay)
			Debug.DrawLine(origin, origin + direction * MAX_DISTANCE, Color.black);

		return MAX_DISTANCE;
	}
}
