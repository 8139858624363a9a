// Stand-in for the Unity engine: the legacy Animation component with AnimationState, AnimationClip and
// AnimationEvent. Nothing is posed; each state's time runs against Time.time, so Play / IsPlaying /
// PlayQueued / time / length behave as the callers expect (a Once clip stops at its length).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName = "";
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	public sealed class AnimationClip : Object
	{
		List<AnimationEvent> m_Events = new List<AnimationEvent>();

		public AnimationClip() { }

		/// <summary>
		/// This can be set here, while Unity's AnimationClip.length is read-only and comes from the
		/// clip's curves. AnimationState.length and the Once stop in AnimationState.Sync both read
		/// it.
		/// </summary>
		public float length { get; set; }
		public float frameRate { get; set; } = 30f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
		public Bounds localBounds { get; set; }

		/// <summary>
		/// Events are kept sorted by time but are never sent, unlike Unity, which calls
		/// functionName on the animated GameObject when playback passes an event's time.
		/// </summary>
		public AnimationEvent[] events
		{
			get { return m_Events.ToArray(); }
			set { m_Events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); m_Events.Sort((a, b) => a.time.CompareTo(b.time)); }
		}
		public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); m_Events.Sort((a, b) => a.time.CompareTo(b.time)); }

		internal override Object CloneObject()
		{
			AnimationClip c = (AnimationClip)base.CloneObject();
			c.m_Events = new List<AnimationEvent>(m_Events);
			return c;
		}

		// Nothing is posed.
		public void SampleAnimation(GameObject go, float time) { }
	}

	public sealed class AnimationState
	{
		internal Animation m_Owner;
		bool m_Enabled;
		float m_Time, m_SyncedAt, m_Speed = 1f;
		internal int m_Order;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			m_Owner = owner; this.clip = clip; this.name = name;
			wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public int layer { get; set; }
		public float weight { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public WrapMode wrapMode { get; set; }

		internal WrapMode EffectiveWrap { get { return wrapMode != WrapMode.Default ? wrapMode : (m_Owner != null ? m_Owner.wrapMode : WrapMode.Default); } }

		public bool enabled
		{
			get { Sync(); return m_Enabled; }
			set { Sync(); m_Enabled = value; }
		}
		public float speed { get { return m_Speed; } set { Sync(); m_Speed = value; } }
		public float normalizedSpeed { get { return length > 0f ? m_Speed * length : 0f; } set { speed = length > 0f ? value / length : value; } }
		public float time
		{
			get { Sync(); return m_Time; }
			set { Sync(); m_Time = value; }
		}
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal void Start(float at)
		{
			m_Enabled = true; m_Time = 0f; weight = 1f; m_SyncedAt = at;
		}
		internal void Halt() { Sync(); m_Enabled = false; m_Time = 0f; }

		// Advances the state to Time.time; returns the clock time at which a Once state ended, or null.
		internal float? Sync()
		{
			float now = Time.time;
			float dt = now - m_SyncedAt;
			m_SyncedAt = now;
			if (!m_Enabled || dt <= 0f) return null;
			float before = m_Time;
			m_Time += dt * m_Speed;
			WrapMode w = EffectiveWrap;
			if ((w == WrapMode.Once || w == WrapMode.Default) && m_Speed != 0f && (m_Speed > 0f ? m_Time >= length : m_Time <= 0f))
			{
				float endedAt = now - (m_Time - (m_Speed > 0f ? length : 0f)) / m_Speed;
				m_Enabled = false;
				m_Time = 0f;
				return Math.Max(endedAt, now - dt);
			}
			return null;
		}

		/// <summary>
		/// Mixing transforms are ignored, while in Unity they limit the state to that part of the
		/// hierarchy.
		/// </summary>
		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }
		public void RemoveMixingTransform(Transform mix) { }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();
		List<KeyValuePair<AnimationState, PlayMode>> m_Queue = new List<KeyValuePair<AnimationState, PlayMode>>();
		int m_NextOrder;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }
		public AnimationCullingType cullingType { get; set; }
		public Bounds localBounds { get; set; }

		internal override Object CloneObject()
		{
			Animation a = (Animation)base.CloneObject();
			a.m_States = new List<AnimationState>();
			a.m_Queue = new List<KeyValuePair<AnimationState, PlayMode>>();
			foreach (AnimationState s in m_States)
			{
				AnimationState c = new AnimationState(a, s.clip, s.name) { wrapMode = s.wrapMode, speed = s.speed, layer = s.layer, blendMode = s.blendMode };
				a.m_States.Add(c);
			}
			return a;
		}

		// Brings every state to Time.time; when the playing states of a layer end, queued states start then.
		void Sync()
		{
			foreach (AnimationState s in m_States.ToArray())
			{
				float? ended = s.Sync();
				if (ended.HasValue) StartQueued(ended.Value);
			}
			if (m_Queue.Count > 0 && !AnyEnabled()) StartQueued(Time.time);
			m_States.RemoveAll(s => s.name.EndsWith(QueuedSuffix) && !s.enabled && !m_Queue.Exists(q => q.Key == s));
		}

		const string QueuedSuffix = " - Queued Clone";
		bool AnyEnabled() { foreach (AnimationState s in m_States) if (s.enabled) return true; return false; }
		void StartQueued(float at)
		{
			if (m_Queue.Count == 0 || AnyEnabled()) return;
			KeyValuePair<AnimationState, PlayMode> q = m_Queue[0];
			m_Queue.RemoveAt(0);
			q.Key.Start(at);
			if (q.Key.Sync() is float e) StartQueued(e);
		}

		public AnimationState this[string name]
		{
			get { foreach (AnimationState s in m_States) if (s.name == name) return s; return null; }
		}

		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_States).GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			RemoveClip(newName);
			m_States.Add(new AnimationState(this, clip, newName) { m_Order = m_NextOrder++ });
		}
		/// <summary>
		/// The frame range is ignored and the whole clip is added, whereas Unity adds only frames
		/// firstFrame to lastFrame.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }
		public void RemoveClip(string clipName) { m_States.RemoveAll(s => s.name == clipName); m_Queue.RemoveAll(q => q.Key.name == clipName); }
		public void RemoveClip(AnimationClip clip) { m_States.RemoveAll(s => s.clip == clip); m_Queue.RemoveAll(q => q.Key.clip == clip); }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }
		public int GetClipCount() { return m_States.Count; }

		public bool isPlaying { get { Sync(); return AnyEnabled(); } }
		public bool IsPlaying(string name)
		{
			Sync();
			foreach (AnimationState s in m_States)
				if ((s.name == name || s.name == name + QueuedSuffix) && s.enabled) return true;
			return false;
		}

		AnimationState DefaultState()
		{
			if (clip == null) return null;
			AnimationState s = this[clip.name];
			if (s == null) { AddClip(clip, clip.name); s = this[clip.name]; }
			return s;
		}

		void StopFor(AnimationState s, PlayMode mode)
		{
			foreach (AnimationState o in m_States)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.Halt();
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode)
		{
			AnimationState s = DefaultState();
			return s != null && Play(s.name, mode);
		}
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			Sync();
			AnimationState s = this[animation];
			if (s == null) return false;
			StopFor(s, mode);
			m_Queue.Clear();
			s.Start(Time.time);
			return true;
		}

		// No blending is drawn: a cross-fade switches to the state at once.
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		/// <summary>
		/// The weight jumps to targetWeight at once instead of fading over fadeLength as in Unity.
		/// </summary>
		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			Sync();
			AnimationState s = this[animation];
			if (s == null) return;
			if (!s.enabled) s.Start(Time.time);
			s.weight = targetWeight;
		}

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			Sync();
			AnimationState s = this[animation];
			if (s == null) return null;
			AnimationState q = new AnimationState(this, s.clip, s.name + QueuedSuffix) { wrapMode = s.wrapMode, layer = s.layer, speed = s.speed };
			m_States.Add(q);
			if (queue == QueueMode.PlayNow || !AnyEnabled()) { StopFor(q, mode); q.Start(Time.time); }
			else m_Queue.Add(new KeyValuePair<AnimationState, PlayMode>(q, mode));
			return q;
		}
		/// <summary>
		/// fadeLength is ignored, so the queued state starts without a fade, unlike Unity.
		/// </summary>
		public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			return PlayQueued(animation, queue, mode);
		}

		public void Stop() { Sync(); m_Queue.Clear(); foreach (AnimationState s in m_States) s.Halt(); }
		public void Stop(string name) { Sync(); AnimationState s = this[name]; if (s != null) s.Halt(); }
		public void Rewind() { foreach (AnimationState s in m_States) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
		// Nothing is posed.
		public void Sample() { }
	}
}
