/*
 * Drives a generic animated fish that can use either a SmoothMoves BoneAnimation or a tk2d sprite
 * animator, preferring the bone animation when both exist. Start sets up the base swim state,
 * makes sure a kinematic Rigidbody, a collider and an input component exist, routes animation
 * events into SpriteAnimationAction, and plays IdleAnimation. Each frame the fish moves toward its
 * target with per-axis capped speed, tilts toward its motion, and makes choices unless it is in
 * the killing mode. Tap and turn play a one-off animation, then a coroutine waits for it to finish
 * before going back to idle, and the public events let other components react.
 */
using System;
using System.Collections;
using com.eltetro;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using SmoothMoves;

namespace Assets.scripts.game.view.aquarium
{
	public class SmoothFish :  Fish
	{
		//events
		public event Action<string> SpriteAnimationAction = (name) => {};
		public event Action TapAction = () => {};
		public event Action ClickAction = () => {};
		public event Action ReleaseAction = () => {};
		public event Action TurnAction = () => {};

		protected tk2dSpriteAnimator _animatedSprite;
		protected BoneAnimation _boneAnimation;
		/// <summary>
		/// Animation and sound names are set from outside; an empty IdleAnimation is logged as an
		/// error in Start.
		/// </summary>
		public string TapAnimation{get; set;}
		public string TapSound{get; set;}
		public string TurnAnimation{get; set;}
		public string IdleAnimation{get; set;}

		private InputDetectable _inputDetectable;

		//virtuals
		public override void Start ()
		{

			// The cast to Vector2 drops the z size.
			MySize = (Vector2)GetComponent<Renderer> ().bounds.size;

			SetWaterLevel ();
			InitWorld = transform.position;
			SwimDist = 4000;

			ResetChoice ();


			// ResetVelocityAndEase is skipped when _setMaxVCalled is set.
			if(!_setMaxVCalled) {
				ResetVelocityAndEase ();
			}
			MyResponseTime = UnityEngine.Random.Range (YTweak, 1);

			VxDelta = 0;
			WigglePhase = 0;
			SwellAmp = MySize.y * Padding;
			SwellPhase = 0;

			// A kinematic Rigidbody is added only when none exists.
			if (gameObject.GetComponent<Rigidbody> () == null) {
				var rb = gameObject.AddComponent<Rigidbody>();
				rb.isKinematic = true;
			}

			_animatedSprite = gameObject.GetComponent<tk2dSpriteAnimator>();

			if(_animatedSprite != null) {
				_animatedSprite.AnimationEventTriggered += AnimationEventTriggered;
			}

			_boneAnimation = gameObject.GetComponent<BoneAnimation>();
			if (_boneAnimation != null) {

				_boneAnimation.RegisterUserTriggerDelegate (SmoothMovesUserTrigger);
			}

			if (gameObject.GetComponent<Collider> () == null) {
				gameObject.AddComponent<BoxCollider>();
			}

			// An existing InputDetectable is reused before a new one is added.
			_inputDetectable = gameObject.GetComponent<InputDetectable>();
			if(_inputDetectable == null) {
				_inputDetectable =	gameObject.AddComponent<InputDetectable>();
			}
			_inputDetectable.dispatcher.AddListener(InputEvent.DOWN, Clicked);
			_inputDetectable.dispatcher.AddListener(InputEvent.RELEASE, Release);

			if(!(string.IsNullOrEmpty(IdleAnimation))) {
				PlayAnimation(IdleAnimation);
			} else {
				Debug.LogError("Missing Property IdleAnimation! - Name = "+gameObject.name);
			}
		}

		private void AnimationEventTriggered (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNumber)
		{
			// Both animation systems report through one string event: tk2d gives the clip name,
			// and SmoothMoves gives the trigger tag.
			SpriteAnimationAction(clip.name);
		}

		private void SmoothMovesUserTrigger (UserTriggerEvent userTriggerEvent)
		{
			SpriteAnimationAction(userTriggerEvent.tag);
		}

		public override void Update ()
		{
			ActToMode();
			HandleRotation();
			// Only the killing mode stops choices here; intro still blocks them too.
			if(Mode != ModeKillingMyself) {
				if(!doIntro) {
					FishBrainMakingChoices();
				}
			}

			PrevVx = Vx;
		}

		protected virtual void Turn()
		{
			TurnAction();
		}

		/// <summary>
		/// Upward angle in degrees of the move since the last call (taking the horizontal part as
		/// forward), scaled down while slower than MaxV; PrevPos moves on to the current position.
		/// </summary>
		private float SwimPitch()
		{
			float ang, dir;
			Vector3 diff = transform.position;

			ang = (Mathf.Atan2(diff.y - PrevPos.y, Mathf.Abs(PrevPos.x - transform.position.x)));
			PrevPos = transform.position;

			dir = Mathf.Sqrt(Vx * Vx + Vy * Vy);

			return (360 * ang) / (2 * Mathf.PI) * Mathf.Min(dir / MaxV, 1);
		}

		/// <summary>
		/// The z rotation (rot gets the euler angles, the angle in degrees is returned) that turns a
		/// sprite whose nose points along facing into the swim direction with the SwimPitch tilt;
		/// Vx >= 0 counts as swimming right, as in HandleRotation. Swimming against facing gives
		/// about 180 degrees, which leaves the sprite upside down for the caller to flip.
		/// </summary>
		protected float GetRotation(ref Vector3 rot, Vector3 facing)
		{
			float pitch = SwimPitch();
			float swim = (Vx >= 0) ? pitch : 180f - pitch;
			float angle = swim - Mathf.Atan2(facing.y, facing.x) * Mathf.Rad2Deg;
			rot = new Vector3(0, 0, angle);
			return angle;
		}

