/*
 * Makes a child VisualFloater bob with a Water2D surface. It does so only while the body is in
 * water, has barely moved vertically since the previous frame and is not being dragged or pressed;
 * otherwise the visual returns to its rest offset. EnterWater and ExitWater, called from outside,
 * set which water is used and which vertex to sample. Update compares against the height it stored
 * the frame before.
 */
using UnityEngine;

using com.eltetro;

public class FloatingAnchor : MonoBehaviour 
{
	private VisualFloater visual;

	private bool touchesWater = false;
	private Water2D water;
	private float oldHeight;

	public float delayBetweenChecks = 0.25f;
	/// <summary>
	/// Stays -1 until EnterWater picks the vertex nearest the entry point; the choice is not
	/// updated if the body later moves sideways.
	/// </summary>
	private int vertexIDToCheckForY = -1;
	private Vector3 initialLocalOffset = Vector3.zero;

	
	void Start () 
	{
		visual = gameObject.GetComponentInChildren<VisualFloater>();
		visual.GotoPos(Vector3.zero);
		// Read after GotoPos(Vector3.zero) and used as the rest position for every later GotoPos.
		initialLocalOffset = visual.transform.localPosition;
	}
	
	
	// check if our object is still and is on water
	bool IsOnWaterSurface()
	{
		if(Mathf.Abs( transform.position.y - oldHeight ) < 0.5f)
		{
			// Side effect: whenever the body counts as still (under 0.5 units of change since the
			// last Update), its velocity is zeroed, which damps small movements while it floats.
			GetComponent<Rigidbody> ().velocity = Vector3.zero;
			return true;
		}

		return false;
	}

	// check if our object is being dragged or pressed
	bool BeingClickedOn()
	{
        // A Boat component takes priority; InputDetectable is consulted only when there is no
        // Boat.
        if(gameObject.GetComponent<Boat>())
        {
            return gameObject.GetComponent<Boat>().IsDragged();
        }
        else if (gameObject.GetComponent<InputDetectable>())
        {
            return gameObject.GetComponent<InputDetectable>().IsPressed;
        }

		return false;
	}

	// calculate if we can swim on the wave
	bool CanISwimOnWave()
	{
		if(water == null)
			return false;
		
		// The checks short-circuit in order, so velocity is only zeroed once water and contact are
		// confirmed.
		if(!touchesWater)
			return false;

		if(!IsOnWaterSurface())
			return false;

		if(BeingClickedOn())
			return false;

		return true;
	}

	void Update () 
	{
		if(CanISwimOnWave())
		{
			Vector3 wavePosY = water.GetVertexPosForIndex( vertexIDToCheckForY );
			Debug.DrawRay( wavePosY, Vector3.up, Color.red);
			// Takes the vertical gap from the body to the vertex, plus half the collider's y
			// extent. For example, vertex y 10, body y 8 and extent 2 give 3, and a y scale of 2
			// turns that into a local 1.5.
			wavePosY = wavePosY - transform.position + new Vector3(0, 0.5f * GetComponent<Collider>().bounds.extents.y, 0 );
			wavePosY.x = 0;
			wavePosY.z = 0;
			wavePosY.y = wavePosY.y / transform.localScale.y;
			visual.GotoPos( wavePosY + initialLocalOffset );
		}
		else
		{
			visual.GotoPos(initialLocalOffset);
		}
		visual.UpdateMe();

		// Stored after the move so the next frame's stillness test compares against this frame.
		oldHeight = transform.position.y;
	}

	public void EnterWater(Water2D _water)
	{
		touchesWater = true;
		water = _water;
		// Disturbs the water at the point of entry before caching the vertex index.
		water.SimulateCollision( transform.position );
		vertexIDToCheckForY = water.GetIndexOfVertexNearX( transform.position.x );
	}

	public void ExitWater()
	{
		touchesWater = false;
		visual.GotoPos(initialLocalOffset);
	}
}
