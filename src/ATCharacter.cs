/*
 * Abstract character base whose attack and center positions are both one radius above the object
 * along its up vector. A vulnerability flag gates DotDamage. DotDamage reuses a single DotDamage
 * action, creating it on first use and then reconfiguring and restarting it on each call.
 */
using UnityEngine;
using Tangent.Game;

public abstract class ATCharacter : ATInGameObjectAbility
{
	protected Transform m_dummy001;
	private bool m_vulnerable = true;

	public override void OnModelChanged()
	{
		base.OnModelChanged();
		// The Dummy001 reference is looked up again after every model change, including inactive
		// children.
		m_dummy001 = Radical.FindChildIncludingDeactivated(transform, "Dummy001");
	}

	public override Vector3 GetAttackPosition()
	{
		return GetPosition() + GetUp() * GetRadius();
	}
	
	public override Vector3 GetCenterPosition()
	{
		return GetPosition() + GetUp() * GetRadius();
	}

	public void SetVulnerable(bool b)
	{
		m_vulnerable = b;
	}

	public bool GetVulnerable()
	{
		return m_vulnerable;
	}

	public virtual void DotDamage(float executionTime, float repeatingTime, float damage)
	{
		// An invulnerable character ignores the call completely, so nothing is created or reset.
		if (m_vulnerable)
		{
			var act = GetAction<DotDamage>();
			if (act == null)
			{
				// The action is created once; later calls overwrite its time, interval and damage
				// on the same instance instead of adding a second one.
				act = AddToActionPool(new DotDamage()) as DotDamage;
			}
			act.SetExecutionTime(executionTime);
			act.SetRepeatingTimeGap(repeatingTime);
			act.SetMainValue(damage);
			act.Enable();
			act.Execute();
			act.StartDotDamage();
		}
	}
}
