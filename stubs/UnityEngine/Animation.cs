// Stands in for the Unity engine: legacy animation, reduced to which clip plays since when.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4,
	}

	public class AnimationState
	{
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
		public WrapMode wrapMode { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; } = 1f;
	}

	/// <summary>
	/// Legacy animation: it keeps which clip plays; a clip plays for its length (one second for
	/// a placeholder) unless it loops.
	/// </summary>
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
		AnimationState m_playing;
		float m_started;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name]
		{
			get { return State(name); }
		}

		AnimationState State(string name)
		{
			AnimationState s;
			if (!m_states.TryGetValue(name, out s))
			{
				AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
				s = new AnimationState { name = name, clip = c, wrapMode = wrapMode };
				m_states[name] = s;
			}
			return s;
		}

		public bool isPlaying
		{
			get
			{
				if (m_playing == null)
					return false;
				WrapMode mode = m_playing.wrapMode == WrapMode.Default ? m_playing.clip.wrapMode : m_playing.wrapMode;
				return mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever
					|| (Time.time - m_started) * m_playing.speed < m_playing.length;
			}
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string animation)
		{
			m_playing = State(animation);
			m_playing.enabled = true;
			m_started = Time.time;
			return true;
		}

		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public AnimationState PlayQueued(string animation) { Play(animation); return m_playing; }

		public bool IsPlaying(string name)
		{
			return isPlaying && m_playing.name == name;
		}

		public void Stop()
		{
			if (m_playing != null)
				m_playing.enabled = false;
			m_playing = null;
		}

		public void Stop(string name)
		{
			if (m_playing != null && m_playing.name == name)
				Stop();
		}

		public void Rewind()
		{
			m_started = Time.time;
		}

		public void Sample()
		{
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			m_states[newName] = new AnimationState { name = newName, clip = clip, wrapMode = wrapMode };
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s;
			return m_states.TryGetValue(name, out s) ? s.clip : null;
		}

		public int GetClipCount()
		{
			return m_states.Count;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(m_states.Values).GetEnumerator();
		}
	}
}
