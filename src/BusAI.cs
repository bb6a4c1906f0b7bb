/*
 * Drives a bus that belongs to a chain linked through m_prev and m_next. On its single execution,
 * Init records the current position as the target and moves the bus ahead of it in +z by up to 5
 * seconds of travel. Each update moves the lead bus in z according to the player's estimated
 * arrival time and slides it into the target lane. Followers keep a fixed gap behind their
 * predecessor and ease into the lane along a curve. A simple gravity-and-bounce step runs on y,
 * and the bus is unlinked and despawned once it enters the platform's dump zone.
 */
using UnityEngine;
using Tangent.Game;

class BusAI : AIAction
{
	/// <summary>
	/// A bus with no previous bus leads and computes its own z; the others follow m_prev.
	/// </summary>
	private Bus m_prev = null;
	private Bus m_next = null;

    private Vector3 targetPos;
	private float startMovingTime = 5f;
	/// <summary>
	/// Zero means a follower's lane shift has not started yet; OnInit resets it.
	/// </summary>
	private float shiftingStartTime = 0f;
	private float shiftingStartX;
	private Vector3 m_vel = new Vector3();

    protected override bool CheckExecutionTrigger()
    {
        return NotExecutedYet();
    }

    protected override void OnExecution()
    {
        // This runs only once, because the trigger fires only while the action has not executed
        // yet; the spawn position becomes the target.
        Init( GetOwner().GetPosition(), false);
    }

    protected override void OnInit()
    {
        m_prev = null;
        m_next = null;
        shiftingStartTime = 0f;
    }

    public Bus GetTheLast()
	{
		// Follows m_next recursively to the tail and returns the owner itself when there is no
		// next bus.
		return m_next ?  m_next.GetTheLast() : (Bus) GetOwner();
	}

	public Bus GetNext()
	{
		return m_next;
	}

	public void SetNext( Bus b )
	{
		m_next = b;
	}

	public void SetPrev( Bus b )
	{
		m_prev = b;
	}

	public void Link( Bus prev )
	{
		m_prev = prev;

		// In this case, I replace prev.m_next, perchance.
		prev.SetNext( (Bus)GetOwner() );
	}

	private void Init( Vector3 p, bool shifting )
	{
		targetPos = p;
		m_vel = Vector3.zero;

		bool velocityBase = true;

		if ( velocityBase )
		{
			TomInGameManager manager = (TomInGameManager)InGameManager.Instance;

			// The head start is capped at 5 s. For example, at speed 4 with an estimated arrival
			// of 3 s, the bus starts 12 units beyond the target along +z.
			startMovingTime = Mathf.Min( 5f, manager.GetEstimatedArrivalTimeFromPlayer( targetPos ) );

			var pos = targetPos + Vector3.forward * startMovingTime * GetOwner().GetSpeed();

			// With shifting, the bus spawns in a different lane from its target: the side lanes
			// start in the middle, and the middle lane starts on a random side with even odds.
			if ( shifting )
			{
				if ( targetPos.x == -1 )
				{
					pos.x = 0;
				}
				else if ( targetPos.x == 0 )
				{
					pos.x = ( Util.CheckProbability( 50) ? -1 : 1);
				}
				else if ( targetPos.x == 1 )
				{
					pos.x = 0;
				}
			}

			GetOwner().SetPosition( pos, Vector3.forward, Vector3.up );

		}
		else
		{
			GetOwner().SetPosition( targetPos, Vector3.forward, Vector3.up );
		}
	}

	protected override void OnUpdate()
	{
		DynamicPlatform platform = DynamicPlatform.Instance;
		if ( platform != null )
		{
			Vector3 pos = GetOwner().GetPosition();

			float GetOwnerSpeed = GetOwner().GetSpeed();

			if ( GetOwnerSpeed != 0 )
			{
				TomInGameManager manager = (TomInGameManager) InGameManager.Instance;
				float estimatedTime = manager.GetEstimatedArrivalTimeFromPlayer( targetPos );

				if ( m_prev == null )
				{
					if ( estimatedTime < startMovingTime )
					{
						// The lead bus slides toward its lane only inside the last shiftingTime
						// before arrival, at busShiftSpeed units per second.
						if ( ( targetPos.x != pos.x ) && ( estimatedTime < TomInGameManager.ingameSetting.shiftingTime ) && ( estimatedTime > 0) )
						{
							pos.x = Mathf.MoveTowards( pos.x, targetPos.x, TimeManager.deltaTime * TomInGameManager.ingameSetting.busShiftSpeed );
						}

						// z is scaled away from the platform centre by the bus-to-runner speed
						// ratio. For example, a target 20 ahead of the centre with ratio 1.5 gives
						// z = target + 30.
						var zOffset = targetPos.z - manager.GetPlatformCenter().z;
						pos.z = targetPos.z + zOffset * GetOwnerSpeed / manager.GetMainCharacter().GetBaseSpeed();
					}
				}
				else
				{
					Vector3 prevPos = m_prev.GetPosition();

					// Followers hold a fixed rowLength offset in z from the previous bus.
					pos.z = prevPos.z + TomInGameManager.ingameSetting.rowLength;

					// A follower starts its shift only once the previous bus is within 0.3 of the
					// target lane; the start time and x are latched on the first such frame.
					if ( ( targetPos.x != pos.x ) && ( Mathf.Abs( prevPos.x - targetPos.x ) < 0.3f) && ( estimatedTime > 0) )
					{
						if ( shiftingStartTime == 0 )
						{
							shiftingStartTime = Time.time;
							shiftingStartX = pos.x;
						}

						// The curve is sampled at elapsed time scaled by busShiftTailSpeed, and
						// LerpUnclamped lets curve values above 1 overshoot the lane.
						float t = ( ( TomInGameManager ) InGameManager.Instance).m_busShiftingCurve.Evaluate( ( Time.time - shiftingStartTime ) * TomInGameManager.ingameSetting.busShiftTailSpeed );
						pos.x = Mathf.LerpUnclamped( shiftingStartX, targetPos.x, t );
					}
				}
			}

			// Gravity at twice gravityScale is added to the vertical velocity each frame, and
			// dropping below y = 0 clamps the bus to the ground.
			m_vel.y += -TomInGameManager.ingameSetting.gravityScale * 2f * TimeManager.deltaTime;

			pos += m_vel * TimeManager.deltaTime;
			if ( pos.y < 0 )
			{
				pos.y = 0;
				// A landing with squared speed above 1 bounces back at 60% and shakes the camera;
				// the amplitude is lerped from 0.01 to 0.1 as sqrMagnitude goes from 0 to 100.
				// Slower landings stop dead.
				if ( m_vel.sqrMagnitude > 1f )
				{
					float t = 0.6f;
					m_vel.y = -m_vel.y * t;
					( (TomInGameManager) InGameManager.Instance ).ShakeCamera( 0.1f, Vector3.one * Mathf.Lerp( 0.01f, 0.1f, m_vel.sqrMagnitude / 100f ) );
				}
				else
				{
					m_vel = Vector3.zero;
				}
			}

			GetOwner().SetPosition( pos, Vector3.back, Vector3.up );

			if ( platform.IsInDumpZone( pos ) )
			{
				// The following bus is repointed to this bus's predecessor, so it keeps trailing
				// the chain after this one is despawned.
				if ( m_next != null )
					m_next.SetPrev ( m_prev );

				Pool.Despawn( GetOwner().gameObject );
			}
		}
	}

	public Vector3 GetTargetPos()
	{
		return targetPos;
	}
}
