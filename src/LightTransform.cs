/*
 * Blends a first pair of lights toward the colours and rotations of a second pair, driven by the
 * inspector slider lightBlend. Start captures both end states from the four lights and disables
 * the state-2 lights, which serve only as references. Each Update writes the blended colour and
 * rotation back onto the state-1 lights. A pair whose two lights are not both assigned is left
 * untouched.
 */
using UnityEngine;

public class LightTransform : MonoBehaviour
{

	/// <summary>
	/// Zero shows state 1 and one shows state 2; 0.5 gives colours halfway between the two.
	/// </summary>
	[Range(0, 1)]
	public float lightBlend = 0;
	//0=1to2 1=2to1

	public Light light1_state1;
	public Light light2_state1;

	public Light light1_state2;
	public Light light2_state2;

	public Color light1_Color1;
	public Color light1_Color2;

	/// <summary>
	/// Public, but overwritten in Start whenever both lights of the pair are set.
	/// </summary>
	public Quaternion light1_rot1;
	public Quaternion light1_rot2;

	public Color light2_Color1;
	public Color light2_Color2;
	
	public Quaternion light2_rot1;
	public Quaternion light2_rot2;

	Color light1_lerpedColor;
	Color light2_lerpedColor;



	// Use this for initialization
	void Start ()
	{

		light1_state2.enabled = false;
		light2_state2.enabled = false;
		if (light1_state1 != null && light1_state2 != null) {
			light1_Color1 = light1_state1.color;
			light1_Color2 = light1_state2.color;

			light1_rot1 = light1_state1.transform.rotation;
			light1_rot2 = light1_state2.transform.rotation;
		}
		if (light2_state1 != null && light2_state2 != null) {
			light2_Color1 = light2_state1.color;
			light2_Color2 = light2_state2.color;

			light2_rot1 = light2_state1.transform.rotation;
			light2_rot2 = light2_state2.transform.rotation;
		}
	}



	/// <summary>
	/// Only the state-1 lights are changed; each call recomputes the blend from the stored
	/// endpoints, so repeated calls do not drift.
	/// </summary>
	void TransformLightValues (float lightBlendValue)
	{
		if (light1_state1 != null && light1_state2 != null) {
			light1_lerpedColor = Color.Lerp (light1_Color1, light1_Color2, lightBlendValue);
			light1_state1.color = light1_lerpedColor;
			light1_state1.transform.rotation = Quaternion.Lerp (light1_rot1, light1_rot2, lightBlendValue);
		}

		if (light2_state1 != null && light2_state2 != null) {
			light2_lerpedColor = Color.Lerp (light2_Color1, light2_Color2, lightBlend);
			light2_state1.color = light2_lerpedColor;
			light2_state1.transform.rotation = Quaternion.Lerp (light2_rot1, light2_rot2, lightBlendValue);
		}
	}


	// Update is called once per frame
	void Update ()
	{
		TransformLightValues (lightBlend);
	}
}
