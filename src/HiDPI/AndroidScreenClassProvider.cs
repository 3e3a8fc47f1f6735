/*
 * Classifies the Android device's screen as Regular or Compact by querying Java through Unity's
 * JNI bridge. It reads screenLayout from the application's current Configuration. Only when the
 * masked size bits equal the extra-large constant does it fill a DisplayMetrics from the
 * activity's default display and check densityDpi. The constants are read from the Java classes at
 * run time rather than written as numbers. Regular is returned only for an extra-large layout
 * whose densityDpi equals one of five named density constants; every other path ends in Compact.
 */
using UnityEngine;

namespace HiDPI {
    public static class AndroidScreenClassProvider {

        public static ScreenClass ScreenClass {
            get {
                using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaClass configurationClass = new AndroidJavaClass("android.content.res.Configuration")) {
                    AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    AndroidJavaObject application = activity.Call<AndroidJavaObject>("getApplicationContext");
                    AndroidJavaObject resources = application.Call<AndroidJavaObject>("getResources");
                    AndroidJavaObject configuration = resources.Call<AndroidJavaObject>("getConfiguration");

                    // screenLayout packs several bit fields, so the size part is isolated with
                    // SCREENLAYOUT_SIZE_MASK before the comparison; comparing the raw value would
                    // fail whenever other layout flags are set.
                    int screenLayoutSizeMask = configurationClass.GetStatic<int>("SCREENLAYOUT_SIZE_MASK");
                    int screenLayoutSizeXLarge = configurationClass.GetStatic<int>("SCREENLAYOUT_SIZE_XLARGE");

                    int screenLayout = configuration.Get<int>("screenLayout");
                    bool isLargeScreen = (screenLayout & screenLayoutSizeMask) == screenLayoutSizeXLarge;

                    if (isLargeScreen) {
                        // See: http://developer.android.com/reference/android/util/DisplayMetrics.html#DENSITY_DEFAULT
                        using (AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics")) {
                            AndroidJavaObject windowManager = activity.Call<AndroidJavaObject>("getWindowManager");
                            AndroidJavaObject display = windowManager.Call<AndroidJavaObject>("getDefaultDisplay");
                            // getMetrics writes into the metrics object passed in rather than
                            // returning a new one, so densityDpi is only meaningful after this
                            // call.
                            display.Call("getMetrics", metrics);

                            // See http://developer.android.com/reference/android/util/DisplayMetrics.html#constants_1
                            int currentDensity = metrics.Get<int>("densityDpi");

                            int densityDefault = metrics.GetStatic<int>("DENSITY_DEFAULT");
                            int densityHigh = metrics.GetStatic<int>("DENSITY_HIGH");
                            int densityMedium = metrics.GetStatic<int>("DENSITY_MEDIUM");
                            int densityTv = metrics.GetStatic<int>("DENSITY_TV");
                            int densityXHigh = metrics.GetStatic<int>("DENSITY_XHIGH");

                            // Only exact matches count: an extra-large screen whose densityDpi is
                            // any value other than these five constants drops out of this block
                            // and is reported as Compact.
                            if (currentDensity == densityDefault ||
                                currentDensity == densityHigh ||
                                currentDensity == densityMedium ||
                                currentDensity == densityTv ||
                                currentDensity == densityXHigh) {
                                
                                // Android Regular devices
                                // 
                                // 720x1024 172dpi
                                // 768x1024 185dpi
                                // 800x1280 189dpi @ https://developer.android.com/training/multiscreen/screendensities.html
                                // 1536x2048 264dpi @ http://stackoverflow.com/a/19773927
                                // 1600x2560 tablet @ Google Nexus 10
                                return ScreenClass.Regular;
                            }
                        }
                    }
                }

                // Reached for every layout that is not extra-large, and for extra-large layouts
                // with an unlisted density.
                return ScreenClass.Compact;
            }
        }
    }
}
