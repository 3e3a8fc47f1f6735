/*
 * Drives a Spine-animated side-view diver in the aquarium. It lands, swims toward a target or
 * toward the pointer while dragged, turns with a dedicated animation when the target crosses to
 * its other side, and flees from nearby scare sources. CompleteAnim, on Spine's Complete event,
 * chains animations and clears the landing, turning and scared flags that Update and ScareCheck
 * check every frame. The SwimAwayNoInput coroutine restarts on landing, release and scare and
 * stops on grab. It sends the diver to the left edge after 20 seconds, then raises OnSuicide and
 * destroys the object.
 */
using System;
using strange.extensions.mediation.impl;
using com.eltetro.rainbow;
using Spine;
using Spine.Unity;
using strange.extensions.command.impl;
using System.Collections.Generic;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using GameObject = UnityEngine.GameObject;
using com.eltetro;
using Tweens;
using Assets.scripts.game.view.aquarium;

/// <summary>
/// Diver side - mediator
/// </summary>
public class Diver_Side : AquariumDragObject, IDiver
{
	/// <summary>
	/// When not assigned, OnEnable finds this among the children.
	/// </summary>
	public SkeletonAnimation Anim;

	public ParticleSystem ScaredBubbles;

	// < Animations
	[SpineAnimation( "", "" )]
	public string LeftSwim;

	[SpineAnimation( "", "" )]
	public string LeftToRightTurn;

	[SpineAnimation( "", "" )]
	public string RightSwim;

	[SpineAnimation( "", "" )]
	public string RightToLeftTurn;

	[SpineAnimation( "", "" )]
	public string LeftScare;

	[SpineAnimation( "", "" )]
	public string RightScare;

	[SpineAnimation( "", "" )]
	public string LeftLookSpecial;

	[SpineAnimation( "", "" )]
	public string RightLookSpecial;

	[SpineAnimation( "", "" )]
	public string LeftLand;

	[SpineAnimation( "", "" )]
	public string RightLand;

	// > Animations

	// < Sounds
	public string scareSound = string.Empty; //puuha

	public string interactSound = string.Empty; //puudel

	public string splashSoundFallIn = string.Empty;

	public string splashSound = string.Empty;

	// > Sounds

	private eDiveDir _diveDir;

	private bool _dragging;

	private bool _isPlayingScaredAnim;

	private bool _isLanding;

	private bool _isPlayingTurnAnim;

	private bool _isSwimingAwayNoInput;

	/// <summary>
	/// Starting with a no-op delegate lets OnSuicide be invoked even when nothing has registered.
	/// </summary>
	private Action<IDiver> OnSuicide = _ => { };

	/// <summary>
	/// -10 puts the scare start more than 2 seconds in the past, so IsStillScared is false at
	/// startup.
	/// </summary>
	private float scaredStartTime = -10;
	/// <summary>
	/// Guards Start so its direction setup and Complete subscription happen once, even though
	/// Initialize also calls it.
	/// </summary>
	bool started;

	private Vector3 _scareSource = Vector3.zero;

	/// <summary>
	/// Holds +1 for right and -1 for left; Turn sets it and Rotate uses it while the turn animation
	/// plays.
	/// </summary>
	private float _cachedDiveDir = 1;

	int clickCount = 0;

	public override void Initialize()
	{
		// Makes sure the direction and the Complete handler exist before the landing animation is
		// set below.
		Start();
		var p = transform.position;
		p.z = -300;
		transform.position = p;

		// Above the top bound (_boundaries.y), the diver is tweened down to that height over half
		// a second. The separate quarter-second tween only times the splash sound and a ripple at
		// the water vertex nearest the diver's x.
		if ( transform.position.y > _boundaries.y )
		{
			Go.to( transform, .5f, new GoTweenConfig().position( new Vector3( transform.position.x, _boundaries.y, transform.position.z ) ) );
			Go.to( transform, .25f, new GoTweenConfig().onComplete( soundTweenFallIn =>
			{
				SoundEventData.Play( splashSoundFallIn );
				var water = FindObjectOfType<Water2D>();
				int index = water.GetIndexOfVertexNearX( transform.position.x );
				water.SimulateCollision( water.GetVertexPosForIndex( index ) );
			}) );
		}
		else
		{
			SoundEventData.Play( splashSound );
		}

		// While landing, the collider is off so the diver can't be clicked. CompleteAnim turns it
		// back on and clears _isLanding when a land animation ends.
		_isLanding = true;

		GetComponent<BoxCollider>().enabled = false;

		Anim.state.SetAnimation( 0, _diveDir == eDiveDir.right ? RightLand : LeftLand, false );

		StopCoroutine( "SwimAwayNoInput" );
		// Stopping by name before starting keeps only one 20-second timer running.
		StartCoroutine( "SwimAwayNoInput" );
	}

