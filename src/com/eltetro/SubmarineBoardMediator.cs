/*
 * Declares an event mediator for the submarine board that injects nothing; its constructor,
 * OnRegister and OnRemove are empty, so it subscribes to no events.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.dispatcher.api;
using strange.extensions.mediation.api;
using Play;
using Core;

namespace com.eltetro
{
public class SubmarineBoardMediator : EventMediator
{

	public SubmarineBoardMediator()
	{

	}
	
	public override void OnRegister()
	{
	}
	
	public override void OnRemove()
	{

	}
}
}
