/*
 * Scene singleton for the four fact zones. Awake builds ZoneToBounds from the Inspector fields, so
 * the map is null until Awake has run. FactsZone.None has no entry, and looking it up with the
 * indexer throws KeyNotFoundException. A second instance logs an error and still takes over
 * Instance. OnDrawGizmos draws every zone in green.
 */
using System.Collections.Generic;
using Assets.scripts.core.utils;
using Assets.scripts.game.service;
using UnityEngine;

public class FactsZones : MonoBehaviour
{
    public static FactsZones Instance { get; private set; }

    public BoundRectangle BeachBounds;
	public BoundRectangle ReefBounds;
	public BoundRectangle OceanBounds;
	public BoundRectangle DeepBounds;

	public Dictionary<FactsZone, BoundRectangle> ZoneToBounds { get; private set; }

	
	public bool DrawDebug = true;

    public void Awake()
    {
        if (Instance != null)
        {
            Debug.LogError("Multiple instances of Boundaries script detected!");
        }

		// The map holds the same BoundRectangle objects as the fields, and each rectangle reads
		// its Transforms live, so moving a zone marker needs no rebuild.
		ZoneToBounds = new Dictionary<FactsZone, BoundRectangle>();
		ZoneToBounds[FactsZone.Beach] = BeachBounds;
		ZoneToBounds[FactsZone.Reef] = ReefBounds;
		ZoneToBounds[FactsZone.Ocean] = OceanBounds;
		ZoneToBounds[FactsZone.Deep] = DeepBounds;

		// Instance is assigned only after the map is filled, so code that reaches this object
		// through Instance never sees an empty map.
		Instance = this;
    }

    public void OnDrawGizmos()
    {
        if (!DrawDebug)
            return;

		var color = new Color(0f, 1f, 0f, 0.5f);
		BeachBounds.DrawGizmo(color);
		ReefBounds.DrawGizmo(color);
		OceanBounds.DrawGizmo(color);
		DeepBounds.DrawGizmo(color);
    }

    public void OnDestroy()
    {
        Instance = null;
    }
}
