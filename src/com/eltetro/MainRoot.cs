/*
 * Main scene entry point. On Awake it builds a MainContext with autoStartup and starts it, which
 * maps bindings and fires START.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;

using com.eltetro;

namespace com.eltetro
{
	public class MainRoot : ContextView
	{
		public MainRoot ()
		{
		}

	
		void Awake ()
		{
			context = new MainContext (this, true);
			context.Start ();
		}
	}
}
