using System.Linq;
using ElsarixFramework;
using Tangent.Game;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle's rules, through the first commit's battle classes.
/// </summary>
public class BattleTests
{
	static InGameObject.Parameter Stats(float hp, float attack, float defense, float range, float speed)
	{
		var param = new InGameObject.Parameter();
		param.InitHP(hp);
		param.SetAttack(attack);
		param.SetDefense(defense);
		param.SetAttackRange(range);
		param.SetMoveSpeed(speed);
		param.SetRadius(0.5f);
		return param;
	}

	/// <summary>
	/// A player's bullet fired from 5 in front of the target, at its center's height.
	/// </summary>
	static InGameObject Shoot(BattleManager battle, InGameObject target)
	{
		var bullet = battle.New("Bullet_Needle", (int)InGameObject.TEAM.Player, Stats(1f, 30f, 0f, 0.5f, 20f));
		bullet.SetPosition(target.GetPosition() + new Vector3(0f, 0.5f, -5f), Vector3.forward, Vector3.up);
		bullet.SetMovingVector(Vector3.forward * 20f);
		return bullet;
	}

	[Fact]
	public void BulletTakesAttackLessDefenseFlashesAMobButNotAGuardAndAKillDeletesTheMob()
	{
		EngineLoop.Reset();
		var battle = new GameObject("BattleManager").AddComponent<ATBattleManager>();
		var mob = battle.New("Cactus", (int)InGameObject.TEAM.Enemy, Stats(100f, 0f, 10f, 0f, 0f));
		mob.SetPosition(new Vector3(0f, 0f, 10f), Vector3.back, Vector3.up);
		var guard = battle.New("BananaGuardForJake", (int)InGameObject.TEAM.Enemy, Stats(20f, 0f, 0f, 0f, 0f));
		guard.SetPosition(new Vector3(2f, 0f, 10f), Vector3.back, Vector3.up);

		var bullet = Shoot(battle, mob);
		Assert.True(EngineLoop.RunUntil(() => mob.GetHP() < 100f, 1f));
		Assert.Equal(80f, mob.GetHP());
		Assert.Equal(Color.red, mob.GetColor());
		Assert.Equal(20f, guard.GetHP());
		// The bullet that hit is gone 0.3 s later.
		Assert.True(bullet.IsDeleting());
		EngineLoop.Run(0.4f);
		Assert.False(bullet.gameObject.activeSelf);

		Shoot(battle, guard);
		Assert.True(EngineLoop.RunUntil(() => guard.IsDead(), 1f));
		Assert.Equal(Color.white, guard.GetColor());
		Assert.DoesNotContain(guard, battle.GetAllInGameObjectList());
		Assert.False(guard.gameObject.activeSelf);
		Assert.Contains(mob, battle.GetHostileObjects(null));
	}

	/// <summary>
	/// A straight piece of track, 50 long.
	/// </summary>
	static PlatformNode Piece(string name)
	{
		var go = new GameObject(name);
		var node = go.AddComponent<PlatformNodeLine>();
		node.controls = new[] { Vector3.zero, Vector3.forward * 50f };
		node.normals = new[] { Vector3.up, Vector3.up };
		go.SetActive(false);
		return node;
	}

