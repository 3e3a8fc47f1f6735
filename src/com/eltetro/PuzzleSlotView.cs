/*
 * Pulses a hint highlight on a puzzle slot: after setHintEnabled, Update oscillates the shader
 * glow alpha and blends the override colour from the mesh's first vertex colour toward white, but
 * only while a partner piece is assigned.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace com.eltetro {
    public class PuzzleSlotView : EventView {
        public PuzzlePieceView partnerPiece;

        Color glowControl;

        public PuzzlePieceVO data
        {
            get;
            set;
        }

        float glowLevel;
        bool showHint;
        float whiteLevel = 1f;
        float phaseCounter;
        public float storeZ;
        Color initColor;
        Color overrideColor;

        public void setHintEnabled(bool hintset) {
            this.showHint = hintset;
            Mesh theMesh = GetComponent<MeshFilter>().mesh;
            // The mesh must have vertex colours, because the first one is read here as the base
            // colour that the pulse blends from.
            this.initColor = theMesh.colors[0];
            GetComponent<Renderer>().material.SetFloat("_OverrideTKColor", 1f);
        }

        protected override void Start()
        {
            this.glowControl = new Color(1f,1f,1f,0f);
            this.overrideColor = new Color(1f,1f,1f,1f);
        }

        void Update() {
            if (this.partnerPiece != null) {
                if (showHint) {
	                // The phase gains 3.5 per second and wraps at 2, which is one full sine period
	                // because the sine uses phase*π, so a pulse lasts about 0.57 s.
	                this.phaseCounter += Time.deltaTime*3.5f;
	                if (this.phaseCounter > 2f) {
	                    this.phaseCounter = 0f;
	                }
	                float testval = 0.5f + 0.5f*Mathf.Sin(phaseCounter*Mathf.PI);
	                    // The glow alpha is the same 0..1 pulse scaled to at most 0.3; at phase
	                    // 0.5 the pulse is 1, giving alpha 0.3 and a fully white colour.
	                    this.glowControl.a = (0.5f + 0.5f*Mathf.Sin(phaseCounter*Mathf.PI))*0.3f;
	                overrideColor.r = this.initColor.r + (this.whiteLevel-this.initColor.r)*testval;
	                overrideColor.g = this.initColor.g + (this.whiteLevel-this.initColor.g)*testval;
	                overrideColor.b = this.initColor.b + (this.whiteLevel-this.initColor.b)*testval;
	                overrideColor.a = this.initColor.a;
	                GetComponent<Renderer>().material.SetColor("_GlowColorMult",this.glowControl);
	                GetComponent<Renderer>().material.SetColor("_OverrideColor",this.overrideColor);
	            }
            }
        }



    }
}
