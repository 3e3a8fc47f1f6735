/*
 * Measures the mesh bounds of a transform hierarchy in a root transform's local space, and resizes
 * a tk2dUIItem's box or sphere collider to fit them. The recursive overload walks the hierarchy,
 * moves the eight corners of each mesh's bounds into root space, and widens a shared two-element
 * min/max array. The Bounds-returning overload seeds that array with inverted extremes and builds
 * a result only when both ends have moved. FixColliderBounds merges the item's own bounds with the
 * bounds of its extra-bounds transforms, skipping transforms listed in its ignore set.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TK2dUIItemBoundsHelper{
    /// <summary>
    /// Sign pattern for the eight corners of a box: scaling the mesh extents by an entry and adding
    /// the center gives one corner.
    /// </summary>
    static readonly Vector3[] boxExtents = new Vector3[8] {
        new Vector3(-1f, -1f, -1f),
        new Vector3(+1f, -1f, -1f),
        new Vector3(-1f, +1f, -1f),
        new Vector3(+1f, +1f, -1f),
        new Vector3(-1f, -1f, +1f),
        new Vector3(+1f, -1f, +1f),
        new Vector3(-1f, +1f, +1f),
        new Vector3(+1f, +1f, +1f)
    };
    
    
    /// <summary>
    /// Widens minMax, where index 0 holds the running minimum and index 1 the running maximum, both
    /// in rootWorldToLocal space. An ignored transform is skipped along with its whole subtree.
    /// </summary>
    static void GetRendererBoundsInChildren(Matrix4x4 rootWorldToLocal, Vector3[] minMax, HashSet<Transform> ignoreItems, Transform t, bool includeAllChildren)
    {
        if (!ignoreItems.Contains(t)) {
            var mf = t.GetComponent<MeshFilter>();
            if (mf != null && mf.sharedMesh != null) {
                var bounds = mf.sharedMesh.bounds;
                // Maps mesh-local points to world space and then into the root's local space, so
                // all meshes share one frame.
                var matrix = rootWorldToLocal * t.localToWorldMatrix;
                for (int n = 0; n < 8; n++) {
                    var corner = bounds.center + Vector3.Scale(bounds.extents, boxExtents[n]);
                    var pt = matrix.MultiplyPoint(corner);
                    
                    minMax[0] = Vector3.Min(minMax[0], pt);
                    minMax[1] = Vector3.Max(minMax[1], pt);
                }
            }
            for (int i = 0; i < t.childCount; i++) {
                var child = t.GetChild(i);
                // When includeAllChildren is false, a child with its own collider counts as a
                // separate item, and its subtree is left out.
                if (!includeAllChildren && child.GetComponent<Collider>() != null) {
                    continue;
                }
                GetRendererBoundsInChildren(rootWorldToLocal, minMax, ignoreItems, child, includeAllChildren);
            }
        }
    }
    static Bounds GetRendererBoundsInChildren(Transform root, HashSet<Transform> ignoreItems, Transform transform, bool includeAllChildren) {
        var minMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        var maxMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        var minMaxMax = new Vector3[] { maxMin, minMax };
        GetRendererBoundsInChildren(root.worldToLocalMatrix, minMaxMax, ignoreItems, transform, includeAllChildren);
        var b = new Bounds();
        // If no mesh was found, the array keeps its seed values and a default zero-size Bounds at
        // the origin is returned.
        if (minMaxMax[0] != maxMin && minMaxMax[1] != minMax) {
            b.SetMinMax(minMaxMax[0], minMaxMax[1]);
        }
        return b;
    }
	public static Bounds GetRendererBoundsInChildren(Transform root, Transform transform) {
        return GetRendererBoundsInChildren(root, new HashSet<Transform>(), transform, true);
    }
    public static void FixColliderBounds(tk2dUIItem item)
    {
        var ignoreItems = new HashSet<Transform>(item.editorIgnoreBounds);
        var tr = item.transform;
        var collider = item.GetComponent<Collider>();
        var b = GetRendererBoundsInChildren(tr, ignoreItems, tr, false);
        foreach (var x in item.editorExtraBounds)
        {
            if (x != null) {
                var bounds = GetRendererBoundsInChildren(tr, ignoreItems, x, false);
                // Zero-size bounds from an extra transform with no meshes are skipped, so
                // Encapsulate does not stretch the result toward the origin.
                if (bounds.size != Vector3.zero)
                {
                    b.Encapsulate(bounds);
                }
            }
        }
        {
            var boxCollider = collider as BoxCollider;
            if (boxCollider != null) {
                // Only x and y are fitted; the box keeps its existing depth and z center.
                b.size = new Vector3(b.size.x, b.size.y, boxCollider.size.z);
                b.center = new Vector3(b.center.x, b.center.y, boxCollider.center.z);
                boxCollider.size = b.size;
                boxCollider.center = b.center;
            }
        }
        {
            var sphereCollider = collider as SphereCollider;
            if (sphereCollider != null) {
                sphereCollider.center = new Vector3(b.center.x, b.center.y, 0f);
                // The radius covers the larger of width and height, so a 4 by 2 size gives radius
                // 2; the z center is forced to 0.
                sphereCollider.radius = 0.5f * Mathf.Max(b.size.x, b.size.y);
            }
        }
    }
}