		protected override void HandleRotation()
		{
			float TurnEase;
			float quatDelta = SwimPitch();

			TarQuat = Quaternion.Euler(0, (Vx < 0) ? 0 : 180, -quatDelta);

			// With a TurnAnimation set, rotation snaps to TarQuat; without one, it eases or, when
			// dragging, takes only the yaw.
			if (!string.IsNullOrEmpty (TurnAnimation)) {
				if ((Vx < 0 && PrevVx > 0) || (Vx > 0 && PrevVx < 0)) {

					PlayAnimation(TurnAnimation);
					// Waits for the turn clip to stop, then plays idle.
					StartCoroutine(PlayAnimationNext(IdleAnimation));
					TurnAction();
				}

				transform.rotation = TarQuat;
			} else {


				TurnEase = Time.deltaTime * 10;

				if (DragMode) {
					transform.rotation = Quaternion.Euler (transform.eulerAngles.x, TarQuat.eulerAngles.y, transform.eulerAngles.z);
				} else {
					transform.rotation = Quaternion.Slerp (transform.rotation, TarQuat, TurnEase);
				}
			}
		}

		protected override void ActToMode()
		{
			MaxV = OldMaxV;
			// Speed is boosted above the water level in every mode, not just while wandering.
			BoostSpeedWhenAboveWaterlevel ();

			if(Mode == ModeContract || Mode == ModeExpand)
			{
				Mode = ModeWandering;
			}


			float MyScale;
			if (DragMode) {

				IdealVx = TarX - transform.position.x;
				IdealVy = TarY - transform.position.y;
				Vx = IdealVx;
				Vy = IdealVy;
				// Depth is InitWorld.z plus AddReefOffset in both branches.
				transform.position = new Vector3 (transform.position.x + Vx * Ease*Time.smoothDeltaTime*50, transform.position.y + Vy * Ease*Time.smoothDeltaTime*50, InitWorld.z + AddReefOffset);
			} // end drag mode
			else
			{
				// Each axis is clamped separately, so a diagonal move can reach √2 × MaxV.
				IdealVx = TarX - transform.position.x;
				IdealVy = TarY - transform.position.y;
				Vx = IdealVx;

				if (Mathf.Abs (IdealVx) > MaxV)
				{
					if (IdealVx < 0)
						Vx = -MaxV;
					else
						Vx = MaxV;
				}

				Vy = IdealVy;
				if (Mathf.Abs (IdealVy) > MaxV)
				{
					if (IdealVy < 0)
						Vy = -MaxV;
					else
						Vy = MaxV;
				}
				MyScale = 50;
				transform.position = new Vector3 (transform.position.x + Vx * Ease*Time.smoothDeltaTime*MyScale, transform.position.y + Vy * Ease*Time.smoothDeltaTime*MyScale, InitWorld.z + AddReefOffset);
			}

			if(Mode == ModeWandering && !DragMode && RescaleOnUpdate){
				if(Go.tweensWithTarget(transform,false).Count == 0) {
					// Scale eases toward RecoverScale by the fraction TapTimeout each frame.
					var diff = RecoverScale - transform.localScale;
					transform.localScale = transform.localScale + diff
						* TapTimeout;
				}
			}

		}

		//public virtuals

		public override void Tap()
		{
			ChoiceCount = 0;


			TapAction();
			if (!string.IsNullOrEmpty (TapSound)) {
				var eventData = new SoundEventData (TapSound, null, -1f, "SoundFX");
				eventData.Play ();
			}
			if (!string.IsNullOrEmpty (TapAnimation)) {
				PlayAnimation (TapAnimation);
				StartCoroutine (PlayAnimationNext (IdleAnimation));
			}
		}

		/// <summary>
		/// Uses the bone animation if present, otherwise the sprite animator, and only warns if
		/// neither exists.
		/// </summary>
		public void PlayAnimation(string animationName )
		{
			if (_boneAnimation != null) {
				_boneAnimation.Play (animationName);
			}
			else if(_animatedSprite != null) {
				_animatedSprite.Play (animationName);
			} else {
				Debug.LogWarning("No BoneAnimation or SpriteAnimation found!");
			}
		}
		protected IEnumerator PlayAnimationNext(string animationName )
		{
			if (_boneAnimation != null) {
				// Polls at each end of frame until the current animation stops, then plays the
				// next one on the same system.
				while(_boneAnimation.isPlaying)
					yield return new WaitForEndOfFrame();
				_boneAnimation.Play (animationName);
			}
			else if(_animatedSprite != null) {
				while(_animatedSprite.Playing)
					yield return new WaitForEndOfFrame();
				_animatedSprite.Play (animationName);
			} else {
				Debug.LogWarning("No BoneAnimation or SpriteAnimation found!");
			}
		}

		//input virtuals
		public override void Clicked(IEvent evt)
		{
			// The base input handling runs before subscribers are told.
			base.Clicked (evt);

			ClickAction ();
		}

		public override void Release(IEvent evt)
		{
			base.Release (evt);

			ReleaseAction ();
		}

		protected override void Avoidance()
		{
			AvoidVector = Vector3.zero; // temp turn off avoidance
		}
	}
}
