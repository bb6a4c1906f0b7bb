/*
 * Projectile object whose BulletAttack takes its range and attack from the bullet itself, with no
 * cooldown. It moves with SimpleLocomotion and casts a shadow only when m_shadow is set and the
 * radius is positive. When an action destroys it, the bullet deletes itself after 0.3 seconds.
 */
using UnityEngine;
using Tangent.Game;
class ATBullet : ATInGameObject
{
	protected BulletAttack	m_attack = null;
    public bool m_shadow = true;
	protected override void SetupActionsOnce()
	{
		m_attack = new BulletAttack();
		m_attack.SetRange(GetRange());
		m_attack.SetMainValue(GetAttack());
		m_attack.SetCoolTime(0);
		AddToActionPool(m_attack);
		AddToActionPool(new SimpleLocomotion());

        if (m_shadow)
        {
            if (GetRadius() > 0)
            {
                AddToActionPool(new ShadowCaster(GetRadius()));
            }
        }
    }

	protected override void OnDestroyedByAction(Tangent.Game.Action cause)
	{
		Delete(.3f);
	}

	/// <summary>
	/// m_attack exists only after SetupActionsOnce has run, so call this after setup.
	/// </summary>
	public void SetPenetration(bool p)
	{
		m_attack.SetPenetration(p);
	}
}
