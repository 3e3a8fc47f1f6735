/*
 * Makes a diver flee in a fixed direction. The constructor takes the direction, Init turns it into
 * a far waypoint kept inside the vertical bounds, and Update swims quickly toward it and calls
 * StopScare on arrival.
 */
using UnityEngine;
using SmoothMoves;

internal class DiverState_Scared : DiverState
{
    Vector3 _fleeDirection = Vector3.zero;

    public DiverState_Scared( Vector3 fleeDirection )
    {
        // Zeroing z keeps the flee direction in the x/y plane, so after normalizing the full
        // 2000-unit offset is horizontal or vertical travel.
        fleeDirection.z = 0;
        _fleeDirection = fleeDirection;
    }

    public override void Init( Diver owner )
    {
        base.Init( owner );
        Vector3 NewWaypoint = diver.transform.position + _fleeDirection.normalized * 2000.0f;
        Rect bounds = diver.GetBounds();
        Debug.DrawRay( diver.transform.position, _fleeDirection.normalized * 500.0f, Color.yellow, 10.0f );
        // Min and Max give the real bottom and top whether the Rect's height is positive or
        // negative.
        float boundsBottom = Mathf.Min( bounds.y, bounds.y + bounds.height );
        float boundsTop = Mathf.Max( bounds.y, bounds.y + bounds.height );
        // Waypoints near an edge wrap to the other side. For example, with bounds y 0..1000, a
        // waypoint at y 950 is at or above 925 and becomes 75, and one at y 50 is at or below 100
        // and becomes 900.
        if ( NewWaypoint.y >= boundsTop - 75 )
            NewWaypoint.y = boundsBottom + 75;

        else if ( NewWaypoint.y <= boundsBottom + 100 )
            NewWaypoint.y = boundsTop - 100;

        // if hit right wall - reverse _waypoint direction
        if ( NewWaypoint.x > bounds.x + bounds.width * 0.95f )
            NewWaypoint.x = diver.transform.position.x - 500;

        diver.Target = ( NewWaypoint );
    }

    public override void Update()
    {
        base.Update();
        diver.MoveToTarget( 1.5f );
        diver.DefaultHandleRotation();
        // stop fleeing mode, allow to playing idle anims
        if ( !diver.IsNotCloseToTarget())               // activities - in radius of Waypoint
            diver.StopScare();
    }
}
