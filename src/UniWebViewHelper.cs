using UnityEngine;

public class UniWebViewHelper
{
    /// <summary>
    /// In pixels, as Unity reports them.
    /// </summary>
    public static int screenHeight
    {
        get
        {
            return Screen.height;
        }
    }

    public static int screenWidth
    {
        get
        {
            return Screen.width;
        }
    }

    //Note that if you want to convert a rect with another scale setting to use as content margin insets,
    //you can use it directly. But if your rect is in a different screen resolution, you need to multiply
    //this value to find the actually points which Unity should use. You can the multiply your needed rect
    //with this static number to get to right value for Unity.
    public static int screenScale
    {
        get
        {
            // Unity will do scale automatically for iOS and WP8, so do not scale here.
            return 1;
        }
    }


	public static string streamingAssetURLForPath(string path)
	{
		return "file:///android_asset/" + path;
	}
}
