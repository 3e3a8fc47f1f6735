using UnityEngine;
using com.eltetro;

namespace Example
{
	/// <summary>
	/// A host step after the run: asks the main context for a sound as the game's scenes do
	/// (SoundEvent.PLAY on GameScene.MAIN's dispatcher) and logs the channel and the callback.
	/// </summary>
	public static class SoundCheck
	{
		public static void Run()
		{
			AudioSource fx = GameObject.Find("SoundFX").GetComponent<AudioSource>();
			float start = Time.time;
			new SoundEventData("click", () => Debug.Log("[host] sound 'click' called back after " + (Time.time - start).ToString("0.00") + " s")).Play();
			EngineHost.Step(1);
			Debug.Log("[host] sound 'click' plays on SoundFX: " + fx.isPlaying);
			EngineHost.RunFor(1.1f);
		}
	}
}
