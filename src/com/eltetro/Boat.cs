/*
 * Lets the player drag the boat with the pointer, fling it on release, hop it with a quick tap,
 * and start a two-second jetski run when its engine part is clicked. Presses come from
 * InputDetectable events and the engine click from BoatEngineActivate.OnClick. Each frame Update
 * switches the underwater sound loop, keeps the boat above a floor and reverses its direction past
 * fixed x limits, passing the new direction to child parts. startTime doubles as the jetski flag:
 * -1 means idle, and otherwise it holds the run's end time, during which dragging is refused.
 * Sounds and smoke are requested by dispatching events on the scene's context dispatcher.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Collections;
using Assets.scripts.core.io;

namespace com.eltetro {
	public class Boat : MonoBehaviour
	{
		private const float RightBound = 10900;
		private const float LeftBound = -1200;
		private const float MinX = -2400;
		private const float MaxX = 10900;
		private const float MaxY = 3591;
		
		public System.Action jumpCallback;
		private GameObject smokePrefab;
		
		public GameObject bubblePrefab;
		
		private bool isHornSoundOn = false;
		
		public float speedY = 0.5f;
		
		private Vector3 initPos;
		
		private Vector3 dragStartPos;
		
		private Vector3 dragOffset;
		
		private float dragDist = 1000;
		
		private Vector3 launchForce;
		
		private bool isDragging = false;
		
		private Camera scrollCam;
		
		public float dirRight = 1;
		
		private float startTime = -1;
		
		private FingerCam _fingerCam;
		
		public void OnEnable() {
			// Looks for the engine on this object first, then in children, and adds one as a last
			// resort. Init then mutes its effects before the click hook is attached.
			if (boatEngine == null) {
				boatEngine = GetComponent<BoatEngineActivate>();
			}
			
			if (boatEngine == null) {
				boatEngine = GetComponentInChildren<BoatEngineActivate>();
			}
			
			if (boatEngine == null) {
				boatEngine = gameObject.AddComponent<BoatEngineActivate>();
			}
			
			boatEngine.Init();
			boatEngine.OnClick += JetskiStart;
			
			if (rotater == null) {
				rotater = GetComponent<RotateOnWater>();
			}
			
			if (rotater == null) {
				rotater = GetComponentInChildren<RotateOnWater>();
			}
			
			if (rotater == null) {
				rotater = gameObject.AddComponent<RotateOnWater>();
			}
			
			InputDetectable id = GetComponent<InputDetectable>();
			id.dispatcher.AddListener(InputEvent.DOWN, Clicked);
			id.dispatcher.AddListener(InputEvent.RELEASE, Up);
			
			// Objects named "aquarium.camera" and "boatignore" must exist in the scene, and the
			// camera must carry a FingerCam.
			scrollCam = GameObject.Find("aquarium.camera").GetComponent<Camera>();
			_fingerCam = scrollCam.gameObject.GetComponent<FingerCam>();
			Physics.IgnoreCollision(GetComponent<BoxCollider>(), GameObject.Find("boatignore").GetComponent<BoxCollider>());
		}
		
		private void Start() {
			initPos = transform.position;
						smokePrefab = Resources.Load("aquarium/smokeBoat", typeof(GameObject)) as GameObject;
		}
		
		public void OnDisable() {
			// Ends an active jetski run on disable and releases the camera only if it is following
			// this boat.
			if (startTime != -1) {
				startTime = -1;
				StopSoundLoop("shiprunloop");
				rotater.StopJetski();
				if (_fingerCam.FollowTarget == transform) _fingerCam.FollowTarget = null;
			}
			boatEngine.OnClick -= JetskiStart;
			InputDetectable id = GetComponent<InputDetectable>();
			id.dispatcher.RemoveListener(InputEvent.DOWN, Clicked);
			id.dispatcher.RemoveListener(InputEvent.RELEASE, Up);
		}
		
		private bool IsUnderwater() {
			// Underwater means the collider's centre is more than half its height below sealevel.
			// With sealevel 0 and a half-height of 100, that is y below -100.
			return (transform.position.y < (sealevel - GetComponent<Collider>().bounds.extents.y));
		}
		
		public void Up(IEvent evt) {
			
			// dispatch this event to create a boat payoff smoke
			PayoffEventData data = new PayoffEventData();
			data.transform = transform;
			GameScene.MAIN.contextDispatcher.Dispatch(BoatPayoffEvent.UP, data);
			
			// Flings the boat only when it was dragged upward, sits at or above sea level and lies
			// between x -1100 and 10800. mouseVelocity is last frame's position minus the current
			// one, so its negation follows the pointer's final motion.
			if (launchForce.y > 0 &&
			transform.position.y >= sealevel &&
			transform.position.x >= -1100f &&
			transform.position.x <= 10800f)
			{
				GetComponent<Rigidbody>().AddForce(-mouseVelocity * 3f, ForceMode.Impulse);
				Debug.Log("release force: "+mouseVelocity);
			}
			else 
			{
				Debug.Log("no release force");
			}
			
			isDragging = false;
			_fingerCam.Controlled = false;
			
			// A press shorter than half a second counts as a tap: three smoke puffs at 0, 0.2 and
			// 0.4 s, an upward velocity change of 5000, and a hop from the BoatCrewJump found in
			// the children.
			if (Time.time - tapStartTime < 0.5f)
			{
				StartCoroutine(AutomaticSmoke(0f));
				StartCoroutine(AutomaticSmoke(0.2f));
				StartCoroutine(AutomaticSmoke(0.4f));
				GetComponent<Rigidbody>().AddForce(Vector3.up * 5000f, ForceMode.VelocityChange);
				GetComponentInChildren<BoatCrewJump>().Jump();
			}
		}
		
		public bool IsDragged()
		{
			return isDragging;
		}
		
		private Vector3 prevMouse = new Vector3();
		private Vector3 mouseVelocity = new Vector3();
		
		private float tapStartTime;
		public void Clicked(IEvent evt) {
			// Presses are ignored during a jetski run.
			if (startTime != -1) return;
			
			tapStartTime = Time.time;
			
			// Converts the pointer at the boat's depth from the camera, so dragOffset keeps the
			// grabbed point under the finger.
			Vector3 wp = scrollCam.ScreenToWorldPoint(new Vector3(
			Input.mousePosition.x,
			Input.mousePosition.y,
			transform.position.z-scrollCam.transform.position.z
			));
			
			dragOffset = transform.position - wp;
			
			dragStartPos = transform.position;
			
			isDragging = true;
			_fingerCam.Controlled = true;
			StartCoroutine("DelaySmoke");
			
			SoundEventData data = new SoundEventData("boatshiphorn", AudioCallback,-1f,"SoundFX");
			
			// The horn is only requested when it is not already sounding, and AudioCallback clears
			// the flag when the sound reports back.
			if (!isHornSoundOn) {
				isHornSoundOn = true;
				GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data);
			}
		}
		private void AudioCallback() {
			isHornSoundOn = false;
		}
		
		public virtual void Release(IEvent evt) {
			Debug.Log("release boat");
		}
		
		public float sealevel;
		
		public RotateOnWater rotater;
		
		public BoatEngineActivate boatEngine;
		
		private bool soundUnderwaterTrue = false;
		
		private void Update() {
			AquariumSpaw.instance.LastShipPosition = transform.position;
			// The underwater loop is started or stopped only on a change of state, so each
			// transition sends one event.
			if (IsUnderwater() && !soundUnderwaterTrue) {
				PlaySoundLoop("shipunder");
				soundUnderwaterTrue = true;
			}
			else if (!IsUnderwater() && soundUnderwaterTrue) {
				StopSoundLoop("shipunder");
				soundUnderwaterTrue = false;
			}
			
			if (isDragging)
			{
				UpdateDrag();
			}
			else
			{
				// While not dragged, the boat is held no lower than 768 below sea level.
				if(transform.position.y < sealevel - 768f) {
					transform.position = new Vector3(
					transform.position.x,
					sealevel - 768f,
					transform.position.z);
				}
			}

			// The dirRight checks stop the flip, its sound and its impulse from repeating every
			// frame while the boat stays past a limit.
			if(transform.position.x >= 10800f && dirRight != -1)
			{
				dirRight = -1;
				UpdateDirectionsOfChildren();
			}
			else if(transform.position.x <= -2300f && dirRight != 1)
			{
				dirRight = 1;
				UpdateDirectionsOfChildren();
			}
			
			// Past the hard limits the velocity is reset to a small push in the current direction.
			// The position is clamped to -2290..10790, just inside the flip lines, so the clamp
			// does not trigger a new flip.
			if (transform.position.x > 11000f || transform.position.x < -2500f )
			{
				
				GetComponent<Rigidbody>().velocity = Vector3.zero;
				
				GetComponent<Rigidbody>().AddForce(Vector3.right * dirRight, ForceMode.VelocityChange);
				
				transform.position = new Vector3(
				Mathf.Clamp(transform.position.x, -2290f, 10790f),
				Mathf.Clamp(transform.position.y, -12000, 8000),
				transform.position.z);
			}
		}

		private void UpdateDrag()
		{
			Vector3 pos = scrollCam.ScreenToWorldPoint(new Vector3(
			Input.mousePosition.x,
			Input.mousePosition.y,
			transform.position.z - scrollCam.transform.position.z
			));
			
			mouseVelocity = prevMouse - pos;
			
			launchForce = pos - dragStartPos;
			
			float totalForce = Vector3.Distance(pos, dragStartPos);
			
			// x follows the pointer freely, but y may fall at most dragDist (1000) below the
			// start. A pointer dragged 1500 down moves the boat only 1000 down.
			Vector3 forceVector = new Vector3(
			launchForce.x,
			Mathf.Max(launchForce.y, -dragDist),
			0);
			
			transform.position = dragStartPos + forceVector + dragOffset;
			prevMouse = pos;
		}
		
		private void PlaySound(string assetname)
		{
			SoundEventData data = new SoundEventData(assetname,null,0.3f,"SoundFX");
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data);
		}
		
		private void PlaySoundLoop(string assetname)
		{
			SoundLoopData data = new SoundLoopData(assetname,null,0.3f);
			GameScene.MAIN.contextDispatcher.Dispatch(SoundLoopEvent.PLAY, data);
		}
		
		private void StopSoundLoop(string assetname)
		{
			SoundLoopData data = new SoundLoopData(assetname,null,0.3f);
			GameScene.MAIN.contextDispatcher.Dispatch(SoundLoopEvent.KILL, data);
		}
		
		void UpdateDirectionsOfChildren()
		{
			PlaySound("shipTurn");
			tk2dSprite[] sprites = GetComponentsInChildren<tk2dSprite>();
			BoatSwitchDirections[] switches = GetComponentsInChildren<BoatSwitchDirections>();
			
			foreach (BoatSwitchDirections _switch in switches)
			{
				// Passes the new direction to each BoatSwitchDirections child, the water rotator
				// and the engine, which mirrors its own x.
				_switch.SetDir(dirRight);
			}
			GetComponent<Rigidbody>().AddForce(Vector3.right * 1000f, ForceMode.VelocityChange);
			rotater.dir = dirRight;
			rotater.SwirlMe();
			GetComponentInChildren<BoatEngineActivate>().UpdateMe(dirRight);
		}
		
		private IEnumerator DelaySmoke()
		{
			// The first smoke comes after 0.2 s underwater and 0.5 s above water, and only if the
			// drag is still held.
			if (IsUnderwater())
			{
				yield return new WaitForSeconds(0.2f);
			}
			else
			{
				yield return new WaitForSeconds(0.5f);
			}
			
			if (isDragging)
			{
				StartCoroutine(AutomaticSmoke(0.3f));
			}
		}
		
		private void JetskiStart()
		{
			StartCoroutine(Jetski());
		}
		
		private IEnumerator Jetski()
		{
			// A click during a run is ignored. The run takes the camera only when nothing else is
			// being followed.
			if (startTime == -1)
			{
				PlaySoundLoop("shiprunloop");
				if (_fingerCam.FollowTarget == null)
				{
					_fingerCam.FollowTarget = transform;
				}
				
				startTime = Time.time+2;
				float _dirRight = dirRight;
				boatEngine.Run();
				
				rotater.StartJetski(dirRight, 2f);
				// Velocity is overwritten every frame with 3000 in dirRight, so a direction flip
				// during the run reverses the boat at once. The two seconds match the engine's own
				// effect timer in Run.
				while (startTime > Time.time)
				{
					GetComponent<Rigidbody>().velocity = Vector3.right*3000f*dirRight;
					yield return new WaitForEndOfFrame();
				}
				
				
				startTime = -1;
				StopSoundLoop("shiprunloop");
				if (_fingerCam.FollowTarget == transform)
				{
					_fingerCam.FollowTarget = null;
				}
				
				
			}
		}
		
		private IEnumerator AutomaticSmoke(float delay)
		{
			yield return new WaitForSeconds(delay);
			
			// dispatch this event to create a boat payoff smoke
			PayoffEventData data = new PayoffEventData();
			data.transform = transform;
			// Uses the smoke prefab above water and the bubble prefab below, both sent through the
			// same payoff event.
			if(!IsUnderwater()){
				data.prefab = smokePrefab;
				GameScene.MAIN.contextDispatcher.Dispatch(BoatPayoffEvent.SMOKEOVERWATER, data);
			}
			else{
				data.prefab = bubblePrefab;
				GameScene.MAIN.contextDispatcher.Dispatch(BoatPayoffEvent.SMOKEOVERWATER, data);
			}
			
			// Reschedules itself every 0.3 s while dragging, so the chain ends at release. Tap
			// puffs started in Up therefore fire only once.
			if (isDragging)
			{
				StartCoroutine(AutomaticSmoke(0.3f));
			}
		}
	}
}
