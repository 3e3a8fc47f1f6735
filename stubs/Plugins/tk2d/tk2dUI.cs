// Stand-in for 2D Toolkit (not the plug-in): the tk2d UI parts the game uses (scrollable area, UI item bounds
// settings, UI manager). A finger's drag that begins on the scrollable area's own collider scrolls it, and its
// content takes touches only within its window; nothing is drawn here.
using System.Collections.Generic;
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
	public enum Axes
	{
		XAxis,
		YAxis
	}

	// The object that holds the scrolled content; it is moved as Value changes.
	public GameObject contentContainer;
	public Axes scrollAxes = Axes.YAxis;
	// Length of the visible window along the scroll axis.
	public float VisibleAreaLength = 1f;

	private float contentLength;
	private float scrollValue;

	// The finger dragging the content (or -1), the camera it is seen through, where it went down in the
	// area's space and the Value then.
	private int fingerId = -1;
	private Camera view;
	private Vector3 touchStart;
	private float valueStart;

	// Content colliders the area switched off because they lay wholly outside its window.
	private readonly HashSet<Collider> outside = new HashSet<Collider>();

	// Length of the content along the scroll axis.
	public float ContentLength
	{
		get { return contentLength; }
		set
		{
			contentLength = Mathf.Max(value, 0f);
			Value = scrollValue;
		}
	}

	// Scroll position from 0 (start) to 1 (end): the content moves left (x) or up (y) by
	// Value * (ContentLength - VisibleAreaLength).
	public float Value
	{
		get { return scrollValue; }
		set
		{
			scrollValue = Mathf.Clamp01(value);
			if (contentContainer != null)
			{
				float offset = scrollValue * Mathf.Max(contentLength - VisibleAreaLength, 0f);
				Vector3 p = contentContainer.transform.localPosition;
				if (scrollAxes == Axes.XAxis)
				{
					p.x = -offset;
				}
				else
				{
					p.y = offset;
				}
				contentContainer.transform.localPosition = p;
			}
		}
	}

	void OnDisable()
	{
		fingerId = -1;
	}

	// A touch that begins on the area's collider, with no other collider in front of it, drags the content
	// with the finger along scrollAxes.
	void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began && fingerId < 0 && tk2dButton.IsTouched(gameObject, touch.position))
			{
				fingerId = touch.fingerId;
				view = tk2dButton.ViewOf(gameObject);
				touchStart = PointUnder(touch.position);
				valueStart = Value;
			}
			else if (touch.fingerId == fingerId && touch.phase == TouchPhase.Moved)
			{
				float range = contentLength - VisibleAreaLength;
				Vector3 moved = PointUnder(touch.position) - touchStart;
				if (range > 0f)
				{
					Value = valueStart + (scrollAxes == Axes.XAxis ? -moved.x : moved.y) / range;
				}
			}
			else if (touch.fingerId == fingerId && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
			{
				fingerId = -1;
			}
		}
	}

	// The content takes touches only within the window (in the area's space, from its origin along scrollAxes over
	// VisibleAreaLength: right for x, down for y): a collider that lies wholly outside it is off until it comes back in.
	void LateUpdate()
	{
		if (contentContainer == null)
		{
			return;
		}
		foreach (Collider c in contentContainer.GetComponentsInChildren<Collider>(true))
		{
			Bounds b = c.bounds;
			Vector3 lo = transform.InverseTransformPoint(b.min);
			Vector3 hi = transform.InverseTransformPoint(b.max);
			float from = scrollAxes == Axes.XAxis ? Mathf.Min(lo.x, hi.x) : -Mathf.Max(lo.y, hi.y);
			float to = scrollAxes == Axes.XAxis ? Mathf.Max(lo.x, hi.x) : -Mathf.Min(lo.y, hi.y);
			if (to < 0f || from > VisibleAreaLength)
			{
				if (c.enabled)
				{
					c.enabled = false;
					outside.Add(c);
				}
			}
			else if (outside.Remove(c))
			{
				c.enabled = true;
			}
		}
	}

	// The point under the finger, in the area's space.
	private Vector3 PointUnder(Vector2 screenPoint)
	{
		return transform.InverseTransformPoint(view.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, view.nearClipPlane)));
	}
}

public class tk2dUIItem : MonoBehaviour
{
	// Transforms left out of the item's collider bounds, and extra ones taken in.
	public Transform[] editorIgnoreBounds = new Transform[0];
	public Transform[] editorExtraBounds = new Transform[0];
}

public class tk2dUIManager : MonoBehaviour
{
	private static tk2dUIManager instance;

	// Camera the UI is seen through; Camera.main when none is set.
	public Camera uiCamera;

	// The manager of the scene; one is made on a new object when the scene has none.
	public static tk2dUIManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (tk2dUIManager)Object.FindObjectOfType(typeof(tk2dUIManager));
				if (instance == null)
				{
					instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
				}
			}
			return instance;
		}
	}

	public Camera UICamera
	{
		get { return uiCamera != null ? uiCamera : Camera.main; }
		set { uiCamera = value; }
	}

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}
}
