// Stand-in for NGUI: a widget that holds a texture, material, shader and UV rectangle.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Shader mShader;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture { get { return mTexture != null ? mTexture : (mMat != null ? mMat.mainTexture : null); } set { mTexture = value; MarkAsChanged(); } }
	public Material material { get { return mMat; } set { mMat = value; MarkAsChanged(); } }
	public Shader shader { get { return mShader; } set { mShader = value; MarkAsChanged(); } }
	public Rect uvRect { get { return mRect; } set { mRect = value; MarkAsChanged(); } }

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex == null) return;
		width = Mathf.RoundToInt(tex.width * mRect.width);
		height = Mathf.RoundToInt(tex.height * mRect.height);
	}
}
