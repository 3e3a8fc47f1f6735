/*
 * On request, waits for the end of the frame and then, if neither the intro UI nor the promotion
 * web view is showing, sends the Android app to the background. It does this through JNI by
 * calling moveTaskToBack(true) on the current activity, which keeps the activity alive instead of
 * finishing it.
 */
using UnityEngine;
using System;
using UnityEngine.Events;
using System.Collections;


public class StartsceneSuspendAppBehaviour : MonoBehaviour
{
	[SerializeField]
	private IntroUIController introUIController;
	[SerializeField]
	private PromotionWebView promotionWebView;

	public void ShouldSuspendApp()
	{
		// The check is deferred to the end of the frame, so visibility reflects this frame's
		// updates.
		this.StartCoroutine(After(new WaitForEndOfFrame(), () => {
			if (CanSuspendApp())
			{
				SuspendApp();
			}
		}));
	}

	/// <summary>
	/// Generic helper that yields the given instruction once, then runs the action.
	/// </summary>
	private IEnumerator After<T>(T yieldInstruction, Action action)
		where T : YieldInstruction
	{
		yield return yieldInstruction;
		action.Invoke();
	}

	private bool CanSuspendApp()
	{
		return !introUIController.Visible && !promotionWebView.Visible;
	}

	private void SuspendApp()
	{
		AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call<bool>("moveTaskToBack", true);
	}
}
