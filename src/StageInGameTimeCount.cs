/*
 * Counts down three seconds, then returns to the run screen and sends the unpause event. When type
 * is Revival it also revives the run through TomInGameManager.
 */
using UnityEngine;
using UnityEngine.UI;
using ElsarixFramework;
using Tangent.Game;

/// <summary>
/// Counts 3, 2, 1 before the run goes on: after a pause, or with the next character after a fall.
/// </summary>
public class StageInGameTimeCount : Stage
{
	public enum pauseType
	{
		InGame_UnPause,
		Revival,
	}

	/// <summary>
	/// Static, so it keeps its value until something sets it again.
	/// </summary>
	public static pauseType type = pauseType.InGame_UnPause;

	const float countTime = 3f;

	public Text sp_txt_Count { get; set; }

	float m_remaining;

	public override void init()
	{
	}

	public override void OnStageActivated()
	{
		m_remaining = countTime;
		sp_txt_Count.text = Mathf.CeilToInt(m_remaining).ToString();
	}

	public override void loop()
	{
		// The countdown has already finished, and the switch must happen only once.
		if (m_remaining <= 0f)
			return;

		m_remaining -= Time.deltaTime;
		if (m_remaining > 0f)
		{
			// The ceiling shows 3 above 2 s, 2 above 1 s and 1 above 0 s.
			sp_txt_Count.text = Mathf.CeilToInt(m_remaining).ToString();
			return;
		}

		MonoSingleton<StageMgr>.instance.SetCurStage(StageInGame.stageObjectName);
		ListenerManager.instance.SendDirectEvent("InGame_UnPause");
		if (type == pauseType.Revival)
			((TomInGameManager)InGameManager.Instance).Revive();
	}
}
