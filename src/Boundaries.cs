/*
 * Scene singleton holding the movement and camera rectangles set in the Inspector. Awake publishes
 * the component as Instance and OnDestroy clears it. A second instance logs an error but still
 * replaces Instance. OnDrawGizmos draws the creature rectangles in green, the submarine in red and
 * CameraBounds in blue. CameraBounds16to9 and CameraBounds3to2 are not drawn.
 */
using Assets.scripts.core.utils;
using UnityEngine;

public class Boundaries : MonoBehaviour
{
    public static Boundaries Instance { get; private set; }

    public BoundRectangle FishBounds;
    public BoundRectangle MammalsBounds;
    public BoundRectangle JelliesBounds;

    public BoundRectangle SubmarineBounds;
    public BoundRectangle DeppfishBounds;
    public BoundRectangle CameraBounds;
    public BoundRectangle CameraBounds16to9;
    public BoundRectangle CameraBounds3to2;
    

    public bool DrawDebug = true;

    public void Awake()
    {
        if (Instance != null)
        {
            Debug.LogError("Multiple instances of Boundaries script detected!");
        }
        Instance = this;
    }

    public void OnDrawGizmos()
    {
        if (!DrawDebug)
            return;

        var color = new Color(0f, 1f, 0f, 0.5f);
        FishBounds.DrawGizmo(color);
        MammalsBounds.DrawGizmo(color);
        JelliesBounds.DrawGizmo(color);
        DeppfishBounds.DrawGizmo(color);

        color = new Color(1f, 0f, 0f, 0.5f);
        SubmarineBounds.DrawGizmo(color);

        color = new Color(0f, 0f, 1f, 0.5f);
        CameraBounds.DrawGizmo(color);
    }

    public void OnDestroy()
    {
        Instance = null;
    }
}
