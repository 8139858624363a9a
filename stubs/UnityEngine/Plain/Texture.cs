// Stand-in for the Unity engine: Texture, Texture2D, RenderTexture, Sprite, Font (plain state; pixels kept in memory).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds texture, render target, sprite and font state in memory only, and nothing reaches a
	/// GPU. Texture2D keeps its pixels in a Color array indexed y * width + x. RenderTexture hands
	/// out and takes back temporaries through one shared, locked pool.
	/// </summary>
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RGBAHalf = 17, RGBAFloat = 20, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16 }
	public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

	public struct RenderBuffer { }

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		Color[] m_Pixels;

		// A blank texture (an asset whose image is not here).
		Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			// mipmapCount is 1 with mipmaps and 0 without in this stub; Unity gives the full mip
			// chain length with mipmaps and 1 without.
			m_Width = width; m_Height = height; this.format = format; mipmapCount = mipmap ? 1 : 0;
			m_Pixels = new Color[Math.Max(0, width * height)];
		}
		/// <summary>
		/// linear is ignored in this stub; Unity uses it to choose linear rather than sRGB
		/// sampling.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }

		internal override Object CloneObject()
		{
			Texture2D t = (Texture2D)base.CloneObject();
			t.m_Pixels = (Color[])m_Pixels.Clone();
			return t;
		}

		public TextureFormat format { get; private set; }
		public int mipmapCount { get; private set; }

		public Color GetPixel(int x, int y)
		{
			if (m_Width == 0 || m_Height == 0) return Color.clear;
			// Out-of-range coordinates are always clamped here; Unity clamps or repeats them
			// according to wrapMode.
			x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1);
			return m_Pixels[y * m_Width + x];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			m_Pixels[y * m_Width + x] = color;
		}
		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
		public Color32[] GetPixels32()
		{
			Color32[] r = new Color32[m_Pixels.Length];
			for (int i = 0; i < r.Length; i++) r[i] = m_Pixels[i];
			return r;
		}
		public void SetPixels32(Color32[] colors) { for (int i = 0; i < Math.Min(colors.Length, m_Pixels.Length); i++) m_Pixels[i] = colors[i]; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height)
		{
			m_Width = width; m_Height = height; m_Pixels = new Color[Math.Max(0, width * height)];
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		static readonly List<RenderTexture> s_Pool = new List<RenderTexture>();

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width; m_Height = height; this.depth = depth; this.format = format;
		}
		/// <summary>
		/// readWrite is ignored here and in GetTemporary; Unity uses it to choose linear or sRGB
		/// storage.
		/// </summary>
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; } = 1;
		public bool useMipMap { get; set; }
		public bool isPowerOfTwo { get; set; }
		public RenderBuffer colorBuffer { get { return default(RenderBuffer); } }
		public RenderBuffer depthBuffer { get { return default(RenderBuffer); } }

		bool m_Created;
		public bool Create() { m_Created = true; return true; }
		public void Release() { m_Created = false; }
		public bool IsCreated() { return m_Created; }
		public void DiscardContents() { }
		public void MarkRestoreExpected() { }

		public static RenderTexture active { get; set; }

		public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default, int antiAliasing = 1)
		{
			lock (s_Pool)
			{
				for (int i = 0; i < s_Pool.Count; i++)
				{
					RenderTexture rt = s_Pool[i];
					if (rt.width == width && rt.height == height && rt.depth == depthBuffer && rt.format == format && rt.antiAliasing == antiAliasing)
					{
						s_Pool.RemoveAt(i);
						return rt;
					}
				}
			}
			RenderTexture t = new RenderTexture(width, height, depthBuffer, format);
			t.antiAliasing = antiAliasing;
			t.name = "TempBuffer";
			return t;
		}
		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp == null) return;
			lock (s_Pool) if (!s_Pool.Contains(temp)) s_Pool.Add(temp);
		}
	}

	public sealed class Sprite : Object
	{
		Sprite() { }

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Vector4 border { get; private set; }
		public Bounds bounds
		{
			get
			{
				Vector2 size = rect.size / pixelsPerUnit;
				Vector2 centre = (rect.size * 0.5f - pivot) / pixelsPerUnit;
				return new Bounds(new Vector3(centre.x, centre.y, 0f), new Vector3(size.x, size.y, 0f));
			}
		}

		// pivot is given relative to the rect (0..1); the sprite keeps it in pixels, as Unity does.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.texture = texture; s.rect = rect; s.pixelsPerUnit = pixelsPerUnit;
			s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.name = texture != null ? texture.name : "";
			return s;
		}
	}

	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
		public int fontSize { get; set; }
		/// <summary>
		/// Always true in this stub; Unity reports false for fonts imported with a fixed character
		/// set.
		/// </summary>
		public bool dynamic { get { return true; } }
		public static Font CreateDynamicFontFromOSFont(string fontname, int size) { Font f = new Font(fontname); f.fontSize = size; return f; }
	}
}
