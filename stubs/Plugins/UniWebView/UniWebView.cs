// Stand-in for the UniWebView web view plug-in (not the plug-in): a plain component that keeps the URL, the insets and
// whether it is showing, and loads and draws nothing. The host or a test makes the request to close
// that the back key (Android) or the Done button (iOS) would make with SimulateCloseRequest().
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	// Asked when the view wants to close; returning false keeps it open. With no handler it closes.
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;

	private string urlValue = "";
	private UniWebViewEdgeInsets insetsValue = new UniWebViewEdgeInsets(0, 0, 0, 0);
	private bool showing;

	// The page to load.
	public string url
	{
		get { return urlValue; }
		set { urlValue = value; }
	}

	// Margins, in points, between the screen edges and the view.
	public UniWebViewEdgeInsets insets
	{
		get { return insetsValue; }
		set { insetsValue = value != null ? value : new UniWebViewEdgeInsets(0, 0, 0, 0); }
	}

	// Whether the view is on screen (stand-in state for the host and tests).
	public bool Showing
	{
		get { return showing; }
	}

	// Starts loading url; nothing is fetched here.
	public void Load()
	{
		Debug.Log("UniWebView (stand-in): load " + urlValue);
	}

	public void Show()
	{
		showing = true;
	}

	public void Hide()
	{
		showing = false;
	}

	// The request to close: the handler decides; when it agrees (or there is none) the view hides
	// and removes itself, as the plug-in does. Returns whether it closed.
	public bool SimulateCloseRequest()
	{
		bool close = true;
		if (OnWebViewShouldClose != null)
		{
			close = OnWebViewShouldClose(this);
		}
		if (close)
		{
			Hide();
			Destroy(this);
		}
		return close;
	}
}
