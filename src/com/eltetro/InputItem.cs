using System;
using UnityEngine;

namespace com.eltetro
{
	/// <summary>
	/// Something a finger can press. When it wakes, AquariumSpaw hands it to the scene's
	/// InputManagers; the manager whose camera sees its layer and whose touch lands on its colliders
	/// presses it and raises its events: OnDown when the touch begins, OnUpdate every later frame while it is
	/// held, then, when the touch ends, OnUp if it ends over the item, OnClick if that was also a
	/// short tap, and OnRelease in every case.
	/// </summary>
	public class InputItem : MonoBehaviour
	{
		public event Action OnDown;
		public event Action OnUp;
		public event Action OnClick;
		public event Action OnRelease;
		public event Action OnUpdate;

		/// <summary>
		/// When set, a press on an InputItem below this one in the hierarchy presses this one too.
		/// </summary>
		public bool registerPressFromChildren;

		private bool _isChildOfAnotherInputItem;
		private bool _isPressed;
		private InputTouch _touch;

		/// <summary>
		/// The touch pressing this item, as of the current frame (the last one after release).
		/// </summary>
		public InputTouch Touch
		{
			get { return _touch; }
		}

		public bool IsPressed
		{
			get { return _isPressed; }
		}

		/// <summary>
		/// True when presses on this item are also routed to the nearest InputItem above it.
		/// </summary>
		internal bool IsChildOfAnotherInputItem
		{
			get { return _isChildOfAnotherInputItem; }
		}

		public void InternalSetIsChildOfAnotherInputItem(bool value)
		{
			_isChildOfAnotherInputItem = value;
		}

		protected virtual void Awake()
		{
			AquariumSpaw.instance.RegisterForInputmanager(this);
		}

		internal void InternalDown(InputTouch touch)
		{
			_touch = touch;
			_isPressed = true;
			if (OnDown != null)
			{
				OnDown();
			}
		}

		internal void InternalUpdate(InputTouch touch)
		{
			_touch = touch;
			if (OnUpdate != null)
			{
				OnUpdate();
			}
		}

		internal void InternalRelease(InputTouch touch, bool over, bool click)
		{
			_touch = touch;
			_isPressed = false;
			if (over && OnUp != null)
			{
				OnUp();
			}
			if (click && OnClick != null)
			{
				OnClick();
			}
			if (OnRelease != null)
			{
				OnRelease();
			}
		}

		/// <summary>
		/// Ends a press without events, for an item disabled or deactivated while held.
		/// </summary>
		internal void InternalCancel()
		{
			_isPressed = false;
		}
	}
}
