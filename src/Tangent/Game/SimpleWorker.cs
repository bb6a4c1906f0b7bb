namespace Tangent.Game
{
	/// <summary>
	/// A plain timer: it runs for its execution time once executed, then calls its completion
	/// callback.
	/// </summary>
	public class SimpleWorker : Action
	{
	}
}
