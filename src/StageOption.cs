/*
 * Drives the lobby's options popup. init runs once: it fills the localized labels and chooses
 * which account panel to show (Obnenix, Facebook, or the other one). OnPopupOpened runs on every
 * opening and reloads each toggle from PlayerData and SoundMgr. Toggle state lives in
 * m_OptionState, indexed by OptionType, and SetToggle is the only writer of that array. SetToggle
 * also flips the On/Off objects and writes the value straight back to PlayerData or SoundMgr, so a
 * toggle takes effect when tapped, not on close. Clicks reach OnBtnClickEvent by GameObject name
 * and mostly open StageMgr confirmation popups; logout paths end by loading ReLoginScene. A stored
 * age below GameDefine.CheckMinAge forces notifications off and keeps them from being turned back
 * on.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using ElsarixFramework;
using ZenvoMex = TangentFramework;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Works as a popup: OnPopupOpened stores the callback and the close button reports through it. It
/// also registers itself with ListenerManager in init, although its HandleEvent does nothing with
/// the events it receives.
/// </summary>
public class StageOption : Stage, IListener
{
	/// <summary>
	/// Body text of the custom two-button popup opened by sp_obj_Button_EU_GDPR.
	/// </summary>
	const string warning = " Privacy policy(GDPR) \n\n Your agreement is required about Service terms and privacy policy to use this app.\n\n You have already agreed it";

	/// <summary>
	/// Shown after the player picks Disagree in the GDPR popup; answering Yes here opens
	/// StageAccountRemovalPopup.
	/// </summary>
	const string removeWarning = "Are you sure that you want to remove your account? \n If you proceed this, your account data will be removed and no longer be able to play with the current account.";
	/// <summary>
	/// Each value is an index into m_OptionState, and MAX is that array's length. A new option must
	/// go before MAX, and it needs a case in SetToggle, or only its array slot changes.
	/// </summary>
	public enum OptionType
	{
		Notification_Stamina,
		Notification_FreeDraw,
        Notification_ObnenixPush,
		Sound_BGM,
		Sound_SFX,
        Optimization,
		MAX,
	}
	/// <summary>
	/// init overwrites this (and Btn_Logout) from the children of sp_obj_GoogleInfo when that
	/// object exists. OnPopupOpened null-checks both before use.
	/// </summary>
	public GameObject Image_GoogleLogo;
	public Button Btn_Logout;

	/// <summary>
	/// Baseline of the event-push toggle, taken in OnPopupOpened after CheckNotification has run.
	/// On close, the current toggle is compared with it to decide whether the server must be told.
	/// </summary>
	bool m_bEventPush;

	/// <summary>
	/// The three Obnenix account buttons are looked up only on the Korea_Obnenix build and are null
	/// on every other build.
	/// </summary>
	GameObject ObnenixLogout;
	GameObject ObnenixLogin;
	GameObject ObnenixWithdrawal;

    #region XML
    /// <summary>
    /// Nothing in this class assigns these properties. init and OnPopupOpened dereference most of
    /// them without null checks, so they must be populated before init runs.
    /// </summary>
    public Text sp_txt_Title { get; set; }
    public Text sp_txt_NickName { get; set; }
	public Text sp_txt_Change { get; set; }
    public Text sp_txt_Notification { get; set; }
    public Text sp_txt_Stamina { get; set; }
	public Text sp_txt_FreeDraw { get; set; }
	public Text sp_txt_ObnenixPush { get; set; }
    public Text sp_txt_Sound { get; set; }
	public Text sp_txt_BGM { get; set; }
	public Text sp_txt_SFX { get; set; }
	public Text sp_txt_Coupon { get; set; }
	public Text sp_txt_Language { get; set; }
	public Text sp_txt_Notices { get; set; }
	public Text sp_txt_Withdrawal { get; set; }
	public Text sp_txt_NickNameTitle { get; set; }
	public GameObject sp_obj_NotificationStaminatglOn { get; set; }
	public GameObject sp_obj_NotificationStaminatglOff { get; set; }
	public GameObject sp_obj_NotificationFreeDrawtglOn { get; set; }
	public GameObject sp_obj_NotificationFreeDrawtglOff { get; set; }
	public GameObject sp_obj_ObnenixPushOn { get; set; }
	public GameObject sp_obj_ObnenixPushOff { get; set; }
	public GameObject sp_obj_SoundBGMtglOn { get; set; }
	public GameObject sp_obj_SoundBGMtglOff { get; set; }
	public GameObject sp_obj_SoundSFXtglOn { get; set; }
	public GameObject sp_obj_SoundSFXtglOff { get; set; }
	public GameObject sp_obj_ObnenixTalk { get; set; }
	public GameObject sp_obj_Gsp { get; set; }
	public Text sp_txt_ObnenixID { get; set; }
	public Text sp_txt_ObnenixIDDigit { get; set; }
	public Text sp_txt_versionInfo { get; set; }
	public Text sp_txt_CustomerCenter { get; set; }
    public Button sp_btn_ObnenixBtn { get; set; }
	public GameObject sp_obj_ObneNixInfo { get; set; }
	public GameObject sp_obj_FacebookInfo { get; set; }
    public Text sp_txt_FaceBookLogin { get; set; }
    public Text sp_txt_Devlogin { get; set; }
	public GameObject sp_obj_FaceBookFirst { get; set; }
    public GameObject sp_obj_FaceBook { get; set; }
    public Text sp_txt_FaceBookDiaRewardNumber { get; set; }
	public GameObject sp_obj_FaceBookDia { get; set; }
	public GameObject sp_obj_FaceBookDisable { get; set; }
	public GameObject sp_obj_Button_Coupon { get; set; }
	public GameObject sp_obj_LanguageBtn { get; set; }
	public GameObject sp_obj_GoogleInfo { get; set; }
    public Text sp_txt_GoogleLogin { get; set; }
	public Text sp_txt_Optimization { get; set; }
	public GameObject sp_obj_OptimizationOn { get; set; }
	public GameObject sp_obj_OptimizationOff { get; set; }
	public Text sp_txt_Help { get; set; }
	public Text sp_txt_Credit { get; set; }
	public Button sp_btn_Credit {get; set;}
	public GameObject sp_obj_Button_EU_GDPR { get; set; }
	#endregion

	/// <summary>
	/// One-time setup: registers the listener, writes the version string and localized labels, then
	/// shows or hides panels by build type, Facebook use and region.
	/// </summary>
	public override void init()
	{
		StageLobby.instance.SetTitleFont(sp_txt_Title);
		ListenerManager.instance.AddListener(this);
		sp_txt_versionInfo.text = GameDefine.Version;

        //텍스트 

		sp_txt_Title.text = LocalizationMgr.GetMessage(11700);
		sp_txt_Change.text = LocalizationMgr.GetMessage(11701);
		sp_txt_Notification.text = LocalizationMgr.GetMessage(11702);
		sp_txt_Stamina.text = LocalizationMgr.GetMessage(11703);
		sp_txt_FreeDraw.text = LocalizationMgr.GetMessage(11704);
		// The Obnenix build uses its own label (11716) for the push row; every other build uses
		// 11705.
		if(GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix)
		{
			sp_txt_ObnenixPush.text = LocalizationMgr.GetMessage(11716);
		}
		else
		{
			sp_txt_ObnenixPush.text = LocalizationMgr.GetMessage(11705);
		}
		sp_txt_Sound.text = LocalizationMgr.GetMessage(11706);
		sp_txt_BGM.text = LocalizationMgr.GetMessage(11707);
		sp_txt_SFX.text = LocalizationMgr.GetMessage(11708);
		sp_txt_Coupon.text = LocalizationMgr.GetMessage(11709);
		sp_txt_Language.text = LocalizationMgr.GetMessage(11710);
		sp_txt_CustomerCenter.text = LocalizationMgr.GetMessage(11711);
		sp_txt_ObnenixID.text = LocalizationMgr.GetMessage(11713);
		sp_txt_Notices.text = LocalizationMgr.GetMessage(11712);
		sp_txt_Withdrawal.text = LocalizationMgr.GetMessage(11715);
		sp_txt_NickNameTitle.text = LocalizationMgr.GetMessage(50030);
		sp_txt_Optimization.text = LocalizationMgr.GetMessage(12321);
		sp_txt_Help.text = LocalizationMgr.GetMessage(11720);
		sp_txt_Credit.text = LocalizationMgr.GetMessage(11721);

		// The dev-login marker is visible only when UTIL.IsEditorDEVLOGIN returns true.
		if(UTIL.IsEditorDEVLOGIN())
		{
			sp_txt_Devlogin.gameObject.SetActive(true);
		}
		else
		{
			sp_txt_Devlogin.gameObject.SetActive(false);
		}

		// Defaults that the build switch below may change: the non-Facebook, non-Obnenix branch
		// swaps ObnenixTalk for Gsp.
		sp_obj_ObnenixTalk.SetActive(true);
		sp_obj_Gsp.SetActive(false);
		// The Facebook panel and the Obnenix panel are mutually exclusive here, driven by
		// bUseFaceBook.
		sp_obj_FacebookInfo.SetActive(GameDefine.bUseFaceBook);
		sp_obj_ObneNixInfo.SetActive(!GameDefine.bUseFaceBook);
		// The GDPR button appears only for players whose PlayerData marks them as being in an EU
		// country.
		sp_obj_Button_EU_GDPR.SetActive(MonoSingleton<PlayerData>.instance.isEUcountry);
		
		if(sp_obj_GoogleInfo != null)
		{
			// The lookup path is Button_Logout/Image_GoogleLogo under sp_obj_GoogleInfo. The
			// logout Button is taken from the same Button_Logout child on the next line.
			this.Image_GoogleLogo = sp_obj_GoogleInfo.transform.FindChild("Button_Logout").FindChild("Image_GoogleLogo").gameObject;
			this.Btn_Logout = sp_obj_GoogleInfo.transform.FindChild("Button_Logout").GetComponent<Button>();
		}
		// The Obnenix build always shows the Obnenix panel whatever bUseFaceBook says, overriding the
		// two lines above.
		switch (GameDefine.BuildType)
		{
			case GameDefine.eBuildType.Korea_Obnenix://obnenix
			{
				sp_obj_FacebookInfo.SetActive(false);
				sp_obj_ObneNixInfo.SetActive(true);
				if(sp_obj_ObneNixInfo != null)
				{	
					ObnenixLogout =Radical.FindChildIncludingDeactivated(sp_obj_ObneNixInfo.transform,"Button_ObnenixLogOut").gameObject;
					ObnenixLogin= Radical.FindChildIncludingDeactivated(sp_obj_ObneNixInfo.transform,"Button_ObnenixLogin").gameObject;
					ObnenixWithdrawal= Radical.FindChildIncludingDeactivated(sp_obj_ObneNixInfo.transform,"Button_Withdrawal").gameObject;

					// Login type 1 shows only the login button and hides the Obnenix push button.
					// Any other value, including a missing key (0), shows logout and withdrawal.
					if(PlayerPrefs.GetInt("ObnenixLoginType") == 1)
					{
						ObnenixLogout.SetActive(false);
						ObnenixLogin.SetActive(true);
						ObnenixWithdrawal.SetActive(false);
						sp_btn_ObnenixBtn.gameObject.SetActive(false);
					}
					else
					{
						ObnenixLogout.SetActive(true);
						ObnenixLogin.SetActive(false);
						ObnenixWithdrawal.SetActive(true);
					}
				}
			}
			break;
		default:
			{
				// Builds other than Obnenix hide the button that opens the platform's
				// message-permission view.
				sp_btn_ObnenixBtn.gameObject.SetActive(false);
				// Without Facebook, the Gsp object replaces the ObnenixTalk object.
				if(!GameDefine.bUseFaceBook)
				{
					sp_obj_ObnenixTalk.SetActive(false);
					sp_obj_Gsp.SetActive(true);
				}
				else
				{
					// Expects at least one FaceBookLogin quest, because it takes element 0. The
					// reward label shows the Number of that quest's first reward; with no rewards,
					// the label keeps whatever text it already had.
					QuestInfo kFacebookQuest = MonoSingleton<QuestTableMgr>.instance.GetQuestListByType(QuestTableMgr.Quest_Type.FaceBookLogin)[0];
					if(kFacebookQuest.ListQuestReward != null && kFacebookQuest.ListQuestReward.Count > 0)
					{
						sp_txt_FaceBookDiaRewardNumber.text = kFacebookQuest.ListQuestReward[0].Number.ToString();
					}
				}
			}
			break;
		}

		// The default language option is set before IsLanguageFixed is read, and the language
		// button is hidden when the language is fixed.
		GameDefine.SetDefaultLanguageOption();
		sp_obj_LanguageBtn.SetActive(!GameDefine.IsLanguageFixed);
	}

	/// <summary>
	/// Runs on every opening. CheckNotification must come before m_bEventPush is captured, so that
	/// any value forced off by the age gate is part of the baseline and is not later reported as a
	/// change.
	/// </summary>
	public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
	{
        this.PopupCallback = callback;
		if(GameDefine.bUseFaceBook)
		{
			SetFacebook();
		}
		SetCredit();
		CheckNotification();
		m_bEventPush = MonoSingleton<PlayerData>.instance.EventPush;

		// The sound toggles are the inverse of the mute flags. Because SetToggle writes the mute
		// back, these calls re-apply the current sound state unchanged.
		SetToggle(StageOption.OptionType.Sound_BGM, !SoundMgr.IsBGM_Muted());
		SetToggle(StageOption.OptionType.Sound_SFX, !SoundMgr.IsSoundMuted());
		SetToggle(StageOption.OptionType.Optimization, MonoSingleton<PlayerData>.instance.LocalOptimization);

		SetNickName();

        sp_txt_ObnenixIDDigit.text  = PlatformHelper.obnenixUserID.ToString();

		// The Google panel, its logo and its logout button are always shown and re-enabled on
		// open. The label below is the only part that depends on sign-in.
		sp_obj_GoogleInfo.SetActive(true);
		
		if(Btn_Logout != null)
		{
			Btn_Logout.enabled = true;
		}
		
		if(Image_GoogleLogo != null)
		{
			Image_GoogleLogo.SetActive(true);
		}
		
		// Message 12319 (signed in) or 12320 (not signed in) is used as a format string, with
		// message 12317 as its argument.
		if (Social.localUser.authenticated)
		{
			sp_txt_GoogleLogin.text = string.Format(LocalizationMgr.GetMessage(12319),LocalizationMgr.GetMessage(12317));
		}
		else
		{
			sp_txt_GoogleLogin.text = string.Format(LocalizationMgr.GetMessage(12320),LocalizationMgr.GetMessage(12317));
		}

		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
		// Resets the hidden admin tap counter, so the ten SFX taps must happen within one opening
		// of the popup.
		countForAdminHelper = 0;
        openPopupType = string.Empty;
        // A hash whose Type is ChangeNickName opens the nickname popup at once and records the
        // type. OpenChangeNickName then forwards it as GuideQuest; on a normal opening it stays
        // empty.
        if (hash != null && hash.ContainsKey("Type") && hash["Type"].Equals("ChangeNickName"))
        {
            openPopupType = hash["Type"].ToString();
            OpenChangeNickName();
        }
	}


	/// <summary>
	/// Age gate: PlayerPrefs returns 0 for a missing key, so a player who never entered an age
	/// counts as underage. Example: stored age 0 with CheckMinAge above 0 forces stamina, free-draw
	/// and event push to false in PlayerData before the toggles are drawn.
	/// </summary>
	private void CheckNotification()
	{
		var AgeGate = PlayerPrefs.GetInt("Player_AgeGate");
		if(AgeGate < GameDefine.CheckMinAge)
		{
			if(MonoSingleton<PlayerData>.instance.LocalPushStamina)
				MonoSingleton<PlayerData>.instance.LocalPushStamina = false;
			if(MonoSingleton<PlayerData>.instance.LocalPushFreeDraw)
				MonoSingleton<PlayerData>.instance.LocalPushFreeDraw = false;
			if(MonoSingleton<PlayerData>.instance.EventPush)
				MonoSingleton<PlayerData>.instance.EventPush = false;
		}	

		// These calls both redraw the toggles and store the values back, since SetToggle writes to
		// PlayerData.
		SetToggle(StageOption.OptionType.Notification_Stamina, MonoSingleton<PlayerData>.instance.LocalPushStamina);
		SetToggle(StageOption.OptionType.Notification_FreeDraw, MonoSingleton<PlayerData>.instance.LocalPushFreeDraw);
        // On the Obnenix build this toggle mirrors the platform's own message block flag, inverted.
        // On other builds it mirrors the stored EventPush value.
        if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix)
        {
            SetToggle(StageOption.OptionType.Notification_ObnenixPush, !PlatformHelper.obnenix_msg_blocked);
        }
        else
        { 
            SetToggle(StageOption.OptionType.Notification_ObnenixPush, MonoSingleton<PlayerData>.instance.EventPush);
        }
	}
    
    /// <summary>
    /// Empty unless OnPopupOpened was asked to open the nickname change. It is sent with the
    /// nickname popup as GuideQuest.
    /// </summary>
    private string openPopupType = string.Empty;

	/// <summary>
	/// Opens the text-field popup in Nickname mode. SetNickName is passed as the field's callback,
	/// and a Yes result also refreshes the displayed nickname.
	/// </summary>
	void OpenChangeNickName()
	{
		StagePopupTextField.CallBack func = new StagePopupTextField.CallBack(SetNickName);


		MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupTextField",UTIL.Hash("Type","Nickname","Callback",func,"GuideQuest",openPopupType), delegate(string str)
		{
					if(str == "Yes")
					{
						SetNickName();
					}
				}, false);

	}
	/// <summary>
	/// One-button notice shown when an underage player taps a notification toggle; its callback
	/// does nothing.
	/// </summary>
	void NotNotification()
	{
	    string stMsg = LocalizationMgr.GetMessage(11735);
        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",UTIL.Hash("Type","OneBtn","Text",stMsg), delegate(string str)
        { 
                    ;
				}, false);
	}
	/// <summary>
	/// Dispatches on the clicked GameObject's name after the base handler runs. The age gate is
	/// read once per click for the notification buttons.
	/// </summary>
	public override void OnBtnClickEvent(GameObject go)
	{
		int AgeGate = PlayerPrefs.GetInt("Player_AgeGate");
        base.OnBtnClickEvent(go);
        switch (go.name)
		{
			case "Button_Change":
				{
					OpenChangeNickName();
				}
				break;
			case "Button_NotificationStamina":
				{
					if(AgeGate < GameDefine.CheckMinAge)
					{
						NotNotification();
					}
					else
					{
						// Flips from m_OptionState, not from PlayerData; the two stay equal
						// because SetToggle writes both.
						SetToggle(StageOption.OptionType.Notification_Stamina, !m_OptionState[(int)StageOption.OptionType.Notification_Stamina]);
					}
				}
				break;
			case "Button_NotificationFreeDraw":
				{
					if(AgeGate < GameDefine.CheckMinAge)
					{
						NotNotification();
					}
					else
					{
						SetToggle(StageOption.OptionType.Notification_FreeDraw, !m_OptionState[(int)StageOption.OptionType.Notification_FreeDraw]);
					}
				}
				break;
			case "sp_btn_ObnenixBtn":
				{
                    // Opens the platform's message setting view. On success the push toggle
                    // follows the allowed flag; on failure a message (50073) is shown and the
                    // toggle is left as it was.
                    NativeHelperContainer.platformHelper.ShowAllowMessageSettingView((success, allowed) =>
                    {
                        if (success)
                        {
                            if (allowed)
                            {
                                SetToggle(StageOption.OptionType.Notification_ObnenixPush, true);
                            }
                            else
                            {
                                SetToggle(StageOption.OptionType.Notification_ObnenixPush, false);
                            }
                        }
                        else
                        {
                            string stObnenixFailMessage = LocalizationMgr.GetMessage(50073);
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",UTIL.Hash("Type","OneBtn","Text",stObnenixFailMessage), delegate(string str)
                            {
                            }, false);
                        }
                    });
				}
				break;
			case "Button_SoundBGM":
				{
					SetToggle(StageOption.OptionType.Sound_BGM, !m_OptionState[(int)StageOption.OptionType.Sound_BGM]);
				}
				break;
			case "Button_SoundSFX":
				{
					SetToggle(StageOption.OptionType.Sound_SFX, !m_OptionState[(int)StageOption.OptionType.Sound_SFX]);
					// Besides toggling SFX, each tap counts toward unlocking AdminHelper.
					clickBtnForAdminHelper();
				}
				break;
			case "sp_obj_Button_Coupon":
				{
					StagePopupTextField.CallBack func = null;


					// Opens the text-field popup in Coupon mode with no field callback.
					MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupTextField",UTIL.Hash("Type","Coupon","Callback",func), delegate(string str)
					{
						if(str == "Yes")
						{
						}
					}, false);

				}
				break;
			case "sp_obj_LanguageBtn":
				{
					MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupSelectLanguage", null, delegate(string str)
					{
						if(str == "Yes")
						{
						}
					}, false);

				}
				break;
			case "Button_Close":
				{
					// Cancels scheduled local pushes for any notification turned off, before the
					// callbacks run.
					SetNotification();

					// Refresh is reported before the event-push check; string.Empty is reported
					// again only after the popup actually closes.
					PopupCallback("Refresh");
					// The server is called only when the event-push toggle changed during this
					// opening, and the popup closes only if that call succeeds. Example: opened
					// with push on, player turns it off, so SetEventPush(0) is sent. If the call
					// fails, the popup stays open and no second callback is made.
					if (m_bEventPush != m_OptionState[(int)StageOption.OptionType.Notification_ObnenixPush])
					{
						MonoSingleton<PlayerDataMgr>.instance.SetEventPush(m_OptionState[(int)StageOption.OptionType.Notification_ObnenixPush] ? 1 : 0, (ZenvoMex.HttpNetwork.Packet p, bool success) =>
						{
							if (success)
							{
								MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);

								if (PopupCallback != null)
								{
									PopupCallback(string.Empty);
								}
							}
						});
					}
					else
					{
                        MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);

						if (PopupCallback != null)
						{
                            PopupCallback(string.Empty);
						}
					}
				}
				break;
			case "Button_CustomerCenter":
				{
                    // The customer center page receives the player's user id as a userid query
                    // parameter.
                    string stParameter = string.Format("userid={0}", MonoSingleton<PlayerData>.instance.m_UserId);
                    Application.OpenURL(GamePath.ObnenixCustomerCenterURL + "?" + stParameter);
				}
				break;
			case "Button_Notices":
				{
					// With no web view URL stored in PlayerData, the notices button does nothing.
					if(!string.IsNullOrEmpty(MonoSingleton<PlayerData>.instance.m_WebViewURL))
					{
						MonoSingleton<StageMgr>.instance.OpenPopup("StageWebView", Hash("OpenType", "option"), delegate(string _str)
						{
						}, false);
					}
				}
				break;
			// Both Facebook buttons share one path. If already logged in, a Yes on the
			// confirmation logs out; otherwise the login helper receives the label, message 11719
			// and both button objects to update.
			case "sp_obj_FaceBookFirst":
			case "sp_obj_FaceBook":
                bool IsLogin = NativeHelperContainer.facebookHelper.CheckFaceBookLogin();
			    if (IsLogin)
				{
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",UTIL.Hash("Type","TwoBtn","Text",LocalizationMgr.GetMessage(50089)), delegate(string str)
                    { 
                                if(str == "Yes")
                                { 
                                    FaceBookLogout();
                                }
                        }, false);
				}
				else
				{
					NativeHelperContainer.facebookHelper.FacebookLogin(null, sp_txt_FaceBookLogin, 11719, sp_obj_FaceBookFirst, sp_obj_FaceBook);
				}
				break;
			// Shown when Facebook is disabled because the stored age is below the minimum.
			case "sp_obj_FaceBookDisable":
				{
					string message = LocalizationMgr.GetMessage(11727);
					MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",UTIL.Hash("Type","OneBtn","Text",message), delegate(string str)
					{
							;
					}, false);
				}
				break;
                case "Button_ObnenixLogOut":
                    // Reached from either of the two Obnenix account buttons, which init shows one
                    // at a time based on ObnenixLoginType.
                    case "Button_ObnenixLogin":
                        {
                            // A non-empty Obnenix user id means a Obnenix session exists, so this asks
                            // to log out. An empty id means a guest session; that path resets the
                            // terms and age-gate prefs and sets login type 2 before reloading.
                            if(!(string.IsNullOrEmpty(PlatformHelper.obnenixUserID)))
                            {
                                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50055)),
                                    delegate (string str)
                                    {
                                        if (str == "Yes")
                                        {
                                            NativeHelperContainer.platformHelper.LogoutWithObnenix((bool logoutSuccess) =>
                                            {
                                                if (logoutSuccess)
                                                {
                                                    MonoSingleton<PlayerData>.instance.LogOutClearPlayerData();
                                                    // Player data is cleared only after the platform
                                                    // reports that logout succeeded; on failure, message
                                                    // 12325 is shown and the scene stays.
                                                    SceneManager.LoadScene("ReLoginScene", LoadSceneMode.Single);
                                                }
                                                else
                                                {
                                                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(12325)),
                                                        delegate (string _str)
                                                        {
                                                        }, false);
                                                }
                                            });
                                        }

                                    }, false);
                            }
                            else
                            {
                                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(70015)),
                                    delegate (string str)
                                    {
                                        if (str == "Yes")
                                        {
                                            PlayerPrefs.SetInt("TermsOfUse_show", 0);
                                            PlayerPrefs.SetInt("Player_AgeGate", 0);
                                            PlayerPrefs.DeleteKey("Player_SetAgeTime");
                                            PlayerPrefs.SetInt("ObnenixLoginType", 2);
                                            SceneManager.LoadScene("ReLoginScene", LoadSceneMode.Single);
                                        }
                                    }, false);
                            }
                        }
                        break;
                // Names not listed do nothing. The position of default inside the switch does not
                // affect which case matches.
                default:
                {
					break;
				}
            // Confirming sends UserSecession(1). Only on success is message 12335 shown, and
            // closing it quits the application; a failed request shows nothing.
            case "Button_Withdrawal":
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",UTIL.Hash(
                                                      "Type","TwoBtn",
                                                      "Text",
                                                      LocalizationMgr.GetMessage(12334)),
                                                  delegate(string str)
					{
                        if("Yes" == str)
                        { 
                            MonoSingleton<PlayerDataMgr>.instance.UserSecession(1,(ZenvoMex.HttpNetwork.Packet p, bool success1) =>
                            {
                                if(success1)
                                {
                                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",UTIL.Hash(
                                                                      "Type",
                                                                      "OneBtn", "Text",
                                                                      LocalizationMgr.GetMessage(12335)),
                                                                  delegate(string str1) {
                                                                      Application.Quit();
                                                                  }, false);

                                }
                            });
					}
                            }, false);

					break;
				}
            // Google logout. When signed in, a successful logout clears player data. When not
            // signed in, it instead resets the terms, age and age-time prefs, so the next login
            // asks for them again. Both paths also log out of Facebook when it is in use and
            // logged in, then reload ReLoginScene.
            case "Button_Logout":
                {   
                    Debug.Log("Button_Logout");
                    if (Social.localUser.authenticated)
                    {
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(12333)),
                                                    delegate (string str)
                                                    {
                                                        if (str == "Yes")
                                                        {
                                                            // GoogleLogout returns a bool; false keeps the
                                                            // player here with message 12325.
                                                            bool bLogoutRsl = NativeHelperContainer.platformHelper.GoogleLogout();
                                                            if (!bLogoutRsl)
                                                            {
                                                                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(12325)),
                                                                    delegate (string _str)
                                                                    {
                                                                    }, false);
                                                            }
                                                            else
                                                            {
                                                                MonoSingleton<PlayerData>.instance.LogOutClearPlayerData();

                                                                if (GameDefine.bUseFaceBook && NativeHelperContainer.facebookHelper.CheckFaceBookLogin())
                                                                {
                                                                    FaceBookLogout();
                                                                }

                                                                SceneManager.LoadScene("ReLoginScene", LoadSceneMode.Single);
                                                            }
                                                        }
                                                    }, false);
                    }
                    else
                    {
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(12328)),
                                                    delegate (string str)
                                                    {
                                                        if (str == "Yes")
                                                        {
                                                            bool bLogoutRsl = true;
                                                            bLogoutRsl = NativeHelperContainer.platformHelper.GoogleLogout();
                                                            if (!bLogoutRsl)
                                                            {
                                                                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(12325)),
                                                                    delegate (string _str)
                                                                    {
                                                                    }, false);
                                                            }
                                                            else
                                                            {
                                                                PlayerPrefs.SetInt("TermsOfUse_show", 0);
                                                                PlayerPrefs.SetInt("Player_AgeGate", 0);
                                                                PlayerPrefs.DeleteKey("Player_SetAgeTime");

                                                                if (GameDefine.bUseFaceBook && NativeHelperContainer.facebookHelper.CheckFaceBookLogin())
                                                                {
                                                                    FaceBookLogout();
                                                                }

                                                                SceneManager.LoadScene("ReLoginScene", LoadSceneMode.Single);
                                                            }
                                                        }
                                                    }, false);
                    }
                }
                break;

            // Turning optimization off takes effect immediately; turning it on requires confirming
            // message 12322. UIBuilderMgr receives LocalOptimization, which SetToggle has already
            // updated to the new value.
            case "Button_Optimization":
                {
                    if (MonoSingleton<PlayerData>.instance.LocalOptimization)
                    {
                        SetToggle(StageOption.OptionType.Optimization, !m_OptionState[(int)StageOption.OptionType.Optimization]);
                        UIBuilderMgr.SetOptimization(MonoSingleton<PlayerData>.instance.LocalOptimization);
                    }
                    else
                    {
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(12322)),
                                                    delegate (string str)
                                                    {
                                                        if (str == "Yes")
                                                        {
                                                            SetToggle(StageOption.OptionType.Optimization, !m_OptionState[(int)StageOption.OptionType.Optimization]);
                                                            UIBuilderMgr.SetOptimization(MonoSingleton<PlayerData>.instance.LocalOptimization);
                                                        }
                                                    }, false);
                    }
                }
                break;
            case "sp_btn_Credit":
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageCredit", null, null, false);
                }
                break;
            // When the help popup returns Yes, the age gate is re-applied and the Facebook panel
            // redrawn. If the player is now below the minimum age and logged into Facebook, they
            // are logged out.
            case "Button_Help":
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageHelp", null, delegate (string str)
                    {
                        if (str == "Yes")
                        {
                            CheckNotification();
                            if (GameDefine.bUseFaceBook)
                            {
                                SetFacebook();
                                if(PlayerPrefs.GetInt("Player_AgeGate") < GameDefine.CheckMinAge)
                                {
                                    if(NativeHelperContainer.facebookHelper.CheckFaceBookLogin() == true)
                                    {
                                        FaceBookLogout();
                                    }
                                }
                            }
                        }
                    }, false);
                }
                break;
            // In this custom popup, Yes comes from the Learn more button and opens the policy page
            // in the browser. No comes from Disagree and leads to a second confirmation before
            // StageAccountRemovalPopup opens.
            case "sp_obj_Button_EU_GDPR":
                    {
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "CustomTwoBtn", "Text", warning, "CancelBtn", "Disagree", "OKBtn", "Learn more"),
                            delegate (string str)
                            {
                                if (str == "Yes")
                                {
                                    string stObnenixURL = string.Empty;

                                    stObnenixURL = "http://policy.studio.example/gdpr.html";

                                    Application.OpenURL(stObnenixURL);
                                }
                                else if(str == "No")
                                {
                                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", removeWarning),
                                        delegate (string str2)
                                        {
                                            if(str2 == "Yes")
                                            {
                                                MonoSingleton<StageMgr>.instance.OpenPopup("StageAccountRemovalPopup", null, delegate (string str3)
                                                {

                                                }, false);
                                            }

                                        }, false);
                                }
                            }, false);
                    }
                    break;
        }
	}
	/// <summary>
	/// The server logout runs first, and local cleanup happens only on success: the platform friend
	/// list is emptied, the Facebook SDK session is ended and the button text is set to the
	/// logged-out state. On failure, nothing local changes.
	/// </summary>
	void FaceBookLogout()
	{
		MonoSingleton<PlayerDataMgr>.instance.LogoutFaceBook((ZenvoMex.HttpNetwork.Packet p, bool success) =>
		{
			if(success)
			{   
				MonoSingleton<PlayerData>.instance.GetPlatformFriendList().Clear();
				MonoSingleton<PlayerData>.instance.AddPlatformFriends(null);
				NativeHelperContainer.facebookHelper.Logout();
                SetFaceBookText(false);
            }
		});
	}
	/// <summary>
	/// Coroutine that waits one frame before loading ReLoginScene.
	/// </summary>
	IEnumerator ReLoginScene()
	{
		yield return null;
		SceneManager.LoadScene("ReLoginScene", LoadSceneMode.Single);
	}
	/// <summary>
	/// Taps on the SFX button since the popup was last opened.
	/// </summary>
	int countForAdminHelper;
	/// <summary>
	/// Each call counts one tap until AdminHelper.isValid is set. Example: taps one to nine only
	/// increment, and the tenth sets isValid; after that every call returns at once and the count
	/// stops. The count is reset on each opening.
	/// </summary>
	void clickBtnForAdminHelper()
	{
		if(AdminHelper.isValid == true)
		{
			return;
		}
		countForAdminHelper++;
		if(countForAdminHelper == 10)
		{
			AdminHelper.isValid = true;
		}
	}
	/// <summary>
	/// Chooses the logged-in or logged-out text from the Facebook helper's current login state.
	/// </summary>
	void SetFacebook()
	{
		if(NativeHelperContainer.facebookHelper.CheckFaceBookLogin())
        {
            SetFaceBookText(true);
        }
		else
        {
		    SetFaceBookText(false);
		}
    }
	/// <summary>
	/// The credit button is visible only when GameDefine.CreditOption is true.
	/// </summary>
	void SetCredit()
	{
		sp_btn_Credit.gameObject.SetActive(GameDefine.CreditOption);
	}
	/// <summary>
	/// Below the minimum age, the disabled overlay and first-login button are turned on and the
	/// reward icon is hidden, but the whole Facebook panel is then hidden. Otherwise the label
	/// reads 11719 when logged in or 11718 when not. The first-login button shows only for a player
	/// who is logged out and has not cleared the first Facebook login; in every other case the
	/// regular button shows. Example: not cleared and not logged in shows First and hides FaceBook.
	/// </summary>
	void SetFaceBookText(bool Login = false)
	{
		var AgeGate = PlayerPrefs.GetInt("Player_AgeGate");
		if(AgeGate < GameDefine.CheckMinAge)
		{
			sp_obj_FaceBookDisable.SetActive(true);
			sp_obj_FaceBookFirst.SetActive(true);
			sp_txt_FaceBookLogin.text = LocalizationMgr.GetMessage(11726);
			sp_obj_FaceBookDia.SetActive(false);
			sp_obj_FacebookInfo.SetActive(false);
		}
		else
		{
			sp_obj_FacebookInfo.SetActive(true);
			sp_obj_FaceBookDisable.SetActive(false);
			sp_txt_FaceBookLogin.text = Login ? LocalizationMgr.GetMessage(11719) : LocalizationMgr.GetMessage(11718);
			bool bClearFirst = MonoSingleton<PlayerData>.instance.IsClearFirstFaceBookLogin();
			sp_obj_FaceBookDia.SetActive(true);
			sp_obj_FaceBookFirst.SetActive(!bClearFirst && !Login);
			sp_obj_FaceBook.SetActive(!sp_obj_FaceBookFirst.activeSelf);					
			sp_txt_FaceBookLogin.gameObject.SetActive(sp_obj_FaceBookFirst.activeSelf || sp_obj_FaceBook.activeSelf);
        }
	}

	/// <summary>
	/// Current value of each option, indexed by OptionType. All false until OnPopupOpened sets them
	/// through SetToggle.
	/// </summary>
	private bool[] m_OptionState = new bool[(int)OptionType.MAX];

	/// <summary>
	/// Records the value, shows the matching On or Off object and writes the setting to its owner
	/// at once. The sound cases are inverted: state true means not muted, so BGM with state false
	/// calls SetBGM_Mute(true). MAX and unknown values only update the array.
	/// </summary>
	void SetToggle(StageOption.OptionType type, bool state)
	{
		m_OptionState[(int)type] = state;
		switch (type)
		{
			case StageOption.OptionType.Notification_Stamina:
				{
					sp_obj_NotificationStaminatglOn.SetActive(state);
					sp_obj_NotificationStaminatglOff.SetActive(!state);
					MonoSingleton<PlayerData>.instance.LocalPushStamina = state;
				}
				break;
			case StageOption.OptionType.Notification_ObnenixPush:
				{
					sp_obj_ObnenixPushOn.SetActive(state);
					sp_obj_ObnenixPushOff.SetActive(!state);
					MonoSingleton<PlayerData>.instance.EventPush = state;
				}
				break;
			case StageOption.OptionType.Notification_FreeDraw:
				{
					sp_obj_NotificationFreeDrawtglOn.SetActive(state);
					sp_obj_NotificationFreeDrawtglOff.SetActive(!state);
					MonoSingleton<PlayerData>.instance.LocalPushFreeDraw = state;
				}
				break;

			case StageOption.OptionType.Sound_BGM:
				{
					sp_obj_SoundBGMtglOn.SetActive(state);
					sp_obj_SoundBGMtglOff.SetActive(!state);
					SoundMgr.SetBGM_Mute(!state);
				}
				break;
			case StageOption.OptionType.Sound_SFX:
				{
					sp_obj_SoundSFXtglOn.SetActive(state);
					sp_obj_SoundSFXtglOff.SetActive(!state);
					SoundMgr.SetSoundMute(!state);
				}
				break;
            case StageOption.OptionType.Optimization:
                {
                    sp_obj_OptimizationOn.SetActive(state);
                    sp_obj_OptimizationOff.SetActive(!state);
                    MonoSingleton<PlayerData>.instance.LocalOptimization = state;
                }
                break;
            default:
                break;
        }
	}

	/// <summary>
	/// Only cancels: free-draw off cancels both free-draw push ids, and stamina off cancels the
	/// stamina push. Nothing is scheduled when an option is on.
	/// </summary>
	void SetNotification()
	{
		if(MonoSingleton<PlayerData>.instance.LocalPushFreeDraw == false)
		{
			NativeHelperContainer.pushHelper.CancelScheduleNotification(PushHelper.PushId.FreeDrawTreasure);
			NativeHelperContainer.pushHelper.CancelScheduleNotification(PushHelper.PushId.FreeDrawCharacter);
		}
		if(MonoSingleton<PlayerData>.instance.LocalPushStamina == false)
		{
			NativeHelperContainer.pushHelper.CancelScheduleNotification(PushHelper.PushId.UseStamina);
		}
	}

	/// <summary>
	/// Also used as the nickname popup's callback, so the label picks up the new name after a
	/// change.
	/// </summary>
	void SetNickName()
	{
		sp_txt_NickName.text = MonoSingleton<PlayerData>.instance.m_NickName;
	}
	
	public delegate void SelectItemFunc();

	#region ListenerHandlers
	
    /// <summary>
    /// Accepts every event and reports it handled without acting on it.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
		return true;
    }
	#endregion
}
