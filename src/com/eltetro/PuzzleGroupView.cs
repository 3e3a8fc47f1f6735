/*
 * Holds glow parameters for a puzzle group view: Start sets the glow colour to opaque white, and
 * glowDing requests a glow from 1 down to 0 over one second with curve exponent 2.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace com.eltetro {
    public class PuzzleGroupView : EventView {

        Color glowControl;
        float glowProgress;
        float glowTimeStart;
        float glowTime;
        float glowValStart;
        float glowValEnd;
        float glowCurve;

        public PuzzleGroupView () {}

        protected override void Start()
        {
            this.glowControl = new Color(1f,1f,1f,1f);
        }

        public void glowDing () {
            this.doGLow(1f,0f,1f,2f);
        }

        public void doGLow(float start,float end,float time,float curve) {
        }

        void Update()
        {
        }

    }
}
