using UnityEngine;
using System.Collections;

public class windControllerScript : MonoBehaviour
{
	//true if wind gets calm now and then
	public float minGustLength = 1;
	public float maxGustLength = 3;
	public float minCalmLength = 2;
	public float maxCalmLength = 6;

	public bool windActive;
	public float minWindSpeed;
	public float maxWindSpeed;
	public float windChangeTime;
	public bool gusting;

	[HideInInspector]
	public float windSpeedTrend;
	[HideInInspector]
	public float currentWindSpeed;

	bool calmNow;

	IEnumerator gustCoroutine;
	IEnumerator windCoroutine;

	float windChangeRange;

	// Use this for initialization
	void Start ()
	{
		if (!windActive)
			return;

		// Example: max 20 and min 0 become 15 and 0.5. minGustLength and minCalmLength are not
		// clamped.
		maxWindSpeed = Mathf.Clamp (maxWindSpeed, 1, 15);
		minWindSpeed = Mathf.Clamp (minWindSpeed, 0.5f, maxWindSpeed - 0.5f);
		windChangeTime = Mathf.Clamp (windChangeTime, 1, 10);

		// Start at the midpoint, for example 8 for min 1 and max 15.
		currentWindSpeed = maxWindSpeed - ((maxWindSpeed - minWindSpeed) / 2.0f);
		windSpeedTrend = 0f;

		if (maxGustLength < 1) {
			maxGustLength = 1;
		}
		if (maxGustLength > 15) {
			maxGustLength = 15;
		}

		if (maxCalmLength < 0.5f) {
			maxCalmLength = 0.5f;
		}
		if (maxCalmLength > 15) {
			maxCalmLength = 15;
		}

		calmNow = false;
		if (gusting) {
			gustCoroutine = gustState ();
			StartCoroutine (gustCoroutine);
		}

		windCoroutine = windGod ();
		StartCoroutine (windCoroutine);
	}

	IEnumerator windGod ()
	{
		while (windActive) {

			//private windtrend gets most power from random +/- in max min range
			if (!calmNow) {
				windChangeRange = (maxWindSpeed - minWindSpeed) / 2.0f;

				// The trend moves randomly by up to half the range divided by windChangeTime each
				// second, then is held within min to max.
				windSpeedTrend += Random.Range (windChangeRange * -1, windChangeRange) / windChangeTime;
				if (windSpeedTrend > maxWindSpeed) {
					windSpeedTrend = maxWindSpeed;
				} else if (windSpeedTrend < minWindSpeed) {
					windSpeedTrend = minWindSpeed;
				}
			} else {
				// During calm the trend target is zero, below minWindSpeed.
				windSpeedTrend = 0;
			}

			//and actual values path then to windtrend
			currentWindSpeed = Mathf.MoveTowards (currentWindSpeed, windSpeedTrend, (Mathf.Abs (currentWindSpeed - windSpeedTrend)) / windChangeTime);

			//and all wind instance groups get current values
			duneDustPuffScript.windSpeed = flyingLeavesScript.windSpeed= currentWindSpeed;
			duneDustPuffScript.windTrend = flyingLeavesScript.windTrend = windSpeedTrend;
			duneDustPuffScript.calmNow = flyingLeavesScript.calmNow = calmNow;

			// Values are pushed to the wind effects once per second only.
			yield return new WaitForSeconds (1);
		}
	}

	//calm and gust cycle
	IEnumerator gustState ()
	{
		while (gusting) {

			//gust is blowing without calm wind
			calmNow = false;

			yield return new WaitForSeconds (Random.Range (minGustLength, maxGustLength));
			
			//wind gets calmer
			calmNow = true;

			yield return new WaitForSeconds (Random.Range (minCalmLength, maxCalmLength));
			
		}
	}

}
