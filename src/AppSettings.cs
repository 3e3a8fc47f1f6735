/*
 * Applies the frame rate and multi-touch flag on every Awake. On the first Awake in the process,
 * it also registers itself as the shared instance, survives scene loads and calls each plugin's
 * launch hook in array order. The after-plugins event fires on every Awake. Static helpers find a
 * plugin by type through the shared instance and sort devices by system memory.
 */
using System;
using UnityEngine;
using Stopwatch = System.Diagnostics.Stopwatch;
using Debug = UnityEngine.Debug;
using UnityEngine.Events;

public class AppSettings : MonoBehaviour
{
	[SerializeField]
	private int TargetFrameRate = 60;
	[SerializeField]
	private bool MultiTouchEnabled = true;
	[SerializeField]
	private AppSettingsPlugin[] Plugins;

	[SerializeField]
	private UnityEvent OnAfterPlugins;

	private const int RequiredMBRAMForBestPerformance = 600;
	
	void Awake()
	{
		Application.targetFrameRate = TargetFrameRate;
		Input.multiTouchEnabled = MultiTouchEnabled;

		// IsFirstLaunch is static, so a later AppSettings in another scene still applies frame
		// rate and touch but skips registration and plugins.
		if (IsFirstLaunch)
		{
			IsFirstLaunch = false;
			sharedInstance = this;
			DontDestroyOnLoad(gameObject);

			foreach (AppSettingsPlugin plugin in Plugins)
			{
				Debug.Log("Load plugin: " + plugin.name);
				plugin.ApplicationDidFinishLaunching();
			}
		}

		if (OnAfterPlugins != null)
		{
			OnAfterPlugins.Invoke();
		}
	}

	static bool IsFirstLaunch = true;
	static AppSettings sharedInstance;
	public static AppSettings SharedInstance
	{
		get
		{
			if (sharedInstance == null)
			{
				throw new NullReferenceException("sharedInstance is null. Used SharedInstance before AppSettings was initialized by Awake.");
			}
			return sharedInstance;
		}
	}


	/// <summary>
	/// Returns the first plugin assignable to T in array order, or null if none; throws through
	/// SharedInstance if no Awake has run yet.
	/// </summary>
	public static T GetSettingOfType<T>() where T:AppSettingsPlugin
	{
		foreach (AppSettingsPlugin checkPlugin in SharedInstance.Plugins)
		{
			if (checkPlugin is T)
			{
				return (T)checkPlugin;
			}
		}

		return null;
	}

	public static PerformanceCategory PerformanceCategory
	{
		get
		{		
			// Memory is in MB, so a device reporting 512 falls below 600 and gets Reduced.
			if (SystemInfo.systemMemorySize < RequiredMBRAMForBestPerformance)
				return PerformanceCategory.Reduced;
			else
				return PerformanceCategory.Default;
		}
	}
}
