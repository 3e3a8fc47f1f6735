// Engine stand-in: AndroidJavaObject / AndroidJavaClass, the bridge to the Android device's Java side.
// There is no device here: every call is logged and answers default(T) (null for objects, 0, false);
// nothing is called on any device.
using System;

namespace UnityEngine
{
	/// <summary>A Java object on the device; the device is not here, so calls log and return default(T).</summary>
	public class AndroidJavaObject : IDisposable
	{
		private readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Debug.Log("AndroidJavaObject stand-in: no Android device; created '" + className + "' without a Java side.");
		}

		public void Call(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaObject stand-in: " + className + "." + methodName + "() not called (no Android device).");
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaObject stand-in: " + className + "." + methodName + "() not called (no Android device); answers " + DefaultText<T>() + ".");
			return default(T);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaObject stand-in: static " + className + "." + methodName + "() not called (no Android device).");
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaObject stand-in: static " + className + "." + methodName + "() not called (no Android device); answers " + DefaultText<T>() + ".");
			return default(T);
		}

		public T Get<T>(string fieldName)
		{
			Debug.Log("AndroidJavaObject stand-in: " + className + "." + fieldName + " not read (no Android device); answers " + DefaultText<T>() + ".");
			return default(T);
		}

		public T GetStatic<T>(string fieldName)
		{
			Debug.Log("AndroidJavaObject stand-in: static " + className + "." + fieldName + " not read (no Android device); answers " + DefaultText<T>() + ".");
			return default(T);
		}

		public void Dispose()
		{
		}

		private static string DefaultText<T>()
		{
			object value = default(T);
			return value == null ? "null" : value.ToString();
		}
	}

	/// <summary>A Java class on the device; the device is not here, so calls log and return default(T).</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
			: base(className)
		{
		}
	}
}
