/*
 * Starts the core by dispatching the property initialization, core camera and FPS counter events,
 * in that order.
 */
using strange.extensions.command.impl;

namespace com.eltetro {
    public class StartCoreCommand : EventCommand {
        public override void Execute() {
            dispatcher.Dispatch( CoreEvent.INIT_PROPERTIES );
            dispatcher.Dispatch( CoreEvent.ADD_CORE_CAMERAS );
            dispatcher.Dispatch( CoreEvent.ADD_FPS );
        }
   }
}
