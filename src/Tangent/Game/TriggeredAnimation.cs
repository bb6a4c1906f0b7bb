namespace Tangent.Game
{
	/// <summary>
	/// Plays an animator state when the main character is the given number of seconds away.
	/// </summary>
	public class TriggeredAnimation : TriggeredAction
	{
		string m_stateName;

		public TriggeredAnimation(float time, string stateName) : base(time)
		{
			m_stateName = stateName;
		}

		protected override void OnExecution()
		{
			GetOwner().PlayAnimation(m_stateName);
		}
	}
}
