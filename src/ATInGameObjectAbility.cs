using UnityEngine;
using Tangent.Game;

/// <summary>
/// An in-game object with an attack of its own: it fires its missile from its attack position at a
/// target, or strikes the target itself when it has no missile, then waits a cool time.
/// </summary>
public class ATInGameObjectAbility : ATInGameObject
{
	private float m_nextAttackTime;

	protected override void OnInitialization()
	{
		base.OnInitialization();
		m_nextAttackTime = 0f;
	}

	public bool IsAttackReady()
	{
		return TimeManager.time >= m_nextAttackTime;
	}

	/// <summary>
	/// The missile is made with its own table stats at this object's level, on this object's team,
	/// and flies straight at the target's center at its speed; it is parented to the platform under
	/// it, so it goes with that platform. The next attack waits the missile's cool time, or this
	/// object's own when it strikes by itself.
	/// </summary>
	public void Attack(InGameObject target)
	{
		string missile = m_param.GetMissile();
		if (string.IsNullOrEmpty(missile))
		{
			WaitCoolTime(m_param);
			target.GetDamagedBy(this);
			return;
		}

		var missileParam = BattleManager.Instance.GetParameter(missile, GetLevel());
		WaitCoolTime(missileParam);
		var bullet = BattleManager.Instance.New(missile, GetTeamIndex(), missileParam);
		if (bullet == null)
		{
			return;
		}

		Vector3 from = GetAttackPosition();
		Vector3 dir = (target.GetCenterPosition() - from).normalized;
		PlatformNode node = DynamicPlatform.Instance.GetNode(from);
		if (node != null)
		{
			bullet.transform.SetParent(node.GetTransform());
		}
		bullet.SetPosition(from, dir, Vector3.up);
		bullet.SetMovingVector(dir * bullet.GetSpeed());
	}

	private void WaitCoolTime(InGameObject.Parameter param)
	{
		m_nextAttackTime = TimeManager.time + Random.Range(param.GetMinCooltime(), param.GetMaxCooltime());
	}
}
