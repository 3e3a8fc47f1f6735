/*
 * Component that turns Unity's trigger enter and exit callbacks on its object into events on its
 * own dispatcher. Each event carries a CollisionEventData with the other collider and this
 * object's collider.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;

namespace com.eltetro
{
    public class CollisionTriggerable : MonoBehaviour
    {
        protected IEventDispatcher _dispatcher;
        /// <summary>
        /// Created on first access, so listeners and the trigger callbacks share one dispatcher per
        /// component.
        /// </summary>
        public IEventDispatcher dispatcher
        {
            get
            {
                if (_dispatcher == null)
                {
                    _dispatcher = new EventDispatcher();
                }
                return _dispatcher;
            }
        }

        void OnTriggerEnter(Collider other)
        {
            CollisionEventData data = new CollisionEventData(other, GetComponent<Collider>());
            dispatcher.Dispatch(CollisionEvent.TRIGGER_ENTER, data);
        }

        void OnTriggerExit(Collider other)
        {
            CollisionEventData data = new CollisionEventData(other, GetComponent<Collider>());
            dispatcher.Dispatch(CollisionEvent.TRIGGER_EXIT, data);
        }
    }
}
