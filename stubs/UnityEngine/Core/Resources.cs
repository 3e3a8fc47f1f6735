// Engine stand-in: Resources. Text assets are read from the output's Resources/ folder; art
// (textures, sprites, audio clips, materials, fonts ...) is a blank placeholder named by its path;
// prefabs are not written: the host may register a GameObject (EngineHost.CreatePrefab) for a path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private string textValue;

		public TextAsset()
		{
			textValue = "";
		}

		public TextAsset(string text)
		{
			textValue = text;
		}

		internal TextAsset(byte[] bytes)
		{
			textValue = Encoding.UTF8.GetString(bytes);
			if (textValue.Length > 0 && textValue[0] == '\uFEFF')
			{
				textValue = textValue.Substring(1);
			}
		}

		public string text
		{
			get { return textValue; }
		}
	}

	public static class Resources
	{
		private static readonly string[] TextExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };

		internal static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		// The type a placeholder file stands for, from its extension (null: not an asset file).
		private static Type TypeOfFile(string file)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (Array.IndexOf(TextExtensions, ext) >= 0)
			{
				return typeof(TextAsset);
			}
			switch (ext)
			{
				case ".png":
				case ".jpg":
				case ".jpeg":
				case ".tga":
				case ".psd":
					return typeof(Texture2D);
				case ".wav":
				case ".mp3":
				case ".ogg":
				case ".aif":
				case ".aiff":
					return typeof(AudioClip);
				case ".mat":
					return typeof(Material);
				case ".ttf":
				case ".otf":
					return typeof(Font);
				case ".asset":
					return typeof(ScriptableObject);
			}
			return null;
		}

		private static string FindFile(string path)
		{
			string full = Path.Combine(Root, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			string stem = Path.GetFileName(full);
			foreach (string file in Directory.GetFiles(dir))
			{
				if (Path.GetFileNameWithoutExtension(file) == stem && TypeOfFile(file) != null)
				{
					return file;
				}
			}
			return null;
		}

		private static bool IsArtType(Type type)
		{
			return type != typeof(Object) && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)
				&& type != typeof(TextAsset) && !type.IsAbstract && !type.IsInterface;
		}

		private static Object FromFile(string file, string path, Type wanted)
		{
			Type fileType = TypeOfFile(file);
			if (fileType == typeof(TextAsset) || fileType == typeof(ScriptableObject))
			{
				if (typeof(ScriptableObject).IsAssignableFrom(wanted) && wanted != typeof(ScriptableObject))
				{
					return EngineHost.Placeholder(path, wanted, File.ReadAllText(file));
				}
				if (fileType == typeof(ScriptableObject))
				{
					// A .asset file is the JSON of a ScriptableObject's fields; "m_Script" names its class.
					string json = File.ReadAllText(file);
					Type script = ScriptOf(json);
					return script != null && wanted.IsAssignableFrom(script) ? EngineHost.Placeholder(path, script, json) : null;
				}
				if (fileType == typeof(TextAsset) && wanted.IsAssignableFrom(typeof(TextAsset)))
				{
					TextAsset asset = new TextAsset(File.ReadAllBytes(file));
					asset.name = Path.GetFileNameWithoutExtension(file);
					return asset;
				}
				return null;
			}
			if (wanted == typeof(Sprite) && fileType == typeof(Texture2D))
			{
				return EngineHost.Placeholder(path, typeof(Sprite), null);
			}
			if (!wanted.IsAssignableFrom(fileType))
			{
				return null;
			}
			return EngineHost.Placeholder(path, IsArtType(wanted) ? wanted : fileType, null);
		}

		private static Type ScriptOf(string json)
		{
			using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(json))
			{
				System.Text.Json.JsonElement name;
				if (!doc.RootElement.TryGetProperty("m_Script", out name))
				{
					return null;
				}
				foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type t = a.GetType(name.GetString());
					if (t != null && typeof(ScriptableObject).IsAssignableFrom(t))
					{
						return t;
					}
				}
			}
			return null;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object registered = EngineHost.RegisteredAsset(path);
			if (registered != null && systemTypeInstance.IsInstanceOfType(registered))
			{
				return registered;
			}
			string file = FindFile(path);
			if (file != null)
			{
				Object fromFile = FromFile(file, path, systemTypeInstance);
				if (fromFile != null)
				{
					return fromFile;
				}
			}
			// When no asset is found, Unity returns null, but this stub returns a blank
			// placeholder for any concrete art type, so a missing texture or clip never comes back
			// as null here.
			if (IsArtType(systemTypeInstance) && !typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
			{
				return EngineHost.Placeholder(path, systemTypeInstance == typeof(Texture) ? typeof(Texture2D) : systemTypeInstance, null);
			}
			return null;
		}

		public static Object[] LoadAll(string path)
		{
			return LoadAll(path, typeof(Object));
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			string dir = Path.Combine(Root, path);
			if (Directory.Exists(dir))
			{
				List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
				files.Sort(StringComparer.Ordinal);
				foreach (string file in files)
				{
					if (TypeOfFile(file) == null)
					{
						continue;
					}
					string relative = Path.GetRelativePath(Root, file).Replace('\\', '/');
					relative = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length);
					Object o = FromFile(file, relative, systemTypeInstance);
					if (o != null)
					{
						found.Add(o);
					}
				}
			}
			else
			{
				Object single = Load(path, systemTypeInstance);
				if (single != null)
				{
					found.Add(single);
				}
			}
			foreach (Object o in EngineHost.RegisteredAssetsUnder(path))
			{
				if (systemTypeInstance.IsInstanceOfType(o) && !found.Contains(o))
				{
					found.Add(o);
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// The body is empty in this stub, unlike Unity, which unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		/// <summary>
		/// The operation returned here is already done, whereas Unity's unload runs over later
		/// frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return AsyncOperation.Completed();
		}

		/// <summary>
		/// Any path gives a blank placeholder of the requested type here, where Unity gives its own
		/// built-in asset for that name.
		/// </summary>
		public static Object GetBuiltinResource(Type type, string path)
		{
			return EngineHost.Placeholder("builtin/" + path, type, null);
		}
	}

	public static partial class EngineHost
	{
		private static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		private static Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		internal static Object RegisteredAsset(string path)
		{
			Object o;
			assets.TryGetValue(path, out o);
			return o;
		}

		internal static List<Object> RegisteredAssetsUnder(string folder)
		{
			List<Object> list = new List<Object>();
			string prefix = folder.TrimEnd('/') + "/";
			foreach (KeyValuePair<string, Object> pair in assets)
			{
				if (pair.Key.StartsWith(prefix))
				{
					list.Add(pair.Value);
				}
			}
			return list;
		}

		// A blank asset of the given type named by its path; the same path and type give the same object.
		internal static Object Placeholder(string path, Type type, string json)
		{
			string key = type.FullName + "|" + path;
			Object o;
			if (placeholders.TryGetValue(key, out o) && !o.destroyed)
			{
				return o;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				o = ScriptableObject.CreateInstance(type);
				if (json != null)
				{
					JsonUtility.FromJsonOverwrite(json, o);
				}
			}
			else
			{
				o = (Object)Activator.CreateInstance(type, true);
			}
			int slash = path.LastIndexOf('/');
			o.name = slash < 0 ? path : path.Substring(slash + 1);
			placeholders[key] = o;
			return o;
		}

		/// <summary>Makes Resources.Load give this asset for the path (a prefab the host builds, a clip of a known length ...).</summary>
		public static void RegisterAsset(string path, Object asset)
		{
			assets[path] = asset;
		}

		/// <summary>Creates a prefab: a GameObject kept out of every scene (no messages, not found by Find) that Resources.Load gives for the path and Instantiate copies.</summary>
		public static GameObject CreatePrefab(string path)
		{
			int slash = path.LastIndexOf('/');
			GameObject go = new GameObject(slash < 0 ? path : path.Substring(slash + 1));
			roots.Remove(go);
			go.isAsset = true;
			assets[path] = go;
			return go;
		}
	}
}
