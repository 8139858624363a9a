// Stand-in for the Unity engine: the player loop. Unity's native runtime keeps the live objects, calls the
// script messages (Awake, OnEnable, Start, Update, ...) and resumes coroutines; here the start program or a
// test calls Engine.Step() once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>The data/ folder: TextAsset bytes (Resources/...), asset bundles, StreamingAssets.</summary>
		public static string DataPath = System.IO.Path.Combine(Environment.CurrentDirectory, "data");

		/// <summary>Folder under which persistentDataPath, temporaryCachePath and the PlayerPrefs file live.</summary>
		public static string PersistentRoot = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin");

		/// <summary>Host name -> address that WWW / UnityWebRequest connect to instead.</summary>
		public static Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Scene name -> creates that scene's root objects.</summary>
		public static Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

		/// <summary>Scene names in build-settings order. The game loads scenes by name only, so nothing reads this list.</summary>
		public static List<string> BuildScenes = new List<string>();

		/// <summary>Seconds of game time one frame lasts (before timeScale).</summary>
		public static float FrameSeconds = 1f / 30f;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		// ---- live objects ----
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
		internal static readonly List<AsyncOperation> s_PendingOps = new List<AsyncOperation>();
		internal static readonly List<Action> s_FrameStartActions = new List<Action>();
		static bool s_QuitSent;

		// ---- time ----
		internal static double s_Time, s_UnscaledTime;
		internal static int s_FrameCount;
		internal static float s_TimeScale = 1f;

		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static void Unregister(GameObject go)
		{
			s_Objects.Remove(go);
			foreach (Component c in go.m_Components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) s_Behaviours.Remove(mb);
			}
		}

		internal static void RegisterBehaviour(MonoBehaviour mb)
		{
			s_Behaviours.Add(mb);
		}

		internal static IEnumerable<GameObject> AllGameObjects() { return s_Objects.ToArray(); }

		internal static IEnumerable<GameObject> Roots()
		{
			return s_Objects.Where(g => ReferenceEquals(g.m_Transform.m_Parent, null)).ToArray();
		}


		internal static IEnumerable<Object> LiveObjectsOfType(Type type, bool includeInactive)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) { yield return go; continue; }
				foreach (Component c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null) return t;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				foreach (Type t in types) if (t.Name == name) return t;
			}
			return null;
		}

		// ---- components ----
		const int PlaceholderDepth = 3;
		// The placeholder depth of the component whose Awake runs: what it adds counts as that deep, so a
		// placeholder's Awake that adds a component whose placeholders wake the same way comes to an end.
		static int s_AwakeDepth;

		internal static Component AddComponent(GameObject go, Type type, int depth)
		{
			depth = Math.Max(depth, s_AwakeDepth);
			if (go == null) throw new NullReferenceException("AddComponent on a destroyed GameObject");
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
			{
				Debug.LogError("AddComponent: " + type + " is not a component class that can be added");
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type.IsInstanceOfType(go.m_Transform)) return go.m_Transform;
				return ReplaceTransform(go, type);
			}
			foreach (Type req in RequiredComponents(type))
				if (go.GetComponent(req) == null && !req.IsAbstract) AddComponent(go, req, depth);

			Component c = Construct(type, go);
			go.m_Components.Add(c);
			if (!go.m_ByScripts) FillSerializedFields(c, c, depth, 0);	// Unity fills only a scene's or prefab's components
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				s_Behaviours.Add(mb);
				if (go.activeInHierarchy) Wake(mb);
			}
			return c;
		}

		static Component Construct(Type type, GameObject go)
		{
			Component c = (Component)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
			c.m_GameObject = go;
			ConstructorInfo ci = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try
			{
				if (ci != null) ci.Invoke(c, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			c.m_GameObject = go;
			return c;
		}

		static Component ReplaceTransform(GameObject go, Type type)
		{
			Transform old = go.m_Transform;
			Transform t = (Transform)Construct(type, go);
			t.CopyLocalFrom(old);
			t.m_Parent = old.m_Parent;
			t.m_Children = old.m_Children;
			foreach (Transform ch in t.m_Children) ch.m_Parent = t;
			if (!ReferenceEquals(old.m_Parent, null))
			{
				int i = old.m_Parent.m_Children.IndexOf(old);
				old.m_Parent.m_Children[i] = t;
			}
			int ci = go.m_Components.IndexOf(old);
			go.m_Components[ci] = t;
			go.m_Transform = t;
			old.m_Destroyed = true;
			FillSerializedFields(t, t, 0, 0);
			return t;
		}

		static IEnumerable<Type> RequiredComponents(Type type)
		{
			foreach (object a in type.GetCustomAttributes(true))
			{
				Type at = a.GetType();
				if (at.Name != "RequireComponent" && at.Name != "RequireComponentAttribute") continue;
				foreach (FieldInfo f in at.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (f.FieldType == typeof(Type) && f.GetValue(a) is Type) yield return (Type)f.GetValue(a);
				foreach (PropertyInfo p in at.GetProperties(BindingFlags.Instance | BindingFlags.Public))
					if (p.PropertyType == typeof(Type) && p.GetIndexParameters().Length == 0 && p.CanRead && p.GetValue(a, null) is Type) yield return (Type)p.GetValue(a, null);
			}
		}

		// The game's scripts (Unity's Assembly-CSharp; here src/Game.csproj's Game, with the plug-ins), not the
		// start, the tests or the engine, which build the scenes and prefabs.
		static readonly Dictionary<Assembly, bool> s_Scripts = new Dictionary<Assembly, bool>();
		internal static bool IsScripts(Assembly a)
		{
			bool r;
			if (!s_Scripts.TryGetValue(a, out r)) s_Scripts[a] = r = a.GetName().Name == "Game" || a.GetName().Name == "Assembly-CSharp";
			return r;
		}

		// A placeholder prefab (a loaded asset that is not here) and its copies stand for whatever the
		// caller looks for on them: the asked component is added on first request.
		internal static Component PlaceholderComponent(GameObject go, Type type)
		{
			// Where Unity's GetComponent gives null for a missing component, a placeholder
			// GameObject gets the component added here, and it wakes at once when the object is
			// active.
			if (!go.m_Placeholder || go.m_Destroyed || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type) || typeof(Transform).IsAssignableFrom(type))
				return null;
			return AddComponent(go, type, go.m_PlaceholderDepth);
		}

		// Awake, then OnEnable when enabled, then Start before the first Update.
		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				int outer = s_AwakeDepth;
				s_AwakeDepth = Math.Max(outer, mb.gameObject.m_PlaceholderDepth);
				try { CallMessage(mb, "Awake"); }
				finally { s_AwakeDepth = outer; }
			}
			if (mb.m_Destroyed || !mb.m_Enabled || !mb.gameObject.activeInHierarchy) return;
			CallMessage(mb, "OnEnable");
			QueueStart(mb);
		}

		internal static void QueueStart(MonoBehaviour mb)
		{
			if (mb.m_Started || mb.m_StartQueued) return;
			mb.m_StartQueued = true;
			s_StartQueue.Add(mb);
		}

		// OnDisable (when it was enabled and active), OnDestroy (when it had woken), coroutines and invokes end.
		internal static void ShutDownBehaviour(MonoBehaviour mb)
		{
			if (mb.m_Destroyed) return;
			bool active = !ReferenceEquals(mb.m_GameObject, null) && mb.m_GameObject.activeInHierarchy;
			if (mb.m_Awoken && mb.m_Enabled && active) CallMessage(mb, "OnDisable");
			if (mb.m_Awoken) CallMessage(mb, "OnDestroy");
			mb.StopAllCoroutines();
			mb.CancelInvoke();
			s_Behaviours.Remove(mb);
		}

		// ---- activation ----
		internal static List<KeyValuePair<GameObject, bool>> SnapshotActive(GameObject go)
		{
			List<KeyValuePair<GameObject, bool>> l = new List<KeyValuePair<GameObject, bool>>();
			foreach (Transform t in go.AllTransforms()) l.Add(new KeyValuePair<GameObject, bool>(t.m_GameObject, t.m_GameObject.activeInHierarchy));
			return l;
		}

		internal static void ApplyActiveChanges(List<KeyValuePair<GameObject, bool>> before)
		{
			foreach (KeyValuePair<GameObject, bool> kv in before)
			{
				GameObject go = kv.Key;
				if (go.m_Destroyed) continue;
				bool now = go.activeInHierarchy;
				if (now == kv.Value) continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed) continue;
					if (now)
					{
						if (go.activeInHierarchy) Wake(mb);
					}
					else
					{
						if (mb.m_Awoken && mb.m_Enabled) CallMessage(mb, "OnDisable");
						mb.StopAllCoroutines();
					}
				}
			}
		}

		// ---- reflection messages ----
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> d;
			if (!s_Messages.TryGetValue(type, out d)) s_Messages[type] = d = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (d.TryGetValue(name, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0 && !x.IsGenericMethodDefinition);
				if (m != null) break;
			}
			d[name] = m;
			return m;
		}

		// A method by name taking no argument or one argument that accepts value.
		internal static MethodInfo FindMessageMethod(Type type, string name, object value)
		{
			MethodInfo zero = null;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1)
					{
						Type pt = ps[0].ParameterType;
						if (value == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(value))
							if (value != null || zero == null) return m;
					}
					else if (ps.Length == 0 && zero == null) zero = m;
				}
				if (zero != null && value == null) return zero;
			}
			return zero;
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static object CallMessage(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return null;
			object r = Invoke(mb, m, null);
			IEnumerator routine = r as IEnumerator;
			if (routine != null && !mb.m_Destroyed) StartCoroutine(mb, routine, name);
			return r;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { Owner = owner, Root = routine, MethodName = methodName };
			co.Stack.Push(routine);
			owner.m_Coroutines.Add(co);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			while (!co.Done)
			{
				if (co.Stack.Count == 0)
				{
					co.Stop();
					// a coroutine that waits on this one goes on in the same frame
					foreach (Coroutine w in s_Coroutines.ToArray())
						if (!w.Done && ReferenceEquals(w.Waiting, co)) { w.Waiting = null; Advance(w); }
					return;
				}
				IEnumerator top = co.Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.Stop();
					return;
				}
				if (co.Done) return;
				if (!more) { co.Stack.Pop(); continue; }
				object y = top.Current;
				co.Waiting = y;
				co.WaitFrame = s_FrameCount;
				if (y is IEnumerator) { co.Stack.Push((IEnumerator)y); co.Waiting = null; continue; }
				if (y is WaitForSeconds) co.WaitUntilTime = s_Time + ((WaitForSeconds)y).m_Seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.Waiting;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is Coroutine) return ((Coroutine)w).Done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (s_FrameCount <= co.WaitFrame) return false;
			if (w is WaitForSeconds) return s_Time + 1e-6 >= co.WaitUntilTime;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.Done) continue;
				MonoBehaviour o = co.Owner;
				if (o.m_Destroyed || !o.gameObject.activeInHierarchy) { co.Stop(); continue; }
				if (Ready(co, endOfFrame)) Advance(co);
			}
			s_Coroutines.RemoveAll(c => c.Done);
		}

		// ---- invoke ----
		internal sealed class InvokeEntry
		{
			internal MonoBehaviour Owner;
			internal string Method;
			internal double Time;
			internal float Rate;
			internal int Frame;
			internal bool Cancelled;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			InvokeEntry e = new InvokeEntry { Owner = owner, Method = method, Time = s_Time + time, Rate = rate, Frame = s_FrameCount };
			owner.m_Invokes.Add(e);
			s_Invokes.Add(e);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.Cancelled || e.Owner.m_Destroyed) { e.Cancelled = true; continue; }
				// as Unity's delayed calls: none runs in the pass of the frame it was added in (a time of 0 first
				// runs at the next frame's pass)
				if (e.Frame >= s_FrameCount) continue;
				if (s_Time + 1e-6 < e.Time) continue;
				if (!e.Owner.gameObject.activeInHierarchy) continue;
				if (e.Rate > 0f) e.Time += e.Rate;
				else { e.Cancelled = true; e.Owner.m_Invokes.Remove(e); }
				MethodInfo m = FindMethod(e.Owner.GetType(), e.Method);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called."); continue; }
				Invoke(e.Owner, m, null);
			}
			s_Invokes.RemoveAll(x => x.Cancelled);
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object obj, float t)
		{
			if (obj.m_DestroyQueued && t <= 0f)
			{
				for (int i = 0; i < s_DestroyQueue.Count; i++)
					if (ReferenceEquals(s_DestroyQueue[i].Key, obj)) s_DestroyQueue[i] = new KeyValuePair<Object, double>(obj, s_Time);
				return;
			}
			obj.m_DestroyQueued = true;
			s_DestroyQueue.Add(new KeyValuePair<Object, double>(obj, s_Time + Math.Max(0f, t)));
		}

		static void RunDestroyQueue()
		{
			List<KeyValuePair<Object, double>> due = s_DestroyQueue.Where(kv => kv.Value <= s_Time + 1e-6).ToList();
			s_DestroyQueue.RemoveAll(kv => kv.Value <= s_Time + 1e-6);
			foreach (KeyValuePair<Object, double> kv in due)
				if (!kv.Key.m_Destroyed) kv.Key.DestroyNow();
		}

		// ---- the frame ----
		static void RunStarts()
		{
			for (int guard = 0; guard < 100 && s_StartQueue.Count > 0; guard++)
			{
				MonoBehaviour[] batch = s_StartQueue.ToArray();
				s_StartQueue.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					mb.m_StartQueued = false;
					if (mb.m_Destroyed || mb.m_Started || !mb.isActiveAndEnabled) continue;
					mb.m_Started = true;
					CallMessage(mb, "Start");
				}
			}
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed || !mb.m_Started || !mb.isActiveAndEnabled) continue;
				MethodInfo m = FindMethod(mb.GetType(), message);
				if (m != null) Invoke(mb, m, null);
			}
		}

		// Rendering draws nothing here, but each enabled camera still hands its frame to OnRenderImage(source,
		// destination) of the behaviours on its object, as image effects get it, before the end of the frame.
		static void RenderCameras()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed || !mb.m_Started || !mb.isActiveAndEnabled) continue;
				Camera cam = mb.gameObject.m_Components.OfType<Camera>().FirstOrDefault();
				MethodInfo m = cam == null || !cam.enabled ? null : mb.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
				if (m == null) continue;
				RenderTexture source = RenderTexture.GetTemporary(Screen.width, Screen.height);
				Invoke(mb, m, new object[] { source, null });
				RenderTexture.ReleaseTemporary(source);
			}
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			Action[] starts = s_FrameStartActions.ToArray();
			s_FrameStartActions.Clear();
			foreach (Action a in starts)
			{
				try { a(); } catch (Exception e) { Debug.LogException(e); }
			}
			foreach (AsyncOperation op in s_PendingOps.ToArray()) op.Poll();
			s_PendingOps.RemoveAll(o => o.m_IsDone);

			RunStarts();
			// Once per Step, whatever fixedDeltaTime says; Unity runs FixedUpdate zero or more
			// times a frame to keep pace with its fixed timestep.
			CallAll("FixedUpdate");
			RunStarts();
			CallAll("Update");
			RunInvokes();
			RunCoroutines(false);
			RunStarts();
			CallAll("LateUpdate");
			RenderCameras();
			RunCoroutines(true);
			// Queued destroys run only here, after rendering and the end-of-frame coroutines;
			// Unity destroys before rendering, so here an object destroyed during Update still
			// gets OnRenderImage and its WaitForEndOfFrame resumes.
			RunDestroyQueue();

			// Unlike in Unity, quitting only raises a flag: OnApplicationQuit is sent once, and
			// frames go on for as long as the caller calls Step.
			if (QuitRequested && !s_QuitSent)
			{
				s_QuitSent = true;
				CallAll("OnApplicationQuit");
			}

			// Every frame lasts exactly FrameSeconds of unscaled time; Unity's frames last as long
			// as they really take.
			float dt = FrameSeconds * s_TimeScale;
			s_Time += dt;
			s_UnscaledTime += FrameSeconds;
			s_FrameCount++;
		}

		/// <summary>The prefab that a .prefab file describes (see Assets.Describe), as an asset: the start's scene values name such files.</summary>
		public static GameObject LoadPrefabFile(string file)
		{
			return (GameObject)Assets.Make(System.IO.Path.GetFileNameWithoutExtension(file), typeof(GameObject), ".prefab", () => System.IO.File.ReadAllBytes(file));
		}

		/// <summary>Runs frames.</summary>
		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Destroys every object, clears scenes and time.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Roots()) if (!go.m_Destroyed) go.DestroyNow();
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_StartQueue.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_DestroyQueue.Clear();
			s_PendingOps.Clear();
			s_FrameStartActions.Clear();
			s_Time = s_UnscaledTime = 0;
			s_FrameCount = 0;
			s_TimeScale = 1f;
			QuitRequested = false;
			s_QuitSent = false;
			SceneManager.ResetScenes();
			Resources.ClearCache();
			Input.ResetState();
		}

		// ---- serialized-field placeholders ----
		static readonly Dictionary<FieldInfo, bool> s_Serialized = new Dictionary<FieldInfo, bool>();
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		// public or [SerializeField]; not static, readonly, const, [NonSerialized] or a delegate
		internal static bool IsSerializedField(FieldInfo f)
		{
			bool r;
			if (s_Serialized.TryGetValue(f, out r)) return r;
			r = false;
			if (!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType))
			{
				if (f.IsPublic) r = true;
				else
					foreach (object a in f.GetCustomAttributes(true))
						if (a.GetType().Name == "SerializeField" || a.GetType().Name == "SerializeFieldAttribute") r = true;
			}
			s_Serialized[f] = r;
			return r;
		}

		// the instance fields of a type and its bases, without the engine's own bookkeeping fields
		internal static FieldInfo[] InstanceFields(Type type)
		{
			FieldInfo[] r;
			if (s_Fields.TryGetValue(type, out r)) return r;
			List<FieldInfo> l = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform))
					continue;
				l.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			}
			return s_Fields[type] = l.ToArray();
		}

		static bool IsPlainSerializable(Type t)
		{
			if (t.IsAbstract || t.IsInterface || t.IsValueType || t.IsArray || t.IsGenericTypeDefinition) return false;
			if (!t.IsSerializable || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		// depth: how many placeholder GameObjects lie above; nest: serializable objects within the component
		internal static void FillSerializedFields(object target, Component owner, int depth, int nest)
		{
			if (nest > 6) return;
			foreach (FieldInfo f in InstanceFields(target.GetType()))
			{
				if (!IsSerializedField(f)) continue;
				if (f.FieldType.IsValueType)
				{
					// a serializable struct of the game's (e.g. a HUD's group of widgets): its references get placeholders
					Type st = f.FieldType;
					if (st.IsPrimitive || st.IsEnum || !st.IsSerializable || st.Namespace != null && (st.Namespace.StartsWith("System") || st.Namespace.StartsWith("UnityEngine"))) continue;
					object boxed = f.GetValue(target);
					FillSerializedFields(boxed, owner, depth, nest + 1);
					f.SetValue(target, boxed);
					continue;
				}
				object v;
				try { v = f.GetValue(target); } catch { continue; }
				Array sized = v as Array;
				// an array that the field's initializer sized: its unset references and serializable objects get placeholders too
				if (sized != null && sized.Rank == 1 && (typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()) || IsPlainSerializable(f.FieldType.GetElementType())))
					for (int i = 0; i < sized.Length; i++)
						if (sized.GetValue(i) == null) sized.SetValue(Placeholder(f.FieldType.GetElementType(), owner, f.Name + i, depth, nest), i);
				if (v != null) continue;
				object p = Placeholder(f.FieldType, owner, f.Name, depth, nest);
				if (p != null) f.SetValue(target, p);
			}
		}

		static readonly HashSet<Type> s_PlaceholderFailed = new HashSet<Type>();

		/// <summary>
		/// Unity leaves a serialized reference that nothing was assigned to as null; here a
		/// GameObject or component field gets a new child GameObject of the owner marked as a
		/// placeholder, and another engine object type a new asset from Assets.Create.
		/// </summary>
		internal static object Placeholder(Type type, Component owner, string fieldName, int depth, int nest)
		{
			try
			{
				if (type == typeof(string)) return "";
				if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
				if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
				if (type == typeof(GameObject) || type == typeof(Object))
				{
					// Example: a scene component (depth 0) gets a placeholder at depth 1, whose
					// own component fields get depth 2, then 3; fields filled at depth 3 stay
					// null, as all of them would in Unity.
					if (depth >= PlaceholderDepth) return null;
					GameObject go = new GameObject(fieldName);
					go.m_Placeholder = true;
					go.m_PlaceholderDepth = depth + 1;
					go.transform.SetParent(owner.transform, false);
					return go;
				}
				if (typeof(Component).IsAssignableFrom(type))
				{
					if (depth >= PlaceholderDepth || type.IsAbstract) return null;
					GameObject go = new GameObject(fieldName);
					go.m_Placeholder = true;
					go.m_PlaceholderDepth = depth + 1;
					go.transform.SetParent(owner.transform, false);
					return AddComponent(go, type, depth + 1);
				}
				if (typeof(Object).IsAssignableFrom(type))
				{
					if (type.IsAbstract) return null;
					Object o = Assets.Create(type);
					o.name = fieldName;
					return o;
				}
				if (IsPlainSerializable(type))
				{
					object o = Activator.CreateInstance(type, true);
					FillSerializedFields(o, owner, depth, nest + 1);
					return o;
				}
			}
			catch (Exception e)
			{
				if (s_PlaceholderFailed.Add(type)) Debug.LogWarning("no placeholder for a field of type " + type + ": " + (e.InnerException ?? e).Message);
			}
			return null;
		}
	}
}
