using Tangent.Game;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle's rules, through the first commit's battle classes.
/// </summary>
public class BattleTests
{
	static InGameObject.Parameter Stats(float hp, float attack, float defense, float range, float speed)
	{
		var param = new InGameObject.Parameter();
		param.InitHP(hp);
		param.SetAttack(attack);
		param.SetDefense(defense);
		param.SetAttackRange(range);
		param.SetMoveSpeed(speed);
		param.SetRadius(0.5f);
		return param;
	}

	/// <summary>
	/// A player's bullet fired from 5 in front of the target, at its center's height.
	/// </summary>
	static InGameObject Shoot(BattleManager battle, InGameObject target)
	{
		var bullet = battle.New("Bullet_Needle", (int)InGameObject.TEAM.Player, Stats(1f, 30f, 0f, 0.5f, 20f));
		bullet.SetPosition(target.GetPosition() + new Vector3(0f, 0.5f, -5f), Vector3.forward, Vector3.up);
		bullet.SetMovingVector(Vector3.forward * 20f);
		return bullet;
	}

	[Fact]
	public void BulletTakesAttackLessDefenseFlashesAMobButNotAGuardAndAKillDeletesTheMob()
	{
		EngineLoop.Reset();
		var battle = new GameObject("BattleManager").AddComponent<ATBattleManager>();
		var mob = battle.New("Cactus", (int)InGameObject.TEAM.Enemy, Stats(100f, 0f, 10f, 0f, 0f));
		mob.SetPosition(new Vector3(0f, 0f, 10f), Vector3.back, Vector3.up);
		var guard = battle.New("BananaGuardForJake", (int)InGameObject.TEAM.Enemy, Stats(20f, 0f, 0f, 0f, 0f));
		guard.SetPosition(new Vector3(2f, 0f, 10f), Vector3.back, Vector3.up);

		var bullet = Shoot(battle, mob);
		Assert.True(EngineLoop.RunUntil(() => mob.GetHP() < 100f, 1f));
		Assert.Equal(80f, mob.GetHP());
		Assert.Equal(Color.red, mob.GetColor());
		Assert.Equal(20f, guard.GetHP());
		// The bullet that hit is gone 0.3 s later.
		Assert.True(bullet.IsDeleting());
		EngineLoop.Run(0.4f);
		Assert.False(bullet.gameObject.activeSelf);

		Shoot(battle, guard);
		Assert.True(EngineLoop.RunUntil(() => guard.IsDead(), 1f));
		Assert.Equal(Color.white, guard.GetColor());
		Assert.DoesNotContain(guard, battle.GetAllInGameObjectList());
		Assert.False(guard.gameObject.activeSelf);
		Assert.Contains(mob, battle.GetHostileObjects(null));
	}
}
