using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;

namespace com.eltetro
{
    public class KillLoopCommand : EventCommand
    {
        private GameObject soundFX;

        public SoundLoopData data; 

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        [Inject]
        public IGameModel model { get; set; }

        public override void Execute()
        {
            data = evt.data as SoundLoopData;

            // SoundEvent.STOP carries a SoundEventData instead: the loop of that sound stops at once.
            if (data == null)
            {
                SoundGlobalizer.KillLoop(((SoundEventData)evt.data).SoundID);
                return;
            }

            // EaseInOut fades the loop out, and any other mode stops it at once.
            if (data.fademode == SoundLoopData.FadeMode.EaseInOut)
            {
                SoundGlobalizer.FadeOutLoop(data.soundID);
            }
            else
            {
                SoundGlobalizer.KillLoop(data.soundID);
            }
        }
    }
}
