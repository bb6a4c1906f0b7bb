using UnityEngine;
using Tangent.Game;

/// <summary>
/// A skill's guard: it runs along with its leader at its offset (z from the leader, x as its lane,
/// on the ground), or charges at the object it is engaged with and crushes it, knocking it away
/// when it can be blown and blowing itself up. Told to move, it leaves its leader.
/// </summary>
public class ATRushNCrusher : ATMob
{
	private const float chargeSpeed = 30f;
	private const float crushDistance = 1f;
	private const float crushForce = 500f;
	private const float blowUpTime = 1f;

	private Vector3 m_offset;
	private InGameObject m_leader;
	private TomInGameObject m_engaged;

	protected override void OnInitialization()
	{
		base.OnInitialization();
		m_leader = null;
		m_engaged = null;
	}

	public void SetOffset(Vector3 offset)
	{
		m_offset = offset;
	}

	public Vector3 GetOffset()
	{
		return m_offset;
	}

	public void SetTarget(InGameObject leader)
	{
		m_leader = leader;
		m_engaged = null;
		PlayAnimation(ATAnimation.Run);
	}

	public void SetEngaged(TomInGameObject target)
	{
		m_engaged = target;
		m_leader = null;
		PlayAnimation(ATAnimation.Run);
	}

	/// <summary>
	/// Where the guard's locomotion is taking it.
	/// </summary>
	public Vector3 GetTargetPosition()
	{
		return GetAction<Locomotion>().GetTargetPosition();
	}

	public new void Move(Vector3 target, float speed)
	{
		m_leader = null;
		m_engaged = null;
		base.Move(target, speed);
	}

	/// <summary>
	/// The guard dies and is thrown up and back off the track; the blow deletes it a second later.
	/// A guard already blown stays as it is.
	/// </summary>
	public void BlowUp()
	{
		if (IsDeleting() || GetAction<Blow>().IsExecuting())
		{
			return;
		}
		m_leader = null;
		m_engaged = null;
		SetHP(0);
		RandomBlow(new Vector3(Random.Range(-1f, 1f), 2f, -1f) * 10f);
		GetAction<Blow>().SetExecutionTime(blowUpTime);
	}

	protected override void Update()
	{
		base.Update();
		if (IsDead() || IsDeleting())
		{
			return;
		}

		if (m_leader != null)
		{
			Vector3 pos = m_leader.GetPosition() + Vector3.forward * m_offset.z;
			pos.x = m_offset.x;
			pos.y = 0f;
			SetPosition(pos, Vector3.forward, Vector3.up);
		}
		else if (m_engaged != null)
		{
			if (!m_engaged.IsActiveObject)
			{
				m_engaged = null;
				BlowUp();
			}
			else if (Vector3.Distance(GetPosition(), m_engaged.GetPosition()) <= crushDistance)
			{
				if (m_engaged.CanBeBlown())
				{
					m_engaged.AddForceAtPosition(crushForce, GetPosition());
				}
				BlowUp();
			}
			else
			{
				base.Move(m_engaged.GetPosition(), chargeSpeed);
			}
		}
	}
}
