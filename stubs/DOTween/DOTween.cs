// Stands in for DOTween (DG.Tweening): its entry point, which starts tweens on the engine's frames.
using System;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Starts tweens. Each runs on the hidden runner object, which moves it on every frame.
	/// </summary>
	public static class DOTween
	{
		/// <summary>In safe mode a tween whose target is destroyed is dropped instead of set.</summary>
		internal static bool useSafeMode = true;

		public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
		{
			DOTween.useSafeMode = useSafeMode;
		}

		public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
		{
			Tweener tweener = new Tweener(getter, setter, endValue, duration);
			DOTweenRunner.Get().Add(tweener);
			return tweener;
		}
	}
}
