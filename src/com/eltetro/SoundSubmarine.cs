/*
 * Sequences the submarine engine sound. MotorStart plays a rev clip and, two seconds later,
 * switches to a running loop. A per-frame coroutine then waits for MotorFinish to stop the loop
 * and play a shutdown clip. The static helpers, which other classes also call, request sounds as
 * events on GameScene.MAIN's context dispatcher, so GameScene.MAIN must exist. isRunning keeps
 * repeated MotorStart calls from restarting the sequence, and turnOffPlease holds a stop request
 * until RunMotor sees it.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.dispatcher.api;

namespace com.eltetro
{
	public class SoundSubmarine : MonoBehaviour
	{
		private bool isRunning;
		private bool turnOffPlease;

		private float lenghtMotorStartClip = 2.0f;

		public void MotorStart()
		{
			// A start cancels any pending stop request.
			if (turnOffPlease)
			{
				turnOffPlease = false;
			}

			if (!isRunning)
			{
				isRunning = true;
				PlaySound("subrev01");
				// The coroutines are started by name, so renaming StartUpMotor or RunMotor breaks
				// them without a compile error.
				StartCoroutine("StartUpMotor");
			}
		}

		public static void PlaySoundLoop(string assetname, float volume=0.3f)
		{
			SoundLoopData data = new SoundLoopData(assetname, null, volume);
			GameScene.MAIN.contextDispatcher.Dispatch(SoundLoopEvent.PLAY, data);
		}
		public static void StopSoundLoop(string assetname)
		{
			SoundLoopData data = new SoundLoopData(assetname);
			GameScene.MAIN.contextDispatcher.Dispatch(SoundLoopEvent.KILL, data);
		}
		public static void PlaySound(string assetname, System.Action callback=null, float volume=0.3f)
		{
			SoundEventData data = new SoundEventData(assetname, callback);
			data.volume = volume;
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data);
		}
		public static void StopSound(string assetname, System.Action callback=null)
		{
			SoundEventData data = new SoundEventData(assetname, callback);
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.STOP, data);
		}
		public void MotorFinish()
		{
			turnOffPlease = true;
		}

		IEnumerator StartUpMotor()
		{
			print("StartMotor");
			// Waits lenghtMotorStartClip (2 seconds) so that the loop begins after the rev clip.
			yield return new WaitForSeconds(lenghtMotorStartClip);

			isRunning = true;
			print("RUNMotor INIT");
			PlaySoundLoop("subrunloop01");
			StartCoroutine("RunMotor");
		}


		IEnumerator RunMotor()
		{
			// Checks once per frame and starts a new instance of itself instead of looping. A
			// MotorFinish during the two-second startup is acted on only here, once the loop has
			// begun.
			yield return new WaitForEndOfFrame();

			if (turnOffPlease)
			{
				isRunning = false;
				StopSoundLoop("subrunloop01");
				PlaySound("subenginestop");
				turnOffPlease = false;
			}
			
			// The chain ends once isRunning is false.
			if (isRunning)
				StartCoroutine("RunMotor");
		}

        void OnDisable()
        {
            // Stops the coroutine chain and clears both flags so the next MotorStart begins fresh,
            // then stops all three engine clips by name.
            StopAllCoroutines();
            isRunning = false;
            turnOffPlease = false;

            SoundEventData data = new SoundEventData("subenginestop");
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.STOP, data);

            data = new SoundEventData("subrunloop01");
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.STOP, data);

            data = new SoundEventData("subrev01");
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.STOP, data);
        }
	}
}
