/*
 * When CoreProperties.debug is set, adds an orthographic camera named core.uiCamera under the
 * injected context view; it draws only the core.ui layer, on top of other cameras.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;
 
namespace com.eltetro {
    public class AddCoreCamerasCommand : EventCommand {
        [Inject( ContextKeys.CONTEXT_VIEW )]
        public GameObject contextView { get; set; }

        public override void Execute() {
            if( !CoreProperties.debug ) return;

            AddCoreUiCamera();
        }
        private void AddCoreUiCamera() {
            GameObject uiCameraObject = new GameObject( "core.uiCamera" );
            Camera uiCamera = uiCameraObject.AddComponent<Camera>();
         
            uiCamera.orthographic   = true;
            // Depth 100 renders after cameras of lower depth, and clearing only depth keeps their
            // image beneath the UI.
            uiCamera.depth          = 100;
            uiCamera.clearFlags     = CameraClearFlags.Depth;
            // Bitmask with only the core.ui layer's bit set.
            uiCamera.cullingMask    = 1 << LayerMask.NameToLayer("core.ui");

            uiCameraObject.transform.parent = this.contextView.transform;   
        }
    }
}
