using UnityEngine;

/// <summary>
/// A raft on the sea: its AI brings it in to its place as the runner comes, later by its arrival
/// delay, and stops it there.
/// </summary>
public class ATRaft : TomInGameObject
{
	/// <summary>
	/// How much later than the runner the raft reaches its place.
	/// </summary>
	public float m_arriveDelayTime = 0f;

	private Vector3 m_destPos;

	protected override void SetupActionsOnce()
	{
		base.SetupActionsOnce();
		AddToActionPool(new RaftAI());
	}

	public float GetArriveDelayTime()
	{
		return m_arriveDelayTime;
	}

	public void SetDestPos(Vector3 pos)
	{
		m_destPos = pos;
	}
}