	protected override void OnEnable()
	{
		// _boundaries is filled before the base OnEnable runs, and Initialize later reads its y as
		// the landing height.
		_boundaries = GetBounds();
		base.OnEnable();
		if( Anim == null )
		{
			Anim = GetComponentInChildren<SkeletonAnimation>();
		}
	}

	new public void Start()
	{
		if ( started )
			return;
		
		started = true;

		// A target strictly to the right gives right; anything else gives left.
		_diveDir = Target.x > transform.position.x ? eDiveDir.right : eDiveDir.left;

		_isPlayingTurnAnim = false;
		Anim.state.SetAnimation( 0, _diveDir == eDiveDir.right ? RightSwim : LeftSwim, false );
		Anim.state.Complete += CompleteAnim;
	}

	/// <summary>
	/// Runs at the end of each animation cycle and picks what plays next by priority: landing, then
	/// turn, then scare, and otherwise a random idle. The time scale goes back to 1 because Turn
	/// speeds it up.
	/// </summary>
	private void CompleteAnim( Spine.AnimationState state, int trackIndex, int loopCount )
	{
		Anim.state.TimeScale = 1.0f;
		string name = state.GetCurrent( trackIndex ).animation.name;
		if ( name == RightLand || name == LeftLand )
		{
			// This swim does not loop, so its completion comes back here and re-rolls the idle
			// choice.
			Anim.state.SetAnimation( 0, _diveDir == eDiveDir.right ? RightSwim : LeftSwim, false );

			GetComponent<BoxCollider>().enabled = true;
			_isLanding = false;
		}
		else if ( _isPlayingTurnAnim )
		{
			// play next anim
			Anim.state.SetAnimation( 0, _diveDir == eDiveDir.right ? RightSwim : LeftSwim, true );
			_isPlayingTurnAnim = false;
		}
		else if ( _isPlayingScaredAnim )
		{
			// play next anim
			Vector3 newTarget = transform.position + Vector3.left * 2300;
			newTarget.z = -300;
			ForceTargetRaw( newTarget );

			Debug.DrawLine( transform.position, Target, Color.magenta, 10 );
			_isPlayingScaredAnim = false;

			scaredStartTime = Time.time;

			Anim.state.SetAnimation( 0, _diveDir == eDiveDir.right ? RightSwim : LeftSwim, true );
		}
		else
		{
			// Range(0, 10) returns 0 to 9, so only 9 passes and the look-special animation plays
			// in about 1 of 10 idle rolls.
			int randIdle = UnityEngine.Random.Range( 0, 10 );

			if ( randIdle > 8 )
			{
				Anim.state.SetAnimation( 0, _diveDir == eDiveDir.right ? RightLookSpecial : LeftLookSpecial, false );
			}
			else
			{
				Anim.state.SetAnimation( 0, _diveDir == eDiveDir.right ? RightSwim : LeftSwim, false );
			}
		}
	}

	protected override void Click( IEvent payload )
	{
		base.Click( payload );
		_dragging = true;

		MakeFingerCamFollowMe();

		SoundEventData.Play( interactSound );


		clickCount++;

		// Grabbing the diver cancels the no-input timer.
		StopCoroutine( "SwimAwayNoInput" );
		_isSwimingAwayNoInput = false;
	}

