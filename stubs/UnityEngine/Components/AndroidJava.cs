// Engine stand-in: AndroidJavaObject / AndroidJavaClass, the bridge to the Android device's Java side.
// There is no device here: a stand-in device answers the calls the game makes with plain objects
// (the activity, its window manager and display, display metrics and configuration taken from the
// screen the host sets) and records every call; anything else answers default(T).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A Java object on the stand-in device: a class name and the fields the device filled in.
	/// The display follows the screen the host sets: its density is the long side over 1024,
	/// rounded, at least 1 (densityDpi = 160 x density), and its size class (Configuration.
	/// screenLayout) follows its size in dp as Android's thresholds do (xlarge from 960x720 dp,
	/// large from 640x480, normal from 470x320, else small).
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>The calls made on the device, in order, as "class.method(args)".</summary>
		public static readonly List<string> calls = new List<string>();

		// Static fields of the Java classes the game reads.
		private static readonly Dictionary<string, object> constants = new Dictionary<string, object>()
		{
			{ "android.content.res.Configuration.SCREENLAYOUT_SIZE_MASK", 0x0f },
			{ "android.content.res.Configuration.SCREENLAYOUT_SIZE_XLARGE", 4 },
			{ "android.util.DisplayMetrics.DENSITY_DEFAULT", 160 },
			{ "android.util.DisplayMetrics.DENSITY_MEDIUM", 160 },
			{ "android.util.DisplayMetrics.DENSITY_TV", 213 },
			{ "android.util.DisplayMetrics.DENSITY_HIGH", 240 },
			{ "android.util.DisplayMetrics.DENSITY_XHIGH", 320 }
		};

		private readonly string className;
		private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			Answer(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Cast<T>(Answer(methodName, args));
		}

		public T Get<T>(string fieldName)
		{
			object value;
			return Cast<T>(fields.TryGetValue(fieldName, out value) ? value : null);
		}

		public T GetStatic<T>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
			{
				return Cast<T>(new AndroidJavaObject("android.app.Activity"));
			}
			object value;
			return Cast<T>(constants.TryGetValue(className + "." + fieldName, out value) ? value : null);
		}

		public void Dispose()
		{
		}

		public override string ToString()
		{
			return className;
		}

		private void Record(string methodName, object[] args)
		{
			string call = className + "." + methodName + "(" + string.Join(", ", args) + ")";
			lock (calls)
			{
				calls.Add(call);
			}
			Debug.Log("[device] " + call);
		}

		private object Answer(string methodName, object[] args)
		{
			Record(methodName, args);
			switch (methodName)
			{
			case "getApplicationContext":
				return new AndroidJavaObject("android.content.Context");
			case "getResources":
				return new AndroidJavaObject("android.content.res.Resources");
			case "getConfiguration":
				AndroidJavaObject configuration = new AndroidJavaObject("android.content.res.Configuration");
				configuration.fields["screenLayout"] = ScreenLayoutSize();
				return configuration;
			case "getWindowManager":
				return new AndroidJavaObject("android.view.WindowManager");
			case "getDefaultDisplay":
				return new AndroidJavaObject("android.view.Display");
			case "getMetrics":
				AndroidJavaObject metrics = args.Length > 0 ? args[0] as AndroidJavaObject : null;
				if (metrics != null)
				{
					metrics.fields["density"] = Density();
					metrics.fields["densityDpi"] = (int)(160f * Density());
					metrics.fields["widthPixels"] = Screen.width;
					metrics.fields["heightPixels"] = Screen.height;
				}
				return null;
			case "moveTaskToBack":
				return true;
			}
			return null;
		}

		private static float Density()
		{
			return Mathf.Max(1f, Mathf.Round(Mathf.Max(Screen.width, Screen.height) / 1024f));
		}

		private static int ScreenLayoutSize()
		{
			float longSide = Mathf.Max(Screen.width, Screen.height) / Density();
			float shortSide = Mathf.Min(Screen.width, Screen.height) / Density();
			if (longSide >= 960f && shortSide >= 720f)
			{
				return 4;
			}
			if (longSide >= 640f && shortSide >= 480f)
			{
				return 3;
			}
			return longSide >= 470f && shortSide >= 320f ? 2 : 1;
		}

		private static T Cast<T>(object value)
		{
			return value is T ? (T)value : default(T);
		}
	}

	/// <summary>A Java class on the stand-in device (its static fields and methods).</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
			: base(className)
		{
		}
	}
}
