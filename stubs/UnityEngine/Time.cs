// Stands in for the Unity engine: simulated time, advanced by the frame loop's fixed step.
namespace UnityEngine
{
	/// <summary>
	/// Simulated time: each frame adds a fixed step.
	/// </summary>
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; } = EngineLoop.FrameSeconds;
		public static float unscaledDeltaTime { get; private set; } = EngineLoop.FrameSeconds;
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static int frameCount { get; private set; }

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = 0f;
			frameCount = 0;
			deltaTime = unscaledDeltaTime = EngineLoop.FrameSeconds;
		}
	}
}
