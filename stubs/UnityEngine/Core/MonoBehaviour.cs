// Stand-in for the Unity engine: MonoBehaviour (script base: coroutines, Invoke) and the yield
// instructions a coroutine may wait on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_StartQueued;
		internal List<Coroutine> m_Coroutines = new List<Coroutine>();
		internal List<Engine.InvokeEntry> m_Invokes = new List<Engine.InvokeEntry>();

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMessageMethod(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			IEnumerator routine = (IEnumerator)m.Invoke(this, args);
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			if (routine == null) return;
			foreach (Coroutine c in m_Coroutines.ToArray())
				if (c.Root == routine) c.Stop();
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.Owner == this) routine.Stop();
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in m_Coroutines.ToArray())
				if (c.MethodName == methodName) c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop();
		}

		// ---- invoke ----
		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			foreach (Engine.InvokeEntry e in m_Invokes) e.Cancelled = true;
			m_Invokes.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			foreach (Engine.InvokeEntry e in m_Invokes.ToArray())
				if (e.Method == methodName) { e.Cancelled = true; m_Invokes.Remove(e); }
		}
	}

	public class YieldInstruction { }

	// A running coroutine: a stack of nested enumerators and what the top one waits on.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour Owner;
		internal IEnumerator Root;
		internal string MethodName;
		internal Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal object Waiting;
		internal int WaitFrame;
		internal double WaitUntilTime;
		internal bool Done;

		internal Coroutine() { }

		internal void Stop()
		{
			Done = true;
			Stack.Clear();
			Waiting = null;
			if (Owner != null) Owner.m_Coroutines.Remove(this);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	// An operation that finishes later; a coroutine that yields it waits until isDone.
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;
		internal Func<bool> m_Poll;   // polled each frame until it answers true

		internal AsyncOperation() { }

		internal AsyncOperation(bool done) { m_IsDone = done; m_Progress = done ? 1f : 0f; }

		public bool isDone
		{
			get { Poll(); return m_IsDone; }
		}

		public float progress
		{
			get { Poll(); return m_IsDone ? 1f : m_Progress; }
		}

		internal void Poll()
		{
			if (m_IsDone || m_Poll == null) return;
			if (m_Poll())
			{
				m_IsDone = true;
				m_Progress = 1f;
			}
		}
	}
}
