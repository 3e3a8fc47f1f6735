using UnityEngine;
using strange.extensions.mediation.impl;

namespace com.eltetro
{
	/*
	 * GameBoardContext Events
	 */
	public class GameBoardEventData
	{
		public string puzzleId;
		public string frameId;
		public string groupId;
		public string pieceId;
		
		public bool ignoreSound;

		public GameBoardEventData ()
		{
		}
		
	}

	/*
	 * GameMenuContext Events
	 */
	public class GameMenuEventData
	{
		public string puzzleId;
		
		public GameMenuEventData ()
		{
		}
	}

	// SOUND SETUP
	public class SoundEventData
	{
		/// <summary>
		/// Callback runs with no arguments; StatefullCallback is given UserData.
		/// </summary>
		public delegate void EmptyCallback ();
		public System.Action Callback;
		
		public float Volume;

		public string Channel;

		public System.Action<object> StatefullCallback;
		//object userdata gets passed into the statefull callback

		public object UserData;

		/// <summary>
		/// 1.0 plays at normal pitch; the constructor leaves it as is.
		/// </summary>
		public float pitch = 1.0f;


		/*
	   * Constructor
	   */
		public SoundEventData (string soundID, System.Action callback = null, float volume = -1, string channel = "SoundFX", System.Action<object> statefullCallback = null, object userData = null)
		{
			SoundID = soundID;
			Callback = callback;
			Volume = volume;
			Channel = channel;
			StatefullCallback = statefullCallback;
			UserData = userData;
		}
		
		public string SoundID {
			get;
			set;
		}
		
		public object Source {
			get;
			set;
		}

		public void Play(){
			// Always dispatched on the main scene's context, where the sound commands are bound.
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY,this);
		}
		
		public void Stop(){
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.STOP,this);
		}

		// convenience
		public static SoundEventData Play(string soundID, System.Action callback = null){
			// Creates the data and plays it at once; the returned object can later be handed to
			// Stop.
			var soundEventData = new SoundEventData (soundID, callback, -1f, "SoundFX", null, null);
			soundEventData.Play ();	
			return soundEventData;
		}
		
	}

	public class SoundLoopData
	{

		public delegate void EmptyCallback ();
		public System.Action callback;

		public enum FadeMode { 
			None=0,
			Linear=1,
			EaseInOut=2
		}

		public float volume;
		public bool killmode;

		public FadeMode fademode;
		public float startvalue;
		public float endvalue;
		public float fadeDuration;


		/*
	   * Constructor
	   */
		public SoundLoopData (string soundID, System.Action callback, float v = 1, bool kill = false, FadeMode fademode = FadeMode.None, float startValue=0.0f, float endValue = 1.0f, float fadeDuration=1.0f)
		{
			this.soundID = soundID;

			this.callback = callback;

			volume = v;

			this.fademode = fademode;
			startvalue = startValue;
			endvalue = endValue;
			this.fadeDuration = fadeDuration;

			killmode = kill;

		}
		
		// Getter/Setters
		public string soundID {
			get;
			set;
		}
		
		
		public object source {
			get;
			set;
		}


		/// <summary>
		/// Takes the GameObject and AudioSource the loop plays on.
		/// </summary>
		public System.Action<GameObject, AudioSource> afterInitialization;

	}
}
