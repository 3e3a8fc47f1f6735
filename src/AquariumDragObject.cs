/*
 * Base behaviour for an aquarium object that steers toward a target point inside a rectangle and
 * can be dragged. OnEnable takes the collider, the "aquarium.camera" camera and the
 * InputDetectable, and subscribes the virtual Click and Up handlers, which subclasses override.
 * Subclasses choose targets with the Search methods or the Target setter, which clamps every point
 * to _boundaries. They then call MoveToTarget and the rotation helpers each frame. The FingerCam
 * helpers hand camera following to this object and take it back.
 */
using UnityEngine;
using com.eltetro;
using strange.extensions.dispatcher.eventdispatcher.api;

public class AquariumDragObject : MonoBehaviour
{
	public float Speed = 100f;
	public float RotSpeed = 100f;
	public float distance = 100f;
	public bool ReverseXRotation;
	public Transform ColliderCenter;
	
	protected BoxCollider _boxCollider;
	/// <summary>
	/// The movement rectangle. Its height may be negative, which makes y run downward from
	/// _boundaries.y.
	/// </summary>
	protected Rect _boundaries;
	protected Vector3 _target;
    protected InputDetectable inputDetectable;
    private Camera scrollCam;
	
	public Vector3 Target
	{
		get
		{
			return _target;
		}
		set
		{
			// The clamp keeps x within [x, x+width], and width is assumed to be non-negative.
			value.x = Mathf.Clamp(value.x, _boundaries.x, _boundaries.x + _boundaries.width);
			
			// With a negative height, Clamp needs its bounds swapped. For example, y=0 and
			// height=-500 gives the range [-500, 0].
			if(_boundaries.height < 0f)
				value.y = Mathf.Clamp(value.y, _boundaries.y + _boundaries.height, _boundaries.y);
			else
				value.y = Mathf.Clamp(value.y, _boundaries.y, _boundaries.y + _boundaries.height);
			
			// Every target lies on the movement plane at z -300, whatever z is passed in.
			value.z = -300f;
			_target = value;
		}
	}
	
	/// <summary>
	/// Skips the clamping and the z override, so the object can head outside its boundaries.
	/// </summary>
	public void ForceTargetRaw (Vector3 target)
	{
		_target = target;
	}
	
	public virtual void Initialize()
	{

	}
	
	private void OnDrawGizmos()
	{
		var topLeft = new Vector2(_boundaries.x, _boundaries.y);
		var topRight = new Vector2(_boundaries.x + _boundaries.width, _boundaries.y);
		var botLeft = new Vector2(_boundaries.x, _boundaries.y + _boundaries.height);
		var botRight = new Vector2(_boundaries.x + _boundaries.width, _boundaries.y + _boundaries.height);
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(topLeft, topRight);
		Gizmos.DrawLine(topRight, botRight);
		Gizmos.DrawLine(botRight, botLeft);
		Gizmos.DrawLine(botLeft, topLeft);
	}
	
	/// <summary>
	/// Needs a scene object named "aquarium.camera" with a Camera, and an InputDetectable on this
	/// object, or enabling throws. The listeners added here are removed in OnDisable.
	/// </summary>
	protected virtual void OnEnable()
	{
		_boxCollider = GetComponent<BoxCollider>();
        scrollCam = GameObject.Find("aquarium.camera").GetComponent<Camera>();

        inputDetectable = gameObject.GetComponent<InputDetectable> ();
        inputDetectable.dispatcher.AddListener (InputEvent.DOWN, Click);
        inputDetectable.dispatcher.AddListener (InputEvent.RELEASE, Up);

	}
	protected virtual void OnDisable()
	{
        inputDetectable.dispatcher.RemoveListener (InputEvent.DOWN, Click);
        inputDetectable.dispatcher.RemoveListener (InputEvent.RELEASE, Up);
	}
	
    protected virtual void Up (IEvent payload)
    {
		
    }
    protected virtual void Click (IEvent payload)
    {
		
    }

    protected void MakeFingerCamFollowMe()
    {
        scrollCam.GetComponent<FingerCam> ().DragSubmarine = gameObject;

    }

    /// <summary>
    /// Clears the follow target only if it is still this object, so another object that has taken
    /// the camera keeps it.
    /// </summary>
    protected void StopFingerCamFollowMe()
    {
        FingerCam cam = scrollCam.GetComponent<FingerCam> ();
        if (cam.DragSubmarine == gameObject)
        {
            cam.DragSubmarine = null;
        }
    }
	
