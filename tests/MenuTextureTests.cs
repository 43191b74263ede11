/*
 * Checks the texture loaders against assets served from Engine.Resources. TextureLoader reads a
 * PNG held in a bytes file, uses the HD file on a 2048 by 1536 screen, and sizes and places its
 * UITexture. DynamicTextureLoader shares textures through TextureLoaderManager's cache, and a
 * texture is released when its loader is destroyed.
 */
using UnityEngine;
using Xunit;
using static MenuParts;

public class MenuTextureTests : GameTest
{
	// A Resources bytes file holding a PNG of the given size, as the game ships its large textures.
	static TextAsset Png(int width, int height)
	{
		// Only 32 bytes are built. Width and height are written big-endian into the low two bytes
		// of the fields at offsets 16 and 20, so values above 65535 are cut. For a width of 200,
		// d[18] is 0 and d[19] is 200.
		byte[] d = new byte[32];
		new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }.CopyTo(d, 0);
		d[18] = (byte)(width >> 8); d[19] = (byte)width;
		d[22] = (byte)(height >> 8); d[23] = (byte)height;
		return Data(d);
	}

	static DynamicTextureLoader DynamicLoader(string sd, string hd)
	{
		// The loader sits on the same object as the UITexture it fills.
		DynamicTextureLoader loader = Add<UITexture>(null, "Image").gameObject.AddComponent<DynamicTextureLoader>();
		loader.filename_sd = sd;
		loader.filename_hd = hd;
		return loader;
	}

	[Fact]
	public void TextureLoaderFillsItsUITextureFromTheBytesFileAtTheTargetHeight()
	{
		Engine.Resources["Textures/logo_sd"] = Png(200, 100);
		UITexture widget = Add<UITexture>(null, "Logo");
		TextureLoader loader = widget.gameObject.AddComponent<TextureLoader>();
		loader.filename_sd = "Textures/logo_sd";
		loader.filename_hd = "Textures/logo_hd";
		// A 200 by 100 image scaled to height 50 keeps its 2:1 ratio, giving 100 by 50. The widget
		// then moves by half its size, to (-50, 25, 0).
		loader.targetHeight = 50;

		Engine.Step();

		Assert.Equal("Textures/logo_sd", widget.mainTexture.name);
		Assert.Equal(100, widget.width);
		Assert.Equal(50, widget.height);
		Assert.Equal(new Vector3(-50, 25, 0), widget.transform.localPosition);
	}

	[Fact]
	public void OnRetinaTheHdFileIsLoadedAndAMissingBytesFileThrows()
	{
		Engine.Resources["Textures/logo_hd"] = Png(64, 64);
		// At this resolution the loader takes the HD file, which is the only one registered.
		Screen.SetResolution(2048, 1536, true);
		UITexture widget = Add<UITexture>(null, "Logo");
		widget.transform.localPosition = new Vector3(7, 8, 0);
		TextureLoader loader = widget.gameObject.AddComponent<TextureLoader>();
		loader.filename_hd = "Textures/logo_hd";
		loader.targetHeight = 128;
		// With dontChangeXYPos set, the 64 pixel image is scaled to 128 while the position stays
		// at (7, 8, 0).
		loader.dontChangeXYPos = true;
		loader.LoadTexture();

		Assert.Equal(128, widget.width);
		Assert.Equal(new Vector3(7, 8, 0), widget.transform.localPosition);

		loader.filename_hd = "Textures/nowhere";
		// A missing bytes file throws an exception whose message names the path.
		Assert.Contains("Textures/nowhere", Assert.Throws<System.Exception>(() => loader.LoadTexture()).Message);
	}

	[Fact]
	public void DynamicLoadersShareTheCachedTextureAndReleaseItWhenDestroyed()
	{
		Texture2D art = new Texture2D(32, 32);
		Engine.Resources["Shop/hat_sd"] = art;
		DynamicTextureLoader first = DynamicLoader("Shop/hat_sd", "Shop/hat_hd");
		DynamicTextureLoader second = DynamicLoader("Shop/hat_sd", "Shop/hat_hd");
		// An empty SD name leaves this widget with no texture.
		DynamicTextureLoader none = DynamicLoader("", "Shop/hat_hd");

		first.LoadTexture();
		second.LoadTexture();
		none.LoadTexture();

		UITexture firstWidget = first.GetComponent<UITexture>();
		Assert.Same(art, firstWidget.mainTexture);
		Assert.Same(art, second.GetComponent<UITexture>().mainTexture);
		Assert.Null(none.GetComponent<UITexture>().mainTexture);
		Assert.Equal(240, firstWidget.width);
		Assert.Equal(240, firstWidget.height);

		// Destroying the loader's object clears its widget's texture once the engine steps.
		Object.Destroy(first.gameObject);
		Engine.Step();
		Assert.Null(firstWidget.mainTexture);

		// Released from the cache: a new load goes back to Resources and names the texture again.
		art.name = "renamed";
		DynamicTextureLoader third = DynamicLoader("Shop/hat_sd", "Shop/hat_hd");
		third.LoadTexture();
		Assert.Equal("Shop/hat_sd", third.GetComponent<UITexture>().mainTexture.name);
	}

	[Fact]
	public void DestroyAllTexturesDestroysEveryCachedTexture()
	{
		Texture2D a = TextureLoaderManager.Instance.LoadTexture("Shop/a");
		Texture2D b = TextureLoaderManager.Instance.LoadTexture("Shop/b");
		// A second load of the same path returns the cached texture object.
		Assert.Same(a, TextureLoaderManager.Instance.LoadTexture("Shop/a"));

		TextureLoaderManager.Instance.DestroyAllTextures();
		// Destroy completes on the next step, and UnityEngine.Object's overloaded == then reports
		// the textures as null.
		Engine.Step();

		Assert.True(a == null);
		Assert.True(b == null);
	}
}
