/*
 * Drives the startup sequence before the main game, as a state machine stepped once per frame in
 * Update. firstInit sets the state to the permission check. From there it moves through terms and
 * age consent, platform login or patching, the LoadDataMgr asset loads, UI canvas setup, server
 * login and the tutorial or lobby hand-off. Many steps finish in asynchronous callbacks (popups,
 * notifyLoaded, login results) that set or increment the shared outGameLoadingStep field, and
 * Update picks up the new value on a later frame. Permission and consent checks use private flags
 * so that a popup is opened only once while its answer is pending.
 */
using UnityEngine;
using System;
using System.Collections;
using ElsarixFramework;
using TangentFramework;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;

public class UIBuilderOutGame : UIBuilder, IListener
{
	/// <summary>
	/// Order matters: many transitions use ++, so each Start step must be followed by its Loading
	/// step, and each Loading step by the next Start step. Inserting or reordering values changes
	/// where those increments land.
	/// </summary>
	public enum OutGameLoadingStep : int
	{
		None = 0,
		AndroidPermissionCheck,
		TermsOfUseAndAge,               //약관, 나이 동의
		Init,						    //서버회원가입
		PlatformLogin,				    //페이스북,구글+,카카오 로그인
		StartPatch,					    //패치시작
		DoingPatch,					    //패치진행
		StartToLoadDocsTable,		    //기획문서 로딩
		LoadingDocsTable,			    //기획문서 로딩진행
		StartToLoadSound,			    //Sound assetbundle 로딩시작
		LoadingSound,				    //Sound assetbundle 로딩 진행
		StartToLoadObject,			    //Character Prefab 로딩시작
		LoadingObject,				    //Character Prefab 로딩 진행
		StartToLoadSprite,			    //Atlas Sprite 로딩 시작
		LoadingSprite,				    //Atlas Sprite 로딩 진행
		StartToLoadResourceScene,	    //병원트랜지션 등 리소스유지시켜야할 씬 UI로딩 시작
		LoadingResourceScene,		    //병원트랜지션 등 리소스유지시켜야할 씬 UI로딩 완료
		StartToLoadUI,				    //UI Assetbundle 로딩 시작
		LoadingUI,					    //UI Assetbundle 로딩 진행
		StartLogin,					    //로그인 시작
		DoingLogin,					    //로그인 진행
		StartToLoadOutGame,			    //아웃겜이랑 인겜에서 리소스 관리 시작
		LoadingOutGame,				    //아웃겜이랑 인겜에서 리소스 관리 완료
		Finish						    //InGameScene으로 넘어가기 전 단계
	}

	/// <summary>
	/// Cast directly from the int that the native CheckPermission call returns, so the values 0, 1
	/// and 2 must stay in this order.
	/// </summary>
	private enum CHECK_PERMISSION_RESULT : int
	{
		OK = 0,
		DENIED,
		NEVER_ASK_AGAIN
	}

	/// <summary>
	/// Converts inches to centimetres when setDragThreshold turns a physical distance into pixels
	/// through Screen.dpi.
	/// </summary>
	const float inchToCm = 2.54f;

	public string hash = string.Empty;

	/// <summary>
	/// Reference resolution, portrait 720x1280, used by every canvas in addHierachy and by the
	/// aspect-ratio comparison in SetCanvasResolution.
	/// </summary>
	private Vector2 screenSize = new Vector2(720.0f, 1280.0f);

	/// <summary>
	/// True while a permission query is unanswered; CheckPermissionProcess returns early while it
	/// is set, and OnApplicationPause clears it after the settings window or permission popup was
	/// shown.
	/// </summary>
	private bool m_bCheckingPermission = false;
	private bool m_bShowApplicationSettingWindow = false;
	private float dragThresholdCM = 0.5f;
	/// <summary>
	/// Set on the first CheckTermsOfUseAndAge call so that Update, which calls it every frame
	/// during TermsOfUseAndAge, opens the popups only once.
	/// </summary>
	private bool m_bCheckTermsOfUseAndAge = false;

	public OutGameLoadingStep outGameLoadingStep = OutGameLoadingStep.None;
	public GameObject m_reporter = null;


