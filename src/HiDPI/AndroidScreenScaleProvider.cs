/*
 * Returns Android's logical display density for the default display: getMetrics fills a new
 * DisplayMetrics in place, and its float density field is read back. That field is the scale
 * relative to the 160 dpi baseline, for example 2.0 for the 320 dpi bucket.
 */
using UnityEngine;

namespace HiDPI {
    public static class AndroidScreenScaleProvider {

        public static float ScreenScale {
            get {
                using (AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics"))
                using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                    AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    AndroidJavaObject windowManager = activity.Call<AndroidJavaObject>("getWindowManager");
                    AndroidJavaObject display = windowManager.Call<AndroidJavaObject>("getDefaultDisplay");

                    display.Call("getMetrics", metrics);
                    return metrics.Get<float>("density");
                }
            }
        }
    }
}
