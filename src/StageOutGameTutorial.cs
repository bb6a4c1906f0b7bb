using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The overlay of the out-game tutorial, with the step's text; the tutorial hides it when the server
/// fails it.
/// </summary>
public class StageOutGameTutorial : Stage
{
	public const string stageObjectName = "StageOutGameTutorial";

	public Text sp_txt_Tutorial { get; set; }

	/// <summary>
	/// The overlay itself, as a step names it to show or hide it.
	/// </summary>
	public GameObject Overlay
	{
		get { return gameObject; }
	}
}
