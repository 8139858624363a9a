// Stand-in for the Unity engine: Input and Screen. No key, button or touch is down unless a test or the
// start sets one through Input.SetKey / SetMouseButton / SetTouches (held until changed; "Down" and "Up"
// answer true during the frame of the change).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27, Space = 32, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53,
		C = 99, Q = 113, V = 118, Insert = 277
	}

	public enum TouchPhase { Moved = 1, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static readonly Dictionary<KeyCode, int> s_KeyDownFrame = new Dictionary<KeyCode, int>();
		static readonly Dictionary<KeyCode, int> s_KeyUpFrame = new Dictionary<KeyCode, int>();
		static readonly bool[] s_Mouse = new bool[3];
		static readonly int[] s_MouseUpFrame = { -1, -1, -1 };
		static int s_AnyDownFrame = -1;
		static Touch[] s_Touches = new Touch[0];

		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool anyKeyDown { get { return s_AnyDownFrame == Time.frameCount; } }

		internal static void ResetState()
		{
			s_Keys.Clear(); s_KeyDownFrame.Clear(); s_KeyUpFrame.Clear();
			for (int i = 0; i < 3; i++) { s_Mouse[i] = false; s_MouseUpFrame[i] = -1; }
			s_AnyDownFrame = -1;
			s_Touches = new Touch[0];
			mousePosition = Vector3.zero;
		}

		/// <summary>For tests and the start: press or release a key.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down == s_Keys.Contains(key)) return;
			if (down) { s_Keys.Add(key); s_KeyDownFrame[key] = s_AnyDownFrame = Time.frameCount; }
			else { s_Keys.Remove(key); s_KeyUpFrame[key] = Time.frameCount; }
		}

		/// <summary>For tests and the start: press or release a mouse button (0 left, 1 right, 2 middle).</summary>
		public static void SetMouseButton(int button, bool down)
		{
			if (s_Mouse[button] == down) return;
			s_Mouse[button] = down;
			if (down) s_AnyDownFrame = Time.frameCount; else s_MouseUpFrame[button] = Time.frameCount;
		}

		/// <summary>For tests and the start: the touches from now on.</summary>
		public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

		public static bool GetKeyDown(KeyCode key) { int f; return s_KeyDownFrame.TryGetValue(key, out f) && f == Time.frameCount; }
		public static bool GetKeyUp(KeyCode key) { int f; return s_KeyUpFrame.TryGetValue(key, out f) && f == Time.frameCount; }

		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_Mouse[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_MouseUpFrame[button] == Time.frameCount; }

		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Touches.Length) throw new ArgumentException("Index out of bounds.");
			return s_Touches[index];
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		static int s_Width = 1280, s_Height = 720;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static int sleepTimeout { get; set; } = -2;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
		}
	}
}
