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
		public SoundEventData (string soundID, System.Action callback = null, float volume = -1, string category = "SoundFX", System.Action<object> statefullCallback = null, object userData = null, string singleChannel = null)
		{
			SoundID = soundID;
			Callback = callback;
			Volume = volume;
			// Callers name the channel object either as its category or as a single channel.
			Channel = singleChannel != null ? singleChannel : category;
			StatefullCallback = statefullCallback;
			UserData = userData;
		}
		
		public float volume {
			get { return Volume; }
			set { Volume = value; }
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
		/// <summary>
		/// fadeInFrom and fadeTo are the volumes a fading loop starts and ends at (without fadeTo,
		/// the fade ends at volume); fadeInTime, when given, is the fade's duration instead of
		/// fadingTime. The loop commands have no field for fadeOutFrom, fadeOutTime and startPos: a
		/// loop fading out starts at its current volume and fades for a second.
		/// </summary>
		public SoundLoopData (string id, System.Action canceled = null, float volume = 1, bool force = false, FadeMode fadeMode = FadeMode.None, float fadeInFrom=0.0f, float fadeTo = -1.0f, float fadingTime=1.0f, float fadeInTime = -1.0f, float fadeOutFrom = 0.0f, float fadeOutTime = 0.0f, float startPos = 0.0f)
		{
			this.soundID = id;

			this.callback = canceled;

			this.volume = volume;

			this.fademode = fadeMode;
			startvalue = fadeInFrom;
			endvalue = fadeTo >= 0.0f ? fadeTo : volume;
			this.fadeDuration = fadeInTime >= 0.0f ? fadeInTime : fadingTime;

			killmode = force;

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
