// Stand-in for Unity's Resources, scenes, asset bundles and art: prefab files, text assets and blank art under src/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
		static readonly string[] TextExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv" };

		internal static string Folder { get { return Path.Combine(Application.dataPath, "Resources"); } }

		internal static void ClearCache() { _cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		// A prefab file gives a GameObject, a text file a TextAsset; art is always a blank placeholder named after its path.
		public static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			Object found;
			if (_cache.TryGetValue(key, out found) && found)
				return found;
			string file = Path.Combine(Folder, path);
			if ((type == typeof(Object) || type == typeof(GameObject)) && File.Exists(file + ".prefab.json"))
			{
				GameObject go = Serializer.LoadPrefab(file + ".prefab.json");
				go._name = Path.GetFileName(path);
				found = go;
			}
			else if (type == typeof(Object) || type == typeof(TextAsset))
			{
				string text = TextExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
				if (text != null)
					found = new TextAsset(File.ReadAllText(text)) { name = Path.GetFileName(path) };
			}
			else if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				found = (Object)Activator.CreateInstance(type, true);
				found.name = Path.GetFileName(path);
			}
			if (found != null)
				_cache[key] = found;
			return found;
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest r = new ResourceRequest();
			int frame = Engine.Frame;
			r.Check = () => Engine.Frame > frame;
			r.Completed = () => r._asset = Load(path, type);
			return r;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			int frame = Engine.Frame;
			return new AsyncOperation { Check = () => Engine.Frame > frame };
		}
	}

	// A scene is a stage: loading scene "X" instantiates the prefab X/stage (or X) from Resources.
	internal static class SceneLoader
	{
		internal static AsyncOperation Load(string name, bool additive)
		{
			GameObject template = Resources.Load<GameObject>(name + "/stage") ?? Resources.Load<GameObject>(name);
			if (template == null)
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return new AsyncOperation();
			}
			int frame = Engine.Frame;
			AsyncOperation op = new AsyncOperation { Check = () => Engine.Frame > frame };
			op.Completed = () =>
			{
				if (!additive)
					foreach (GameObject go in Engine.Objects.Where(g => g.transform.parent == null))
						Engine.DestroyNow(go);
				Object.Instantiate(template).name = template.name;
			};
			return op;
		}
	}

	public class TextAsset : Object
	{
		readonly string _text;

		public TextAsset() { }
		public TextAsset(string text) { _text = text; }
		public string text { get { return _text; } }
	}

	public class Texture : Object
	{
		public int width = 2;
		public int height = 2;
	}

	public class Texture2D : Texture
	{
		byte[] _data;

		public Texture2D() { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		// Keeps the image bytes; a PNG header gives the size.
		public bool LoadImage(byte[] data)
		{
			_data = data;
			if (data != null && data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			return data != null;
		}

		public byte[] EncodeToPNG() { return _data ?? new byte[0]; }
	}

	public enum TextureFormat
	{
		ARGB32 = 5
	}

	public class RenderTexture : Texture
	{
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Bounds bounds;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
		{
			return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name, bounds = new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)) };
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100); }
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}

	public class Shader : Object
	{
	}

	public class Font : Object
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
		public Color color = Color.white;

		public void SetFloat(string name, float value) { _properties[name] = value; }
		public float GetFloat(string name) { object v; return _properties.TryGetValue(name, out v) ? (float)v : 0; }
		public void SetTexture(string name, Texture value) { _properties[name] = value; }
		public void SetColor(string name, Color value) { _properties[name] = value; }
	}

	public class AssetBundle : Object
	{
		// The folder of src/Resources that the bundle holds.
		internal string Folder;

		public Object LoadAsset(string name, Type type) { return Resources.Load(Folder + "/" + name, type); }

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			AssetBundleRequest r = new AssetBundleRequest();
			int frame = Engine.Frame;
			r.Check = () => Engine.Frame > frame;
			r.Completed = () => r._asset = LoadAsset(name, type);
			return r;
		}

		public void Unload(bool unloadAllLoadedObjects) { _destroyed = true; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object _asset;

		public Object asset { get { return _asset; } }
	}
}
