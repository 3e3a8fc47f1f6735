using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;
using strange.extensions.command.api;
using strange.extensions.signal.impl;
using strange.extensions.signal.api;
using strange.extensions.command.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.impl;
using strange.extensions.sequencer.impl;
using tk2dRuntime.TileMap;

namespace com.eltetro
{
    /// <summary>
    /// Plays a tk2d sprite animation, and optionally sounds, when a board click or release lands on
    /// this object's named hitboxes. Every instance listens to the shared board dispatcher and
    /// matches the event transform's name against hitboxName and althitboxes. Click starts the
    /// animation. Release stops it and optionally plays an idle clip, but only when NeedsRelease is
    /// set. Awake must run before OnEnable because OnEnable stops the animator it fetches.
    /// </summary>
    public class animationPlay2DToolkit : EventView
	{
        private tk2dSpriteAnimator myAnimationData;
        public bool NeedsRelease = false;
        /// <summary>
        /// Extra hitbox names. A click on one of these plays the animation without restarting it
        /// and without sound.
        /// </summary>
        public List<string> althitboxes = new List<string>();
        public string myAnimationName;
        public string hitboxName;
		/// <summary>
		/// The value "none", or an empty string, means release leaves the animation stopped.
		/// </summary>
		public string idleAnim = "none";
		public bool playSound = false;
		public string soundName;
		public string secondSoundName;
        
        private ParticleSystem particles;
        
        private float lastTap;
        internal void Awake()
        {
            myAnimationData = this.gameObject.GetComponentInChildren<tk2dSpriteAnimator>();
        }
        public void OnEnable()
        {
            // Board-wide listeners: every instance receives every click and release, and filters
            // them by transform name.
            GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK, this.Click);
            GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.RELEASE, this.Release);
            myAnimationData.Stop();
            // The "flag_wave" animation always stops on release, whatever the inspector says.
            if (myAnimationName == "flag_wave")
            {
                NeedsRelease = true;
            }
        }
        public void OnDisable()
        {
            GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK, this.Click);
            GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.RELEASE, this.Release);
        }

        private void Release(IEvent evt)
        {
            bool AhitBox = false;
            PayoffEventData data = evt.data as PayoffEventData;
            Debug.Log(data.transform.name);
            // The loop keeps scanning after a match. Any matching name, or hitboxName itself,
            // counts as a hit.
            foreach (string hitbox in althitboxes)
            {
                if (data.transform.name == hitbox)
                {
                    AhitBox = true;
                }


            }
            if (data.transform.name == hitboxName)
            {
                AhitBox = true;
            }


                if (NeedsRelease)
                {
                    if (AhitBox)
                    {
                        myAnimationData.Stop();
						if (idleAnim != "none" && idleAnim != string.Empty)
						{
							myAnimationData.Play(idleAnim);
						}
                    }
                    
                }
            
        }

        private void Click(IEvent evt)
        {
            PayoffEventData data = evt.data as PayoffEventData;
            Debug.Log(data.transform.name);
            foreach (string hitbox in althitboxes)
            {
                if (data.transform.name == hitbox)
                {
                    // An alternate hitbox returns early, so the main-hitbox branch, including its
                    // sounds, never runs for it.
                    myAnimationData.Play(myAnimationName);

                    return;
                }
                    

            }
            if (data.transform.name == hitboxName)
            {
                // Stopping first makes a repeated click restart the clip from its start.
                myAnimationData.Stop();
				myAnimationData.Play(myAnimationName);
				if (playSound)
				{
					
					// The sound is dispatched with an empty completion callback. The second sound
					// is queued only if it has a name.
					SoundEventData soundData = new SoundEventData(soundName, () => {
					});
					GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundData);
					
					if (!String.IsNullOrEmpty(secondSoundName))
					{
						SoundEventData soundData2 = new SoundEventData(secondSoundName, () => {
						});
						GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundData2);
					}
					
				}
            }
        }
    }
}
