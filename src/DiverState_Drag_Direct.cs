/*
 * Keeps a diver following a drag target that is refreshed every frame. Init records which side of
 * the target the diver is on and starts the looping swim animation, and Update re-reads the
 * target, rotates and moves.
 */
using UnityEngine;
using SmoothMoves;

internal class DiverState_Drag_Direct : DiverState
{
    float ContinueTime;
    bool IsTurning;
    private float dir = 1f;

    public DiverState_Drag_Direct()
    {
    }

    public override void Init( Diver owner )
    {
        base.Init( owner );
        diver.UpdateDragTarget();
        // The sign of the horizontal offset is 1 when the diver is right of the target (or level
        // with it, since Mathf.Sign(0) is 1) and -1 when it is left.
        dir = diver.transform.position.x - diver.Target.x;
        dir = Mathf.Sign( dir );
        diver.SetAnimation( diver.SwimAnim, true );
    }

    public override void Update()
    {
        diver.UpdateDragTarget();
        diver.DefaultHandleRotation();
        diver.MoveToTarget();
    }
}
