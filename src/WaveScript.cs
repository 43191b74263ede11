/*
 * Produces a sine wave with a random start phase between 0 and π and a random step between 0.05
 * and 0.3 radians per call.
 */
using UnityEngine;

public class WaveScript
{
	
	float state;
	float adder;

	public WaveScript ()
	{
		state = UnityEngine.Random.Range (0, Mathf.PI);
		adder = UnityEngine.Random.Range (0.05f, 0.3f);
	}

	public float updateAndGet()
	{
		state += adder;

		return Mathf.Sin (state);
	}
}
