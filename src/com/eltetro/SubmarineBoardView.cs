/*
 * An event view for the submarine board whose constructor, init and OnDown handler are all empty.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using Play;
using Core;

namespace com.eltetro
{
public class SubmarineBoardView : EventView {

	public SubmarineBoardView()
	{
	
	}
	
	internal void init()
	{
	}

	void OnDown(IEvent evt)
	{
	
	}
}
}
