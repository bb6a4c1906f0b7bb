// Stands in for the Unity engine: the animation state machine, reduced to the state it is given.
namespace UnityEngine
{
	/// <summary>
	/// A clip: a blank placeholder lasting one second.
	/// </summary>
	public class AnimationClip : Object
	{
		public float length { get { return 1f; } }
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	/// <summary>
	/// The state an Animator is in: the length of its one-second clip.
	/// </summary>
	public struct AnimatorStateInfo
	{
		public float length { get; internal set; }
	}

	/// <summary>
	/// An animator. It plays no clips: it keeps the state it was told to play, against a
	/// one-second clip.
	/// </summary>
	public class Animator : Behaviour
	{
		string m_state;

		public static int StringToHash(string name)
		{
			int h = 23;
			foreach (char c in name)
				h = h * 31 + c;
			return h;
		}

		public void Play(string stateName) { Play(stateName, -1, 0f); }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			m_state = stateName;
		}

		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }

		/// <summary>
		/// The stand-in holds no controller, so it has no states.
		/// </summary>
		public bool HasState(int layerIndex, int stateID)
		{
			return false;
		}

		public void SetInteger(string name, int value) { }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { length = 1f };
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			if (m_state == null)
				return new AnimatorClipInfo[0];
			return new[] { new AnimatorClipInfo { clip = new AnimationClip { name = m_state } } };
		}
	}

	/// <summary>
	/// A script on an animator state; the stand-in enters no states, so it is not called.
	/// </summary>
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
