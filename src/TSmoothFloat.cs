/*
 * Moves a value toward a target with momentum: each update damps the previous step, adds a share
 * of the remaining gap, and applies the step.
 */
using UnityEngine;

public class TSmoothFloat
{
	private float targetValue;
	private float currentValue;
	private float lastChange;

	public TSmoothFloat(float targetValue)
	{
		this.targetValue = targetValue;
		this.currentValue = targetValue;

		lastChange = 0;
	}

	public void setTargetValue(float targetValue)
	{
		this.targetValue = targetValue;
	}

	/// <summary>
	/// Update value.
	/// </summary>
	/// <param name="speedMultip">Speed multip, 1 is the normal.</param>
	public void updateValue(float speedMultip)
	{
		// At speed 1 the step keeps 0.95 of itself and adds 0.001 of the gap. Below 1, the kept
		// share runs from 0.99 down to 0.95 and the pull is 0.001 times speed squared, so speed 0
		// only coasts. A negative speed snaps straight to the target.
		if (speedMultip >= 1f)
		{
			float lastChangeMultip = 0.85f + (0.1f/speedMultip);
			float fixedChangeMultip = 0.001f * speedMultip;

			lastChange *= lastChangeMultip;
			lastChange += ((targetValue - currentValue) * fixedChangeMultip);
		}
		else if (speedMultip >= 0f)
		{
			float lastChangeMultip = 0.99f - (speedMultip/25f);
			float fixedChangeMultip = 0.001f * speedMultip*speedMultip;

			lastChange *= lastChangeMultip;
			lastChange += ((targetValue - currentValue) * fixedChangeMultip);
		}
		else
		{
			currentValue = targetValue;
			lastChange = 0;
		}

		currentValue += lastChange;
	}

	public float getCurrentValue()
	{
		return currentValue;
	}
}
