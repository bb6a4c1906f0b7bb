// Stand-in for the Obnenix sign-in and social SDK: no account ever signs in, so every call answers as for a guest.
using System;
using System.Collections;

public static class ObnenixSdk
{
	public static string UserId { get { return string.Empty; } }
	public static string AccessToken { get { return null; } }
	public static string Nickname { get { return null; } }

	/// <summary>
	/// Reports that no session is saved on this device.
	/// </summary>
	public static void CheckLogin(Action<bool, string> callback)
	{
		callback(false, null);
	}

	public static void Login(Action<bool, string> callback)
	{
		callback(false, "Error_Code : NotSignedIn");
	}

	public static void Logout(Action<bool> callback)
	{
		callback(true);
	}

	/// <summary>
	/// No message reaches anyone, since no one is signed in.
	/// </summary>
	public static void SendMessage(int templateId, long receiverId, Hashtable args, Action<bool> callback)
	{
		callback(false);
	}

	public static void ShowMessageSetting(Action<bool, bool> callback)
	{
		callback(false, false);
	}
}
