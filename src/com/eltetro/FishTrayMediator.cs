/*
 * Strange mediator for FishTrayView: on register it listens for the view's CLICK events and
 * initializes the view, then forwards each click's data over the cross-context dispatcher as
 * SHOW_PUZZLE until it is removed.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace com.eltetro {
    public class FishTrayMediator : EventMediator {
        [Inject]
        public FishTrayView view { get; set; }

        [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher crossContextDispatcher { get; set; }

        public override void OnRegister() {
            view.dispatcher.AddListener(InputEvent.CLICK, OnMenuItemClick);
            view.Init();
        }

        public override void OnRemove() {
            view.dispatcher.RemoveListener(InputEvent.CLICK, OnMenuItemClick);
        }

        private void OnMenuItemClick(IEvent evt) {
            crossContextDispatcher.Dispatch(MainEvent.SHOW_PUZZLE, evt.data);
        }
    }
}
