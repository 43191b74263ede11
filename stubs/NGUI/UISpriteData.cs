// Stand-in for NGUI: one sprite of an atlas (name, place and size in the atlas texture).
public class UISpriteData
{
	public string name = "Sprite";
	public int x;
	public int y;
	public int width;
	public int height;
}
