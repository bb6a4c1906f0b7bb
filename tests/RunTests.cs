using Tangent.Game;
using UnityEngine;
using Xunit;

/// <summary>
/// The run's rules, through the first commit's in-game classes.
/// </summary>
public class RunTests
{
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
		obj.Move(new Vector3(0f, 0f, 10f), Vector3.forward, 5f);

		EngineLoop.Run(1f);
		Assert.InRange(obj.GetPosition().z, 4.5f, 5.5f);

		EngineLoop.Run(2f);
		Assert.InRange(obj.GetPosition().z, 9.8f, 10f);

		// A parabola reaches its height halfway and lands on the target.
		var loco = obj.GetAction<Locomotion>();
		loco.SetParabolaHeight(3f);
		obj.Move(new Vector3(0f, 0f, 20f), Vector3.forward, 10f);
		EngineLoop.Run(0.5f);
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
		Random.InitState(7);
		obj.AddToActionPool(new CactusAI());

		float minZ = float.MaxValue, maxZ = float.MinValue, minX = float.MaxValue, maxX = float.MinValue;
		bool moved = false;
		for (int i = 0; i < 30 * 60; ++i)
		{
			EngineLoop.Step();
			var p = obj.GetPosition();
			minZ = Mathf.Min(minZ, p.z);
			maxZ = Mathf.Max(maxZ, p.z);
			minX = Mathf.Min(minX, p.x);
			maxX = Mathf.Max(maxX, p.x);
			moved |= p.x != -1f;
		}

		Assert.True(moved);
		Assert.InRange(minZ, 20f - 10f - 0.5f, 20f);
		Assert.InRange(maxZ, 20f, 20f + 10f + 0.5f);
		// At -1 or less it heads right, at 2 or more left.
		Assert.InRange(minX, -1.1f, -0.9f);
		Assert.InRange(maxX, 1.9f, 2.1f);
	}
}
