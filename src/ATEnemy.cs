using UnityEngine;
using Tangent.Game;

/// <summary>
/// An enemy that the patterns place on the track. It thinks with the AI that its equipment row
/// names (an AIAction by class name), or with the attack AI when the row names none. Running into
/// the main character hurts it, as an obstacle does.
/// </summary>
public class ATEnemy : ATMob
{
	protected override void SetupActionsOnce()
	{
		base.SetupActionsOnce();
		var type = System.Type.GetType(GetParameter().GetAI() ?? string.Empty);
		AddToActionPool(type != null && type.IsSubclassOf(typeof(AIAction)) ? (AIAction)System.Activator.CreateInstance(type) : new ATAttackAI());
	}

	void OnTriggerEnter(Collider other)
	{
		var runner = other.GetComponentInParent<TomRunnerController>();
		if (runner != null && !IsDead())
			runner.GetDamagedBy(this);
	}
}
