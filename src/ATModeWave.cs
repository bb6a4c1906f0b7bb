using UnityEngine;
using ElsarixFramework;
using Tangent.Game;

/// <summary>
/// A special mode's driver, one for each mode in the battle manager's action pool. Entering the
/// mode enables and executes it; leaving any mode clears it, which disables it. It names the wave
/// that the mode's patterns are laid from, and counts the waves. The battle waves lay their own
/// patterns; the other modes have the builder lay their wave's from where they enter.
/// </summary>
public abstract class ATModeWave : Action
{
	protected ATBattleManager.MODE m_Mode;
	protected TomRunnerController m_runner;
	protected int m_stageId;
	protected int m_waveIndex;
	protected int m_endwaveIndex;
	protected string curWaveName = string.Empty;
	protected bool largePortal;

	protected TomInGameManager ingamemanager
	{
		get { return (TomInGameManager)InGameManager.Instance; }
	}

	/// <summary>
	/// Called at the start of each run, before the first mode is set.
	/// </summary>
	public virtual void InitMode()
	{
		m_waveIndex = 0;
		m_endwaveIndex = 0;
		curWaveName = string.Empty;
		Disable();
	}

	/// <summary>
	/// Each entry into a special mode counts as the run's next mode entry.
	/// </summary>
	public virtual void EnterMode(Vector3 pos)
	{
		var battle = (ATBattleManager)BattleManager.Instance;
		m_runner = battle.GetMain();
		m_stageId = battle.GetStageId();
		m_waveIndex = 0;
		battle.SetEnterModeNumber(battle.GetEnterModeNumber() + 1);
		Enable();
		Execute();
	}

	protected virtual void SetMode()
	{
	}

	/// <summary>
	/// Whether the mode was won, so that its end brings a reward rather than a plain return.
	/// </summary>
	public virtual bool IsReward()
	{
		return false;
	}

	public virtual void ClearMode()
	{
		Disable();
	}

	public void SetLargePortal(bool large)
	{
		largePortal = large;
	}

	public string GetCurWaveName()
	{
		return curWaveName;
	}

	/// <summary>
	/// The mode lasts its configured time; then the run goes back to the normal mode. The timer
	/// stands still in the tutorial.
	/// </summary>
	protected void StartModeTimer()
	{
		var battle = (ATBattleManager)BattleManager.Instance;
		var timer = battle.GetModeTimer();
		timer.SetExecutionTime(MonoSingleton<ConfigTableMgr>.instance.GetConfigData("ShootingModeSeconds"));
		if (MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() == null)
		{
			timer.Execute();
		}
		timer.SetExecutionCompletionCallback((cause) => battle.SetMode(ATBattleManager.MODE.NORMAL));
	}
}
