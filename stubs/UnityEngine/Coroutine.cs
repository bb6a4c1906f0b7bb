// Stands in for the Unity engine: coroutines and the instructions they yield.
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Something a coroutine yields to wait on.
	/// </summary>
	public class YieldInstruction
	{
	}

	/// <summary>
	/// A running coroutine; yielding it waits until it ends.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_methodName;
		internal Coroutine m_parent;
		internal Coroutine m_waiter;
		internal object m_wait;
		internal float m_until;
		internal int m_frame;
		internal bool m_done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// A wait that the coroutine keeps up while keepWaiting is true.
	/// </summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		Func<bool> m_predicate;

		public WaitUntil(Func<bool> predicate)
		{
			m_predicate = predicate;
		}

		public override bool keepWaiting { get { return !m_predicate(); } }
	}

	/// <summary>
	/// A background operation; yielding it waits until isDone.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; internal set; } = true;
	}
}
