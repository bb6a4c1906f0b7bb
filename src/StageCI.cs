using ElsarixFramework;
using UnityEngine;

/// <summary>
/// The start's first stage: the company's logo, shown for a moment before StageBI.
/// </summary>
public class StageCI : Stage
{
	public const string stageObjectName = "StageCI";

	private const float ShowSeconds = 2.0f;

	private float m_fShownTime = 0f;

	public override void OnStageActivated()
	{
		m_fShownTime = 0f;
	}

	public override void loop()
	{
		m_fShownTime += Time.deltaTime;
		if (m_fShownTime >= ShowSeconds)
		{
			MonoSingleton<StageMgr>.instance.SetCurStage("StageBI");
		}
	}
}
