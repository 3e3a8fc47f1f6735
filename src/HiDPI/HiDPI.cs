/*
 * Exposes the cached screen scale and screen class through HiDPIScreen, and wraps a sprite path in
 * HiDPISprite so it resolves to the Sprite variant for the device scale. ScaledPathFromPath puts
 * an "@<scale>x" tag into a path using HiDPIRegistry's DeviceScale. ScaledSpriteForPath tries that
 * path, then lower whole scales, then the untagged path. innerSprite loads on first read or when
 * m_Dirty is set, caches the result and logs a single warning when it had to fall back. Implicit
 * conversions let a HiDPISprite stand where a bool or Sprite is expected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;
using System.Linq;

namespace HiDPI {
    public static class HiDPIScreen {
        //
        // Screen scale
        //
        public static float Scale {
            get {
                return ScreenScaleUtility.Scale;
            }
        }

        /// <summary>
        /// Rounds half up by truncating and then checking the fraction: 1.5 gives 2, 2.49 gives 2,
        /// and 0.75 gives 1.
        /// </summary>
        public static float RoundedScale {
            get {
                float scale = Scale;
                float intScale = (int)scale;

                if (scale - intScale >= .5f) {
                    return intScale + 1;
                } else {
                    return intScale;
                }
            }
        }

        //
        // Screen class
        //
        public static ScreenClass ScreenClass {
            get {
                return ScreenClassUtility.ScreenClass;
            }
        }
    }

    [Serializable]
    public class HiDPISprite {

        //
        // Inner sprite
        //
        [NonSerialized]
        Sprite m_innerSprite;

        /// <summary>
        /// Set once a missing or fallback sprite has been logged, so the warning appears only once
        /// per instance. It is not serialized, so a deserialized instance starts at false.
        /// </summary>
        [NonSerialized]
        bool m_resourceUnavailable;

        /// <summary>
        /// Untagged base path; any scale tag in it is replaced when a variant is resolved.
        /// </summary>
        public string m_spritePath;

        /// <summary>
        /// Setting this forces the next innerSprite read to resolve again, even when a sprite is
        /// already cached; the getter clears it.
        /// </summary>
        public bool m_Dirty;

        //
        // Access to data of inner sprite
        //
        public float pixelsPerUnit {
            // Like the accessors below, this reads innerSprite, which can trigger a load, and
            // returns a zero or empty value when no sprite resolves.
            get {
                if (innerSprite != null) {
                    return innerSprite.pixelsPerUnit;
                } else {
                    return 0f;
                }
            }
        }

        public string name {
            get {
                if (innerSprite != null) {
                    return innerSprite.name;
                } else {
                    return string.Empty;
                }
            }
        }

        public Rect rect {
            get {
                if (innerSprite != null) {
                    return innerSprite.rect;
                } else {
                    return Rect.MinMaxRect(0f, 0f, 0f, 0f);
                }
            }
        }

        public Vector4 border {
            get {
                if (innerSprite != null) {
                    return innerSprite.border;
                } else {
                    return Vector4.zero;
                }
            }
        }

        public bool ResourceAvailable {
            get {
                return !m_resourceUnavailable;
            }
        }

        /// <summary>
        /// Example with DeviceScale 2: "UI/button@1x" becomes "UI/button@2x", and "UI/button"
        /// becomes "UI/button@2x". forcedScale overrides the device scale. Default float formatting
        /// writes 2 as "2", not "2.0".
        /// </summary>
        public static string ScaledPathFromPath(string path, float? forcedScale = null) {
            float displayScale = HiDPIRegistry.SharedInstance.DeviceScale;

            if (forcedScale.HasValue) {
                displayScale = forcedScale.Value;
            }

            string resultPath = path;
            var scaleTagMatches = Regex.Match(resultPath, @"@[0-9]+(\.[0-9]+)?x");
            var matchCount = 0;
            while (scaleTagMatches.Success) {
                resultPath = resultPath.Remove(scaleTagMatches.Index, scaleTagMatches.Length);
                resultPath = resultPath.Insert(scaleTagMatches.Index, string.Format("@{0}x", displayScale));

                scaleTagMatches = scaleTagMatches.NextMatch();
                matchCount += 1;
            }

            // A path without any scale tag gets the tag appended at its end.
            if (matchCount == 0) {
                resultPath += string.Format("@{0}x", displayScale);
            }

            return resultPath;
        }

        /// <summary>
        /// Carries the resolved sprite together with the path and scale that produced it. scale is
        /// null when the untagged base path was used, and displayScalePath is always the first path
        /// tried.
        /// </summary>
        public struct ScaledSpriteResult {

            public Sprite sprite;

            public bool isFallbackSprite;

            public string displayScalePath;

            public string spritePath;

            public float? scale;

            public static implicit operator Sprite (ScaledSpriteResult result) {
                return result.sprite;
            }
        }

        public static ScaledSpriteResult ScaledSpriteForPath(string path, bool allowFallback) {

            float displayScale = HiDPIRegistry.SharedInstance.DeviceScale;
            // Stays at the device scale when the first lookup succeeds.
            float? scale = displayScale;

            var isFallbackSprite = false;

            var displayScalePath = ScaledPathFromPath(path);
            var sprite = SpriteFromPath(displayScalePath);

            var resultPath = displayScalePath;

            if (sprite == null) {
                if (allowFallback) {
                    // If our display scale is 2x and a resource is not available, we fallback first to 1x ...
                    for (var fallbackScale = (float)Math.Round(displayScale - 1f); fallbackScale > 0f; fallbackScale = (float)Math.Round(fallbackScale - 1f)) {

                        var scaledResourcePath = ScaledPathFromPath(path, fallbackScale);
                        var fallbackSprite = SpriteFromPath(scaledResourcePath);

                        if (fallbackSprite != null) {
                            sprite = fallbackSprite;
                            isFallbackSprite = true;

                            scale = fallbackScale;
                            resultPath = scaledResourcePath;

                            break;
                        }
                    }

                    // .. and eventually back to the resource originally set
                    if (sprite == null) {
                        sprite = SpriteFromPath(path);

                        resultPath = path;
                        isFallbackSprite = true;
                        scale = null;
                    }
                }
            }

            return new ScaledSpriteResult {
                sprite = sprite,
                isFallbackSprite = isFallbackSprite,
                displayScalePath = displayScalePath,
                spritePath = resultPath,
                scale = scale
            };
        }

        // Original sprite that was passed
        public Sprite innerSprite {
            get {
                // We allow fallback for sprites (if display scale is not available in sprite atlas)
                if ((m_innerSprite == null && !string.IsNullOrEmpty(m_spritePath)) || m_Dirty) {
                    var spriteResult = ScaledSpriteForPath(m_spritePath, allowFallback: true);
                    var sprite = spriteResult.sprite;

                    // Warns both when nothing was found and when only a fallback was found, so
                    // ResourceAvailable turns false even though a fallback sprite is in use.
                    if (sprite == null || spriteResult.isFallbackSprite) {
                        // Log our precious missing resource
                        if (!string.IsNullOrEmpty(m_spritePath) && !m_resourceUnavailable) {
                            var displayScale = HiDPIRegistry.SharedInstance.DeviceScale;
                            var scaledPath = spriteResult.displayScalePath;
                            var spritePath = spriteResult.spritePath;
                            var scale = spriteResult.scale;

                            var scaleLog = string.Format("Could not load sprite variant for current display scale {0}x", displayScale);
                            var pathLog = string.Format("Could not load sprite at path: {0}", scaledPath);
                            // A null scale means the untagged base path was used; otherwise a
                            // lower-scale variant was.
                            var messageLog = !scale.HasValue ? "falling back to the sprite that was originally set in the HiDPIImage component: " + m_spritePath : "falling back to sprite: " + spritePath;

                            Debug.LogWarningFormat("{0}, {1}\n{2}", scaleLog, messageLog, pathLog);
                            m_resourceUnavailable = true;
                        }
                    }

                    // A null result is stored too. Because m_innerSprite stays null while the path
                    // is non-empty, the next read tries again, without a second warning.
                    m_innerSprite = sprite;
                    m_Dirty = false;
                }

                return m_innerSprite;
            }
            // Assigns directly without clearing m_Dirty, so a pending dirty flag replaces this
            // sprite on the next read.
            set {
                m_innerSprite = value;
            }
        }

        public HiDPISprite() {}

        //
        // Static constructor for HiDPISprite
        //
        public static HiDPISprite FromPath(string path) {

            // Validation goes through the registry; the sprite itself is not loaded until
            // innerSprite is first read.
            if (!HiDPIRegistry.SharedInstance.ValidSpritePath(path)) {
                throw new ArgumentException("`Path` must be of format: <PackingTag>/<SpriteName>");
            }

            var newHiDpiSprite = new HiDPISprite();
            newHiDpiSprite.m_spritePath = path;
            return newHiDpiSprite;
        }

        public static Sprite SpriteFromPath(string path) {
            return HiDPIRegistry.SharedInstance.SpriteFromPath(path);
        }

        /// <summary>
        /// Only checks the wrapper reference, so it is true even when no sprite resolves.
        /// </summary>
        public static implicit operator bool(HiDPISprite sprite) {
            return sprite != null;
        }

        /// <summary>
        /// Reading innerSprite here can trigger the lazy load and its warning.
        /// </summary>
        public static implicit operator Sprite(HiDPISprite sprite) {
            return sprite != null ? sprite.innerSprite : null;
        }

        /// <summary>
        /// Wraps an existing sprite with no path, so it stays as given unless m_Dirty is set.
        /// </summary>
        public static explicit operator HiDPISprite(Sprite sprite) {
            HiDPISprite hiDPISprite = new HiDPISprite();
            hiDPISprite.m_innerSprite = sprite;
            return hiDPISprite;
        }
    }
}
