/*
 * Builds the running course and fills it with obstacles, coins and items. NewPlatform spawns the
 * next ground piece by mode. In NORMAL, COIN and BMO modes it draws from m_platformQueue, which
 * CalcNormalModeContentsDistance fills from the in-game manager's platform sequence while also
 * working out portal, day/night, map-change, goal and barren distances. PlacePatterns is a
 * coroutine that moves a z cursor forward one patternUnitSize at a time, taking three-lane rows
 * from m_obstacleQueue. Each row goes through SetReserveItem, which injects reserved portals and
 * food, and then through PlaceObject. Obstacles are added at once, while coin lines, jump arcs and
 * form patterns wait in m_secondObstacleList until they come within the player's sight range.
 * DispenseSpecialCoinPattern lays separate coin trails for spring and jetpack jumps.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine;
using ElsarixFramework;


// ================================================================================================ //
//   Platform builder                                                                               //
// ------------------------------------------------------------------------------------------------ //
// 일정 진행 후, 지형을 추가하며 코인 및 장애물을 함께 추가 해줌.                                   //
// n Unit 마다 Pattern 문자열을 이용, 장애물 및 코인 배치  || PlaceObjectPattern, PlaceLinePattern //
// ================================================================================================ //
public class PlatformBuilder : MonoBehaviour
{
	// Constants.
	public const string portalPhaseName = "Portal_Phase";
	public const string PhaseName = "Phase6";
	/// <summary>
	/// Any queue entry containing this text is consumed without spawning a platform, raises the
	/// score milestone once, and adds no course distance.
	/// </summary>
	public const string mileStonePhase = "MileStone";
	/// <summary>
	/// Entries equal to this name never enter m_platformQueue; they only close a day/night segment
	/// in CalcNormalModeContentsDistance.
	/// </summary>
	private const string dayAndNightPhaseName = "ChangeTime";
    /// <summary>
    /// Entries containing this prefix mark episode stages. The text after the prefix is parsed as a
    /// stage id, and "EpisodeStageEnd" closes the range that SetBarren works on.
    /// </summary>
    private const string episodeStage = "EpisodeStage";
	/// <summary>
	/// Handled like portalPhaseName in NewPlatform: a waiting ground is spawned and the phase name
	/// is kept as curPlatformName.
	/// </summary>
	private const string inversePhaseName = "Inverse_Phase";
	private const string inverseName = "Inverse";

	/// <summary>
	/// Z spacing between consecutive items in line patterns, jump arcs and spring trails. The
	/// jetpack trail uses four times this value.
	/// </summary>
	public static readonly float coinGap = 2.5f;

	/// <summary>
	/// Set by PlacePatterns in BATTLE and BOSS modes to the queued row count times patternUnitSize
	/// plus 50, and returned by GetPortalDistance in those modes.
	/// </summary>
	private float m_battlePortalDistance = 0f;

	/// <summary>
	/// Upcoming platform entries for the normal modes. An entry may carry a ":" suffix; only the
	/// text before the first ':' is used as the prefab name.
	/// </summary>
	private Queue<string> m_platformQueue = new Queue<string>();

	/// <summary>
	/// Pending pattern rows. Each pattern array is enqueued back to front, so the last element of a
	/// table pattern is placed first.
	/// </summary>
	private Queue<PatternRowInfo> m_obstacleQueue = new Queue<PatternRowInfo>();
	/// <summary>
	/// Deferred placements, each with the z span of the pattern it belongs to. PlacePatterns places
	/// and removes them once they are inside sight range, and the overlap checks below search this
	/// list so that later patterns neither stack on nor cross pending ones.
	/// </summary>
	private List<SecondObstaclePattern> m_secondObstacleList = new List<SecondObstaclePattern>();
    
    /// <summary>
    /// Stage distances between zero-distance entries, in course order. The front value is the
    /// current stage's distance, and it is dequeued when NewPlatform leaves a portal or inverse
    /// phase.
    /// </summary>
    private Queue<float> m_normalPortalDistanceQueue = new Queue<float>();
	/// <summary>
	/// Distance of each day/night segment, in course order. GetDayAndNightDistance peeks the front
	/// and CheckNextDayAndNight removes it.
	/// </summary>
	private Queue<float> m_normalDayAndNightDistanceQueue = new Queue<float>();

    /// <summary>
    /// The full queue entry of the platform spawned last, or the portal or inverse phase name while
    /// one of those phases is running. PlacePatterns and Setup also use it as a pattern name.
    /// </summary>
    private string curPlatformName = string.Empty;
	/// <summary>
	/// The prefab name of the platform spawned last; GetCurNormalPlatformName returns it.
	/// </summary>
	private string newPlatform = string.Empty;

	private string[] platforms;
	private string goalPlatform = string.Empty;
	private string goalPlatformPattern = string.Empty;
	/// <summary>
	/// Map-change entries from the episode table. CalcNormalModeContentsDistance overwrites each
	/// MapChangePoint with the course distance at which the sequence index given by its index
	/// begins.
	/// </summary>
	private List<MapChangeInfo> MapChangeDatas = new List<MapChangeInfo>();
	/// <summary>
	/// Course distances of portal-phase entries. Entries are added on every rebuild and removed
	/// only by ClearQueueData.
	/// </summary>
	private List<float> PotalPosList = new List<float>();
	private bool isInverse = false;

	public class MapChangeInfo
	{
		public int index;
		public string MapName;
		public float MapChangePoint;
		public string IconName;
	}
    
	// Member variables.
	private TomInGameManager ingameManager
	{
		get
		{
			// Casts the shared manager instance on every access rather than caching it.
			return (TomInGameManager) TomInGameManager.Instance;
		}
	}
	
	// Runtime vars.
	private int warpoolindex = 0;
	
	/// <summary>
	/// Pairs a z position with parallel arrays of object names and instances.
	/// </summary>
	public class PlatformObject
	{
		public float m_z;
		public string[] m_objectsName;
		public TomInGameObject[] m_objs;
	}

	/// <summary>
	/// A platform's group type. GetPlatformNameByPlatformArrangeType maps it to a waiting ground,
	/// and FillPatternQueue uses its name as a pattern name.
	/// </summary>
	public enum PLATFORM_ARRANGE_TYPE
	{
		CandyKingdom = 0,
		IceKingdom = 1,
		MountainKingdom = 2,
		NightoSphere = 3,
		BMO = 4,
		FireKingdom = 5,
		Desert = 6,
		Etc = 7,
		BMOGame = 8,
		Max = 9,
		Prismo = 10,
	}


	/// <summary>
	/// The oldest live platform's prefab name, cached so that a waiting ground can still be chosen
	/// after DynamicPlatform has no platforms left.
	/// </summary>
	private string prevPlatformName = string.Empty;
	/// <summary>
	/// The mode is read from the battle manager on each access; no mode is stored here.
	/// </summary>
	private ATBattleManager.MODE m_mode
	{
		get{
			return ((ATBattleManager)Tangent.Game.BattleManager.Instance).GetMode();
		}
	}


	// Runtime vars.
	private float goalDistance;
	
	private void Awake()
    {
    }

	// Update is called once per frame
	private void Update ()
    {
	}

	// Get current platform position.
	public PlatformObject GetPlatformObject(float z)
	{
        return null;
	}
	
	public void GetPlatformObjectAndNext(ref float z, out PlatformObject platformObject, out PlatformObject next)
	{
        platformObject = null;
        next = null;
	}

	public void AllStopPlacePattern()
	{
		// Stops every coroutine on this behaviour. That includes spring and jetpack trails and the
		// waiting AddItem coroutines, not only PlacePatterns.
		StopAllCoroutines();
	}

	public void PlaceOnePattern(string name, float z)
	{
		// With a non-empty name, PlacePatterns runs in place-and-quit mode: it clears pending
		// rows, places only the named patterns and ends when they run out.
		StartCoroutine(PlacePatterns(name, z));
	}

	/// <summary>
	/// The names go back to the front of the queue, in their order, before those still queued.
	/// </summary>
	public void RequeuePlatforms(List<string> names)
	{
		// This modifies the caller's list. For example, names [A, B] with [C, D] still queued
		// gives a new queue of A, B, C, D.
		names.AddRange(m_platformQueue);
		m_platformQueue = new Queue<string>(names);
	}

	public void ClearQueueData()
	{
		// The portal and day/night distance queues are left alone here; NewPlatform clears them
		// itself before it refills the platform queue.
		PotalPosList.Clear();
		m_platformQueue.Clear();
		m_obstacleQueue.Clear();
		m_secondObstacleList.Clear();
		ResetGoalPlatformSettings();
	}
	
	public void SetMode(ATBattleManager.MODE m)
	{
		// The argument is not stored, because m_mode reads the battle manager. Stopping the
		// coroutines and dropping pending rows keeps patterns from the previous mode from being
		// placed.
		StopAllCoroutines();
		m_obstacleQueue.Clear();
		m_secondObstacleList.Clear();
	}
	
	// Use this instead of Start.
	public void Setup(Vector3 patternStartPos)
	{
		// Pending rows and deferred placements are dropped first, so the new run starts from the
		// chosen pattern only.
		m_obstacleQueue.Clear();
		m_secondObstacleList.Clear();

		curPlatformName = string.Empty;
        
        // In the tutorial the pattern comes from the current tutorial step, and in a gold episode
        // from the mode's current wave. Either way, a non-empty name puts PlacePatterns in
        // place-and-quit mode.
        if (ingameManager.IsTutorial())
        {
            curPlatformName = TutorialMgr.instance.GetCurTutorialInfo().PatternName;
        }
		else if (PlayerData.instance.IsGoldEpisode)
		{
			ATModeWave wave = ((ATBattleManager)Tangent.Game.BattleManager.Instance).GetModeWave(m_mode);
			if (wave != null)
			{
				curPlatformName = wave.GetCurWaveName();
			}
		}
        else
        {
            // In a normal run there are three lanes, and placement starts 30 units past the given
            // position. A pending goal pattern is used only in NORMAL or BMO mode; otherwise the
            // name stays empty and rows come from the per-platform tables.
            DynamicPlatform.lineCount = 3;
            patternStartPos.z += 30f;

			if(!string.IsNullOrEmpty(goalPlatformPattern))
			{
				if(m_mode == ATBattleManager.MODE.NORMAL || m_mode == ATBattleManager.MODE.BMO)
				{
					curPlatformName = goalPlatformPattern;
				}	
			}
        }

		StartCoroutine(PlacePatterns(curPlatformName, patternStartPos.z));
	}

	public float GetPortalDistance()
	{
		// BATTLE and BOSS use the value computed from the battle pattern. Other modes peek the
		// current stage distance, giving 0 when none is queued.
		if (m_mode == ATBattleManager.MODE.BATTLE || m_mode == ATBattleManager.MODE.BOSS)
		{
			return m_battlePortalDistance;
		}
		else
		{
			return m_normalPortalDistanceQueue.Count == 0 ? 0f : m_normalPortalDistanceQueue.Peek();
		}
	}

	public List<float> GetPortalPosition()
	{
		return PotalPosList;
	}

	public List<MapChangeInfo> GetChangeMapData()
	{
		return MapChangeDatas;
	}

	public float GetDayAndNightDistance()
	{
		// Returns -1 when no segment is queued, unlike GetPortalDistance, which returns 0.
		return m_normalDayAndNightDistanceQueue.Count == 0 ? -1f : m_normalDayAndNightDistanceQueue.Peek();
	}

	public float GetGoalDistance()
	{
		return goalDistance;
	}

	public bool CheckNextDayAndNight()
	{
		// Reports whether a segment was queued and removes it, so each call moves on by one
		// segment.
		var ret = m_normalDayAndNightDistanceQueue.Count > 0;

		if (m_normalDayAndNightDistanceQueue.Count > 0)
		{
			m_normalDayAndNightDistanceQueue.Dequeue();
		}

		return ret;
	}

	public void ResetGoalPlatformSettings()
	{
		// Clears the goal so that Setup and PlacePatterns no longer treat the course as having a
		// goal pattern.
		goalPlatform = string.Empty;
		goalPlatformPattern = string.Empty;
	}

	public PlatformNode NewPlatform(Vector3 pos)
	{
		PlatformNode p = null;
		// True only in the three queue-driven modes. It decides whether the spawned node can be
		// flagged as the last node.
		bool normalMode = false;

		// Outside play mode nothing is spawned, and null is returned.
		if (Application.isPlaying)
		{
			string temp = string.Empty;
			newPlatform = string.Empty;

			switch(m_mode)
			{
			case ATBattleManager.MODE.NORMAL:
			case ATBattleManager.MODE.COIN:
            case ATBattleManager.MODE.BMO:
				{
					normalMode = true;
					// When the queue is empty, the whole sequence is rebuilt. The distance queues
					// and barren data are cleared first because CalcNormalModeContentsDistance
					// enqueues into them again.
					if (m_platformQueue.Count == 0)
					{
						m_normalPortalDistanceQueue.Clear();
						m_normalDayAndNightDistanceQueue.Clear();

						((ATBattleManager)Tangent.Game.BattleManager.Instance).ClearBarrenData();

						string[] temp2 = ingameManager.GetPlatformSequence();
						CalcNormalModeContentsDistance(temp2);
					}

					// When a portal or inverse phase ends, the entry after it is spawned by Peek
					// alone (see below). The queue head is dequeued here whenever
					// DynamicPlatform's oldest-name check matches the phase name.
					if (DynamicPlatform.Instance.CompareTheOldestPlatformName(inversePhaseName))
					{
						m_platformQueue.Dequeue();
					}

					if (DynamicPlatform.Instance.CompareTheOldestPlatformName(portalPhaseName))
					{
						m_platformQueue.Dequeue();
					}

					// A milestone marker at the head is consumed here and raises the score
					// milestone without spawning a platform.
					if (m_platformQueue.Peek().Contains(mileStonePhase))
					{
						OngoingGameDataMgr.instance.IncreaseScoreMileStone();
						m_platformQueue.Dequeue();
					}

					// A stage marker is consumed. For "EpisodeStage3", removing the prefix leaves
					// "3", which parses and sets the BGM and current stage. For an End marker,
					// either the goal platform becomes current when nothing remains, or the next
					// entry is taken and parsed instead. A leftover "End" fails TryParse and
					// changes nothing.
					if (m_platformQueue.Peek().Contains(episodeStage))
					{
						string stage = m_platformQueue.Dequeue();
						if (stage.Contains("End"))
						{
							if(m_platformQueue.Count == 0)
							{
								curPlatformName = goalPlatform;
							}
							else
							{
								stage = m_platformQueue.Dequeue();	
							}
							
						}
						
						stage = stage.Replace(episodeStage, string.Empty);

						int stageidInt = 0;
						if (int.TryParse(stage, out stageidInt))
						{
							((ATBattleManager)Tangent.Game.BattleManager.Instance).PlayInGameNormalSoundBGM(stageidInt);
							((ATBattleManager)Tangent.Game.BattleManager.Instance).SetCurStage(stageidInt);
						}
					}
                    
					// Leaving a phase: the next entry's prefab is spawned but stays queued, and
					// the stage distance that belonged to the phase is consumed.
					if (curPlatformName == portalPhaseName || curPlatformName == inversePhaseName)
					{
						curPlatformName = m_platformQueue.Peek();
                        newPlatform = curPlatformName.Split(':')[0];
						m_normalPortalDistanceQueue.Dequeue();
					}
					else if (m_platformQueue.Count == 0)
					{
						newPlatform = curPlatformName.Split(':')[0];

						goalPlatform = string.Empty;
					}
					else
					{
						// Ordinary step: the head is dequeued and its ':' suffix removed, so an
						// entry "abc:1" spawns prefab "abc".
						curPlatformName = m_platformQueue.Dequeue();
                        newPlatform = curPlatformName.Split(':')[0];

						if (newPlatform == portalPhaseName)
						{
							// Phase entries spawn a waiting ground that matches the oldest live
							// platform. curPlatformName keeps the phase name so that the next call
							// takes the leaving-phase branch.
							newPlatform = GetPlatformNameByPlatformArrangeType();
							curPlatformName = portalPhaseName;
						}

						if (newPlatform == inversePhaseName)
						{
							newPlatform = GetPlatformNameByPlatformArrangeType();
							curPlatformName = inversePhaseName;
						}

						// When only the End marker remains behind this platform, it becomes the
						// goal. goalPlatformPattern turns on goal handling in Setup and
						// PlacePatterns.
						if (m_platformQueue.Count == 1 && m_platformQueue.Peek().Contains("End"))
						{
							goalPlatform = newPlatform;
							goalPlatformPattern = goalPlatform;
						}
					}

					((ATBattleManager)Tangent.Game.BattleManager.Instance).SetCurNormalPlatformType(newPlatform);
				}
				break;
				
			case ATBattleManager.MODE.BATTLE:
				// Battle grounds follow the group type recorded in the battle manager.
				newPlatform = GetPlatformNameByPlatformArrangeType(true);
				break;
				
			case ATBattleManager.MODE.BOSS:
				newPlatform = "ground_desert_battle";
				break;
				
			case ATBattleManager.MODE.CHASE:
				newPlatform = "ground_ice_cave_test";
				break;
				
			case ATBattleManager.MODE.RUSH:
				string[] platformRush = new string[] { 
					"ground_downhill", 
					"ground_uphill", 
					"ground_left", 
					"ground_right" 
				};
				
				// The integer Random.Range excludes its upper bound, so each of the four slopes is
				// equally likely.
				newPlatform = platformRush[UnityEngine.Random.Range(0, platformRush.Length)];
				break;

			case ATBattleManager.MODE.WATERLINE:
				string[] seaPlatform = new string[]{
					"ground_sea_portal_01",
					"ground_sea_portal_02",
					"ground_sea_portal_03"
				};

				// Cycles through the three sea grounds in order, since warpoolindex grows by one
				// on each call.
				newPlatform = seaPlatform[warpoolindex++ % seaPlatform.Length];
				break;
			}
			
			// The pooled prefab must carry a PlatformNode component; its root name is compared
			// just below.
			p = Tangent.Game.Pool.Instantiate(newPlatform).GetComponent<PlatformNode>();
			
			// sea_desert 임시 코드
			if(p.gameObject.name == "ground_trantpoint_BMO_sea")
			{
				p.transform.FindChild("ground_trantpoint_BMO_sea_bridge").gameObject.SetActive(true);
			}
			else if(p.gameObject.name == "ground_trantpoint_sea_desert")
			{
				p.transform.FindChild("ground_trantpoint_sea_desert_bridge").gameObject.SetActive(true);
			}

			p.gameObject.SetActive(true);

			// Only grounds that carry tunnel gates get initialised, using the spawn position.
			TunnelGatesControler tunnel = p.GetComponent<TunnelGatesControler>();
			if (tunnel != null)
			{
				tunnel.Init(pos);
			}
			
			// In NORMAL and BMO modes the node takes the full queue entry or phase name.
			// DynamicPlatform's oldest-name checks and PlacePatterns' platform-change test compare
			// this name.
			p.name = (m_mode == ATBattleManager.MODE.NORMAL || m_mode == ATBattleManager.MODE.BMO) ? curPlatformName : newPlatform;
			// Only in the queue-driven modes, and only when at most one entry is still queued, is
			// the node flagged as the last one.
			p.SetLastNode(normalMode && (m_platformQueue.Count > 1 ? false : true));

			// The node is registered with DynamicPlatform before it is returned. TheLatest,
			// TheOldest and GetNode all look up nodes there.
			DynamicPlatform.Instance.Add(p);
		}
		else
		{
		}

		return p;
	}

    /// <summary>
    /// Spreads barren effects over the course range of one episode stage. The range is cut into
    /// slots CalcRandInterval long, and each slot is picked with CalcRandPercent chance, capped at
    /// OccurrenceMax. When only OccurrenceMin slots remain and fewer than that many are picked, the
    /// rest are forced. For example, start 100, end 400 and interval 50 give 6 slots. With
    /// OccurrenceMin 2 and nothing picked by slot 4, slots 4 and 5 are forced and start at 300 and
    /// 350. Each picked slot adds one barren range per effect item id.
    /// </summary>
    void SetBarren(ref string name, float startBarren, float endBarren)
    {
        //"EpisodeStage01"
        name = name.Replace(episodeStage, string.Empty);

        int stageidInt = 1;
        // Only a numeric remainder selects a stage; a name without digits adds nothing, but it is
        // still cleared at the end.
        if (int.TryParse(name, out stageidInt))
        {
            EpisodeStageInfo stageInfo = EpisodeTableMgr.instance.GetEpisodeStageInfo(stageidInt);
            if (stageInfo != null)
            {
                List<int> LocationList = new List<int>();
				int LocationListCount = 0;

                // The slot count is truncated, so a part-slot at the end of the range is never
                // used.
                int loopcount = (int)((endBarren - startBarren) / stageInfo.CalcRandInterval);
                for (int i = 0; i < loopcount; i++)
                {
                    bool UseAppendCount = false;
                    // Forces the pick once the remaining slots (loopcount - i) are no more than
                    // the minimum still owed.
                    if (LocationList.Count < stageInfo.OccurrenceMin && (loopcount - i) <= stageInfo.OccurrenceMin)
                    {
                        UseAppendCount = true;
                    }

                    bool addLocation = UseAppendCount ? true : (UnityEngine.Random.Range(0f, 100f) <= stageInfo.CalcRandPercent);

                    if (addLocation == false)
                    {
                        continue;
                    }

                    // The cap is checked only after a slot has passed the chance test, so picks
                    // stop as soon as OccurrenceMax slots exist.
                    if (LocationListCount >= stageInfo.OccurrenceMax)
                    {
                        break;
                    }

                    LocationList.Add(i);
                    LocationListCount++;
                }

                for (int i = 0; i < stageInfo.EffectItemIds.Length; i++)
                {
                    for (int j = 0; j < LocationList.Count; j++)
                    {
                        // A slot's start is its index times the interval, offset from the range
                        // start. The effect lasts DurationDistance from there.
                        float startpos = startBarren + LocationList[j] * stageInfo.CalcRandInterval;
                        ((ATBattleManager)Tangent.Game.BattleManager.Instance).AddBarrenDistance(stageInfo.EffectItemIds[i], stageInfo.GraphicEffectId, startpos, startpos + stageInfo.DurationDistance);
                    }
                }
            }
        }

        // The caller's stage string is cleared, so the next stage marker must supply a new one.
        name = string.Empty;
    }

	/// <summary>
	/// Walks the platform sequence once. It queues the entries, records portal positions and
	/// map-change points, splits stage and day/night distances, applies barren ranges per episode
	/// stage and sums goalDistance. Distances come from PlatformPoolManager.
	/// </summary>
	void CalcNormalModeContentsDistance(string[] platforms)
	{
		goalDistance = 0f;

		var curDistance = 0f;

		var curDayAndNightDistance = 0f;
		var curStageDistance = 0f;
        
        var epsodeStartDistance = 0f;
        var epsodeEndDistance = 0f;

		var curEpisodeString = string.Empty;

        MapChangeDatas = EpisodeTableMgr.instance.GetChangeMapPoint(PlayerData.instance.CurEpisodeID, true);

        Dictionary<int, EpisodeStageInfo> StageInfoDatas = new Dictionary<int, EpisodeStageInfo>();

        for (int i = 0; i < platforms.Length; i++)
        {
            if (platforms[i] == portalPhaseName)
            {
                // A portal's position is the cumulative distance before its own entry is counted.
                PotalPosList.Add(curDistance);
            }

            // 에피소드 맵 변경 스크립트
            // 각 맵의 지면 최초 나옴을 기준으로!
            int findindex = MapChangeDatas.FindIndex(item => item.index == i);
            if (findindex != -1)
            {
                MapChangeDatas[findindex].MapChangePoint = curDistance;
            }

            // Every entry except day/night markers is queued, including milestone and stage
            // markers, which NewPlatform consumes.
            if (IsDayAndNightPlatform(platforms[i]) == false)
            {
                m_platformQueue.Enqueue(platforms[i]);
            }

            if (platforms[i].Contains(mileStonePhase))
            {
                continue;
            }

            // For the final entry, a closing 0 goes into the portal queue and a closing 10000 into
            // the day/night queue, ahead of anything that entry adds itself.
            if (platforms.Length - 1 == i)
            {
                m_normalPortalDistanceQueue.Enqueue(0f);
                m_normalDayAndNightDistanceQueue.Enqueue(10000f);
            }
            // Stage markers add no distance. A numbered marker records where its stage starts;
            // "EpisodeStageEnd" sends the range from there to here into SetBarren.
            if (IsStageEpisodePlatform(platforms[i]) == true)
            {
                epsodeEndDistance = curDistance;

                if (platforms[i] == "EpisodeStageEnd")
                {
                    SetBarren(ref curEpisodeString, epsodeStartDistance, epsodeEndDistance);
                }
                else
                {
                    epsodeStartDistance = curDistance;
                    curEpisodeString = platforms[i];
                }
            }
            else
            {
                var platformDistance = PlatformPoolManager.GetPlatformDistance(platforms[i]);
                if (!IsDayAndNightPlatform(platforms[i]))
                {
                    // A positive distance adds to the current stage. A zero or negative distance
                    // (for example a phase entry) closes the stage instead.
                    if (platformDistance > 0f)
                    {
                        curStageDistance += platformDistance;
                    }
                    else
                    {
                        // For example, A (100), then B (120), then a phase entry (0) enqueues 220
                        // and resets the stage total. The backward search then starts at the phase
                        // entry itself and finds B, so the phase counts as 120 of course length.
                        m_normalPortalDistanceQueue.Enqueue(curStageDistance);
                        curStageDistance = 0f;
                        string preName = string.Empty;

                        for (int j = i; j >= 0; j--)
                        {
                            var preDistance = PlatformPoolManager.GetPlatformDistance(platforms[j]);
                            if (preDistance > 0)
                            {
                                platformDistance = preDistance;
                                break;
                            }
                        }
                    }

                    curDayAndNightDistance += platformDistance;
                }
                else
                {
                    // A day/night marker closes the current segment and restarts its count. Its
                    // own distance still goes into curDistance below.
                    m_normalDayAndNightDistanceQueue.Enqueue(curDayAndNightDistance);
                    curDayAndNightDistance = 0f;
                }
                


                curDistance += platformDistance;

                // Leaves the last two entries out of goalDistance. With 5 entries, only indices 0
                // to 2 are counted.
                if (platforms.Length - 2 > i)
                {
                    goalDistance += platformDistance;
                }
            }
        }
        
		Debug.Log("goalDistance:" + goalDistance);
	}

	private bool IsDayAndNightPlatform(string name)
	{
		if (name == dayAndNightPhaseName)
		{
			return true;
		}
		return false;
	}

    private bool IsStageEpisodePlatform(string name)
    {
        // Matches numbered stage markers and "EpisodeStageEnd" alike, since it tests containment.
        if (name.Contains(episodeStage))
        {
            return true;
        }
        return false;
    }
	
	private string GetPlatformNameByPlatformArrangeType(PLATFORM_ARRANGE_TYPE platformtype)
	{
		//각 Type 별로 맞는 대기 지형을 반환
		switch(platformtype)
		{
		case PLATFORM_ARRANGE_TYPE.IceKingdom:
			return "ground_ice_02";

		case PLATFORM_ARRANGE_TYPE.MountainKingdom:
            return "ground_mountain_01";

		case PLATFORM_ARRANGE_TYPE.NightoSphere:
			return "ground_nightosphere_01";

		case PLATFORM_ARRANGE_TYPE.BMO:
			return "ground_BMO_05";
		
		case PLATFORM_ARRANGE_TYPE.FireKingdom:
			return "ground_Wall_01";
            
        case PLATFORM_ARRANGE_TYPE.Desert:
            return "ground_desert_01";
		default:
			return "ground_Wall_01";
		}

	}

	private string GetPlatformNameByPlatformArrangeType(bool BattleMode = false) 
	{
		PLATFORM_ARRANGE_TYPE ret = ((ATBattleManager)Tangent.Game.BattleManager.Instance).GetCurNormalPlatformType();
		// Battle grounds always come from the recorded group type. Otherwise the waiting ground
		// copies the oldest live platform's prefab, without its ':' suffix, and caches it.
		if(BattleMode == true)
		{
			return GetPlatformNameByPlatformArrangeType(ret);
		}
		else
		{	
			// With no live platform, the cached name is used. Only when nothing was ever cached
			// does the group type decide.
			if (DynamicPlatform.Instance.TheOldest() == null)
			{
				if (prevPlatformName != string.Empty)
				{
					return prevPlatformName;
				}
				else
				{
					return GetPlatformNameByPlatformArrangeType(ret);
				}
			}
			

			prevPlatformName = DynamicPlatform.Instance.TheOldest().GetPlatformName();
            prevPlatformName = prevPlatformName.Split(':')[0];

			return prevPlatformName;
		}
	}

	public Tangent.Game.InGameObject AddItem(Vector3 pPos, string name, Transform p)
	{
		Tangent.Game.InGameObject obj = null;

		// A null name returns null without placing anything.
		if (name != null)
		{
			ItemInfo info = ingameManager.GetItemInfo(name);
            
			// In a BMO episode, coin and score items are swapped for "BMOCoin" before the second
			// lookup below.
			if(PlayerData.instance.IsBMOEpisode && info != null)
			{
				switch(info.ItemType)
				{
				case ItemTableMgr.ItemInfo_ItemType.InGameCoin:
				case ItemTableMgr.ItemInfo_ItemType.InGameScore:
					name = "BMOCoin";
					break; 
				}
			}
				
			TomRunnerController runner = ingameManager.GetMainCharacter();

			// When the character-match buff is active, score items are swapped for the
			// character-specific name read from the config key "Score_<id>".
			if (name.Contains("Score") && runner.GetBuff(ItemTableMgr.Ability_Effect.CharacterMatchScore) != null)
			{
				name = StringConfigTableMgr.instance.GetStringConfigData(string.Format("Score_{0}", runner.GetID()));
			}

			// The lookup is repeated because the name may have changed above; everything after
			// this uses the new info.
			info = ingameManager.GetItemInfo(name);

			// Event coins are dropped unless the special shop event is on.
			if (!PlayerData.instance.m_IsSpecialShopEvent && info != null && info.InGameItemType == TomInGameObject.TYPE.EventCoin)
			{
				return null;
			}

			int item_id = 0;
			string prefabname = name;
			if (info != null)
			{

				pPos.y += info.InGamePosY; // 높이값 보정
				prefabname = info.PrefabName;
				item_id = info.ItemId;

				// Enemies are created by the battle manager. Their level is the battle enemy level
				// in BATTLE mode and the boss-mode level in every other mode.
				if (info.ItemType == ItemTableMgr.ItemInfo_ItemType.Enemy)
				{
					ATBattleManager btlmgr = (ATBattleManager)ATBattleManager.Instance;
					int enemylv = btlmgr.GetMode() == ATBattleManager.MODE.BATTLE ? btlmgr.GetEnemyLevel() : btlmgr.GetBossModeEnemyLevel();
					obj = (ATEnemy)btlmgr.CreateEnemy(name, enemylv);
				}
				else
				{
					obj = Tangent.Game.BattleManager.Instance.UnmanagedNew(prefabname);	
				}
			}
			else
			{
				// A name with no item info is logged, and null is returned.
				CLog.LogError("Invalid prefab:" + name);
				return null;
			}

			// Without an explicit parent, the newest platform owns the object, so it goes when
			// that platform goes.
			obj.transform.SetParent(p != null ? p : DynamicPlatform.Instance.TheLatest().GetTransform());
			obj.SetPosition(pPos, Vector3.back, Vector3.up);

			// 추후에도 Enemy 타입이 더 있을 수 있기 때문에 부등호 함수를 사용함
			if(info.ItemType == ItemTableMgr.ItemInfo_ItemType.Enemy && info.InGameItemType != TomInGameObject.TYPE.PoisonSwamp && info.InGameItemType != TomInGameObject.TYPE.SyrupSwamp)
			{
				//enemy일 때 예외적으로 타입별로 몬스터가 생성되는 포지션을 보정함.
				bool isRush = CharacterEquipmentInfoTableMgr.instance.GetCharacterEquipData(info.ItemId).AI == "RushAI";
				// Rush enemies are moved to where the player will be. The offset is min(5, arrival
				// time) times the player's speed there, minus the monster sight range, and it is
				// clamped to the newest platform's end. For example, 3 s at speed 10 gives +30;
				// with a sight range of 20 the net offset is +10.
				if(isRush)
				{
					float delta = Mathf.Min(5f, ingameManager.GetEstimatedArrivalTimeFromPlayer(pPos)) ;
					pPos += Vector3.forward * delta * ingameManager.GetMainCharacter().GetSpeedAt(pPos.z);
					
					pPos.z -= ConfigTableMgr.instance.GetConfigData("MonsterSightRange");
					if(pPos.z > DynamicPlatform.Instance.TheLatest().GetMax().z)
					{
						pPos.z = DynamicPlatform.Instance.TheLatest().GetMax().z;
					}
				}
				
				// For enemies, the first SetPosition is overridden by the AI-specific spawn
				// position.
				obj.SetPosition(ATAttackAI.GetCreatePos(pPos));
			}

			// ScaleSize is a percentage: 150 scales the object to 1.5.
			if(info.ScaleSize > 0)
			{
				obj.SetScale(Vector3.one * (info.ScaleSize * 0.01f));
			}


			{ // 포탈에 대한 특수처리 향후 별도로 뺄 수 있다면..
				// Exit portals take the current group type so that they lead to the matching
				// region.
				if (TomInGameObject.GetType(obj) == TomInGameObject.TYPE.ExitPortal)
				{
					ATExitPortal portal = (ATExitPortal)(object)obj;
					portal.SetGoOverPortalType(((ATBattleManager)Tangent.Game.BattleManager.Instance).GetCurNormalPlatformType());
				}
			}

			obj.gameObject.SetActive(true);
		}

		return obj;
	}

    public Transform AddItem(Vector3 pPos, TomInGameObject.TYPE type, Transform p)
	{
		string prefabname = ingameManager.GetItemPrefabName(type);
		// Resolves the prefab name for the type and goes through the string overload. A null
		// result from that overload (unknown item or suppressed event coin) leaves nothing to call
		// GetTransform on.
		return AddItem(pPos, prefabname, p).GetTransform();

    }
	

	public Transform AddItem(Vector3 pPos, int itemId, Transform p)
	{
		// An unknown id gives a null name, which the string overload returns as null.
		string prefabname = ingameManager.GetItemInfo(itemId) == null ? null : ingameManager.GetItemInfo(itemId).PrefabName;
		return AddItem(pPos, prefabname, p).GetTransform();
	}
	
	public string GetCurNormalPlatformName()
	{
		return newPlatform;
	}
    


    /// <summary>
    /// Coroutine that lays coin trails for special jumps. For a spring it waits until pogo jumping
    /// ends, then follows the runner's predicted heights for up to 1000 units, one coin per frame,
    /// drifting between lanes. For a jetpack it lays segments of 2 to 4 coins at jetpack height,
    /// shifting one lane per segment until the projected end of the jetpack.
    /// </summary>
    [System.Diagnostics.DebuggerHidden]
	private IEnumerator DispenseSpecialCoinPattern(Vector3 startingPoint, TomInGameObject.TYPE type, float duration, Transform parent)
	{
		TomRunnerController runner = ingameManager.GetMainCharacter();
		
		switch (type)
		{
		case TomInGameObject.TYPE.Spring:
			Vector3 pos = Vector3.zero;

			while(true)
			{
				// Polls every 0.1 s while the runner is in a pogo jump; the trail starts from
				// wherever the runner is afterwards.
				if (runner.GetJumpType() == TomRunnerController.JUMPTYPE.POGO)
				{	
					yield return new WaitForSeconds(0.1f);
					continue;
				}
				else
				{
					startingPoint = runner.GetPosition();
					break;
				}
			}
			
			pos = startingPoint;

            string[] platformInstantiateArray = new string[2];

			// Big Spring Pattern Setting
			if (runner.requireBigDispensePattern)
			{
                int id1, id2;
                if (PlayerData.instance.IsBMOEpisode)
                {
                    id1 = ConfigTableMgr.instance.GetConfigData("BMOGamePatternItemId");
                    id2 = ConfigTableMgr.instance.GetConfigData("BMOGamePatternItemId");
                }
                else if (runner.m_character == TomInGameManager.CHARACTER.TOM)
                {
                    id1 = ConfigTableMgr.instance.GetConfigData("RangerFinnJumpPatternItemId1");
                    id2 = ConfigTableMgr.instance.GetConfigData("RangerFinnJumpPatternItemId2");
                }
                else
                {
                    id1 = ConfigTableMgr.instance.GetConfigData("RangerJakeJumpPatternItemId1");
                    id2 = ConfigTableMgr.instance.GetConfigData("RangerJakeJumpPatternItemId2");
                }

				platformInstantiateArray[0] = ItemTableMgr.instance.GetItemData(id1).PrefabName;
				platformInstantiateArray[1] = ItemTableMgr.instance.GetItemData(id2).PrefabName;
				runner.requireBigDispensePattern = false;
			}
			else
			{
				platformInstantiateArray[0] = ItemTableMgr.instance.GetItemData(EpisodeTableMgr.instance.GetCurEpisodeInfo().ScoreId1).PrefabName;
				platformInstantiateArray[1] = ItemTableMgr.instance.GetItemData(EpisodeTableMgr.instance.GetCurEpisodeInfo().ScoreId2).PrefabName;
			}
			
			int platformInstantiateIndex = 0;
			float checkZ = 0;
			int RangerCoinPatternCount = 0;
			
			// The trail goes at most 1000 units ahead of its start, one coinGap step per frame.
			while (checkZ < 1000f) 
			{
				float nextHeight = pos.y;
				pos.z = checkZ + startingPoint.z; 
				
				PlatformNode latestPlatform = DynamicPlatform.Instance.TheLatest();
				Vector3 max = latestPlatform.GetMax();
				// Waits a frame while the newest platform does not yet reach the next z, so coins
				// never go past built ground.
				if (max.z < pos.z) 
				{
					yield return null;
					continue;
				}
				
				bool available = runner.GetNextPositionHeight(pos, out nextHeight); //pos.z 이전 프레임 위치
				
				pos.y = nextHeight;
				
				// A predicted height of exactly 0 ends the trail.
				if (pos.y == 0)
				{
					break;
				}
				else 
				{
					if (available)
					{
						AddItem(pos, platformInstantiateArray[platformInstantiateIndex], parent);
						platformInstantiateIndex = (platformInstantiateIndex + 1) % platformInstantiateArray.Length;
						// After each coin, x is reset to a random value of -1, 0 or 1; the
						// lane-steering code below then moves it.
						pos.x = UnityEngine.Random.Range(-1, 2);
					}
					else
					{
						// Once no next height is available, a bonus item set is dropped at the
						// last position and the trail ends.
						if (nextHeight < 5f || !available)
						{
							bool excludingIceChasing = DynamicPlatform.Instance.TheLatest().GetGroupType() != PLATFORM_ARRANGE_TYPE.IceKingdom;
							AddBonusItemSet(pos, type, parent, excludingIceChasing);
							break;
						}
					}
				}
				
				
				RangerCoinPatternCount++;
				// After the first 10 units, every 5th step taken at the target x picks a new
				// target lane of -1, 0 or 1 lane widths. XPosPluse records whether the target lies
				// to the right.
				if (RangerCoinPatternCount % 5 == 0 && checkZ > 10f && pos.x == NextLinePosX)
				{
					//repos
					int ll = UnityEngine.Random.Range(-1, 2);
					if (available)
					{
						NextLinePosX = ll * DynamicPlatform.widthPerLine;
						
					}
					else
					{
						pos.x = ll * DynamicPlatform.widthPerLine;
					}
					
					XPosPluse = NextLinePosX > pos.x ? true : false;
				}
				else if (checkZ < 10f)
				{
					// For the first 10 units, the target follows wherever x is.
					NextLinePosX = pos.x;
				}
				
				
				if (available && pos.x != NextLinePosX && checkZ > 10f)
				{
					// Steps toward the target: one unit per step when the target is the centre,
					// otherwise a third of the target x. Overshooting past the target, against the
					// recorded direction, snaps x onto the target.
					if (NextLinePosX == 0)
					{
						pos.x += XPosPluse ? 1 : -1;
					}
					else
					{
						pos.x += NextLinePosX / 3f;
					}
					
					
					if (NextLinePosX > pos.x && !XPosPluse)
					{
						pos.x = NextLinePosX;
					}
					else if (NextLinePosX < pos.x && XPosPluse)
					{
						pos.x = NextLinePosX;
					}
				}
				
				checkZ += PlatformBuilder.coinGap;

				yield return null;
			}
            
			break;
		case TomInGameObject.TYPE.Jetpack:
			
			Vector3 position = startingPoint;
			// Records the start z and the end time; UpdateJetpackDuration can move the end time
			// while the trail is running.
			jetpackStartingZ = startingPoint.z;
			jetpackEndingTime = Time.time + duration;

			position.y = TomInGameManager.ingameSetting.jetpackJumpHeight;
			position.x = UnityEngine.Random.Range(-1, 2) * DynamicPlatform.widthPerLine;
			
			float firstPositionX = position.x;
			float nextPositionX = position.x;
			// The first segment begins 50 units past the start.
			float placeCoinOrSpawnItem = 1;
			float nextCheckZ = 50f;
			float jetpackEndingZ = 0f;

			int lastLinePosIndex = 0;
			// The end z is worked out again before each segment from the runner's speed and the
			// time left, so a longer or shorter jetpack takes effect at once.
			while (nextCheckZ < (jetpackEndingZ = GetJetpackEndingZ(runner)))
			{
                // Random.Range(2, 5) gives 2 to 4 coins, spaced coinGap * 4 apart. With 3 coins
                // the segment covers 30 units, at offsets 0, 10 and 20.
                int nextLimitCheckCount = UnityEngine.Random.Range(2, 5);
                float gap = PlatformBuilder.coinGap * 4f;

				float distance = gap * nextLimitCheckCount;

				float lineZ = 0f;
				while (lineZ < distance)
				{
					position.z = nextCheckZ + lineZ + startingPoint.z;

					if (position.z < jetpackEndingZ)
					{
						//repos
						if (lineZ == 0)
						{
							// The first coin of each segment sits halfway between the previous
							// lane and the new one, which smooths the lane change.
							position.x = (nextPositionX + firstPositionX) * 0.5f;
						}
						else
						{
							position.x = nextPositionX;
						}

						// Each coin waits, through the coroutine overload of AddItem, until ground
						// exists at its z.
						yield return StartCoroutine (AddItem (position, TomInGameObject.TYPE.Coin1.ToString ()));
					}
					else
					{
						break;
					}
                    
					lineZ += gap;
				}
                
				firstPositionX = nextPositionX;
				
				// The next lane moves inward from either edge and otherwise goes left or right
				// with equal chance.
				if (nextPositionX <= DynamicPlatform.minX)
				{
					nextPositionX += DynamicPlatform.widthPerLine;
				}
				else if (position.x >= DynamicPlatform.maxX)
				{
					nextPositionX -= DynamicPlatform.widthPerLine;
				}
				else
				{
					nextPositionX += (Util.CheckProbability(50f) ? 1 : -1) * DynamicPlatform.widthPerLine;
				}
				
				nextCheckZ += distance;
			}
			break;
		default:
			break;
		}


        yield return null;
	}

	/// <summary>
	/// The direction of the spring trail's current lane drift: true when the target x was to the
	/// right when it was chosen.
	/// </summary>
	bool XPosPluse = false;

    // RangerPattern 중 코인 패턴에서 사용 #CoinPattern
	private void AddBonusItemSet(Vector3 pos, TomInGameObject.TYPE itemType, Transform parent, bool excludingIceChasing)
    {
		// The jetpack set fills every lane from minX to maxX, each with a different item drawn at
		// random without replacement from three types.
		if(itemType == TomInGameObject.TYPE.Jetpack)
		{	
			List<TomInGameObject.TYPE> itemList = new List<TomInGameObject.TYPE>(){TomInGameObject.TYPE.Magnet, TomInGameObject.TYPE.Coin2, TomInGameObject.TYPE.Food1};

			pos.x = DynamicPlatform.minX;
			while(pos.x <= DynamicPlatform.maxX)
			{
				int randix = UnityEngine.Random.Range(0, itemList.Count);
				TomInGameObject.TYPE type = itemList[randix];
				AddItem(pos, itemList[randix], parent);
				itemList.RemoveAt(randix);
				pos.x += DynamicPlatform.widthPerLine;
			}
		}
		else
		{
			TomInGameObject.TYPE[] itemList = new TomInGameObject.TYPE[]{TomInGameObject.TYPE.Magnet, TomInGameObject.TYPE.Coin2, TomInGameObject.TYPE.SkillItem, TomInGameObject.TYPE.DoubleScore};

			// 기존 조건에 추가 item을 100% 나올 수 있게
			if(Util.CheckProbability(100f))
			{
				int itemIndex = UnityEngine.Random.Range(0, itemList.Length);
				TomInGameObject.TYPE type = itemList[itemIndex];

				AddItem(pos, type, parent);

				itemList[itemIndex] = TomInGameObject.TYPE.Coin1;
			}
			
		}
	}

	/// <summary>
	/// The values double as indices into m_reservedItemList. NONE equals the array length and stops
	/// the loop in PlacePatterns.
	/// </summary>
	public enum RESERVEED_TYPE
	{
		PORTAL,
		FOOD1,
		FOOD2,
		FOOD3,
		NONE		
	}

	/// <summary>
	/// A reserved placement: x is a lane offset from -1 to 1, and placed becomes true once the item
	/// has been written into a pattern row.
	/// </summary>
	public struct RESERVED_ITEM
	{
		public Vector3 pos;
		public TomInGameObject.TYPE t;
		public bool placed;
	}

	/// <summary>
	/// A deferred placement. Pos is where it will go; minPos and maxPos bound the z span of the
	/// pattern it belongs to, for overlap tests. midair marks items from the second, airborne slot
	/// of a row cell.
	/// </summary>
	public struct SecondObstaclePattern
	{
		public bool midair;
		public Vector3 Pos;
		public string itemName;
		public Transform parent;
		public Vector3 minPos;
		public Vector3 maxPos;
		
		public SecondObstaclePattern(Vector3 pos, string name, Vector3 min, Vector3 max, Transform p, bool air)
		{
			midair = air;
			Pos = pos;
			itemName = name;
			parent = p;
			minPos = min;
			maxPos = max;
		}
	}

	/// <summary>
	/// One slot per reserved type, indexed by the enum.
	/// </summary>
	RESERVED_ITEM[] m_reservedItemList = new RESERVED_ITEM[4];	// portal, food1,food2,food3

	public void SetReservedItem(RESERVEED_TYPE rt, Vector3 p,TomInGameObject.TYPE t)
	{
		m_reservedItemList[(int)rt].pos = p;
		m_reservedItemList[(int)rt].t = t;
		// Setting a position this way always re-arms the reservation as unplaced.
		m_reservedItemList[(int)rt].placed = false;
	}

	public void SetReservedItem(RESERVEED_TYPE rt, RESERVED_ITEM ri)
	{
		m_reservedItemList[(int)rt].pos = ri.pos;
		m_reservedItemList[(int)rt].t = ri.t;
		m_reservedItemList[(int)rt].placed = ri.placed;
	}

	public float GetReservedGenDistance(RESERVEED_TYPE rt)
	{
		switch(rt)
		{
		case RESERVEED_TYPE.PORTAL:
			return TomInGameManager.ingameSetting.portalGenDistance;
		case RESERVEED_TYPE.FOOD1:
			return TomInGameManager.ingameSetting.food1GenDistance;
		case RESERVEED_TYPE.FOOD2:
			return TomInGameManager.ingameSetting.food2GenDistance;
		case RESERVEED_TYPE.FOOD3:
			return TomInGameManager.ingameSetting.food3GenDistance;
		default:
			return TomInGameManager.ingameSetting.portalGenDistance;
		}
	}

	public RESERVED_ITEM GetReservedItem(RESERVEED_TYPE rt)
	{
		return m_reservedItemList[(int)rt];
	}

	public void CancelReservedItem(RESERVEED_TYPE rt)
	{
		// A type of None makes SetReserveItem ignore the slot until it is set again.
		m_reservedItemList[(int)rt].t = TomInGameObject.TYPE.None;
	}
	
	public Vector3 GetReservedItemPos(RESERVEED_TYPE rt, out TomInGameObject.TYPE t)
	{
		t = m_reservedItemList[(int)rt].t;
		return m_reservedItemList[(int)rt].pos;
	}


    
	/// <summary>
	/// Writes a reserved item into the current row when the deploy cursor passes its z, or re-arms
	/// it ahead of the player once it has been passed. Exit portals and empty slots are ignored.
	/// The caller's row array is modified in place.
	/// </summary>
	private void SetReserveItem(RESERVEED_TYPE rt, ref string[] o, float curDeployingZ)
	{
		if(GetReservedItem(rt).t != TomInGameObject.TYPE.None)
		{
			if (GetReservedItem(rt).t != TomInGameObject.TYPE.ExitPortal)
			{
				RESERVED_ITEM item = GetReservedItem(rt);

				if (item.pos.z < curDeployingZ && item.placed == false)
				{
					bool placedItem = true;
					// The lane offset -1..1 maps to row index 0..2; for example, x = -1 writes
					// into lane 0.
					int lane = (int)item.pos.x + 1; 
					
					// An occupied lane blocks placement for this row only. placed stays false, so
					// the next row tries again.
					if (!string.IsNullOrEmpty(o[lane]))
					{
						placedItem = false; //해당 라인에 채워진 아이템 있는지 체크
					}
					
					if(placedItem)
					{
						//line + 1 위치에 채워진 아이템 있는지 체크
	                   
						if (item.t == TomInGameObject.TYPE.Food2 || item.t == TomInGameObject.TYPE.Food3)
						{
							// For Food2 and Food3, the live items inside the platform that holds
							// the reserved z are scanned. The same food already there cancels this
							// placement, and Food3 removes any Food2 it finds.
							for (int j = 0; j < TomInGameItem.m_items.Count; j++)
							{
								PlatformNode node = DynamicPlatform.Instance.GetNode(item.pos);
								if (node != null)
								{
									if (node.GetMin().z <= TomInGameItem.m_items[j].GetPosition().z && node.GetMax().z >= TomInGameItem.m_items[j].GetPosition().z)
									{
										TomInGameObject.TYPE retType = TomInGameObject.GetType(TomInGameItem.m_items[j]);
										if(item.t == retType)
										{
											placedItem = false;
											break;
										}

										if (item.t == TomInGameObject.TYPE.Food3 && retType == TomInGameObject.TYPE.Food2)
										{
											TomInGameItem.m_items[j].DeleteMe();

										}
									}
								}
							}
						}
					}
	                
	               


					if(placedItem)
					{
						if(rt == RESERVEED_TYPE.PORTAL)
						{
							// A portal clears every pending deferred placement whose span covers
							// its z.
							for(int i=0;i<m_secondObstacleList.Count;i++)
							{
								if(m_secondObstacleList[i].minPos.z <= item.pos.z && m_secondObstacleList[i].maxPos.z >= item.pos.z)
								{
									m_secondObstacleList.RemoveAt(i);
									i--;
								}
							}
	                        
						}
						else
						{
							// Any other reserved item meeting a pending placement at the same
							// whole z and x returns early, and the reservation stays unplaced.
							for (int i = 0; i < m_secondObstacleList.Count; i++)
							{
								if ((int)item.pos.z == (int)m_secondObstacleList[i].Pos.z && (int)item.pos.x == (int)m_secondObstacleList[i].Pos.x)
								{
									SecondObstaclePattern temp = m_secondObstacleList[i];
									temp.itemName = ingameManager.GetItemPrefabName(item.t);
									return;
								}
							}
						}

						if(rt == RESERVEED_TYPE.PORTAL)
						{
							// A portal's actual type is chosen at random only at the moment it is
							// placed.
							item.t = ATBattleManager.GetPortalRandomType(TomInGameObject.TYPE.Coin1);
						}
						
						item.placed = true;
					
						o[lane] = ingameManager.GetItemPrefabName(item.t); 

						// x is re-rolled so that the next time this reservation is re-armed it
						// uses a random lane.
						item.pos.x = UnityEngine.Random.Range(-1, 2);
					}

					SetReservedItem(rt, item);
	            
				}
				else if (item.placed == true && ingameManager.GetMainCharacter() != null && m_mode == ATBattleManager.MODE.NORMAL)
				{
					// Once the player has passed a placed reservation in NORMAL mode, it is moved
					// ahead by its generation distance and re-armed. For example, player z 500
					// with a portal distance of 300 moves it to 800.
					float currentz = ingameManager.GetMainCharacter().GetPosition().z;
	                
					if (item.pos.z < currentz)
					{
						Vector3 position = item.pos;
						position.z = currentz + GetReservedGenDistance(rt);
	                
						SetReservedItem(rt, position, item.t);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Coroutine that places pattern rows along z, one patternUnitSize at a time. A non-empty
	/// patternName means place-and-quit: it queues the named patterns and ends when they run out.
	/// An empty name means continuous mode, which asks GetPlatformRowData for a row of the platform
	/// under the cursor. It also ends when a finishing item or exit portal is placed.
	/// </summary>
	private IEnumerator PlacePatterns(string patternName = null, float startingZ = 0)
	{
		Bus [] lastBus = new Bus[DynamicPlatform.lineCount];
		
		// Per lane, the z of the last coin a line pattern placed. It keeps new coin lines from
		// starting behind existing ones and lets a new line join a neighbouring lane.
		float [] lastCoinsZ = new float[DynamicPlatform.lineCount];

		float curDeployingZ = startingZ;
		
		bool placeAndQuit = false;



		if(string.IsNullOrEmpty(patternName) == false)
		{
			placeAndQuit = true;
			m_obstacleQueue.Clear();
			m_secondObstacleList.Clear();
			// Names are comma-separated. Each pattern is enqueued back to front, and the patterns
			// go in the order they are named.
			string[] remainPattern = patternName.Split(',');

			for(int i=0;i<remainPattern.Length;i++)
			{
				// The table flag is true outside NORMAL and BMO modes; GetPattern forces it false
				// in the tutorial.
				PatternRowInfo[] patterns = GetPattern(((ATBattleManager)Tangent.Game.BattleManager.Instance).GetStageId(), remainPattern[i], m_mode != ATBattleManager.MODE.NORMAL && m_mode != ATBattleManager.MODE.BMO);
				if (patterns != null)
				{
					for (int j = patterns.Length - 1; j >= 0; j--)
					{
						m_obstacleQueue.Enqueue(patterns[j]);
					}
				}
			}


			if(m_mode == ATBattleManager.MODE.BATTLE || m_mode == ATBattleManager.MODE.BOSS)
			{
				// For example, 12 rows with patternUnitSize 10 give a portal distance of 170.
				m_battlePortalDistance = m_obstacleQueue.Count * TomInGameManager.ingameSetting.patternUnitSize + 50f;
	            
			}
		}
		
		
		PlatformNode prevPlatform = null;
		PlatformNode platformNode = null;

		ATBattleManager battleMgr = (ATBattleManager)Tangent.Game.BattleManager.Instance;
		bool finishEpisode = false;
		bool exitportal = false;

		while (true)
		{
			// Sight range is read on every pass because it can change during play.
			float playersight = ((ATMainCharacter)battleMgr.GetMain()).GetPlayerSightRange();

			prevPlatform = platformNode;
			PlatformNode curPlatform = DynamicPlatform.Instance.GetNode(new Vector3(0f, 0f, curDeployingZ));

			// With no ground under the cursor, or the cursor beyond sight, the loop waits a frame.
			// Before anything has been placed, the cursor first jumps to the oldest platform's
			// start. Only place-and-quit with a pending goal pattern in NORMAL or BMO mode carries
			// on at once, on the oldest platform.
			if (curPlatform == null || curDeployingZ >= playersight)
			{
				// 1. 최 하단에 platform을 찾아서 거리 계산
				// 2. 해당 값을 체크플랫폼에 사용.
				// 3. curPlatfrom 아직 null 이라서 yield return null 되던거 해결.

				PlatformNode minPlatform = DynamicPlatform.Instance.TheOldest();
				if(platformNode == null && minPlatform != null)
				{
					curDeployingZ = Mathf.Max(minPlatform.GetMin().z, curDeployingZ);
				}
				
				if(m_mode == ATBattleManager.MODE.NORMAL || m_mode == ATBattleManager.MODE.BMO)
				{
					if(!string.IsNullOrEmpty(goalPlatformPattern))
					{
						if(placeAndQuit)
						{
							curPlatform = minPlatform;
						}
						else
						{
							yield return null;
							continue;
						}
					}
					else
					{
						yield return null;
						continue;
					}	
				}
				else
				{
					yield return null;
					continue;	
				}
				
			}
			
	        
			platformNode = curPlatform;
			

			// A change counts only when the new node has a different name, so consecutive nodes
			// with the same name keep their queued rows.
			bool platformJustChanged = prevPlatform != platformNode && prevPlatform != null && prevPlatform.name != platformNode.name;
			
			PatternRowInfo next = null;
			PatternRowInfo row = null;
			
			if (placeAndQuit)
			{
				if (m_obstacleQueue.Count > 0)
				{
					row = m_obstacleQueue.Peek();


					// With a BMO item in lane 1 at the head, the row is taken only once a goal
					// pattern is pending; clearing the goal pattern then keeps this from happening
					// twice. Without a goal, the loop waits a frame at a time.
					if (PlayerData.instance.IsBMOEpisode && row.path1 != null && row.path1.Contains("BMOitem"))
					{
						// 마지막 패턴 직전에 BMO코인이 생기도록...
						if(!string.IsNullOrEmpty(goalPlatformPattern))
						{
							if (m_obstacleQueue.Count > 0)
							{
								row = m_obstacleQueue.Dequeue();
							}

							goalPlatformPattern = string.Empty;
						}
						else
						{
							yield return null;
							continue;
						}
					}
					else if (PlayerData.instance.IsBMOEpisode && !string.IsNullOrEmpty(goalPlatformPattern))
					{
						//bmo일떄는 공백을 제외한 아이템 아닌 다른 아이템은 모두 제거 
						// The rows ahead of the BMO item row are dropped; the branch above then
						// takes that row.
						while (m_obstacleQueue.Count > 0)
						{
							row = m_obstacleQueue.Peek();
							if (row.path1 == null)
							{
								m_obstacleQueue.Dequeue();
								yield return null;
							}
							else if (!row.path1.Contains("BMOitem"))
							{
								row = m_obstacleQueue.Dequeue();
								yield return null;
							}
							else
							{
								break;
							}
						}
						continue;
					}
					else
					{
						row = m_obstacleQueue.Dequeue();
					}
					

				}
				else
				{
					// Place-and-quit ends as soon as no rows remain.
					break; // while 문 종료
				}
			}
			else
			{
				// In continuous mode the row comes from the current platform's pattern, and the
				// row after it is passed along so that jump coins can be planned.
				row = GetPlatformRowData(platformNode, ((ATBattleManager)Tangent.Game.BattleManager.Instance).GetStageId(), platformJustChanged, out next);
			}

			string[] o = new string[]{row.path0, row.path1, row.path2};
			string[] item_o = new string[]{row.itempath0, row.itempath1, row.itempath2};
			string[] nextRow = new string[]{ next != null ? next.path0 : null, next != null ? next.path1 : null, next != null ? next.path2 : null };
            string[] nextitemRow = new string[] { next != null ? next.itempath0 : null, next != null ? next.itempath1 : null, next != null ? next.itempath2 : null };
	        
			// Reservations are injected before the row is split, in order: portal, then the three
			// foods. Each one only fills a lane that is still empty.
			RESERVEED_TYPE type = RESERVEED_TYPE.PORTAL; // 0
			while((int)type < (int)RESERVEED_TYPE.NONE)
			{
				SetReserveItem(type, ref o , curDeployingZ);
				type++;
			}
			
			
			for(int x=0;x<o.Length;x++)
			{
				// Each lane cell holds two slots: slot 0 is on the ground and slot 1 is midair,
				// which is why i%2 == 1 marks midair.
				string[] curObj = splitObjectDataToArray(o[x]);
				string[] nextObj = splitObjectDataToArray(nextRow[x]);
				
				if (curObj == null)
				     continue;
				
              
	            
				float deployingZ = curDeployingZ;
				float itemdeployingZ = curDeployingZ;
				Vector3 pos = new Vector3(DynamicPlatform.ConvertIndexToX(x), 0f, curDeployingZ);
					
				for(int i=0;i<curObj.Length;i++)
				{	
					if (string.IsNullOrEmpty(curObj[i]))
					{
						continue;
					}
					// While the newest platform is the episode's last map, only magic stones and
					// BMO items are placed.
					if(!curObj[i].Contains("MagicStone") && !curObj[i].Contains("BMOitem") && DynamicPlatform.Instance.TheLatest() != null &&  DynamicPlatform.Instance.TheLatest().GetPlatformName().Equals(EpisodeTableMgr.instance.GetCurEpisodeLastMapName()))
					{
						continue;					
					}
				
					ATInGameObject mainObj = PlaceObject(x, curObj[i], pos, nextObj[i], null, platformNode, lastCoinsZ, ref finishEpisode, ref exitportal, ref deployingZ, item_o[x] != null, i%2 == 1);
	                
					string[] curItem = splitObjectDataToArray(item_o[x]);
					string[] nextItem = splitObjectDataToArray(nextitemRow[x]);

	                
					// Overlay items need a real object below them; pattern cells that only queue
					// coins return null here and get no overlay.
					if (string.IsNullOrEmpty(curItem[i]) || mainObj == null)
					{
						continue;
					}
	                
					ItemInfo info = ingameManager.GetItemInfo(curObj[i]);
					TomInGameObject.TYPE ingameObjectType = info != null ? info.InGameItemType : TomInGameObject.TYPE.None;

					float height = GetPlaceCoinHeight(ingameObjectType);

					// Slot 0 overlays sit at the coin height above the object. Slot 1 adds the
					// object's y again, so an object at y 3 with height 1 puts its overlay at 7.
					if (i == 0)
					{
						pos = mainObj.GetPosition() + Vector3.up * height;
					}
					else
					{
						pos = mainObj.GetPosition() + Vector3.up * (height + mainObj.GetPosition().y);
					}

					PlaceObject(x, curItem[i], pos, nextItem[i], mainObj, platformNode, lastCoinsZ, ref finishEpisode, ref exitportal, ref itemdeployingZ, true, i%2 == 1);

					deployingZ = Mathf.Max(itemdeployingZ, deployingZ);
				}

				curDeployingZ = Mathf.Max(curDeployingZ, deployingZ);
	
			}
	
			// Deferred entries within sight are placed and removed; entries further ahead wait for
			// a later pass.
			var count = m_secondObstacleList.Count;
			int endindex = 0;
			for (int i = 0; i < m_secondObstacleList.Count; i++)
			{
				if (playersight > m_secondObstacleList[i].Pos.z)
				{
					AddItem(m_secondObstacleList[i].Pos, m_secondObstacleList[i].itemName, m_secondObstacleList[i].parent);
					
					endindex = i;
					m_secondObstacleList.RemoveAt(i);
				
				}
			}

			// Each pass moves the cursor by exactly one pattern unit.
			curDeployingZ += TomInGameManager.ingameSetting.patternUnitSize;


			// Placing a magic stone, BMO item or exit portal ends the coroutine.
			if(finishEpisode || exitportal)
			{
				yield break;
			}
		}
	}

	/// <summary>
	/// Always returns two slots. Quotes are removed, the text is split on commas and the first two
	/// parts are kept, with "Empty" turned into null. For example, "\"Coin1,Empty\"" gives [Coin1,
	/// null], and a null pattern gives [null, null].
	/// </summary>
	private string[] splitObjectDataToArray(string pattern)
	{
		string[] ret = new string[2];

		string[] obj = null;
		if (pattern != null)
		{
			pattern = pattern.Replace("\"", string.Empty);
			obj = pattern.Split(',');	
		}
		
		if (obj != null)
		{
			for (int i = 0; i < ret.Length; i++)
			{
				if (obj != null && obj.Length > i && !obj[i].Equals(emptyobjname))
				{
					ret[i] = obj[i];
				}
			}
		}
		
		return ret;
	}
	string emptyobjname = "Empty";

	/// <summary>
	/// Places one slot of a row cell. Coin codes become line or jump patterns in the deferred list,
	/// short codes become forms or two-item lines, and beams, random drops and plain items are
	/// added at once under the platform. Only objects added directly are returned, and only they
	/// get overlays. Finishing items and exit portals raise the ref flags that end PlacePatterns.
	/// </summary>
	private ATInGameObject PlaceObject(int x, string curItem, Vector3 pos, string nextRow, Tangent.Game.InGameObject parentObject, PlatformNode platformNode, float [] lastCoinsZ, ref bool finishEpisode, ref bool exitportal, ref float curDeployingZ, bool existitemo, bool midair)
	{
		ATBattleManager btlmgr = (ATBattleManager)ATBattleManager.Instance;
		bool playereinishTime = btlmgr.IsFinish(30f);
		

		if (curItem.Contains("MagicStone"))
		{
			// Magic stones and BMO items are moved to 10 units past the newest platform's start
			// and parented there, whatever the row position was.
			finishEpisode = true;
			pos.z = DynamicPlatform.Instance.TheLatest().GetMin().z + 10;
			platformNode = DynamicPlatform.Instance.TheLatest();
        }
		else if (curItem.Contains("ExitPortal"))
		{
			exitportal = true;
		}
		else if (curItem.Contains("BMOitem"))
		{
			finishEpisode = true;
			pos.z = DynamicPlatform.Instance.TheLatest().GetMin().z + 10;
			platformNode = DynamicPlatform.Instance.TheLatest();
		}
        
		// Ground slots start at y 0; only overlays keep the height they were given.
		Vector3 curPos = new Vector3(pos.x, existitemo ? pos.y : 0, pos.z);
		Transform curParent = parentObject == null ? null : parentObject.transform;

		
		ItemInfo info = ingameManager.GetItemInfo(curItem);
		TomInGameObject.TYPE type = info != null ? info.InGameItemType : TomInGameObject.TYPE.None;
		ATInGameObject resultObj = null;
		
		if (type == TomInGameObject.TYPE.Coin1 || type == TomInGameObject.TYPE.Coin2 || type == TomInGameObject.TYPE.Score || type == TomInGameObject.TYPE.EventCoin || type == TomInGameObject.TYPE.BMOCoin)
		{
			curPos.x = pos.x;
			
			// Coins start only past the lane's last coin. When the next row's cell is a jump code,
			// an arc (J) or a line as long as a jump (S, J2) is laid first. Then a line runs to
			// the end of this row: cursor + rowLength - current z. For example, 100 + 10 - 112 is
			// negative, and nothing more is placed.
			if (curPos.z > lastCoinsZ[x])
			{
				if (nextRow != null)
				{
					string nextChar = nextRow;
					ItemInfo nextinfo = ingameManager.GetItemInfo(nextChar);
					
					if (nextinfo != null)
					{
						if (nextinfo.InGameItemType == TomInGameObject.TYPE.J) // 일반 점프
						{
							PlaceJumpPattern(ref curPos, curItem, false, midair);
						}
						else if (nextinfo.InGameItemType == TomInGameObject.TYPE.S || nextinfo.InGameItemType == TomInGameObject.TYPE.J2) // 긴 점프
						{
							PlaceLinePattern(ref curPos, new string[]{curItem}, GetJumpLength(curDeployingZ), midair);
						}
					}
				}
				
				float length = curDeployingZ + TomInGameManager.ingameSetting.rowLength - curPos.z;
				PlaceLinePattern(ref curPos, new string[]{curItem}, length, midair, curParent, lastCoinsZ);
			}
		}
		
		
		// 아래 아이템들은 1개당 curPos.z++ 을 해줘서 JS 아이템 처럼 늘리고 싶을때... 사용
		else if (curItem == "Jc")
		{
			// Jc and Js lay a jump arc from two alternating prefabs; Js uses the episode's two
			// score items.
			PlaceJumpPattern(ref curPos,ingameManager.GetItemPrefabName(200001),   ingameManager.GetItemPrefabName(200001), false, midair, curParent);
		}
		else if (curItem == "Js")
		{
			PlaceJumpPattern(ref curPos, ingameManager.GetItemPrefabName(EpisodeTableMgr.instance.GetCurEpisodeInfo().ScoreId1),  ingameManager.GetItemPrefabName(EpisodeTableMgr.instance.GetCurEpisodeInfo().ScoreId2), false, midair, curParent);
		}
		else if (curItem == "Hc")
		{
			// Hc, Hic and Pan01 to Pan10 name form prefabs; each child position of the form
			// becomes a coin.
			PlaceObjectPattern(ref curPos, curItem, TomInGameObject.TYPE.Coin1.ToString(), midair, curParent);
		}
		else if (curItem == "Hic")
		{
			PlaceObjectPattern(ref curPos, curItem, TomInGameObject.TYPE.Coin1.ToString(), midair, curParent);
		}
		else if (curItem == "Pan01" || curItem == "Pan02" ||
		         curItem == "Pan03" || curItem == "Pan04" ||
		         curItem == "Pan05" || curItem == "Pan06" ||
		         curItem == "Pan07" || curItem == "Pan08" ||
		         curItem == "Pan09" || curItem == "Pan10")
		{
			PlaceObjectPattern(ref curPos, curItem, TomInGameObject.TYPE.Coin1.ToString(), midair, curParent);
		}
	    else if (curItem == "cS") // 코인으로 시작 특수아이템으로 끝
		{
			//0은 필드와 일치함, 1은 겹치지 않음 랭커퓌겨 확률로 생김
			
			PlaceLinePattern(ref curPos, new string[]{TomInGameObject.TYPE.SkillItem.ToString(), TomInGameObject.TYPE.Coin1.ToString()}, TomInGameManager.ingameSetting.rowLength, midair, curParent, lastCoinsZ);

		}
		else if (curItem == "Sc") // 특수아이템으로 시작 코인으로 끝
		{
			PlaceLinePattern(ref curPos, new string[]{ingameManager.GetItemPrefabName(200005), TomInGameObject.TYPE.Coin1.ToString()}, TomInGameManager.ingameSetting.rowLength, midair, curParent, lastCoinsZ);
		}
		else if (curItem == "SS") // 특수아이템 2줄
		{
			PlaceLinePattern(ref curPos, new string[]{ingameManager.GetItemPrefabName(200006), ingameManager.GetItemPrefabName(200005)}, TomInGameManager.ingameSetting.rowLength, midair, curParent, lastCoinsZ);	
		}
		else if (curItem == "CC") // 코인 2줄
		{
			PlaceLinePattern(ref curPos, new string[]{ingameManager.GetItemPrefabName(200002), TomInGameObject.TYPE.Coin1.ToString()}, TomInGameManager.ingameSetting.rowLength, midair, curParent, lastCoinsZ);	
		}
		else if (curItem.Contains("Beam"))
		{
			// Each beam gets a new group id. Spin or Move in the instance name chooses a rotating
			// or vertically shifting pattern.
			groupId++;
			resultObj = (ATInGameObject)AddItem(pos, curItem, platformNode.GetTransform());	
			
			ATDarkBeam beam = resultObj as ATDarkBeam;
			
			if (beam != null)
			{
				if (beam.name.Contains("Spin"))
				{
					beam.SetPattern(curItem, ATDarkBeam.MyAI.MoveType.ROTATION_STATIC, groupId);
				}
				else if (beam.name.Contains("Move"))
				{
					beam.SetPattern(curItem, ATDarkBeam.MyAI.MoveType.VERT_SHIFT_STATIC, groupId);
				}
			}
		}
		else if (curItem == "Cs")
		{
			int[] itemIds = { 200031, 200003, 500029 };

            // One of three items is picked with equal chance. A pending deferred entry at the same
            // spot is removed, and its position is used instead.
            int index = itemIds[UnityEngine.Random.Range(0, itemIds.Length)];

            int mixindex = CheckDuplicationObstacleIndex(curParent, pos, midair);
			if (mixindex != -1)
			{
				pos = ReplaceSecondObstacleItem(mixindex);
			}
			
			// The item is added only when CheckFinishDistance(z, 50) is false.
			if(btlmgr.CheckFinishDistance(pos.z, 50f) == false)
			{
				AddItem(pos, ingameManager.GetItemPrefabName(index), platformNode.GetTransform());	
			}
		}
		else if (curItem == "Cs2")       //강화
		{
			// Each of the three items has an equal 1 in 3 chance.
			int itemProbability = UnityEngine.Random.Range(0, 3);
			int itemIndex = 0;

            if (itemProbability == 0)
			{
                itemIndex = 200031;
			}
			else if (itemProbability == 1)
			{
                itemIndex = 200018;
			}
			else
			{
                itemIndex = 200011;
			}

			int mixindex = CheckDuplicationObstacleIndex(curParent, pos, midair);
			if(mixindex != -1)
			{
				pos = ReplaceSecondObstacleItem(mixindex);
			}

			if(btlmgr.CheckFinishDistance(pos.z, 50f) == false)
			{
				 //  이펙트는 EffectPrefab/InGame_Widget 참조
				AddItem(pos, ingameManager.GetItemPrefabName(itemIndex), platformNode.GetTransform());	
			}
		}
		else if (curItem.Contains("Random"))
		{
			ItemInfo dropinfo = ingameManager.GetItemInfo(curItem);
			// The drop table decides whether anything appears, and what; no drop means no
			// placement.
			InGameDropItemInfo ingameDropInfo = InGameDropItemTableMgr.instance.CheckDropItemChance(dropinfo.ItemId);
			if (ingameDropInfo != null)
			{
				int mixindex = CheckDuplicationObstacleIndex(curParent, pos, midair);
				if (mixindex != -1)
				{
					pos = ReplaceSecondObstacleItem(mixindex);
				}

				AddItem(pos, ingameManager.GetItemPrefabName(ingameDropInfo.DropItemId), platformNode.GetTransform());
			}

		}
		else if (string.IsNullOrEmpty(curItem) == false)
		{
			if (info == null)
				CLog.LogError(curItem);

			// Only item types that may stand on open ground replace a pending deferred entry at
			// this spot.
			int mixindex = CheckReplaceSecondObstacleItem(info) ? CheckDuplicationObstacleIndex(curParent, pos, midair) : -1;
			if(mixindex != -1)
			{
				pos = ReplaceSecondObstacleItem(mixindex);
			}
			
			if(curItem == "RandomPortal")
			{
			    // RandomPortal becomes a random portal type for size 3. Other portals, except exit
			    // portals, are resized by CheckPortalSize.
			    curItem = ingameManager.GetItemPrefabName(ATBattleManager.GetPortalTypeRandomBigSize(3));
			}
			else if(curItem.Contains("Portal") && info.InGameItemType != TomInGameObject.TYPE.ExitPortal)
			{
				curItem = ingameManager.GetItemPrefabName(ATBattleManager.CheckPortalSize(info.InGameItemType));
			}

			bool institem = !curItem.Contains("MagicStone") && !curItem.Contains("BMOitem");
			// Finishing items are always placed. Everything else is placed only when
			// CheckFinishDistance(z, 30) is false.
			if(institem == false || btlmgr.CheckFinishDistance(pos.z, 30f) == false)
			{

				resultObj = (ATInGameObject)AddItem(pos, curItem, platformNode.GetTransform());

				if (finishEpisode)
				{
					btlmgr.SetCutSceneEndingItem(resultObj);
				}

				// 타입별로 별도의 처리..
				if (!existitemo && m_mode != ATBattleManager.MODE.WATERLINE)
				{
					// A bus or bench standing alone on the ground (no overlay, not waterline) may
					// get coins on top. It is skipped in non-normal modes whose timer is inactive,
					// and for rafts. Otherwise, if the lane is clear, there is a 50% chance, and
					// 30% of those coins form a jump arc instead of a line.
					if (type == TomInGameObject.TYPE.BusStatic || type == TomInGameObject.TYPE.LongBench)
					{
						if (btlmgr.GetMode() != ATBattleManager.MODE.NORMAL && !btlmgr.GetModeTimer().IsActiveNow())
						{
							return resultObj;
						}

						if (resultObj.name.Contains("Raft"))
						{
							return resultObj;
						}

						if (curPos.z > lastCoinsZ[x])
						{
							if (Util.CheckProbability(50f))
							{
								float height = GetPlaceCoinHeight (type);
								curPos = AddCoinsOn(resultObj, height, Util.CheckProbability(30), midair);
							}
						}
					}
				}
			}
		}

		return resultObj;
	}

	// 장애물 타입에 따른 코인 위치 보정
	float GetPlaceCoinHeight(TomInGameObject.TYPE type)
	{
		// Coins sit 1 unit up unless the obstacle is one the player runs across.
		float ret = 1f;

        if (type == TomInGameObject.TYPE.BusStatic)
        {
            // 위에서 지나갈 수 있도록
            ret = Bus.carHeight * 0.80f; //버스 통과 가능함.
        }
        else if (type == TomInGameObject.TYPE.LongBench)
        {
            // 위에서 지나갈 수 있도록
            ret = Bus.carHeight * 0.5f;
        }
        // Bus coins sit at 80% of the car height and bench coins at 50%.
        return ret;
    }

	private Vector3 AddCoinsOn(ATInGameObject obj, float height, bool jumpPattern, bool midair)
	{
		// The coins start above the object's own position and are parented to it, so they move and
		// despawn with it.
		Vector3 pos = obj.GetPosition();
		Vector3 min = new Vector3(pos.x, pos.y + height, pos.z);
		Transform trans = obj.transform;
		
		if (trans != null)
		{
			string coinType = TomInGameObject.TYPE.Coin1.ToString();

			if (!jumpPattern)
			{
				// The pattern is placed through DynamicPlatform's builder reference instead of
				// calling this instance directly.
				DynamicPlatform.Instance.m_builder.PlaceLinePattern(ref min, new string[]{coinType}, TomInGameManager.ingameSetting.rowLength, midair, trans);
			}
			else
			{
				DynamicPlatform.Instance.m_builder.PlaceJumpPattern(ref min, coinType, false, midair, trans);
			}
		}
		
		return min;
	}

	//평지에 나올 수 있는 아이템인지 체크
	private bool CheckReplaceSecondObstacleItem(ItemInfo info)
	{
		// Springs never count. Item types whose enum name contains "InGame" count, and so do skill
		// items.
		if (info.InGameItemType == TomInGameObject.TYPE.Spring)
		{
			return false;
		}

		if(info.ItemType.ToString().Contains("InGame"))
		{
			return true;
		}

		if (info.InGameItemType == TomInGameObject.TYPE.SkillItem)
		{
			return true;
		}

		return false;
	}

	public float GetJumpLength(float z)
    {
        // Jump length is jump duration times the speed at z. For example, 0.8 s at speed 20 gives
        // 16 units.
        float length = TomRunnerController.CalculateJumpDuration();
        return length * ingameManager.GetMainCharacter().GetSpeedAt(z);
    }
    
    public void PlaceObjectPattern(ref Vector3 startPos, string patternName, string item, bool midair, Transform parent = null)
    {
        // Each form prefab is instantiated once, kept inactive and cached by name, then read for
        // its child positions.
        if (!FormPatternList.ContainsKey(patternName))
        {

            FormPatternList[patternName] = Tangent.Game.Pool.Instantiate(patternName);
            FormPatternList[patternName].SetActive(false);
        }

        GameObject form = FormPatternList[patternName];
        
        if (form != null)
        {
            Transform trans = form.transform;
            float currentStartZ = startPos.z;
	        
	        // With remove set, pending entries that cover the start are dropped rather than
	        // blocking the form.
	        bool placePattern = CheckDuplicationObstacleMinMax(parent, startPos, midair, true);

	        List<Vector3> placeList = new List<Vector3>();
            for (int i = 0; i < trans.childCount; i++)
            {
                var pos = trans.GetChild(i).position;
                // Child z values are offsets from the start, while child x and y are used as they
                // are. startPos ends at the furthest child z.
                pos.z = currentStartZ + pos.z;

	            placeList.Add(pos);
	            
	            
	            
                if (pos.z > startPos.z)
                {
                    startPos.z = pos.z;
                }
            }

            // The whole form is skipped when any of its positions falls within 40 of the finish.
            if (((ATBattleManager)Tangent.Game.BattleManager.Instance).CheckFinishDistance(placeList, 40f))
	            return;
	        
	        for(int i=0;i<placeList.Count;i++)
			    AddSecondObstacle(placeList[i], item, parent, placeList[i], placeList[i], midair, true);
        }
    }

	public void PlaceJumpPattern(ref Vector3 startPos, string item1, string item2, bool half, bool midair, Transform parent = null)
	{
		PlaceJumpPattern(ref startPos, new string[]{item1, item2}, half, midair, parent);
	}

	public void PlaceJumpPattern(ref Vector3 startPos, string item, bool half, bool midair, Transform parent = null)
	{
		PlaceJumpPattern(ref startPos, new string[]{item}, half, midair, parent);
	}
	
	public void PlaceJumpPattern(ref Vector3 startPos, string[] items, bool half, bool midair, Transform parent = null)
	{
		// Half jumps use half the length. An existing entry covering the start, at the same x and
		// midair state, cancels the arc.
		float jumpLength = GetJumpLength(startPos.z);
		
		if(half)
		{
			jumpLength *= 0.5f;
		}
		
		bool placejump = CheckDuplicationObstacleMinMax(parent, startPos, midair);
		
		if(placejump)
		{
			return;
		}
		
		Vector3 min = startPos;
		Vector3 current = startPos;
		
		float jumpHeight = TomInGameManager.ingameSetting.jumpHeight;
		// Parabola y = start.y + H - k(dz - L/2)^2 with k = H/(L/2)^2, floored at 1. For L = 20
		// and H = 4, k = 0.04: dz = 10 gives start.y + 4, and dz = 0 gives start.y, lifted to at
		// least 1. Coins go at dz 0, 2.5, and so on up to 17.5.
		float variable = jumpHeight / ((jumpLength/2f) * (jumpLength/2f));

		List<Vector3> placeList = new List<Vector3>();
		while (current.z < startPos.z + jumpLength) 
		{
			current.y = startPos.y + -Mathf.Pow(current.z - startPos.z - jumpLength * 0.5f, 2) * variable + jumpHeight;
			current.y = Mathf.Max(current.y, 1f);
			
			placeList.Add(current);
			
			current.z += coinGap;
		}
		
		
		if (((ATBattleManager)Tangent.Game.BattleManager.Instance).CheckFinishDistance(placeList, 40f))
			return;
		
		for(int i=0;i<placeList.Count;i++)
			AddSecondObstacle(placeList[i], items[i%items.Length], parent, min, current, midair);
		
		
		// The caller continues from the first z past the arc.
		startPos = current;
	}
	
	

	public void PlaceLinePattern(ref Vector3 pos, string[] types, float length, bool midair, Transform parent = null, float[] lastItemZ = null)
	{
		// A zero or negative length places nothing, and pos stays unchanged.
		if (length <= 0)
			return;
		
		bool placeline = CheckDuplicationObstacleMinMax(parent, pos, midair);
		
		if(placeline)
		{
			return;
		}

		Vector3 min = pos;
		Vector3 max = pos;
		
		List<Vector3> placeList = new List<Vector3>();
		// When some lane's last coin is within half a pattern unit in z, and that lane is within
		// one lane width, the first coin goes halfway between that lane and this one, bridging the
		// two lines.
		if (lastItemZ != null)
		{
			float minX = max.x;
			
			for (int x = 0; x < lastItemZ.Length; x++)
			{
				if (Mathf.Abs(max.z - lastItemZ[x]) < TomInGameManager.ingameSetting.patternUnitSize * 0.5f && Mathf.Abs(max.x - DynamicPlatform.ConvertIndexToX(x)) <= DynamicPlatform.widthPerLine)
				{
					max.x = (DynamicPlatform.ConvertIndexToX(x) + max.x) * 0.5f;
					placeList.Add(max);
					max.z += coinGap;
					max.x = pos.x;
					break;
				}
			}
		}
		
		// Coins stop before the step that would reach the end. For pos.z 0 and length 10, coins go
		// at 0, 2.5, 5 and 7.5, and pos moves to 7.5.
		while (max.z < pos.z + length)
		{
			placeList.Add(max);

			if (max.z + PlatformBuilder.coinGap >= pos.z + length)
				break;
			
			max.z += coinGap;
		}
		

		
		// The whole line is skipped when any coin falls within 40 of the finish.
		if (((ATBattleManager)Tangent.Game.BattleManager.Instance).CheckFinishDistance(placeList, 40f))
			return;
		
		for(int i=0;i<placeList.Count;i++)
			AddSecondObstacle(placeList[i], types[i%types.Length], parent, min, max, midair);

		pos = max;

		if (lastItemZ != null)
		{
			// Records the line's end z for the lane of its last x, for the next row's overlap and
			// join checks.
			lastItemZ[DynamicPlatform.ConvertXToIndex(max.x)] = max.z;
		}
	}

	private void AddSecondObstacle(Vector3 pos, string name, Transform p, Vector3 min, Vector3 max, bool midair, bool ObjectPattern = false)
	{
		// Non-form items are dropped when a pending entry already sits at the same spot; form
		// items always queue, because the index check is skipped for them.
		int index = CheckDuplicationObstacleIndex(p, pos, midair, ObjectPattern);
		if(index == -1)
		{
			m_secondObstacleList.Add(new SecondObstaclePattern(pos, name, min, max, p, midair));
		}
	}

	private Vector3 ReplaceSecondObstacleItem(int index)
	{
		// Removes the pending entry and returns its position, so that the caller's item takes its
		// place.
		Vector3 pos = m_secondObstacleList[index].Pos;
		m_secondObstacleList.RemoveAt(index);
		return pos;
	}

	private int CheckDuplicationObstacleIndex(Transform parent, Vector3 pos, bool midair, bool ObjectPattern = false)
	{
		if (m_secondObstacleList.Count == 0)
		{
			return -1;
		}
	
		int index = -1;

		if (!ObjectPattern)
		{
			// A duplicate has the same midair state and the same whole-number x, with z within
			// 0.5.
			index = m_secondObstacleList.FindIndex(item => (item.midair == midair && (int) item.Pos.x == (int) pos.x && (item.Pos.z >= pos.z - 0.5f && item.Pos.z <= pos.z + 0.5f)));
		}

		return index;

	}

	
	private bool CheckDuplicationObstacleMinMax(Transform parent, Vector3 pos, bool midair, bool remove = false)
	{
		if (m_secondObstacleList.Count == 0)
		{
			return false;
		}
		
		for (int i = 0; i < m_secondObstacleList.Count; i++)
		{
			SecondObstaclePattern obj = m_secondObstacleList[i];
			// Unlike the index check, this needs an exact x match and tests z against each entry's
			// whole pattern span.
			if (obj.midair == midair && obj.Pos.x == pos.x && obj.minPos.z <= pos.z && obj.maxPos.z >= pos.z)
			{
				if (remove)
				{
					m_secondObstacleList.RemoveAt(i);
				}
				else
				{
					return true;
				}
			}
		}
		
		
		return false;
	}
	
	public string GetWillBeMadePlatformName()
	{
		// An empty string means nothing is queued; otherwise the head entry is returned as it is,
		// suffix included.
		if(m_platformQueue.Count == 0)
		{
			return string.Empty;
		}
		else
		{
			return m_platformQueue.Peek();	
		}
	}

	/// <summary>
	/// Passed by reference into every GetOtherPattern call, so its value carries from one pattern
	/// request to the next.
	/// </summary>
	private int _prevPattern;
	public void AddSpecialCoinPattern(Vector3 startingPoint, TomInGameObject.TYPE type, float duration, Transform parent)
	{
		StartCoroutine(DispenseSpecialCoinPattern(startingPoint, type, duration, parent));
	}

	PatternRowInfo[] GetPattern(int stageid, string name, bool mode = false)
	{
		// Tutorial patterns always use the normal table.
		mode = ingameManager.IsTutorial() ? false : mode;
		return PatternsTableMgr.instance.GetOtherPattern(name, stageid, ref _prevPattern, mode);
	}


	public static bool IsPatternPlatform(PlatformNode p, int stageid, bool mode = false)
	{
		mode = ((TomInGameManager)TomInGameManager.Instance).IsTutorial() ? false : mode;

		// A platform has its own pattern when the table holds one named after the platform.
		return PatternsTableMgr.instance.GetPattern(p.GetPlatformName(), stageid, mode) != null;
	}

	private void FillPatternQueue(PlatformNode p, int stageid)
    {
		// A start pattern, when set, overrides every other choice.
		string str = TomInGameManager.GetStartPattern();

		if (string.IsNullOrEmpty(str))
		{
			if (m_mode == ATBattleManager.MODE.NORMAL || m_mode == ATBattleManager.MODE.BMO)
			{
				// In NORMAL and BMO modes, a platform with its own pattern uses it. Otherwise the
				// choice depends on elapsed time: under 20 s "Start", under 30 s "Mid", and after
				// that the group type's name.
				bool ispatternPlatform = IsPatternPlatform(p, stageid);
				if (ispatternPlatform)
				{
					str = p.GetPlatformName();
				}
				else
				{
					float elapsedtime = TomInGameManager.Instance.GetElapsedInGameTime();
					if (elapsedtime < 20f)
					{
						str = "Start";
					}
					else if (elapsedtime < 30f)
                {
						str = "Mid";
                }
                else
                {
						str = p.GetGroupType().ToString();
                }
				}
			}
			else
			{
				ATModeWave wave = ((ATBattleManager)Tangent.Game.BattleManager.Instance).GetModeWave(m_mode);
				if (wave != null)
				{
					str = wave.GetCurWaveName();
				}
			}
		}

		PatternRowInfo[] ret = GetPattern(stageid, str,  m_mode != ATBattleManager.MODE.NORMAL && m_mode != ATBattleManager.MODE.BMO);

		// A random normal pattern fills in when the named one is missing. Rows go in back to
		// front, as in PlacePatterns.
		if (ret == null)
		{
		    ret = PatternsTableMgr.instance.GetRandomNormalPattern();
		}
		
		if(ret != null)
		{
			for(int i=ret.Length-1; i>= 0; i--)
				m_obstacleQueue.Enqueue(ret[i]);
		}
	}

	private PatternRowInfo GetPlatformRowData(PlatformNode p, int stageId, bool justChanged, out PatternRowInfo nextRow)
	{
		
		
		bool ispatternPlatform = IsPatternPlatform(p, stageId);
		
		// On moving onto a platform that has its own pattern, leftover rows are dropped so that
		// its pattern starts at the first row.
		if (justChanged && ispatternPlatform)
		{
			m_obstacleQueue.Clear();
		}
		
		if (m_obstacleQueue.Count == 0)
		{
			FillPatternQueue(p, stageId);	
		}
		
		
		
		PatternRowInfo row = m_obstacleQueue.Dequeue();
		
		if (m_obstacleQueue.Count > 0)
		{
			// Peeks the following row so that coin cells can look ahead for jump codes; it is null
			// when this was the last queued row.
			nextRow = m_obstacleQueue.Peek();	
		}
		else
		{
			nextRow = null;
		}
		
		return row;
	}
	
	/// <summary>
	/// Target x that the spring trail steers toward.
	/// </summary>
	private float NextLinePosX = 0;
	
	/// <summary>
	/// Increases once per beam placed and is passed to SetPattern.
	/// </summary>
	private int groupId = 0;

	/// <summary>
	/// Coroutine that waits frame by frame until the newest platform reaches past pos.z, then adds
	/// the item under that platform.
	/// </summary>
	IEnumerator AddItem(Vector3 pos, string type)
	{
		while(true)
		{
			PlatformNode latest = DynamicPlatform.Instance.TheLatest();
			
			if (latest.GetMax().z > pos.z)
			{
				AddItem(pos, type, latest.GetTransform());
				break;
			}

			yield return null;
		}
	}


	float GetJetpackEndingZ(TomRunnerController runner)
	{
		// Projects the end z as the runner's z plus speed times the time left. For example, z 300,
		// speed 20 and 4 s left give 380. Once the time is past, the result falls behind the
		// runner.
		float period = runner.moveSpeed * (jetpackEndingTime - Time.time);
		return runner.GetPosition().z + period;
	}
	
	float jetpackStartingZ;
	float jetpackEndingTime;

	public void UpdateJetpackDuration(float remains)
	{
		// Resets the end time from now; the jetpack loop picks it up at its next segment check.
		jetpackEndingTime = Time.time + remains;
	}

    /// <summary>
    /// Cache of inactive form prefabs, keyed by pattern name, filled by PlaceObjectPattern.
    /// </summary>
    private Dictionary<string, GameObject> FormPatternList = new Dictionary<string, GameObject>();
}
