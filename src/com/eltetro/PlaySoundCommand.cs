using UnityEngine;
using System.Collections;
using PathologicalGames;
using strange.extensions.command.impl;
using System.Collections.Generic;
using com.eltetro;
using Assets.scripts;

namespace com.eltetro
{
	public class PlaySoundCommand : EventCommand 
	{
		/// <summary>
		/// Static, so voice-over names playing are shared by all instances of this command.
		/// </summary>
		static List<string> _playing = new List<string>();
		
		[Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }
		
		GameObject _soundFx;
		bool _isPlaying;
		AudioSource _source;
		AudioClip _clip;
		string _soundID;
		SoundVO _sound;
		float _startTime;
		
		[Inject]
		public IGameModel model {get;set;}
		
		public SoundEventData Data;
		
		public override void Execute()
		{
			Data = evt.data as SoundEventData;
			
			// The url is changed in place on the model's SoundVO, which is why an existing
			// language segment is stripped before a new one is added.
			_sound = model.sound.GetSound(Data.SoundID);
			
			bool isCharacterSound=false;
			if(_sound == null){return;}
			
			if(_sound.url != null)
			{
				// is the sound a voice over? 
				if (_sound.url.ToLower().Contains("sounds/vo") )
				{
					isCharacterSound = true;
					//is it already a localized sound?
					foreach(SystemLanguage lanS in Localization.SupportedLanguages) {
						if(_sound.url.Contains(lanS.ToString())) {
							//crop it off:
							int loc = _sound.url.IndexOf(lanS.ToString());
							// Removes the language and the character before it, so
							// "sounds/vo/English/hello" goes back to "sounds/vo/hello".
							_sound.url = _sound.url.Remove((loc-1), lanS.ToString().Length + 1);
							break;
						}
					}
					
					//modify the url to append the language					
					int idx = _sound.url.LastIndexOf ("/", System.StringComparison.Ordinal);
						
					if(Localization.SupportedLanguages.Contains(Localization.DefaultLanguage))
					{
						_sound.url = _sound.url.Insert (idx, "/"+Localization.DefaultLanguage );
					}
					else
					{
						//provide english if no language available:
						_sound.url = _sound.url.Insert (idx, "/"+SystemLanguage.English );
					}
					// The url is localized before this check, so the stored url stays current even
					// when voice-overs are off.
					if(!AquariumSpaw.instance.PlayVoiceOvers)
						return;

					Data.Channel = "VOChannel";
				}
				// Ahoy sounds get the language as a suffix: "ahoy" becomes "ahoy-English".
				if (_sound.url.ToLower().Contains("ahoy") )
				{
					//is it already a localized sound?
					foreach(SystemLanguage lanS in Localization.SupportedLanguages) {
						if(_sound.url.Contains(lanS.ToString())) {
							//crop it off:
							int loc = _sound.url.IndexOf(lanS.ToString());
							_sound.url = _sound.url.Remove((loc-1), lanS.ToString().Length + 1);
							break;
						}
					}
					
					//modify the url to append the language					
					int idx = _sound.url.LastIndexOf ("ahoy", System.StringComparison.Ordinal);
					
					if(Localization.SupportedLanguages.Contains(Localization.DefaultLanguage))
					{
						// Adding 4, the length of "ahoy", puts the suffix right after the word.
						_sound.url = _sound.url.Insert (idx+4, "-" +Localization.DefaultLanguage );

					}
					else
					{
						//provide english if no language available:
						_sound.url = _sound.url.Insert (idx+4, "-"+SystemLanguage.English );
					}
				}
			}
			
			
			//those ^ exceptions are for localization. otherwise behaves like normal sound:
			
			_soundFx = GameObject.Find (Data.Channel);
			
			// Falls back to the shared SoundFX object when the requested channel is missing.
			if(_soundFx == null)
			{
				_soundFx = GameObject.Find ("SoundFX");
			}
			
			if(_sound == null)
			{
				Debug.Log ("PLAYSOUNDCOMMAND: no sound" + Data.SoundID);
				return;
			}
			_source = _soundFx.GetComponent<AudioSource>();
			_clip = (Resources.Load(_sound.url) as AudioClip);
			_source.pitch = Data.pitch;
			// A volume of zero or less in the event uses the configured sound volume.
			var vol = (Data.Volume > 0)?Data.Volume:_sound.volume;
			// Released at the end of Play, after the clip has finished.
			Retain ();
			CoroutineUtil.StartCoroutine(Play (_source, _clip, vol, Data.Callback, isCharacterSound, _sound.url, Data.StatefullCallback, Data.UserData), false);
		}
		
		static public void ClearPlayingVOList()
		{
			_playing.Clear();

		}


		IEnumerator Play(AudioSource source, AudioClip clip, float volume, System.Action callback, bool isVoiceOver, string soundName, System.Action<object> statefullCallback, object userInfo) 
		{
			//fix for double voiceovers when starting game from start screen
			if (isVoiceOver)
				Lockotron5000.Lock();

			// Waiting until the end of the frame lets every play request of this frame reach this
			// point before any is handled.
			yield return new WaitForEndOfFrame();
			//hack to handle mulitple duplicate play events for the same sound in the same frame:
			//disregard the duplicates and play the first one:
			try
			{
				_playing.Contains(clip.name);
			}
			catch(System.Exception ex)
			{
				Debug.LogError("Error playing sound: " + soundName + "\n" + ex);
			}
			if(clip == null)
			{
				if (isVoiceOver)
					Lockotron5000.Release();
				Release ();
				yield break;
			}
			// A voice-over already in the list is skipped; only the first of a group of duplicate
			// requests plays.
			bool ignore = (isVoiceOver && _playing.Contains(clip.name));
			bool needsStop = (isVoiceOver && !_playing.Contains(clip.name));
			bool omitCallback = false;
			
			if(!ignore)
			{
				//stop an already playing sound which was so close in tim:
				if(needsStop) 
				{
					source.Stop();
					// Stopping the source cuts every one-shot on it, so the whole list is cleared.
					_playing.Clear();
				}
				
				source.PlayOneShot(clip, volume);
				
				if(isVoiceOver)
				{
					_playing.Add(clip.name);
				}
				
				// Waits the clip's full length before the callbacks run.
				yield return new WaitForSeconds(clip.length);
				if(isVoiceOver && _playing.Contains(clip.name)) 
				{
					_playing.Remove(clip.name);
				} 
				else if(isVoiceOver && !_playing.Contains(clip.name)) 
				{
					// A newer voice-over cleared the list, so this one counts as interrupted.
					omitCallback = true;
				}
				
			}
			else
			{
				omitCallback = true;
			}

			if (isVoiceOver)
				Lockotron5000.Release();

			
			// Callbacks still run when omitCallback is set, since that flag is never read.
			if(callback != null) callback();
			if(statefullCallback != null) statefullCallback(userInfo);
			Release ();
		}		
	}
}
