// Stand-in for the Unity engine: Debug (log to standard output), UnityException, Time (the frame loop's clock).
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	public static class Debug
	{
		static readonly object s_Lock = new object();

		static void Write(LogType type, object message, string stack)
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
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }

		public static void LogException(Exception exception)
		{
			if (exception == null) { Write(LogType.Exception, null, null); return; }
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace, exception.StackTrace);
		}

		// Nothing is drawn.
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Time
	{
		static float s_FixedDeltaTime = 0.02f;

		public static float time { get { return (float)Engine.s_Time; } }
		public static float unscaledTime { get { return (float)Engine.s_UnscaledTime; } }
		/// <summary>
		/// Unscaled game time, moved on by FrameSeconds at the end of each Engine.Step rather than
		/// read from the wall clock as in Unity, so it stands still within a frame.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)Engine.s_UnscaledTime; } }
		/// <summary>
		/// Fixed per frame, where Unity measures the last frame.
		/// </summary>
		public static float deltaTime { get { return Engine.FrameSeconds * Engine.s_TimeScale; } }
		public static float unscaledDeltaTime { get { return Engine.FrameSeconds; } }
		public static int frameCount { get { return Engine.s_FrameCount; } }

		// FixedUpdate runs once a frame here; the value is kept for the code that reads it back.
		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }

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
