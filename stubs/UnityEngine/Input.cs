// Stand-in for the Unity engine (UnityEngine.Input/Touch/TouchPhase/KeyCode): no touch screen; keys (Escape = Android back) are pressed by the host through EngineHost.PressKey.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		Menu = 319,
		Mouse0 = 323
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public class Input
	{
		internal static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

		internal static void BeginFrame()
		{
			s_Down.Clear();
			s_Down.UnionWith(s_Pending);
			s_Pending.Clear();
		}

		internal static void EndFrame()
		{
			s_Down.Clear();
		}

		public static bool multiTouchEnabled { get; set; }

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch[] touches
		{
			get { return new Touch[0]; }
		}

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_Down.Contains(key);
		}

		public static bool GetKey(KeyCode key)
		{
			// GetKey in this stub is true only in the frame after the host presses a key, just
			// like GetKeyDown; Unity keeps GetKey true for as long as the key is held.
			return s_Down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			// Always false here, while Unity returns true in the frame a key is released.
			return false;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}

		public static bool GetMouseButton(int button)
		{
			return false;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return false;
		}

		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static Vector3 acceleration
		{
			get { return Vector3.zero; }
		}
	}
}
