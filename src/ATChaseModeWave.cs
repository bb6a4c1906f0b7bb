using UnityEngine;
using Tangent.Game;

/// <summary>
/// The escape mode's driver: the Ice King flies after the runner a set distance behind it while
/// the track is laid from the escape patterns, for the mode's time.
/// </summary>
public class ATChaseModeWave : ATModeWave
{
	private const string iceKingName = "IceKing";
	private const string waveName = "Escape";
	private const float chaseDistance = 8f;

	private InGameObject m_iceKing;

	public override void InitMode()
	{
		base.InitMode();
		m_Mode = ATBattleManager.MODE.CHASE;
	}

	public override void EnterMode(Vector3 pos)
	{
		base.EnterMode(pos);
		curWaveName = waveName;
		DynamicPlatform.Instance.m_builder.Setup(pos);
		if (m_iceKing == null)
		{
			m_iceKing = BattleManager.Instance.UnmanagedNew(iceKingName);
		}
		FollowRunner();
		SetMode();
	}

	protected override void SetMode()
	{
		StartModeTimer();
	}

	protected override void OnUpdate()
	{
		if (m_runner != null && m_iceKing != null)
		{
			FollowRunner();
		}
	}

	private void FollowRunner()
	{
		m_iceKing.SetPosition(m_runner.GetPosition() + Vector3.back * chaseDistance, Vector3.forward, Vector3.up);
	}

	public InGameObject GetIceKing()
	{
		return m_iceKing;
	}

	public override void ClearMode()
	{
		base.ClearMode();
		if (m_iceKing != null)
		{
			m_iceKing.DeleteMe();
			m_iceKing = null;
		}
	}
}
