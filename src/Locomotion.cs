/*
 * Base movement action for in-game objects. A caller sets a target: a fixed position, another
 * object or a constant velocity vector. Setting a target records the start point, speed and
 * facing, then starts a move timer whose length is distance over speed. Subclasses implement
 * UpdateLocomotion, which runs each update while moving is enabled. Execution completes once
 * normalized move time passes 1, which notifies the owner; Stop, also called on disable and
 * destroy, freezes the target at the current position.
 */
using UnityEngine;
using Tangent.Game;

public abstract class Locomotion : IGOAction
{
	public enum MOVE_TYPE
	{
		LINEAR,
		ACC,
		PARABOLA,
	}

	public enum TARGET_TYPE
	{
		POSITION,
		OBJECT,
		VECTOR,
		NONE,
	}

	/// <summary>
	/// The followed object, read only when m_targetType is OBJECT.
	/// </summary>
	protected InGameObject m_target = null;

	// TARGET
	protected Vector3 m_targetDir;
	/// <summary>
	/// Position where the current target was set; parabolic moves interpolate from here.
	/// </summary>
	protected Vector3 m_startPos;
	private Vector3 m_targetPos = Vector3.zero;
	protected Vector3 m_forwardingVector = Vector3.zero;
	protected Vector3 m_rotAxis;
	protected TARGET_TYPE m_targetType = TARGET_TYPE.POSITION;

	// PARAM
	private bool m_needMovingUpdate = true;

	protected MOVE_TYPE m_moveType = MOVE_TYPE.LINEAR;
	protected float m_rotSpeed = 360.0f;
	protected float m_heightParameter = 3;
	protected Vector3 m_upVector = Vector3.up;

	private float m_movingDuration = 1;
	/// <summary>
	/// -1 means no move has been started since OnInit.
	/// </summary>
	private float m_movingStartTime = -1;
	private float m_turningDuration = 1;
	private float m_turningStartTime = -1;

	protected Locomotion()
	{
	}

	protected void ExecuteMove( float d )
	{
		m_movingDuration = d;
		m_movingStartTime = TimeManager.time;
		m_needMovingUpdate = true;
	}

	protected void ExecuteTurn( float d )
	{
		m_turningDuration = d;
		m_turningStartTime = TimeManager.time;
	}

	protected float GetNormalizedMoveTime()
	{
		// Elapsed time over duration: 0 at the start and 1 at the planned arrival. For example, a
		// 2 s move checked after 1.5 s gives 0.75. A zero duration returns 0, so a vector move
		// never completes by time.
		return ( m_movingDuration != 0) ? ( TimeManager.time - m_movingStartTime ) / m_movingDuration : 0;
	}

	protected float GetNormalizedTurnTime()
	{
		return ( m_turningDuration != 0 ) ? ( TimeManager.time - m_turningStartTime ) / m_turningDuration : 0;
	}

	protected abstract void UpdateLocomotion();

	protected override bool CheckExecutionCompletionCondition()
	{
		// Completion depends on time only, not on reaching the target.
		return ( GetNormalizedMoveTime() > 1.0f );
	}

	public void SetParabolaHeight( float h )
	{
		m_heightParameter = h;
		m_moveType = MOVE_TYPE.PARABOLA;
	}


    public virtual void SetTargetPosAndSpeed(Vector3 t, float speed)
    {
        SetTarget( t, Vector3.forward, speed );
    }

	public virtual void SetTarget( Vector3 t, Vector3 dir, float speed )
	{
		m_startPos = GetOwner().GetPosition();
		m_forwardingVector = Vector3.zero;
		m_targetPos = t;
		m_target = null;
		m_targetType = TARGET_TYPE.POSITION;
		SetMainValue( speed );
		SetTargetDir( dir );
        SetUpVector(Vector3.up);

        // If the target equals the start, no timer is started and the previous move timing stays
        // in effect; otherwise 10 units at speed 5 gives a 2 s move, for example.
        float distance = Vector3.Distance(m_startPos, GetTargetPosition());
        if (distance != 0)
        {
            ExecuteMove(distance / speed);
        }
	}

