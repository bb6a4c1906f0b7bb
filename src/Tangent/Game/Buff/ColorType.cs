namespace Tangent.Game.Buff
{
	/// <summary>
	/// The colour of an in-game HUD text.
	/// </summary>
	public enum ColorType
	{
		Red,
	}
}
