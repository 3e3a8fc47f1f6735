/*
 * Drives a Spine-animated diver through a small set of state objects, each of which gets the diver
 * in Init and is ticked from Update. Pressing the diver enters a direct-drag state aimed at the
 * pointer, makes the finger camera follow it and turns bubbles on. Releasing returns it to patrol.
 * Update starts a turn state when TargetRotIsOver180Degrees reports true for the side the target
 * lies on. Scare and StopScare switch between scared and patrol states, and SwimAway shrinks and
 * destroys the diver.
 */
using System;
using Assets.scripts.core.utils;
using Spine;
using UnityEngine;

public class Diver : AquariumDragObject, IScareable, IDiver
{
	public SkeletonAnimation sa;
	public ParticleSystem Bubbles;
	[SpineAnimation("", "")]
	public string SwimAnim = string.Empty;
	[SpineAnimation("", "")]
	public string IdleAnim = string.Empty;
	[SpineAnimation("", "")]
	public string TurnAnim = string.Empty;
	public string DEBUG_STATENAME = "none";
	
	private DiverState state;
	
	protected override void OnEnable()
	{
		_boundaries = GetBounds();
		base.OnEnable();
		if (sa == null) {
			sa = GetComponentInChildren<SkeletonAnimation>();
		}
	}
	
	public Rect GetBounds()
	{
		// The rectangle starts 1000 units right of the fish bounds and at their top. Its negative
		// height spans downward: a fish height of 4000 gives -3000.
		return new Rect(
			Boundaries.Instance.FishBounds.MinX +                           1000,
		                Boundaries.Instance.FishBounds.MaxY,
		                Boundaries.Instance.FishBounds.Width,
		                -Boundaries.Instance.FishBounds.Height*0.75f);
	}
	
	private void SetState(DiverState newState)
	{
		// Once in the swim-away state, every later SetState call is refused.
		if (state != null && state.GetType() == typeof(DiverState_SwimAway))
		{
			return; //don't allow nay state changes once we hit our swim away state
		}
		state = newState;
		state.Init(this);
	}
	public void OnGUI()
	{
		if (state.GetType() == typeof(DiverState_Turn))
		{
			Vector3 screenspace = Camera.main.WorldToScreenPoint(transform.position);
			GUI.Box(new Rect(screenspace.x,screenspace.y,100,100), "TURN");
		}
	}
	
	private void Start()
	{
		// Only installs the idle base state if Initialize or an input has not already set one.
		if (state == null)
		{
			SetState(new DiverState());
		}	
	}
	
	public override void Initialize()
	{
		Vector3 newPos = transform.position;
		// Places the diver at a fixed depth of z = -300.
		newPos.z = -300;
		transform.position = newPos;
		SetState(new DiverState_Patrol());
	}
	
	protected override void Click(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
	{
		// dragging is set first so that TurnFinished, if a turn completes during the drag, resumes
		// dragging rather than patrol.
		dragging = true;
		base.Click(payload);
		UpdateDragTarget();
		Debug.DrawLine(transform.position,Target,Color.green,2f);
		SetState(new DiverState_Drag_Direct());
		MakeFingerCamFollowMe();
		
		if (Bubbles)
		{
			Bubbles.enableEmission = true;	
		}
	}
	
	private void TurnFinished()
	{
		if (dragging)
		{
			SetState(new DiverState_Drag_Direct());
		}else{
			SetState(new DiverState_Patrol());
		}
	}
	
	private bool dragging = false;
	protected override void Up(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
	{
		dragging = false;
		base.Up(payload);
		
		// Aims one unit to the right of the release point, so patrol begins with a rightward
		// target.
		Target = transform.position+Vector3.right;
		state = new DiverState_Patrol();
		state.Init(this);
		
		StopFingerCamFollowMe();
		
		if (Bubbles)
		{
			Bubbles.enableEmission = false;	
		}
	}
	
	public void UpdateDragTarget()
	{
		Target = GetInputPos();
	}
	
	public float SetAnimation(string anim,bool loop = true)
	{
		// Plays the animation on track 0 and returns its length in seconds. It returns 0 when
		// there is no skeleton or when no animation has that name.
		if (sa)
		{	
			Spine.Animation animation = sa.state.Data.SkeletonData.FindAnimation(anim);
			if (animation != null)
			{
				sa.state.SetAnimation(0,anim,loop);
				return animation.duration;
			}
		}
		return 0f;
	}
	
	protected override void Update() {
		base.Update();
        if (state != null)
        {
            DEBUG_STATENAME = state.GetType().ToString();
        }
        else
        {
            DEBUG_STATENAME = "null";
        }
		
		// Relies on Start or Initialize having set a state, since state is used without a null
		// check.
		state.Update();
		
		float sign = transform.position.x - Target.x;
				
		sign = Mathf.Sign(sign);
		
		// The type check stops a new turn from restarting one that is already running.
		if (TargetRotIsOver180Degrees(sign) && state.GetType() != typeof(DiverState_Turn))
		{
			SetState(new DiverState_Turn(delegate {
				TurnFinished();
			}));
		}
	}
	
	public void Scare(Vector3 ScareSource)
	{
		// Matching the z values keeps the flee direction in the xy plane, and normalizing turns it
		// into a unit vector pointing away from the source.
		ScareSource.z = transform.position.z;
		
		Vector3 gotoPos = transform.position - ScareSource;
		
		gotoPos.Normalize();
		
		BoundRectangle br = Boundaries.Instance.MammalsBounds;
		
		SetState(new DiverState_Scared(gotoPos));
	}
	
	public void StopScare()
	{
		SetState(new DiverState_Patrol());
	}
	
	public bool InRange(Vector3 ScareSource, float distance)
	{
		// Measures the distance in the xy plane only, and it must be strictly less than distance
		// to count.
		ScareSource.z = transform.position.z;
		return (ScareSource - transform.position).magnitude < distance;
	}
	
	public void SwimAway()
	{
		SetState(new DiverState_SwimAway());
	}
	
	public void RegisterOnSuicide(Action<IDiver> execute)
	{
	}
	
	public void DeregisterOnSuicide(Action<IDiver> unexecute)
	{
	}
}

/// <summary>
/// The base state does nothing per frame and only remembers its owner.
/// </summary>
class DiverState
{
	protected Diver diver;
	
	public DiverState()
	{
	}
	
	public virtual void Init(Diver owner)
	{
		diver = owner;
	}
	
	public virtual void Update()
	{
	}
}

class DiverState_SwimAway : DiverState
{
	public DiverState_SwimAway()
	{
	}
	
	public override void Init(Diver owner)
	{
		base.Init(owner);
		// Turning off the collider stops further input and contact while the diver leaves.
		diver.GetComponent<Collider>().enabled = false;
		Vector3 swimAwayTarget = diver.transform.position;
		swimAwayTarget.x = 15000f;
		// Targets x = 15000 at the current height while a 0.25 s scale tween shrinks the diver to
		// nothing, and the tween's completion destroys its game object.
		diver.ForceTargetRaw(swimAwayTarget);
		
		Go.to(diver.transform, 0.25f, new GoTweenConfig()
		      .scale(0f,false)
		      .onComplete(delegate(AbstractGoTween diverKillTween) {
			UnityEngine.Object.Destroy(diver.gameObject);
		})
		);
	}
	
	public override void Update()
	{
	}
}
