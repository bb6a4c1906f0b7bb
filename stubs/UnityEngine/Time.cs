// Stands in for the Unity engine: simulated time, advanced by the frame loop's fixed step.
namespace UnityEngine
{
	/// <summary>
	/// Simulated time: each frame adds a fixed step, scaled by timeScale for the scaled clocks.
	/// </summary>
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; } = EngineLoop.FrameSeconds;
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; } = EngineLoop.FrameSeconds;
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			unscaledTime += step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = unscaledTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			deltaTime = unscaledDeltaTime = EngineLoop.FrameSeconds;
		}
	}
}
