/*
 * Command that waits five seconds and then dispatches MainEvent.DELAYED_START.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;

namespace com.eltetro
{
    public class DelayStartCommand : EventCommand
    {

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        private const float SECONDS_DELAYED = 5f;

        public override void Execute()
        {
            // Retain keeps the command alive after Execute returns so the coroutine can still
            // dispatch, and the Release at its end lets it go.
            Retain();
            CoroutineUtil.StartCoroutine(DelayStart(), false);
        }

        private IEnumerator DelayStart()
        {
            yield return new WaitForSeconds(SECONDS_DELAYED);
            dispatcher.Dispatch(MainEvent.DELAYED_START);
            Release();
        }
    }
}
