// Stand-in for the Unity engine: AudioSource, AudioClip, AudioListener and ParticleSystem (plain state;
// nothing is heard or drawn). A source plays for its clip's length in real time, a particle system for its
// duration in game time.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		AudioClip() { }

		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
		public int samples { get; private set; }
		public int frequency { get; private set; } = 44100;
		public int channels { get; private set; } = 1;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name; c.samples = lengthSamples; c.channels = channels; c.frequency = frequency;
			return c;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;
		float m_StartedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public int priority { get; set; } = 128;

		float Elapsed { get { return (Time.realtimeSinceStartup - m_StartedAt) * Math.Abs(pitch); } }

		public bool isPlaying
		{
			get
			{
				if (!m_Playing) return false;
				if (loop) return clip != null;
				if (clip == null || Elapsed >= clip.length) m_Playing = false;
				return m_Playing;
			}
		}
		public float time
		{
			get { if (!isPlaying) return 0f; float e = Elapsed; return clip.length > 0f ? e % clip.length : 0f; }
			set { m_StartedAt = Time.realtimeSinceStartup - value / Math.Max(1e-6f, Math.Abs(pitch)); }
		}

		public void Play() { m_Playing = clip != null; m_StartedAt = Time.realtimeSinceStartup; }
		/// <summary>
		/// The delay is ignored and the clip starts now, while Unity waits that many samples at a
		/// 44.1 kHz rate.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { m_Playing = clip != null; m_StartedAt = Time.realtimeSinceStartup + delay; }
		public void Stop() { m_Playing = false; }
		public void Pause() { m_Playing = false; }
		/// <summary>
		/// The start time is not moved, so time spent paused counts toward the clip length. Unity
		/// resumes from where Pause left it.
		/// </summary>
		public void UnPause() { m_Playing = clip != null; }
		// A one-shot plays beside the source's own clip and does not change isPlaying.
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public sealed class ParticleSystem : Component
	{
		bool m_Playing, m_Paused;
		float m_StartedAt, m_PausedTime;

		public float duration { get; set; } = 5f;
		public float startDelay { get; set; }
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public int maxParticles { get; set; } = 1000;
		/// <summary>
		/// This is always 0, and Emit adds nothing, while Unity counts the live particles and Emit
		/// spawns count of them at once.
		/// </summary>
		public int particleCount { get { return 0; } }

		public float time
		{
			get
			{
				if (m_Paused) return m_PausedTime;
				if (!isPlaying) return 0f;
				float t = (Time.time - m_StartedAt) * playbackSpeed - startDelay;
				return t < 0f ? 0f : (loop ? t % duration : t);
			}
			set { m_StartedAt = Time.time - (value + startDelay) / Math.Max(1e-6f, playbackSpeed); }
		}

		public bool isPlaying
		{
			get
			{
				if (!m_Playing) return false;
				if (!loop && (Time.time - m_StartedAt) * playbackSpeed >= startDelay + duration + startLifetime) m_Playing = false;
				return m_Playing;
			}
		}
		public bool isPaused { get { return m_Paused; } }
		public bool isStopped { get { return !isPlaying && !m_Paused; } }
		public bool isEmitting { get { return isPlaying; } }

		ParticleSystem[] Targets(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				if (p.m_Paused) { p.m_StartedAt = Time.time - p.m_PausedTime / Math.Max(1e-6f, p.playbackSpeed); p.m_Paused = false; }
				else if (!p.isPlaying) p.m_StartedAt = Time.time;
				p.m_Playing = true;
			}
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) { p.m_Playing = false; p.m_Paused = false; } }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren))
				if (p.isPlaying) { p.m_PausedTime = p.time; p.m_Playing = false; p.m_Paused = true; }
		}
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem p in Targets(withChildren)) { p.m_Paused = true; p.m_Playing = false; p.m_PausedTime = restart ? t : p.m_PausedTime + t; }
		}
		public void Emit(int count) { }
	}
}
