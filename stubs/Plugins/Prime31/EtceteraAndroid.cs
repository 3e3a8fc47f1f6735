// Stand-in for the Prime31 Etcetera Android plug-in: a device alert dialog that records what it shows and is answered by the host or a test.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// An alert as the game asked the device to show it.
	/// </summary>
	public class EtceteraAndroidAlert
	{
		public readonly string title;
		public readonly string message;
		public readonly string positiveButton;

		public EtceteraAndroidAlert(string title, string message, string positiveButton)
		{
			this.title = title;
			this.message = message;
			this.positiveButton = positiveButton;
		}
	}

	/// <summary>
	/// showAlert records the alert (shownAlerts keeps them all, currentAlert is the one open)
	/// and writes it to the log. The device answers through EtceteraAndroidManager.
	/// </summary>
	public static class EtceteraAndroid
	{
		public static readonly List<EtceteraAndroidAlert> shownAlerts = new List<EtceteraAndroidAlert>();

		/// <summary>
		/// The alert on screen; null when none is open.
		/// </summary>
		public static EtceteraAndroidAlert currentAlert;

		public static void showAlert(string title, string message, string positiveButton)
		{
			EtceteraAndroidAlert alert = new EtceteraAndroidAlert(title, message, positiveButton);
			lock (shownAlerts)
			{
				shownAlerts.Add(alert);
				currentAlert = alert;
			}
			Debug.Log("EtceteraAndroid: alert \"" + title + "\": " + message + " [" + positiveButton + "]");
		}
	}

	/// <summary>
	/// The events of the device dialog. A test or the host answers the open alert with
	/// clickAlertButton (raises alertButtonClickedEvent with the button's text), which closes it.
	/// </summary>
	public static class EtceteraAndroidManager
	{
		public static event Action<string> alertButtonClickedEvent;
		public static event Action alertCancelledEvent;

		/// <summary>
		/// Presses the open alert's button; does nothing when no alert is open.
		/// </summary>
		public static void clickAlertButton()
		{
			EtceteraAndroidAlert alert = EtceteraAndroid.currentAlert;
			if (alert == null)
			{
				return;
			}
			EtceteraAndroid.currentAlert = null;
			Action<string> handler = alertButtonClickedEvent;
			if (handler != null)
			{
				handler(alert.positiveButton);
			}
		}
	}
}
