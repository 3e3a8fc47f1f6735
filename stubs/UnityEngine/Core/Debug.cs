// Engine stand-in: the log, written to the console.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return EngineHost.IsDebugBuild; }
		}

		private static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
			Console.WriteLine(prefix + text);
			EngineHost.Logged(type, text);
		}

		public static void Log(object message)
		{
			Write(LogType.Log, message);
		}

		/// <summary>
		/// The context is ignored here; Unity uses it only to link the message to that object in
		/// the Editor console.
		/// </summary>
		public static void Log(object message, Object context)
		{
			Write(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message);
		}

		public static void LogWarning(object message, Object context)
		{
			Write(LogType.Warning, message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message);
		}

		public static void LogError(object message, Object context)
		{
			Write(LogType.Error, message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Write(LogType.Log, string.Format(format, args));
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			Write(LogType.Warning, string.Format(format, args));
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			Write(LogType.Error, string.Format(format, args));
		}

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}

		/// <summary>
		/// The Draw calls do nothing here; Unity draws these lines only in the Editor's Scene view,
		/// or the Game view with gizmos on.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
		{
		}
	}
}
