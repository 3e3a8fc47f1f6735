/*
 * Forwards DOWN events from the InputDetectable on the same object to the inspector UnityEvent
 * touchDown. The listener is added in OnEnable and removed in OnDisable, so it is attached exactly
 * while the view is enabled. The InputDetectable must already be on the object by OnEnable.
 */
using UnityEngine;
using UnityEngine.Events;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace com.eltetro
{
	public class OctopusCompleteSubview : EventView
	{
		[SerializeField]
		private UnityEvent touchDown;
	
		public OctopusCompleteSubview ()
			: base()
		{
		}

		protected override void Start()
		{		
			base.Start();
		}

		public void OnEnable()
		{
			InputDetectable inputDetectableToListen = transform.GetComponent<InputDetectable>();
			
			inputDetectableToListen.dispatcher.AddListener(InputEvent.DOWN, TouchDown);
		}
		
		public void OnDisable()
		{
			InputDetectable inputDetectableToListen = transform.GetComponent<InputDetectable>();
			
			inputDetectableToListen.dispatcher.RemoveListener(InputEvent.DOWN, TouchDown);
		}
		
		/// <summary>
		/// The event payload is not used; only the UnityEvent is invoked.
		/// </summary>
		private void TouchDown(IEvent evt)
		{
			touchDown.Invoke();
		}
	}
}
