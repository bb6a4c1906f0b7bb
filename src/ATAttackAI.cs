using UnityEngine;
using ElsarixFramework;
using Tangent.Game;

/// <summary>
/// An enemy's thinking: once the main character comes within its sight it turns to it, then
/// attacks it while it is within range. Out of range, a close-moving enemy runs up to it; the
/// others keep their place.
/// </summary>
public class ATAttackAI : AIAction
{
	/// <summary>
	/// Where an enemy is made: within the lanes.
	/// </summary>
	public static Vector3 GetCreatePos(Vector3 pos)
	{
		pos.x = Mathf.Clamp(pos.x, DynamicPlatform.minX, DynamicPlatform.maxX);
		return pos;
	}

	private TomRunnerController GetTarget()
	{
		var battle = BattleManager.Instance as ATBattleManager;
		return battle == null ? null : battle.GetMain();
	}

	protected override bool CheckExecutionTrigger()
	{
		var target = GetTarget();
		if (target == null || target.IsDead() || GetOwner().IsDead())
		{
			return false;
		}
		float ahead = GetOwner().GetPosition().z - target.GetPosition().z;
		return ahead <= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MonsterSightRange");
	}

	protected override void OnExecution()
	{
		var owner = (ATInGameObjectAbility)GetOwner();
		var target = GetTarget();
		Vector3 toTarget = target.GetPosition() - owner.GetPosition();

		if (toTarget.magnitude <= owner.GetRange() + target.GetRadius())
		{
			owner.StopMove();
			owner.Turn(toTarget);
			if (owner.IsAttackReady())
			{
				owner.Attack(target);
			}
		}
		else if (owner.GetParameter().GetEnemyMoveType() == CharacterEquipmentInfoTableMgr.MoveType.close)
		{
			owner.PlayAnimation(ATAnimation.Run);
			owner.Move(target.GetPosition(), toTarget, owner.GetSpeed());
		}
	}
}
