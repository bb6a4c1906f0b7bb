/*
 * Drives the in-game classes frame by frame through EngineLoop. Helpers reset the loop and build
 * GameObjects with their components, and tests then advance time with Run, Step or RunUntil before
 * checking positions, HP, tint and events. NewObject makes a plain InGameObject for locomotion and
 * AI, NewRunner sets up a TomInGameManager and a running TomRunnerController (optionally after
 * loading the data tables), and NewItem puts pickups in the runner's way. The last test instead
 * instantiates the InGameRoot object and starts a game through its manager.
 */
using System.Collections.Generic;
using ElsarixFramework;
using Tangent.Game;
using UnityEngine;
using Xunit;

/// <summary>
/// The run's rules, through the first commit's in-game classes.
/// </summary>
public class RunTests
{
	/// <summary>
	/// Registered with ListenerManager, it records every event name it receives so a test can count
	/// them.
	/// </summary>
	class EventLog : IListener
	{
		public List<string> names = new List<string>();

		public int Count(string name)
		{
			return names.FindAll(n => n == name).Count;
		}

		bool IListener.HandleEvent(string eventName, object data)
		{
			// Returns true for every event after recording its name.
			names.Add(eventName);
			return true;
		}
	}

	/// <summary>
	/// Resets the loop, then builds an enemy-team object with 10 HP at pos, facing forward.
	/// </summary>
	static InGameObject NewObject(Vector3 pos, float speed)
	{
		EngineLoop.Reset();
		var param = new InGameObject.Parameter();
		param.InitHP(10);
		param.SetMoveSpeed(speed);
		var obj = new GameObject("obj").AddComponent<InGameObject>();
		obj.Initialize(0, (int)InGameObject.TEAM.Enemy, param);
		obj.SetPosition(pos, Vector3.forward, Vector3.up);
		return obj;
	}

	[Fact]
	public void LocomotionMovesItsObjectOverFramesAndStopsAtTheTarget()
	{
		var obj = NewObject(Vector3.zero, 0f);
		// The object's own speed is 0, so the pace comes from Move's third argument.
		obj.Move(new Vector3(0f, 0f, 10f), Vector3.forward, 5f);

		// At 5 per second the object is near z 5 after 1 second.
		EngineLoop.Run(1f);
		Assert.InRange(obj.GetPosition().z, 4.5f, 5.5f);

		EngineLoop.Run(2f);
		// The target is 10 away, so by 3 seconds in all it has stopped at 10 instead of passing
		// it.
		Assert.InRange(obj.GetPosition().z, 9.8f, 10f);

		// A parabola reaches its height halfway and lands on the target.
		var loco = obj.GetAction<Locomotion>();
		loco.SetParabolaHeight(3f);
		obj.Move(new Vector3(0f, 0f, 20f), Vector3.forward, 10f);
		EngineLoop.Run(0.5f);
		// The 10-unit trip at speed 10 takes 1 second, so at 0.5 seconds the object sits at the
		// top of the 3-high arc.
		Assert.InRange(obj.GetPosition().y, 2.8f, 3.01f);
		EngineLoop.Run(1f);
		Assert.InRange(obj.GetPosition().z, 19.5f, 20f);

		// A stopped locomotion holds the object where it is.
		obj.Move(new Vector3(0f, 0f, 40f), Vector3.forward, 10f);
		EngineLoop.Run(0.5f);
		obj.StopMove();
		float z = obj.GetPosition().z;
		EngineLoop.Run(1f);
		Assert.Equal(z, obj.GetPosition().z);
	}

	[Fact]
	public void CactusWandersWithinTenOfItsStartAndBetweenItsSideBounds()
	{
		var obj = NewObject(new Vector3(-1f, 0f, 20f), 4f);
		// A fixed seed makes the cactus's random wandering repeat the same way on every run.
		Random.InitState(7);
		obj.AddToActionPool(new CactusAI());

		float minZ = float.MaxValue, maxZ = float.MinValue, minX = float.MaxValue, maxX = float.MinValue;
		bool moved = false;
		// Steps 1800 single frames, tracking the extent of the positions reached.
		for (int i = 0; i < 30 * 60; ++i)
		{
			EngineLoop.Step();
			var p = obj.GetPosition();
			minZ = Mathf.Min(minZ, p.z);
			maxZ = Mathf.Max(maxZ, p.z);
			minX = Mathf.Min(minX, p.x);
			maxX = Mathf.Max(maxX, p.x);
			// Any step away from the starting x of -1 counts as movement.
			moved |= p.x != -1f;
		}

		Assert.True(moved);
		// The z range allows 10 either side of the start at 20, plus 0.5 slack.
		Assert.InRange(minZ, 20f - 10f - 0.5f, 20f);
		Assert.InRange(maxZ, 20f, 20f + 10f + 0.5f);
		// At -1 or less it heads right, at 2 or more left.
		Assert.InRange(minX, -1.1f, -0.9f);
		Assert.InRange(maxX, 1.9f, 2.1f);
	}

