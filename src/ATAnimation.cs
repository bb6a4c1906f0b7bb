/// <summary>
/// Names of the animator states that in-game objects share.
/// </summary>
public static class ATAnimation
{
	public const string Idle = "Idle";
	public const string Move = "Move";
	public const string Run = "Run";
}
