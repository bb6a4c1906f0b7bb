using UnityEngine;

namespace Tangent.Game
{
	/// <summary>
	/// A unit of behaviour held in an Actor's action pool. Each frame it may start itself
	/// (CheckExecutionTrigger), is updated, repeats at a set gap while executing, and completes when
	/// its execution time runs out or its completion condition holds.
	/// </summary>
	public abstract class Action
	{
		public const float UNLIMITED = -1f;

		Actor m_owner;
		bool m_enabled = true;
		bool m_executing = false;
		bool m_executedOnce = false;
		float m_mainValue;
		float m_executionTime = UNLIMITED;
		float m_executionStartTime;
		float m_repeatingTimeGap = 0f;
		float m_nextRepeatTime;
		System.Action<Action> m_completionCallback;

		public Actor GetOwner()
		{
			return m_owner;
		}

		/// <summary>
		/// Called by the owner each time it is (re)initialized; a pooled owner's actions, disabled
		/// when it was deleted, are enabled again.
		/// </summary>
		public void Init(Actor owner)
		{
			m_owner = owner;
			m_enabled = true;
			m_executing = false;
			m_executedOnce = false;
			OnInit();
		}

		public void SetMainValue(float v)
		{
			m_mainValue = v;
		}

		public float GetMainValue()
		{
			return m_mainValue;
		}

		#region Execution
		public void SetExecutionTime(float t)
		{
			m_executionTime = t;
		}

		public void SetExecutionTimeAsUnlimited()
		{
			m_executionTime = UNLIMITED;
		}

		public float GetExecutionTime()
		{
			return m_executionTime;
		}

		public float GetElapsedExecutionTime()
		{
			return TimeManager.time - m_executionStartTime;
		}

		/// <summary>
		/// 0 at the start of the execution, 1 at its end; 0 while unlimited or idle.
		/// </summary>
		public float GetNormalizedExecutionTime()
		{
			if (!m_executing || m_executionTime <= 0)
				return 0f;
			return Mathf.Clamp01(GetElapsedExecutionTime() / m_executionTime);
		}

		public float GetRemainingExecutionTime()
		{
			if (!m_executing || m_executionTime < 0)
				return 0f;
			return Mathf.Max(0f, m_executionTime - GetElapsedExecutionTime());
		}

		public void SetRepeatingTimeGap(float gap)
		{
			m_repeatingTimeGap = gap;
		}

		public void SetExecutionCompletionCallback(System.Action<Action> callback)
		{
			m_completionCallback = callback;
		}

		/// <summary>
		/// Starts (or restarts) the execution now.
		/// </summary>
		public void Execute()
		{
			m_executing = true;
			m_executedOnce = true;
			m_executionStartTime = TimeManager.time;
			m_nextRepeatTime = m_executionStartTime + m_repeatingTimeGap;
			OnExecution();
		}

		/// <summary>
		/// Ends the execution as canceled.
		/// </summary>
		public void Cancel()
		{
			if (m_executing)
				Complete(true);
		}

		void Complete(bool canceled)
		{
			m_executing = false;
			OnExecutionCompletion(canceled);
			if (m_completionCallback != null)
				m_completionCallback(this);
		}

		public bool IsExecuting()
		{
			return m_executing;
		}

		public bool IsActiveNow()
		{
			return m_enabled && m_executing;
		}

		public bool NotExecutedYet()
		{
			return !m_executedOnce;
		}
		#endregion

		#region Enable
		public void Enable()
		{
			m_enabled = true;
		}

		public void Disable()
		{
			if (m_executing)
				Complete(true);
			m_enabled = false;
			OnDisabled();
		}

		public bool IsEnabled()
		{
			return m_enabled;
		}
		#endregion

		/// <summary>
		/// One frame of the action, run by the owner.
		/// </summary>
		public void UpdateAction(bool suppressed)
		{
			if (!m_enabled)
				return;

			if (!m_executing && !suppressed && CheckExecutionTrigger())
				Execute();

			OnUpdate();

			if (!m_executing)
				return;

			if (m_repeatingTimeGap > 0 && TimeManager.time >= m_nextRepeatTime)
			{
				m_nextRepeatTime += m_repeatingTimeGap;
				OnRepeat();
			}

			if (m_executing && ((m_executionTime >= 0 && GetElapsedExecutionTime() >= m_executionTime) || CheckExecutionCompletionCondition()))
				Complete(false);
		}

		#region Overridables
		protected virtual void OnInit()
		{
		}

		protected virtual bool CheckExecutionTrigger()
		{
			return false;
		}

		protected virtual bool CheckExecutionCompletionCondition()
		{
			return false;
		}

		protected virtual void OnExecution()
		{
		}

		protected virtual void OnExecutionCompletion(bool canceled)
		{
		}

		protected virtual void OnUpdate()
		{
		}

		protected virtual void OnRepeat()
		{
		}

		protected virtual void OnDisabled()
		{
		}

		/// <summary>
		/// True while this action holds back the triggers of the owner's other actions.
		/// </summary>
		public virtual bool IsSuppressingOthers()
		{
			return false;
		}

		/// <summary>
		/// Called when the owner is deleted.
		/// </summary>
		public virtual void OnDestroy()
		{
		}
		#endregion
	}
}
