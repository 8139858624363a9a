// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object (name, instance id,
// "== null" once destroyed, Destroy / Instantiate / DontDestroyOnLoad / FindObjectOfType).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Only these four of Unity's HideFlags values exist here; None, HideInInspector,
	/// DontSaveInEditor, DontSaveInBuild and DontUnloadUnusedAsset are not defined.
	/// </summary>
	public enum HideFlags { HideInHierarchy = 1, NotEditable = 8, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int s_NextId = 1;
		int m_InstanceID;
		string m_Name = "";
		internal bool m_Destroyed;
		internal bool m_DestroyQueued;

		public Object()
		{
			m_InstanceID = s_NextId++;
		}

		public string name
		{
			get
			{
				Component c = this as Component;
				if (c != null && !ReferenceEquals(c.m_GameObject, null)) return c.m_GameObject.name;
				return m_Name;
			}
			set
			{
				Component c = this as Component;
				if (c != null && !ReferenceEquals(c.m_GameObject, null)) { c.m_GameObject.name = value; return; }
				m_Name = value ?? "";
			}
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return m_InstanceID; }

		internal void NewInstanceId() { m_InstanceID = s_NextId++; }

		public override int GetHashCode() { return m_InstanceID; }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null) return false;
			return this == o;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		// ---- destruction ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			obj.DestroyNow();
		}

		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

		internal virtual void DestroyNow()
		{
			m_Destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target)) return;
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go == null) return;
			go.transform.root.gameObject.MarkDontDestroy();
		}

		// ---- instantiate ----
		internal virtual Object CloneObject()
		{
			Object c = (Object)MemberwiseClone();
			c.NewInstanceId();
			c.m_DestroyQueued = false;
			return c;
		}

		public static Object Instantiate(Object original)
		{
			return Copy(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Copy(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Copy(original, false, Vector3.zero, Quaternion.identity); }

		static Object Copy(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcGo == null)
			{
				Object c = original.CloneObject();
				c.name = original.name + "(Clone)";
				return c;
			}
			Dictionary<Object, Object> map;
			GameObject copy = Cloner.CloneHierarchy(srcGo, out map);
			if (placed)
			{
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			}
			Cloner.Awaken(copy);
			if (original is GameObject) return copy;
			Object mapped;
			return map.TryGetValue(original, out mapped) ? mapped : copy;
		}

		// ---- find ----
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.LiveObjectsOfType(type, false)) return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		// The array's element type is the asked type, so callers may cast it to that type's array.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Engine.LiveObjectsOfType(type, false).ToList();
			Object[] result = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			found.CopyTo(result);
			return result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.LiveObjectsOfType(typeof(T), false).Cast<T>().ToArray();
		}
	}
}
