/*
 * Moves its transform each frame along directionToMove, wrapping x between minX and maxX and
 * clamping y. When the BOARD dispatcher sends eventToListenTo, it slides once by
 * distanceToMoveWhenEventOccurs. From then on, a CLICK on an object named trigger ramps its speed
 * up to ten times the base speed. The speed ramps back down on RELEASE when needRelease is set, or
 * after delay seconds otherwise.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using System.Collections;

namespace com.eltetro
{
	public class mover : MonoBehaviour
	{
		public Vector3 directionToMove = Vector3.zero;
		public float speed = 0;
		
		public float minX;
		public float maxX;
		public float minY;
		public float maxY;

		public Vector3 distanceToMoveWhenEventOccurs = Vector3.zero;
		private Vector3 distanceMovedAfterEventOccurred = Vector3.zero;

		public float speedAfterEventOccurs = 1;

		private Transform t;
		public bool useLimits = true;

		[Inject]
		public GameBoardView view { get; set;}

		private bool canReact = false;

		private bool isON =false;
		private float oldSpeed;
		private float progress = 0.0f;

		public bool needRelease =false;
		bool forceRelease = false;

		public GameBoardEvent eventToListenTo = GameBoardEvent.PUZZLE_COMPLETE;

		public string trigger = string.Empty;

		public float delay =2;

		void Start()
		{
			// The base speed is captured here, and Update rewrites speed from it every frame, so
			// setting speed later has no lasting effect.
			oldSpeed = speed;
			t = transform;
			GameScene.BOARD.contextDispatcher.AddListener(eventToListenTo, OnPuzzleComplete);
		}

		void OnDestroy()
		{
			GameScene.BOARD.contextDispatcher.RemoveListener(eventToListenTo, OnPuzzleComplete);
			view = null;
		}

		void OnPuzzleComplete(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
		{
			StartCoroutine("PFinishedMove");
			canReact = true;
		}

		void Update()
		{
			if(isON)
			{
				progress += Time.deltaTime;
			}
			else
			{
				progress -= Time.deltaTime;
			}

			// progress moves one unit per second and is held in 0..1, so a full ramp up or down
			// takes one second.
			progress =Mathf.Clamp(progress,0,1);

			// speed = base × (1 + 9 × progress): with base 2 and progress 0.5 this gives 2 + 2 × 9
			// × 0.5 = 11, and at progress 1 it gives 20.
			speed =oldSpeed+ oldSpeed *9* progress;
		
			t.Translate(directionToMove * speed * Time.deltaTime);
			CheckBoundaries();		
		}

		private void CheckBoundaries()
		{
			if (!useLimits)
			{
				return;
			}
			
			// Past maxX the object jumps to minX, and past minX to maxX, so x wraps around while y
			// is only clamped.
			if (t.localPosition.x > maxX)
			{
				transform.localPosition = new Vector3(minX, transform.localPosition.y, transform.localPosition.z);
			}
			if (t.localPosition.x < minX)
			{
				transform.localPosition = new Vector3(maxX, transform.localPosition.y, transform.localPosition.z);
			}
			if (t.localPosition.y > maxY)
			{
				transform.localPosition = new Vector3(transform.localPosition.x, maxY, transform.localPosition.z);
			}
			if (t.localPosition.y < minY)
			{
				transform.localPosition = new Vector3(transform.localPosition.x, minY, transform.localPosition.z);
			}
		}

		IEnumerator PFinishedMove()
		{
			// Each frame moves 1% of the target distance, scaled by speedAfterEventOccurs and
			// deltaTime. For example, target (10,0,0), factor 1 and deltaTime 0.02 give 0.002
			// units per frame, about 5000 frames in all.
			Vector3 distance = distanceToMoveWhenEventOccurs * 0.01f * speedAfterEventOccurs * Time.deltaTime;
			t.Translate(distance);
			distanceMovedAfterEventOccurred += distance;
			yield return new WaitForEndOfFrame();
			// The coroutine restarts itself by name until the accumulated distance reaches the
			// target's magnitude, overshooting by at most one step. The total is never reset, so a
			// later event moves only one more step.
			if (distanceMovedAfterEventOccurred.magnitude < distanceToMoveWhenEventOccurs.magnitude)
			{
				StartCoroutine("PFinishedMove");
			}
		}

		public void OnEnable()
		{
			GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK, Click);
			GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.RELEASE, Release);
		}
		public void OnDisable()
		{
			GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK, Click);
			GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.RELEASE, Release);
		}

		void Release(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
		{
			if(needRelease)	isON = false;
		}

		void Click(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
		{
			// The event data is expected to be a PayoffEventData; clicks take effect only after
			// the board event has set canReact.
			PayoffEventData a = evt.data as PayoffEventData;

			if(a.transform.name == trigger)
			{
				if(canReact)
				{
					isON =true;

					// Each click starts its own timer, so an earlier click's timer can stop a
					// later activation before its delay ends.
					if(!needRelease) StartCoroutine(StopAfterWait());
				}
			}
		}

		IEnumerator StopAfterWait()
		{
			yield return new WaitForSeconds(delay);
			isON = false;
		}
	}
}

namespace com.eltetro{
	public class DefaultMove
	{
		public DefaultMove()
		{
		}

		public void Move()
		{

		}
	}
        
}
