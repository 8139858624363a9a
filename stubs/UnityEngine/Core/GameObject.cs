// Stand-in for the Unity engine: GameObject (active flags, tag, layer, components, hierarchy search,
// messages).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal int m_SceneHandle;
		internal bool m_IsAsset;       // a loaded prefab: never active, in no scene; its copies are
		internal bool m_Placeholder;   // a prefab that is not here (and its copies): see Engine.PlaceholderComponent
		internal int m_PlaceholderDepth;
		internal bool m_ByScripts;     // made by the game's scripts at run time: what they add keeps its initializers
		internal string m_Tag = "Untagged";

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public GameObject() : this("New Game Object") { m_ByScripts = Engine.IsScripts(Assembly.GetCallingAssembly()); }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public GameObject(string name)
		{
			m_ByScripts = Engine.IsScripts(Assembly.GetCallingAssembly());
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			m_SceneHandle = SceneManager.ActiveHandle;
			Engine.Register(this);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public GameObject(string name, params Type[] components) : this(name)
		{
			m_ByScripts = Engine.IsScripts(Assembly.GetCallingAssembly());
			if (components == null) return;
			foreach (Type t in components) AddComponent(t);
		}

		// A GameObject made by the engine for a clone: the transform is set by the caller.
		internal GameObject(string name, bool bare)
		{
			this.name = name;
			m_SceneHandle = SceneManager.ActiveHandle;
			Engine.Register(this);
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		public int layer { get; set; }

		public bool isStatic { get; set; }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf) return false;
				Transform p = ReferenceEquals(m_Transform, null) ? null : m_Transform.m_Parent;
				if (ReferenceEquals(p, null)) return !m_IsAsset;
				return p.m_GameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			// Setting the flag on a destroyed object does nothing and raises no error in this
			// stub, while Unity throws a MissingReferenceException when a destroyed GameObject is
			// used.
			if (m_ActiveSelf == value || m_Destroyed) return;
			List<KeyValuePair<GameObject, bool>> before = Engine.SnapshotActive(this);
			m_ActiveSelf = value;
			Engine.ApplyActiveChanges(before);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in AllTransforms()) t.m_GameObject.SetActive(state);
		}

		internal void MarkDontDestroy()
		{
			foreach (Transform t in AllTransforms()) t.m_GameObject.m_SceneHandle = SceneManager.DontDestroyHandle;
		}

		// this object and every descendant, depth first
		internal IEnumerable<Transform> AllTransforms()
		{
			Stack<Transform> st = new Stack<Transform>();
			st.Push(m_Transform);
			while (st.Count > 0)
			{
				Transform t = st.Pop();
				yield return t;
				for (int i = t.m_Children.Count - 1; i >= 0; i--) st.Push(t.m_Children[i]);
			}
		}

		// ---- components ----
		public Component AddComponent(Type componentType)
		{
			return Engine.AddComponent(this, componentType, 0);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		static bool Match(Component c, Type type)
		{
			return !c.m_Destroyed && type.IsInstanceOfType(c);
		}

		public Component GetComponent(Type type)
		{
			for (int i = 0; i < m_Components.Count; i++)
				if (Match(m_Components[i], type)) return m_Components[i];
			return Engine.PlaceholderComponent(this, type);
		}

		public T GetComponent<T>()
		{
			object c = GetComponent(typeof(T));
			return c == null ? default(T) : (T)c;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			return m_Components.Where(c => Match(c, typeof(T))).Cast<T>().ToArray();
		}

		internal List<Component> CollectInChildren(Type type, bool includeInactive, bool firstOnly)
		{
			List<Component> list = new List<Component>();
			foreach (Transform t in AllTransforms())
			{
				GameObject go = t.m_GameObject;
				if (!includeInactive && !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					if (!Match(c, type)) continue;
					list.Add(c);
					if (firstOnly) return list;
				}
			}
			return list;
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<Component> l = CollectInChildren(typeof(T), includeInactive, true);
			if (l.Count > 0) return (T)(object)l[0];
			object c = Engine.PlaceholderComponent(this, typeof(T));
			return c == null ? default(T) : (T)c;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return CollectInChildren(typeof(T), includeInactive, false).Cast<T>().ToArray();
		}

		internal List<Component> CollectInParent(Type type, bool includeInactive, bool firstOnly)
		{
			List<Component> list = new List<Component>();
			for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
			{
				GameObject go = t.m_GameObject;
				if (!includeInactive && !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					if (!Match(c, type)) continue;
					list.Add(c);
					if (firstOnly) return list;
				}
			}
			return list;
		}

		public T GetComponentInParent<T>()
		{
			List<Component> l = CollectInParent(typeof(T), false, true);
			return l.Count > 0 ? (T)(object)l[0] : default(T);
		}

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool got = Deliver(methodName, value);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			bool got = false;
			foreach (Transform t in AllTransforms().ToList())
				if (t.m_GameObject.activeInHierarchy) got |= t.m_GameObject.Deliver(methodName, null);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		internal bool Deliver(string methodName, object value)
		{
			bool got = false;
			foreach (Component c in m_Components.ToArray())
			{
				if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
				MethodInfo m = Engine.FindMessageMethod(c.GetType(), methodName, value);
				if (m == null) continue;
				got = true;
				object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
				Engine.Invoke(c, m, args);
			}
			return got;
		}

		// ---- find ----
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') >= 0)
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject root in Engine.Roots())
				{
					if (root.name != rootName || !root.activeInHierarchy) continue;
					if (slash < 0) return root;
					Transform found = root.transform.Find(path.Substring(slash + 1));
					if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.AllGameObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		// Destroying a GameObject destroys its children and its components.
		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			List<Transform> all = AllTransforms().ToList();
			// disable first (OnDisable on active behaviours), then OnDestroy
			foreach (Transform t in all)
			{
				GameObject go = t.m_GameObject;
				if (go.m_Destroyed) continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !c.m_Destroyed) Engine.ShutDownBehaviour(mb);
				}
			}
			foreach (Transform t in all)
			{
				GameObject go = t.m_GameObject;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
				go.m_Destroyed = true;
				Engine.Unregister(go);
			}
			if (!ReferenceEquals(m_Transform.m_Parent, null)) m_Transform.m_Parent.m_Children.RemoveAll(c => ReferenceEquals(c, m_Transform));	// by reference: a destroyed object equals nothing
		}
	}
}
