using System.Collections.Generic;
using UnityEngine;

namespace Tangent.Game
{
	/// <summary>
	/// A bullet's hit: a hostile object within range takes the main value as damage, then the
	/// bullet is destroyed unless it penetrates, in which case it hits each object once, no sooner
	/// than the cool time after its last hit.
	/// </summary>
	public class BulletAttack : AttackAction
	{
		float m_range;
		float m_coolTime;
		bool m_penetration = false;
		float m_lastHitTime;
		List<InGameObject> m_hit = new List<InGameObject>();

		public void SetRange(float r)
		{
			m_range = r;
		}

		public void SetCoolTime(float t)
		{
			m_coolTime = t;
		}

		public void SetPenetration(bool p)
		{
			m_penetration = p;
		}

		protected override void OnInit()
		{
			m_hit.Clear();
			m_lastHitTime = float.NegativeInfinity;
		}

		protected override void OnUpdate()
		{
			var owner = GetOwner();
			if (owner.IsDeleting() || BattleManager.Instance == null || TimeManager.time - m_lastHitTime < m_coolTime)
				return;

			var targets = BattleManager.Instance.GetHostileObjects(owner);
			for (int i = 0; i < targets.Count; ++i)
			{
				var target = targets[i];
				if (m_hit.Contains(target) || Vector3.Distance(target.GetCenterPosition(), owner.GetPosition()) > m_range + target.GetRadius())
					continue;

				target.GetDamagedBy(this);
				m_lastHitTime = TimeManager.time;
				if (!m_penetration)
				{
					owner.DestroyBy(this);
					return;
				}
				m_hit.Add(target);
			}
		}
	}
}
