using UnityEngine;
using Tangent.Game;

/// <summary>
/// The main character's battle side: the track is laid as far ahead as it sees, and in the battle
/// and boss modes it attacks the nearest mob within its range, ahead of it or passed, whenever it
/// can.
/// </summary>
public class ATMainCharacter : ATCharacter
{
	/// <summary>
	/// How far ahead of the main character the patterns are laid.
	/// </summary>
	public const float sightRange = 100f;

	/// <summary>
	/// The farthest z that the main character sees.
	/// </summary>
	public float GetPlayerSightRange()
	{
		return GetPosition().z + sightRange;
	}

	protected override void Update()
	{
		base.Update();

		var battle = BattleManager.Instance as ATBattleManager;
		if (battle == null || IsDead() || !IsAttackReady())
		{
			return;
		}
		if (battle.GetMode() != ATBattleManager.MODE.BATTLE && battle.GetMode() != ATBattleManager.MODE.BOSS)
		{
			return;
		}

		InGameObject target = null;
		float min = GetRange();
		foreach (var enemy in battle.GetHostileObjects(this))
		{
			float distance = Vector3.Distance(enemy.GetCenterPosition(), GetPosition());
			if (enemy is ATMob && distance <= min)
			{
				min = distance;
				target = enemy;
			}
		}

		if (target != null)
		{
			Attack(target);
		}
	}
}
