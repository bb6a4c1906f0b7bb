using System;
using UnityEngine;

/// <summary>
/// The build's settings: its type and versions, the switches of the start, the language, and the
/// texts the start shows before the message table is loaded.
/// </summary>
public static class GameDefine
{
	public enum eBuildType
	{
		GSP_NoSpecificPlatform_Global,
		Korea_Obnenix,
		Korea_CultureLand,
	}

	#region Build
	public static eBuildType BuildType = eBuildType.GSP_NoSpecificPlatform_Global;
	public static string Version = "1.0.0";
	/// <summary>
	/// 3 and up shows the team bonus, 4 and up the buddy shop and tab.
	/// </summary>
	public static int Version_Client = 4;
	public static string AppName = "Runner";
	public static string BundleIdentifier = "com.game.client";
	public static string UTNotificationProfile = "default";
	#endregion

	#region Switches
	/// <summary>
	/// A developer switch: true plays offline from local data with no mode buttons. StageBI sets
	/// it when there is no network.
	/// </summary>
	public static bool offlineModeWithoutSelectButton = false;
	/// <summary>
	/// Goes online at once, without the online and offline buttons.
	/// </summary>
	public static bool OnlineModeWithoutSelectButton = true;
	public static bool AlwaysSelectGameModeWhetherOnlineOrOffline = false;
	public static bool bUseFaceBook = true;
	public static bool isAbleToPay = true;
	public static bool isDebugMode_CultureLand = false;
	public static bool IsTableEncodedAsJson = true;
	public static bool DynamicScrollOn = true;
	public static bool WhetherUseResourceScene = true;
	public static bool IsLanguageFixed = false;
	public static int CheckMinAge = 13;

	// The server's login answer turns these lobby buttons on.
	public static bool AdLobby = false;
	public static bool CreditOption = false;
	public static bool FaceBookConnect = false;
	#endregion

	public static string StageLoadingIndicatorName = "StageLoadingIndicator";

	#region Language
	public static LocalizationMgr.ELanguage selectedLanguage = LocalizationMgr.ELanguage.English;

	public static LocalizationMgr.ELanguage SelectedLanguage
	{
		get { return selectedLanguage; }
	}

	/// <summary>
	/// The language saved by the options, else the device's: Korean and Japanese devices get their
	/// own, every other device English.
	/// </summary>
	public static void SetDefaultLanguageOption()
	{
		string saved = PlayerPrefs.GetString(LocalizationMgr.LanguageKey, string.Empty);
		if (Enum.IsDefined(typeof(LocalizationMgr.ELanguage), saved) && saved != LocalizationMgr.ELanguage.None.ToString())
		{
			selectedLanguage = (LocalizationMgr.ELanguage)Enum.Parse(typeof(LocalizationMgr.ELanguage), saved);
			return;
		}

		switch (Application.systemLanguage)
		{
			case SystemLanguage.Korean:
				selectedLanguage = LocalizationMgr.ELanguage.Korean;
				break;
			case SystemLanguage.Japanese:
				selectedLanguage = LocalizationMgr.ELanguage.Japanese;
				break;
			default:
				selectedLanguage = LocalizationMgr.ELanguage.English;
				break;
		}
	}
	#endregion

	#region Texts
	public static string Accept = "Accept";
	public static string StageTermsOfUseStr = "Please read and accept the Terms of Use and the Privacy Policy to play.";
	public static string StageTermsOfUseBtn = "Terms of Use";
	public static string StageTermsOfUsePrivacyPolicyBtn = "Privacy Policy";
	public static string PopupTextAgreeUserInfomation = "I agree to the collection and use of my information.";
	public static string PopupTextAgreeGameCause = "I agree to the Terms of Use.";
	public static string PopupTextGuestLogin = "Play as guest";
	public static string WatchCartoonNetwork = "Watch the cartoons";
	public static string GuestLoginWarnning = "Guest data is lost when the app is deleted. Play as guest?";
	public static string TrialLoginWarnning = "Play the trial mode?";
	public static string PopupTextWhenExit = "Quit the game?";
	public static string PopupTextWhenFailOfflineData = "The saved data could not be read. It will be reset.";
	public static string PopupTextPermissionError = "The game needs this permission to run.";
	public static string PopupTextPermissionNeverAskAgain = "Please allow the permission in the settings.";
	public static string PopupTextWhenCloseBtn = "Close";
	public static string PopupTextWhenSetupBtn = "Settings";
	public static string PopupTextYesBtn = "Yes";
	public static string PopupTextNoBtn = "No";
	public static string PopupErrorTextWhenCantConnectServer = "Cannot connect to the server.";
	public static string PopupErrorTextWhenTryToConnectServer = "Cannot connect to the server. Try again?";
	public static string PopupErrorTextWhenTryToNotNetwork = "No network connection.";

	public static string PopupErrorTextWhenPatch(Enum error)
	{
		return string.Format("The update failed ({0}).", error);
	}

	/// <summary>
	/// The step's name says what is loading, e.g. "LoadingDocsTable".
	/// </summary>
	public static string GetOutGameLoadingStep_Text(Enum step)
	{
		return string.Format("Loading... {0}", step);
	}

	private static string[] m_arrLoadingTip = new string[]
	{
		"Jump over the obstacles to keep running.",
		"Relay characters take over when the runner falls.",
		"Treasures raise your score and coins.",
	};

	public static int GetLoadingTipTextLengh
	{
		get { return m_arrLoadingTip.Length; }
	}

	public static string GetOutGameLoadingTip_Text(int index)
	{
		return m_arrLoadingTip[index];
	}
	#endregion
}
