/*
 * Base component that republishes the InputItem's down, up, click, release and update callbacks as
 * InputEvent events on its own dispatcher, with itself as the payload. The handlers are attached
 * in OnEnable and detached in OnDisable, so a disabled object dispatches nothing. Subclasses
 * override the OnInput methods and must call base to keep these events firing, as Draggable does.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.dispatcher.api;

namespace com.eltetro
{
    public class InputDetectable : InputItem
    {
        public InputDetectable()
        {
        }

        protected IEventDispatcher _dispatcher;
        /// <summary>
        /// Created on first access, so every listener of one component shares the same dispatcher.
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

        /// <summary>
        /// A subclass overriding OnEnable or OnDisable must call base, or these handlers are never
        /// attached or never removed.
        /// </summary>
        protected virtual void OnEnable()
        {
            OnDown += OnInputDown;
            OnUp += OnInputUp;
            OnClick += OnInputClick;
            OnRelease += OnInputRelease;
            OnUpdate += OnInputUpdate;
        }

        protected virtual void OnDisable()
        {
            OnDown -= OnInputDown;
            OnUp -= OnInputUp;
            OnClick -= OnInputClick;
            OnRelease -= OnInputRelease;
            OnUpdate -= OnInputUpdate;
        }

        protected virtual void OnInputDown()
        {
            dispatcher.Dispatch(InputEvent.DOWN, this);
        }

        protected virtual void OnInputUp()
        {
            dispatcher.Dispatch(InputEvent.UP, this);
        }

        protected virtual void OnInputClick()
        {
            dispatcher.Dispatch(InputEvent.CLICK, this);
        }

        protected virtual void OnInputRelease()
        {
            dispatcher.Dispatch(InputEvent.RELEASE, this);
        }

        protected virtual void OnInputUpdate()
        {
            dispatcher.Dispatch(InputEvent.UPDATE, this);
        }
    }
}
