// Stand-in for ShatterToolkit's ShatterTool: holds how many cuts a shatter makes.
using UnityEngine;

public class ShatterTool : MonoBehaviour
{
	[SerializeField] int cuts = 2;

	public int Cuts { get { return cuts; } set { cuts = Mathf.Max(value, 1); } }
}
