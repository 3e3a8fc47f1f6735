/*
 * Moves one fish toward a target point each frame and drives a small state machine held in the
 * string Mode. Update runs ActToMode for position and scale, then HandleRotation, and outside the
 * contract and expand modes also MeshBending and the frame-counting choice engine. The choice
 * engine picks random targets for leaders and unschooled fish, and School slot positions for
 * followers. Input arrives through Clicked and Release: holding makes the fish the school's
 * controlled leader, and a quick tap starts the contract, expand, wandering burst. OldMaxV is the
 * baseline speed that ActToMode restores into MaxV every frame.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.scripts;

namespace com.eltetro
{
	public class Fish : MonoBehaviour
	{
		/// <summary>
		/// Reused as a general 0.1 factor: tap window in seconds, z-change threshold, per-frame
		/// scale and avoidance blend rates, intro ease and the rotation constant base.
		/// </summary>
		protected const float TapTimeout = 0.1f;
		/// <summary>
		/// Ray length and falloff distance in Avoidance.
		/// </summary>
		protected const float VertexTurnThresh = 400;
		/// <summary>
		/// Lower bound of the random speed fraction, and fraction of height used for swell
		/// amplitude.
		/// </summary>
		protected const float Padding = 0.2f;
		/// <summary>
		/// Lower bound of MyResponseTime and vertical fraction of SwimDist in NewTarget.
		/// </summary>
		protected const float YTweak = 0.3f;

		/// <summary>
		/// Seconds the expand phase lasts before wandering resumes; also the SpeedBoost length.
		/// </summary>
		protected const float ShootTime = 1;



		/// <summary>
		/// Compared by string value; the four contract and expand modes suppress mesh bending and
		/// choices in Update.
		/// </summary>
		public const string ModeWandering = "wandering";
		public const string ModeContract = "contract";
		public const string ModeContractNoTarget = "contractNoTarget";
		public const string ModeExpand = "expand";
		public const string ModeExpandNoTarget = "expandNoTarget";
		public const string ModeKillingMyself = "killingmyself";

		/// <summary>
		/// Set by Clicked and cleared by Release; WaitTapTime reads it after its delay to tell a
		/// hold from a tap.
		/// </summary>
		protected bool IsClicked;

		protected MeshFilter MeshFilter;
		/// <summary>
		/// Rest-pose vertices; MeshBending recomputes z from these every frame, so bends never
		/// accumulate.
		/// </summary>
		public Vector3[] InitVertices;
		protected float SelfWidth;
		protected Vector3 InitWorld;
		/// <summary>
		/// Depth offset added to InitWorld.z whenever the position is written; the choice engine
		/// sets it to 0 or -550.
		/// </summary>
		public float AddReefOffset;

		protected float DetectedV;

		public bool doIntro;

		public int ChoiceCount;
		public int ChoiceBase = 100;
		public int ChoiceInterval = 150;

		/// <summary>
		/// ResetChoice draws ChoiceInterval as ChoiceBase plus an integer in [0, ChoiceRange), so
		/// 100..249 frames with the defaults.
		/// </summary>
		protected int ChoiceRange = 150;

		public bool GetRandomPosOnStart = true;

		public bool stayPut;

		// Target: Where the fish eventually wants to be
		protected float TarX;
		protected float TarY;
		/// <summary>
		/// Height is negative, so y is the top edge: the region spans x -1200..2800 and y 2000 down
		/// to -1100, matching the comparisons in CanChangeZ.
		/// </summary>
		public Rect changeZAllowedRect = new Rect(-1200f, 2000f, 4000f, -3100f);

		public List<Transform> AttachedObjects = new List<Transform>();

		// Movement machinery: Velocity is expontentially blended to every frame according to ease
		protected float VxDelta;
		/// <summary>
		/// Set to 1.5 on a direction change and decayed by 0.93 per frame; VxDelta chases it and
		/// sets the bend amplitude.
		/// </summary>
		protected float TarVxDelta;

		protected Vector3 PrevPos;
		protected float PrevVx;
		protected Quaternion TarQuat;

		// Schooling
		protected float MyResponseTime;
		public School MySchool;
		public bool IsLeader;
		public int SchoolID;

		// Navigation
		protected float IdealVx;
		protected float IdealVy;
		protected float Vx;
		protected float Vy;
		public float DefaultEase = 0.05f;
		public float DragEase = 0.1f;
		public float Ease = 0.05f;
		protected float TurnDir;
		protected Vector2 MySize;

		/// <summary>
		/// Gives horizontal steps of 1000..1999 and vertical steps of 0..600 in NewTarget.
		/// </summary>
		protected int SwimDist = 2000;

		public string mode = ModeWandering;

		/// <summary>
		/// MaxValue means the above-water boost never fires unless SetWaterLevel finds a "Water"
		/// object.
		/// </summary>
		public float WaterLevel = float.MaxValue;

		public float MinX = -3000;
		public float MaxX = 10000;
		public float MinY = -3000;
		public float MaxY = 3000;

		// Bell curve wiggle expression: phase and intensity values
		protected float WigglePhase;

		// Linear swell expression: phase and intensity values
		protected float SwellAmp;
		protected float SwellSpeed;
		protected float SwellPhase;

		public float TapStart;

		public float DragSpeed = 3000;
		/// <summary>
		/// MaxV clamps each velocity axis separately; VMult scales the random speed fraction.
		/// </summary>
		public float MaxV = 70;
		protected float OldMaxV = 70;
		public float VMult = 500;

		/// <summary>
		/// The setter calls FishDidChangeMode on every assignment, even when the value is
		/// unchanged.
		/// </summary>
		public string Mode {
			get { return mode; }
			set {
				var fromMode = mode;
				mode = value;
				FishDidChangeMode(value, fromMode);
			}
		}


		public bool RescaleOnUpdate = true;
		public Vector3 RecoverScale = Vector3.one;
		public Vector3 ContractFactor = new Vector3(1.3f, 0.7f, 1.0f);
		public float ShootStart;
		protected BoxCollider[] AvoidList;
		protected Vector3 AvoidVector;

		public Vector3 Target {
			get { return new Vector3(TarX,TarY,0f); }
		}

		private bool isOffCam = true;

		public bool BlockChoiceEngine;

		private bool _dragMode;

		/// <summary>
		/// Static and shared by every fish; OnDestroy nulls them and the next Awake looks them up
		/// again.
		/// </summary>
		private static Camera ScrollCam;

		private static FishTrayView FishTrayView;

		/// <summary>
		/// On: speed 2000, drag ease and a looping shake tween. Off: random speed, default ease,
		/// tweens killed.
		/// </summary>
		public bool DragMode {
			get { return _dragMode; }
			set {
				if (value) {
					OldMaxV = MaxV = 2000;
					Ease = DragEase;
					StartShake();
				}	else {
					ResetVelocityAndEase();
					StopShake();
				}

				_dragMode = value;
			}
		}

		public virtual void Awake()
		{
			if (FishTrayView == null)
			{
				FishTrayView = FindObjectOfType(typeof(FishTrayView)) as FishTrayView;
			}
			if (ScrollCam == null)
			{
				// Requires a scene object named "aquarium.camera" carrying a Camera.
				ScrollCam = GameObject.Find("aquarium.camera").GetComponent<Camera>();
			}
		}

		/// <summary>
		/// Hook for subclasses; receives the new mode first, then the old.
		/// </summary>
		public virtual void FishDidChangeMode(string mode, string fromMode)
		{

		}


		protected float NaturalTurnSpeed = 50;

		public virtual void Start()
		{
			// Gives the fish a kinematic body, so its motion comes only from the transform writes
			// below.
			if (gameObject.GetComponent<Rigidbody>() == null) {
				Rigidbody rigid = gameObject.AddComponent<Rigidbody>();
				rigid.isKinematic = true;
			}

			// Requires a scene object named "avoidlayer".
			AvoidList = GameObject.Find("avoidlayer").GetComponentsInChildren<BoxCollider>();

			MySize = GetComponent<Renderer>().bounds.size;
			PrevPos = transform.position;
			MeshFilter = GetComponent<MeshFilter>();
			// Reading mesh gives this renderer its own mesh instance, so bending one fish leaves
			// others sharing the asset untouched.
			InitVertices = MeshFilter.mesh.vertices;
			// MeshBending uses this local y extent as the span for its bend angle.
			SelfWidth = MeshFilter.mesh.bounds.size.y;
			InitWorld = transform.position;

			if (!DragMode && GetRandomPosOnStart)
			{
				GetRandomPos();
			}
			ResetChoice();

			// A SetMaxV call made before Start keeps its speed.
			if (!_setMaxVCalled)
			{
				ResetVelocityAndEase();
			}
			MyResponseTime = UnityEngine.Random.Range(YTweak, 1);
			VxDelta = 0;
			WigglePhase = 0;
			SwellAmp = MySize.y * Padding;
			SwellPhase = 0;

			SetWaterLevel();
		}

		public void SetWaterLevel()
		{
			// The world y of the box's +extents corner is taken as the water surface height.
			var go = GameObject.Find("Water");

			if (go != null) {
				var boxCollider = go.GetComponent<Collider>() as BoxCollider;
				WaterLevel = go.transform.TransformPoint(boxCollider.extents).y;
			}
		}

		/// <summary>
		/// Ignored during the intro. While dying, IsClicked is set but no hold timer starts.
		/// </summary>
		public virtual void Clicked(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
		{
			if (doIntro)
			{
				return;
			}
			IsClicked = true;
			if (Mode != ModeKillingMyself)
			{
				TapStart = Time.realtimeSinceStartup;
				StartCoroutine(WaitTapTime());

			}
		}

		/// <summary>
		/// After 0.12 s, a fish still held gets speed 1000, drag ease, and becomes the school's
		/// controlled leader.
		/// </summary>
		private IEnumerator WaitTapTime()
		{
			yield return new WaitForSeconds(0.12f);
			if (IsClicked)
			{
				var report = new GenericEventData {
					text1 = "aquarium",
					text2 = "touch",
					text3 = "fish",
				};
				OldMaxV = MaxV = 1000;
				Ease = DragEase;
				MySchool.MakeMeControlledLeader(this);
			}
		}

		/// <summary>
		/// Except while dying, gives leadership back to the school, and treats a release within
		/// TapTimeout (0.1 s) as a tap. A release between 0.1 and 0.12 s is neither tap nor hold.
		/// </summary>
		public virtual void Release(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
		{
			IsClicked = false;
			if (Mode != ModeKillingMyself)
			{
				ResetChoice();
				ResetVelocityAndEase();
				IsLeader = false;
				MySchool.MakeMeCivillian();
				MySchool.PickRandomLeader();
				if (Time.realtimeSinceStartup - TapStart < TapTimeout)
				{
					Tap();
				}
			}
		}

		public virtual void ResetVelocityAndEase()
		{
			// A float in 0.2..0.7 times VMult 500 gives a speed of 100..350.
			OldMaxV = MaxV = UnityEngine.Random.Range(Padding, 0.7f) * VMult;
			Ease = DefaultEase;
		}

		public virtual void ResetChoice()
		{
			ChoiceCount = 0;
			ChoiceInterval = ChoiceBase + UnityEngine.Random.Range(0, ChoiceRange);
		}

		public virtual void SetTarget(Vector3 target, bool force = false)
		{
			// The depth change is accepted only when it differs by more than 0.1 and the fish is
			// inside changeZAllowedRect.
			if ((Mathf.Abs(target.z - AddReefOffset) > TapTimeout) && CanChangeZ) {
				AddReefOffset = target.z;
			}


			// Dragging or force skips the Min/Max bounds clamp.
			if (DragMode || force)
			{
				TarX = target.x;
				TarY = target.y;
			}	else {
				TarX = Mathf.Clamp(target.x, MinX, MaxX);
				TarY = Mathf.Clamp(target.y, MinY, MaxY);
			}
		}

		public virtual void Tap()
		{
			ChoiceCount = 0;
			Mode = ModeContract;
		}




		protected bool _setMaxVCalled;

		/// <summary>
		/// The flag stops Start from overwriting this speed.
		/// </summary>
		public virtual void SetMaxV(float maxV) {
			_setMaxVCalled = true;
			OldMaxV = MaxV = maxV;
		}

		/// <summary>
		/// Unity renderer visibility callbacks; isOffCam stays true until the renderer is first
		/// seen.
		/// </summary>
		void OnBecameInvisible() {
			isOffCam = true;
		}

		void OnBecameVisible() {
			isOffCam = false;
		}

		public bool IsOffCamera() {
			return isOffCam;
		}

		public bool startOffscreenLeft = false;

		public virtual void Update()
		{
			ActToMode();
			HandleRotation();
			if (Mode != ModeContract && Mode != ModeExpand && Mode != ModeContractNoTarget && Mode != ModeExpandNoTarget) {
				MeshBending();
				if (Mode != ModeKillingMyself && !doIntro)
				{
					FishBrainMakingChoices();
				}
			}


		}

		/// <summary>
		/// The 20x boost lasts one frame, because ActToMode resets MaxV from OldMaxV first.
		/// </summary>
		public void BoostSpeedWhenAboveWaterlevel() {
			if (transform.position.y > WaterLevel) {
				MaxV *= 20;
			}
		}

		protected virtual void ActToMode()
		{
			MaxV = OldMaxV;

			BoostSpeedWhenAboveWaterlevel();

			if (DragMode)
			{
				// Dragging has no clamp or avoidance: each frame moves Ease*50*dt of the remaining
				// distance, about 8% at 60 fps with DragEase 0.1.
				IdealVx = TarX - transform.position.x;
				IdealVy = TarY - transform.position.y;
				Vx = IdealVx;
				Vy = IdealVy;
				transform.position = new Vector3(transform.position.x + Vx*Ease*Time.smoothDeltaTime*50,
					transform.position.y + (Vy*Ease*Time.smoothDeltaTime*50),
					InitWorld.z + AddReefOffset
				);
				return;
			}	else {
				// In the contract modes the position freezes while the scale animates.
				if (Mode == ModeContract || Mode == ModeContractNoTarget) {
					// noop
				}	else {
					IdealVx = TarX - transform.position.x;
					IdealVy = TarY - transform.position.y;
					Vx = IdealVx;
					Vy = IdealVy;
					// Example: target 500 away with MaxV 100 clamps Vx to 100, moving
					// 100*0.05*50/60, about 4.2 units per frame at 60 fps.
					if (Mathf.Abs(IdealVx) > MaxV)
					{
						if (IdealVx < 0)
						{
							Vx = -MaxV;
						}	else {
							Vx = MaxV;
						}
					}

					if (Mathf.Abs(IdealVy) > MaxV)
					{
						if (IdealVy < 0)
						{
							Vy = -MaxV;
						}	else {
							Vy = MaxV;
						}
					}

					// Avoidance is added after the clamp, so it can push speed past MaxV.
					Vx += AvoidVector.x;
					Vy += AvoidVector.y;


					transform.position = new Vector3(transform.position.x + Vx*Ease*Time.smoothDeltaTime*50,
						transform.position.y + (Vy*Ease*Time.smoothDeltaTime*50),
						InitWorld.z + AddReefOffset
					);

				}

			}

			if (Mode == ModeContract || Mode == ModeContractNoTarget) {
				// Contract target is RecoverScale times ContractFactor per axis, (1.3, 0.7, 1) by
				// default.
				var target = new Vector3(RecoverScale.x*ContractFactor.x,
									     RecoverScale.y*ContractFactor.y,
									     RecoverScale.z*ContractFactor.z);
				var delta = (target - transform.localScale);
				// Once x scale is within 0.05 of the target, the fish shoots at speed 3000. With a
				// target, GetRandomPos is forced in the direction it was already heading.
				if (Mathf.Abs(delta.x) < 0.05f)
				{
					ShootStart = Time.realtimeSinceStartup;
					ChoiceCount = 0;
					OldMaxV = MaxV = 3000; 
					if (Mode == ModeContract)
					{
						GetRandomPos(Vx < 0, Vx > 0);
						Mode = ModeExpand;
					}	else {
						Mode = ModeExpandNoTarget;
					}
				}	

				// Scale approaches the target by 30*dt per frame; this also runs on the frame the
				// mode switches.
				transform.localScale += (target - transform.localScale) * Time.smoothDeltaTime*30;
			}
			if (Mode == ModeExpand || Mode == ModeExpandNoTarget)
			{
				// Expand eases scale back by 5*dt per frame. After ShootTime, the fish takes a new
				// random target and speed and returns to wandering.
				var delta = RecoverScale - transform.localScale;
				transform.localScale += delta*Time.smoothDeltaTime*5;

				if (Time.realtimeSinceStartup - ShootStart > ShootTime)
				{
					GetRandomPos();
					ResetVelocityAndEase();
					Mode = ModeWandering;
				}
			}

			// While wandering, scale relaxes 10% per frame toward RecoverScale, but only when no
			// GoKit tween, such as the shake, is acting on the transform.
			if (Mode == ModeWandering && DragMode == false && RescaleOnUpdate && Go.tweensWithTarget(transform, false).Count == 0) {
				var delta = RecoverScale - transform.localScale;
				transform.localScale += delta * TapTimeout;
			}
		}

		protected virtual void HandleRotation()
		{
			float angle;
			float veloMag;
			float angle2;

			float tilt;

			var pos = transform.position;
			// Uses actual displacement since last frame. Abs of x keeps the tilt sign independent
			// of facing. PrevPos is updated here and also feeds the Avoidance ray.
			angle = Mathf.Atan2(pos.y-PrevPos.y, Mathf.Abs(PrevPos.x - transform.position.x));
			PrevPos = transform.position;

			veloMag = Mathf.Sqrt(Vx*Vx + Vy*Vy);
			angle2 = 360*angle/(Mathf.PI*2);
			// Tilt scales with speed ratio capped at 1: moving at 45 degrees at half MaxV gives
			// 22.5 degrees.
			tilt = angle2*Mathf.Min(veloMag/MaxV, 1);
			// Yaw 0 when moving left, 180 otherwise, flips the fish to face its travel.
			TarQuat = Quaternion.Euler(0, (Vx < 0)? 0:180, -tilt);

			var padc = Mathf.Min(MySize.x/500, 1);
			// padc is width/500 capped at 1, so fish 500 wide or more turn at 0.04 and small ones
			// near 0.1, before dt*NaturalTurnSpeed.
			var RotationConstant = TapTimeout - 0.06f*padc*padc;
			if (DragMode) {
				transform.rotation = Quaternion.Euler(transform.eulerAngles.x, TarQuat.eulerAngles.y, transform.eulerAngles.z);
			} else {
				transform.rotation = Quaternion.Slerp(transform.rotation, TarQuat, RotationConstant*Time.smoothDeltaTime*NaturalTurnSpeed);
			}
		}

		protected bool _tweakMeshPaused;

		protected virtual void MeshBending()
		{
			float veloMag;
			float strength;

			veloMag = Mathf.Sqrt(Vx*Vx + Vy*Vy);
			var padc = Mathf.Min(MySize.x/500, 1);
			// A sign change or zero in Vx starts a new 1.5 bend; only TurnDir differs between the
			// branches.
			if (Vx*PrevVx <= 0)
			{
				if (Vx < 0)
				{
					TarVxDelta = 1.5f;
					TurnDir = 1;
				}	else {
					TarVxDelta = 1.5f;
					TurnDir = -1;
				}
			}	else {
				TarVxDelta *= 0.93f;
			}
			PrevVx = Vx;

			VxDelta += (TarVxDelta - VxDelta)*0.05f;

			// Dragging still updates the bend state but leaves the vertices untouched.
			if (DragMode)
			{
				return;
			}

			strength = Mathf.Max(Mathf.Min(0.07f*veloMag*padc, 20), 10);

			// The phase advances faster with speed, at least 0.02 per frame, and wraps into [0,2).
			var wigglec = Mathf.Max(0.02f, 0.07f*veloMag/MaxV);
			WigglePhase += wigglec;

			if (WigglePhase > 2)
			{
				WigglePhase -= 2;
			}


			var halfWidth = SelfWidth/2;

			var meshc = MeshFilter.mesh;
			var vert_cache = meshc.vertices;
			var num_vert = vert_cache.Length;

			for (int i = 0; i < num_vert; i++) {
				// Angle runs from pi at x=0 to 0 at x=SelfWidth. Example: z0=0, halfWidth 50,
				// VxDelta 1.5, TurnDir 1 gives z=150 at x=SelfWidth and 0 at x=0.
				var TurnAngle = (SelfWidth-InitVertices[i].x)/SelfWidth*(float) Math.PI;
				vert_cache[i].z = InitVertices[i].z + VxDelta*(halfWidth*TurnDir + TurnDir*halfWidth*TrigLookup.Cos(TurnAngle) - InitVertices[i].z);
			}
			// Assigning the array back pushes the edited vertices to the mesh.
			meshc.vertices = vert_cache;

			// Followers use sin(pi*SwellPhase) for a ±10 vertical bob; one cycle is 200 frames.
			SwellSpeed = 0.01f;
			SwellPhase += SwellSpeed;

			if (SwellPhase > 2)
			{
				SwellPhase -= 2;
			}
		}

		public void FinishIntro()
		{
			// Zero means no new target, so a real target at the origin is ignored.
			FinishIntro(Vector3.zero);
		}

		public void FinishIntro(Vector3 target)
		{
			doIntro = false;
			ResetChoice();
			if (target != Vector3.zero) {
				SetTarget(target);
			}
			ResetVelocityAndEase();
		}

		public void DoIntro(Vector3 pos, System.Action<GameObject> _c)
		{
			// Sets intro ease 0.1 and a clamped target, and blocks choices until FinishIntro; the
			// coroutine runs only when a callback is given.
			Ease = TapTimeout;
			pos.x = Mathf.Clamp(pos.x, MinX, MaxX);
			pos.y = Mathf.Clamp(pos.y, MinY, MaxY);
			SetTarget(pos);
			doIntro = true;
			if (_c != null)
			{
				StartCoroutine(Intro(pos, _c));
			}
		}

		private IEnumerator Intro(Vector3 pos, System.Action<GameObject> callback) {
			pos.z = 0;
			// Polls every frame until within 300 units in x and y; doIntro stays set until
			// FinishIntro clears it.
			while ((new Vector3(transform.position.x, transform.position.y, 0) - pos).magnitude>300) {
				yield return null;
			}
			callback(gameObject);
		}

		protected virtual void FishBrainMakingChoices()
		{
			if (doIntro) {
				return;
			}
			if (BlockChoiceEngine)
			{
				return;
			}
			// In DragMode no decision is made and the counter keeps rising.
			if (ChoiceCount >= ChoiceInterval && !DragMode)
			{
				ChoiceCount = 0;
				// Schooled behaviour needs a tag, a leader, and a leader not being dragged;
				// otherwise the else branch wanders randomly.
				if (MySchool.TagName != null && MySchool.Leader != null && !MySchool.Leader.DragMode)
				{
					if (IsLeader)
					{
						if (MySchool.Manager.CurrentControlledLeader == this)
						{
							// With interval 0 and count 0, the controlled leader reaches this
							// branch again next frame, picking no targets while held.
							ChoiceInterval = 0;
						}	else {
							if (!stayPut) {
								GetRandomPos();
							}
							ResetVelocityAndEase();
							ResetChoice();	

							// The depth change happens only when every school member is inside the
							// rect. All members then move together to offset 0 or -550, since
							// integer Range(0,2) yields 0 or 1.
							var changeZ = true;
							foreach(var go in MySchool.Group) {
								var other = go.transform;
								if (other.position.x > changeZAllowedRect.x && other.position.x < changeZAllowedRect.x + changeZAllowedRect.width && other.position.y < changeZAllowedRect.y && other.position.y > changeZAllowedRect.y + changeZAllowedRect.height) {
									continue;
								}
								changeZ = false;
								break;
							}
							if (changeZ) {
								var newReefOffset = -UnityEngine.Random.Range(0, 2)*550;
								foreach(var go in MySchool.Group) {
									var fish = go.GetComponent<Fish>();
									fish.AddReefOffset = newReefOffset;
									// This local shadows the component's transform property inside
									// the loop.
									var transform = go.transform;
									transform.position = new Vector3(transform.position.x, transform.position.y, fish.InitWorld.z + (float)newReefOffset);
								}
							}
						}
					}	else {
						ChoiceCount = 0;

						var distanceToLeader = Vector3.Distance(transform.position, MySchool.Leader.transform.position);
						// Follower speed is the leader's MaxV times distance/LeaderDist, clamped
						// to 0.5..2; twice LeaderDist away doubles it.
						var maxVLeaderRatio = Mathf.Clamp(distanceToLeader/MySchool.LeaderDist, 0.5f, 2);
						var aLeader = MySchool.Leader;
						OldMaxV = MaxV = aLeader.MaxV*maxVLeaderRatio;

						ChoiceInterval = Mathf.FloorToInt(15*MyResponseTime + (15*UnityEngine.Random.Range(0, 1f)));
						// Interval 0 makes followers retarget from their school slot every frame.
						ChoiceInterval = 0;
						var pos = MySchool.GetPosition(this.gameObject);
						TarX = pos.x;
						TarY = pos.y + 10*TrigLookup.Sin(SwellPhase*(float)Math.PI);
						TarX = Mathf.Clamp(pos.x, MinX, MaxX);
						TarY = Mathf.Clamp(pos.y + 10*TrigLookup.Sin(SwellPhase*(float)Math.PI), MinY, MaxY);
					}
				}
				else
				{
					if (!stayPut) {
						GetRandomPos();
					}
					ResetChoice();	
					ResetVelocityAndEase();
				}
			}	else {
				ChoiceCount++;
			}
		}

		public bool CanChangeZ {
			get {
				return transform.position.x > changeZAllowedRect.x && transform.position.x < changeZAllowedRect.x + changeZAllowedRect.width && transform.position.y < changeZAllowedRect.y && transform.position.y > changeZAllowedRect.y + changeZAllowedRect.height;
			}
		}

		/// <summary>
		/// Foreground is allowed inside the rect, or when already at the -550 offset.
		/// </summary>
		public bool CanBeginSwimmingInForeground {
			get {
				return CanChangeZ || Mathf.Abs(AddReefOffset - -550) < float.Epsilon;
			}
		}

		protected virtual void Avoidance()
		{
			if (DragMode)
			{
				AvoidVector = Vector3.zero;
				return;
			}
			RaycastHit hit;
			// Casts from the previous position along local left, up to 400 units, on the "avoid"
			// layer.
			if (Physics.Raycast(PrevPos, transform.TransformDirection(Vector3.left), out hit, VertexTurnThresh, 1 << LayerMask.NameToLayer("avoid")))
			{

				var distance = Vector3.Distance(transform.position, hit.point);
				// The push follows the hit normal and fades with distance: a hit 100 away gives
				// 300*0.75 = 225.
				AvoidVector = hit.normal.normalized*300*(1-distance/VertexTurnThresh);
				Debug.DrawLine(transform.position, transform.position + AvoidVector, Color.red);
			}	else {
				// With no hit, the push decays 10% per frame.
				AvoidVector += (Vector3.zero - AvoidVector)*TapTimeout;
			}

			Debug.DrawLine(PrevPos, PrevPos + transform.TransformDirection(Vector3.left)*VertexTurnThresh);
		}

		public virtual void NewTarget(bool forceLeft = false, bool forceRight = false, bool forceUp = false, bool forceDown = false)
		{
			// The outer quarter of the range forces an inward step. With defaults, x above 6750
			// goes left, x below 250 goes right, y below -1500 goes up, y above 1500 goes down.
			// Left beats right and up beats down.
			forceLeft = forceLeft ? true:(transform.position.x > MaxX - (MaxX - MinX)/4);
			forceRight = forceRight? true:(transform.position.x < MinX + (MaxX - MinX)/4);
			var signx = forceLeft ? -1:(forceRight ? 1:((UnityEngine.Random.value > 0.5f)? 1:-1));

			forceUp = forceUp? true:(transform.position.y < MinY + (MaxY - MinY)/4);
			forceDown = forceDown ? true:(transform.position.y > MaxY - (MaxY - MinY)/4);
			var signy = forceUp? 1:(forceDown? -1:((UnityEngine.Random.value > 0.5f)? 1:-1));

			TarY = transform.position.y + UnityEngine.Random.Range(0, SwimDist*(YTweak))*signy;
			// Integer Random.Range, so the step is 1000..1999 units.
			TarX = transform.position.x + UnityEngine.Random.Range((SwimDist/2), (SwimDist))*signx;

			TarX = Mathf.Clamp(TarX, MinX, MaxX);
			TarY = Mathf.Clamp(TarY, MinY, MaxY);
		}

		public virtual void GetRandomPos(bool forceLeft = false, bool forceRight = false)
		{			
			var minY = MinY;
			// For these names, MinY is raised to MaxY-1500 (1500 by default) just for this pick,
			// then restored.
			if (IsMammal()) {
				MinY = MaxY-1500;
			}

			NewTarget(forceLeft, forceRight);

			MinY = minY;
		}

		bool IsMammal() {
			return name == Fishes.Barracuda || name == Fishes.Herring || Fishes.MammalNames.Contains(name); 
		}

		/// <summary>
		/// Jellies are skipped. Otherwise rotation is zeroed, a 0.05 s tween goes to -7 degrees,
		/// then relative ±14 degree tweens ping-pong every 0.15 s until StopShake kills them.
		/// </summary>
		void StartShake() {
			if (this is AquariumJelly) {
				return;
			}
			Go.killAllTweensWithTarget(transform);
			transform.rotation = Quaternion.Euler(Vector3.zero);
			var config = new GoTweenConfig()
				.setEaseType(GoEaseType.SineInOut)
				.eulerAngles(new Vector3(0, 0, -7));

			var tween = new GoTween(transform, 0.05f, config, (t) =>
			{
				Go.addTween(TweenRight());
			});
			Go.addTween(tween);
		}

		void StopShake() {
			Go.killAllTweensWithTarget(transform);
		}

		GoTween TweenLeft() {
			var config = new GoTweenConfig()
				.setEaseType(GoEaseType.SineOut)
				.eulerAngles(new Vector3(0, 0, -14),true);

			var tween = new GoTween(transform, 0.15f, config, (t) =>
			{
				Go.addTween(TweenRight());
			});
			return tween;	
		}

		GoTween TweenRight() {
			var config = new GoTweenConfig()
				.setEaseType(GoEaseType.SineOut)
				.eulerAngles(new Vector3(0, 0, 14),true);

			var tween = new GoTween(transform, 0.15f, config, (t) =>
			{
				Go.addTween(TweenLeft());
			});
			return tween;	
		}

		/// <summary>
		/// Blocks choices, resets depth and sets speed to 350 with the default VMult. Names
		/// starting with any FishNames entry except Barracuda and Herring exit 2000 past the left
		/// edge, others past the right; TarY is kept.
		/// </summary>
		public void GoKillYourself(System.Action<GameObject> callback)
		{
			Mode = ModeKillingMyself;
			BlockChoiceEngine = true;
			AddReefOffset = 0f;
			transform.position = new Vector3(transform.position.x, transform.position.y, InitWorld.z);
			OldMaxV = MaxV = 0.7f*VMult;
			var leftKiller = false;

			foreach (var fn in Assets.scripts.Fishes.FishNames) {
				if (fn == Fishes.Barracuda || fn == Fishes.Herring) {
					continue;
				}
				if (name.StartsWith (fn)) {
					leftKiller = true;
					break;
				}
			}
			if (leftKiller) {
				TarX = MinX - 2000;
			}
			else
			{
				TarX = MaxX + 2000;
			}
			StartCoroutine(WaitForKill(callback));
		}

		/// <summary>
		/// Same name test as GoKillYourself. Starting 1000 beyond an edge puts the fish in the
		/// outer quarter, so GetRandomPos forces it inward.
		/// </summary>
		public void SwimIntoTheAquariumFromTheSideOfTheScreen() {
			startOffscreenLeft = false;
			foreach (var fn in Assets.scripts.Fishes.FishNames) {
				if (fn == Fishes.Barracuda || fn == Fishes.Herring) {
					continue;
				}
				if (name.StartsWith (fn)) {
					startOffscreenLeft = true;
					break;
				}
			}
			var x = startOffscreenLeft ? (MinX - 1000f) : (MaxX + 1000f);
			transform.position = new Vector3(x, transform.position.y, transform.position.z);
			GetRandomPos ();
		}

		IEnumerator WaitForKill(System.Action<GameObject> gravedigger)
		{
			var graveyardReached = false;
			while (!graveyardReached)
			{
				// Checks every 0.5 s; the callback runs once the fish is within 200 units of its
				// exit target.
				yield return new WaitForSeconds(0.5f);
				var distanceToDeath = Vector2.Distance(new Vector2(transform.position.x,
					transform.position.y),
					new Vector2(TarX, TarY));

				if (distanceToDeath < 200)
				{
					graveyardReached = true;
				}
				Debug.DrawLine(transform.position,new Vector2(TarX, TarY) , Color.red);
			}
			gravedigger(gameObject);
		}



		public virtual void SetMode(string newMode) {
			// Requests are ignored during contract, expand or dying.
			if (Mode == ModeContract || Mode == ModeContractNoTarget
				|| Mode == com.eltetro.Fish.ModeKillingMyself
				|| Mode == com.eltetro.Fish.ModeExpand
				|| Mode == com.eltetro.Fish.ModeExpandNoTarget
			) {
				return;
			}

			// Ray and Seal asked to contract instead get a ShootTime-long speed of 3000 and keep
			// their mode.
			if (gameObject.name == Fishes.Ray || gameObject.name == Fishes.Seal) {
				if (newMode == com.eltetro.Fish.ModeContract ||
                    newMode == com.eltetro.Fish.ModeContractNoTarget) {
					StartCoroutine (SpeedBoost ());
					return;
				}
			}

			Mode = newMode;
		}

		IEnumerator SpeedBoost() {
			// Also sets _setMaxVCalled as a side effect.
			SetMaxV(3000);
			yield return new WaitForSeconds(com.eltetro.Fish.ShootTime);
			ResetVelocityAndEase();
		}


		protected virtual void OnDestroy()
		{
			var fish = GetComponent<InputDetectable> ();
			if (fish != null) {
				fish.dispatcher.RemoveListener(InputEvent.DOWN, Clicked);
				fish.dispatcher.RemoveListener(InputEvent.RELEASE, Release);
			}

			// The shared static references are cleared, and objects in AttachedObjects are
			// destroyed with the fish.
			ScrollCam = null;
			FishTrayView = null;
			foreach (var tr in AttachedObjects) {
				if (tr != null) {
					Destroy (tr.gameObject);
				}
			}

		}
	}
}
