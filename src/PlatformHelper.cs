using UnityEngine;
using System;
using System.Collections;
using ElsarixFramework;

/// <summary>
/// Sign-in to the device's game platform, and the Obnenix account, its friends' messages and
/// message settings.
/// </summary>
public class PlatformHelper : MonoBehaviour
{
	public enum ObnenixFriendsType
	{
		Whole,
		Registered
	}

	public const int obnenix_gamemsg_inviteTemplateId = 1;
	public const int obnenix_gamemsg_newrecordIdTemplateId = 2;

	public static string obnenixUserID = null;
	public static string obnenixAccessToken = null;
	public static bool obnenix_msg_blocked = false;
	public static int obnenix_remaining_gamemsg_count = 0;

	private static string m_ObnenixNickname = null;

	public void Init()
	{
		RefreshMyObnenixInfo();
	}

	/// <summary>
	/// Signs in to the device's game platform. Signed in or left a guest, the loading flow moves on
	/// from its PlatformLogin step to the patch.
	/// </summary>
	public void MainPlatform_Start()
	{
		StartCoroutine(mainPlatformStart());
	}

	private IEnumerator mainPlatformStart()
	{
		// The caller sets the PlatformLogin step right after this call, so the answer is taken from
		// the next frame on.
		yield return null;

		Social.localUser.Authenticate((bool success) =>
		{
			CLog.Log("PlatformHelper.MainPlatform_Start / authenticated : " + success);
			UIBuilderOutGame uiBuilderOutGame = (UIBuilderOutGame)UIBuilderMgr.GetUIBuilder("UIBuilderOutGame");
			uiBuilderOutGame.outGameLoadingStep = UIBuilderOutGame.OutGameLoadingStep.StartPatch;
		});
	}

	/// <summary>
	/// The Obnenix nickname on Obnenix builds, else the platform's user name; empty for a guest.
	/// </summary>
	public string GetNickname()
	{
		string nickname = (GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix) ? m_ObnenixNickname :
			(Social.localUser.authenticated ? Social.localUser.userName : null);
		return nickname ?? string.Empty;
	}

	/// <summary>
	/// True once no player stays signed in to the platform.
	/// </summary>
	public bool GoogleLogout()
	{
		return !Social.localUser.authenticated;
	}

	#region Obnenix
	/// <summary>
	/// Calls back (true, null) when a saved session signed in, (false, null) when there is none, and
	/// (false, message) on an error.
	/// </summary>
	public void CheckLoginWithObnenix(Action<bool, string> callback)
	{
		ObnenixSdk.CheckLogin((bool login, string msg) =>
		{
			RefreshMyObnenixInfo();
			callback(login, msg);
		});
	}

	public void LoginWithObnenix(Action<bool, string> callback)
	{
		ObnenixSdk.Login((bool login, string resultCode) =>
		{
			RefreshMyObnenixInfo();
			callback(login, resultCode);
		});
	}

	public void LogoutWithObnenix(Action<bool> callback)
	{
		ObnenixSdk.Logout((bool success) =>
		{
			RefreshMyObnenixInfo();
			callback(success);
		});
	}

	public void RefreshMyObnenixInfo()
	{
		obnenixUserID = ObnenixSdk.UserId;
		obnenixAccessToken = ObnenixSdk.AccessToken;
		m_ObnenixNickname = ObnenixSdk.Nickname;
	}

	public void SendObnenixMessage(int templateId, long receiverId, Action<bool> callback, Hashtable args = null)
	{
		ObnenixSdk.SendMessage(templateId, receiverId, args, callback);
	}

	/// <summary>
	/// Calls back whether the settings view answered, and whether messages are now allowed.
	/// </summary>
	public void ShowAllowMessageSettingView(Action<bool, bool> callback)
	{
		ObnenixSdk.ShowMessageSetting((bool success, bool allowed) =>
		{
			if (success)
			{
				obnenix_msg_blocked = !allowed;
			}
			callback(success, allowed);
		});
	}
	#endregion
}