	static TomRunnerController NewRunner(float hp, bool tables = false)
	{
		// Like NewObject, this starts from a reset loop.
		EngineLoop.Reset();
		// The game's pause is a static that only the game's start clears; a run that an earlier test
		// left paused would hold this runner.
		MonoSingleton<Timer>.instance.Reset();
		if (tables)
		{
			LoadDataMgr loader = MonoSingleton<LoadDataMgr>.instance;
			// Setting Start triggers the table load; the loop then runs until the loader reports
			// Complete, failing after 10f.
			loader.Load_GoogleDocs = LoadDataMgr.enumLoadData.LoadData_Start;
			Assert.True(EngineLoop.RunUntil(() => loader.Load_GoogleDocs == LoadDataMgr.enumLoadData.LoadData_Complete, 10f));
		}
		new GameObject("InGameManager").AddComponent<TomInGameManager>();
		var runner = new GameObject("Runner", typeof(Rigidbody), typeof(CapsuleCollider)).AddComponent<TomRunnerController>();
		var param = new TomRunnerController.FinnParameter();
		param.InitHP(hp);
		param.SetCooltime(1000f, 1000f);
		runner.Initialize(101, (int)InGameObject.TEAM.Player, param);
		runner.SetPosition(Vector3.zero, Vector3.forward, Vector3.up);
		// The runner is already moving forward when this returns.
		runner.StartNormalRunning();
		return runner;
	}

	[Fact]
	public void RunnerRunsChangesLanesAndJumps()
	{
		var runner = NewRunner(100f);
		EngineLoop.Run(1f);
		Assert.InRange(runner.GetPosition().z, 10f, 14f);

		runner.HorMove(true);
		EngineLoop.Run(0.5f);
		// HorMove(true) shifts the runner one lane to negative x.
		Assert.Equal(-DynamicPlatform.widthPerLine, runner.GetPosition().x, 2);
		// The leftmost lane is the last one.
		runner.HorMove(true);
		EngineLoop.Run(0.5f);
		Assert.Equal(-DynamicPlatform.widthPerLine, runner.GetPosition().x, 2);

		runner.Up();
		// Half the jump duration puts the runner at the top of its jump.
		EngineLoop.Run(TomRunnerController.CalculateJumpDuration() * 0.5f);
		Assert.InRange(runner.GetPosition().y, TomInGameManager.ingameSetting.jumpHeight * 0.9f, TomInGameManager.ingameSetting.jumpHeight * 1.05f);
		// No second jump in the air.
		runner.Up();
		// The second Up is ignored, so after the rest of the jump plus 0.1 the runner is back on
		// the ground with no jump type.
		EngineLoop.Run(TomRunnerController.CalculateJumpDuration() * 0.5f + 0.1f);
		Assert.Equal(0f, runner.GetPosition().y);
		Assert.Equal(TomRunnerController.JUMPTYPE.NONE, runner.GetJumpType());
	}

	[Fact]
	public void DamageOverTimeHurtsTheRunnerUntilItDies()
	{
		var runner = NewRunner(10f);
		var events = new EventLog();
		ListenerManager.instance.AddListener(events);
		runner.DotDamage(10f, 0.5f, 3f);
		// With 10 HP, the first tick lands at once (10 → 7), and the next after 0.5 seconds (7 →
		// 4).
		Assert.Equal(7f, runner.GetHP());
		Assert.Equal(Color.magenta, runner.GetColor());
		EngineLoop.Run(0.55f);
		Assert.Equal(4f, runner.GetHP());

		// While invincible the damage stops and the tint goes.
		runner.isInvincible = true;
		EngineLoop.Run(0.55f);
		Assert.Equal(4f, runner.GetHP());
		Assert.Equal(Color.white, runner.GetColor());

		runner.isInvincible = false;
		// Starting again from 4 HP, the ticks bring HP to 0, where it stays.
		runner.DotDamage(10f, 0.5f, 3f);
		EngineLoop.Run(1.1f);
		Assert.True(runner.IsDead());
		Assert.Equal(0f, runner.GetHP());
		Assert.False(runner.running);
		// UIBuilderInGame waits for this to offer the relay or the continue.
		Assert.Equal(1, events.Count("characterDead"));
		float z = runner.GetPosition().z;
		EngineLoop.Run(0.5f);
		// A dead runner no longer moves forward.
		Assert.Equal(z, runner.GetPosition().z);
	}

