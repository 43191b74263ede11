/*
 * Smooths a Vector3 as three independent TSmoothFloat axes, each starting at the initial target
 * and updated with its own speed factor, so a negative factor snaps only that axis.
 */
using UnityEngine;

public class TSmoothVector3
{
	private TSmoothFloat x;
	private TSmoothFloat y;
	private TSmoothFloat z;

	public TSmoothVector3(Vector3 target)
	{
		this.x = new TSmoothFloat(target.x);
		this.y = new TSmoothFloat(target.y);
		this.z = new TSmoothFloat(target.z);
	}

	public void setTarget(Vector3 target)
	{
		x.setTargetValue(target.x);
		y.setTargetValue(target.y);
		z.setTargetValue(target.z);
	}

	public void update(float speedMultipX, float speedMultipY, float speedMultipZ)
	{
		x.updateValue(speedMultipX);
		y.updateValue(speedMultipY);
		z.updateValue(speedMultipZ);
	}

	public Vector3 getCurrent()
	{
		return new Vector3(x.getCurrentValue(), y.getCurrentValue(), z.getCurrentValue());
	}
}
