using System.Reflection;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// The main scene's service object: AppSettings with the plugin assets its inspector lists,
		/// and the analytics session's FlurryAnalyticsSetup.
		/// </summary>
		public static GameObject BuildAppSettings(params AppSettingsPlugin[] plugins)
		{
			GameObject settings = new GameObject("AppSettings");
			settings.SetActive(false);
			SetField(settings.AddComponent<AppSettings>(), "Plugins", plugins);
			settings.AddComponent<FlurryAnalyticsSetup>();
			settings.SetActive(true);
			return settings;
		}

		/// <summary>A plugin asset of the kind T, named as its asset file would be.</summary>
		public static T Plugin<T>() where T : AppSettingsPlugin
		{
			T plugin = ScriptableObject.CreateInstance<T>();
			plugin.name = typeof(T).Name;
			return plugin;
		}

		/// <summary>Sets an inspector value (a serialized field) as the scene file would.</summary>
		public static void SetField(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
		}
	}
}
