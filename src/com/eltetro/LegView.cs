/*
 * Mediated leg view with a rotation field, an empty init hook and an empty physics-step callback.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace com.eltetro
{
    public class LegView : EventView
    {

        private float rotateValue;
        
        internal void init()
        {
        }

        void FixedUpdate()
        {
        }
    }
}
