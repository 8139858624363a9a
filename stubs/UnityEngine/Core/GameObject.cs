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
		internal bool m_IsAsset;   // a loaded prefab: never active, in no scene; its copies are
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			m_SceneHandle = SceneManager.ActiveHandle;
			Engine.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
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

		public string tag
		{
			get { return m_Tag; }
			set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public bool CompareTag(string tag) { return m_Tag == tag; }

		public bool isStatic { get; set; }

		public Scene scene { get { return new Scene(m_SceneHandle); } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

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

		public Component AddComponent(string className)
		{
			Type t = Engine.FindType(className);
			if (t == null) { Debug.LogError("AddComponent: no class named " + className); return null; }
			return AddComponent(t);
		}

		static bool Match(Component c, Type type)
		{
			return !c.m_Destroyed && type.IsInstanceOfType(c);
		}

		public Component GetComponent(Type type)
		{
			for (int i = 0; i < m_Components.Count; i++)
				if (Match(m_Components[i], type)) return m_Components[i];
			return null;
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

		public Component[] GetComponents(Type type)
		{
			return m_Components.Where(c => Match(c, type)).ToArray();
		}

		public T[] GetComponents<T>()
		{
			return m_Components.Where(c => Match(c, typeof(T))).Cast<T>().ToArray();
		}

		public void GetComponents(Type type, List<Component> results)
		{
			results.Clear();
			results.AddRange(GetComponents(type));
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponents<T>());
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

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> l = CollectInChildren(type, includeInactive, true);
			return l.Count > 0 ? l[0] : null;
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			object c = GetComponentInChildren(typeof(T), includeInactive);
			return c == null ? default(T) : (T)c;
		}

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return CollectInChildren(type, includeInactive, false).ToArray();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return CollectInChildren(typeof(T), includeInactive, false).Cast<T>().ToArray();
		}

		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren<T>(false, results); }

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponentsInChildren<T>(includeInactive));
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

		public Component GetComponentInParent(Type type)
		{
			List<Component> l = CollectInParent(type, false, true);
			return l.Count > 0 ? l[0] : null;
		}

		public T GetComponentInParent<T>()
		{
			object c = GetComponentInParent(typeof(T));
			return c == null ? default(T) : (T)c;
		}

		public Component[] GetComponentsInParent(Type type) { return GetComponentsInParent(type, false); }

		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			return CollectInParent(type, includeInactive, false).ToArray();
		}

		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			return CollectInParent(typeof(T), includeInactive, false).Cast<T>().ToArray();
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

		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool got = false;
			for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
				if (t.m_GameObject.activeInHierarchy) got |= t.m_GameObject.Deliver(methodName, value);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool got = false;
			foreach (Transform t in AllTransforms().ToList())
				if (t.m_GameObject.activeInHierarchy) got |= t.m_GameObject.Deliver(methodName, parameter);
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

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.AllGameObjects())
				if (go.m_Tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.AllGameObjects().Where(go => go.m_Tag == tag && go.activeInHierarchy).ToArray();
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
			if (!ReferenceEquals(m_Transform.m_Parent, null)) m_Transform.m_Parent.m_Children.Remove(m_Transform);
		}
	}
}
