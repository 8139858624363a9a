// Stand-in for the Unity engine: UnityEngine.SceneManagement (Scene, SceneManager, LoadSceneMode). Scene
// files do not exist here: loading a scene runs the builder that the start registered in Engine.SceneBuilders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		readonly int m_Handle;

		internal Scene(int handle) { m_Handle = handle; }

		public int handle { get { return m_Handle; } }

		SceneManager.SceneData Data
		{
			get
			{
				SceneManager.SceneData d;
				SceneManager.s_Scenes.TryGetValue(m_Handle, out d);
				return d;
			}
		}

		public string name { get { SceneManager.SceneData d = Data; return d == null ? null : d.Name; } }
		public string path { get { SceneManager.SceneData d = Data; return d == null ? null : "Assets/Scenes/" + d.Name + ".unity"; } }
		public int buildIndex { get { SceneManager.SceneData d = Data; return d == null ? -1 : d.BuildIndex; } }
		public bool isLoaded { get { SceneManager.SceneData d = Data; return d != null && d.Loaded; } }
		public bool IsValid() { return Data != null; }
		public int rootCount { get { return GetRootGameObjects().Length; } }

		public GameObject[] GetRootGameObjects()
		{
			int h = m_Handle;
			return Engine.Roots().Where(g => g.m_SceneHandle == h).ToArray();
		}

		public void GetRootGameObjects(List<GameObject> rootGameObjects)
		{
			rootGameObjects.Clear();
			rootGameObjects.AddRange(GetRootGameObjects());
		}

		public override int GetHashCode() { return m_Handle; }
		public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Handle == m_Handle; }
		public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
	}

	public static class SceneManager
	{
		internal sealed class SceneData
		{
			internal string Name;
			internal int BuildIndex;
			internal bool Loaded;
		}

		internal static readonly Dictionary<int, SceneData> s_Scenes = new Dictionary<int, SceneData>();
		internal const int DontDestroyHandle = -1;
		static int s_Active;
		static int s_NextHandle = 1;
		static int s_Creating;   // while a builder runs for an additive load, new objects go to that scene

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		static SceneManager() { ResetScenes(); }

		internal static int ActiveHandle { get { return s_Creating != 0 ? s_Creating : s_Active; } }

		internal static void ResetScenes()
		{
			s_Scenes.Clear();
			s_Scenes[DontDestroyHandle] = new SceneData { Name = "DontDestroyOnLoad", BuildIndex = -1, Loaded = true };
			s_Active = s_NextHandle++;
			s_Scenes[s_Active] = new SceneData { Name = "", BuildIndex = 0, Loaded = true };
			s_Creating = 0;
		}

		public static int sceneCount { get { return s_Scenes.Count(kv => kv.Key != DontDestroyHandle && kv.Value.Loaded); } }

		public static int sceneCountInBuildSettings { get { return SceneNames().Count; } }

		public static Scene GetActiveScene() { return new Scene(s_Active); }

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			Scene old = GetActiveScene();
			s_Active = scene.handle;
			UnityAction<Scene, Scene> a = activeSceneChanged;
			if (a != null) a(old, scene);
			return true;
		}

		public static Scene GetSceneAt(int index)
		{
			return new Scene(s_Scenes.Where(kv => kv.Key != DontDestroyHandle && kv.Value.Loaded).Select(kv => kv.Key).ElementAt(index));
		}

		public static Scene GetSceneByName(string name)
		{
			foreach (KeyValuePair<int, SceneData> kv in s_Scenes)
				if (kv.Key != DontDestroyHandle && kv.Value.Loaded && kv.Value.Name == name) return new Scene(kv.Key);
			return new Scene(0);
		}

		static List<string> SceneNames()
		{
			return Engine.BuildScenes.Count > 0 ? Engine.BuildScenes : Engine.SceneBuilders.Keys.ToList();
		}

		static string NameOf(int buildIndex)
		{
			List<string> names = SceneNames();
			if (buildIndex < 0 || buildIndex >= names.Count)
			{
				Debug.LogError("Cannot load scene: Invalid scene index " + buildIndex);
				return null;
			}
			return names[buildIndex];
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			string n = NameOf(sceneBuildIndex);
			if (n != null) LoadScene(n, mode);
		}

		// Like Unity, the load happens at the start of the next frame.
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Engine.s_FrameStartActions.Add(() => DoLoad(sceneName, mode));
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
		{
			string n = NameOf(sceneBuildIndex);
			return n == null ? null : LoadSceneAsync(n, mode);
		}

		// Progress reaches 0.9 after a frame; the load happens once allowSceneActivation is true.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation();
			int startFrame = Engine.s_FrameCount;
			op.m_Poll = () =>
			{
				if (Engine.s_FrameCount <= startFrame) return false;
				op.m_Progress = 0.9f;
				if (!op.allowSceneActivation) return false;
				DoLoad(sceneName, mode);
				return true;
			};
			Engine.s_PendingOps.Add(op);
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			Scene s = GetSceneByName(sceneName);
			if (s.IsValid()) Unload(s.handle);
			return new AsyncOperation(true);
		}

		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
		{
			return UnloadSceneAsync(NameOf(sceneBuildIndex));
		}

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			if (scene.IsValid()) Unload(scene.handle);
			return new AsyncOperation(true);
		}

		public static bool UnloadScene(string sceneName) { UnloadSceneAsync(sceneName); return true; }
		public static bool UnloadScene(Scene scene) { UnloadSceneAsync(scene); return true; }

		static void Unload(int handle)
		{
			if (handle == DontDestroyHandle) return;
			SceneData d;
			if (!s_Scenes.TryGetValue(handle, out d) || !d.Loaded) return;
			foreach (GameObject go in Engine.Roots())
				if (go.m_SceneHandle == handle && !go.m_Destroyed) go.DestroyNow();
			d.Loaded = false;
			s_Scenes.Remove(handle);
			UnityAction<Scene> a = sceneUnloaded;
			if (a != null) a(new Scene(handle));
			if (s_Active == handle)
			{
				int next = s_Scenes.Keys.FirstOrDefault(k => k != DontDestroyHandle);
				if (next != 0) s_Active = next;
			}
		}

		internal static void DoLoad(string sceneName, LoadSceneMode mode)
		{
			Debug.Log("Loading scene " + sceneName + " (" + mode + ")");
			if (mode == LoadSceneMode.Single)
			{
				foreach (int h in s_Scenes.Keys.Where(k => k != DontDestroyHandle).ToList())
				{
					foreach (GameObject go in Engine.Roots())
						if (go.m_SceneHandle == h && !go.m_Destroyed) go.DestroyNow();
					s_Scenes.Remove(h);
					UnityAction<Scene> a = sceneUnloaded;
					if (a != null) a(new Scene(h));
				}
				Engine.s_LevelLoadTime = Engine.s_Time;
			}
			int handle = s_NextHandle++;
			List<string> names = SceneNames();
			s_Scenes[handle] = new SceneData { Name = sceneName, BuildIndex = names.IndexOf(sceneName), Loaded = true };
			Scene old = GetActiveScene();
			if (mode == LoadSceneMode.Single) s_Active = handle;
			int saved = s_Creating;
			s_Creating = handle;
			try
			{
				Action build;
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
			if (mode == LoadSceneMode.Single)
			{
				UnityAction<Scene, Scene> ac = activeSceneChanged;
				if (ac != null) ac(old, new Scene(handle));
			}
			UnityAction<Scene, LoadSceneMode> l = sceneLoaded;
			if (l != null) l(new Scene(handle), mode);
		}
	}
}
