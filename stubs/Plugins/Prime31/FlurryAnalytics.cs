// Stand-in for the Prime31 Flurry analytics plug-in: keeps and logs the session and the events it is sent instead of sending them.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// One event as the game sent it.
	/// </summary>
	public class FlurryEvent
	{
		public readonly string name;
		public readonly Dictionary<string, string> parameters;
		public readonly bool isTimed;

		public FlurryEvent(string name, Dictionary<string, string> parameters, bool isTimed)
		{
			this.name = name;
			this.parameters = parameters;
			this.isTimed = isTimed;
		}
	}

	/// <summary>
	/// No analytics service is here: the calls are written to the log and kept in loggedEvents
	/// (in order, the parameters copied) for tests and the host to read or clear.
	/// </summary>
	public static class FlurryAnalytics
	{
		public static readonly List<FlurryEvent> loggedEvents = new List<FlurryEvent>();

		/// <summary>
		/// The key of the last startSession call; null before any.
		/// </summary>
		public static string sessionApiKey;

		public static void startSession(string apiKey, bool enableCrashReporting)
		{
			lock (loggedEvents)
			{
				sessionApiKey = apiKey;
			}
			Debug.Log("FlurryAnalytics: session started with key " + apiKey);
		}

		public static void logEvent(string eventName, bool isTimed)
		{
			Keep(new FlurryEvent(eventName, null, isTimed));
		}

		public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
		{
			Dictionary<string, string> copy = parameters == null ? null : new Dictionary<string, string>(parameters);
			Keep(new FlurryEvent(eventName, copy, isTimed));
		}

		private static void Keep(FlurryEvent flurryEvent)
		{
			lock (loggedEvents)
			{
				loggedEvents.Add(flurryEvent);
			}
			string text = "FlurryAnalytics: event " + flurryEvent.name + (flurryEvent.isTimed ? " (timed)" : "");
			if (flurryEvent.parameters != null)
			{
				foreach (KeyValuePair<string, string> pair in flurryEvent.parameters)
				{
					text += " " + pair.Key + "=" + pair.Value;
				}
			}
			Debug.Log(text);
		}
	}
}