	/// <summary>
	/// Accepts every event without acting on it; the registration in firstInit is what uses this
	/// interface.
	/// </summary>
	bool IListener.HandleEvent(string eventName, object data)
	{
		return true;
	}

	public override void firstInit()
	{
		Log tempLog = MonoSingleton<Log>.instance;
		MonoSingleton<ListenerManager>.instance.AddListener(this, 0);

        NativeHelperContainer.GetAndroidActivity().Call("ShowPermissionPopup");

		// Setting this step is what starts the Update state machine, which does nothing while the
		// step is None.
		outGameLoadingStep = OutGameLoadingStep.AndroidPermissionCheck;

		this.gameObject.AddComponent<AOSBackBtnMgr>();
	}

	public override void againInit()
	{
	}

	void Update()
	{
		if (outGameLoadingStep == OutGameLoadingStep.None)
		{
			return;
		}
		
		// These checks are separate if statements, not else-if, so a step changed by one block is
		// handled by the next block in the same frame. For example, an OK permission result moves
		// straight into the terms check.
		if (outGameLoadingStep == OutGameLoadingStep.AndroidPermissionCheck)
		{
			CheckPermissionProcess(OutGameLoadingStep.TermsOfUseAndAge, true);
		}

		if (outGameLoadingStep == OutGameLoadingStep.TermsOfUseAndAge)
		{
			// In the editor, server sign-up and the permission check are skipped. Obnenix builds go
			// straight to platform login, and other builds go to the patch.
			if (UTIL.IsEditor())
			{
				if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix)
				{ 
					CheckTermsOfUseAndAge(OutGameLoadingStep.PlatformLogin);
				}
				else
				{
					CheckTermsOfUseAndAge(OutGameLoadingStep.StartPatch);
				}
			}
			else
			{
				CheckTermsOfUseAndAge(OutGameLoadingStep.Init);
			}
		}

		// Offline mode without the select button goes directly to the docs table load and skips
		// platform login and the patch.
		if(outGameLoadingStep == OutGameLoadingStep.Init)
		{
			if (GameDefine.offlineModeWithoutSelectButton)
			{
				CheckPermissionProcess(OutGameLoadingStep.StartToLoadDocsTable, true);
			}
			else
			{
				CheckPermissionProcess(OutGameLoadingStep.PlatformLogin, true);
			}
		}

		// Nothing below runs while the step is PlatformLogin; Update waits for the field to be
		// changed from outside this method.
		if (outGameLoadingStep == OutGameLoadingStep.PlatformLogin)
		{
			return;
		}

