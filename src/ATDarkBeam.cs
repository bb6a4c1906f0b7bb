using UnityEngine;
using Tangent.Game;

/// <summary>
/// A dark beam across the track that hurts the runner: it spins about the track's axis, or shifts up
/// and down, as its pattern says.
/// </summary>
public class ATDarkBeam : TomInGameObject
{
	/// <summary>
	/// Moves the beam about the place where its pattern put it; beams of odd groups turn the other
	/// way, so neighbouring groups cross.
	/// </summary>
	public class MyAI : AIAction
	{
		public enum MoveType
		{
			ROTATION_STATIC,
			VERT_SHIFT_STATIC,
		}

		private const float rotationSpeed = 90f;
		private const float shiftSpeed = 1f;
		private const float shiftHeight = 2f;

		private bool m_moving = false;
		private MoveType m_moveType;
		private float m_direction = 1f;
		private Vector3 m_basePos;
		private float m_startTime;

		protected override void OnInit()
		{
			m_moving = false;
		}

		public void SetMoveType(MoveType moveType, int groupId)
		{
			m_moving = true;
			m_moveType = moveType;
			m_direction = groupId % 2 == 0 ? 1f : -1f;
			m_basePos = GetOwner().GetPosition();
			m_startTime = TimeManager.time;
		}

		protected override void OnUpdate()
		{
			if (!m_moving)
			{
				return;
			}

			float t = TimeManager.time - m_startTime;
			if (m_moveType == MoveType.ROTATION_STATIC)
			{
				Vector3 up = Quaternion.AngleAxis(m_direction * rotationSpeed * t, Vector3.forward) * Vector3.up;
				GetOwner().SetPosition(m_basePos, Vector3.back, up);
			}
			else
			{
				float h = m_direction > 0 ? Mathf.PingPong(t * shiftSpeed, shiftHeight) : shiftHeight - Mathf.PingPong(t * shiftSpeed, shiftHeight);
				GetOwner().SetPosition(m_basePos + Vector3.up * h, Vector3.back, Vector3.up);
			}
		}
	}

	private MyAI m_ai;

	protected override void SetupActionsOnce()
	{
		base.SetupActionsOnce();
		m_ai = AddToActionPool(new MyAI());
	}

	/// <summary>
	/// Starts the beam's move from where it stands now.
	/// </summary>
	public void SetPattern(string name, MyAI.MoveType moveType, int groupId)
	{
		m_ai.SetMoveType(moveType, groupId);
	}
}
