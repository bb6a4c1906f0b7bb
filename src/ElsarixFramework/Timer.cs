using Tangent.Game;

namespace ElsarixFramework
{
	/// <summary>
	/// The game's pause state: the in-game pause events pause it and unpause it, with the in-game
	/// clock that the run's battles go on, and Reset starts it afresh.
	/// </summary>
	public class Timer : MonoSingleton<Timer>, IListener
	{
		private static bool m_bPause = false;

		public static bool IsPause()
		{
			return m_bPause;
		}

		public override void Init()
		{
			MonoSingleton<ListenerManager>.instance.AddListener(this);
		}

		public void Reset()
		{
			m_bPause = false;
		}

		bool IListener.HandleEvent(string eventName, object data)
		{
			if (eventName == "InGame_Pause")
			{
				m_bPause = true;
				TimeManager.PauseAndResumeTime(float.PositiveInfinity);
			}
			else if (eventName == "InGame_UnPause")
			{
				m_bPause = false;
				TimeManager.PauseAndResumeTime(0f);
			}
			return true;
		}
	}
}
