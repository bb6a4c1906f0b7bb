/*
 * Mob type whose hit handler is empty, replacing the base reaction.
 */
using Tangent.Game;

public class ATBananaGuard : ATMob
{
	protected override void OnGetHit(Action cause)
	{
	}
}
