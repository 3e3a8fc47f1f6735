/*
 * Drives a draggable octopus built on a Spine skeleton. A short press plays a tap animation; a
 * press held past 0.4 seconds wakes it into swimming and lets it follow the input, turning around
 * when the finger crosses to its other side. Animation state lives in aState and changes only
 * through AnimTo; AnimComplete, hooked to the skeleton's Complete event, advances the one-shot
 * states (toswim to swim, toidle to idle, turn to swim, tap to idle). After a drag ends it waits
 * for any turn to finish, tweens back to its rest height and settles into idle. DoINTRO plays a
 * scripted entry path that ends at the rest position.
 */
using System;
using UnityEngine;
using System.Collections;
using com.eltetro;
using Spine;
using Debug = UnityEngine.Debug;

public class Octopus : AquariumDragObject 
{
    /// <summary>
    /// Hides the base member of the same name; this Spine component is looked up in OnEnable and
    /// used by every animation switch.
    /// </summary>
    new SkeletonAnimation anim;

    public GameObject CirclePrefab;

    [SpineAnimation()]
    public string Idle;
    
    [SpineAnimation()]
    public string SleepToSwim;
    
    [SpineAnimation()]
    public string Swim;
    
    [SpineAnimation()]
    public string SwimToSleep;
    
    [SpineAnimation()]
    public string Turn;
    
    [SpineAnimation()]
    public string TapAnim;


    public ParticleSystem FXSand;
    public ParticleSystem FXInk;
    public ParticleSystem FXBubble;

    enum eOctopusAnimState { idle, toswim, toidle, swim, tap, turn}
    eOctopusAnimState aState = eOctopusAnimState.idle;

    /// <summary>
    /// Rest position, captured in Awake before the object is moved away; the intro and the
    /// post-drag return both tween back to it, and WaitForTurnEnd overwrites its x so the return is
    /// purely vertical.
    /// </summary>
    Vector3 _initialPos = Vector3.zero;
    Vector3 _clickStartPos = Vector3.zero;
    /// <summary>
    /// The -1000 start time, together with _clicked being false, keeps IsDragging false until a
    /// real press.
    /// </summary>
    float _clickStartTime = -1000f;
    bool _clicked;
    eDiveDir _diveDir = eDiveDir.right;
    bool _does_INTRO = false;
    GameObject _instancedCircle;

    public void Awake()
    {
        _initialPos = transform.position;
        // Moves the octopus to a start point near the first point of the intro path (758 up, 2500
        // left of rest); DoINTRO or PlaceAndSkipIntro brings it back.
        transform.position += Vector3.up * 758f + Vector3.left * 2300f;
    }

