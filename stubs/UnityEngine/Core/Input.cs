// Stand-in for the Unity engine: Input and Screen. No key, button or touch is down unless a test sets one
// through Input.SetKey / SetMouseButton / SetTouches (they hold until changed; "Down"/"Up" last one frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static readonly Dictionary<KeyCode, int> s_KeyDownFrame = new Dictionary<KeyCode, int>();
		static readonly Dictionary<KeyCode, int> s_KeyUpFrame = new Dictionary<KeyCode, int>();
		static readonly bool[] s_Mouse = new bool[3];
		static readonly int[] s_MouseDownFrame = { -1, -1, -1 };
		static readonly int[] s_MouseUpFrame = { -1, -1, -1 };
		static Touch[] s_Touches = new Touch[0];
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool touchSupported { get { return true; } }
		public static bool anyKey { get { return s_Keys.Count > 0 || s_Mouse[0] || s_Mouse[1] || s_Mouse[2]; } }
		public static bool anyKeyDown
		{
			get
			{
				foreach (int f in s_KeyDownFrame.Values) if (f == Time.frameCount) return true;
				foreach (int f in s_MouseDownFrame) if (f == Time.frameCount) return true;
				return false;
			}
		}
		public static string inputString { get; set; } = "";
		public static Vector2 mouseScrollDelta { get; set; }

		internal static void ResetState()
		{
			s_Keys.Clear(); s_KeyDownFrame.Clear(); s_KeyUpFrame.Clear();
			for (int i = 0; i < 3; i++) { s_Mouse[i] = false; s_MouseDownFrame[i] = -1; s_MouseUpFrame[i] = -1; }
			s_Touches = new Touch[0];
			s_Axes.Clear();
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
			inputString = "";
		}

		/// <summary>For tests and the start: press or release a key (Down/Up report it during the current frame).</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down == s_Keys.Contains(key)) return;
			if (down) { s_Keys.Add(key); s_KeyDownFrame[key] = Time.frameCount; }
			else { s_Keys.Remove(key); s_KeyUpFrame[key] = Time.frameCount; }
		}

		/// <summary>For tests and the start: press or release a mouse button.</summary>
		public static void SetMouseButton(int button, bool down)
		{
			if (s_Mouse[button] == down) return;
			s_Mouse[button] = down;
			if (down) s_MouseDownFrame[button] = Time.frameCount; else s_MouseUpFrame[button] = Time.frameCount;
		}

		/// <summary>For tests and the start: the touches of this frame.</summary>
		public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

		/// <summary>For tests and the start: the value of a named axis.</summary>
		public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

		public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { int f; return s_KeyDownFrame.TryGetValue(key, out f) && f == Time.frameCount; }
		public static bool GetKeyUp(KeyCode key) { int f; return s_KeyUpFrame.TryGetValue(key, out f) && f == Time.frameCount; }
		public static bool GetKey(string name) { KeyCode k; return TryKey(name, out k) && GetKey(k); }
		public static bool GetKeyDown(string name) { KeyCode k; return TryKey(name, out k) && GetKeyDown(k); }
		public static bool GetKeyUp(string name) { KeyCode k; return TryKey(name, out k) && GetKeyUp(k); }

		static bool TryKey(string name, out KeyCode k)
		{
			string n = (name ?? "").Replace(" ", "");
			if (n == "esc") n = "Escape";
			return Enum.TryParse(n, true, out k);
		}

		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_Mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_MouseDownFrame[button] == Time.frameCount; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_MouseUpFrame[button] == Time.frameCount; }

		public static bool GetButton(string buttonName) { return GetAxisRaw(buttonName) != 0f; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }

		public static float GetAxis(string axisName) { float v; return s_Axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Touches.Length) throw new ArgumentException("Index out of bounds.");
			return s_Touches[index];
		}
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public float pressure { get; set; }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public static class Screen
	{
		static int s_Width = 1280, s_Height = 720;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static float dpi { get { return 320f; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool fullScreen { get; set; } = true;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static Resolution currentResolution { get { return new Resolution { width = s_Width, height = s_Height, refreshRate = 60 }; } }
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
		public static Rect safeArea { get { return new Rect(0f, 0f, s_Width, s_Height); } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width; s_Height = height; fullScreen = fullscreen;
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			SetResolution(width, height, fullscreen);
		}
	}
}

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277,
		Home = 278, End = 279, PageUp = 280, PageDown = 281, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}
}
