using Tangent.Game;

/// <summary>
/// The rush mode's driver: the track runs downhill from the rush patterns for the mode's time,
/// and the rolling objects come the faster the longer the mode has run.
/// </summary>
public class ATRushModeWave : ATModeWave
{
	private const string waveName = "Rush";

	public override void InitMode()
	{
		base.InitMode();
		m_Mode = ATBattleManager.MODE.RUSH;
	}

	public override void EnterMode(UnityEngine.Vector3 pos)
	{
		base.EnterMode(pos);
		curWaveName = waveName;
		DynamicPlatform.Instance.m_builder.Setup(pos);
		SetMode();
	}

	protected override void SetMode()
	{
		StartModeTimer();
	}

	/// <summary>
	/// The speed added to an object made now: none at the start of the mode, up to its own base
	/// speed at the end.
	/// </summary>
	public float CalcIncreseObjSpeed(float baseSpeed)
	{
		return baseSpeed * ((ATBattleManager)BattleManager.Instance).GetModeTimer().GetNormalizedExecutionTime();
	}
}
