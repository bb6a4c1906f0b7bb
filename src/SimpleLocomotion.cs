/*
 * Frame-by-frame locomotion. While either the move timer or the turn timer is unfinished, it
 * rotates the facing toward the target direction and moves the owner. The move goes straight
 * toward the target at the main value per second, along a parabolic arc from start to target, or
 * along the forwarding vector.
 */
using UnityEngine;
using Tangent.Game;

[System.Serializable]
class SimpleLocomotion : Locomotion
{
	public SimpleLocomotion()
	{
	}

	protected override void UpdateLocomotion()
	{
		float moveTime = GetNormalizedMoveTime();
		float turnTime = GetNormalizedTurnTime();
		// Once both timers pass 1, the owner is no longer touched.
		if ( moveTime < 1 || turnTime < 1 )
		{
			// calculate turning vector
			Vector3 dir = GetOwner().GetDirection();
			dir = Vector3.RotateTowards( dir, m_targetDir, m_rotSpeed * TimeManager.deltaTime, 0 );

			// move position
			Vector3 pos = GetOwner().GetPosition();

			if ( m_targetType == TARGET_TYPE.POSITION || m_targetType == TARGET_TYPE.OBJECT )
			{
				Vector3 target = GetTargetPosition();

				if ( m_moveType == MOVE_TYPE.LINEAR )
				{
					pos = Vector3.MoveTowards( pos, target, GetMainValue() * TimeManager.deltaTime );
				}

				else if ( m_moveType == MOVE_TYPE.PARABOLA )
				{
					// Parabola
					pos = Vector3.Lerp( m_startPos, target, moveTime );

					float middle = 0.5f;
					// The arc is zero at times 0 and 1 and peaks at m_heightParameter at half
					// time. For example, height 3 at time 0.25 gives -12 × 0.0625 + 3 = 2.25.
					float param = -m_heightParameter /(middle * middle);
					
					float height = param * (moveTime - middle) * (moveTime - middle) + m_heightParameter;

					pos.y += height;
				}
			}

			else if ( m_targetType == TARGET_TYPE.VECTOR )
			{
				pos += m_forwardingVector * TimeManager.deltaTime;
			}

			GetOwner().SetPosition( pos, dir, m_upVector );
		}
	}
}