	/// <summary>
	/// The game's own start of a run, with the tables loaded, Finn as the main character and the
	/// first episode's pieces of track in the pool; returns once the main character runs.
	/// </summary>
	static TomRunnerController StartRun()
	{
		EngineLoop.Reset();
		// The game's pause is a static that only the game's start clears; a run that an earlier test
		// left paused would hold this runner.
		MonoSingleton<Timer>.instance.Reset();
		Random.InitState(7);
		LoadDataMgr loader = MonoSingleton<LoadDataMgr>.instance;
		loader.Load_GoogleDocs = LoadDataMgr.enumLoadData.LoadData_Start;
		Assert.True(EngineLoop.RunUntil(() => loader.Load_GoogleDocs == LoadDataMgr.enumLoadData.LoadData_Complete, 10f));
		PlayerData.instance.GetUserCharacterList().Add(new PlayerData.UserCharacterItem(new CustomNetwork.ServerItemInfo { u = 1, i = 101, n = 1 }));
		PlayerData.instance.m_CurCharacterUID = 1;
		// The pool keeps its prefabs by name across runs; these are made anew here.
		PathologicalGames.PoolManager.Pools["Default"].prefabs.Clear();
		var pool = Object.Instantiate(ObjectMgr.instance.GetObject("PlatformPoolManager")).GetComponent<PlatformPoolManager>();
		pool.m_platformGroup = new PlatformPoolManager.PLATFORMS[9];
		for (int i = 0; i < 9; ++i)
		{
			pool.m_platformGroup[i].m_type = (PlatformBuilder.PLATFORM_ARRANGE_TYPE)i;
			pool.m_platformGroup[i].m_platforms = new PlatformNode[0];
		}
		pool.m_platformGroup[0].m_platforms = new[] { Piece("Grass01"), Piece("Grass02"), Piece("Grass03"), Piece("Candy01"), Piece("Candy02"), Piece("ground_Wall_01") };
		pool.m_platformGroup[7].m_platforms = new[] { Piece("ground_ice_cave_test"), Piece("ground_downhill"), Piece("ground_uphill"), Piece("ground_left"), Piece("ground_right"), Piece("ground_sea_portal_01"), Piece("ground_sea_portal_02"), Piece("ground_sea_portal_03") };
		pool.PreparePlatformPool(1);
		Object.Instantiate(ObjectMgr.instance.GetObject("InGameRoot"));
		EngineLoop.Step();
		var manager = (TomInGameManager)InGameManager.Instance;
		manager.StartGame();
		Assert.True(EngineLoop.RunUntil(() => manager.isPlaying, 10f));
		return manager.GetMainCharacter();
	}

	static T NewTrackObject<T>(Vector3 pos, float speed) where T : InGameObject
	{
		var obj = new GameObject(typeof(T).Name).AddComponent<T>();
		obj.Initialize(0, (int)InGameObject.TEAM.Enemy, Stats(1f, 0f, 0f, 0f, speed));
		obj.SetPosition(pos, Vector3.back, Vector3.up);
		return obj;
	}

	[Fact]
	public void BusStartsAheadToReachItsPlaceWithTheRunnerThenGoesBackToThePoolBehindIt()
	{
		var runner = StartRun();
		var place = new Vector3(-1f, 0f, runner.GetPosition().z + 60f);
		var bus = NewTrackObject<Bus>(place, 6f);
		// A rolling stone drives by the bus's AI too.
		var stone = NewTrackObject<RollingStone>(place + Vector3.right * 2f, 6f);
		EngineLoop.Step();

		// Ahead of its place by its speed times the runner's time to get there (at most 5 s).
		float eta = ((TomInGameManager)InGameManager.Instance).GetEstimatedArrivalTimeFromPlayer(place);
		Assert.InRange(bus.GetPosition().z - place.z, 6f * eta - 1f, 6f * eta + 1f);

		Assert.True(EngineLoop.RunUntil(() => runner.GetPosition().z >= place.z, 10f));
		Assert.InRange(bus.GetPosition().z, place.z - 1f, place.z + 1f);
		Assert.Equal(-1f, bus.GetPosition().x);

		// Once it is the dump distance behind the runner, each goes back to the pool.
		Assert.True(EngineLoop.RunUntil(() => bus == null, 10f));
		Assert.True(stone == null);
	}

	[Fact]
	public void RaftDriftsInToItsPlaceWithTheRunnerLaterByItsDelayAndStaysThere()
	{
		var runner = StartRun();
		var place = new Vector3(0f, 0f, runner.GetPosition().z + 60f);
		var raft = NewTrackObject<ATRaft>(place, 6f);
		var late = NewTrackObject<ATRaft>(place + Vector3.right, 6f);
		late.m_arriveDelayTime = 10f;
		EngineLoop.Step();
		Assert.True(raft.GetPosition().z > place.z + 5f);

		// It closes in at its speed over the runner's base speed of the gap left.
		float ratio = 6f / runner.GetBaseSpeed();
		Assert.True(EngineLoop.RunUntil(() => runner.GetPosition().z >= place.z, 10f));
		Assert.InRange(raft.GetPosition().z, place.z, place.z + 1f);
		// The delay moves its timing 10 further on.
		Assert.InRange(late.GetPosition().z, place.z + 10f + 10f * ratio - 1f, place.z + 10f + 10f * ratio + 1f);

		// Past its place it stays there.
		Assert.True(EngineLoop.RunUntil(() => runner.GetPosition().z > place.z + 10f + 10f / ratio + 5f, 10f));
		Assert.Equal(place.z, raft.GetPosition().z);
		Assert.Equal(place.z, late.GetPosition().z);
	}

