// Engine stand-in: the input device. The host sets touches, the mouse and keys; Input reports
// them for the frame (touch phases are worked out frame by frame). No virtual axis moves.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		private class Finger
		{
			public int id;
			public Vector2 position;
			public Vector2 reported;
			public bool reportedOnce;
			public bool releaseRequested;
			public TouchPhase phase;
		}

		private static List<Finger> fingers = new List<Finger>();
		private static Touch[] frameTouches = new Touch[0];
		private static Vector3 hostMouse;
		private static bool hostMouseSet;
		private static bool[] hostButtons = new bool[3];
		private static bool[] buttons = new bool[3];
		private static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		private static HashSet<KeyCode> keysPressedForNextFrame = new HashSet<KeyCode>();

		/// <summary>
		/// The value is only stored: turning it off does not cut the touches down to one here, as
		/// it does in the engine.
		/// </summary>
		public static bool multiTouchEnabled { get; set; }

		public static Touch[] touches
		{
			get { return (Touch[])frameTouches.Clone(); }
		}

		public static int touchCount
		{
			get { return frameTouches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return frameTouches[index];
		}

		public static Vector3 mousePosition
		{
			get
			{
				if (!hostMouseSet && frameTouches.Length > 0)
				{
					return frameTouches[0].position;
				}
				return hostMouse;
			}
		}

		public static bool GetMouseButton(int button)
		{
			return buttons[button];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		/// <summary>
		/// This always gives 0, even for an axis name that is not set up, where the engine throws.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			return 0f;
		}

		internal static void BeginFrame()
		{
			List<Touch> list = new List<Touch>();
			foreach (Finger f in fingers.ToArray())
			{
				if (f.phase == TouchPhase.Ended || f.phase == TouchPhase.Canceled)
				{
					fingers.Remove(f);
					continue;
				}
				Touch t = new Touch();
				t.fingerId = f.id;
				t.position = f.position;
				t.deltaTime = Time.deltaTime;
				// This is always 1 here, while the engine counts quick repeated taps.
				t.tapCount = 1;
				if (!f.reportedOnce)
				{
					f.phase = TouchPhase.Began;
				}
				else
				{
					t.deltaPosition = f.position - f.reported;
					if (f.releaseRequested)
					{
						f.phase = TouchPhase.Ended;
					}
					else
					{
						f.phase = t.deltaPosition != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary;
					}
				}
				t.phase = f.phase;
				f.reported = f.position;
				f.reportedOnce = true;
				list.Add(t);
			}
			frameTouches = list.ToArray();
			for (int i = 0; i < 3; i++)
			{
				buttons[i] = hostButtons[i];
			}
			if (!hostMouseSet)
			{
				bool touching = false;
				foreach (Touch t in frameTouches)
				{
					touching |= t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
				}
				buttons[0] = touching;
			}
			keysDown = keysPressedForNextFrame;
			keysPressedForNextFrame = new HashSet<KeyCode>();
		}

		internal static void EndFrame()
		{
		}

		internal static void TouchDown(int id, Vector2 position)
		{
			Finger f = new Finger();
			f.id = id;
			f.position = position;
			fingers.Add(f);
		}

		internal static void TouchMove(int id, Vector2 position)
		{
			foreach (Finger f in fingers)
			{
				if (f.id == id && !f.releaseRequested)
				{
					f.position = position;
				}
			}
		}

		internal static void TouchUp(int id)
		{
			foreach (Finger f in fingers)
			{
				if (f.id == id)
				{
					f.releaseRequested = true;
				}
			}
		}

		internal static void SetMouse(Vector3 position, bool button0)
		{
			hostMouseSet = true;
			hostMouse = position;
			hostButtons[0] = button0;
		}

		internal static void PressKey(KeyCode key)
		{
			keysPressedForNextFrame.Add(key);
		}

		internal static void ResetDevice()
		{
			fingers.Clear();
			frameTouches = new Touch[0];
			hostMouse = Vector3.zero;
			hostMouseSet = false;
			hostButtons = new bool[3];
			buttons = new bool[3];
			keysDown.Clear();
			keysPressedForNextFrame.Clear();
		}
	}

	public static partial class EngineHost
	{
		/// <summary>A finger touches the screen at a pixel position (reported as Began next frame).</summary>
		public static void TouchDown(int fingerId, Vector2 position)
		{
			Input.TouchDown(fingerId, position);
		}

		/// <summary>The finger moves (reported as Moved next frame).</summary>
		public static void TouchMove(int fingerId, Vector2 position)
		{
			Input.TouchMove(fingerId, position);
		}

		/// <summary>The finger leaves the screen (reported as Ended next frame).</summary>
		public static void TouchUp(int fingerId)
		{
			Input.TouchUp(fingerId);
		}

		/// <summary>Sets the mouse position and its left button (the mouse then no longer follows the first touch).</summary>
		public static void SetMouse(Vector3 position, bool leftButton)
		{
			Input.SetMouse(position, leftButton);
		}

		/// <summary>A key goes down: GetKeyDown reports it during the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			Input.PressKey(key);
		}
	}
}
