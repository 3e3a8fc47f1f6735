/*
 * Thin static wrapper over Prime31.FlurryAnalytics that passes every argument through unchanged.
 * StartSession always sends false for the session call's crash-reporting flag.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Analytics
{
	public static void StartSession(string APIKey)
	{
		Prime31.FlurryAnalytics.startSession(APIKey, false);
	}

	public static void LogEvent(string eventName, bool isTimed = false)
	{
		Prime31.FlurryAnalytics.logEvent( eventName, isTimed);
	}
	
	public static void LogEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed = false)
	{
		Prime31.FlurryAnalytics.logEvent(eventName, parameters, isTimed);
	}
	
}
