/*
 * Memoizes the screen class from the Android provider on first read, so the JNI queries run once
 * and later reads return the stored value.
 */
using System;
using UnityEngine;

namespace HiDPI {

    public static class ScreenClassUtility {
        static Nullable<ScreenClass> cachedScreenClass;

        public static ScreenClass ScreenClass {
            get {
                if (!cachedScreenClass.HasValue) {
                    cachedScreenClass = CurrentScreenClass();
                }

                return cachedScreenClass.Value;
            }
        }

        static ScreenClass CurrentScreenClass() {
            return AndroidScreenClassProvider.ScreenClass;
        }
    }
}
