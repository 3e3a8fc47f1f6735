/*
 * Maps each notification name to a multicast Action: React adds handlers, Ignore removes them, and
 * Send invokes every handler registered under a name.
 */
using System;
using System.Collections.Generic;

public static class Notification
{
	static Dictionary<string, Action> listeners = new Dictionary<string, Action>();

	public static void Send(string note)
	{
		try
		{
			// An unregistered name throws KeyNotFoundException, and a name whose handlers were all
			// removed holds null; both are caught, so Send then does nothing.
			listeners[note]();
		}
		catch (NullReferenceException) { }
		catch (KeyNotFoundException) { }
	}

	public static void React(string notification, Action action)
	{
		if (listeners.ContainsKey(notification))
		{
			listeners[notification] += action;
		}
		else
		{
			listeners.Add(notification, action);
		}
	}

	public static void Ignore(string notification, Action action)
	{
		if (listeners.ContainsKey(notification))
		{
			listeners[notification] -= action;
		}
	}
}
