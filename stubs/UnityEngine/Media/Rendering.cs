// Engine stand-in (UnityEngine): renderers, materials, shaders, textures with real pixels, render textures and Blit, written from this game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Named values kept in lists (not a Dictionary), so Instantiate's plain copy and [Serializable] copy both clone them.
	[Serializable]
	class PropertyList
	{
		public List<string> names = new List<string>();
		public List<object> values = new List<object>();
		public T Get<T>(string name, T fallback) { int i = names.IndexOf(name); return i >= 0 && values[i] is T v ? v : fallback; }
		public void Set(string name, object value) { int i = names.IndexOf(name); if (i >= 0) values[i] = value; else { names.Add(name); values.Add(value); } }
		public PropertyList Copy() { return new PropertyList { names = new List<string>(names), values = new List<object>(values) }; }
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		public bool enabled { get; set; } = true;
		/// <summary>
		/// This is true whenever the renderer is enabled on an active object. In Unity, isVisible
		/// is true only while some camera sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		// No mesh here: a unit cube scaled by the transform.
		public Bounds bounds
		{
			get { Vector3 s = transform.lossyScale; return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		}
		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = value == null ? new Material[0] : (Material[])value.Clone(); } }
		// Reading material(s) gives this renderer its own copy, made once; a renderer with none gets a default material.
		public Material material
		{
			get
			{
				if (shared.Length == 0) shared = new[] { new Material(Shader.Find("Diffuse")) { name = "Default-Material", owner = this } };
				return Instance(0);
			}
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get { for (int i = 0; i < shared.Length; i++) Instance(i); return (Material[])shared.Clone(); }
			set { sharedMaterials = value; }
		}
		Material Instance(int i)
		{
			Material m = shared[i];
			if (m != null && !ReferenceEquals(m.owner, this)) shared[i] = m = new Material(m) { name = m.name + " (Instance)", owner = this };
			return m;
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}

	public class Shader : Object
	{
		Shader() { }
		/// <summary>
		/// Any name gives a new shader here. In Unity, Find returns null for a shader it does not
		/// know.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		PropertyList props = new PropertyList();
		internal Renderer owner;

		Material() { }
		public Material(Shader shader) { this.shader = shader; name = ""; }
		public Material(Material source) { shader = source.shader; props = source.props.Copy(); name = source.name; }

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public void SetTexture(string name, Texture value) { props.Set(name, value); }
		public Texture GetTexture(string name) { return props.Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 value) { props.Set(name + "#offset", value); }
		public Vector2 GetTextureOffset(string name) { return props.Get(name + "#offset", Vector2.zero); }
		public void SetTextureScale(string name, Vector2 value) { props.Set(name + "#scale", value); }
		public Vector2 GetTextureScale(string name) { return props.Get(name + "#scale", Vector2.one); }
		public void SetFloat(string name, float value) { props.Set(name, value); }
		public float GetFloat(string name) { return props.Get(name, 0f); }
		public void SetColor(string name, Color value) { props.Set(name, value); }
		public Color GetColor(string name) { return props.Get(name, Color.white); }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		internal int texWidth, texHeight;
		public int width { get { return texWidth; } }
		public int height { get { return texHeight; } }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels = new Color[0];

		Texture2D() { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The mipmap flag is ignored here and the texture has no mip levels. Unity gives the
		/// texture mip levels when the flag is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { name = ""; this.format = format; Resize(width, height); }

		public TextureFormat format { get; private set; }
		public Color GetPixel(int x, int y)
		{
			if (pixels.Length == 0) return Color.clear;
			if (wrapMode == TextureWrapMode.Clamp) { x = Mathf.Clamp(x, 0, texWidth - 1); y = Mathf.Clamp(y, 0, texHeight - 1); }
			else { x = ((x % texWidth) + texWidth) % texWidth; y = ((y % texHeight) + texHeight) % texHeight; }
			return pixels[y * texWidth + x];
		}
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		/// <summary>
		/// An array of the wrong size is copied only as far as it fits here. Unity rejects such an
		/// array with an error.
		/// </summary>
		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
		public bool Resize(int width, int height) { texWidth = width; texHeight = height; pixels = new Color[width * height]; return true; }
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }
		/// <summary>
		/// Apply does nothing here. Unity uploads the pixels to the graphics card.
		/// </summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

		// Takes the size from a PNG or JPEG header; nothing is decoded, the pixels are white.
		public bool LoadImage(byte[] data)
		{
			int w = 0, h = 0;
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') { w = BigEndian(data, 16, 4); h = BigEndian(data, 20, 4); }
			else if (data[0] == 0xFF && data[1] == 0xD8)
				for (int i = 2; i + 9 < data.Length && w == 0; i += 2 + BigEndian(data, i + 2, 2))
				{
					if (data[i] != 0xFF) return false;
					byte m = data[i + 1];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { h = BigEndian(data, i + 5, 2); w = BigEndian(data, i + 7, 2); }
				}
			if (w <= 0 || h <= 0) return false;
			Resize(w, h);
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
			return true;
		}
		static int BigEndian(byte[] d, int at, int count) { int v = 0; for (int i = 0; i < count; i++) v = (v << 8) | d[at + i]; return v; }
	}

	public class RenderTexture : Texture
	{
		RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { texWidth = width; texHeight = height; this.depth = depth; name = ""; }
		public int depth { get; set; }
		public static RenderTexture active { get; set; }
		/// <summary>
		/// Each call makes a new texture here. Unity reuses released temporary textures from a
		/// pool.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) { return new RenderTexture(width, height, depthBuffer); }
		static RenderTexture() { Engine.ResetHooks += () => active = null; }
	}

	// Nothing is drawn: Blit counts the copies and keeps the last material, for the host to read.
	public static class Graphics
	{
		public static int blitCount;
		public static Material lastBlitMaterial;
		static Graphics() { Engine.ResetHooks += () => { blitCount = 0; lastBlitMaterial = null; }; }
		public static void Blit(Texture source, RenderTexture dest) { blitCount++; }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { blitCount++; lastBlitMaterial = mat; }
	}
}
