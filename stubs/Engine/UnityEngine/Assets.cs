// Stand-in for Unity's asset types: textures, sprites, audio clips, materials, shaders and asset bundles. Nothing
// is drawn or played; they keep their names and data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }

	public partial class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}
	public partial class Texture2D : Texture
	{
		byte[] data = new byte[0];
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public bool LoadImage(byte[] bytes) { data = bytes ?? new byte[0]; return data.Length > 0; }
		/// <summary>
		/// Gives back the bytes last passed to LoadImage rather than encoding the texture's pixels
		/// as PNG, as Unity does.
		/// </summary>
		public byte[] EncodeToPNG() { return data; }
		public void Apply() { }
		public void ReadPixels(Rect source, int x, int y) { }
		public void SetPixel(int x, int y, Color c) { }
		/// <summary>
		/// Every pixel reads as white here, while Unity returns the color stored in the texture.
		/// </summary>
		public Color GetPixel(int x, int y) { return Color.white; }
	}
	public partial class RenderTexture : Texture { public RenderTexture(int w, int h, int depth) { width = w; height = h; } }
	public partial class Sprite : Object { public Texture2D texture { get; set; } public Rect rect { get; set; } }
	public partial class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
	public partial class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public int renderQueue { get; set; }
		public void SetColor(string n, Color c) { if (n == "_Color") color = c; }
		/// <summary>
		/// Any property name gives the main color in this stub, while Unity looks up the named
		/// property.
		/// </summary>
		public Color GetColor(string n) { return color; }
		public void SetFloat(string n, float v) { }
		public void SetTexture(string n, Texture t) { mainTexture = t; }
		public void SetTextureOffset(string n, Vector2 o) { mainTextureOffset = o; }
		/// <summary>
		/// Always true in this stub, while Unity answers whether the material's shader has the
		/// named property.
		/// </summary>
		public bool HasProperty(string n) { return true; }
	}
	public partial class AudioClip : Object
	{
		public float length { get; set; } = 1f;
		public int samples { get; set; }
		public int frequency { get; set; } = 44100;
		public int channels { get; set; } = 1;
	}

	/// <summary>A bundle file holds named text or binary assets: a line "name" + TAB + base64 data per asset.</summary>
	public partial class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		public Object mainAsset { get { return entries.Count == 0 ? null : Make(entries.Keys.First(), typeof(Object)); } }
		public static AssetBundle LoadFromMemory(byte[] data)
		{
			var b = new AssetBundle();
			foreach (var line in Encoding.UTF8.GetString(data ?? new byte[0]).Split('\n'))
			{
				var i = line.IndexOf('\t');
				if (i <= 0) continue;
				try { b.entries[line.Substring(0, i)] = Convert.FromBase64String(line.Substring(i + 1).Trim()); } catch (FormatException) { }
			}
			return b;
		}
		public static AssetBundle CreateFromMemoryImmediate(byte[] data) { return LoadFromMemory(data); }
		public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null; }
		public static AssetBundle CreateFromFile(string path) { return LoadFromFile(path); }
		Object Make(string key, Type type)
		{
			if (Host.assets.TryGetValue(key, out var registered) && registered != null && type.IsInstanceOfType(registered)) return registered;
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			return new TextAsset(entries[key]) { name = key };
		}
		public bool Contains(string name) { return entries.ContainsKey(name); }
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type) { return entries.ContainsKey(name) ? Make(name, type) : null; }
		public T LoadAsset<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }
		public Object LoadAsset(string name, Type type) { return Load(name, type); }
		public Object[] LoadAll() { return entries.Keys.Select(k => Make(k, typeof(Object))).Where(o => o != null).ToArray(); }
		public string[] GetAllAssetNames() { return entries.Keys.ToArray(); }
		public void Unload(bool unloadAllLoadedObjects) { entries.Clear(); }
	}
}
