/*
 * Ties the main unit's weapon to an animator state. The weapon is attached, passing true, on
 * entering the state and detached on leaving it.
 */
using UnityEngine;

public class RangerStateMachineBehavior : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		((ATBattleManager)Tangent.Game.BattleManager.Instance).GetMain().AttachWeapon(true);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		((ATBattleManager)Tangent.Game.BattleManager.Instance).GetMain().DetachWeapon();
	}
}
