using UnityEngine;
using strange.extensions.command.impl;
using PathologicalGames;
using com.eltetro;

namespace com.eltetro
{
	/// <summary>
	/// creates the audio source for any looping sound and keeps it alive across level loads.
	/// </summary>
	public class PlayLoopCommand : EventCommand
	{
		[Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }
		private GameObject soundFX;
		private AudioSource source;
		private AudioClip clip;
		private string soundID;
		private SoundVO sound;
		private float startTime;
		[Inject]
		public IGameModel model {get;set;}
		public SoundLoopData data;

		public override void Execute ()
		{
			data = evt.data as SoundLoopData;
						
			// Expects a "SoundFX" object in the scene; if it is missing, setting the parent fails.
			soundFX = GameObject.Find ("SoundFX");
			// The child object is created before the sound lookup, so an unknown id still leaves
			// an empty emitter behind.
			GameObject g = new GameObject (data.soundID);
			g.transform.parent = soundFX.transform;
			source = g.AddComponent<AudioSource>();
			source.name = data.soundID;
			
			sound = model.sound.GetSound(data.soundID);
			if(sound == null){return;}
			clip = (Resources.Load(sound.url) as AudioClip);
			
			source.clip = clip;
			source.loop = true;
			// Volume comes from the event data, not from the configured sound volume.
			source.volume = data.volume;
			source.Play ();
			
			//hold onto this audio emitter across level loads:
			SoundGlobalizer.HoldOnToThis(g);
			
			//modifing action (for fancy fade in effects)
			if(data.afterInitialization != null)
			{
				// Runs before any fade component is added, so it can set up the source first.
				data.afterInitialization(g, source);
			}
			
			if(data.fademode == SoundLoopData.FadeMode.EaseInOut)
			{
				AudioFadeIn fade = g.AddComponent<AudioFadeIn>();
				fade.firstValue = data.startvalue;
				fade.finalValue = data.endvalue;
				fade.fadeDuration = data.fadeDuration;
				fade.Play ();
				// Only the fade component is removed; the looping source keeps playing.
				fade.completition = () =>{
					GameObject.Destroy(fade);				
				};
			}
		}	
	}
}
