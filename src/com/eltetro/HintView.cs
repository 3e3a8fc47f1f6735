/*
 * Animates a hint by revealing three child sprites in half-second steps: child0 alone, then child0
 * and child1, then all three, then back to the start. NextFrame schedules itself again with
 * Invoke, so the cycle continues until the object is destroyed. child0's renderer is never
 * changed.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace com.eltetro
{
	public class HintView : EventView
	{
		Transform child0;
		Transform child1;
		Transform child2;

		int currentFrame;

		List<Transform> frames;

		public HintView ()
		{
		}

		internal void init() {
		}

		protected override void Start() {
			currentFrame = 0;

			child0 = transform.Find("child0");

			child1 = transform.Find("child1");
			child1.GetComponent<Renderer>().enabled = false;

			child2 = transform.Find("child2");
			child2.GetComponent<Renderer>().enabled = false;

			frames = new List<Transform>();
			frames.Add(child0);
			frames.Add(child1);
			frames.Add(child2);

			// The first step shows frame 0, which matches the state set above, so child0 alone is
			// visible for the whole first second.
			Invoke("NextFrame",0.5f);
		}

		void NextFrame(){

			switch( currentFrame ){

			case 0:
				child1.GetComponent<Renderer>().enabled = false;
				child2.GetComponent<Renderer>().enabled = false;
				break;

			case 1:
				child1.GetComponent<Renderer>().enabled = true;
				child2.GetComponent<Renderer>().enabled = false;
				break;

			case 2:
				child1.GetComponent<Renderer>().enabled = true;
				child2.GetComponent<Renderer>().enabled = true;
				break;
			}

			// With three entries this cycles 0, 1, 2, 0. The list is used only for its count.
			currentFrame = (++currentFrame)%frames.Count;

			Invoke("NextFrame",0.5f);
		}
	}
}
