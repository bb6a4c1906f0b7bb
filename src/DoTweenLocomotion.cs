/*
 * Locomotion variant built on DOTween. On execution with a position or object target, it tweens
 * the owner's position to the target over the execution time. Each update, a non-zero forwarding
 * vector drifts the owner while it turns toward the target direction.
 */
using UnityEngine;
using DG.Tweening;
using Tangent.Game;

class DoTweenLocomotion : Locomotion
{
	DG.Tweening.Tweener m_tweener = null;

	protected override void OnExecution()
	{
		if ( m_targetType == TARGET_TYPE.OBJECT || m_targetType == TARGET_TYPE.POSITION )
		{
			m_tweener = DOTween.To(
					() => GetOwner().GetPosition(),
					x => GetOwner().SetPosition( x, GetOwner().GetDirection(), Vector3.up ),
					GetTargetPosition(),
					GetExecutionTime() );
		}
	}

	public void Move( Vector3[] waypoints, float[] durations )
	{
	}

	public override void SetMovingVector( Vector3 d )
	{
		// Unlike the base class, this only stores the vector and leaves the target type and move
		// timer unchanged.
		m_forwardingVector = d;
	}

    public override void Stop()
    {
		base.Stop();
		// Pauses the tween created in OnExecution.
		m_tweener.Pause();
    }

    protected override void UpdateLocomotion()
	{
		if ( m_forwardingVector == Vector3.zero )
		{
			return;
		}
		else
		{
			Vector3 pos = GetOwner().GetPosition() + m_forwardingVector * TimeManager.deltaTime;
			Vector3 dir = GetOwner().GetDirection();
			// Turns the facing toward m_targetDir by at most m_rotSpeed times deltaTime radians
			// per frame.
			Vector3 newDir = Vector3.RotateTowards( dir, m_targetDir, m_rotSpeed * TimeManager.deltaTime, 0 );
			GetOwner().SetPosition( pos, newDir, Vector3.up );
		}
	}
}
