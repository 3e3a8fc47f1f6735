using System;
using UnityEngine;

/// <summary>
/// Shows the promotion page (URL) in a web view over the title screen's other-apps view, leaving
/// the top part of the screen (topInset, a fraction of its height) free for the title screen's own
/// back button. The web view is made on the first Show and loads the page on every Show. When the
/// web view asks to close (the back key, the Done button), every WebViewShouldClose listener is
/// asked: it closes only if all of them return true, or if there is none. A listener that returns
/// false may close it its own way (the title screen dismisses its view and calls Hide).
/// </summary>
public class PromotionWebView : MonoBehaviour
{
	public string URL;
	
	public float topInset = 0.1f;
	
	private UniWebView webView;
	
	public event Func<bool> WebViewShouldClose;
	
	public bool Visible { get; private set; }
	
	public void Show()
	{
		if (webView == null)
		{
			webView = gameObject.AddComponent<UniWebView>();
			webView.OnWebViewShouldClose += ShouldClose;
		}
		int top = (int)(UniWebViewHelper.screenHeight * topInset / UniWebViewHelper.screenScale);
		webView.insets = new UniWebViewEdgeInsets(top, 0, 0, 0);
		webView.url = URL;
		webView.Load();
		webView.Show();
		Visible = true;
	}
	
	public void Hide()
	{
		if (webView != null)
		{
			webView.Hide();
		}
		Visible = false;
	}
	
	void OnDisable()
	{
		// The web view lies over the whole game, so it must not outlive the title screen.
		if (Visible)
		{
			Hide();
		}
	}
	
	private bool ShouldClose(UniWebView view)
	{
		bool close = true;
		if (WebViewShouldClose != null)
		{
			foreach (Func<bool> listener in WebViewShouldClose.GetInvocationList())
			{
				if (!listener())
				{
					close = false;
				}
			}
		}
		if (close)
		{
			// The web view hides and removes itself; the next Show makes a new one.
			Visible = false;
			webView = null;
		}
		return close;
	}
}
