/*
 * Keeps static lists of looping sound GameObjects and GoTweens, so loops can be stopped by name
 * and everything torn down at once. KillLoop stops and destroys loops with a given name.
 * FadeOutLoop hands them to an AudioFadeIn that fades to zero over one second before destroying
 * them. KillEverything destroys all loops and held tweens.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace com.eltetro{
	public static class SoundGlobalizer{

		private static List<GameObject> activeLoops = new List<GameObject>();
		private static List<GoTween> callbackTweens = new List<GoTween>();
		
		public static void HoldOnToTween(GoTween tween){
			callbackTweens.Add(tween);
		}

		public static void HoldOnToThis(GameObject thing){
			activeLoops.Add (thing);
		}

		public static void KillLoop(string name){
			for (int i = 0; i < activeLoops.Count; i++) {
				if(activeLoops[i].name == name){
					activeLoops[i].GetComponent<AudioSource>().Stop();
					UnityEngine.Object.Destroy(activeLoops[i]);
					activeLoops.RemoveAt(i);
					// Stepping back after RemoveAt keeps the element that shifted into slot i from
					// being skipped.
					i--;
				}
			}
		}

		public static void FadeOutLoop(string name){
			for (int i = 0; i < activeLoops.Count; i++) {
				if(activeLoops[i].name == name){
					var instance = activeLoops[i];
					// The new name keeps later KillLoop or FadeOutLoop calls from matching this
					// fading instance.
					instance.name = instance.name +"~Fading";
					AudioFadeIn fadeOut = instance.AddComponent<AudioFadeIn>();
					fadeOut.firstValue = instance.GetComponent<AudioSource>().volume;
					fadeOut.finalValue = 0;
					fadeOut.fadeDuration = 1;
					fadeOut.Play ();
					activeLoops.RemoveAt(i);
					i--;
					fadeOut.completition = delegate () {
						instance.GetComponent<AudioSource>().Stop();
						UnityEngine.Object.Destroy(instance);
					};					
				}
			}
			
		}

		public static void KillEverything(){
			foreach (GameObject go in activeLoops) {
				go.GetComponent<AudioSource>().Stop();
				UnityEngine.Object.Destroy(go);
			}
			activeLoops.Clear ();
			foreach (GoTween tween in callbackTweens) {
				tween.destroy();
			}
			
		}

	}
}
