using UnityEngine;
using ElsarixFramework;
using Tangent.Game;

/// <summary>
/// The run's opening: the runner stands while the camera looks at it from the front, then the
/// camera goes back behind it and the run starts. The tutorial's opening is the shorter.
/// </summary>
public class ATInGameCutScene : Action
{
	public enum Phase
	{
		Tutorial,
		Regular,
	}

	private const float tutorialTime = 1f;
	private const float regularTime = 3f;
	private const float cameraMoveTime = 0.5f;

	public void StartCutScene(Phase phase)
	{
		Enable();
		SetExecutionTime(phase == Phase.Tutorial ? tutorialTime : regularTime);
		Execute();
		TomInGameCamera.Instance.SetCustomView(new Vector3(0f, 2f, 6f), cameraMoveTime);
	}

	/// <summary>
	/// At its end the run starts as it does without an opening; a canceled opening starts nothing.
	/// </summary>
	protected override void OnExecutionCompletion(bool canceled)
	{
		if (canceled)
		{
			return;
		}
		var battle = (ATBattleManager)BattleManager.Instance;
		var runner = battle.GetMain();
		TomInGameCamera.Instance.SetDefaultView(cameraMoveTime);
		runner.SetStartRun();
		runner.StartNormalRunning();
		runner.SetAbilityStat(false);
		battle.ShowChangeDayAndNightText();
		MonoSingleton<ListenerManager>.instance.SendDirectEvent("StartToRun");
		Disable();
	}
}
