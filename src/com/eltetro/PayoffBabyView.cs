/*
 * Plays the whale payoff. Start loads the prefab, and startPayoff spawns the whale under the
 * payoff.view object and moves it with a 3-second GoKit tween between two fixed world points, then
 * plays the orcamother sound. Start must have run before startPayoff, because the prefab is loaded
 * there.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using GameSignals;

namespace com.eltetro
{
	public class PayoffBabyView : View
	{
		GameObject whale;
		Vector3 initPos;
		GameObject whalePrefab;

		public PayoffBabyView ()
		{
		}

		protected override void Start(){
			whalePrefab = Resources.Load("puzzles/baby/pieces/static parent",typeof(GameObject)) as GameObject;
		}

		void PlaySoundById( string id ) {
			// The sound request goes to the main scene's dispatcher with a callback that does
			// nothing.
			SoundEventData data = new SoundEventData( id, () => { this.AudioCallback(); }, -1, "SoundFX" );
			GameScene.MAIN.contextDispatcher.Dispatch( SoundEvent.PLAY, data );
		}

		public void startPayoff(){
			// This is the tween's end point; the whale's starting position is set below.
			initPos = new Vector3(16166, -6340, 548);
	
			whale = Instantiate(whalePrefab) as GameObject;

			GameObject payoffParent = GameObject.Find("payoff.view");
			whale.transform.parent = payoffParent.transform;
			// Only z comes from this view; x and y are fixed world coordinates.
			whale.transform.position = new Vector3( 21046, -3906, transform.position.z );
			PositionTweenProperty tweenProperty = new PositionTweenProperty(initPos);
			GoTweenConfig tweenConfig = new GoTweenConfig();
			tweenConfig.addTweenProperty(tweenProperty);
			GoTween tween = new GoTween( whale.transform, 3f, tweenConfig);

			tween.setOnCompleteHandler((c) => {
				PlaySoundById("orcamother");
			});
					
			// The tween does not run until it is added to Go.
			Go.addTween(tween);
		}

		void AudioCallback() {
		}

	}

}
