/*
 * Each second, switches a diver between heading for a random relative target and heading for a
 * point 50 units above itself. It steers toward whichever target is current and levels its
 * rotation once it gets there.
 */
using UnityEngine;
using SmoothMoves;

internal class DiverState_TogglePatrol : DiverState
{
    float Timer = 0;
    bool stop = false;
    public DiverState_TogglePatrol()
    {
    }

    public override void Update()
    {
        if ( Time.time > Timer )
        {
            Timer = Time.time + 1.0f;
            if ( !stop )
                diver.SearchRandomTargetRelative();
            else
                diver.Target = diver.transform.position + Vector3.up * 50;
            // stop being true means the diver is currently on the random-target leg.
            stop = !stop;
        }

        Debug.DrawLine( diver.Target, diver.transform.position, Color.magenta, 10.0f );
        if ( diver.IsNotCloseToTarget() )
        {
            diver.DefaultHandleRotation();
            diver.MoveToTarget( 1f );
        }
        else
        {
            // Reaching the random target ends that leg early. The expired timer makes the next
            // frame switch straight to the point 50 units up.
            if ( stop )
                Timer = Time.time;

            diver.HandleRotation( Quaternion.identity );

            // activities - in radius of Waypoint
        }
    }
}
