/*
 * When CoreProperties.debug is set, adds an FPS text object on the core.ui layer under the camera
 * CoreCamera finds. A GUILayer is added to that camera first if it is missing, since GUIText needs
 * one to render.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;
 
namespace com.eltetro {
    public class AddFPSCommand : EventCommand {
        [Inject( ContextKeys.CONTEXT_VIEW )]
        public GameObject contextView { get; set; }
 
        public override void Execute() {
            if( !CoreProperties.debug ) return;
               
            // CoreCamera.ui looks up the core.uiCamera object by name, so that object must already
            // exist.
            if( CoreCamera.ui.gameObject.GetComponent<GUILayer>() == null ) {
                CoreCamera.ui.gameObject.AddComponent<GUILayer>();
            }

            GameObject fps = new GameObject("FPS"); 
            fps.layer = LayerMask.NameToLayer("core.ui");
            fps.transform.parent = CoreCamera.ui.transform;
 
            GUIText fpsCounter = fps.AddComponent<GUIText>();
            fpsCounter.font = (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
            fpsCounter.fontSize = 15;
            // GUIText places itself in viewport coordinates, so this puts the text near the
            // top-left corner.
            fpsCounter.transform.position = new Vector3( 0.01f, 0.995f, 0.0f );
            fps.AddComponent<FPS>();
        }
    }
}
