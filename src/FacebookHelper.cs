using UnityEngine;
using UnityEngine.UI;
using System;
using Facebook.Unity;

/// <summary>
/// Facebook login for the option popup and the friend list.
/// </summary>
public class FacebookHelper : MonoBehaviour
{
	/// <summary>
	/// Set when a login made in this session succeeded.
	/// </summary>
	private bool m_bConnectSuccess = false;

	void Awake()
	{
		FB.Init(null);
	}

	public bool IsFaceBookConnectSuccess()
	{
		return m_bConnectSuccess;
	}

	public bool CheckFaceBookLogin()
	{
		return FB.IsInitialized && FB.IsLoggedIn;
	}

	/// <summary>
	/// On success the label shows the logged-in message and the login button replaces the
	/// first-login one.
	/// </summary>
	public void FacebookLogin(Action<bool> callback, Text loginText, int loginMessageId, GameObject firstLoginObj, GameObject loginObj)
	{
		FB.LogIn((bool loggedIn) =>
		{
			m_bConnectSuccess = loggedIn;
			if (loggedIn)
			{
				loginText.text = LocalizationMgr.GetMessage(loginMessageId);
				firstLoginObj.SetActive(false);
				loginObj.SetActive(true);
			}

			if (callback != null)
				callback(loggedIn);
		});
	}

	public void Logout()
	{
		FB.LogOut();
		m_bConnectSuccess = false;
	}
}