	public virtual void SetTargetAndSpeed(InGameObject t, float speed)
	{
		SetTargetAndSpeed( t, Vector3.forward, speed, 0 );
	}


    public virtual void SetTargetAndSpeed(InGameObject t, Vector3 dir, float speed, float gap = 0)
    {
        m_startPos = GetOwner().GetPosition();
        m_forwardingVector = Vector3.zero;
        m_target = t;
        m_targetType = TARGET_TYPE.OBJECT;
        SetMainValue( speed );
        SetTargetDir(dir);
        SetUpVector( Vector3.up );

        float distance = Vector3.Distance(m_startPos, GetTargetPosition());
        // gap only shortens the timer. For example, distance 12, gap 2 and speed 5 give 2 s; if
        // gap covers the whole distance, no move is started.
        if ( distance-gap > 0)
        {
            ExecuteMove((distance-gap) / speed);
        }
    }

	public void UpdateTargetPosition(Vector3 p)
	{
		m_targetPos = p;
	}

    public Vector3 GetTargetPosition()
    {
        if (m_targetType == TARGET_TYPE.POSITION)
        {
            return m_targetPos;
        }
        else if (m_targetType == TARGET_TYPE.OBJECT)
        {
            // Reads the object's live position, so the target tracks it; m_target has to be set,
            // as SetTargetAndSpeed does.
            return m_target.GetPosition();
        }
        else
        {
            // VECTOR and NONE have no target point.
            CLog.LogError("Invalid call.");
            return Vector3.zero;
        }
    }

    public virtual void SetTargetDir(Vector3 t)
    {
        m_targetDir = t;
        Vector3 cur = GetOwner().GetDirection();
        float angle = Vector3.Angle(cur, m_targetDir);
        if (angle != 0)
        {
            // Vector3.Angle returns degrees, so 90° at the default rate of 360 gives a 0.25 s
            // turn.
            ExecuteTurn(angle / m_rotSpeed);
        }
    }

    public virtual void SetMovingVector(Vector3 d)
    {
        m_targetType = TARGET_TYPE.VECTOR;
        m_forwardingVector = d;
        // A zero duration keeps normalized move time at 0, so the vector move runs until it is
        // stopped.
        ExecuteMove(0);
    }

    public void SetUpVector(Vector3 u)
    {
        m_upVector = u;
    }

	public virtual void Stop()
	{
		// UpdateLocomotion stays off until the next ExecuteMove turns it back on.
		m_needMovingUpdate = false;
		m_target = null;
		m_targetPos = GetOwner().GetPosition();
		m_forwardingVector = Vector3.zero;
	}

	protected override void OnUpdate()
	{
		if ( m_needMovingUpdate )
		{
			UpdateLocomotion();
		}
	}

	protected override bool CheckExecutionTrigger()
	{
		return true;
	}

	public override void OnDestroy()
	{
		Stop();
	}

	protected override void OnDisabled()
	{
		Stop();
	}

	/// <summary>
	/// Sets the turn rate used by RotateTowards in subclasses; the same rate scales future turn
	/// durations. Also stores an axis.
	/// </summary>
	public void Rotate( float rotSpeed, Vector3 axis )
	{
		m_rotSpeed = rotSpeed;
		m_rotAxis = axis;
	}

	protected override void OnExecution()
	{
	}

	protected override void OnExecutionCompletion( bool canceled )
	{
		base.OnExecutionCompletion( canceled );

		// Tells the owner the move ended and whether it was canceled.
		GetOwner().OnMoveCompletion( canceled );
	}

	protected override void OnInit()
	{
		// Starts execution at init, then resets both timers to defaults and the target type to
		// NONE until a Set call picks a target.
		Execute();

		m_movingStartTime = -1;
		m_turningStartTime = -1;
		m_movingDuration = 1;
		m_turningDuration = 1;

		m_targetType = TARGET_TYPE.NONE;
	}
}
