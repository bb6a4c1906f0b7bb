// Stands in for DOTween (DG.Tweening): a tween that moves a value from where it is to an end value.
using System;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Reads the value when it starts, then sets it on every frame along an ease-out curve until the
	/// duration has passed, and calls its OnComplete callback at the end.
	/// </summary>
	public class Tweener
	{
		Func<Vector3> m_getter;
		Action<Vector3> m_setter;
		Vector3 m_startValue;
		Vector3 m_endValue;
		float m_duration;
		float m_elapsed = 0f;
		bool m_started = false;
		bool m_relative = false;
		bool m_paused = false;
		TweenCallback m_onComplete = null;
		internal UnityEngine.Object m_target = null;

		internal Tweener(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
		{
			m_getter = getter;
			m_setter = setter;
			m_endValue = endValue;
			m_duration = duration;
		}

		/// <summary>The end value is taken as an offset from the start value.</summary>
		public Tweener SetRelative()
		{
			m_relative = true;
			return this;
		}

		public Tweener OnComplete(TweenCallback action)
		{
			m_onComplete = action;
			return this;
		}

		public void Pause()
		{
			m_paused = true;
		}

		/// <summary>
		/// Moves the tween on by one frame. Returns false once it has ended and is to be dropped.
		/// </summary>
		internal bool Update(float deltaTime)
		{
			if (DOTween.useSafeMode && !ReferenceEquals(m_target, null) && m_target == null)
			{
				return false;
			}
			if (m_paused)
			{
				return true;
			}
			if (!m_started)
			{
				m_started = true;
				m_startValue = m_getter();
				if (m_relative)
				{
					m_endValue += m_startValue;
				}
			}
			m_elapsed += deltaTime;
			if (m_elapsed < m_duration)
			{
				float t = m_elapsed / m_duration;
				m_setter(Vector3.Lerp(m_startValue, m_endValue, 1f - (1f - t) * (1f - t)));
				return true;
			}
			m_setter(m_endValue);
			if (m_onComplete != null)
			{
				m_onComplete();
			}
			return false;
		}
	}
}
