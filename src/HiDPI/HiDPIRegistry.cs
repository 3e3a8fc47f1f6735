using System.Collections.Generic;
using UnityEngine;

namespace HiDPI {
    /// <summary>
    /// Knows the scale of the device's display and finds the sprites of each scale: a sprite path
    /// has the form "&lt;PackingTag&gt;/&lt;SpriteName&gt;" (scale variants carry an "@2x" tag) and
    /// is loaded from Resources; a path that holds nothing gives null, so callers can fall back to
    /// another scale.
    /// </summary>
    public class HiDPIRegistry {
        // The long side, in pixels, of a display drawn at scale 1 (1024x768).
        const float ReferenceLongSide = 1024f;

        static HiDPIRegistry sharedInstance;

        public static HiDPIRegistry SharedInstance {
            get {
                if (sharedInstance == null) {
                    sharedInstance = new HiDPIRegistry();
                }

                return sharedInstance;
            }
        }

        // Sprites already loaded, by path. Misses are not kept, so a resource that appears later
        // is still found.
        readonly Dictionary<string, Sprite> loadedSprites = new Dictionary<string, Sprite>();

        HiDPIRegistry() {}

        /// <summary>
        /// Pixels per point of the display. Android reports its display density; elsewhere, and
        /// when no density is known, the scale follows the screen size: the long side over 1024,
        /// rounded, at least 1. Read anew each time, so a changed screen is followed.
        /// </summary>
        public float DeviceScale {
            get {
                if (Application.platform == RuntimePlatform.Android) {
                    float density = ScreenScaleUtility.Scale;
                    if (density > 0f) {
                        return density;
                    }
                }

                return ScaleForScreen(Screen.width, Screen.height);
            }
        }

        static float ScaleForScreen(int width, int height) {
            float longSide = Mathf.Max(width, height);
            return Mathf.Max(1f, Mathf.Round(longSide / ReferenceLongSide));
        }

        /// <summary>
        /// Whether the path has the form "&lt;PackingTag&gt;/&lt;SpriteName&gt;": at least two
        /// parts, none of them empty.
        /// </summary>
        public bool ValidSpritePath(string path) {
            if (string.IsNullOrEmpty(path)) {
                return false;
            }

            string[] parts = path.Split('/');
            if (parts.Length < 2) {
                return false;
            }

            foreach (string part in parts) {
                if (part.Trim().Length == 0) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The sprite at the Resources path, or null when the path is not valid or holds nothing.
        /// </summary>
        public Sprite SpriteFromPath(string path) {
            if (!ValidSpritePath(path)) {
                return null;
            }

            Sprite sprite;
            if (loadedSprites.TryGetValue(path, out sprite) && sprite != null) {
                return sprite;
            }

            // The untyped load answers null for a path without a resource, which tells a missing
            // scale variant apart from a present one.
            if (Resources.Load(path) == null) {
                return null;
            }

            sprite = Resources.Load<Sprite>(path);
            if (sprite != null) {
                loadedSprites[path] = sprite;
            }

            return sprite;
        }
    }
}
