// Stands in for DOTween (DG.Tweening): how much the library logs.
namespace DG.Tweening
{
	public enum LogBehaviour
	{
		ErrorsOnly,
	}
}
