// Stands in for the Unity engine: player input, fed by the host (keys, mouse, touches) between frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Mouse0 = 323,
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// Input as the host gives it. SetKey and SetMouseButton change what is held; a press
	/// shows as GetKeyDown (GetMouseButtonDown) during the next frame only.
	/// SetTouches sets the touches until it is called again.
	/// </summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		static Touch[] s_touches = new Touch[0];

		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;

		#region Host side
		public static void SetKey(KeyCode key, bool held)
		{
			if (held && s_held.Add(key))
				s_down.Add(key);
			else if (!held)
				s_held.Remove(key);
		}

		/// <summary>
		/// Presses and releases a key: it is down during the next frame.
		/// </summary>
		public static void TapKey(KeyCode key)
		{
			s_down.Add(key);
		}

		public static void SetMouseButton(int button, bool held, Vector3 position)
		{
			mousePosition = position;
			SetKey(KeyCode.Mouse0 + button, held);
		}

		public static void SetTouches(params Touch[] touches)
		{
			s_touches = touches ?? new Touch[0];
		}

		internal static void EndFrame()
		{
			s_down.Clear();
		}

		internal static void Reset()
		{
			s_held.Clear();
			EndFrame();
			s_touches = new Touch[0];
			mousePosition = Vector3.zero;
			multiTouchEnabled = true;
		}
		#endregion

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }

		public static Touch GetTouch(int index)
		{
			return s_touches[index];
		}
	}
}
