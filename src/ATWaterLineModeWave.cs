/// <summary>
/// The water mode's driver: the runner goes from raft to raft over the sea, laid from the water
/// patterns, for the mode's time.
/// </summary>
public class ATWaterLineModeWave : ATModeWave
{
	private const string waveName = "WaterLine";

	public override void InitMode()
	{
		base.InitMode();
		m_Mode = ATBattleManager.MODE.WATERLINE;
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
}
