/*
 * Runs two time-based effects on a puzzle piece: a damped scale bounce and a shader glow fade.
 * DoBounce and DoGLow only record the start time, duration and shape and set their progress to 0.
 * Update then advances each effect while its progress lies in [0,1), using real time since
 * startup. A progress of -1 marks an effect as idle, and when an effect finishes Update restores
 * the scale or turns off the shader colour override.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace com.eltetro {
    public class PuzzlePieceView : EventView {

        float bouncePos;
        float bounceTimeStart;
        float bounceTime;

        float bounceFreq;
        float bounceStart;
        float bounceAmp;

        /// <summary>
        /// -1 means no bounce is running; Update animates only while this lies in [0,1).
        /// </summary>
        float bounceProgress = -1;

        Vector3 scaleInitVal;
        Color colorOverride;
        Color glowControl;
        float glowProgress;
        float glowTimeStart;
        float glowTime;
        float glowValStart;
        float glowValEnd;
        float glowCurve;

        public Vector3 FinalScale
        {
            get;
            set;
        }

        public Vector3 SlotScale
        {
            get;
            set;
        }

        public PuzzlePieceVO data
        {
            get;
            set;
        }

        public GameObject partnerSlot;

        // Use this for initialization
        protected override void Start () {
            this.glowControl = new Color(1f,1f,1f,1f);
            this.colorOverride = new Color(1f,1f,1f,1f);
        }

        public void SetHintEnabled(bool hintset) {
        }

        public void DropBounce() {
            DoBounce(0.1f,2f,0.3f);
        }

       public void DoBounce(float amp,float freq,float time) {
        // The bounce scales relative to FinalScale, so FinalScale must be set first, and Update
        // restores exactly this value at the end.
        scaleInitVal = this.FinalScale;
        bounceTime = time;
        bounceTimeStart = Time.realtimeSinceStartup;
        bounceAmp = amp;
        bounceFreq = freq;
        bounceProgress = 0f;
    }

    public void DoBlink()
    {
        this.DoGLow(0.8f,0f,0.2f,4f);
    }

    public void DoGLow(float start,float end,float time,float curve) {
        glowTime = time;
        glowTimeStart = Time.realtimeSinceStartup;

        this.glowValStart = start;
        this.glowValEnd = end;
        this.glowCurve = curve;

        this.glowProgress = 0f;

        // Turns on the shader colour override for the duration of the glow; Update turns it off
        // when the glow ends.
        GetComponent<Renderer>().material.SetFloat("_OverrideTKColor", 1f);
        GetComponent<Renderer>().material.SetColor("_OverrideColor",this.colorOverride);
    }

    void Update()
    {
        if ((this.bounceProgress < 1f) && (this.bounceProgress >= 0f)) {
            this.bounceProgress = (Time.realtimeSinceStartup-this.bounceTimeStart)/this.bounceTime;
            // The factor is 1 minus a sine whose amplitude shrinks by (1 - p²); for DropBounce
            // (amp 0.1, freq 2) at p = 0.125 the sine is sin(π/2) = 1, so the factor is 1 -
            // 0.1*0.984 ≈ 0.90.
            float final = 1f - bounceAmp * (1f - bounceProgress*bounceProgress)*Mathf.Sin(bounceProgress*2f*Mathf.PI*this.bounceFreq);
            transform.localScale = this.scaleInitVal*final;
            if ((this.bounceProgress >= 1f) || (this.bounceProgress <= 0f)) {
                transform.localScale = this.scaleInitVal;
                this.bounceProgress = -1f;
            }
        }

        if ((this.glowProgress < 1f) && (this.glowProgress >= 0f)) {
            // Progress is elapsed/duration raised to glowCurve; with DoBlink (0.8 to 0, curve 4),
            // at half time progress is 0.0625 and alpha is 0.8 - 0.8*0.0625 = 0.75, so the fade
            // stays bright and drops late.
            this.glowProgress = Mathf.Pow( (Time.realtimeSinceStartup-this.glowTimeStart)/this.glowTime, this.glowCurve);
            this.glowControl.a = this.glowValStart + (this.glowValEnd-this.glowValStart)*this.glowProgress;
            this.colorOverride.a = this.glowControl.a;
            if ((this.glowProgress >= 1f) || (this.glowProgress <= 0f)) {
                // On completion alpha is forced to 0 rather than glowValEnd.
                this.glowControl.a = 0f;
                this.colorOverride.a = 0f;
                this.glowProgress = -1f;
                GetComponent<Renderer>().material.SetFloat("_OverrideTKColor", 0f);
            }
            GetComponent<Renderer>().material.SetColor("_GlowColorMult",this.glowControl);
            GetComponent<Renderer>().material.SetColor("_OverrideColor",this.colorOverride);
        }

    }        

    }
}