	protected virtual void Update()
	{
		// Keeps the box collider centred on a child transform that may be animated.
		if(ColliderCenter && _boxCollider)
			_boxCollider.center = ColliderCenter.localPosition;
	}

	
	protected Vector3 GetInputPos()
	{
        // Converts the mouse position through the scroll camera and then places it on the z -300
        // plane.
        var pos = scrollCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, scrollCam.transform.position.z));
		
		pos.z = transform.position.z;
		pos.z = -300f;
		return pos;
	}

	public Quaternion GetTargetRot(float dir = -1)
	{
		var dirVec = Target - transform.position;
		var normalizedDir = dirVec.normalized;
		// Vector3.Angle gives no sign, so the side is decided from x below.
		float angle = Vector3.Angle(Vector3.up, normalizedDir); //Always positive, no reverse
		
		
		
		Vector3 selfPos = transform.position;
		// For a target to the right, the angle is negated. Directly right gives 90°, which becomes
		// -90° about z and turns the object's up vector toward +x.
		if(selfPos.x < Target.x)
			angle = -angle;
		
		return Quaternion.AngleAxis(angle, Vector3.forward);
	}
	
	public void DefaultHandleRotation(float rotSpeedModified = 1f)
	{
		float modifiedRotSpeed = rotSpeedModified;
		
		HandleRotation(GetTargetRot(-1), false, modifiedRotSpeed);
	}
	
	public void HandleRotation(Quaternion tRot, bool CorrectQuaternion = false, float rotSpeedModified = 1f)
	{
		if (CorrectQuaternion)
		{
			tRot = Quaternion.LookRotation(Vector3.forward, Vector3.right) * tRot;
			
		}
		
		// Quaternion.Lerp clamps t to 1. With RotSpeed 100 at 60 fps, t≈1.67 and the rotation
		// snaps at once; it turns gradually only when rotSpeedModified is small.
		transform.rotation = Quaternion.Lerp(transform.rotation, tRot, Time.deltaTime * RotSpeed * rotSpeedModified);
	}
	
	public bool TargetRotIsOver180Degrees(float dir)
	{
		float ang = Quaternion.Angle(Quaternion.LookRotation(Vector3.forward, Vector3.up), GetTargetRot(dir));
		Debug.Log(ang + " IS THE ANGLE");
		// Compares the target rotation with the identity facing and treats anything within 1° of
		// opposite as a half turn.
		return ang > 179f;
	}
	
	public void SearchRandomTargetRelative()
	{
		var dir = transform.position;
		
		// The int overload of Random.Range excludes its maximum, so it returns 0 or 1 and picks -1
		// or +1 evenly.
		var multiplyWith = Random.Range(0, 2) <= 0 ? -1 : 1;
		// Moves 800–1200 units on each axis from the current position. The Target setter then
		// clamps the result to the boundaries.
		dir.x += multiplyWith * Random.Range(800f, 1200f);
		
		multiplyWith = Random.Range(0, 2) <= 0 ? -1 : 1;
		dir.y += multiplyWith * Random.Range(800f, 1200f);
		dir.z = -300f;
		
		Target = dir;
	}
	
	public void SearchRandomTargetInBounds()
	{
		var dir = transform.position;
		
		dir.x += Random.Range(-2000f, 2000f);
		dir.x = Mathf.Clamp(dir.x, _boundaries.x, _boundaries.x + _boundaries.width + 0f);
		
		// The y is drawn across the full rectangle instead of relative to the current position. A
		// negative height still works because the setter re-clamps it.
		dir.y = Random.Range(_boundaries.y, _boundaries.y + _boundaries.height);
		this.Target = dir;
	}
	
	public bool IsNotCloseToTarget()
	{
		// The 200-unit margin beyond distance lets callers treat the object as arrived before
		// MoveToTarget stalls.
		return (Target - transform.position).magnitude > distance + 200f;
	}
	
	public void MoveToTarget(float Mod = 1f)
	{
		float newMagnitude = (Target - transform.position).magnitude;
		newMagnitude -= distance;
		newMagnitude /= 1000f;
		newMagnitude = Mathf.Clamp01(newMagnitude);
		// Speed scales with the distance left past `distance`, capped at 1000. With distance 100
		// and a gap of 600, the factor is 0.5 and the step is dt·25·Speed·0.5. At or inside
		// `distance` the factor is 0, so the object stops short.
		transform.position = Vector3.MoveTowards(transform.position, Target, 
		                                         Time.deltaTime * 25f * Speed * newMagnitude * Mod);
	}
}
