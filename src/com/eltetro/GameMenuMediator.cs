/*
 * Bridges menu clicks to the rest of the app by forwarding the view's CLICK events as SHOW_PUZZLE
 * on the cross-context dispatcher. The listener is added in OnRegister and removed in OnRemove, so
 * the two stay paired.
 */
using UnityEngine;
using Assets.scripts.game.view.menu;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;

namespace com.eltetro
{
    public class GameMenuMediator : EventMediator
    {
        [Inject]
        public GameMenuView view { get; set; }

        [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher crossContextDispatcher { get; set; }

        public override void OnRegister()
        {
            view.dispatcher.AddListener(InputEvent.CLICK, OnMenuItemClick);
        }

        public override void OnRemove()
        {
            view.dispatcher.RemoveListener(InputEvent.CLICK, OnMenuItemClick);
        }

        void OnMenuItemClick(IEvent evt)
        {
            // The event data passes through unchanged, so whatever the view placed there becomes
            // the SHOW_PUZZLE payload.
            crossContextDispatcher.Dispatch(MainEvent.SHOW_PUZZLE, evt.data);
        }
    }
}
