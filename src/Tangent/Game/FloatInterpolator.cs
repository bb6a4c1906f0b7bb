using UnityEngine;

namespace Tangent.Game
{
	/// <summary>
	/// Moves its main value from a start value to a target value over the execution time.
	/// </summary>
	public class FloatInterpolator : IGOAction
	{
		protected float m_startValue;
		protected float m_targetValue;

		public float Get()
		{
			return GetMainValue();
		}

		public void Set(float v)
		{
			m_startValue = m_targetValue = v;
			SetMainValue(v);
		}

		protected override void OnUpdate()
		{
			if (!IsExecuting())
				return;

			float t = GetExecutionTime() > 0 ? GetNormalizedExecutionTime() : 1f;
			SetMainValue(Mathf.Lerp(m_startValue, m_targetValue, t));
		}

		protected override void OnExecutionCompletion(bool canceled)
		{
			if (!canceled)
				SetMainValue(m_targetValue);
		}
	}
}
