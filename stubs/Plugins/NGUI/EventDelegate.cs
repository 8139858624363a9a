// Stand-in for NGUI: EventDelegate, the callback that buttons, toggles and tweens keep in their
// lists (onClick, onChange, onFinished). It holds either a C# callback or a target component and a
// method name; the method is found by reflection and called with the delegate's parameters.
// Serializable, so that a copied object's delegates point at the copy's components.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>
	/// One argument of a target method: the object itself, or, when field is set, the value of that
	/// field or property of the object read at call time.
	/// </summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		public Type expectedType = typeof(void);

		public object value
		{
			get
			{
				if (obj == null) return null;
				if (string.IsNullOrEmpty(this.field)) return obj;
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				for (Type t = obj.GetType(); t != null; t = t.BaseType)
				{
					FieldInfo fi = t.GetField(this.field, flags | BindingFlags.DeclaredOnly);
					if (fi != null) return fi.GetValue(obj);
					PropertyInfo pi = t.GetProperty(this.field, flags | BindingFlags.DeclaredOnly);
					if (pi != null && pi.CanRead) return pi.GetValue(obj, null);
				}
				return null;
			}
		}
	}

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCallback;
	Parameter[] mParameters;
	MethodInfo mMethod;

	public bool oneShot = false;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public MonoBehaviour target { get { return mTarget; } }

	public string methodName { get { return mMethodName; } }

	/// <summary>One slot per argument of the target method (none for a callback).</summary>
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				MethodInfo m = FindMethod();
				ParameterInfo[] pis = m != null ? m.GetParameters() : new ParameterInfo[0];
				mParameters = new Parameter[pis.Length];
				for (int i = 0; i < pis.Length; i++)
				{
					mParameters[i] = new Parameter();
					mParameters[i].expectedType = pis[i].ParameterType;
				}
			}
			return mParameters;
		}
	}

	public bool isValid
	{
		get
		{
			if (mCallback != null)
			{
				// A callback on a destroyed component is no longer valid.
				UnityEngine.Object owner = mCallback.Target as UnityEngine.Object;
				return ReferenceEquals(owner, null) || owner != null;
			}
			return mTarget != null && !string.IsNullOrEmpty(mMethodName);
		}
	}

	MethodInfo FindMethod()
	{
		if (mMethod != null || ReferenceEquals(mTarget, null) || string.IsNullOrEmpty(mMethodName)) return mMethod;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(flags))
			{
				if (m.Name != mMethodName || m.IsGenericMethodDefinition) continue;
				int want = mParameters != null ? mParameters.Length : -1;
				if (mMethod == null || m.GetParameters().Length == want) mMethod = m;
			}
		}
		if (mMethod == null) Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName);
		return mMethod;
	}

	/// <summary>Calls the callback or the target method; false when there is nothing to call.</summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mTarget == null) return false;
		MethodInfo m = FindMethod();
		if (m == null) return false;
		ParameterInfo[] pis = m.GetParameters();
		object[] args = new object[pis.Length];
		Parameter[] ps = parameters;
		for (int i = 0; i < pis.Length; i++)
		{
			object v = i < ps.Length && ps[i] != null ? ps[i].value : null;
			args[i] = Convert(v, pis[i].ParameterType);
		}
		try
		{
			m.Invoke(mTarget, args);
		}
		catch (TargetInvocationException ex)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
		}
		return true;
	}

	// A GameObject passed where a component is expected gives its component, and the reverse.
	static object Convert(object v, Type want)
	{
		if (v == null)
			return want.IsValueType ? Activator.CreateInstance(want) : null;
		if (want.IsInstanceOfType(v)) return v;
		GameObject go = v as GameObject;
		if (go != null && typeof(Component).IsAssignableFrom(want)) return go.GetComponent(want);
		Component c = v as Component;
		if (c != null && want == typeof(GameObject)) return c.gameObject;
		if (c != null && typeof(Component).IsAssignableFrom(want)) return c.GetComponent(want);
		if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(want)) return System.Convert.ChangeType(v, want);
		return v;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return !isValid;
		Callback cb = obj as Callback;
		if (cb != null) return mCallback != null && mCallback.Equals(cb);
		EventDelegate del = obj as EventDelegate;
		if (del == null) return false;
		if (mCallback != null || del.mCallback != null)
			return mCallback != null && mCallback.Equals(del.mCallback);
		return ReferenceEquals(mTarget, del.mTarget) && string.Equals(mMethodName, del.mMethodName);
	}

	public override int GetHashCode()
	{
		if (mCallback != null) return mCallback.GetHashCode();
		return (ReferenceEquals(mTarget, null) ? 0 : mTarget.GetHashCode()) ^ (mMethodName ?? "").GetHashCode();
	}

	public override string ToString()
	{
		if (mCallback != null) return mCallback.Method.DeclaringType + "." + mCallback.Method.Name;
		return (ReferenceEquals(mTarget, null) ? "null" : mTarget.GetType().Name) + "." + mMethodName;
	}

	/// <summary>
	/// Runs every delegate of the list in order; one-shot delegates leave the list after running.
	/// An exception in one is logged, as the engine logs it, and the rest still run.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del == null) { i++; continue; }
			try
			{
				del.Execute();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
			if (i >= list.Count) break;
			if (list[i] != del) continue;
			if (del.oneShot) { list.RemoveAt(i); continue; }
			i++;
		}
	}

	/// <summary>Adds the callback unless an equal one is already in the list.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		return Add(list, new EventDelegate(callback), oneShot);
	}

	/// <summary>Adds the delegate unless an equal one (same target and method) is already there.</summary>
	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev)
	{
		return ev == null ? null : Add(list, ev, ev.oneShot);
	}

	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return null;
		foreach (EventDelegate del in list)
			if (del != null && del.Equals(ev)) return del;
		ev.oneShot = oneShot;
		list.Add(ev);
		return ev;
	}

	/// <summary>Empties the list and adds the delegate.</summary>
	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		if (del != null) list.Add(del);
	}

	/// <summary>Removes the delegate equal to ev; true when one was removed.</summary>
	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null && list[i].Equals(ev))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
