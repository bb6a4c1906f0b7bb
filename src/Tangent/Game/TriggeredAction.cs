namespace Tangent.Game
{
	/// <summary>
	/// Fires once per initialization, when the main character is estimated to reach the owner within
	/// the given number of seconds.
	/// </summary>
	public class TriggeredAction : IGOAction
	{
		float m_time;

		public TriggeredAction(float time)
		{
			m_time = time;
			SetExecutionTime(0f);
		}

		protected override bool CheckExecutionTrigger()
		{
			var manager = InGameManager.Instance as TomInGameManager;
			if (!NotExecutedYet() || manager == null || manager.GetMainCharacter() == null)
				return false;

			float t = manager.GetEstimatedArrivalTimeFromPlayer(GetOwner().GetPosition());
			return t >= 0 && t <= m_time;
		}
	}
}
