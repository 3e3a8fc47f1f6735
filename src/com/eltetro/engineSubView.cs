/*
 * Runs the submarine engine in response to board click and release events on "engineBox" or
 * "propellerHit". A press plays the fast animation, a rev sound that hands over to a running loop,
 * and a motor sound; a release stops the engine, but no sooner than 2 seconds after the press.
 * Each start and each stop increments iteration. Coroutines and sound callbacks carry the
 * iteration they were made for and do nothing once it has changed, so leftovers from an earlier
 * press are dropped. runningInSecondFrame copies running one frame later, and the rotor's copy is
 * read here.
 */
using UnityEngine;
using System.Collections;
using SmoothMoves;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;

namespace com.eltetro
{
	public class engineSubView : EventView
	{
		public bool clicked = false;
		public BoneAnimation animation;
		private ParticleSystem particles;

		private float lastTap = 0;
		private bool preStop = false;

		public bool running = false;
		long iteration = 0;

		private rotorSubView rotor;

		/// <summary>
		/// The iteration a press started; Release stops the engine only while iteration still
		/// equals it.
		/// </summary>
		private long releaseIteration;
		/// <summary>
		/// Time since level load before which a pending stop keeps waiting.
		/// </summary>
		private float earliestCancelationTime;
		
		public bool runningInSecondFrame;

		public void OnEnable()
		{
			GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK, TouchDownInside);
			GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.RELEASE, Release);
			
			animation.Stop();

			rotor = FindObjectOfType<rotorSubView>();
		}

		public void OnDisable()
		{
			GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK, TouchDownInside);
			GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.RELEASE, Release);
		}

		public void Release(IEvent evt)
		{
			PayoffEventData eventData = evt.data as PayoffEventData;

			if (eventData.transform.name == "engineBox" || eventData.transform.name == "propellerHit") {
                
                //just exit if this release button isn't meant to stop the running iteration
                if (releaseIteration != iteration)
                {
                    return;
                }
                
                TransitionToNextIteration();
				// The increment makes releaseIteration stale, so a second release for the same
				// press returns early.
				StartCoroutine(Stop(iteration));
            }
		}
		
        private IEnumerator Stop(long forIteration) {

            // A press at 5 sets this to 7, so a release at 5.5 waits until 7; if iteration changes
            // meanwhile, the coroutine ends without stopping.
            while (Time.timeSinceLevelLoad < earliestCancelationTime)
            {
                if (iteration != forIteration)
                {
                    yield break;
                }
                
                yield return null;
            }
            if (forIteration == iteration) {
                // Setting preStop keeps StartLoop from starting the running loop if the rev sound
                // ends after this point.
                preStop = true;
	            SoundSubmarine.StopSoundLoop ("subenginerun2");
                SoundSubmarine.PlaySound ("subenginestop2", () => {
                    // running is cleared only once the stop sound ends, so presses are ignored
                    // until then.
                    running = false;
                	runningInSecondFrame = false;
					playIdle();
            	}, 1f);
			}
        }

		public void TouchDownInside(IEvent evt)
		{
			PayoffEventData eventData = evt.data as PayoffEventData;
			
			if (eventData.transform.name == "engineBox" || eventData.transform.name == "propellerHit") {

			    // The lookup in OnEnable may have found nothing, so it is retried here.
			    if (rotor == null)
			    {
			        rotor = FindObjectOfType<rotorSubView>();
			    }
				// If the engine is off screen, only the propeller sound plays and no state
				// changes.
				if (!GetComponent<Renderer>().isVisible) {
					SoundEventData.Play("propeller",null);
					return;
				}
				
				if (running)
				{
	                    return;
				}
				//ignore engine clicks when the rotor is still in a small play state
				if (eventData.transform.name == "engineBox" && rotor.runningInSecondFrame)
				{
	                    return;
				}
				
                TransitionToNextIteration();

                releaseIteration = iteration;
                // Sets the earliest time a release may stop this press: 2 seconds from now.
                earliestCancelationTime = Time.timeSinceLevelLoad + 2.0f;

				running = true;
				preStop = false;
				
				StartCoroutine(SetRunningInSecondFrame());
				
				animation.PlayQueued ("sub engine fast", QueueMode.PlayNow);
				
				
				// StartLoop gets this iteration back as userInfo and starts the running loop only
				// if it still matches and no stop has begun.
				SoundEventData loopSound = new SoundEventData("subenginerev2",null ,1f,"SoundFX",StartLoop, iteration);
				loopSound.Play();

				SoundEventData motor = new SoundEventData("motor",null ,-1f);
				motor.Play();
				
			}
		}
		
		private IEnumerator SetRunningInSecondFrame() {
		    yield return new WaitForEndOfFrame();
		    // Copies running at the end of the frame, so runningInSecondFrame lags running by one
		    // frame.
		    runningInSecondFrame = running;
		}

	    private void TransitionToNextIteration()
		{
		    iteration++;
		}

	    private void StartLoop(object userInfo) {

            if (iteration != (long) userInfo)
            {
                    return;
            }
	        if (!preStop)
	        {
                SoundSubmarine.PlaySoundLoop("subenginerun2", 1f);
            }
	    }

	    void playIdle() {
			// Sets the Animation component to loop before queuing the normal animation.
			GetComponent<Animation> ().wrapMode = WrapMode.Loop;
			animation.PlayQueued ("sub engine normal", QueueMode.PlayNow);
		}
	}
}
