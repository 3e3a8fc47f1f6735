using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;

namespace com.eltetro
{
    public class KillAllSoundsCommand : EventCommand
    {
        private Object[] allSounds;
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

            // FindObjectsOfType returns only the audio sources on active objects.
            allSounds = GameObject.FindObjectsOfType(typeof(AudioSource));

            //iterate through every audio source in the scene
            //stop playback on every source except the nomute channel (the master channel, aka container of all other channels)
            foreach (Object audio in allSounds)
            {
                source = (AudioSource)audio;
                
                // Matching is by GameObject name, so any source named NomuteChannel keeps playing.
                if(source.name != "NomuteChannel")
                 source.Stop();
            }
            // After the scene sources stop, the global sound state and the list of playing
            // voice-overs are cleared as well.
            SoundGlobalizer.KillEverything();
            PlaySoundCommand.ClearPlayingVOList();
        }
    }
}
