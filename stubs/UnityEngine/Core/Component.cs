// Stand-in for the Unity engine: Component and Behaviour (a part attached to a GameObject; lookups
// forward to the GameObject).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return ReferenceEquals(m_GameObject, null) ? null : m_GameObject.transform; } }

		public string tag
		{
			get { return m_GameObject.m_Tag; }
			// Any tag name is taken, and null or empty becomes Untagged; Unity refuses a tag that
			// is not defined in the project's tag list.
			set { m_GameObject.m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public bool CompareTag(string tag) { return m_GameObject.m_Tag == tag; }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }

		public Component[] GetComponentsInChildren(Type t) { return m_GameObject.CollectInChildren(t, false, false).ToArray(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }

		// Destroying a component: the life cycle runs, then it leaves its GameObject.
		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			if (this is Transform && !ReferenceEquals(m_GameObject, null) && !m_GameObject.m_Destroyed && m_GameObject.transform == this)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			MonoBehaviour mb = this as MonoBehaviour;
			if (mb != null) Engine.ShutDownBehaviour(mb);
			m_Destroyed = true;
			if (!ReferenceEquals(m_GameObject, null)) m_GameObject.m_Components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb == null || m_Destroyed || ReferenceEquals(m_GameObject, null) || !mb.m_Awoken) return;
				if (!m_GameObject.activeInHierarchy) return;
				if (value) { Engine.CallMessage(mb, "OnEnable"); Engine.QueueStart(mb); }
				else Engine.CallMessage(mb, "OnDisable");
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && !m_Destroyed && !ReferenceEquals(m_GameObject, null) && m_GameObject.activeInHierarchy; }
		}
	}
}
