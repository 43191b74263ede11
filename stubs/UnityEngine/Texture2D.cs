// Stand-in for UnityEngine: a texture whose pixels are kept in memory (nothing is uploaded or drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public TextureFormat format;
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		// Allocated on first use: a new texture's pixels are clear.
		Color[] Pixels
		{
			get
			{
				if (pixels == null) pixels = new Color[width * height];
				return pixels;
			}
		}

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return Pixels[y * width + x];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && x < width && y >= 0 && y < height) Pixels[y * width + x] = color;
		}
		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		public void SetPixels(Color[] colors)
		{
			if (colors.Length < width * height) throw new ArgumentException("Array size must be at least width*height");
			Array.Copy(colors, Pixels, width * height);
		}
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }

		public bool Resize(int newWidth, int newHeight)
		{
			width = newWidth;
			height = newHeight;
			pixels = null;
			return true;
		}

		// Nothing is rendered here, so the area read from the active render texture (or screen) comes back clear.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					SetPixel(destX + x, destY + y, Color.clear);
		}

		// Not a real PNG: the raw RGBA bytes, row by row from the bottom.
		public byte[] EncodeToPNG()
		{
			Color[] p = Pixels;
			byte[] bytes = new byte[p.Length * 4];
			for (int i = 0; i < p.Length; i++)
			{
				Color32 c = p[i];
				bytes[i * 4] = c.r; bytes[i * 4 + 1] = c.g; bytes[i * 4 + 2] = c.b; bytes[i * 4 + 3] = c.a;
			}
			return bytes;
		}

		// Takes the size from a PNG header; the image itself is not decoded (its pixels come out clear).
		public bool LoadImage(byte[] data)
		{
			byte[] d = data;
			if (d == null || d.Length < 24 || d[0] != 0x89 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G') return false;
			int w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
			int h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
			if (w <= 0 || h <= 0) return false;
			Resize(w, h);
			return true;
		}

		// Lays the textures out in rows (with padding) on the smallest power-of-two square that holds them, up to
		// maximumAtlasSize, copies their pixels in, and answers each one's place in UV space. What does not fit the
		// largest atlas is clipped (Unity would shrink the textures instead).
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize = 2048)
		{
			int size = 1;
			List<int[]> places = Layout(textures, padding, size, true);
			while (places == null)
			{
				size *= 2;
				places = Layout(textures, padding, Math.Min(size, maximumAtlasSize), size < maximumAtlasSize);
			}
			size = Math.Min(size, maximumAtlasSize);
			Resize(size, size);
			Rect[] rects = new Rect[textures.Length];
			for (int i = 0; i < textures.Length; i++)
			{
				Texture2D t = textures[i];
				int px = places[i][0], py = places[i][1];
				for (int y = 0; y < t.height; y++)
					for (int x = 0; x < t.width; x++)
						SetPixel(px + x, py + y, t.GetPixel(x, y));
				rects[i] = new Rect((float)px / size, (float)py / size, (float)t.width / size, (float)t.height / size);
			}
			return rects;
		}

		// Row by row placement in a square of side size; null when strict and it does not fit.
		static List<int[]> Layout(Texture2D[] textures, int padding, int size, bool strict)
		{
			List<int[]> places = new List<int[]>();
			int x = 0, y = 0, rowHeight = 0;
			foreach (Texture2D t in textures)
			{
				if (x > 0 && x + t.width > size)
				{
					x = 0;
					y += rowHeight + padding;
					rowHeight = 0;
				}
				if (strict && (x + t.width > size || y + t.height > size)) return null;
				places.Add(new int[] { x, y });
				x += t.width + padding;
				rowHeight = Math.Max(rowHeight, t.height);
			}
			return places;
		}
	}
}