    protected override void Click(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
    {
        if(_instancedCircle)
        {
            Destroy(_instancedCircle);
        }
        // The bounds are refreshed from the current fish bounds on every press.
        _boundaries = GetBounds();
        base.Click(payload);
        _clickStartTime = Time.time;
        _clicked = true;
        // Started by name so that Up can stop it by the same name if the press ends before 0.4
        // seconds.
        StartCoroutine("WaitForDragAction");
    }
    static Action<AbstractGoTween> vg;

  
    bool IsDragging()
    {
        // Example: a press at t = 10.0 is not a drag at 10.3 but is one at 10.5, as long as the
        // finger has not been released.
        return (Time.time - _clickStartTime) > 0.4f && _clicked;
    }

    protected override void Up(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
    {
        base.Up(payload);

        StopCoroutine("WaitForDragAction");
        StopFingerCamFollowMe();
        // A release within 0.4 seconds counts as a tap; a longer hold that left the octopus
        // swimming or turning sends it home.
        if(!IsDragging())
        {
            DoTap();
        }
        else if(aState != eOctopusAnimState.idle && aState != eOctopusAnimState.toidle)
        {
            // The collider is off during the return so no new press can start; WaitForTurnEnd
            // turns it back on at the end.
            GetComponent<BoxCollider>().enabled = false;
            StartCoroutine("WaitForTurnEnd");

        }
        _clickStartTime = -1000f;
        _clicked = false;      
    }



    IEnumerator WaitForDragAction()
    {
        Debug.Log("DRAG WAIT");
        while( !IsDragging() )
        {
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("DRAG START");

        AnimTo(eOctopusAnimState.toswim);
        MakeFingerCamFollowMe();

    }

    IEnumerator WaitForTurnEnd()
    {
        while (aState == eOctopusAnimState.turn)
        {
            yield return new WaitForEndOfFrame();
        }
        // Only x is taken from the current position, so the tween moves the octopus straight back
        // to its rest y and z.
        _initialPos.x = transform.position.x;
        Go.to(transform, 0.65f, new GoTweenConfig().position(_initialPos, false).onComplete(delegate(AbstractGoTween returnTween)
        {
            AnimTo(eOctopusAnimState.toidle);
            Go.to(transform, 0.2f, new GoTweenConfig().rotation(Quaternion.identity, false));
            // An empty 0.65 s tween serves as a timer, so the collider comes back only after the
            // settle animation has had time to play.
            Go.to(transform, 0.65f, new GoTweenConfig().onComplete(delegate (AbstractGoTween returnTween2)
            {
                GetComponent<BoxCollider>().enabled = true;

            }));
        }));

    }

    void DoTap()
    {
        AnimTo(eOctopusAnimState.tap);       
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        var enabledFromSpawn = AquariumSpaw.instance.GetShouldSpawn("octopus");
        anim = GetComponentInChildren<SkeletonAnimation>();
        // Waits frame by frame until the Spine state exists, then subscribes AnimComplete;
        // OnDisable unsubscribes only if the component was found.
        StartCoroutine(WaitFor(()=>anim.state == null, () =>
        {
            this.anim.state.Complete += AnimComplete;
        }));
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (this.anim != null)
        {
            this.anim.state.Complete -= AnimComplete;
        }
    }

    [ContextMenu("STARTUP")]
    public void DoINTRO()
    {
        if(FXBubble)
        {
            FXBubble.Play();
        }
        // Killing existing tweens first stops a running return or an earlier intro from fighting
        // the new path.
        Go.killAllTweensWithTarget(transform);
        _does_INTRO = true;
        GetComponent<BoxCollider>().enabled = false;
        Vector3 pos1 = _initialPos;
        Vector3 pos2 = pos1 + UnityEngine.Vector3.up * 1200f + Vector3.right * 450;
        Vector3 pos3 = pos1 + Vector3.up * 550f + UnityEngine.Vector3.left * 1300 ;
        // Intro: along pos4, pos3, pos2 in 1.5 s with sine-out easing while rotating 90° about z,
        // then 3 s to rest, then upright over 0.633 s with sand and the toidle animation.
        // _does_INTRO blocks drag movement in Update until the end, and a circle marker is spawned
        // at rest, which the next Click destroys.
        Vector3 pos4 =  pos1 + Vector3.up * 758f + UnityEngine.Vector3.left * 2500f ;

        transform.rotation = Quaternion.identity;
        AnimTo(eOctopusAnimState.swim);
        Go.to(transform, 0.5f, new GoTweenConfig().onComplete(delegate (AbstractGoTween soundtween)
        {
            SoundEventData.Play("octopusEnter");
        }));
        GoSpline s = new GoSpline(new Vector3[] { pos4, pos3, pos2 });
        Go.to(transform, 1.5f, new GoTweenConfig().positionPath(s).setEaseType(GoEaseType.SineOut).rotation(Quaternion.AngleAxis(90f, Vector3.forward)).onComplete(delegate(AbstractGoTween octopusIntro1Tween)
        {
                Go.to(transform, 3f, new GoTweenConfig().position(pos1).rotation(Quaternion.AngleAxis(90f, UnityEngine.Vector3.forward)).onComplete(delegate(AbstractGoTween octopusIntro2Tween)
                {
                    AnimTo(eOctopusAnimState.toidle);
                    FXSand.Play();
                    Go.to(transform, 0.633f, new GoTweenConfig().rotation(Quaternion.identity, false).onComplete(delegate(AbstractGoTween tween3)
                    {
                        _does_INTRO = false;
                        GetComponent<BoxCollider>().enabled = true;
                        _instancedCircle = Instantiate(CirclePrefab, transform.position + Vector3.back, Quaternion.identity) as GameObject;
                    }));
                }));
        }));
    }

    [ContextMenu("PlaceAndSkipIntro")]
    public void PlaceAndSkipIntro()
    {
        transform.position = _initialPos;
        GetComponent<BoxCollider>().enabled = true;
    }

    public Rect GetBounds()
    {
            // The rect starts at the top-left corner (MinX, MaxY) with a negative height, so it
            // extends downward, and it covers the left three quarters of the width. Example: MinX
            // 0, MaxY 1000, width 4000, height 2000 gives x 0 to 3000 and y 1000 down to -1000.
            return new Rect(
                    Boundaries.Instance.FishBounds.MinX,
                    Boundaries.Instance.FishBounds.MaxY,
                    Boundaries.Instance.FishBounds.Width * 0.75f,
                    -Boundaries.Instance.FishBounds.Height);       
    }

    IEnumerator WaitFor(Func<bool> loopCondition, Action onComplete)
    {
        while(loopCondition.Invoke())
        {
            yield return new WaitForEndOfFrame();
        }
        onComplete.Invoke();
    }

    void AnimTo(eOctopusAnimState toSwitchTo)
    {
        // Asking for the current state does nothing, so a running animation is not restarted.
        if(aState == toSwitchTo)
        {
            return;
        }
        string nextAnim = string.Empty;
        bool looping = true;
        // The time scale is reset on every switch; only turn (2x) and toswim (3x) raise it.
        anim.timeScale = 1f;
        // Apply animation state logic:
        switch (toSwitchTo) 
        {
            case eOctopusAnimState.turn:
                nextAnim = Turn;
                anim.timeScale = 2f;
                // The logical facing flips as soon as the turn starts; the skeleton's FlipX
                // changes only when the turn animation completes in AnimComplete.
                _diveDir = (_diveDir == eDiveDir.right ? eDiveDir.left : eDiveDir.right);

                break;
            case eOctopusAnimState.idle: 
                nextAnim = Idle;               
                break;
            case eOctopusAnimState.toswim:
                nextAnim = SleepToSwim;
                // A relative tween lifts the octopus 200 units after a 0.2 s delay as it wakes up.
                Go.to(transform, 0.2f, new GoTweenConfig().setDelay(0.2f).position(Vector3.up * 200f, true).setEaseType(GoEaseType.SineInOut));
                looping = false;
                anim.timeScale = 3f;
                break;
            case eOctopusAnimState.toidle: 
                nextAnim = SwimToSleep;
                looping = false;
                break;
            case eOctopusAnimState.swim: 
                nextAnim = Swim;
                break;
            case eOctopusAnimState.tap: 
                nextAnim = TapAnim;
                looping = false;
                // The collider is off during the tap so repeated taps cannot restart it;
                // AnimComplete turns it back on.
                GetComponent<BoxCollider>().enabled = false;
                break;
        }
        aState = toSwitchTo;
        Debug.Log("Switch to " + nextAnim);
        anim.state.SetAnimation(0, nextAnim, looping);
    }



    void AnimComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // Complete also fires at the end of each loop of looping animations; for idle and swim no
        // branch matches, so only the time scale is reset.
        anim.timeScale = 1f;
        if(aState == eOctopusAnimState.toidle)
        {
            Debug.Log("TOIDLE");
            AnimTo(eOctopusAnimState.idle);
        }
        else if(aState == eOctopusAnimState.toswim)
        {
            Debug.Log("TOSWIM");
            AnimTo(eOctopusAnimState.swim);
        }
        else if(aState == eOctopusAnimState.turn)
        {
            Debug.Log("TURN");
            anim.skeleton.FlipX = !anim.skeleton.FlipX;
            AnimTo(eOctopusAnimState.swim);
        }
        else if(aState == eOctopusAnimState.tap)
        {
            Debug.Log("TAP");
            AnimTo(eOctopusAnimState.idle);
            GetComponent<BoxCollider>().enabled = true; 
        }
    }

    protected override void Update()
    {
        base.Update();
        // While dragging in swim, a target far enough on the other side starts a turn; otherwise
        // the octopus follows the input. During a turn it only rotates toward the input. Otherwise
        // it eases toward facing its dive direction while swimming, or upright.
        if(IsDragging() && !_does_INTRO && aState == eOctopusAnimState.swim)
        {
            if(CheckNeedTurn())
            {
                AnimTo(eOctopusAnimState.turn); 
            }
            else
            {
                Target = GetInputPos();
                Debug.DrawLine(transform.position, Target);
                MoveToTarget();
                Rotate();
            }
        }
        else if(IsDragging() && !_does_INTRO && aState == eOctopusAnimState.turn)
        {
             Target = GetInputPos();
             Rotate();
        }
        else
        {
            // rotate towards orientation
            bool isSwimming = !IsDragging() && !_does_INTRO && (aState == eOctopusAnimState.turn || aState == eOctopusAnimState.swim);
            HandleRotation(isSwimming? Quaternion.LookRotation(Vector3.forward, new Vector3(_diveDir == eDiveDir.right ? -1 : 1, 0f, 0f)) : Quaternion.identity, false, 1f);
        }
    }

    void Rotate(float rotSpeedModified = 1f)
    {
        Vector3 relativePos = Target - transform.position;
        relativePos.z = 0;
        relativePos.Normalize();

        float dirStatic = (_diveDir == eDiveDir.right ? 1f : -1f);
        Vector3 octopusFacingDir = (Vector3.right) * dirStatic;

        Debug.DrawRay(transform.position, octopusFacingDir * 1000f, 
        Color.green);
       Debug.DrawRay(transform.position, relativePos * 1000f, Color.yellow);

      
        // Turns the current facing axis (right or left depending on _diveDir) onto the direction
        // to the target, applied on top of a base rotation that looks along +z.
        Quaternion newRot = Quaternion.FromToRotation(octopusFacingDir, relativePos) * Quaternion.LookRotation(Vector3.forward);

        float rotationSpeed = rotSpeedModified;
        HandleRotation(newRot, false, rotationSpeed);
    }

    bool CheckNeedTurn()
    {
        float absDiffDirection;
        absDiffDirection = Mathf.Abs(Target.x - transform.position.x);
        // Example: facing right at x = 500, a target at 430 is 70 away and to the left, so it
        // turns; a target at 470 is only 30 away, so it does not. The 50-unit dead zone stops it
        // flipping back and forth near its own x.
        if(absDiffDirection > 50f
            &&
            ((Target.x < transform.position.x && _diveDir == eDiveDir.right) || (Target.x > transform.position.x && _diveDir == eDiveDir.left)))
        {
            return true;
        }
        return false;
    }
}
