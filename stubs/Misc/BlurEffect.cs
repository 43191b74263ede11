// Stand-in for the BlurEffect image effect: holds its settings; nothing is rendered.
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
	public int iterations = 3;
	public float blurSpread = 0.6f;
}