	static float NearestZ(ATBattleManager battle)
	{
		return battle.GetAllEnemies().ConvertAll(e => e.GetPosition().z).Min();
	}

	[Fact]
	public void BattleWavesComeWhileThreeOrFewerEnemiesAreLeftHoldTheRunnerAtTheNearestAndEndAtTheExitOrWithTheTime()
	{
		var runner = StartRun();
		var battle = (ATBattleManager)BattleManager.Instance;
		float start = runner.GetPosition().z;
		battle.SetMode(ATBattleManager.MODE.BATTLE);
		EngineLoop.Step();

		// The first wave (three enemies) is laid 50 ahead; as it leaves three or fewer, the next comes
		// at once, 20 ahead, and the runner is held at its nearest enemy, which it shoots first.
		var enemies = battle.GetAllEnemies();
		Assert.Equal(6, enemies.Count);
		// Each enemy of a battle shows its HP, beside the one skill icon.
		Assert.Equal(7, Object.FindObjectsOfType<InGameObjectUI>().Length);
		float zone = NearestZ(battle);
		Assert.InRange(zone, start + 19f, start + 21f);
		var nearest = enemies.FindAll(e => e.GetPosition().z == zone);
		var farthest = enemies.Find(e => e.GetPosition().z > start + 55f);
		EngineLoop.Run(1.5f);
		Assert.Equal(zone, runner.GetPosition().z, 1);
		Assert.Contains(nearest, e => e.GetHP() < e.GetMaxHP());
		Assert.Equal(farthest.GetMaxHP(), farthest.GetHP());

		// It fights its way through the waves, the third being the last of a first entry, to the
		// exit portal that ends it; the portal shows the kingdom that the run goes back over to, and
		// takes the runner back to the normal mode within the mode's time.
		int seen = 6, count = 6;
		ATExitPortal portal = null;
		Assert.True(EngineLoop.RunUntil(() =>
		{
			int now = battle.GetAllEnemies().Count;
			seen += Mathf.Max(0, now - count);
			count = now;
			portal = portal ?? Object.FindObjectOfType<ATExitPortal>();
			return battle.GetMode() == ATBattleManager.MODE.NORMAL;
		}, 28f));
		Assert.Equal(9, seen);
		Assert.True(portal.transform.Find("CandyKingdom").gameObject.activeSelf);
		Assert.False(portal.transform.Find("IceKingdom").gameObject.activeSelf);

		// Entered again, with its time over and enemies left, the run goes back to the normal mode
		// and the enemies are gone.
		battle.SetMode(ATBattleManager.MODE.BATTLE);
		EngineLoop.Step();
		battle.GetModeTimer().SetExecutionTime(1f);
		EngineLoop.Run(1.5f);
		Assert.Equal(ATBattleManager.MODE.NORMAL, battle.GetMode());
		Assert.Empty(battle.GetAllEnemies());
		Assert.Single(Object.FindObjectsOfType<InGameObjectUI>());
	}

