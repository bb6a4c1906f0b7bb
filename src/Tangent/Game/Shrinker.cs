using UnityEngine;

namespace Tangent.Game
{
	/// <summary>
	/// Shrinks its owner from full size to nothing over the execution time.
	/// </summary>
	public class Shrinker : IGOAction
	{
		protected override void OnUpdate()
		{
			if (IsExecuting())
				GetOwner().transform.localScale = Vector3.one * (1f - GetNormalizedExecutionTime());
		}

		protected override void OnExecutionCompletion(bool canceled)
		{
			if (!canceled)
				GetOwner().transform.localScale = Vector3.zero;
		}
	}
}
