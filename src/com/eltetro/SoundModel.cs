/*
 * Stores sounds by id, with an event dispatcher and a float-keyed record dictionary alongside.
 * Adding a taken id keeps the first sound, and lookups return null for missing ids.
 */
using System.Collections.Generic;
using UnityEngine;

using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;

namespace com.eltetro
{
	public class SoundModel
	{
		private Dictionary<string, SoundVO> soundDict;
		
		private IEventDispatcher _dispatcher;
		public Dictionary<float, SoundVO> recordDict;
		public SoundModel()
		{
			_dispatcher = new EventDispatcher();
			soundDict = new Dictionary<string, SoundVO>();
			recordDict = new Dictionary<float, SoundVO>();
		}
		
		
		public IEventDispatcher dispatcher
		{
			get{ return _dispatcher; }
		}
		
		public void AddSound(string id, SoundVO sound)
		{
			if(soundDict.ContainsKey (id))
				return;
				
			soundDict.Add (id, sound);
		}
		
		/// <summary>
		/// Null or empty ids return null before the lookup, which would throw on a null key.
		/// </summary>
		public SoundVO GetSound(string id)
		{
			if(string.IsNullOrEmpty (id))
				return null;
			
			SoundVO sound = null;
			soundDict.TryGetValue (id, out sound);
			return sound;
		}
		
		public void RemoveSound(string id)
		{
			if(!soundDict.ContainsKey (id))
				return;
				
			soundDict.Remove (id);
		}
	}
}
