// Stand-in for the Unity engine: Application (paths under the folders the start sets, platform, quit),
// RuntimePlatform, SystemInfo, Caching, StackTraceUtility.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, IPhonePlayer = 8, Android = 11
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		internal static void RaiseLog(string condition, string stack, LogType type)
		{
			LogCallback a = logMessageReceived;
			if (a == null) return;
			try
			{
				a(condition, stack, type);
			}
			catch (Exception e)
			{
				Console.Out.WriteLine("[Exception] in a log callback: " + e.Message);
			}
		}

		/// <summary>
		/// Always Android, whatever the host runs; Unity reports the platform the player really
		/// runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static bool isEditor { get { return false; } }

		public static bool isPlaying { get { return true; } }

		public static string version { get; set; } = "1.0.0";

		public static int targetFrameRate { get; set; } = -1;

		public static string dataPath { get { return Engine.DataPath; } }

		public static string persistentDataPath { get { return Folder("persistent"); } }

		static string Folder(string sub)
		{
			string p = Path.Combine(Engine.PersistentRoot, sub);
			Directory.CreateDirectory(p);
			return p;
		}

		public static void OpenURL(string url)
		{
			// Only logs; Unity hands the URL to the system to open.
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.QuitRequested = true;
		}
	}

	public static class SystemInfo
	{
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
		/// <summary>
		/// Ignores the format and answers true; Unity asks the graphics device.
		/// </summary>
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
		public static string deviceModel { get { return "Stand-in device"; } }
		public static string graphicsDeviceName { get { return "Stand-in graphics"; } }
	}

	public static class Caching
	{
		// Nothing is cached by the stand-in.
		public static bool CleanCache() { return true; }
	}

	public static class StackTraceUtility
	{
		public static string ExtractStackTrace() { return Environment.StackTrace; }
	}
}
