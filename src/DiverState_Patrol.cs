/*
 * Makes a diver patrol slowly. Init picks a random target relative to the diver. Each Update then
 * steers toward that target (rotation factor 0.3, speed 0.2) until it is close, and after that
 * picks a new random target inside the bounds.
 */
using UnityEngine;
using SmoothMoves;

internal class DiverState_Patrol : DiverState
{
    public DiverState_Patrol()
    {
    }

    public override void Init( Diver owner )
    {
        base.Init( owner );
        diver.SearchRandomTargetRelative();
    }

    public override void Update()
    {
        Debug.DrawLine( diver.Target, diver.transform.position, Color.magenta, 10.0f );
        if ( diver.IsNotCloseToTarget() )
        {
            diver.DefaultHandleRotation( 0.3f );
            diver.MoveToTarget( 0.2f );
        }
        else
            diver.SearchRandomTargetInBounds();         // activities - in radius of Waypoint
    }
}
