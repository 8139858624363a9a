// Stand-in for the Unity engine: Debug (log to standard output), UnityException, Time.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
		public UnityException(string message, Exception inner) : base(message, inner) { }
	}

	public static class Debug
	{
		static readonly object s_Lock = new object();

		public static bool isDebugBuild { get { return true; } }

		internal static void Write(LogType type, object message, string stack)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "" : "[" + type + "] ";
			lock (s_Lock)
			{
				Console.Out.WriteLine(prefix + text);
				Console.Out.Flush();
			}
			Application.RaiseLog(text, stack ?? "", type);
		}

		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void Log(object message, Object context) { Write(LogType.Log, message, null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, null); }

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception == null ? "Null" : exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace, exception == null ? "" : exception.StackTrace);
		}

		public static void LogException(Exception exception, Object context) { LogException(exception); }

		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
		public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
		public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }

		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
		public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message, null); }
		public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, message, null); }
		public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(LogType.Assert, string.Format(format, args), null); }

		public static void Break() { Write(LogType.Log, "Debug.Break", null); }

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
	}

	public static class Time
	{
		public static float time { get { return (float)Engine.s_Time; } }
		public static float unscaledTime { get { return (float)Engine.s_UnscaledTime; } }
		public static float realtimeSinceStartup { get { return (float)Engine.s_UnscaledTime; } }
		public static float timeSinceLevelLoad { get { return (float)(Engine.s_Time - Engine.s_LevelLoadTime); } }
		public static float deltaTime { get { return Engine.FrameSeconds * Engine.s_TimeScale; } }
		public static float unscaledDeltaTime { get { return Engine.FrameSeconds; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedTime { get { return (float)Engine.s_FixedTime; } }
		public static float fixedUnscaledTime { get { return (float)Engine.s_UnscaledTime; } }
		static float s_FixedDeltaTime = 0.02f;

		// FixedUpdate runs once a frame here; the value is kept for the code that reads it back.
		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static int frameCount { get { return Engine.s_FrameCount; } }
		public static int renderedFrameCount { get { return Engine.s_FrameCount; } }
		public static int captureFramerate { get; set; }

		public static float timeScale
		{
			get { return Engine.s_TimeScale; }
			set
			{
				if (value < 0f) throw new ArgumentException("Time.timeScale is out of range. Needs to be between 0 and 100.");
				Engine.s_TimeScale = value;
			}
		}
	}
}
