// Stands in for DOTween (DG.Tweening): the shortcuts that tween an engine object's values.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			Tweener tweener = DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration);
			tweener.m_target = target;
			return tweener;
		}
	}
}
