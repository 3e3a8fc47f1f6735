// Stand-in for the UniWebView web view plug-in (not the plug-in): a plain component that keeps the URL and the insets,
// and loads and draws nothing.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	// Asked when the view wants to close; returning false keeps it open. Nothing here asks (the stand-in
	// has no back key or Done button).
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;

	private string urlValue = "";
	private UniWebViewEdgeInsets insetsValue = new UniWebViewEdgeInsets(0, 0, 0, 0);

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

	// Starts loading url; nothing is fetched here.
	public void Load()
	{
		Debug.Log("UniWebView (stand-in): load " + urlValue);
	}

	public void Show()
	{
	}

	public void Hide()
	{
	}
}
