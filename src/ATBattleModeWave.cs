/*
 * Runs the battle-portal mode as a series of enemy waves placed ahead of the runner. EnterMode
 * computes the enemy level range, places the first wave and starts the mode timer. OnUpdate then
 * runs every frame. It puts the runner into battle mode once the runner passes the battle-zone z.
 * When three or fewer hostiles remain, it advances the wave index and places the next wave, until
 * the index passes m_endwaveIndex. m_battleZone uses -1 for no zone. When the timer completes and
 * hostiles remain, the manager switches back to NORMAL mode.
 */
using UnityEngine;
using ElsarixFramework;
using Tangent.Game;

public class ATBattleModeWave : ATModeWave
{
	/// <summary>
	/// Z coordinate past which the runner enters battle mode; any negative value means no zone is
	/// set (see IsBattleZoneValid).
	/// </summary>
	private float				m_battleZone = -1f;
	private Vector2				m_waveBand = Vector2.zero;
	private int 				m_enemyGroupID = 0;
	/// <summary>
	/// Enemy level bounds start from config values in InitMode, are raised by CalcEnemyLevel and
	/// are read by GetEnemyLevel.
	/// </summary>
	private int					m_minLevel;
	private int					m_maxLevel;
	/// <summary>
	/// Set from the oldest platform node each time a wave is placed; returned by GetBackStepLimit.
	/// </summary>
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
			// SetBattleMode is called again on every frame that the runner stays beyond the zone,
			// not just once.
			if (m_runner.GetPosition().z > m_battleZone)
			{
				m_runner.SetBattleMode(true, m_battleZone);
			}
		}

		var enemies = BattleManager.Instance.GetHostileObjects(m_runner);
		// The next wave is placed while up to three hostiles are still alive. For example, with 3
		// hostiles left, m_waveIndex 1 and m_endwaveIndex 2, the index becomes 2 and another wave
		// is placed. This check runs every frame, so the index keeps rising while the count stays
		// at three or below.
		if (enemies.Count <= 3)
		{
			m_waveIndex++;
			if (m_waveIndex <= m_endwaveIndex)
			{
				CreateNextWave(ingamemanager.GetPlatformCenter()+Vector3.forward*10);
			}
			else
			{
				// Past the final wave no pattern is placed; only an active zone is released.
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
		// The runner is told to leave battle mode only if a zone was set, so repeated clears make
		// no further runner calls.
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
		m_Mode = ATBattleManager.MODE.BATTLE;

        // CalcEnemyLevel adds onto these bases, so InitMode must run before each EnterMode or the
        // increments build up across entries.
        m_minLevel = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("BattleModeMonsterBaseMinLevel");
		m_maxLevel = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("BattleModeMonsterBaseMaxLevel");
    }

    public override void EnterMode(Vector3 pos)
	{
		base.EnterMode(pos);
		// Levels are computed before the first wave is placed. The timer is configured last.
		CalcEnemyLevel();
		CreateNextWave(pos);
		SetMode();
	}

	protected override void SetMode()
	{
		// The timer runs for the "ShootingModeSeconds" config value and is started only when no
		// tutorial is active.
		var timerActor = (BattleManager.Instance as ATBattleManager).GetModeTimer();
		timerActor.SetExecutionTime(MonoSingleton<ConfigTableMgr>.instance.GetConfigData("ShootingModeSeconds"));
	    if (MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() == null)
	        timerActor.Execute();
        timerActor.SetExecutionCompletionCallback((cause) =>
			{
				// If all enemies were cleared when time runs out, this callback leaves the mode
				// unchanged.
				if (IsReward() == false)
				{
					(BattleManager.Instance as ATBattleManager).SetMode(ATBattleManager.MODE.NORMAL);
				}
			});
		
		if (MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() != null)
            MonoSingleton<ListenerManager>.instance.SendDirectEvent("DropInBattlePortal");

        ATEffectAnimator.SetText(LocalizationMgr.GetMessage(11112));

    }

	public override bool IsReward()
	{
		// True when no object in the list is on a non-Player team, and also when the list is
		// empty.
		return BattleManager.Instance.GetAllInGameObjectList()
			.FindAll(item => item.GetTeam() != InGameObject.TEAM.Player)
			.Count == 0;
	}

	public override void ClearMode()
	{
		base.ClearMode();
		ClearBattleZone();
		// ClearBattleZone only resets the runner when a zone was set, so this call ends battle
		// mode in every case.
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
		// The first wave is placed 50 units ahead of the runner and later waves 20 ahead. With the
		// runner at z 100, that gives 150 for the first wave and 120 after it.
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
	        // The pattern table fills curWaveName and m_endwaveIndex by ref, from the mode entry
	        // count and largePortal.
	        MonoSingleton<PatternsTableMgr>.instance.SetEnemyPatternData(enterModeNum, largePortal, ref curWaveName, ref m_endwaveIndex);
        }

		string portalPatternName = curWaveName;
		// portalPatternName keeps the unsuffixed name; curWaveName gets the platform suffix.
		curWaveName = SetWaveNamebyPlatformType(curWaveName);
        // On the last wave outside tutorials both names are joined. For example, "W1" on
        // CandyKingdom becomes "W1:C,End_W1".
        if (m_waveIndex >= m_endwaveIndex && !ingamemanager.IsTutorial())
        {
            portalPatternName = string.Format("{0},End_{1}", curWaveName, portalPatternName);

        }

        else
        {
            CLog.Log("Not PortalPatternName : " + portalPatternName + " waveIndex : " + m_waveIndex + " , EndWaveIndex : " + m_endwaveIndex + " IsTutorial : " + ingamemanager.IsTutorial());
        }
        DynamicPlatform.Instance.m_builder.PlaceOnePattern(portalPatternName, startingZ);
		// The zone is taken from the z of the nearest enemy after the pattern is placed, so the
		// runner switches to battle mode on reaching that enemy.
		SetBattleZone(BattleManager.Instance.GetDistanceEnemyNearestToRunner(m_runner).z);

		PlatformNode pn = DynamicPlatform.Instance.TheOldest();
		if (pn != null)
		{
			// The limit is 10 units forward of the oldest platform node's minimum corner; it is
			// left unchanged if there is no node.
			backstepLimitPos = pn.GetMin() + Vector3.forward * 10;
		}
	}

	private string SetWaveNamebyPlatformType(string name)
	{
        var curType = (BattleManager.Instance as ATBattleManager).GetCurNormalPlatformType();
		string returnValue = string.Empty;
		// Maps the current platform type to a suffix; any other type adds nothing, so the name is
		// returned unchanged.
		switch (curType)
		{
		case PlatformBuilder.PLATFORM_ARRANGE_TYPE.CandyKingdom:
			returnValue = ":C";
			break;
		case PlatformBuilder.PLATFORM_ARRANGE_TYPE.IceKingdom:
			returnValue = ":I";
			break;
		case PlatformBuilder.PLATFORM_ARRANGE_TYPE.MountainKingdom:
			returnValue = ":M";
			break;
		case PlatformBuilder.PLATFORM_ARRANGE_TYPE.NightoSphere:
			returnValue = ":N";
			break;
		case PlatformBuilder.PLATFORM_ARRANGE_TYPE.BMO:
			returnValue = ":B";
			break;
		case PlatformBuilder.PLATFORM_ARRANGE_TYPE.FireKingdom:
			returnValue = ":F";
			break;
		case PlatformBuilder.PLATFORM_ARRANGE_TYPE.Desert:
			returnValue = ":D";
			break;
		default:
			break;
		}

		return string.Format("{0}{1}", name, returnValue);
	}

	private void CalcEnemyLevel()
	{
		// Table increases apply only from the second entry into the mode onward.
		if ((BattleManager.Instance as ATBattleManager).GetEnterModeNumber() > 1)
		{
			var enemyPatternSettingInfo = MonoSingleton<PatternsTableMgr>.instance.GetEnemySettingData((BattleManager.Instance as ATBattleManager).GetEnterModeNumber(), largePortal);
			m_minLevel += enemyPatternSettingInfo.MinLevelIncrease;
			m_maxLevel += enemyPatternSettingInfo.MaxLevelIncrease;
		}

		// The stage's default mob level is added to both bounds, keeping the range width.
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
		// Unity's integer Random.Range excludes the upper bound, so a min of 5 and max of 8 yields
		// 5, 6 or 7.
		return UnityEngine.Random.Range(m_minLevel, m_maxLevel);
	}
}
