/*
 * Runs a fish that swims like its base class but can also leap out of the water. A jump moves
 * through the charge, fall and fallWater modes: it rises toward a target above BreathLevel, is
 * pulled back down by gravity, sinks to a deeper target, and then returns to wandering. A jump
 * starts from a fast upward swipe while the dolphin is held on a device, from a release with Vy
 * over 300 in the editor, from the public StartJump, or on its own every 30 to 59 real seconds.
 * While a jump runs, input, new targets and choice-making are ignored, and contract and expand
 * modes are never kept.
 */
using Assets.scripts.game.view.fishtray;
using System;
using System.Collections;
using System.Linq;
using com.eltetro;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace Assets.scripts.game.view.aquarium
{
	public class SmoothDolphin : Fish
	{
		/// <summary>
		/// Added to Vy per second only in fall mode, so the descent curves into an arc instead of
		/// seeking TarY directly.
		/// </summary>
		private const float Gravity = -1400f;
		private const float RandomSoundInterval = 8f;
		/// <summary>
		/// Water-surface height in world y; every jump target is set relative to it, and the
		/// splashes fire when y crosses it.
		/// </summary>
		public float BreathLevel;
		private InputDetectable _inputDetectable;
		private tk2dSpriteAnimator _animatedSprite;
		private SwipeDetect _swipeDetect;
		private FingerCam _fingerCam;
		private float _jumpHeight;
		private float _lastAutoJump;
		private float _nextRandomSound;
		/// <summary>
		/// These two flags make each splash play at most once per jump; StartJump clears both.
		/// </summary>
		private bool _jumpOutSplash;
		private bool _jumpInSplash;
		/// <summary>
		/// One-shot callback from the public StartJump; it is invoked with this game object when
		/// the fall reaches its target, then cleared.
		/// </summary>
		private Action<GameObject> afterJumpCallBack;
		/// <summary>
		/// Invoked from FishDidChangeMode on every change from fallWater to wandering; unlike
		/// afterJumpCallBack, it is never cleared.
		/// </summary>
		public Action afterJumpAction;

		public string ModeCharge = "charge";
		public string ModeFall = "fall";
		public string ModeFallWater = "fallWater";

		private float _autoJumpTimeInterval;

		public override void Start()
		{
			OldMaxV = MaxV;
			_fingerCam = FindObjectOfType(typeof(FingerCam)) as FingerCam;
			SetWaterLevel();
			_animatedSprite = gameObject.GetComponent<tk2dSpriteAnimator>();
			MySize = GetComponent<Renderer>().bounds.size;
			InitWorld = transform.position;
			SwimDist = 4000;
			ResetChoice();
			ResetVelocityAndEase();
			MyResponseTime = UnityEngine.Random.Range(YTweak, 1f);
			VxDelta = 0;
			WigglePhase = 0;
			SwellAmp = MySize.y * Padding;
			SwellPhase = 0;
			_inputDetectable = gameObject.AddComponent<InputDetectable>();
			_inputDetectable.dispatcher.AddListener(InputEvent.DOWN, Clicked);
			_inputDetectable.dispatcher.AddListener(InputEvent.RELEASE, Release);
			// Swipes are detected only outside the editor; in the editor, Release starts the jump
			// instead.
			if(!Application.isEditor)
			{
				_swipeDetect = gameObject.AddComponent<SwipeDetect>();
				_swipeDetect.OnSwipe += SwipeDetectOnOnSwipe;
			}
			_lastAutoJump = Time.realtimeSinceStartup;
			// realtimeSinceStartup keeps the timing in real seconds; the int overload of
			// Random.Range gives 30 to 59, never 60.
			_autoJumpTimeInterval = UnityEngine.Random.Range(30, 60);
		}

		private void SwipeDetectOnOnSwipe(float speed)
		{
			Debug.LogWarning("# SwipeDetect.Clicked = " + IsClicked);
			Debug.LogWarning("# SwipeDetect.SwipeSpeed = " + speed);
			if(Mode == ModeCharge || Mode == ModeFall || Mode == ModeFallWater)
				return;
			MonoBehaviour.print("Dolphin swipe speed " + speed);
			// The threshold depends on the aspect ratio, matched within TapTimeout: 1024x768 gives
			// 1.333, so the threshold is 2000. Unmatched ratios keep 800.
			float swipeSpeedInterval = 800f;
			float initialResolutionRatio = ((float)Screen.width) / Screen.height;
			if(Mathf.Abs(initialResolutionRatio - 1.5f) < TapTimeout) // 3:2
			{
				swipeSpeedInterval = 800f;
			}
			else if(Mathf.Abs(initialResolutionRatio - 1.33333338f) < TapTimeout) //4:3
			{
				swipeSpeedInterval = 2000f;
			}
			else if(Mathf.Abs(initialResolutionRatio - 1.77777779f) < TapTimeout) // for 16:9
			{
				swipeSpeedInterval = 800f;
			}
			if(speed > swipeSpeedInterval && IsClicked)
			{
				// Release has to run before StartJump, because Release returns early once the mode
				// is charge.
				Release(null);
				SwipeUpIndicator.Visible = false;
				stayPut = false;
				ChoiceCount = ChoiceInterval - 1;
				StartJump(true);


				// The PlayerPrefs key records the first swipe jump, so this analytics event is
				// logged only while the key is absent.
				if(!PlayerPrefs.HasKey( "DolphinJumpTriggeredOnceKey" ))
				{
					PlayerPrefs.SetString( "DolphinJumpTriggeredOnceKey" , true.ToString());
					Analytics.LogEvent("Dolphin Jump Triggered", false);
				}


			}
		}

		public override void Update()
		{
			// ValidateMode runs before ActToMode, so contract and expand modes never reach
			// movement.
			ValidateMode();
			ActToMode();
			HandleRotation();
			if(Mode != ModeCharge && Mode != ModeFall && Mode != ModeFallWater)
			{
				if(!doIntro)
				{
					FishBrainMakingChoices();
				}
			}
			PrevVx = Vx;
		}

		private void DoRandomSound()
		{
			if(IsClicked && Time.realtimeSinceStartup > _nextRandomSound)
			{
				_nextRandomSound = Time.realtimeSinceStartup + RandomSoundInterval + UnityEngine.Random.Range(-4f, 4f);
				if(UnityEngine.Random.value > 0.5f)
				{
					SoundEventData.Play("dolphin01");
				}
				else
				{
					SoundEventData.Play("dolphin02");
				}
			}
		}

		private void ValidateMode()
		{
			string[] badModes = {ModeContract, ModeContractNoTarget, ModeExpand, ModeExpandNoTarget};
			if(badModes.Contains(Mode)) Mode = ModeWandering;
		}

		protected override void FishBrainMakingChoices()
		{
			base.FishBrainMakingChoices();
			if(doIntro || BlockChoiceEngine || Mode == ModeCharge || Mode == ModeFall || Mode == ModeFallWater) return;

			// While stayPut is set, the timer keeps running; once stayPut clears, an overdue jump
			// fires on the next choice.
			if(Time.realtimeSinceStartup > (_lastAutoJump + _autoJumpTimeInterval) && !stayPut)
			{
				_lastAutoJump = Time.realtimeSinceStartup;
				_autoJumpTimeInterval = UnityEngine.Random.Range(30, 60);
				StartJump(false);
			}
		}

		protected override void HandleRotation()
		{
			float ang, dir, quatDelta, TurnEase;
			Vector3 diff = transform.position;
			// Uses the absolute x step, so the angle is pitch up or down whatever the facing,
			// scaled by speed over MaxV capped at 1. For example, dx=10 and dy=10 at half of MaxV
			// gives 45 × 0.5 = 22.5 degrees.
			ang = (Mathf.Atan2(diff.y - PrevPos.y, Mathf.Abs(PrevPos.x - transform.position.x)));
			PrevPos = transform.position;
			dir = Mathf.Sqrt(Vx * Vx + Vy * Vy);
			quatDelta = (360 * ang) / (2 * Mathf.PI) * Mathf.Min(dir / MaxV, 1);
			// Yaw is 0 when moving left and 180 when moving right, which mirrors the sprite.
			TarQuat = Quaternion.Euler(0, (Vx < 0) ? 0 : 180, -quatDelta);

			if((Vx < 0 && PrevVx > 0) || (Vx > 0 && PrevVx < 0))
			{
				_animatedSprite.Play("Turn");
				// A handler is added on each sign change of Vx; TurnComplete removes them all by
				// setting the event to null.
				_animatedSprite.AnimationCompleted += TurnComplete;
			}

			// Slerp fraction per frame; at 60 fps it is about 0.167.
			TurnEase = Time.deltaTime * 10;

			if(DragMode)
			{
				transform.rotation = Quaternion.Euler(transform.eulerAngles.x, TarQuat.eulerAngles.y, transform.eulerAngles.z);
			}
			else
			{
				transform.rotation = Quaternion.Slerp(transform.rotation, TarQuat, TurnEase);
			}
		}

		protected override void ActToMode()
		{
			// MaxV is restored from OldMaxV every frame, so a boost lasts only one frame unless
			// OldMaxV is changed too.
			MaxV = OldMaxV;
			if(Mode == ModeWandering)
			{
				BoostSpeedWhenAboveWaterlevel();
			}

			if(Mode == ModeContract || Mode == ModeExpand)
			{
				Mode = ModeWandering;
			}

			float MyScale;
			if(DragMode)
			{
				// In drag mode, velocity is the whole offset to the target, with no MaxV cap.
				IdealVx = TarX - transform.position.x;
				IdealVy = TarY - transform.position.y;
				Vx = IdealVx;
				Vy = IdealVy;
				transform.position = new Vector3(transform.position.x + Vx * Ease * Time.smoothDeltaTime * 50, transform.position.y + Vy * Ease * Time.smoothDeltaTime * 50, InitWorld.z);
			}
			else
			{
				IdealVx = TarX - transform.position.x;
				IdealVy = TarY - transform.position.y;
				Vx = IdealVx;
				if(Mathf.Abs(IdealVx) > MaxV)
				{
					if(IdealVx < 0)
						Vx = -MaxV;
					else
						Vx = MaxV;
				}

				if(Mode == ModeFall)
				{
					// In fall mode, Vy integrates gravity instead of seeking TarY, while x still
					// seeks TarX with capped speed.
					Vy += Gravity * Time.deltaTime;
				}
				else
				{
					Vy = IdealVy;
					if(Mathf.Abs(IdealVy) > MaxV)
					{
						if(IdealVy < 0)
						{
							Vy = -MaxV;
						}
						else
						{
							Vy = MaxV;
						}
					}
				}
				MyScale = 50;
				// Per-frame step is V × Ease × deltaTime × 50; Vy=550 with Ease=0.05 at 60 fps
				// moves about 22.9 units.
				transform.position = new Vector3(transform.position.x + Vx * Ease * Time.deltaTime * MyScale, transform.position.y + Vy * Ease * Time.deltaTime * MyScale, InitWorld.z);
			}

			if(Mode == ModeWandering && !DragMode && RescaleOnUpdate)
			{
				if(Go.tweensWithTarget(transform, false).Count == 0)
				{
					var baseScale = Vector3.one;
					var diff = baseScale - transform.localScale;
					// When no tweens are returned for this transform, scale eases toward 1 by the
					// fraction TapTimeout each frame.
					transform.localScale = transform.localScale + diff * TapTimeout;
				}
			}

			if(Mode == ModeCharge)
			{
				if(transform.position.y > BreathLevel && !_jumpOutSplash)
				{
					_jumpOutSplash = true;
					if(!IsOffCamera())
					{
						var eventData = new SoundEventData("tray_splash", null, 1, "SoundFX");
						GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, eventData);
					}
				}

				// Falling starts 200 below the peak target. The new target is 300 under the
				// surface, and TarX is pushed outward by TapTimeout of its own value in the
				// direction of travel, then clamped.
				if(transform.position.y > TarY - 200)
				{
					Mode = ModeFall;
					TarY = BreathLevel - 300;
					if(Vx > 0)
						TarX += TarX * TapTimeout;
					else
						TarX -= TarX * TapTimeout;
					TarX = Mathf.Clamp(TarX, MinX, MaxX);
					MaxV = 1000;
					// OldMaxV is updated as well, so the restore at the top of ActToMode keeps the
					// fall speed of 1000.
					OldMaxV = MaxV;
					Ease = 0.04f;
				}
			}

			if(Mode == ModeFall)
			{
				if(transform.position.y < BreathLevel && !_jumpInSplash)
				{
					_jumpInSplash = true;
					if(!IsOffCamera())
					{
						var eventData = new SoundEventData("tray_splash", null, 1, "SoundFX");
						GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, eventData);
					}
				}


				if(transform.position.y < TarY)
				{
					Mode = ModeFallWater;
					// Sinks to 1000 to 1399 below the surface. TarX grows by 40% of itself in the
					// direction of travel: 500 moving right becomes 700 before clamping.
					TarY = BreathLevel - UnityEngine.Random.Range(1000, 1400);
					if(Vx > 0)
						TarX += TarX * 0.4f;
					else
						TarX -= TarX * 0.4f;
					TarX = Mathf.Clamp(TarX, MinX, MaxX);


					if(afterJumpCallBack != null)
					{
						afterJumpCallBack(gameObject);
						afterJumpCallBack = null;
					}
				}
			}

			if(Mode == ModeFallWater)
			{
				// Coming within 100 of the deep target ends the jump, restarts the auto-jump timer
				// and releases the camera.
				if(transform.position.y < TarY + 100)
				{
					_lastAutoJump = Time.realtimeSinceStartup;
					ResetVelocityAndEase();
					Mode = ModeWandering;
					if(_fingerCam.FollowTarget == transform)
						_fingerCam.FollowTarget = null;
				}
			}
		}

		/// <summary>
		/// Raises MaxV by 35 per frame until it reaches the target, updating OldMaxV so that
		/// ActToMode keeps the value; going from 0 to 550 takes 16 frames and ends at 560.
		/// </summary>
		private IEnumerator IncreaseSpeed(int targetMaxV = 1000)
		{
			while(MaxV < targetMaxV)
			{
				float newMaxV = MaxV + 35;
				MaxV = newMaxV;
				OldMaxV = MaxV;
				yield return new WaitForEndOfFrame();
			}
		}

		public void StartJump(Action<GameObject> callback = null)
		{
			// Vy is set to 350 first so that the Max(300, Vy) in the private overload keeps it;
			// the literal false selects the bool overload.
			Vy = 350;
			StartJump(false);
			afterJumpCallBack = callback;
		}

		private void StartJump(bool followCam = false)
		{
			if(!IsOffCamera())
			{
				SoundEventData.Play("dolphin01");
			}

			Mode = ModeCharge;
			_jumpOutSplash = false;
			_jumpInSplash = false;
			// Upward speed is at least 300.
			Vy = Mathf.Max(300, Vy);
			// A followed jump ramps MaxV to 1000 and aims 1400 to 1999 above the surface; an auto
			// jump zeroes MaxV, ramps it to 550 and aims 850 above.
			if(followCam)
			{
				StartCoroutine(IncreaseSpeed(targetMaxV: 1000));
				TarY = BreathLevel + UnityEngine.Random.Range(1400, 2000);
				Ease = TapTimeout;
			}
			else
			{
				MaxV = 0;
				OldMaxV = MaxV;
				StartCoroutine(IncreaseSpeed(targetMaxV: 550));
				TarY = BreathLevel + 850;
				Ease = 0.05f;
			}
			// TarX is pushed by the fraction Padding of itself in the direction of Vx, then
			// clamped to the swim range.
			if(Vx > 0)
			{
				TarX += TarX * Padding;
			}
			else
			{
				TarX -= TarX * Padding;
			}
			TarX = Mathf.Clamp(TarX, MinX, MaxX);

			if(followCam)
			{
				_fingerCam.FollowTarget = transform;
			}
		}

		public override void SetTarget(Vector3 target, bool force = false)
		{
			// During the intro, targets are accepted even mid-jump; force is always passed to the
			// base as false.
			if(!doIntro)
			{
				if(Mode == ModeCharge || Mode == ModeFall || Mode == ModeFallWater)
					return;
			}
			base.SetTarget(target, false);
		}

		public override void Clicked(IEvent evt)
		{
			if(doIntro)
				return;
			if(Mode == ModeCharge || Mode == ModeFall || Mode == ModeKillingMyself)
				return;
			// A click during fallWater ends the jump early, exactly as landing does.
			if(Mode == ModeFallWater)
			{
				_lastAutoJump = Time.realtimeSinceStartup;
				ResetVelocityAndEase();
				Mode = ModeWandering;
				if(_fingerCam.FollowTarget == transform)
					_fingerCam.FollowTarget = null;
			}

			_nextRandomSound = 0;
			base.Clicked(evt);
		}

		public override void FishDidChangeMode(string mode, string fromMode)
		{
			if(mode == ModeWandering)
			{
				if(fromMode == ModeFallWater)
				{
					if(afterJumpAction != null)
					{
						afterJumpAction();
					}
				}
			}
		}

		public override void Release(IEvent evt)
		{
			if(Mode == ModeCharge || Mode == ModeFall || Mode == ModeFallWater || Mode == ModeKillingMyself)
				return;
			base.Release(evt);
			Debug.LogWarning("# SmoothDolphin.Vy = " + Vy);
			// In the editor, where no SwipeDetect is added, releasing with Vy above 300 starts a
			// camera-followed jump.
			if(Application.isEditor)
			{
				if(Vy > 300)
					StartJump(true);
			}
		}

		protected override void Avoidance()
		{
			AvoidVector = Vector3.zero; // temp turn off avoidance
		}

		private void TurnComplete(tk2dSpriteAnimator tk2DSpriteAnimator, tk2dSpriteAnimationClip tk2DSpriteAnimationClip)
		{
			if(tk2DSpriteAnimationClip.name == "Turn")
			{
				tk2DSpriteAnimator.Play("Idle");
			}
			// Setting the event to null removes every handler, including duplicates added on
			// repeated turns.
			_animatedSprite.AnimationCompleted = null;
		}

		public override void SetMode(string newMode)
		{
			// Contract and expand modes are ignored, matching ValidateMode.
			if(newMode == ModeContract || newMode == ModeContractNoTarget
				|| newMode == ModeExpand || newMode == ModeExpandNoTarget)
			{
				return;
			}
			base.SetMode(newMode);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// The DolphinInteractionHint component on this object is destroyed along with the
			// fish.
			Destroy(GetComponent<DolphinInteractionHint>());
		}
	}
}
