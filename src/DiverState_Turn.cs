/*
 * Plays a diver's turn animation when needed and calls a one-shot callback once that animation's
 * length has passed.
 */
using UnityEngine;
using System;
using SmoothMoves;

internal class DiverState_Turn : DiverState
{
    float TriggerFinishTime;
    System.Action OnFinished;

    public DiverState_Turn( Action _onFinished )
    {
        OnFinished = _onFinished;
    }

    public override void Init( Diver owner )
    {
        base.Init( owner );

        float diveDirection = diver.transform.position.x - diver.Target.x;
        diveDirection = Mathf.Sign( diveDirection );

        // When no turn is needed, TriggerFinishTime stays 0, so the first Update calls OnFinished
        // at once.
        if ( diver.TargetRotIsOver180Degrees( diveDirection ) )
            TriggerFinishTime = Time.time + diver.SetAnimation( diver.TurnAnim, false );
    }

    public override void Update()
    {
        if ( Time.time > TriggerFinishTime && OnFinished != null )
        {
            OnFinished();
            // Clearing the callback makes it run only once.
            OnFinished = null;
        }
    }
}
