using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The overlay of the out-game tutorial. The tutorial's steps name the objects they show and the
/// text they write (sp_obj_Block, sp_obj_Guide, sp_txt_Guide).
/// </summary>
public class StageOutGameTutorial : Stage
{
	public const string stageObjectName = "StageOutGameTutorial";

	public GameObject sp_obj_Block { get; set; }
	public GameObject sp_obj_Guide { get; set; }
	public Text sp_txt_Guide { get; set; }
}
