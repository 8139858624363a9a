// Stand-in for the Unity engine: UnityEngine.Events (UnityAction delegates, UnityEvent lists of listeners;
// no persistent listeners exist, as no scene is loaded from a file).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] readonly List<UnityAction> m_Calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void Invoke() { foreach (UnityAction a in m_Calls.ToArray()) a(); }
	}

	[Serializable]
	public abstract class UnityEvent<T0>
	{
		[NonSerialized] readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_Calls.ToArray()) a(arg0); }
	}
}
