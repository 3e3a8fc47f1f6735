/*
 * Lights or darkens an object in deep water according to the nearest shining submarine light. Each
 * frame, Update picks the closest LightSubmarine that IsShining and turns its distance and beam
 * angle into an alpha. That alpha is raised toward 1 the shallower the object sits. The result
 * blends the tk2dSprite color, or else the material's _TintColor, between minColor and maxColor.
 * Crossing thresholdLitOrUnlit plays the lit or unlit animation and a short particle burst. Only
 * Refresh fills the light list, so lights created later are seen only after another refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace com.eltetro
{
    public class VisibilityDeepObject : MonoBehaviour
    {
        public bool changeAlphaOfSprite = true;


        public float maxDistance = 2000;
        public float minDistance = 500;

        public Color minColor = new Color(0.1f, 0.1f, 0.1f, 1f);
        public Color maxColor = new Color(0.75f, 0.75f, 0.75f, 1f);

        public float thresholdLitOrUnlit = 0.5f;

        private float alpha;
        private float lastAlpha;


        private float fullDarkY = -12000;

        public string AnimNameStartLit = string.Empty;
        public string AnimNameStartUnlit = string.Empty;

        public ParticleSystem FXLitUnlit;

        public float maxAngle = 75;

        private float targetAlpha;
        private float fullBrightY;


        List<LightSubmarine> lights = new List<LightSubmarine>();
        tk2dSpriteAnimator _o_animator;

        public float angleCalcOffset;

        public void Refresh()
        {
            lights.Clear();
            // Also caches the renderer's material for the tint path, so a Renderer must be
            // present.
            lights.AddRange(FindSceneObjectsOfType(typeof(LightSubmarine)) as LightSubmarine[]);
            m = GetComponent<Renderer>().material;
        }

        // Use this for initialization
        void Start()
        {
            sprite = this.GetComponent<tk2dSprite>();
            // colorsCaptured stops the later Start calls from OnEnable or Update from recapturing
            // an already dimmed color. maxColor becomes the sprite's own color, and minColor one
            // tenth of it with full alpha.
            if (sprite && !colorsCaptured)
            {
                colorsCaptured = true;
                maxColor = sprite.color;
                minColor = sprite.color * 0.1f;
                minColor.a = 1;
            }

            _o_animator = this.GetComponent<tk2dSpriteAnimator>();
            if (FXLitUnlit)
            {
                FXLitUnlit.enableEmission = false;
            }
            Refresh();
        }

        void OnEnable()
        {
            // Start also runs from here and once from Update, so it must tolerate repeated calls.
            Start();
        }

        // Update is called once per frame
        void Update()
        {
            if (!extraInit)
            {
                Start();
                extraInit = true;
            }

            bool dontUseAngles = false;
            float lightDistance = float.PositiveInfinity;
            float angle = 360;
            foreach (LightSubmarine light in lights)
            {
                if (light == null)
                {
                    continue;
                }
                if (!light.IsShining())
                {
                    continue;
                }
                // Distances are measured in the x/y plane, from a point 400 units along the
                // light's -right axis.
                Vector3 lightPos = light.transform.position + light.transform.right * -400;
                lightPos.z = 0;
                Vector3 pos = transform.position;
                pos.z = 0;
                Vector3 diff = lightPos - pos;
                float mag = diff.magnitude;
                if (mag < lightDistance)
                {
                    lightDistance = mag;
                    dontUseAngles = light.dontUseAngles;
                    // The angle is between the light's right axis and the direction from this
                    // object to the light point, shifted angleCalcOffset along that axis. Only the
                    // nearest light's angle and dontUseAngles count.
                    angle = Mathf.Abs(Vector3.Angle(light.transform.right, (lightPos + light.transform.right * angleCalcOffset - pos).normalized));
                }
            }
            // Alpha is full within minDistance and falls linearly to 0 at maxDistance: with 500
            // and 2000, a distance of 1250 gives 1 - 750/1500 = 0.5. When no light is shining,
            // lightDistance stays infinite and alpha is 0.
            if (lightDistance < maxDistance)
            {
                if (lightDistance > minDistance)
                {
                    alpha = lightDistance - minDistance;
                    alpha = 1 - alpha / (maxDistance - minDistance);
                }
                else
                {
                    alpha = 1;
                }
                if (!dontUseAngles)
                {
                    if (angle > maxAngle)
                    {
                        alpha = 0;
                    }
                    else
                    {
                        // The angle contributes a quarter of the result: alpha 0.5 at 37.5 of 75
                        // degrees gives 0.375 + 0.125 = 0.5. Beyond maxAngle the light has no
                        // effect.
                        alpha = alpha * 0.75f + (1 - angle / maxAngle) * 0.25f;
                    }
                }
            }
            else
            {
                alpha = 0;
            }

            // With fullBrightY at its default 0, brightness is depth as a fraction of 12000. At y
            // -6000 it is 0.5, so alpha cannot drop below 0.5. At y 0 or above, alpha is forced to
            // 1. From -12000 down, the floor is 0.
            float brightness = (transform.position.y - fullBrightY) / (fullDarkY - fullBrightY);
            brightness = Mathf.Clamp01(brightness);


            alpha = Mathf.Clamp(alpha, 1 - brightness, 1);

            // targetAlpha eases toward alpha at 10 times the frame time and drives the color. The
            // switch tests below use the raw alpha.
            targetAlpha = Mathf.Lerp(targetAlpha, alpha, 10 * Time.deltaTime);


            if (sprite != null)
            {
                Color t = sprite.color;
                // Color.Lerp clamps its factor to 1, so this sets the minColor/maxColor blend
                // outright rather than easing toward it.
                t = Color.Lerp(t, Color.Lerp(minColor, maxColor, targetAlpha), 20);
                if (changeAlphaOfSprite)
                {
                    // Sprite alpha eases toward the raw alpha, not toward targetAlpha.
                    t.a = Mathf.Lerp(sprite.color.a, alpha, 10 * Time.deltaTime);
                }
                sprite.color = t;
            }
            else if (this.m != null && m.HasProperty("_TintColor"))
            {
                Color t = m.GetColor("_TintColor");
                t = Color.Lerp(minColor, maxColor, targetAlpha);
                m.SetColor("_TintColor", t);
            }

            // Each crossing fires once. lastAlpha starts at 0, so the first frame above the
            // threshold plays the lit animation.
            if (lastAlpha <= thresholdLitOrUnlit && alpha > thresholdLitOrUnlit)
            {
                StartVisibility();
            }
            if (lastAlpha >= thresholdLitOrUnlit && alpha <= thresholdLitOrUnlit)
            {
                StopVisibility();
            }

            lastAlpha = alpha;
        }

        void StartVisibility()
        {
            Play2dtkAnim(AnimNameStartLit);
            if (FXLitUnlit)
            {
                FXLitUnlit.enableEmission = true;
                // Particles emit for 0.3 seconds per lit transition.
                StartCoroutine(StopParticles(0.3f));
            }
        }

        IEnumerator StopParticles(float time)
        {
            yield return new WaitForSeconds(time);
            FXLitUnlit.enableEmission = false;
        }

        void StopVisibility()
        {
            Play2dtkAnim(AnimNameStartUnlit);
        }

        /**
         * Play specific tk2dAnimation 
         */
        void Play2dtkAnim(string _animName)
        {
            // Plays only if an animator exists and has a clip with that name.
            if (_o_animator != null && _o_animator.GetClipByName(_animName) != null)
            {
                _o_animator.Play(_animName);
            }
        }

        /// <summary>
        /// Set after the first Update, so Start runs there exactly once more.
        /// </summary>
        bool extraInit;

        void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            // Editor-only marker: a red arrow with its tip 200 units above the object, pointing
            // down at it.
            Gizmos.DrawLine(transform.position + Vector3.up * 200, transform.position + Vector3.up * 1500);
            Gizmos.DrawLine(transform.position + Vector3.up * 200, transform.position + Vector3.up * 500 + Vector3.left * 200);
            Gizmos.DrawLine(transform.position + Vector3.up * 200, transform.position + Vector3.up * 500 + Vector3.right * 200);
        }

        Material m;
        tk2dSprite sprite;
        bool colorsCaptured;
    }
}
