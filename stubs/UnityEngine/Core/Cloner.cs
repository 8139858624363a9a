// Stand-in for the Unity engine: what Object.Instantiate does inside Unity — copy a GameObject with its
// children and components, references inside the copied hierarchy pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		// The copy is a root at the original's world position and rotation.
		internal static GameObject CloneHierarchy(GameObject src, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>(new RefEq());
			List<KeyValuePair<Component, Component>> comps = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(src, map, comps);
			// a copy of a placeholder prefab is an instance of its own: the blank parts its components get count from it
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
				t.m_GameObject.m_PlaceholderDepth = Math.Max(0, t.m_GameObject.m_PlaceholderDepth - src.m_PlaceholderDepth);
			root.name = src.name + "(Clone)";
			root.transform.position = src.transform.position;
			root.transform.rotation = src.transform.rotation;
			foreach (KeyValuePair<Component, Component> kv in comps) RemapFields(kv.Key, kv.Value, map);
			return root;
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> comps)
		{
			GameObject go = new GameObject(src.name, true);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.m_Placeholder = src.m_Placeholder;
			go.m_PlaceholderDepth = src.m_PlaceholderDepth;
			go.m_Tag = src.m_Tag;
			go.layer = src.layer;
			go.isStatic = src.isStatic;
			map[src] = go;
			foreach (Component c in src.m_Components)
			{
				if (c.m_Destroyed) continue;
				Component copy = (Component)c.CloneObject();
				copy.m_GameObject = go;
				copy.m_Destroyed = false;
				Transform tc = copy as Transform;
				if (tc != null)
				{
					if (!ReferenceEquals(go.m_Transform, null)) continue;
					tc.m_Parent = null;
					tc.m_Children = new List<Transform>();
					go.m_Transform = tc;
				}
				MonoBehaviour mb = copy as MonoBehaviour;
				if (mb != null)
				{
					mb.m_Awoken = false;
					mb.m_Started = false;
					mb.m_StartQueued = false;
					mb.m_Coroutines = new List<Coroutine>();
					mb.m_Invokes = new List<Engine.InvokeEntry>();
				}
				go.m_Components.Add(copy);
				map[c] = copy;
				comps.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.m_Transform.m_Children)
			{
				if (child.m_Destroyed || child.m_GameObject.m_Destroyed) continue;
				GameObject cc = CopyTree(child.m_GameObject, map, comps);
				cc.m_Transform.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(cc.m_Transform);
			}
			return go;
		}

		static void RemapFields(Component src, Component copy, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Engine.InstanceFields(copy.GetType()))
			{
				if (f.IsInitOnly || f.FieldType.IsPrimitive || f.FieldType.IsEnum) continue;
				object v = f.GetValue(copy);
				if (v == null) continue;
				bool serialized = Engine.IsSerializedField(f);
				object nv = CopyValue(v, map, serialized, 0);
				if (!ReferenceEquals(nv, v)) f.SetValue(copy, nv);
			}
		}

		// A reference into the copied hierarchy becomes the copy; lists and arrays are copied (their
		// elements remapped); a serializable plain object is copied; other collections start empty.
		static object CopyValue(object v, Dictionary<Object, Object> map, bool serialized, int depth)
		{
			if (v == null) return null;
			Object uo = v as Object;
			if (uo != null)
			{
				Object m;
				return map.TryGetValue(uo, out m) ? m : v;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
			if (depth > 4) return v;
			if (t.IsArray)
			{
				Array a = (Array)v;
				if (a.Rank != 1) return a.Clone();
				Array na = (Array)a.Clone();
				Type et = t.GetElementType();
				if (et.IsPrimitive || et.IsEnum || et == typeof(string)) return na;
				for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, serialized, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v;
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in src) nl.Add(CopyValue(e, map, serialized, depth + 1));
				return nl;
			}
			if (v is ICollection && !serialized)
			{
				// not serialized by Unity: a copy starts with an empty collection of its own
				ConstructorInfo ci = t.GetConstructor(Type.EmptyTypes);
				return ci != null ? ci.Invoke(null) : v;
			}
			if (serialized && !t.IsValueType && t.IsSerializable && (t.Namespace == null || !t.Namespace.StartsWith("System")))
			{
				object copy = MemberwiseCopy(v);
				foreach (FieldInfo f in Engine.InstanceFields(t))
				{
					if (f.IsInitOnly || f.FieldType.IsPrimitive || f.FieldType.IsEnum) continue;
					object fv = f.GetValue(copy);
					object nfv = CopyValue(fv, map, Engine.IsSerializedField(f), depth + 1);
					if (!ReferenceEquals(fv, nfv)) f.SetValue(copy, nfv);
				}
				return copy;
			}
			if (!t.IsValueType && !(serialized && t.IsSerializable) && (t.Namespace == null || !t.Namespace.StartsWith("System")))
			{
				// a plain object that Unity does not serialize: a copy holds one of its own, as its constructor makes it
				ConstructorInfo ci = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (ci != null) return ci.Invoke(null);
			}
			if (t.IsValueType && !t.IsPrimitive && t.IsGenericType == false)
			{
				// a struct holding references (e.g. a serializable struct): remap its fields
				object copy = v;
				bool changed = false;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType.IsValueType) continue;
					object fv = f.GetValue(copy);
					object nfv = CopyValue(fv, map, true, depth + 1);
					if (!ReferenceEquals(fv, nfv)) { f.SetValue(copy, nfv); changed = true; }
				}
				return changed ? copy : v;
			}
			return v;
		}

		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static object MemberwiseCopy(object o) { return s_MemberwiseClone.Invoke(o, null); }

		// Awake and OnEnable on the copies that are active, as Unity does when it instantiates.
		internal static void Awaken(GameObject root)
		{
			foreach (Transform t in new List<Transform>(root.AllTransforms()))
			{
				GameObject go = t.m_GameObject;
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null) continue;
					Engine.RegisterBehaviour(mb);
				}
			}
			foreach (Transform t in new List<Transform>(root.AllTransforms()))
			{
				GameObject go = t.m_GameObject;
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed) continue;
					if (go.activeInHierarchy) Engine.Wake(mb);
				}
			}
		}

		sealed class RefEq : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}
}