		// Each Start step first moves to its Loading step, so the next frame does not start the
		// same load again. The started load later advances the step again from its completion
		// callback.
		if (outGameLoadingStep == OutGameLoadingStep.StartPatch)
		{
			outGameLoadingStep++;
			StartCoroutine(patch());
		}
		else if (outGameLoadingStep == OutGameLoadingStep.StartToLoadDocsTable)
		{
			outGameLoadingStep++;
			startToLoadGoogleDocs();
		}
		else if (outGameLoadingStep == OutGameLoadingStep.StartToLoadSound)
		{
			outGameLoadingStep++;
			startToLoadSound();
		}
		else if (outGameLoadingStep == OutGameLoadingStep.StartToLoadObject)
		{
			outGameLoadingStep++;
			startToLoadObject();
		}
		else if (outGameLoadingStep == OutGameLoadingStep.StartToLoadSprite)
		{
			outGameLoadingStep++;
			startToLoadSprite();
		}
		else if (outGameLoadingStep == OutGameLoadingStep.StartToLoadResourceScene)
		{
			outGameLoadingStep++;
			startToLoadResourceScene();
		}
		else if (outGameLoadingStep == OutGameLoadingStep.StartToLoadUI)
		{
			outGameLoadingStep++;
			loadUIAssetbundle();
		}
		else if (outGameLoadingStep == OutGameLoadingStep.StartLogin)
		{
			outGameLoadingStep++;
			StartLogin();
		}
		else if (outGameLoadingStep == OutGameLoadingStep.StartToLoadOutGame)
		{
			// On device, this waits while a permission query is pending and re-checks permission
			// each frame until the result is OK. The check passes no state change, so the step
			// only advances below.
			if (!UTIL.IsEditor())
			{
				if (m_bCheckingPermission)
				{
					return;
				}

				if (!CheckPermissionProcess())
				{
					return;
				}
			}

			MonoSingleton<LoadDataMgr>.instance.ShowLoadTimeLog();

			setDragThreshold();

			// Moves to LoadingOutGame; the second increment to Finish happens in the tutorial
			// callback when online, or immediately in offline mode after the trial map popup
			// opens.
			outGameLoadingStep++;
			if (GameDefine.offlineModeWithoutSelectButton == false)
				MonoSingleton<TutorialMgr>.instance.CheckNewTutorial(() => {
					MonoSingleton<StageMgr>.instance.SetCurStage("StageLobby");
					outGameLoadingStep++;
				});
			else
			{
				MonoSingleton<StageMgr>.instance.OpenPopup("StageEpisodeMapAdv_TrialMode", null, (argument) => { });
				outGameLoadingStep++;
			}
		}
	}

	private void CheckTermsOfUseAndAge(OutGameLoadingStep NextStep)
	{
		// Obnenix builds never show the terms or age popups here.
		if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix)
		{
			outGameLoadingStep = NextStep;
			startMainPlatform();
		}
		else
		{
			if (m_bCheckTermsOfUseAndAge == false)
			{
				m_bCheckTermsOfUseAndAge = true;
				// A stored value of 1 means the terms were accepted before; any other value,
				// including a missing key, shows the popup.
				bool showTermsPopup = PlayerPrefs.GetInt("TermsOfUse_show") == 1 ? false : true;

				// A positive Player_AgeGate means the age was already given, on the day that
				// Player_SetAgeTime holds.
				bool showAgePopup = 0 < PlayerPrefs.GetInt("Player_AgeGate") ? false : true;
				if (showAgePopup == false)
				{
					DateTime resetTime = System.DateTime.UtcNow.Date;
					DateTime setAgeTime;
					// If the age was saved on today's UTC date, or under another region's date
					// format that does not parse, the age popup is shown again.
					if (!DateTime.TryParse(PlayerPrefs.GetString("Player_SetAgeTime"), out setAgeTime) || resetTime == setAgeTime)
						showAgePopup = true;
				}

				// For EU players the GDPR_show key decides instead. For example, a player with
				// TermsOfUse_show 1 but GDPR_show 0 still sees the terms popup.
				showTermsPopup = MonoSingleton<PlayerData>.instance.isEUcountry ? PlayerPrefs.GetInt("GDPR_show") == 1 ? false : true : showTermsPopup;
				if (showTermsPopup)
				{
					MonoSingleton<StageMgr>.instance.OpenPopup("StageTermsOfUse", null, (argument) =>
					{
						// Answers other than Yes leave the step where it is. Because the once-only
						// flag is already set, the popup is not reopened from Update.
						if (argument == "Yes")
						{
							PlayerPrefs.SetInt("TermsOfUse_show", 1);
							PlayerPrefs.SetInt("GDPR_show", 1);
							// Accepting the terms stores both keys, then chains to the age popup
							// when it is still needed, so the step advances only after both are
							// accepted.
							if (showAgePopup)
							{
								MonoSingleton<StageMgr>.instance.OpenPopup("StageAgePopup", UTIL.Hash("Type", "BI"), (_argument) =>
								{
									if (_argument == "Yes")
									{
										outGameLoadingStep = NextStep;
										if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix)
										{
											startMainPlatform();
										}
									}
								});
							}
							else
							{
								outGameLoadingStep = NextStep;
								if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix)
								{
									startMainPlatform();
								}
							}
						}
					});
				}
				else if (showAgePopup)
				{
					MonoSingleton<StageMgr>.instance.OpenPopup("StageAgePopup", UTIL.Hash("Type", "BI"), (_argument) =>
					{
						if (_argument == "Yes")
						{
							outGameLoadingStep = NextStep;
							if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix)
							{
								startMainPlatform();
							}
						}
					});
				}
				else
				{
					outGameLoadingStep = NextStep;
					if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix)
					{
						startMainPlatform();
					}
				}
			}
		}
	}

	private void OnApplicationPause(bool paused)
	{
		// Only the resume case matters. Returning from the settings window or permission popup
		// clears both flags, so the next Update queries permission again.
		if (paused == true)
		{
		}
		else
		{
			if (!UTIL.IsEditor())
			{
				if (m_bShowApplicationSettingWindow)
				{
					m_bCheckingPermission = false;
					m_bShowApplicationSettingWindow = false;
				}
			}
		}
	}

	//use android permission
	private bool CheckPermissionProcess(OutGameLoadingStep nextState = OutGameLoadingStep.None, bool changeState = false)
	{
		// While a query is pending this returns true without asking the native side and without
		// changing state. After a DENIED result the step therefore stays put until a resume clears
		// the flag.
		if (m_bCheckingPermission)
		{
		}
		else
		{
			m_bCheckingPermission = true;

			CHECK_PERMISSION_RESULT answer = (CHECK_PERMISSION_RESULT)NativeHelperContainer.GetAndroidActivity().Call<int>("CheckPermission");
			if (answer == CHECK_PERMISSION_RESULT.OK)
			{
				if (changeState)
				{
					// startMainPlatform is called before the step is set, so the platform start
					// happens in the same frame as the move to PlatformLogin.
					if (nextState == OutGameLoadingStep.PlatformLogin)
					{
						startMainPlatform();
					}

					outGameLoadingStep = nextState;
				}

				m_bCheckingPermission = false;
				return true;
			}
			else if (answer == CHECK_PERMISSION_RESULT.DENIED)
			{
				// Denied results leave m_bCheckingPermission set, so further checks are held until
				// OnApplicationPause resets it.
				OnCheckPermissionError(outGameLoadingStep);
				return false;
			}
			else if (answer == CHECK_PERMISSION_RESULT.NEVER_ASK_AGAIN)
			{
				OnCheckPermissionNeverAskAgain(outGameLoadingStep);
				return false;
			}

			return false;
		}
		
		return true;
	}

	private void OnCheckPermissionError(OutGameLoadingStep state)
	{
		CLog.Log(string.Format("Android Permission Error : {0} State", state.ToString()));
		// The popup callback asks the native side to show the permission request again and marks
		// that a resume should reset the check flags.
		MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", GameDefine.PopupTextPermissionError), (str) =>
		{
			m_bShowApplicationSettingWindow = true;
			NativeHelperContainer.GetAndroidActivity().Call("ShowPermissionPopup");
		});
	}
	private void OnCheckPermissionNeverAskAgain(OutGameLoadingStep state)
	{
		// GooglePermissionDenied defaults to -1 when absent, so only the first never-ask-again
		// result shows this one-button popup. Its callback stores 10000, which skips it on later
		// results.
		if(PlayerPrefs.GetInt("GooglePermissionDenied", -1) < 0)
		{
			MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", GameDefine.PopupTextPermissionError), (str) =>
			{
				CLog.Log(string.Format("Android Permission Never Ask Again OneBtn PopUp: {0} State", state.ToString()));
				PlayerPrefs.SetInt("GooglePermissionDenied", 10000);
				m_bShowApplicationSettingWindow = true;
				NativeHelperContainer.GetAndroidActivity().Call("ShowPermissionPopup");
			});
		}
		
		CLog.Log(string.Format("Android Permission Never Ask Again : {0} State", state.ToString()));
		// This two-button popup opens on every never-ask-again result, together with the popup
		// above on the first one. Yes opens the app settings; any other answer shows an error
		// popup whose button quits the app.
		MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "CustomTwoBtn", "Text", GameDefine.PopupTextPermissionNeverAskAgain,
			"CancelBtn", GameDefine.PopupTextWhenCloseBtn, "OKBtn", GameDefine.PopupTextWhenSetupBtn), (str) =>
			{
				if (str.Equals("Yes"))
				{
					m_bShowApplicationSettingWindow = true;
					NativeHelperContainer.GetAndroidActivity().Call("ShowApplicationSettingWindow");
				}
				else
				{
					MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", GameDefine.PopupTextPermissionError), (str1) =>
					{
						Application.Quit();
					});
				}
			});
	}

    IEnumerator QuitCoroutine()
    {
        // Waits one frame, so the market URL opened in the caller goes out before the quit.
        yield return null;
        Application.Quit();
    }

	// 패치
	IEnumerator patch()
	{
		UnityEngine.Debug.Log("Start UIBuilderOutGame patch Coroutine");

		MonoSingleton<PatchMgr>.instance.notifyComplete += () =>
		{
		};
		// Blocks this coroutine until the PatchMgr patch coroutine finishes, then reads its error
		// code to pick the next step.
		yield return StartCoroutine(MonoSingleton<PatchMgr>.instance.StartPatch());

		PatchMgr.enumError error = MonoSingleton<PatchMgr>.instance.GetErrorCode();
		switch (error)
		{
			case PatchMgr.enumError.None:
				// A clean patch jumps the step from DoingPatch to StartToLoadDocsTable.
				outGameLoadingStep = OutGameLoadingStep.StartToLoadDocsTable;
				break;

			case PatchMgr.enumError.FailLoad_PatchFileVersionXML:
			case PatchMgr.enumError.LoadError_PatchFileVersionXML:
			case PatchMgr.enumError.FailDownlad_PatchFileVersionXML:
			case PatchMgr.enumError.PatchFileDownLoadError:
			case PatchMgr.enumError.OldFileIsExist:
			case PatchMgr.enumError.IsNotAbleToConnectServer:
				MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", GameDefine.PopupErrorTextWhenPatch(MonoSingleton<PatchMgr>.instance.GetErrorCode())), (str) => {
					Application.Quit();
				});
				break;

			// A required client update opens the Android market URL and then quits.
			case PatchMgr.enumError.NeedToInstallNewVersionClient:
				MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", GameDefine.PopupErrorTextWhenPatch(MonoSingleton<PatchMgr>.instance.GetErrorCode())), (str) =>
				{
					Application.OpenURL(GamePath.MarketURL_AOS);
					StartCoroutine(QuitCoroutine());
				});
				break;
		}
	}

	private void loadUIAssetbundle()
	{
		MonoSingleton<LoadDataMgr>.instance.Load_UI = LoadDataMgr.enumLoadData.LoadData_Start;
		// When the UI load reports completion, the canvases and prefabs are built. addHierachy
		// then advances the step from LoadingUI to StartLogin.
		MonoSingleton<LoadDataMgr>.instance.notifyLoaded += () =>
		{
			addHierachy();
		};
	}

	private void addHierachy()
	{
		//outgame
		BuildUI.Instance.CreateCanvas("OutGameCanvas", RenderMode.ScreenSpaceCamera, Camera.main, 0, CanvasScaler.ScaleMode.ScaleWithScreenSize, screenSize, CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1.0f);
		BuildUI.Instance.CreateCanvas("d5_PopupCanvas", RenderMode.ScreenSpaceCamera, Camera.main, -999, CanvasScaler.ScaleMode.ScaleWithScreenSize, screenSize, CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1.0f);
		BuildUI.Instance.CreateCanvas("d7_PopupCanvas", RenderMode.ScreenSpaceCamera, Camera.main, -999, CanvasScaler.ScaleMode.ScaleWithScreenSize, screenSize, CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1.0f);
		BuildUI.Instance.CreateCanvas("d8_PopupCanvas", RenderMode.ScreenSpaceCamera, Camera.main, -999, CanvasScaler.ScaleMode.ScaleWithScreenSize, screenSize, CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1.0f);
		BuildUI.Instance.CreateCanvas("d9_PopupCanvas", RenderMode.ScreenSpaceCamera, Camera.main, -999, CanvasScaler.ScaleMode.ScaleWithScreenSize, screenSize, CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1.0f);
		BuildUI.Instance.CreateCanvas("d20_PopupCanvas", RenderMode.ScreenSpaceCamera, Camera.main, -999, CanvasScaler.ScaleMode.ScaleWithScreenSize, screenSize, CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1.0f);
		BuildUI.Instance.CreateCanvas("d300_PopupCanvas", RenderMode.ScreenSpaceCamera, Camera.main, -999, CanvasScaler.ScaleMode.ScaleWithScreenSize, screenSize, CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1.0f);

		//ingame
		BuildUI.Instance.CreateCanvas("InGameCanvas", RenderMode.ScreenSpaceCamera, Camera.main, -999, CanvasScaler.ScaleMode.ScaleWithScreenSize, screenSize, CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1.0f);
		// Requires a scene object named d3_SubUICamera with a Camera, and existing canvases
		// d10_SubUIPopupCanvas and d11_SubUIPopupCanvas. Both are switched to camera-space
		// rendering through that camera.
		Camera subUICam = GameObject.Find("d3_SubUICamera").GetComponent<Camera>();
		Canvas subUIPopupCanvas = BuildUI.Instance.GetCanvas("d10_SubUIPopupCanvas");
		Canvas subUIEscapePopupCanvas = BuildUI.Instance.GetCanvas("d11_SubUIPopupCanvas");
		subUIEscapePopupCanvas.renderMode = subUIPopupCanvas.renderMode = RenderMode.ScreenSpaceCamera;
		subUIEscapePopupCanvas.worldCamera = subUIPopupCanvas.worldCamera = subUICam;
		BuildUI.Instance.CreateCanvas("d2_InGamePopupCanvas", RenderMode.ScreenSpaceCamera, subUICam, -999, CanvasScaler.ScaleMode.ScaleWithScreenSize, screenSize, CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1.0f);

		//sub UI Buying 
		BuildUI.Instance.LoadAndAttachPrefab("SubUICharacterBuyingLimit", null, true, "d10_SubUIPopupCanvas");
		BuildUI.Instance.LoadPrefabFromListOrAB("SubUICharacterBuyingLimit");

		//sub UI TimeAttack
		BuildUI.Instance.LoadAndAttachPrefab("StagePopupTimeAttackOpen", null, true, "d10_SubUIPopupCanvas");
		BuildUI.Instance.LoadPrefabFromListOrAB("StagePopupTimeAttackOpen");

		BuildUI.Instance.LoadAndAttachPrefab("SubUIPlayerLevelUp", null, true, "d10_SubUIPopupCanvas");
		BuildUI.Instance.LoadPrefabFromListOrAB("SubUIPlayerLevelUp");

		BuildUI.Instance.LoadAndAttachPrefab("SubUICharacterLevelUpPotionCount", null, true, "d10_SubUIPopupCanvas");
		BuildUI.Instance.LoadPrefabFromListOrAB("SubUICharacterLevelUpPotionCount");

		//sub UI Class up
		BuildUI.Instance.LoadAndAttachPrefab("SubUICharacterClassUp", null, true, "d10_SubUIPopupCanvas");
		BuildUI.Instance.LoadPrefabFromListOrAB("SubUICharacterClassUp");

		// Advances LoadingUI to StartLogin, which Update then moves to DoingLogin when it calls
		// StartLogin.
		outGameLoadingStep++;

		//모델의 Idle애니메이션 재생을 위해서 컨트롤러를 붙인다.
		GameObject go = new GameObject("Active_CharacterController");
		go.AddComponent<Active_CharacterController>();
	}

	private void startToLoadGoogleDocs()
	{
		MonoSingleton<LoadDataMgr>.instance.Load_GoogleDocs = LoadDataMgr.enumLoadData.LoadData_Start;
		// The handler added here moves the step one value forward when notifyLoaded fires, e.g.
		// LoadingDocsTable to StartToLoadSound. The four loaders below follow the same pattern for
		// their own steps.
		MonoSingleton<LoadDataMgr>.instance.notifyLoaded += () =>
		{
			outGameLoadingStep++;
		};
	}

	private void startToLoadSound()
	{
		MonoSingleton<LoadDataMgr>.instance.Load_Sound = LoadDataMgr.enumLoadData.LoadData_Start;
		MonoSingleton<LoadDataMgr>.instance.notifyLoaded += () =>
		{
			outGameLoadingStep++;
		};
	}

	private void startToLoadObject()
	{
		MonoSingleton<LoadDataMgr>.instance.Load_Object = LoadDataMgr.enumLoadData.LoadData_Start;
		MonoSingleton<LoadDataMgr>.instance.notifyLoaded += () =>
		{
			outGameLoadingStep++;
		};
	}

	private void startToLoadResourceScene()
	{
		MonoSingleton<LoadDataMgr>.instance.Load_ResourceScene = LoadDataMgr.enumLoadData.LoadData_Start;
		MonoSingleton<LoadDataMgr>.instance.notifyLoaded += () =>
		{
			outGameLoadingStep++;
		};
	}

	private void startToLoadSprite()
	{
		MonoSingleton<LoadDataMgr>.instance.Load_Sprite = LoadDataMgr.enumLoadData.LoadData_Start;
		MonoSingleton<LoadDataMgr>.instance.notifyLoaded += () =>
		{
			outGameLoadingStep++;
		};
	}

	public void StartLogin()
	{
		checkLogin();
	}

	private void checkLogin()
	{
		// Korea_Obnenix builds log in with the stored user id and access token. Every other build
		// uses the platform id, or an empty id in offline mode without the select button.
		switch (GameDefine.BuildType)
		{
			case GameDefine.eBuildType.Korea_Obnenix:
				ObnenixLogin(GetPlatformId(GameDefine.eBuildType.Korea_Obnenix), PlatformHelper.obnenixAccessToken);
				break;
			default:
				GSPLogin((GameDefine.offlineModeWithoutSelectButton == false) ? GetPlatformId(GameDefine.BuildType) : string.Empty);
				break;
		}
	}

	public void GSPLogin(string platformId)
	{
		MonoSingleton<PlayerDataMgr>.instance.CheckLogin(platformId, (p, success) =>
		{
			// onCompleteLogin runs only when the callback reports success; it is what moves the
			// step from DoingLogin onward.
			if (success && !FailedOfflineLogin(success))
				onCompleteLogin();
		});
	}

	private void ObnenixLogin(string obnenixUserId, string obnenixAccessToken)
	{
		MonoSingleton<PlayerDataMgr>.instance.LoginWithObnenix(obnenixUserId, obnenixAccessToken, (p, success) =>
		{
			if (success && !FailedOfflineLogin(success))
				onCompleteLogin();
		});
	}

	void GetFaceBookFriend()
	{
		// With the feature off or in the editor, login completes at once without loading the
		// friend list.
		if (GameDefine.bUseFaceBook == false || UTIL.IsEditor() == true)
		{
			onCompleteLogin();
			return;
		}

		if (NativeHelperContainer.facebookHelper.IsFaceBookConnectSuccess() == false &&
			NativeHelperContainer.facebookHelper.CheckFaceBookLogin() == false)
		{
			onCompleteLogin();
		}
		else
		{
			MonoSingleton<PlayerData>.instance.UpdateFaceBooKFriendList((success) =>
			{
				if (success)
					onCompleteLogin();
			});

		}
	}

	private bool FailedOfflineLogin(bool success)
	{
		// An offline-mode failure shows a popup whose button deletes every PlayerPrefs key,
		// including the consent and permission keys read above, and then retries login.
		if (success == false && MonoSingleton<PlayerDataMgr>.instance.OnlineMode == false)
		{
			MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", GameDefine.PopupTextWhenFailOfflineData), (str) => {
				PlayerPrefs.DeleteAll();
				checkLogin();
			});
			return true;
		}
		return false;
	}

	public void SetCanvasResolution()
	{
		// Height over width. For the default canvas 1280/720 ≈ 1.778, so devices with the same
		// ratio or with a ratio below 2.0 keep the camera unchanged.
		var deviceRatio = (float)Screen.height / (float)Screen.width;
		var canvasRatio = this.screenSize.y / this.screenSize.x;
		if (canvasRatio == deviceRatio)
		{
			return;
		}

		if (deviceRatio < 2.0f)
		{
			return;
		}

		// Example: a 1080x2400 device gives 2.222 / 1.778 = 1.25, and 640 * 1.25 / 10 = 80 degrees
		// of field of view. With the default screenSize, any ratio of 2.0 or more gives a rate
		// above 1, so the 60 branch only applies to other canvas sizes.
		var rate = deviceRatio / canvasRatio;
		var characterDefaultFov = this.screenSize.y * 0.5f;
		Camera charCam = GameObject.Find("CharacterCamera").GetComponentInChildren<Camera>();
		charCam.fieldOfView = (rate > 1.0f) ? characterDefaultFov * rate / 10.0f : 60.0f;
	}

	private void onCompleteLogin()
	{
		// UserCode 2 or higher keeps the reporter object active; lower codes disable the reporter
		// and deactivate its object.
		if( m_reporter != null )
		{
			if (MonoSingleton<PlayerData>.instance.UserCode >= 2)
			{
				m_reporter.SetActive(true);
			}
			else
			{
				m_reporter.GetComponent<Reporter>().ReporterDisable();
				m_reporter.SetActive(false);
			}
		}

		// UserCode 3 or higher also creates an AdminHelper object.
		if (MonoSingleton<PlayerData>.instance.UserCode >= 3)
		{
			GameObject go = new GameObject("AdminHelper");
			go.AddComponent<AdminHelper>();
		}
		
        SetCanvasResolution();

		if (MonoSingleton<PlayerData>.instance.m_UserId > 0)
        {
			NativeHelperContainer.pushHelper.CheckPushId();
		}

		startIAP();
		// Advances DoingLogin to StartToLoadOutGame.
		outGameLoadingStep++;
	}

	public string GetPlatformId(GameDefine.eBuildType buildtype)
	{
		string platformId = string.Empty;
		platformId = MonoSingleton<CustomNetwork.ServerManager>.instance.clientId;

		switch (buildtype)
		{
			// Obnenix uses the stored Obnenix user id, or an empty string when it is null.
			case GameDefine.eBuildType.Korea_Obnenix:
				return PlatformHelper.obnenixUserID != null ? PlatformHelper.obnenixUserID : string.Empty;

			default:
				// Other builds return the authenticated social user's id, or an empty string when
				// no user is authenticated.
				if (Social.localUser.authenticated)
					return Social.localUser.id;
				break;
		}

		return string.Empty;
	}
	private void startMainPlatform()
	{
		// The native main platform starts only on device, in online mode, and not on CultureLand
		// or Obnenix builds. Obnenix builds hand login to StageBI if that stage exists.
		if (!UTIL.IsEditor() && MonoSingleton<PlayerDataMgr>.instance.OnlineMode && GameDefine.BuildType != GameDefine.eBuildType.Korea_CultureLand
		  && GameDefine.BuildType != GameDefine.eBuildType.Korea_Obnenix)
		{
			NativeHelperContainer.platformHelper.MainPlatform_Start();
		}
		else if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix)
		{
            // If StageBI is not open, nothing is started here.
            GameObject stageBIObj = MonoSingleton<StageMgr>.instance.GetStageObj("StageBI");
            if (stageBIObj != null)
            {
                StageBI stageBI = stageBIObj.GetComponent<StageBI>();
                stageBI.CheckLoginObnenix();
            }
		}
	}

	private void startIAP()
	{
		// IAP starts only on device and outside offline mode without the select button.
		if (!UTIL.IsEditor() && GameDefine.offlineModeWithoutSelectButton == false)
		{
			NativeHelperContainer.iapHelper.StartIAPHelper();
		}
	}

	void setDragThreshold()
	{
		// A config value of 0 or -1 leaves the EventSystem drag threshold at its existing value.
		if (MonoSingleton<ConfigTableMgr>.instance.GetConfigData("DragThresholdCM") == 0 || MonoSingleton<ConfigTableMgr>.instance.GetConfigData("DragThresholdCM") == -1)
			return;

		// The config value is in hundredths of a centimetre. For example, 50 gives 0.5 cm, and at
		// 320 dpi that is 0.5 * 320 / 2.54 ≈ 62.99, truncated to 62 pixels.
		this.dragThresholdCM = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("DragThresholdCM") / 100f;
		var eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
		if (eventSystem != null)
			eventSystem.pixelDragThreshold = (int)(this.dragThresholdCM * Screen.dpi / inchToCm);
	}
}
