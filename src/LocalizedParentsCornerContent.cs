/*
 * Swaps in a per-language content prefab under the "localized" child and resizes the parent scroll
 * area to fit it. Reload, run on each enable, loads "Localization/<language>-<identity>-content",
 * destroys the old children, instantiates the prefab there and measures all mesh bounds under the
 * scroll's content container. The static helpers walk the transform tree recursively, mapping each
 * mesh's box corners into the root's local space.
 */
using UnityEngine;
using System.Linq;

public class LocalizedParentsCornerContent : MonoBehaviour
{
	/// <summary>
	/// Sign patterns of a box's eight corners; each is scaled by a mesh's extents and added to its
	/// center.
	/// </summary>
	private static readonly Vector3[] boxExtents = 
	{
		new Vector3( -1.0f, -1.0f, -1.0f),
		new Vector3( 1.0f, -1.0f, -1.0f),
		new Vector3( -1.0f, 1.0f, -1.0f),
		new Vector3( 1.0f, 1.0f, -1.0f),
		new Vector3( -1.0f, -1.0f, 1.0f),
		new Vector3( 1.0f, -1.0f, 1.0f),
		new Vector3( -1.0f, 1.0f, 1.0f),
		new Vector3( 1.0f, 1.0f, 1.0f)
	};

	public enum Identity { play, more, settings, feedback };

	public Identity identity;

	public void Reload()
	{
		// For English with identity play this yields "english-play-content".
		var resourceKey = Localization.DefaultLanguage.ToString().ToLower() + '-' + identity + "-content";
		GameObject resource = Resources.Load<GameObject>("Localization/" + resourceKey);

		var localized = transform.FindChild("localized");
		
		for (var i = 0; i < localized.childCount; i++)
		{
			// Destroy is deferred to the end of the frame, so childCount stays fixed while this
			// loop runs.
			Destroy(localized.GetChild(i).gameObject);
		}

		var childpos = localized.position;

		var instance = Instantiate(resource, childpos, Quaternion.identity) as GameObject;
		instance.transform.parent = localized;
		instance.transform.localScale = Vector3.one;
		
		var scroll = transform.parent.GetComponent<tk2dUIScrollableArea>();
		
		var bounds = GetRendererBoundsInChildren(scroll.contentContainer.transform, scroll.contentContainer.transform);
		// Including the origin makes the length span from the container's origin to the far edge
		// of the content.
		bounds.Encapsulate(Vector3.zero);
		var length = (scroll.scrollAxes == tk2dUIScrollableArea.Axes.XAxis) ? bounds.size.x : bounds.size.y;
		// A 2% margin is added: a measured size of 500 gives a ContentLength of 510.
		scroll.ContentLength = length * 1.02f;
	}
	
	private void OnEnable()
    {
		Reload();
    }
	
	
	private static void GetRendererBoundsInChildren(Matrix4x4 rootWorldToLocal, Vector3[] minMax, System.Collections.Generic.HashSet<Transform> ignoreItems, Transform t, bool includeAllChildren)
	{
		if( !ignoreItems.Contains( t))
		{
			MeshFilter filter = t.GetComponent<MeshFilter>();
			
			if( filter != null && filter.sharedMesh != null)
			{
				Bounds bounds = filter.sharedMesh.bounds;
				Matrix4x4 localToRoot = rootWorldToLocal * t.localToWorldMatrix;
				
				// With center (0,0,0) and extents (2,1,0.5), corner 0 is (-2,-1,-0.5); each corner
				// is mapped into root space before widening minMax.
				for( int i = 0; i < 8; i++)
				{
					Vector3 v = bounds.center + Vector3.Scale( bounds.extents, boxExtents[ i]);
					v = localToRoot.MultiplyPoint( v);
					
					minMax[ 0] = Vector3.Min( minMax[ 0], v);
					minMax[ 1] = Vector3.Max( minMax[ 1], v);
				}
			}
			
			for( int i = 0; i < t.childCount; i++)
			{
				Transform c = t.GetChild( i);
				
				// skip children with a collider, they are likely concrete objects placed
				// on top of the background, yes this is a hack...
				if( !includeAllChildren && c.GetComponent<Collider>() != null)
					continue;
				
				// recursive call to children
				GetRendererBoundsInChildren(rootWorldToLocal, minMax, ignoreItems, c, includeAllChildren);
			}
		}
	}
	
	// Bounds of a Transform
	private static Bounds GetRendererBoundsInChildren( Transform root, System.Collections.Generic.HashSet<Transform> ignoreItems, Transform transform, bool includeAllChildren)
	{
		Vector3 vectorMin = new Vector3( float.MinValue, float.MinValue, float.MinValue);
		Vector3 vectorMax = new Vector3( float.MaxValue, float.MaxValue, float.MaxValue);
		
		// minMax[0] starts at the largest floats and minMax[1] at the smallest, so the first
		// corner found sets both.
		Vector3[] minMax = { vectorMax, vectorMin };
		GetRendererBoundsInChildren( root.worldToLocalMatrix, minMax, ignoreItems, transform, includeAllChildren);
		
		Bounds realBounds = new Bounds();
		
		// If no mesh was found the starting values remain and an empty Bounds at the origin is
		// returned.
		if( minMax[ 0] != vectorMax && minMax[ 1] != vectorMin)
			realBounds.SetMinMax( minMax[ 0], minMax[ 1]);
		
		return realBounds;
	}
	
	// Bounds encapsulating a Transform and its children in the root's local space
	public static Bounds GetRendererBoundsInChildren( Transform root, Transform transform)
	{
		var value = GetRendererBoundsInChildren( root, new System.Collections.Generic.HashSet<Transform>(), transform, true);

		return value;
	}
}
