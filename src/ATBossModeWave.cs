/*
 * Runs the boss-portal mode with the same wave flow as the battle-portal mode, under MODE.BOSS.
 * Waves come from the desert-boss pattern and setting tables, and wave names get no platform
 * suffix. Runner battle mode is entered with an extra true argument, and the mode shows a
 * different start message. EnterMode sets the levels, places the first wave and starts the timer.
 * OnUpdate places each next wave once three or fewer hostiles remain, until the index passes
 * m_endwaveIndex.
 */
using UnityEngine;
using ElsarixFramework;
using Tangent.Game;
public class ATBossModeWave : ATModeWave
{
	/// <summary>
	/// Z past which the runner enters battle mode; -1 means no zone is set.
	/// </summary>
	private float				m_battleZone = -1f;
	private Vector2				m_waveBand = Vector2.zero;
	private int 				m_enemyGroupID = 0;
	/// <summary>
	/// Bounds for GetEnemyLevel; reset from config in InitMode and raised in CalcEnemyLevel.
	/// </summary>
	private int					m_minLevel;
	private int					m_maxLevel;
	private Vector3				backstepLimitPos;
	private float				startingZ;
	protected override void OnUpdate()
	{
		if (m_runner == null)
		{
			return;
		}

		if (IsBattleZoneValid())
		{
			if (m_runner.GetPosition().z > m_battleZone)
			{
				// The third argument is passed only here; the other SetBattleMode calls in this
				// class use two arguments.
				m_runner.SetBattleMode(true, m_battleZone, true);
			}
		}

		var enemies = BattleManager.Instance.GetHostileObjects(m_runner);
		// This check runs every frame, so m_waveIndex keeps rising while three or fewer hostiles
		// remain. Waves are placed only while the index is at most m_endwaveIndex.
		if (enemies.Count <= 3)
		{
			m_waveIndex++;
			if (m_waveIndex <= m_endwaveIndex)
			{
				CreateNextWave(ingamemanager.GetPlatformCenter()+Vector3.forward*10);
			}
			else
			{
				if(IsBattleZoneValid())
                ClearBattleZone();
			}
		}
	}

	protected override void OnExecutionCompletion(bool canceled)
	{
		ClearBattleZone();
	}
	
	public void SetBattleZone(float z)
	{
		m_battleZone = z;
	}
	
	public void ClearBattleZone()
	{
		// The runner is called only when a zone is active.
		if (IsBattleZoneValid())
		{
			m_runner.SetBattleMode(false, 0);
		}
		
		m_battleZone = -1;
	}
	
	private bool IsBattleZoneValid()
	{
		return m_battleZone >= 0;
	}

	public override void InitMode()
	{
		base.InitMode();
        ClearBattleZone();
        m_waveBand = Vector2.zero;
        m_enemyGroupID = 0;
		m_Mode = ATBattleManager.MODE.BOSS;

        // These must be reset here before each EnterMode, since CalcEnemyLevel adds to them.
        m_minLevel = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("BattleModeMonsterBaseMinLevel");
		m_maxLevel = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("BattleModeMonsterBaseMaxLevel");
    }

	public override void EnterMode(Vector3 pos)
	{
		base.EnterMode(pos);
		// Levels are computed before the first wave is placed.
		CalcEnemyLevel();
		CreateNextWave(pos);
		SetMode();
	}

	protected override void SetMode()
	{
		var timerActor = (BattleManager.Instance as ATBattleManager).GetModeTimer();
		// The duration comes from the same "ShootingModeSeconds" key used by the battle mode; the
		// timer starts only outside tutorials.
		timerActor.SetExecutionTime(MonoSingleton<ConfigTableMgr>.instance.GetConfigData("ShootingModeSeconds"));
        if (MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() == null)
            timerActor.Execute();
        timerActor.SetExecutionCompletionCallback((cause) =>
			{
				// Return to NORMAL happens only if non-player objects are still present at
				// timeout.
				if (IsReward() == false)
				{
					(BattleManager.Instance as ATBattleManager).SetMode(ATBattleManager.MODE.NORMAL);
				}
			});

        if(MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() != null)
            MonoSingleton<ListenerManager>.instance.SendDirectEvent("DropInBattlePortal");
        ATEffectAnimator.SetText(LocalizationMgr.GetMessage(12358));
    }

