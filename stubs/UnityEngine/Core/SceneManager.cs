// Stand-in for the Unity engine: UnityEngine.SceneManagement (Scene, SceneManager, LoadSceneMode). Scene
// files do not exist here: loading a scene runs the builder that the start registered in Engine.SceneBuilders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		readonly int m_Handle;

		internal Scene(int handle) { m_Handle = handle; }

		public string name
		{
			get
			{
				string n;
				return SceneManager.s_Scenes.TryGetValue(m_Handle, out n) ? n : null;
			}
		}

		public GameObject[] GetRootGameObjects()
		{
			int h = m_Handle;
			return Engine.Roots().Where(g => g.m_SceneHandle == h && !g.m_Destroyed).ToArray();
		}
	}

	public static class SceneManager
	{
		internal static readonly Dictionary<int, string> s_Scenes = new Dictionary<int, string>();   // loaded scenes: handle -> name
		internal const int DontDestroyHandle = -1;
		static int s_Active;
		static int s_NextHandle = 1;
		static int s_Creating;   // while a builder runs, new objects go to that scene

		static SceneManager() { ResetScenes(); }

		internal static int ActiveHandle { get { return s_Creating != 0 ? s_Creating : s_Active; } }

		internal static void ResetScenes()
		{
			s_Scenes.Clear();
			s_Scenes[DontDestroyHandle] = "DontDestroyOnLoad";
			s_Active = s_NextHandle++;
			s_Scenes[s_Active] = "";
			s_Creating = 0;
		}

		public static Scene GetActiveScene() { return new Scene(s_Active); }

		public static Scene GetSceneByName(string name)
		{
			return new Scene(HandleOf(name));
		}

		// Like Unity, the load happens at the start of the next frame.
		public static void LoadScene(string sceneName)
		{
			Engine.s_FrameStartActions.Add(() => DoLoad(sceneName, LoadSceneMode.Single));
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		// The load happens on the next frame; the operation is done from then on.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation();
			int startFrame = Engine.s_FrameCount;
			op.m_Poll = () =>
			{
				if (Engine.s_FrameCount <= startFrame) return false;
				DoLoad(sceneName, mode);
				return true;
			};
			Engine.s_PendingOps.Add(op);
			return op;
		}

		public static bool UnloadScene(string sceneName)
		{
			int h = HandleOf(sceneName);
			if (h == 0) return false;
			Unload(h);
			return true;
		}

		static int HandleOf(string sceneName)
		{
			foreach (KeyValuePair<int, string> kv in s_Scenes)
				if (kv.Key != DontDestroyHandle && kv.Value == sceneName) return kv.Key;
			return 0;
		}

		static void Unload(int handle)
		{
			if (handle == DontDestroyHandle || !s_Scenes.ContainsKey(handle)) return;
			foreach (GameObject go in Engine.Roots())
				if (go.m_SceneHandle == handle && !go.m_Destroyed) go.DestroyNow();
			s_Scenes.Remove(handle);
			if (s_Active == handle)
			{
				int next = s_Scenes.Keys.FirstOrDefault(k => k != DontDestroyHandle);
				if (next != 0) s_Active = next;
			}
		}

		internal static void DoLoad(string sceneName, LoadSceneMode mode)
		{
			Debug.Log("Loading scene " + sceneName + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
			if (mode == LoadSceneMode.Single)
				foreach (int h in s_Scenes.Keys.Where(k => k != DontDestroyHandle).ToList()) Unload(h);
			int handle = s_NextHandle++;
			s_Scenes[handle] = sceneName;
			if (mode == LoadSceneMode.Single) s_Active = handle;
			int saved = s_Creating;
			s_Creating = handle;
			try
			{
				Action build;
				// A name with no builder still unloads the old scenes in Single mode and leaves a
				// new, empty scene, whereas Unity logs an error and loads nothing for a scene that
				// is not in the build settings.
				if (Engine.SceneBuilders.TryGetValue(sceneName, out build)) build();
				else Debug.LogWarning("No builder for scene " + sceneName + ": it loads empty");
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				s_Creating = saved;
			}
		}
	}
}
