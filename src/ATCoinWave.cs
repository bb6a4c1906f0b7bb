/// <summary>
/// The gold episode's driver: the whole run is in the coin mode, laid once from the gold map's
/// pattern (its coins, then the magic stone that ends the run), with no time limit.
/// </summary>
public class ATCoinWave : ATModeWave
{
	private const string waveName = "GoldMap";

	public override void InitMode()
	{
		base.InitMode();
		m_Mode = ATBattleManager.MODE.COIN;
	}

	public override void EnterMode(UnityEngine.Vector3 pos)
	{
		base.EnterMode(pos);
		curWaveName = waveName;
		DynamicPlatform.Instance.m_builder.Setup(pos);
	}
}
