using UnityEngine;

namespace Tangent.Game
{
	/// <summary>
	/// The in-game clock: it follows the engine's time but stands still while paused.
	/// </summary>
	public static class TimeManager
	{
		static float s_pausedBefore = 0f;
		static float s_pauseStart = 0f;
		static float s_resumeTime = 0f;

		static float PausedSoFar()
		{
			if (Time.time < s_pauseStart)
			{
				// The engine's clock was reset: so is this one.
				s_pausedBefore = s_pauseStart = s_resumeTime = 0f;
			}
			return s_pausedBefore + Mathf.Clamp(Time.time - s_pauseStart, 0f, s_resumeTime - s_pauseStart);
		}

		public static float time
		{
			get { return Time.time - PausedSoFar(); }
		}

		public static float deltaTime
		{
			get { return IsPaused() ? 0f : Time.deltaTime; }
		}

		public static bool IsPaused()
		{
			return Time.time >= s_pauseStart && Time.time < s_resumeTime;
		}

		/// <summary>
		/// Stops the in-game clock now for the given seconds of engine time.
		/// </summary>
		public static void PauseAndResumeTime(float duration)
		{
			s_pausedBefore = PausedSoFar();
			s_pauseStart = Time.time;
			s_resumeTime = Time.time + duration;
		}
	}
}
