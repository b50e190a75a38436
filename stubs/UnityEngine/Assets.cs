// Stand-in for Unity's assets: Resources, AssetBundle, TextAsset, Texture2D, Material, Shader, AudioClip and the like.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, List<GameObject>> _views = new Dictionary<string, List<GameObject>>();

		internal static void Clear() { _views.Clear(); }

		// The file in the Resources folder whose name without extension is the path's last part.
		static string FindFile(string path)
		{
			string dir = Path.Combine(Application._resourcesPath, Path.GetDirectoryName(path) ?? "");
			string name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			var files = Directory.GetFiles(dir, name + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
				if (Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")) return f;
			string bare = Path.Combine(dir, name);
			return File.Exists(bare) ? bare : null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = FindFile(path);
			if (file == null) return null;
			Type type = systemTypeInstance;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (type == typeof(Object))
				type = ext == ".txt" || ext == ".xml" || ext == ".json" || ext == ".bytes" || ext == ".csv" ? typeof(TextAsset) : typeof(GameObject);
			if (type == typeof(TextAsset))
				return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			if (typeof(Texture).IsAssignableFrom(type))
			{
				var tex = new Texture2D(2, 2) { name = Path.GetFileName(path) };
				tex.LoadImage(File.ReadAllBytes(file));
				return tex;
			}
			// The clip holds no sound, whereas Unity loads the file's audio into it.
			if (type == typeof(AudioClip))
				return new AudioClip { name = Path.GetFileName(path) };
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (!_views.TryGetValue(file, out List<GameObject> roots))
					_views[file] = roots = ViewLoader.Parse(File.ReadAllText(file, Encoding.UTF8), file);
				string name = Path.GetFileName(path);
				GameObject root = roots.Find(r => r.name == name) ?? (roots.Count > 0 ? roots[0] : null);
				if (root == null || type == typeof(GameObject)) return root;
				return root.GetComponent(type);
			}
			return null;
		}

		// Only the editor can load by asset path.
		public static Object LoadAssetAtPath(string assetPath, Type type) { return null; }

		/// <summary>
		/// Unlike Unity, which frees unreferenced assets, this frees nothing and returns an
		/// operation that is already done.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return new List<Object>(EngineHost.LiveObjectsOfType(type, true)).ToArray();
		}
	}

	// A bundle file is a view file (see ViewLoader); its roots are the bundle's assets. A blank file holds none.
	public sealed class AssetBundle : Object
	{
		static readonly List<AssetBundle> _loaded = new List<AssetBundle>();
		internal List<GameObject> _roots = new List<GameObject>();

		internal static IEnumerable<AssetBundle> Loaded { get { return _loaded; } }

		internal static void UnloadAllBundles() { _loaded.Clear(); }

		internal static AssetBundle FromBytes(byte[] bytes, string bundleName)
		{
			var bundle = new AssetBundle { name = bundleName };
			bundle._roots = ViewLoader.Parse(Encoding.UTF8.GetString(bytes), bundleName);
			_loaded.Add(bundle);
			return bundle;
		}

		public static AssetBundle CreateFromFile(string path)
		{
			if (!File.Exists(path)) return null;
			return FromBytes(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path));
		}

		public Object mainAsset { get { return _roots.Count > 0 ? _roots[0] : null; } }

		public Object Load(string name) { return Load(name, typeof(Object)); }

		public Object Load(string name, Type type)
		{
			GameObject root = _roots.Find(r => r.name == name);
			if (root == null) return null;
			if (type.IsAssignableFrom(typeof(GameObject))) return root;
			if (typeof(Component).IsAssignableFrom(type)) return root.GetComponent(type);
			return null;
		}

		public Object[] LoadAll() { return _roots.ToArray(); }

		public void Unload(bool unloadAllLoadedObjects)
		{
			_loaded.Remove(this);
			if (unloadAllLoadedObjects)
				foreach (GameObject r in _roots) DestroyImmediate(r, true);
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes;

		public TextAsset() : this(new byte[0]) { }

		internal TextAsset(byte[] bytes) { _bytes = bytes; }

		public byte[] bytes { get { return _bytes; } }
		public string text { get { return WWW.DecodeText(_bytes); } }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		byte[] _data;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		public TextureFormat format { get; private set; }

		// Any bytes are taken; a PNG's or JPEG's own size is read from its header.
		public bool LoadImage(byte[] data)
		{
			_data = data ?? new byte[0];
			if (_data.Length >= 24 && _data[0] == 0x89 && _data[1] == 'P' && _data[2] == 'N' && _data[3] == 'G')
			{
				width = (_data[16] << 24) | (_data[17] << 16) | (_data[18] << 8) | _data[19];
				height = (_data[20] << 24) | (_data[21] << 16) | (_data[22] << 8) | _data[23];
			}
			else
			{
				for (int i = 2; i + 9 < _data.Length && _data[0] == 0xFF && _data[1] == 0xD8; )
				{
					if (_data[i] != 0xFF) break;
					byte marker = _data[i + 1];
					int len = (_data[i + 2] << 8) | _data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC3)
					{
						height = (_data[i + 5] << 8) | _data[i + 6];
						width = (_data[i + 7] << 8) | _data[i + 8];
						break;
					}
					i += 2 + len;
				}
			}
			// Returns true even for bytes that are neither PNG nor JPEG, where Unity returns
			// false; such bytes leave width and height as they were.
			return true;
		}

		/// <summary>
		/// Unlike Unity, which encodes the pixels, this returns the very bytes last passed to
		/// LoadImage, PNG bytes too, or an empty array if none were passed.
		/// </summary>
		public byte[] EncodeToJPG() { return _data ?? new byte[0]; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, RGBA4444 = 13, BGRA32 = 14 }

	public sealed class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, whose Shader.Find returns null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			mainTexture = source.mainTexture;
			foreach (var pair in source._vectors) _vectors[pair.Key] = pair.Value;
			name = source.name;
		}

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }

		public void SetVector(string propertyName, Vector4 vector) { _vectors[propertyName] = vector; }
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public sealed class AudioClip : Object
	{
	}

	public sealed class Font : Object
	{
	}

	public sealed class Mesh : Object
	{
	}

	public sealed class AnimationClip : Object
	{
	}
}
