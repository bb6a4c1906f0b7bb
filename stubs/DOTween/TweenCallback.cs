// Stands in for DOTween (DG.Tweening): the callback a tween calls when it ends.
namespace DG.Tweening
{
	public delegate void TweenCallback();
}
