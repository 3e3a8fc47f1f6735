/*
 * Memoizes the display density in a nullable static: the first read queries the provider and later
 * reads reuse it, so changes after that are not seen.
 */
using System;
using UnityEngine;

namespace HiDPI {

    public static class ScreenScaleUtility {

        static Nullable<float> cachedScale;

        public static float Scale {
            get {
                if (!cachedScale.HasValue) {
                    cachedScale = CurrentScale();
                }

                return cachedScale.Value;
            }
        }

        static float CurrentScale() {
            return AndroidScreenScaleProvider.ScreenScale;
        }
    }
}