	protected override void Up( IEvent payload )
	{
		// An Up without a preceding grab is ignored, so ScareCheck's Up(null) only releases a
		// diver that is being dragged.
		if ( !_dragging )
			return;

		StopCoroutine( "SwimAwayNoInput" );
		StartCoroutine( "SwimAwayNoInput" );

		base.Up( payload );

		_dragging = false;

		StopFingerCamFollowMe();
	}

	private void ScareCheck()
	{
		// If the flee target is reached while still scared, the diver flees another 1000 units
		// left. Setting scaredStartTime to 0 ends the scared state once game time is past 2
		// seconds.
		if ( IsStillScared() && !IsNotCloseToTarget() )  // if he is scared (even if not playing scare anim) and also the scared movement to somewhere is complete, repeat the swim away action
		{
			Target = transform.position + Vector3.left * 1000;
			scaredStartTime = 0;
		}

		// No new scare starts while landing, turning, playing the scare animation or still scared.
		if ( _isLanding || _isPlayingTurnAnim || _isPlayingScaredAnim || IsStillScared() ) return;
		
		// Any scare source within 1500 units in x/y releases a drag and starts a scare.
		FishScatter.ScareSources.ForEach( fs =>
		{
			Vector3 fsPos = fs.transform.position;
			fsPos.z = transform.position.z;                 // equalize z to diver side cause we have to disregard distance on Z axis
			if ( ( fsPos - transform.position ).magnitude < 1500 )
			{
				Up( null );
				Scare( fs.transform.position );
			}
		} );
	}

	protected override void Update()                    // NOTE: checks Scare conditions
	{
		base.Update();

        ScareCheck();
		
		// Movement waits until the landing animation completes.
		if ( _isLanding ) return;

		// Speed is 0.4 when swimming freely, 2.0 when dragged toward the pointer, and 3.0 when
		// scared.
		float speedMod = 0.4f;

		if ( _dragging )
		{
			Target = GetInputPos();
			speedMod = 2.0f;
		}

		if ( IsNotCloseToTarget() )
		{
			// On a turn frame the diver only starts the turn and does not move.
			if ( NeedsToTurn() )
			{
				Turn();
			}
			else
			{
			    if ( IsStillScared() ) 
			    {
				    speedMod = 3.0f;
			    }

				MoveToTarget( speedMod );


				if ( _isPlayingTurnAnim )
				{
					Rotate( false );
				}
				else
				{
					Rotate();
				}
			}
		}
		else if ( !_dragging )
			SearchRandomTargetInBounds();
	}

	/// <summary>
	/// Builds the rotation from the current facing axis (+x or -x by _diveDir) to the flattened
	/// target direction, then passes it to HandleRotation.
	/// </summary>
	private void Rotate( bool normalRotationCalculation = true )
	{
		var toPos = Target - transform.position;
		toPos.z = 0;
		toPos.Normalize();

		float dir = _diveDir == eDiveDir.right ? 1 : -1;
		var rotateTo = Vector3.right;
		rotateTo *= dir;

		if ( !_dragging )
		{
			// free swimming
			toPos.y = Mathf.Clamp( toPos.y, -.3f, .3f );
			// Limits tilt while swimming freely. For example, a target straight above, (0, 1),
			// becomes (0.7, 0.3) because Mathf.Sign(0) is 1, which gives about 23 degrees.
			toPos.x = Mathf.Sign( toPos.x ) * 0.7f;
		}

		if ( !normalRotationCalculation )
		{
			// simulate fish loses his right way
			toPos.y = 0;
			// During a turn, the direction is level along the new heading, so the diver does not
			// tilt toward the target.
			toPos.x = _cachedDiveDir;
			toPos.Normalize();
		}

		Debug.DrawRay( transform.position, rotateTo * 1000, Color.green );
		Debug.DrawRay( transform.position, toPos * 1000, Color.yellow );

		var rot = Quaternion.FromToRotation( rotateTo, toPos ) * Quaternion.LookRotation( Vector3.forward );

		HandleRotation( rot, false );
	}        