	public override bool IsReward()
	{
		// True when no non-Player object remains, including when the list is empty.
		return BattleManager.Instance.GetAllInGameObjectList()
			.FindAll(item => item.GetTeam() != InGameObject.TEAM.Player)
			.Count == 0;
	}

	public override void ClearMode()
	{
		base.ClearMode();
		ClearBattleZone();
		if (m_runner != null)
		{
			m_runner.SetBattleMode(false, 0);
		}
	}

	private void CreateNextWave(Vector3 pos)
	{
		m_enemyGroupID++;
		ClearBattleZone();
		m_waveBand = Vector2.zero;
		startingZ = 0;
		// The first wave is placed 50 units ahead of the runner and later waves 20 ahead.
		if (m_waveIndex == 0)
		{
			startingZ = m_runner.GetPosition().z + 50;
		}
		else
		{
			startingZ = m_runner.GetPosition().z + 20;
		}

        int enterModeNum = (BattleManager.Instance as ATBattleManager).GetEnterModeNumber();

        if(ingamemanager.IsTutorial())
        {
            curWaveName = "TutorialBattle";
        }else{
	        // The desert-boss table fills curWaveName and m_endwaveIndex by ref.
	        MonoSingleton<PatternsTableMgr>.instance.SetDesertBossPatternData(enterModeNum, largePortal, ref curWaveName, ref m_endwaveIndex);
        }
        string portalPatternName = curWaveName;
        // No platform suffix is applied here, so the last wave's name is "<name>,End_<name>", for
        // example "B1,End_B1".
        if (m_waveIndex >= m_endwaveIndex && !ingamemanager.IsTutorial())
        {
            portalPatternName = string.Format("{0},End_{1}", curWaveName, portalPatternName);

        }

        else
        {
            CLog.Log("Not PortalPatternName : " + portalPatternName + " waveIndex : " + m_waveIndex + " , EndWaveIndex : " + m_endwaveIndex + " IsTutorial : " + ingamemanager.IsTutorial());
        }
        DynamicPlatform.Instance.m_builder.PlaceOnePattern(portalPatternName, startingZ);
		// The zone starts at the z of the nearest enemy once the pattern is placed.
		SetBattleZone(BattleManager.Instance.GetDistanceEnemyNearestToRunner(m_runner).z);

		PlatformNode pn = DynamicPlatform.Instance.TheOldest();
		if (pn != null)
		{
			backstepLimitPos = pn.GetMin() + Vector3.forward * 10;
		}
	}

	private void CalcEnemyLevel()
	{
		if ((BattleManager.Instance as ATBattleManager).GetEnterModeNumber() > 1)
		{
			// From the second entry onward, the desert-boss table's increases raise both bounds.
			var enemyPatternSettingInfo = MonoSingleton<PatternsTableMgr>.instance.GetDesertBossSettingData((BattleManager.Instance as ATBattleManager).GetEnterModeNumber(), largePortal);
			m_minLevel += enemyPatternSettingInfo.MinLevelIncrease;
			m_maxLevel += enemyPatternSettingInfo.MaxLevelIncrease;
		}

		var info = ingamemanager.GetEpisodeStageInfo(m_stageId);
		if (info != null)
		{
			var defaultValue = info.BattlePorterMobLvDefaultValue;
			m_minLevel += defaultValue;
			m_maxLevel += defaultValue;
		}
	}

	public Vector3 GetBackStepLimit()
	{
		return backstepLimitPos;
	}

	public int GetEnemyLevel()
	{
		// The upper bound is exclusive; equal bounds give that single value.
		return UnityEngine.Random.Range(m_minLevel, m_maxLevel);
	}
}