	static TomInGameItem NewItem(string name, TomInGameObject.TYPE type, float z)
	{
		// The BoxCollider is added with the component, so the runner can touch the item.
		var item = new GameObject(name, typeof(BoxCollider)).AddComponent<TomInGameItem>();
		item.m_type = type;
		item.Initialize(0, (int)InGameObject.TEAM.Enemy, new InGameObject.Parameter());
		// Placed at lane centre x 0, facing back toward the runner.
		item.SetPosition(new Vector3(0f, 0f, z), Vector3.back, Vector3.up);
		return item;
	}

	[Fact]
	public void RunnerPicksUpAnItemOfItsLaneOnceAndDoublesCoinsWhileDoubling()
	{
		// Tables are loaded so the coin's yield comes from them.
		var runner = NewRunner(100f, true);
		var coin = NewItem("Coin1", TomInGameObject.TYPE.Coin1, 3f);
		EngineLoop.Run(0.5f);
		// The coin's table yield is 1; it shrinks away and leaves the item list.
		Assert.Equal(1, MonoSingleton<OngoingGameDataMgr>.instance.GetItemNumber(500001));
		Assert.True(coin.IsDeleting());
		EngineLoop.Run(0.2f);
		// Unity's equality treats a destroyed object as null, so this checks that the coin was
		// destroyed.
		Assert.True(coin == null);
		Assert.DoesNotContain(TomInGameItem.m_items, i => ReferenceEquals(i, coin));

		// One in the next lane, which the runner's side only touches, is passed by.
		var side = NewItem("Coin1", TomInGameObject.TYPE.Coin1, runner.GetPosition().z + 3f);
		// Moved to the centre of the next lane, where the runner passes it by.
		side.SetPosition(new Vector3(DynamicPlatform.widthPerLine, 0f, side.GetPosition().z), Vector3.back, Vector3.up);
		EngineLoop.Run(0.5f);
		Assert.False(side.IsDeleting());

		float z = runner.GetPosition().z;
		NewItem("DoubleCoin", TomInGameObject.TYPE.DoubleCoin, z + 3f);
		EngineLoop.Run(0.5f);
		Assert.True(runner.IsDoubleCoin());
		NewItem("Coin1", TomInGameObject.TYPE.Coin1, runner.GetPosition().z + 3f);
		EngineLoop.Run(0.5f);
		// The earlier coin counts 1 and this one counts 2 while doubling is on, giving 3.
		Assert.Equal(3, MonoSingleton<OngoingGameDataMgr>.instance.GetItemNumber(500001));

		// The doubling lasts the item time.
		EngineLoop.Run(TomInGameManager.ingameSetting.itemDuration);
		// Running for the item duration is enough for the doubling to expire.
		Assert.False(runner.IsDoubleCoin());
	}

	[Fact]
	public void RunStartsFromTheInGameRootAndTheMainCharacterRunsAfterTheCutScene()
	{
		EngineLoop.Reset();
		// The static pause is cleared here for the same reason as in NewRunner.
		MonoSingleton<Timer>.instance.Reset();
		LoadDataMgr loader = MonoSingleton<LoadDataMgr>.instance;
		loader.Load_GoogleDocs = LoadDataMgr.enumLoadData.LoadData_Start;
		Assert.True(EngineLoop.RunUntil(() => loader.Load_GoogleDocs == LoadDataMgr.enumLoadData.LoadData_Complete, 10f));
		// Gives the player character 101 under UID 1 and selects it, so the game spawns that
		// character.
		PlayerData.instance.GetUserCharacterList().Add(new PlayerData.UserCharacterItem(new CustomNetwork.ServerItemInfo { u = 1, i = 101, n = 1 }));
		PlayerData.instance.m_CurCharacterUID = 1;
		Object.Instantiate(ObjectMgr.instance.GetObject("InGameRoot"));
		// One frame lets the new root's components start before its manager is used.
		EngineLoop.Step();

		var manager = (TomInGameManager)InGameManager.Instance;
		manager.StartGame();
		var runner = manager.GetMainCharacter();
		Assert.Equal(101, runner.GetID());
		Assert.Equal(InGameManager.STATE.START_INGAME, manager.GetState());
		// During START_INGAME the runner waits; it only runs once the manager reports isPlaying.
		Assert.False(runner.running);

		Assert.True(EngineLoop.RunUntil(() => manager.isPlaying, 10f));
		float z = runner.GetPosition().z;
		EngineLoop.Run(1f);
		Assert.True(runner.GetPosition().z > z + 5f);
		// The camera follows the main character.
		Assert.Same(runner, TomInGameCamera.Instance.GetTarget());
	}
}
