/*
 * Drives one draggable, blinking character that behaves differently in its PUZZLE and PAYOFF
 * states. Start picks random timings and a jump force, then finds the child eyes sprite and two
 * particle systems. Input from the Draggable component arrives through OnDown and OnRelease. A
 * press animates the character and reports DUMBO_PRESSED. A release either dispatches CHECK_ANSWER
 * for puzzle answer options or throws the body with the drag velocity. FixedUpdate runs the
 * ongoing behaviour (blinking, speed cap, particle shutoff, collision feedback, idle jumps), and
 * every sound goes through the throttled PlaySound.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using com.eltetro;
using com.eltetro.MVCS;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Collections;

namespace com.eltetro {
	public class DumboView : View 
	{

		private Draggable draggable;
		public enum State { PUZZLE, PAYOFF };
		public State state = State.PUZZLE;
		public PayoffDumboAnswerVO data;
		public PayoffDumboColorVO colorData;
		public Vector3 initPos;
		private IEventDispatcher			dispatcher;
		tk2dSpriteCollectionData spriteCollectionData;
		tk2dSpriteAnimator animator;
		float lastBlink;
		public float blinkSpeed;
		public float blinkFreq;
		public float happyFreq;
		public float upForce;
		float lastTimeHappy;
		string eyesState;
		float animationStart;
		Transform eyes;
		tk2dSprite sprite;
		ParticleSystem particleObjectSystem;
		ParticleSystem particleObjectSystemStars;
		float emmitStart;
		float emmitStarsStart;
		bool dragStart;
		Vector3 lastPos;
		float targetY;
		float bobMinY;
		float bobMaxY;
		float lastMove;
		Collision fCollision;
		bool fCollided=false;
		Vector3 fLastVel;
		public bool idle;
		/// <summary>
		/// Sound used by applyHappiness and by the press and collision sounds; when empty,
		/// PlaySound picks a random note instead.
		/// </summary>
		string soundID = string.Empty;
		float soundStart=0;
		/// <summary>
		/// PlaySound waits at least soundwait real seconds between sounds. Unless overridden, it
		/// also stays silent while the body moves slower than soundVelocityThreshold.
		/// </summary>
		float soundwait = 0.2f;
		float soundVelocityThreshold = 10f;
		Vector3 prevPos;
		Vector3 avgVelo;
		/// <summary>
		/// Smoothing weight for avgVelo. At 1 the average is simply the last frame's displacement.
		/// </summary>
		float vsense = 1f;
		string noteSoundID;

		protected override void Start ()
		{
			
			// bobMaxY comes from initPos, so init must run before this for the value to match the
			// spawn point.
			bobMaxY = initPos.y;
			blinkSpeed = UnityEngine.Random.Range (0.2f, 0.6f);
			blinkFreq = UnityEngine.Random.Range (2f, 7f);
			happyFreq = UnityEngine.Random.Range (2f, 10f);
			upForce = UnityEngine.Random.Range (3000f, 6300f);
			bobMinY= bobMaxY;
			emmitStart = 0;
			dispatcher = GameScene.BOARD.contextDispatcher;
			idle = true;
			spriteCollectionData = Resources.Load("payoffs/MusicSpriteCollection",typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
			lastBlink = Time.time;
			lastTimeHappy = Time.time;
			eyes = transform.Find ("Eyes");
			Transform emitter = transform.Find ("Particle System");
			particleObjectSystem = emitter.GetComponent<ParticleSystem>();
			particleObjectSystem.enableEmission = false;
			emitter =  transform.Find ("star");
			particleObjectSystemStars = emitter.GetComponent<ParticleSystem>();
			particleObjectSystemStars.enableEmission = false;
			sprite = eyes.GetComponent<tk2dSprite>();
			animator = transform.GetComponent<tk2dSpriteAnimator> ();
			eyesState = "open";
				
		}

		/// <summary>
		/// Mirrors OnEnable so that a disabled view stops receiving drag input.
		/// </summary>
		void OnDisable()
		{
			draggable.dispatcher.RemoveListener(InputEvent.DOWN, OnDown);
			draggable.dispatcher.RemoveListener(InputEvent.RELEASE, OnRelease);
		}
		void OnEnable()
		{
			// The component is fetched here rather than in Start because Unity calls OnEnable
			// first and the listeners are needed immediately.
			draggable = GetComponent<Draggable>();
			draggable.inputManager = GameBoardCamera.mainInputManager;
			draggable.dispatcher.AddListener(InputEvent.DOWN, OnDown);
			draggable.dispatcher.AddListener(InputEvent.RELEASE, OnRelease);
		}

		public void sayMyName(float delay)
		{
			// Uses the answer colour's own sound rather than the note sound, after the given
			// delay.
			soundID = data.color.soundID;
			Invoke ("applyHappiness", delay);
		}

		public void enableEyes(bool value)
		{
			transform.Find ("Eyes").GetComponent<Renderer> ().enabled = value;
		}

		public void setState(State value)
		{
			state = value;
		}
			
		void FixedUpdate()
		{
			
				// Once the blink period has passed, blink is called on every step until it reopens
				// the eyes and resets lastBlink.
				if(Time.time > lastBlink+blinkFreq)
				{
					blink ();
				}
			// Caps speed at 5000 by scaling. For example, a velocity of magnitude 10000 is
			// multiplied by 0.5.
			float cut = 5000f;
			Vector3 vel = GetComponent<Rigidbody> ().velocity;
			if (vel.magnitude > cut) {
				GetComponent<Rigidbody> ().velocity *= cut / (GetComponent<Rigidbody> ().velocity).magnitude;
			}
			if (Time.time > emmitStarsStart + 0.3f) {
				particleObjectSystemStars.enableEmission = false;
			}

			if (GetComponent<Rigidbody> () != null) {

				// animate sets emmitStart half a second ahead. After that, the puff and animation
				// stop as soon as the vertical speed is within ±0.3, which happens near the top of
				// a jump or at rest.
				if (Time.time - emmitStart > 0) {
					Vector3 fvel = GetComponent<Rigidbody> ().velocity;
					if (fvel.y < 0.3f) {
						if (GetComponent<Rigidbody> ().velocity.y > -0.3f) {
							particleObjectSystem.enableEmission = false;
							animator.Stop ();
							animator.SetFrame (0);
							emmitStart = 0;
							PayoffEventData evt = new PayoffEventData ();
							evt.view = this;
						}
					}
				}
			}
			// The collision is recorded in OnCollisionEnter and handled here. The force is
			// estimated from the velocity change since the previous step: mass × (Δv /
			// fixedDeltaTime).
			if (fCollided) {
				fCollided = false;
				Vector3 deltaVel =GetComponent<Rigidbody>().velocity - fLastVel;
				Vector3 acceleration = deltaVel / Time.fixedDeltaTime;
				Vector3 force = GetComponent<Rigidbody> ().mass * acceleration;
				OnAfterCollision (fCollision, force);
			}
			// Stored every step so the next collision has a pre-impact velocity to compare
			// against.
			fLastVel = GetComponent<Rigidbody>().velocity;
			// In PAYOFF an idle character jumps with its note sound every happyFreq seconds.
			if (idle && Time.time - lastTimeHappy >= happyFreq && state==State.PAYOFF) {
				lastTimeHappy = Time.time;
				soundID = noteSoundID;
				applyHappiness ();
			}

			// If nothing has moved it for 5 seconds, it jumps. applyHappiness refreshes lastMove,
			// so this fires at most about once per 5 seconds.
			if (state == State.PAYOFF && Time.time - lastMove > 5f) {
				happy ( 0);
			}
		}

		void Update()
		{
			if (dragStart) {
				// Per-frame displacement while dragging. OnRelease turns it into a throw velocity.
				Vector3 vel= transform.position - prevPos;
				avgVelo = avgVelo * (1f - vsense) + vel * vsense;
				prevPos = new Vector3 (transform.position.x, transform.position.y, transform.position.z);
			}
		}
			void OnAfterCollision(Collision coll , Vector3 force)
		{
			// Star speed and size scale with impact force. A force of magnitude 30000 gives speed
			// 10 and size 1.
			particleObjectSystemStars.startSpeed = (float)force.magnitude/3000f;
			particleObjectSystemStars.startSize =  (float)force.magnitude/30000f;
		}

		void Fly()
		{
			
			// Below targetY, it retargets to bobMaxY and adds a small upward nudge of 0.5.
			if (transform.position.y < targetY) {
				targetY = bobMaxY;
				GetComponent<Rigidbody> ().velocity += new Vector3 (0, 0.5f, 0);
			}
		}
		void Bob()
		{
			if (transform.position.y < bobMinY) {
			}
		}

		void blink()
		{

			// The first call closes the eyes. Calls keep arriving until blinkSpeed more seconds
			// pass; for example, with blinkFreq 3 and blinkSpeed 0.4 the eyes reopen 3.4 s after
			// the last blink.
			if (eyesState == "open") {
				sprite.SetSprite (spriteCollectionData, "closedeyes");
				eyesState = "closed";
			}
			if (Time.time - lastBlink > blinkSpeed + blinkFreq) {
				sprite.SetSprite (spriteCollectionData, "openeyes");
				eyesState = "open";
				lastBlink = Time.time;
			}

		}

		protected Vector3 CalculateMousePosition()
		{
			Vector2 pos = draggable.Touch.position;
			// The z distance from the UI camera to this object makes ScreenToWorldPoint land on
			// the object's depth plane, and z is then forced to match exactly.
			Vector3 position = tk2dUIManager.Instance.UICamera.ScreenToWorldPoint(new Vector3 (pos.x, pos.y, transform.position.z - tk2dUIManager.Instance.UICamera.transform.position.z));
			position.z = transform.position.z;
			return position;
		}

		public void happy(float delay)
		{
			// Invoke looks the method up by name, so renaming applyHappiness breaks this and
			// sayMyName.
			if (GetComponent<Rigidbody> () != null) 
			{
				soundID = noteSoundID;
				Invoke ("applyHappiness", delay);
			}
		}

		void applyHappiness()
		{
			PlaySound (true, soundID);
			// The impulse size comes from the random upForce chosen in Start, and the torque adds
			// a spin.
			GetComponent<Rigidbody> ().AddForce (Vector3.up * upForce , ForceMode.Impulse);
			GetComponent<Rigidbody> ().AddRelativeTorque (Vector3.up * 200f , ForceMode.Force);
			animate ();
			lastMove = Time.time;
		}

		void applyRandomHappiness()
		{
			GetComponent<Rigidbody> ().AddForce (new Vector3 (upForce, upForce , 0f), ForceMode.Impulse);
			animate ();
			lastMove = Time.time;
		}

		void animate()
		{
			animator.Play ();
			particleObjectSystem.enableEmission = true;
			// Emission stays on for at least 0.5 s, after which FixedUpdate may switch it off.
			emmitStart = Time.time + 0.5f;
		}

		void OnDown(IEvent evt)
		{
			if (data != null) {
				dragStart = true;
				animate ();
				// In PAYOFF the press only plays a sound, and only if the body is moving fast
				// enough. In PUZZLE, characters that are not answer options jump with their colour
				// sound.
				if (state == State.PAYOFF) {
					PlaySound (false, soundID);
				} else {
					if (!data.isAnswerOption) {
						soundID = data.color.soundID;
						applyHappiness ();
					} 
				}
				PayoffEventData evt2 = new PayoffEventData ();
				dispatcher.Dispatch (DumboPayoffEvent.DUMBO_PRESSED, evt2);

			}

		}
		public void setNoteSoundID(string id)
		{
			noteSoundID = id;
		}

		public void AudioCallback(){}

		void OnRelease(IEvent evt)
		{
			if (data != null) {
				dragStart = false;
				// Leaves the puff on only 0.1 s more before FixedUpdate may stop it.
				emmitStart = Time.time + 0.1f;
				if (state == State.PUZZLE && data.isAnswerOption) {
					PayoffEventData d = new PayoffEventData ();
					d.view = this;
					dispatcher.Dispatch (DumboPayoffEvent.CHECK_ANSWER, d);
				}
				if (state == State.PAYOFF) {
					// The throw multiplies the per-frame displacement by 50, so 0.2 units per
					// frame becomes a speed of 10.
					GetComponent<Rigidbody> ().velocity = avgVelo * 50f;
				}
			}
		}

		public void init(Vector3 pos)
		{
			// Sets both the stored spawn point and the current position.
			initPos = pos;
			transform.position = initPos;
		}
		bool isCorrect()
		{
			return false;
		}
		IEnumerator WaitAndPrint(float waitTime)
		{
			yield return new WaitForSeconds(waitTime);
		}

		void OnCollisionEnter(Collision collision)
		{
			// Any collision in PAYOFF counts as movement. Only a collider named "character"
			// triggers the sound, stars and force handling.
			if (state == State.PAYOFF) {
				lastMove = Time.time;
				if (collision.collider.name == "character") {
					PlaySound (false, soundID);
					fCollision = collision;
					fCollided = true;
					particleObjectSystemStars.enableEmission = true;
					emmitStarsStart = Time.time;
				}
			}
		}

		void PlaySound(bool velocityOverride, string sid)
		{
			float delta = Time.realtimeSinceStartup - soundStart;
			// Uses real time, so the throttle also holds while time is scaled.
			if (delta > soundwait) {
				float sz = GetComponent<Rigidbody> ().velocity.magnitude;
				if (sz < soundVelocityThreshold && !velocityOverride) {
					return;
				}
				soundStart = Time.realtimeSinceStartup;
				if (sid == string.Empty) {
					// Random.Range with int arguments excludes the upper bound, giving note0
					// through note7.
					sid = "note" + (Mathf.FloorToInt (UnityEngine.Random.Range (0, 8)));
				}
				SoundEventData sed = new SoundEventData (sid, () => AudioCallback (), -1, "SoundFX", null, null);
				if (dispatcher != null) {
					GameScene.MAIN.contextDispatcher.Dispatch (SoundEvent.PLAY, sed);
				}
			}
		}
	}
}
