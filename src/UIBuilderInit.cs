/*
 * Boots the app on first init. It applies the saved optimization setting, registers for events and
 * sets the language. It then initializes native helpers, prepares interstitial and reward ads,
 * plays a splash movie for one build type, and finally opens the CI stage.
 */
using UnityEngine;
using ElsarixFramework;

public class UIBuilderInit : UIBuilder, IListener
{
	bool IListener.HandleEvent(string eventName, object data)
	{
		return true;
	}
	public override void firstInit()
	{
		UIBuilderMgr.SetOptimization(PlayerData.instance.LocalOptimization);
		Log log = Log.instance;
		ListenerManager.instance.AddListener(this, 0);
		GameDefine.SetDefaultLanguageOption();

		#region Native Helper
		NativeHelperContainer.Init();
		#endregion

		#region Ad Prepare
		InterstitialAd.Prepare();
		RewardViewAd.Prepare();
		#endregion
		// 스플래시 (카카오 인트로)
		if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix)
		{
			PlayObnenixSplash();
		}

		StageMgr.instance.SetCurStage(StageCI.stageObjectName);
	}

	public override void againInit()
	{
	}
	/// <summary>
	/// Plays a full-screen splash with hidden controls, picking the muted movie file when sound is
	/// muted.
	/// </summary>
	private void PlayObnenixSplash()
	{
		if(SoundMgr.instance.isSoundMuted())
			Handheld.PlayFullScreenMovie("KakaogameSplashMuted.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);
		else
			Handheld.PlayFullScreenMovie("KakaogameSplash.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);
	}
}
