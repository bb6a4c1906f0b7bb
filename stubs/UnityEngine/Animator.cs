// Stands in for the Unity engine: the animation state machine, reduced to the state it is given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}

	public enum AnimatorCullingMode
	{
		AlwaysAnimate,
		CullUpdateTransforms,
		CullCompletely,
	}

	/// <summary>
	/// A clip: a blank placeholder lasting one second unless told otherwise.
	/// </summary>
	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; }
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
		public float weight { get; internal set; }
	}

	/// <summary>
	/// The state an Animator is in: its name's hash and how far it has played.
	/// </summary>
	public struct AnimatorStateInfo
	{
		internal string m_name;

		public int shortNameHash { get; internal set; }
		public int fullPathHash { get; internal set; }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public float speed { get; internal set; }
		public bool loop { get; internal set; }

		public bool IsName(string name)
		{
			return m_name != null && (name == m_name || name.EndsWith("." + m_name));
		}

		public bool IsTag(string tag)
		{
			return false;
		}
	}

	/// <summary>
	/// An animator. It plays no clips: it keeps the state it was told to play (with the time
	/// since, against a one-second clip) and the parameters set on it.
	/// </summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();
		readonly HashSet<string> m_triggers = new HashSet<string>();
		string m_state;
		float m_stateStart;

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public int layerCount { get { return 1; } }
		public bool isInitialized { get { return true; } }

		/// <summary>
		/// The triggers set and not yet reset, for the host and the tests.
		/// </summary>
		public IEnumerable<string> Triggers { get { return m_triggers; } }

		/// <summary>
		/// The name of the state last played, or null.
		/// </summary>
		public string CurrentState { get { return m_state; } }

		public static int StringToHash(string name)
		{
			int h = 23;
			foreach (char c in name)
				h = h * 31 + c;
			return h;
		}

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			m_state = stateName;
			m_stateStart = Time.time - (float.IsInfinity(normalizedTime) ? 0f : normalizedTime);
		}

		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }

		public bool HasState(int layerIndex, int stateID)
		{
			return runtimeAnimatorController != null;
		}

		public void SetTrigger(string name) { m_triggers.Add(name); }
		public void ResetTrigger(string name) { m_triggers.Remove(name); }
		public void SetBool(string name, bool value) { m_parameters[name] = value; }
		public void SetInteger(string name, int value) { m_parameters[name] = value; }
		public void SetFloat(string name, float value) { m_parameters[name] = value; }
		public bool GetBool(string name) { return Get(name, false); }
		public int GetInteger(string name) { return Get(name, 0); }
		public float GetFloat(string name) { return Get(name, 0f); }

		T Get<T>(string name, T fallback)
		{
			object v;
			return m_parameters.TryGetValue(name, out v) && v is T t ? t : fallback;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			int hash = m_state == null ? 0 : StringToHash(m_state);
			return new AnimatorStateInfo
			{
				m_name = m_state,
				shortNameHash = hash,
				fullPathHash = hash,
				length = 1f,
				speed = speed,
				normalizedTime = m_state == null ? 0f : (Time.time - m_stateStart) * speed,
			};
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			if (m_state == null)
				return new AnimatorClipInfo[0];
			return new[] { new AnimatorClipInfo { clip = new AnimationClip { name = m_state }, weight = 1f } };
		}

		public void Rebind()
		{
			m_state = null;
			m_parameters.Clear();
			m_triggers.Clear();
		}

		public void Update(float deltaTime)
		{
		}
	}

	/// <summary>
	/// A script on an animator state; the stand-in enters no states, so it is not called.
	/// </summary>
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
