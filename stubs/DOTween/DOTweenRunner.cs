// Stands in for DOTween (DG.Tweening): the hidden object whose frames move the running tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Made on the first tween and kept across scenes. When the engine is reset it is destroyed
	/// with its tweens, and the next tween makes a new one.
	/// </summary>
	internal class DOTweenRunner : MonoBehaviour
	{
		static DOTweenRunner s_instance = null;

		[NonSerialized] List<Tweener> m_tweeners = new List<Tweener>();

		internal static DOTweenRunner Get()
		{
			if (s_instance == null)
			{
				GameObject obj = new GameObject("[DOTween]");
				DontDestroyOnLoad(obj);
				s_instance = obj.AddComponent<DOTweenRunner>();
			}
			return s_instance;
		}

		internal void Add(Tweener tweener)
		{
			m_tweeners.Add(tweener);
		}

		void Update()
		{
			// A callback may start new tweens, so the frame runs over a copy.
			foreach (Tweener tweener in m_tweeners.ToArray())
			{
				if (!tweener.Update(Time.deltaTime))
				{
					m_tweeners.Remove(tweener);
				}
			}
		}
	}
}
