using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;

namespace com.eltetro
{
    public class KillVoiceOversCommand: EventCommand
    {
        private Object[] channels;
        private AudioSource source;
        private AudioClip clip;
        private string soundID;
        private SoundVO sound;
        private float startTime;

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        [Inject]
        public IGameModel model { get; set; }
        public SoundLoopData data; 

        public override void Execute()
        {

            data = evt.data as SoundLoopData;

            // Only audio sources on active objects are found.
            channels = GameObject.FindObjectsOfType(typeof(AudioSource));

            //iterate through every audio source in the scene
            //stop playback of any audio sources called VOChannel which are the ones that hold oneshot voiceovers
            foreach (Object audio in channels)
            {
                // This cast holds because only AudioSource objects were requested.
                source = (AudioSource)audio;
                
                // Matching is by GameObject name; every other source keeps playing.
                if(source.name == "VOChannel")
                 source.Stop();
                
                PlaySoundCommand.ClearPlayingVOList();
            }
        }
    }
}
