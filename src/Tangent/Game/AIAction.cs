namespace Tangent.Game
{
	/// <summary>
	/// An object's thinking: unless told otherwise, each execution lasts no time, so a triggered AI
	/// executes again every frame.
	/// </summary>
	public abstract class AIAction : IGOAction
	{
		protected AIAction()
		{
			SetExecutionTime(0f);
		}
	}
}
