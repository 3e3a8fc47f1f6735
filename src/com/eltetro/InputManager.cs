using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.eltetro
{
	/// <summary>
	/// Turns the frame's touches (or, without touches, mouse button 0) into presses of the
	/// InputItems its camera sees. A touch that begins presses the nearest item whose colliders the
	/// touch ray crosses, among active, enabled items on a layer in the camera's culling mask, and
	/// the parents that take presses from that item. The item's events follow the touch until it
	/// ends, wherever it moves; OnInputUpdate is raised after that every frame. The frame's touches
	/// are handled after the scripts' Update (in LateUpdate), so a script reading the raw touches
	/// in Update (a swipe on a held creature) still sees its item pressed. AquariumSpaw hands every
	/// item that wakes to the scene's managers (RegisterForInputmanager), so each one filters by its
	/// own camera.
	/// </summary>
	public class InputManager : MonoBehaviour
	{
		/// <summary>
		/// A press lasting longer than this (seconds) is not a click.
		/// </summary>
		private const float CLICK_MAX_DURATION = 1f;

		/// <summary>
		/// A touch moving farther than this (pixels on a 768 pixel high screen) is not a click.
		/// </summary>
		private const float CLICK_MAX_DISTANCE = 20f;

		public event Action OnInputUpdate;

		[SerializeField]
		private Camera _inputCamera;

		private readonly List<InputItem> _inputItems = new List<InputItem>();
		private readonly List<Press> _presses = new List<Press>();
		private readonly InputTime _inputTime = new InputTime();
		private bool _mouseHeld;
		private Vector2 _mousePosition;

		private class Press
		{
			public InputItem item;
			// The item the touch landed on: the pressed item itself or a child routed to it.
			public InputItem target;
			public int fingerId;
			public Vector2 startPosition;
			public float startTime;
		}

		/// <summary>
		/// The camera set here, else the one on this object, else the nearest one above it.
		/// </summary>
		public Camera inputCamera
		{
			get
			{
				if (_inputCamera == null)
				{
					for (Transform t = transform; t != null && _inputCamera == null; t = t.parent)
					{
						_inputCamera = t.GetComponent<Camera>();
					}
				}
				return _inputCamera;
			}
			set
			{
				_inputCamera = value;
			}
		}

		public List<InputItem> InputItems
		{
			get { return _inputItems; }
		}

		public void AddInput(InputItem item)
		{
			if (item != null && !_inputItems.Contains(item))
			{
				_inputItems.Add(item);
			}
		}

		private void Awake()
		{
			_inputTime.Init();
		}

		private void LateUpdate()
		{
			_inputTime.Update();
			Camera camera = inputCamera;
			if (camera != null)
			{
				// Items destroyed, disabled or deactivated while held lose their press quietly.
				foreach (Press press in _presses.ToArray())
				{
					if (!IsLive(press.item))
					{
						_presses.Remove(press);
						if (press.item != null)
						{
							press.item.InternalCancel();
						}
					}
				}
				List<InputTouch> touches = ReadTouches();
				foreach (InputTouch touch in touches)
				{
					if (touch.phase == TouchPhase.Began)
					{
						Begin(camera, touch);
					}
					else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
					{
						Hold(touch);
					}
					else
					{
						End(camera, touch);
					}
				}
				// A press whose finger is no longer reported (the mouse gave way to touches, or
				// the manager was disabled meanwhile) ends where it was last seen.
				foreach (Press press in _presses.ToArray())
				{
					if (!touches.Exists(touch => touch.fingerId == press.fingerId))
					{
						InputTouch last = press.item.Touch;
						End(camera, new InputTouch(TouchPhase.Canceled, last.fingerId, last.position, Vector2.zero, last.deltaTime));
					}
				}
			}
			if (OnInputUpdate != null)
			{
				OnInputUpdate();
			}
		}

		private List<InputTouch> ReadTouches()
		{
			List<InputTouch> touches = new List<InputTouch>();
			if (Input.touchCount > 0)
			{
				foreach (UnityEngine.Touch touch in Input.touches)
				{
					touches.Add(new InputTouch(touch));
				}
				_mouseHeld = false;
				return touches;
			}
			bool down = Input.GetMouseButton(0);
			Vector2 position = Input.mousePosition;
			if (down || _mouseHeld)
			{
				TouchPhase phase;
				if (!_mouseHeld)
				{
					phase = TouchPhase.Began;
				}
				else if (!down)
				{
					phase = TouchPhase.Ended;
				}
				else
				{
					phase = position != _mousePosition ? TouchPhase.Moved : TouchPhase.Stationary;
				}
				Vector2 delta = _mouseHeld ? position - _mousePosition : Vector2.zero;
				touches.Add(new InputTouch(phase, InputTouch.MOUSE_POINTER_FINGER_ID, position, delta, _inputTime.deltaTime));
			}
			_mouseHeld = down;
			_mousePosition = position;
			return touches;
		}

		private void Begin(Camera camera, InputTouch touch)
		{
			InputItem target = FindTopItem(camera, camera.ScreenPointToRay(touch.position));
			for (InputItem item = target; item != null; item = RoutedParent(item))
			{
				if (item.IsPressed)
				{
					continue;
				}
				Press press = new Press();
				press.item = item;
				press.target = target;
				press.fingerId = touch.fingerId;
				press.startPosition = touch.position;
				press.startTime = Time.realtimeSinceStartup;
				_presses.Add(press);
				item.InternalDown(touch);
			}
		}

		private void Hold(InputTouch touch)
		{
			foreach (Press press in _presses.ToArray())
			{
				if (press.fingerId == touch.fingerId && IsLive(press.item))
				{
					press.item.InternalUpdate(touch);
				}
			}
		}

		private void End(Camera camera, InputTouch touch)
		{
			Ray ray = camera.ScreenPointToRay(touch.position);
			float maxDistance = CLICK_MAX_DISTANCE * Screen.height / 768f;
			foreach (Press press in _presses.ToArray())
			{
				if (press.fingerId != touch.fingerId)
				{
					continue;
				}
				_presses.Remove(press);
				if (!IsLive(press.item))
				{
					if (press.item != null)
					{
						press.item.InternalCancel();
					}
					continue;
				}
				bool over = touch.phase == TouchPhase.Ended
					&& (HitDistance(press.item, ray) >= 0f || (IsLive(press.target) && HitDistance(press.target, ray) >= 0f));
				bool click = over
					&& Time.realtimeSinceStartup - press.startTime <= CLICK_MAX_DURATION
					&& Vector2.Distance(press.startPosition, touch.position) <= maxDistance;
				press.item.InternalRelease(touch, over, click);
			}
		}

		/// <summary>
		/// The nearest item along the ray; at equal distance a child wins over its parent, else
		/// the item registered last.
		/// </summary>
		private InputItem FindTopItem(Camera camera, Ray ray)
		{
			InputItem best = null;
			float bestDistance = 0f;
			for (int i = _inputItems.Count - 1; i >= 0; i--)
			{
				InputItem item = _inputItems[i];
				if (item == null)
				{
					_inputItems.RemoveAt(i);
					continue;
				}
				if (!item.isActiveAndEnabled || (camera.cullingMask & (1 << item.gameObject.layer)) == 0)
				{
					continue;
				}
				float distance = HitDistance(item, ray);
				if (distance < 0f)
				{
					continue;
				}
				if (best == null || distance < bestDistance || (distance == bestDistance && item.transform.IsChildOf(best.transform)))
				{
					best = item;
					bestDistance = distance;
				}
			}
			return best;
		}

		/// <summary>
		/// The nearest InputItem above the given one, when it takes that item's presses.
		/// </summary>
		private static InputItem RoutedParent(InputItem item)
		{
			if (item == null)
			{
				return null;
			}
			for (Transform t = item.transform.parent; t != null; t = t.parent)
			{
				InputItem parent = t.GetComponent<InputItem>();
				if (parent != null)
				{
					if ((item.IsChildOfAnotherInputItem || parent.registerPressFromChildren) && parent.isActiveAndEnabled)
					{
						return parent;
					}
					return null;
				}
			}
			return null;
		}

		private static bool IsLive(InputItem item)
		{
			return item != null && item.isActiveAndEnabled;
		}

		/// <summary>
		/// Distance along the ray to the nearest enabled collider of the item, or -1 on a miss.
		/// </summary>
		private static float HitDistance(InputItem item, Ray ray)
		{
			float best = -1f;
			foreach (Collider collider in item.GetComponents<Collider>())
			{
				if (!collider.enabled)
				{
					continue;
				}
				float distance = RayDistance(collider.bounds, ray);
				if (distance >= 0f && (best < 0f || distance < best))
				{
					best = distance;
				}
			}
			return best;
		}

		private static float RayDistance(Bounds bounds, Ray ray)
		{
			Vector3 min = bounds.min;
			Vector3 max = bounds.max;
			float near = 0f;
			float far = Mathf.Infinity;
			for (int axis = 0; axis < 3; axis++)
			{
				float origin = ray.origin[axis];
				float direction = ray.direction[axis];
				if (Mathf.Abs(direction) < 1e-6f)
				{
					if (origin < min[axis] || origin > max[axis])
					{
						return -1f;
					}
					continue;
				}
				float t1 = (min[axis] - origin) / direction;
				float t2 = (max[axis] - origin) / direction;
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
				if (near > far)
				{
					return -1f;
				}
			}
			return near;
		}
	}
}
