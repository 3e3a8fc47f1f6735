/*
 * A bubble that pops when touched. The first input-down marks it clicked, runs the base
 * InputDetectable handling and starts a 0.25 s timer that destroys the object. Later presses are
 * ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;

namespace com.eltetro
{
    public class PopBubble : InputDetectable
    {
        private bool bClicked = false;

        void Start()
        {

        }

        protected override void OnInputDown()
        {
            // The guard makes the base handling and the coroutine run only once per bubble.
            if (bClicked) return;

            bClicked = true;

            base.OnInputDown();

            StartCoroutine("PopMe");

        }

        void FixedUpdate()
        {
            if (bClicked)
            {
                // Grows 10% per physics step. At Unity's default 0.02 s step, that is about 12
                // steps before destruction, roughly 1.1^12 ≈ 3.1 times the size.
                transform.localScale *= 1.1f;
            }
        }

        private IEnumerator PopMe()
        {
            yield return new WaitForSeconds(0.25f);

            Destroy(gameObject);
        }
    }

}
