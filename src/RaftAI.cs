/*
 * Raft placement and sliding. On its single execution, Init sets the destination to the current
 * position and puts the target point further in +z by the raft's arrive delay. It then places the
 * raft ahead of that point by up to 5 seconds of travel and hands the destination to the raft.
 * Each update scales z away from the platform centre by the raft-to-runner speed ratio, never
 * letting it go below the destination z.
 */
using UnityEngine;
using Tangent.Game;

public class RaftAI : AIAction
{
	private Vector3 DestPos;
	private Vector3 targetPos;

	private Vector3 m_vel = new Vector3();

	private float startMovingTime = 5f;
	private ATRaft target;

	protected override bool CheckExecutionTrigger()
	{
		return ( NotExecutedYet() );
	}

    protected override void OnExecution()
	{
		Init( GetOwner().GetPosition() );
	}

    protected override void OnInit() 
    {
    }

    private void Init( Vector3 p )
	{
		target = (ATRaft) GetOwner();

		DestPos = targetPos = p;
		// The arrive delay is added straight to z, so targetPos lies that many units beyond
		// DestPos.
		targetPos.z = targetPos.z + target.GetArriveDelayTime();

		m_vel = Vector3.zero;

		if ( GetOwner().GetSpeed() > 0 )
		{
			TomInGameManager manager = (TomInGameManager) InGameManager.Instance;
			// The head start is capped at 5 s; for example, speed 3 and a 2 s estimated arrival
			// put the raft 6 units further in +z.
			startMovingTime = Mathf.Min( 5f, manager.GetEstimatedArrivalTimeFromPlayer( targetPos ) );

			var pos = targetPos + Vector3.forward * startMovingTime * GetOwner().GetSpeed();

			GetOwner().SetPosition( pos, Vector3.forward, Vector3.up );
		}
		else
		{
			GetOwner().SetPosition( targetPos, Vector3.forward, Vector3.up );
		}

		target.SetDestPos( DestPos );
	}

	protected override void OnUpdate()
	{
		DynamicPlatform platform = DynamicPlatform.Instance;
		if ( platform != null && target != null )
		{
			Vector3 pos = GetOwner().GetPosition();

			float GetOwnerSpeed = target.GetSpeed();

			if ( GetOwnerSpeed != 0 )
			{
				TomInGameManager manager = (TomInGameManager) InGameManager.Instance;
				float estimatedTime = manager.GetEstimatedArrivalTimeFromPlayer( targetPos );

				if ( estimatedTime < startMovingTime )
				{
					var zOffset = targetPos.z - manager.GetPlatformCenter().z;
					pos.z = targetPos.z + zOffset * GetOwnerSpeed / manager.GetMainCharacter().GetBaseSpeed();
				}
			}

			// Clamps z so the raft never goes past DestPos toward -z; a computed z of 4 with a
			// DestPos.z of 7 becomes 7.
			if ( DestPos.z >= pos.z )
				pos.z = DestPos.z;

			GetOwner().SetPosition( pos, Vector3.back, Vector3.up );
		}
	}
}
