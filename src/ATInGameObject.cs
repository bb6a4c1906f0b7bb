using Tangent.Game;

/// <summary>
/// The game's in-game object: what the patterns place on the track and the battle makes, and what
/// a platform lets go of when it is despawned.
/// </summary>
public class ATInGameObject : InGameObject
{
}
