/*
 * Drives the startup screen that picks online or offline play, collects two consent toggles and
 * hands off to out-game loading. init chooses the path from build type, network reachability,
 * game-mode flags and a locally saved choice. AccessGame creates the player data stream,
 * ConnectInitGame contacts the server, and startLoading swaps the init UI builder for the out-game
 * one. Button clicks and the native Obnenix login callbacks move on by setting the out-game
 * builder's loading step to StartPatch, which loop mirrors into the slider and label every frame.
 * Most paths dereference uiBuilderOutGame, which only setVariable assigns.
 */
using UnityEngine;
using ElsarixFramework;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class StageBI : Stage, IListener
{
    /// <summary>
    /// Assigned in setVariable; loop skips its update while this is null, but the StartPatch paths
    /// and ConnectInitGame dereference it directly.
    /// </summary>
    private UIBuilderOutGame uiBuilderOutGame;
	#region Editor
	public Slider sp_sld_loading 						{ get; set; }
	public Text sp_txt_loadingInfo 						{ get; set; }
	public GameObject sp_obj_Loading 					{ get; set; }

	public GameObject sp_obj_Buttons 					{ get; set; }
	public Button sp_btn_Online 						{ get; set; }
	public Button sp_btn_Offline 						{ get; set; }
	public Button sp_btn_Obnenix 							{ get; set; }
	
	public GameObject sp_obj_NotNetwork 				{ get; set; }
	public Text sp_txt_Online 							{ get; set; }
	public Text sp_txt_Offline 							{ get; set; }
	public Text sp_txt_Obnenix 							{ get; set; }
	public Text sp_txt_version							{ get; set; }

	public Image sp_img_bg 								{ get; set; }
	public Image sp_img_Kakaobg							{ get; set; }
	#endregion

	#region OBNENIX

	public GameObject sp_obj_ObnenixClause 				{ get; set; }
	public GameObject sp_obj_AccessTermOn 				{ get; set; }
	public GameObject sp_obj_InfomationAgreementOn 		{ get; set; }

	public Text sp_txt_InfomationClauseTitle 			{ get; set; }
	public Text sp_txt_InfomationClause 				{ get; set; }
	public Text sp_txt_GameClauseTitle 					{ get; set; }
	public Text sp_txt_GameClause 						{ get; set; }
	public Text sp_txt_TipInfo 							{ get; set; }
	public Text sp_txt_Dev 								{ get; set; }
	public Text sp_txt_cn								{ get; set; }

	/// <summary>
	/// Consent flags: index 0 follows Button_AccessTerm and index 1 follows
	/// Button_InfomationAgreement, and the two checkmark objects mirror them.
	/// </summary>
	private bool[] obnenixClause							= new bool[2];
	#endregion

	/// <summary>
	/// True for Korea_Obnenix and Korea_CultureLand builds; startLoading uses it to decide whether
	/// the clause panel is shown.
	/// </summary>
	private bool isObnenix;
	private float NowTextPlayTime;
	private float ChangeTime_TipNextText 				= 3.0f;				// 다음 팁이 나올때까지 의 시간.
	private List<int> tipindex 							= new List<int>();	// 팁에 어떤 인덱스가 걸렸는지 기억할 리스트.
	/// <summary>
	/// Clause page addresses; WaitForRequestAndApplyText compares its url argument to these by
	/// value to pick the crop rule.
	/// </summary>
	private string gameurl = "http://policy.example/adv_management/policy.php";
	private string infourl = "http://policy.example/adv_management/policy1.php";
	/// <summary>
	/// Set once a native login check starts, so later CheckLoginObnenix calls return early; only
	/// the network-error retry clears it.
	/// </summary>
	private bool checkLogin = false;
	#region EngineEvents

	/// <summary>
	/// Registered with ListenerManager in init. Only the "test" event is handled, and its data must
	/// be a string or the cast throws; every event returns true.
	/// </summary>
	bool IListener.HandleEvent(string eventName, object data)
	{
		if (eventName == "test") 
		{
			string temp = (string)data;
			CLog.LogError (temp);
		}

		return true;
	}

	public override void init ()
	{
		// This reachability result is the offline flag for the non-Korean branches; Obnenix and
		// CultureLand builds override it below.
		GameDefine.offlineModeWithoutSelectButton = !CheckNetwork();

		SetText ();
		MonoSingleton<ListenerManager>.instance.AddListener(this);
		sp_obj_ObnenixClause.SetActive(false);
		sp_obj_Buttons.SetActive(false);
		sp_obj_Loading.SetActive(false);
		sp_txt_Dev.gameObject.SetActive(false);
		sp_img_Kakaobg.gameObject.SetActive (GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix);
		sp_img_bg.gameObject.SetActive (true);
		// Obnenix and CultureLand builds skip the mode choice and always connect online, whatever
		// reachability reported.
		if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix || GameDefine.BuildType == GameDefine.eBuildType.Korea_CultureLand) {
			isObnenix = true;

			GameDefine.offlineModeWithoutSelectButton = false;
			AccessGame (true);
		} else {
			isObnenix = false;

			sp_btn_Obnenix.gameObject.SetActive (false);
			sp_obj_Loading.SetActive (false);
			// Other builds: no network forces offline, OnlineModeWithoutSelectButton forces
			// online, otherwise a saved choice is reused unless
			// AlwaysSelectGameModeWhetherOnlineOrOffline is set, in which case the panel is shown.
			if(GameDefine.offlineModeWithoutSelectButton)
			{
				AccessGame (false);
			}	
			else if ( GameDefine.OnlineModeWithoutSelectButton ) 
			{
				AccessGame (true);
			} 
			else if (!GameDefine.AlwaysSelectGameModeWhetherOnlineOrOffline) 
			{
				// -1 means no saved choice; 1 means online, and any other saved value means
				// offline.
				int onlineMode = (int)Local_PlayerDataStream.LoadLocalData(Local_PlayerDataStream.LocalDataSteamType.OnOfflineModePopup, -1);

				if (onlineMode != -1) 
				{
					bool connectOnlineMode = (onlineMode == 1) ? true : false;
					AccessGame (connectOnlineMode);
				} 
				else
				{
					setToggleObnenixClause (string.Empty);
				}
			} 
			else 
			{
				setToggleObnenixClause (string.Empty);
			}
		}

		// Runs after every branch above, with the offline flag as it stands after the build-type
		// override.
		ActiveButtonbyBuildType(GameDefine.offlineModeWithoutSelectButton);
	}

	public override void OnStageActivated ()
	{

	}

	public override void loop ()
	{
		base.loop ();

		if(uiBuilderOutGame != null)
		{
			// The step enum is cast to int and divided by 23, so step 23 fills the slider (1.0)
			// and step 10 gives about 0.43.
			sp_sld_loading.value = (int)uiBuilderOutGame.outGameLoadingStep / 23f;
			sp_txt_loadingInfo.text = GameDefine.GetOutGameLoadingStep_Text(uiBuilderOutGame.outGameLoadingStep);
		}
	}

	private void PlayTipAnimation(){

		// Uses unscaled time, so tips keep changing while the time scale is zero; once 3 seconds
		// have built up, a new tip is picked and the timer restarts at zero.
		if (NowTextPlayTime < ChangeTime_TipNextText) 
		{
			NowTextPlayTime += Time.unscaledDeltaTime;
		}
		else
		{
			setfirsttextindex();
			NowTextPlayTime =0;
		}
	}
	/// <summary>
	/// Integer Random.Range excludes its upper bound, so indices run from 0 to length minus one.
	/// With 3 tips, once 2, 0 and 1 have been shown the history is cleared, and any index can come
	/// next, including the one just shown.
	/// </summary>
	private void setfirsttextindex(){
		// 중복되지 않은 랜덤 수치.
		if (tipindex.Count >= GameDefine.GetLoadingTipTextLengh) 
		{
			tipindex.Clear ();
		}
		int lengh = UnityEngine.Random.Range (0, GameDefine.GetLoadingTipTextLengh);
		// Draws again until it gets an index that is not in the history; the clear above makes
		// sure one exists when the length is positive.
		while(tipindex.FindIndex (item=> item == lengh)!= -1)
		{
			lengh = UnityEngine.Random.Range (0, GameDefine.GetLoadingTipTextLengh);
		}
		tipindex.Add (lengh);
		sp_txt_TipInfo.text = GameDefine.GetOutGameLoadingTip_Text (lengh);
	}

	protected override void	setVariable()
	{
		// Looks the out-game builder up by name; a missing builder is only logged, and later paths
		// that use it will then fail.
		uiBuilderOutGame = (UIBuilderOutGame)UIBuilderMgr.GetUIBuilder("UIBuilderOutGame");

		if(uiBuilderOutGame == null)
		{
			CLog.LogError("StageBI.setVariable / Can't find UIBuilder");
		}

		sp_txt_version.text = "v" + GameDefine.Version;
	}

	#endregion

	#region UIEvents
	public override void	OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent (go);

		// Matched on the clicked GameObject's name; sp_btn_Online has no body and falls through to
		// the guest-login handling.
		switch (go.name) 
		{
		// On "Yes", guest play starts patching directly. ObnenixLoginType 1 is saved so later
		// CheckLoginObnenix calls skip the sign-in check.
		case "sp_btn_Online":
		case "sp_btn_Offline":
			MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type","TwoBtn", "Text", GameDefine.GuestLoginWarnning)
                                                       , delegate(string str) {
                                                                 if(str == "Yes") 
                                                                {
                                                                   sp_obj_Buttons.SetActive(false);
                                                                    sp_obj_Loading.SetActive(true);
                                                                    uiBuilderOutGame.outGameLoadingStep = UIBuilderOutGame.OutGameLoadingStep.StartPatch;
                                                                    PlayerPrefs.SetInt("ObnenixLoginType" , 1);
                                                                }
                                                           }, false);
			break;
		case "sp_btn_Obnenix":
			// An online player data stream is created before the Obnenix login is attempted.
			MonoSingleton<PlayerDataMgr>.instance.CreatePlayerDataSteam(true);
			AccessGameWithObnenix();
			break;
		case "Button_AccessTerm":
		// Both checkbox buttons pass their own name, which setToggleObnenixClause uses to choose
		// the flag to flip.
		case "Button_InfomationAgreement":
			setToggleObnenixClause(go.name);
			break;
		case "sp_btn_AccessTerm":
            // The web view is opened only to show the clause page, and its callback ignores the
            // result.
            MonoSingleton<StageMgr>.instance.OpenPopup("StageWebView", Hash("OpenType","ObnenixAccessTerm"), delegate(string _str) {}, false);
			break;
		case "sp_btn_InfomationAgreement":
            MonoSingleton<StageMgr>.instance.OpenPopup("StageWebView", Hash("OpenType","ObnenixInformationAgreement"), delegate(string _str) {}, false);
			break;
		// Unlike guest login, trial mode only swaps the UI builders, leaving the loading step and
		// the saved login type unchanged.
		case "sp_btn_TrialMode":
            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type","TwoBtn", "Text", GameDefine.TrialLoginWarnning),
                                                          delegate(string str) {
                                                                                    if(str == "Yes") 
                                                                                    {
                                                                                        sp_obj_Buttons.SetActive(false);
                                                                                        sp_obj_Loading.SetActive(true);
                                                                                        UIBuilderMgr.SetActive("UIBuilderOutGame", true);
                                                                                        UIBuilderMgr.SetActive("UIBuilderInit", false);
                                                                                    }
                                                                                }, false);
			break;
		case "sp_btn_OnlineConnect":
			{
				// Reachability is checked again here, so a player who gets a network after startup
				// can switch to online without restarting.
				if(CheckNetwork())
				{
					GameDefine.offlineModeWithoutSelectButton = false;
					AccessGame(true);
				}
				else
				{                   
				    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type","OneBtn", "Text",GameDefine.PopupErrorTextWhenTryToNotNetwork), delegate(string str)
					{});
				}
			}
			break;
		}
	}	

	/// <summary>
	/// Creates the player data stream for the chosen mode before ConnectInitGame, which runs the
	/// server handshake only when online.
	/// </summary>
	private void AccessGame(bool online)
	{
		MonoSingleton<PlayerDataMgr>.instance.CreatePlayerDataSteam(online);
		ConnectInitGame(online);
	}

	private void ConnectInitGame(bool online)
	{
		// The server indicator is shown first and hidden in both branches: when the response
		// arrives if online, and at once if offline.
		MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
		string hash = uiBuilderOutGame.hash;
		if(online)
		{
			// The hash from the out-game builder goes with the init request, and the callback runs
			// once the response arrives.
			MonoSingleton<PlayerDataMgr>.instance.ConnectInit(hash, 
			                                                  (TangentFramework.HttpNetwork.Packet p, bool success) =>
			{
			    MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

			    CustomNetwork.ConnectInitInfo info = p as CustomNetwork.ConnectInitInfo;
			    // The dev label is shown only when PlayerData reports the Dev server type.
			    sp_txt_Dev.gameObject.SetActive(MonoSingleton<PlayerData>.instance.ServerType == GamePath.EnumServerType.Dev);

				CLog.LogWarning("Success Stage BI ConnectInit");            //오프라인모드면 아예 안탐.
                // The consent state is reset before startLoading, which then shows the clause
                // panel for Obnenix-type builds.
                this.setToggleObnenixClause(string.Empty);
                this.startLoading(online);
			});
		}
		else
		{		
			// The offline path resets the consent state but does not call startLoading, so both UI
			// builders keep their current active state.
			MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
			CLog.LogWarning("Success Stage BI ConnectInit");
            setToggleObnenixClause(string.Empty);
		}
	}

	/// <summary>
	/// Public entry point for the native sign-in check. A saved ObnenixLoginType of 1 (set by guest
	/// login) skips the check and starts patching; the default of 2 goes on to the native call.
	/// </summary>
	public void CheckLoginObnenix()
	{
		if (checkLogin) return;

		if (PlayerPrefs.GetInt("ObnenixLoginType", 2) == 1)
		{
			sp_obj_Loading.SetActive(true);
			uiBuilderOutGame.outGameLoadingStep = UIBuilderOutGame.OutGameLoadingStep.StartPatch;
			return;
		}

		
		checkLogin = true;
		
		// Signed in starts patching; NetworkError offers retry or quit; a message containing
		// Error_Code is shown and the app quits on close; a null message shows the clause panel.
		// Any other message changes nothing and leaves checkLogin set.
		NativeHelperContainer.platformHelper.CheckLoginWithObnenix(delegate(bool login, string msg) 
                                                                 {
															if (login)
                                                            { 
                                                                   sp_obj_Loading.SetActive(true);
															       uiBuilderOutGame.outGameLoadingStep = UIBuilderOutGame.OutGameLoadingStep.StartPatch;
															}
                                                            else if (msg!=null)
                                                            {
                                                                 if(msg=="NetworkError")
                                                                 {
                                                                    // Retry clears checkLogin first, because otherwise
                                                                    // the repeated call would return at the guard.
                                                                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type","TwoBtn", "Text",GameDefine.PopupErrorTextWhenTryToConnectServer)
                                                                                                                                   , delegate(string str) {if(str == "Yes") {checkLogin = false; CheckLoginObnenix();} else { Application.Quit();}}, false);
                                                                  }else if(msg.Contains("Error_Code")) {
                                                                        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type","OneBtn", "Text", msg), delegate(string str) { Application.Quit();}, false);
                                                                 }
                                                            }else{                                                               
                                                                    sp_obj_ObnenixClause.SetActive(true);
                                                                    sp_obj_Buttons.SetActive(false);
                                                                    sp_obj_Loading.SetActive(false);
                                                            }
                                                        });
	}

	/// <summary>
	/// Retries by calling itself from the popup when the player picks Yes; any other failure shows
	/// resultCode and stays on this screen.
	/// </summary>
	private void AccessGameWithObnenix()
	{
        NativeHelperContainer.platformHelper.LoginWithObnenix(delegate(bool loginSuccess, string resultCode) 
        {
			if(!loginSuccess && resultCode == "NetworkError")
			{
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type","TwoBtn", "Text",GameDefine.PopupErrorTextWhenTryToConnectServer)
                                                                                , delegate(string str) {if(str == "Yes") {AccessGameWithObnenix();} else { Application.Quit();}}, false);
			}
			else if(loginSuccess)
			{
                sp_obj_Buttons.SetActive(false);
                sp_obj_Loading.SetActive(true);
                uiBuilderOutGame.outGameLoadingStep = UIBuilderOutGame.OutGameLoadingStep.StartPatch;
			}else{
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type","OneBtn", "Text", resultCode), delegate(string str) {});
			}
		});
	}
	
	/// <summary>
	/// Online shows the loading bar and hides the mode buttons, and offline does the opposite. In
	/// either case the out-game builder is turned on and the init builder turned off.
	/// </summary>
	private void startLoading(bool online)
	{
		sp_obj_Buttons.SetActive(!online);
		sp_obj_Loading.SetActive(online);
        sp_obj_ObnenixClause.SetActive(isObnenix);

		UIBuilderMgr.SetActive("UIBuilderOutGame",true);
		UIBuilderMgr.SetActive("UIBuilderInit",false);
	}

	private void ActiveButtonbyBuildType(bool offline)
	{
		// Obnenix builds offer the Obnenix and guest buttons. Other builds hide all three and show the
		// no-network panel only when offline.
		if(GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix)
		{
			sp_btn_Obnenix.gameObject.SetActive(true);
			sp_btn_Online.gameObject.SetActive(false);
			sp_btn_Offline.gameObject.SetActive(true);
		}                             
		else
		{
			// Korea_CultureLand builds also take this branch, so all three of their login buttons
			// stay hidden.
			sp_btn_Obnenix.gameObject.SetActive(false);
			sp_btn_Online.gameObject.SetActive(false);
			sp_btn_Offline.gameObject.SetActive(false);
			sp_obj_NotNetwork.SetActive(offline);
		}
	}

	/// <summary>
	/// This reads the checkmark objects' active state rather than obnenixClause, so both must be kept
	/// in step.
	/// </summary>
	private bool checClause()
	{
        if (sp_obj_AccessTermOn.activeSelf && sp_obj_InfomationAgreementOn.activeSelf)
        {
            return true;
        }
        return false;
    }

	/// <summary>
	/// Sets the toggle obnenix clause.
	/// </summary>
	/// <param name="name">Name.</param>
	private void setToggleObnenixClause(string name)
	{
		// A checkbox button name flips one flag and its checkmark; any other name, string.Empty
		// included, clears both.
		switch(name)
		{
		case "Button_AccessTerm":
			obnenixClause [0] = !obnenixClause [0];
			sp_obj_AccessTermOn.SetActive(obnenixClause[0]);
			break;
		case "Button_InfomationAgreement":
			obnenixClause [1] = !obnenixClause [1];
			sp_obj_InfomationAgreementOn.SetActive(obnenixClause[1]);
			break;
		default:
			for(int i=0;i<obnenixClause.Length;i++)
			{
				obnenixClause[i] = false;
			}

			sp_obj_AccessTermOn.SetActive(false);
			sp_obj_InfomationAgreementOn.SetActive(false);
			break;
		}

		switch(GameDefine.BuildType)
		{
		case GameDefine.eBuildType.Korea_Obnenix:
			// For Obnenix builds the panel stays up until both consents are on, and the buttons
			// appear only once it hides.
			sp_obj_ObnenixClause.SetActive(!checClause());
            sp_obj_Buttons.SetActive(!sp_obj_ObnenixClause.activeSelf);
			break;
		default:
			// -1 means no saved mode choice.
			int onlineMode = (int)Local_PlayerDataStream.LoadLocalData(Local_PlayerDataStream.LocalDataSteamType.OnOfflineModePopup, -1);
			// Example: no saved choice and no consents shows the panel and hides the buttons; once
			// both consents are on, the panel hides and the buttons appear.
			// OnlineModeWithoutSelectButton always hides the panel.
			bool isActive = onlineMode == -1 || GameDefine.AlwaysSelectGameModeWhetherOnlineOrOffline;
			isActive = checClause() ? false : isActive;
			if(GameDefine.OnlineModeWithoutSelectButton)
			{
				isActive = false;	
			}

			sp_obj_ObnenixClause.SetActive(isActive);
			sp_obj_Buttons.SetActive(!sp_obj_ObnenixClause.activeSelf);
			break;
		}
	}

	/// <summary>
	/// Fixed texts are set at once; the two clause bodies fill in later, when each coroutine's
	/// request completes.
	/// </summary>
	private void SetText()
	{
        sp_txt_InfomationClauseTitle.text = GameDefine.PopupTextAgreeUserInfomation;
        sp_txt_GameClauseTitle.text = GameDefine.PopupTextAgreeGameCause;
        sp_txt_Offline.text = GameDefine.PopupTextGuestLogin;
        sp_txt_cn.text = GameDefine.WatchCartoonNetwork;
        StartCoroutine(WaitForRequestAndApplyText( gameurl , sp_txt_GameClause ));
        StartCoroutine(WaitForRequestAndApplyText( infourl , sp_txt_InfomationClause ));
	}

	private IEnumerator WaitForRequestAndApplyText (string url, Text uiText)
	{
		using (WWW www = new WWW(url)) {
			
			// Polls once per frame until the request finishes; the using block disposes the WWW
			// afterwards.
			while (!www.isDone) {
				yield return null;
			}
			yield return www;
			
			// On error the Text keeps whatever it showed before.
			if (string.IsNullOrEmpty(www.error)) {
				string htmlRemovedStr = HtmlRemoval.StripTagsCharArray (www.text);
				// Tags are stripped, then the text is cut to start at a fixed marker, or kept
				// whole if the marker is absent; the game clause also gets a heading line in
				// front.
				int cropIdx = 0;
				if ( url == gameurl ) {
					cropIdx = htmlRemovedStr.IndexOf ("제1장");
					if (cropIdx < 0) cropIdx = 0;
					htmlRemovedStr = "이용약관\n" + htmlRemovedStr.Substring (cropIdx);
				} else if ( url == infourl) {
					cropIdx = htmlRemovedStr.IndexOf ("예시 컴퍼니");
					if (cropIdx < 0) cropIdx = 0;
					htmlRemovedStr = htmlRemovedStr.Substring (cropIdx);
				}
				uiText.text = htmlRemovedStr;
			}
		}
	}

	/// <summary>
	/// Application.internetReachability reports only whether a network interface is available, not
	/// whether a server can actually be reached.
	/// </summary>
	private bool CheckNetwork()
	{
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			return true;
		}
		
		return false;
	}
	#endregion
}