	private bool IsStillScared()
	{
		// Counts as scared for 2 seconds after scaredStartTime.
		return Time.time - scaredStartTime < 2;
	}

	private void Turn()
	{
		_isPlayingTurnAnim = true;

		if ( _diveDir == eDiveDir.right )
		{
			_diveDir = eDiveDir.left;
		}
		else
		{
			_diveDir = eDiveDir.right;
		}

		// The cached sign matches the new direction for Rotate's turn case.
		_cachedDiveDir = _diveDir == eDiveDir.right ? 1 : -1;

		string turnAnim = ( _diveDir == eDiveDir.left ) ? RightToLeftTurn : LeftToRightTurn;

		Anim.state.SetAnimation( 0, turnAnim, false );
		// The turn plays at 1.485 times speed; CompleteAnim sets it back to 1 and starts the
		// looping swim.
		Anim.state.TimeScale = 1.485f;
	}

	private bool NeedsToTurn()
	{
		// A turn is needed only when the target is strictly behind the current heading.
		return _diveDir == eDiveDir.right
			? Target.x < transform.position.x
			: _diveDir == eDiveDir.left && Target.x > transform.position.x;
	}

	/// <summary>
	/// After 20 seconds without a grab, the diver heads to the left fish bound and waits frame by
	/// frame until it is close. It then stops its tweens, notifies the OnSuicide listeners and
	/// destroys itself.
	/// </summary>
	private IEnumerator SwimAwayNoInput()
	{
		yield return new WaitForSeconds( 20.0f );

		_isSwimingAwayNoInput = true;
		ForceTargetRaw( new Vector3( Boundaries.Instance.FishBounds.MinX, transform.position.y, transform.position.z ) );

		while ( IsNotCloseToTarget() )
			yield return new WaitForEndOfFrame();

		Go.killAllTweensWithTarget( transform );
		OnSuicide( this );
		Destroy( gameObject );
	}

	public bool InRange( Vector3 ScareSource, float distance )
	{
		// A landing diver can't be in range; the distance ignores z.
		if ( _isLanding ) return false;
		ScareSource.z = transform.position.z;       // equalize z to diver side cause we have to disregard distance on Z axis
		return ( ScareSource - transform.position ).magnitude < distance;
	}

	/// <summary>
	/// Restarts the no-input timer and plays the scare animation for the current direction. The
	/// flee target is set later in CompleteAnim, when that animation ends.
	/// </summary>
	public void Scare( Vector3 ScareSource )
	{
		StopCoroutine( "SwimAwayNoInput" );
		StartCoroutine( "SwimAwayNoInput" );

		SoundEventData.Play( scareSound );

		string scareAnim = ( _diveDir == eDiveDir.right ) ? RightScare : LeftScare;
		Anim.state.SetAnimation( 0, scareAnim, false );
		_isPlayingScaredAnim = true;
		if ( ScaredBubbles )
			ScaredBubbles.Play();
	}

	public void StopScare()
	{
	}

	public void SwimAway()
	{
		// Shrinks the diver to zero scale over a quarter second, then destroys it without raising
		// OnSuicide.
		Go.to( transform, .25f, new GoTweenConfig().scale( 0, false ).onComplete( diverKillTween => Destroy( gameObject ) ) );
	}

	public Rect GetBounds()
	{
		// The Rect starts 1000 units right of the fish bounds' MinX and 220 above MaxY. Its
		// negative height makes it extend downward by three quarters of the fish height.
		return new Rect(
			Boundaries.Instance.FishBounds.MinX + 1000,
			Boundaries.Instance.FishBounds.MaxY + 220,
			Boundaries.Instance.FishBounds.Width,
			-Boundaries.Instance.FishBounds.Height * 0.75f
		);
	}

	private enum eDiveDir
	{
		left,
		right
	}

	public void RegisterOnSuicide( Action<IDiver> execute )
	{
		// Listeners are combined on the multicast delegate; each one added is called when the
		// diver removes itself.
		OnSuicide += execute;
	}

	public void DeregisterOnSuicide( Action<IDiver> unexecute )
	{
		OnSuicide -= unexecute;
	}
}
