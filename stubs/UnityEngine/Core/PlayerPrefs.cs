// Engine stand-in: PlayerPrefs, a real store kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, string[]> values;
		private static string loadedFrom;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		private static Dictionary<string, string[]> Values
		{
			get
			{
				string path = FilePath;
				if (values == null || loadedFrom != path)
				{
					loadedFrom = path;
					values = new Dictionary<string, string[]>();
					if (File.Exists(path))
					{
						values = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path));
					}
				}
				return values;
			}
		}

		internal static void Reload()
		{
			values = null;
		}

		private static void Set(string key, string type, string value)
		{
			Values[key] = new string[] { type, value };
		}

		private static string Get(string key, string type)
		{
			string[] v;
			if (Values.TryGetValue(key, out v) && v[0] == type)
			{
				return v[1];
			}
			return null;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void SetString(string key, string value)
		{
			Set(key, "string", value);
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, "int");
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, "float");
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			string v = Get(key, "string");
			return v == null ? defaultValue : v;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}
}
