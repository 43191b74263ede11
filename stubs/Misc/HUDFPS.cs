// Stand-in for HUDFPS: counts the frames of the loop and works out the frame rate every `frequency` seconds; draws nothing.
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public Rect startRect = new Rect(10f, 10f, 75f, 50f);
	public bool updateColor = true;
	public bool allowDrag = true;
	public float frequency = 0.5f;
	public int nbDecimal = 1;

	float elapsed = 0f;
	int frames = 0;
	Color color = Color.white;
	string sFPS = "";

	protected void Update()
	{
		elapsed += Time.unscaledDeltaTime;
		++frames;
		if (elapsed < frequency) return;
		float fps = frames / elapsed;
		sFPS = fps.ToString("f" + Mathf.Clamp(nbDecimal, 0, 10));
		color = !updateColor ? Color.white : fps >= 30f ? Color.green : fps > 10f ? Color.yellow : Color.red;
		elapsed = 0f;
		frames = 0;
	}
}
