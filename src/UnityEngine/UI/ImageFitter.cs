using HiDPI;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace UnityEngine.UI
{
    internal static class SetPropertyUtility
    {
        /// <summary>
        /// Returns true only when the value actually changed, letting callers skip a relayout on a
        /// no-op assignment.
        /// </summary>
        public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
        {
            if (currentValue.Equals(newValue))
                return false;

            currentValue = newValue;
            return true;
        }
    }

    /// <summary>
    /// A component that can aspect fit a sprite inside a parent or instead control its parent's size based on the aspect ratio.
    /// </summary>
    /// <remarks>
    /// This same component can be setup to either fit an image with its aspect ratio inside its parent while maintaing its aspect ratio (Fit In Parent), 
    /// fill all of its parent while maintaing its aspect ratio (Envelop In Parent), control its height based on its width while maintaing its aspect ratio
    /// (Width Controls Height) or control its width based on its height while maintaing its aspect ratio (Height Controls Width)
    /// </remarks>
    [AddComponentMenu("Layout/Image Fitter"), RequireComponent(typeof(RectTransform)), ExecuteInEditMode]
    public class ImageFitter : UIBehaviour, ILayoutSelfController
    {
        /// <summary>
        /// The modes that can be applied to the Fitter
        /// </summary>
        public enum AspectMode
        {
            /// <summary>
            /// Aspect setting will not be enforced/changed
            /// </summary>
            None,
            /// <summary>
            /// The width drives the height to keep the sprite's aspect ratio
            /// </summary>
            WidthControlsHeight,
            /// <summary>
            /// The height drives the width to keep the sprite's aspect ratio
            /// </summary>
            HeightControlsWidth,
            /// <summary>
            /// Fits inside the parent while keeping the sprite's aspect ratio
            /// </summary>
            FitInParent, 
            /// <summary>
            /// Covers the whole parent while keeping the sprite's aspect ratio
            /// </summary>
            EnvelopeParent    
        }

        [SerializeField] private AspectMode m_AspectMode = AspectMode.None;

        [System.NonSerialized] private RectTransform m_Rect;
        private RectTransform rectTransform
        {
            get
            {
                if (m_Rect == null)
                    m_Rect = GetComponent<RectTransform>();
                return m_Rect;
            }
        }
        [System.NonSerialized] private Image m_Image;
        /// <summary>
        /// Null when the object has no Image. aspectRatio then falls back to 1.
        /// </summary>
        private Image image
        {
            get
            {
                if (m_Image == null)
                    m_Image = GetComponent<Image>();
                return m_Image;
            }
        }
        /// <summary>
        /// Marks the properties this component drives as not editable in the inspector. It is
        /// cleared before each update, so a mode change releases properties no longer driven.
        /// </summary>
        private DrivenRectTransformTracker m_Tracker;

        protected ImageFitter() { }

        /// <summary>
        /// The current aspect mode that this ImageFitter is using.
        /// </summary>
        public AspectMode aspectMode { get { return m_AspectMode; } set { if (SetPropertyUtility.SetStruct(ref m_AspectMode, value)) SetDirty(); } }

        /// <summary>
        /// The current ratio being forced by this ImageFitter
        /// </summary>
        public float aspectRatio
        {
            get
            {
                if (image == null || image.sprite == null)
                    return 1;
                var sprite = image.sprite.rect;

                // Sprite rect width over height: a 200x100 sprite gives 2. A zero-height rect
                // divides by zero.
                return sprite.width / image.sprite.rect.height;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Re-applies on enable, so a mode set while disabled takes effect.
            SetDirty();
        }

        protected override void OnDisable()
        {
            // Releases the driven properties so they can be edited again, and requests a rebuild
            // so the layout reflects the change.
            m_Tracker.Clear();
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            // Re-fits whenever this rect's size changes.
            UpdateRect();
        }

        private void UpdateRect()
        {
            // While inactive or disabled, the rect is left untouched.
            if (!IsActive())
                return;

            m_Tracker.Clear();

            switch (m_AspectMode)
            {
                case AspectMode.HeightControlsWidth:
                    {
                        m_Tracker.Add(this, rectTransform, DrivenTransformProperties.SizeDeltaX);
                        // For example, height 100 with ratio 2 gives width 200.
                        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTransform.rect.height * aspectRatio);
                        break;
                    }
                case AspectMode.WidthControlsHeight:
                    {
                        m_Tracker.Add(this, rectTransform, DrivenTransformProperties.SizeDeltaY);
                        // For example, width 300 with ratio 1.5 gives height 200.
                        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectTransform.rect.width / aspectRatio);
                        break;
                    }
                case AspectMode.FitInParent:
                case AspectMode.EnvelopeParent:
                    {
                        m_Tracker.Add(this, rectTransform,
                            DrivenTransformProperties.Anchors |
                            DrivenTransformProperties.AnchoredPosition |
                            DrivenTransformProperties.SizeDelta);
                        // Anchors are stretched to the whole parent and centred, so sizeDelta
                        // becomes an offset from the parent's size.
                        rectTransform.anchorMin = Vector2.zero;
                        rectTransform.anchorMax = Vector2.one;
                        rectTransform.anchoredPosition = Vector2.zero;
                        Vector2 sizeDelta = Vector2.zero;
                        Vector2 parentSize = GetParentSize();
                        // For a parent 400x100 and ratio 2, the comparison is true. FitInParent
                        // then takes the else branch and gives 200x100, which fits inside.
                        // EnvelopeParent takes the first branch and gives 400x200, which covers
                        // the parent.
                        if ((parentSize.y * aspectRatio < parentSize.x) ^ (m_AspectMode == AspectMode.FitInParent))
                        {
                            // The width stays equal to the parent's, and only the height is
                            // offset.
                            sizeDelta.y = GetSizeDeltaToProduceSize(parentSize.x / aspectRatio, 1);
                        }
                        else
                        {
                            sizeDelta.x = GetSizeDeltaToProduceSize(parentSize.y * aspectRatio, 0);
                        }
                        rectTransform.sizeDelta = sizeDelta;
                        break;
                    }
            }
        }

        private float GetSizeDeltaToProduceSize(float size, int axis)
        {
            // With stretched anchors, sizeDelta is the target size minus the parent's span on that
            // axis. A target of 200 in a parent of 400 with anchors 0 to 1 gives -200.
            return size - GetParentSize()[axis] * (rectTransform.anchorMax[axis] - rectTransform.anchorMin[axis]);
        }

        private Vector2 GetParentSize()
        {
            RectTransform parent = rectTransform.parent as RectTransform;
            // Unity's bool conversion treats a destroyed parent as absent too. Sizes are then
            // computed against zero.
            if (!parent)
                return Vector2.zero;
            return parent.rect.size;
        }

        #region Layout_Self_Functionality

        /// <summary>
        /// Method called by the layout system.<para />
        /// Has no effect
        /// </summary>
        public virtual void SetLayoutHorizontal() { }

        /// <summary>
        /// Method called by the layout system.<para />
        /// Has no effect
        /// </summary>
        public virtual void SetLayoutVertical() { }

        #endregion

        /// <summary>
        /// Function that re-applies the on screen layout of the element to fit the specified aspect ratio.
        /// </summary>
        protected void SetDirty()
        {
            if (!IsActive())
                return;

            UpdateRect();
        }
    }
}
