/*
 * Switches an area between outside and inside lighting with a timed blend. Start records the
 * colour, rotation and intensity of two light pairs plus the ambient colour, and disables the
 * state-2 lights so they act only as references. Trigger scripts call Check or LightChange;
 * LightChange picks a direction and sets a lock. FixedUpdate then steps lerpingValue, applying the
 * blend to the state-1 lights and the scene ambient until the value passes 0 or 1. OnDestroy
 * restores the ambient colour seen at start.
 */
using UnityEngine;

public class LightTransformScript : MonoBehaviour
{

	/// <summary>
	/// Seeds lastOneOut; when true, the first LightChange blends toward inside.
	/// </summary>
	public bool birdComeFromOutsideFirstTime = true;

	public Light light1_state1;
	public Light light2_state1;

	public Light light1_state2;
	public Light light2_state2;

	public Color ambientlight_color1;
	public Color ambientlight_color2;

	[HideInInspector]
	public Color light1_Color1;
	[HideInInspector]
	public Color light1_Color2;
	[HideInInspector]
	public Quaternion light1_rot1;
	[HideInInspector]
	public Quaternion light1_rot2;
	[HideInInspector]
	public float light1_intensity1;
	[HideInInspector]
	public float light1_intensity2;

	[HideInInspector]
	public Color light2_Color1;
	[HideInInspector]
	public Color light2_Color2;
	[HideInInspector]
	public Quaternion light2_rot1;
	[HideInInspector]
	public Quaternion light2_rot2;
	[HideInInspector]
	public float light2_intensity1;
	[HideInInspector]
	public float light2_intensity2;

	[HideInInspector]
	public Color ambientlight_state1;
	[HideInInspector]
	public Color ambientlight_state2;

	Color light1_lerpedColor;
	float light1_lerpedFloat;

	Color light2_lerpedColor;
	float light2_lerpedFloat;

	Color ambientlight_lerpedColor;

	bool lightToOutside;
	bool lightToInside;
	float lerpingValue;

	/// <summary>
	/// True when the last chosen state is outside; Check compares reports against it.
	/// </summary>
	bool lastOneOut;

	/// <summary>
	/// Held while a blend runs, so LightChange requests are dropped until FixedUpdate finishes.
	/// </summary>
	bool lerpLock;

	// Use this for initialization
	void Start ()
	{
		lastOneOut = birdComeFromOutsideFirstTime;
		light1_state2.enabled = false;
		light2_state2.enabled = false;
		if (light1_state1 != null && light1_state2 != null) {
			light1_Color1 = light1_state1.color;
			light1_Color2 = light1_state2.color;

			light1_rot1 = light1_state1.transform.rotation;
			light1_rot2 = light1_state2.transform.rotation;

			light1_intensity1 = light1_state1.intensity;
			light1_intensity2 = light1_state2.intensity;
		}
		if (light2_state1 != null && light2_state2 != null) {
			light2_Color1 = light2_state1.color;
			light2_Color2 = light2_state2.color;

			light2_rot1 = light2_state1.transform.rotation;
			light2_rot2 = light2_state2.transform.rotation;

			light2_intensity1 = light2_state1.intensity;
			light2_intensity2 = light2_state2.intensity;
		}

		// Replaces the inspector value of ambientlight_color1 with the scene's current ambient,
		// which OnDestroy later restores.
		ambientlight_color1 = RenderSettings.ambientLight;
		ambientlight_state1 = ambientlight_color1;
		ambientlight_state2 = ambientlight_color2;
		RenderSettings.ambientLight = ambientlight_state1;
	}

	void OnDestroy()
	{
		RenderSettings.ambientLight = ambientlight_color1;
	}

	void TransformLightValues (float lightBlendValue)
	{
		if (light1_state1 != null && light1_state2 != null) {
			light1_lerpedColor = Color.Lerp (light1_Color1, light1_Color2, lightBlendValue);
			light1_lerpedFloat = Mathf.Lerp (light1_intensity1, light1_intensity2, lightBlendValue);

			light1_state1.color = light1_lerpedColor;
			light1_state1.intensity = light1_lerpedFloat;
			light1_state1.transform.rotation = Quaternion.Lerp (light1_rot1, light1_rot2, lightBlendValue);
		}

		if (light2_state1 != null && light2_state2 != null) {
			light2_lerpedColor = Color.Lerp (light2_Color1, light2_Color2, lightBlendValue);
			light2_lerpedFloat = Mathf.Lerp (light2_intensity1, light2_intensity2, lightBlendValue);

			light2_state1.color = light2_lerpedColor;
			light2_state1.intensity = light2_lerpedFloat;
			light2_state1.transform.rotation = Quaternion.Lerp (light2_rot1, light2_rot2, lightBlendValue);
		}

		// Lights use lerpingValue directly, since it falls from 1 to 0 when going outside. For
		// ambient, LightOutside swaps the endpoints and the value is inverted here, so the ambient
		// parameter rises from 0 in both directions.
		if (lightToOutside) {
			lightBlendValue = 1 - lightBlendValue;
		}

		ambientlight_lerpedColor = Color.Lerp (ambientlight_state1, ambientlight_state2, lightBlendValue);
		// Writing the result back as the start colour makes each step lerp from the last output,
		// so the ambient closes on state 2 faster than a straight line.
		ambientlight_state1 = ambientlight_lerpedColor;
		RenderSettings.ambientLight = ambientlight_state1;
	}

	public void Check (bool outside)
	{
		// Only a change of reported side triggers a switch; repeated reports of the same side are
		// ignored.
		if (lastOneOut != outside) {
			LightChange ();
		}
	}

	//changing light style
	public void LightChange ()
	{

		if (lerpLock) {
			return;
		}

		lerpLock = true;

		// The direction comes from lastOneOut, not from the caller, so each unlocked call flips to
		// the other state.
		if (lastOneOut) {
			LightInside ();
		} else {
			LightOutside ();
		}
	}

	void LightOutside ()
	{
		//ambientlight out
		ambientlight_state1 = ambientlight_color2;
		ambientlight_state2 = ambientlight_color1;

		lightToInside = false;
		lightToOutside = true;
		lerpingValue = 1;

		lastOneOut = true;
	}

	void LightInside ()
	{
		//ambientlight in
		ambientlight_state1 = ambientlight_color1;
		ambientlight_state2 = ambientlight_color2;

		lightToOutside = false;
		lightToInside = true;
		lerpingValue = 0;

		lastOneOut = false;
	}


	void FixedUpdate ()
	{
		if (lightToOutside) {
			// Time.deltaTime inside FixedUpdate returns the fixed step, so a full blend takes
			// about one second.
			lerpingValue -= Time.deltaTime;
			TransformLightValues (lerpingValue);
			// Ends only after passing the bound, so the last value applied is slightly below 0 (or
			// above 1), which the Lerp calls clamp.
			if (lerpingValue < 0) {
				lerpLock = false;
				lightToOutside = false;
			}
		} else if (lightToInside) {
			lerpingValue += Time.deltaTime;
			TransformLightValues (lerpingValue);
			if (lerpingValue > 1) {
				lerpLock = false;
				lightToInside = false;
			}
		}
	}
}
