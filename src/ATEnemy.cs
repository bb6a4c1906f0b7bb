using Tangent.Game;

/// <summary>
/// An enemy that the patterns place on the track: it thinks with the attack AI.
/// </summary>
public class ATEnemy : ATMob
{
	protected override void SetupActionsOnce()
	{
		base.SetupActionsOnce();
		AddToActionPool(new ATAttackAI());
	}
}
