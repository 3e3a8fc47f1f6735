/*
 * Controls a propeller on the board. A click on the propeller hit area or engine box starts a
 * looping animation and engine sound. A matching release stops it no earlier than two seconds
 * after the press, then plays a slow-down clip. An iteration counter tags each press and release,
 * so coroutines and sound callbacks left from earlier presses do nothing. The engine view's
 * runningInSecondFrame blocks a start, and releases on the propeller are forwarded to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using SmoothMoves;

// BOARD
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace com.eltetro {
	public class rotorSubView: EventView {

		public bool clicked = false;

		public BoneAnimation animation;
		ParticleSystem particles;
		float lastTap;


		bool preStop;
		public bool running;

		long iteration = 0;

		engineSubView engine;

		long releaseIteration;
		float earliestCancelationTime;
		public bool runningInSecondFrame;

		public rotorSubView () : base(){}

		public void OnEnable() {
			GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK, TouchDownInside);
			GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.RELEASE, Release);

			this.animation.Stop();

			engine = FindObjectOfType<engineSubView> ();
		}

		public void OnDisable() {
			GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK, TouchDownInside);
			GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.RELEASE, Release);
		}

		public void Release (IEvent evt) {
			// Only the release for the current press is handled; it advances the iteration, so a
			// second release for the same press is ignored.
			if (releaseIteration != iteration) {
				return;
			}

			PayoffEventData paypoint = evt.data as PayoffEventData;
			if (paypoint.transform.name == "propellerHit" || paypoint.transform.name == "engineBox") {
				TransitionToNextIteration ();
				if (paypoint.transform.name == "propellerHit") {
					engine.Release(evt);
				}
				StartCoroutine(Stop(iteration));
			}
		}

		IEnumerator Stop (long forIteration) {
			// Waits until two seconds after the press, giving up if the iteration changes in the
			// meantime.
			while (Time.timeSinceLevelLoad < earliestCancelationTime) {
				if (iteration != forIteration) {
					yield break;
				}
				yield return null;
			}

			if(forIteration == iteration){
				preStop = true;
				SoundSubmarine.StopSoundLoop("subenginerun2");
				playIdle();
				// Holds running true for the slow-down clip's length, so a new press can't restart
				// the loop mid slow-down.
				foreach (AnimationStateSM clip in animation) {
					if (clip.name == "propel slow down") {
						yield return new WaitForSeconds(clip.length);
						break;
					}
				}
				running = false;
				runningInSecondFrame = false;
			}
		}

		
		public void TouchDownInside(IEvent evt) {
			PayoffEventData paypoint = evt.data as PayoffEventData;

			if (paypoint.transform.name == "propellerHit" || paypoint.transform.name == "engineBox") {
				if (engine == null) {
					engine = FindObjectOfType<engineSubView>();
				}

				if (this.running) return;
				if (engine.runningInSecondFrame) return;

				TransitionToNextIteration();

				releaseIteration = iteration;
				// Sets the earliest time Stop may begin, so even a quick tap keeps the loop going
				// for two seconds.
				earliestCancelationTime = Time.timeSinceLevelLoad + 2f;
				this.running = true;
				this.preStop = false;
				StartCoroutine(SetRunningInSecondFrame());
				GetComponent<Animation>().wrapMode = WrapMode.Loop;
				animation.PlayQueued("propel loop",QueueMode.PlayNow);
				// The iteration is passed as userInfo so StartLoop can drop the callback if a
				// later release or press has moved the iteration on.
				SoundEventData seData = new SoundEventData("subenginerun2",null,1f,"SoundFX",StartLoop,iteration);
				seData.Play();

			}
		}
		
		IEnumerator SetRunningInSecondFrame () {
			// The flag becomes true only at the end of the press frame, and stays false if running
			// was cleared by then.
			yield return new WaitForEndOfFrame();
			runningInSecondFrame = running;
		}

		private void TransitionToNextIteration () {
			iteration++;
		}

		void StartLoop (object userInfo) {
			if (iteration != (long)userInfo) {
				return;
			}

			// Stop sets preStop, so the looping sound is not started once the slow-down has begun.
			if(!this.preStop){
				SoundSubmarine.PlaySoundLoop("subenginerun2",1f);
			}
		}

		void playIdle(){
			GetComponent<Animation>().wrapMode = WrapMode.Once;
			animation.PlayQueued("propel slow down",QueueMode.PlayNow);
		}

	}
}
