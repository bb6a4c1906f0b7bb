using Tangent.Game;

/// <summary>
/// A bus on the track: its AI drives it at the runner, in a line with the buses linked to it.
/// </summary>
public class Bus : TomInGameObject
{
	/// <summary>
	/// How high a bus stands; coins are laid over it.
	/// </summary>
	public const float carHeight = 2.5f;

	private BusAI m_ai;

	protected override void SetupActionsOnce()
	{
		base.SetupActionsOnce();
		m_ai = AddToActionPool(new BusAI());
		AddToActionPool(new ShadowCaster(1f));
	}

	public Bus GetTheLast()
	{
		return m_ai.GetTheLast();
	}

	public void SetNext(Bus b)
	{
		m_ai.SetNext(b);
	}

	public void SetPrev(Bus b)
	{
		m_ai.SetPrev(b);
	}
}
