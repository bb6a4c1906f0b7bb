using ElsarixFramework;

/// <summary>
/// The overlay of the out-game tutorial, which the tutorial hides when the server fails it.
/// </summary>
public class StageOutGameTutorial : Stage
{
	public const string stageObjectName = "StageOutGameTutorial";
}