	[Fact]
	public void TheRunnerHeldAtItsZoneHitsTheEnemiesThatPassItSoThatTheWavesRunOnToTheExitPortal()
	{
		var runner = StartRun();
		var battle = (ATBattleManager)BattleManager.Instance;
		DynamicPlatform.Instance.m_builder.AddItem(runner.GetPosition() + Vector3.forward * 15f, "BattlePortal", null);
		Assert.True(EngineLoop.RunUntil(() => battle.GetAllEnemies().Count > 3, 3f));
		float timeUp = Time.time + battle.GetRemainingTimeForCurrentMode();
		float zone = NearestZ(battle);
		Assert.True(EngineLoop.RunUntil(() => runner.GetPosition().z >= zone, 3f));

		// The wave that holds it wanders past it, to within the 10 behind it that the battle keeps;
		// it turns on them, and the waves come on to the exit portal before the mode's time is up.
		var passed = battle.GetAllEnemies().FindAll(e => e.GetPosition().z < zone + 15f);
		passed.ForEach(e => e.SetPosition(new Vector3(e.GetPosition().x, 0f, zone - 5f), Vector3.back, Vector3.up));
		Assert.True(EngineLoop.RunUntil(() => passed.TrueForAll(e => e.IsDead()), 10f));
		Assert.True(EngineLoop.RunUntil(() => battle.GetMode() == ATBattleManager.MODE.NORMAL, 30f));
		Assert.True(Time.time < timeUp);
	}

	[Fact]
	public void AnEnemyThatRunsIntoTheRunnerHurtsItByItsAttackLessTheRunnersDefense()
	{
		var runner = StartRun();
		var battle = (ATBattleManager)BattleManager.Instance;
		battle.SetMode(ATBattleManager.MODE.BATTLE);
		EngineLoop.Step();
		float hp = runner.GetHP();
		Assert.True(EngineLoop.RunUntil(() => runner.GetHP() < hp, 10f));
		Assert.Contains(battle.GetAllEnemies(), e => e.GetAttack() - runner.GetDefense() == hp - runner.GetHP());
		Assert.True(runner.isInvincible);
	}

	[Fact]
	public void ABigBattlePortalRunsTheBigPortalsWavesBeforeItsExitPortal()
	{
		var runner = StartRun();
		var battle = (ATBattleManager)BattleManager.Instance;
		DynamicPlatform.Instance.m_builder.AddItem(runner.GetPosition() + Vector3.forward * 15f, "BattlePortal_Big", null);
		Assert.True(EngineLoop.RunUntil(() => battle.GetMode() == ATBattleManager.MODE.BATTLE, 3f));

		// Five waves of three (the small portal's are three) come before the exit portal.
		int seen = 0, count = 0;
		Assert.True(EngineLoop.RunUntil(() =>
		{
			runner.isInvincible = true;
			int now = battle.GetAllEnemies().Count;
			seen += Mathf.Max(0, now - count);
			count = now;
			return Object.FindObjectOfType<ATExitPortal>() != null;
		}, 30f));
		Assert.Equal(15, seen);
	}

	[Fact]
	public void TimedModesLastTheirTimeWithTheIceKingBehindInTheChaseAndRollingObjectsQuickeningInTheRush()
	{
		var runner = StartRun();
		var battle = (ATBattleManager)BattleManager.Instance;
		var chase = (ATChaseModeWave)battle.GetModeWave(ATBattleManager.MODE.CHASE);
		float start = Time.time;
		battle.SetMode(ATBattleManager.MODE.CHASE);
		EngineLoop.Run(10f);
		var iceKing = chase.GetIceKing();
		// It keeps 8 behind where the runner stood at the frame's start.
		Assert.InRange(runner.GetPosition().z - iceKing.GetPosition().z, 8f, 9f);
		Assert.Equal(runner.GetPosition().x, iceKing.GetPosition().x);
		// The chase's opening stands the run's time still for 2 s.
		Assert.True(EngineLoop.RunUntil(() => battle.GetMode() == ATBattleManager.MODE.NORMAL, 25f));
		Assert.InRange(Time.time - start, 32f, 33f);
		Assert.Null(chase.GetIceKing());
		Assert.False(iceKing.gameObject.activeSelf);

		// A rolling object made halfway through the rush comes at one and a half times its speed.
		Assert.Equal(6f, NewTrackObject<RollingStone>(runner.GetPosition() + Vector3.forward * 50f, 6f).GetSpeed());
		battle.SetMode(ATBattleManager.MODE.RUSH);
		EngineLoop.Run(15f);
		Assert.InRange(NewTrackObject<RollingStone>(runner.GetPosition() + Vector3.forward * 50f, 6f).GetSpeed(), 8.9f, 9.1f);
		EngineLoop.Run(15.5f);
		Assert.Equal(ATBattleManager.MODE.NORMAL, battle.GetMode());
	}
}
