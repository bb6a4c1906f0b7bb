/*
 * Runs a step-by-step tutorial. CheckNewTutorial takes the quest the server reports as in progress
 * and loads its step rows from TutorialTableMgr. ExcuteTutorialAction then shows the step's UI and
 * arms its action. Steps advance through StepUp, which is called from listener events, from Update
 * for click and timed steps, or at once for steps with no action. On the last step a completion
 * request goes to the server once, and its callback runs finishTutorial to clear state and return
 * to the lobby. A quest id saved in local prefs is completed on the server at the next check, and
 * its steps are skipped.
 */
using UnityEngine;
using ElsarixFramework;

public class TutorialMgr : MonoSingleton<TutorialMgr>, IListener
{
	/// <summary>
	/// _curQuestId and _curStep together key the row fetched from TutorialTableMgr; steps start at
	/// 1 and grow by one per StepUp.
	/// </summary>
	int _curQuestId;
	int _curStep;
	TutorialInfo _tutorialInfo;
	/// <summary>
	/// Seconds left for a WaitForSeconds step, counted down each frame in Update.
	/// </summary>
	float _waitingSeconds;
	/// <summary>
	/// Callback given to CheckNewTutorial; it is kept so it can run at once or later from
	/// finishTutorial.
	/// </summary>
	System.Action _checkNewTutorialCallback;
	System.Action _checkTutorialStepCallback;
	/// <summary>
	/// Quest id read from local prefs at the last check; GetTutorialInfo drops any step that
	/// belongs to this quest.
	/// </summary>
	int _savedLocalQuestId;

	bool LastServerAccept = false;			// TutorialComplete 서버 전송 전에 전송(LastStep에서의 중복 전송 차단용)
	#region 튜토리얼 서버 에러 처리 코드
	bool quitTutorialServerError = false;	// 아웃게임 튜토리얼이 서버에러로 강제로 종료된 상태
	#endregion

	#region Cache
	/// <summary>
	/// StageInGame component, looked up once by IsShowInGameTutorial and reused.
	/// </summary>
	StageInGame stageInGame;
	#endregion

	/// <summary>
	/// Once a server error has quit the tutorial, every event is ignored. Otherwise StepUp runs
	/// when the current step waits for this event name and, for object events, the payload matches
	/// Target.
	/// </summary>
	bool IListener.HandleEvent(string eventName, object data)
	{
		#region 튜토리얼 서버 에러 처리 코드
		if(quitTutorialServerError)
			return true;
		#endregion
		// StartToRun advances the step that sent the player into the in-game tutorial, separately
		// from the WaitForListenerEvent check below.
		if (eventName == "StartToRun" && _tutorialInfo != null && _tutorialInfo.Action == TutorialTableMgr.ActionType.GoToInGameTutorial )
		{
			StepUp();
		}

		if (_tutorialInfo != null && _tutorialInfo.Action == TutorialTableMgr.ActionType.WaitForListenerEvent && eventName == _tutorialInfo.WaitingListenerEvent)
		{
			switch (eventName)
			{
				case TutorialTableMgr.eWaitingListenerEvent.InGameObjectEvent:
				case TutorialTableMgr.eWaitingListenerEvent.DropInBattlePortal:
				case TutorialTableMgr.eWaitingListenerEvent.KillMonster:
					// The payload is an int cast to TomInGameObject.TYPE and compared by its enum
					// name; a null Target accepts any object.
					if (_tutorialInfo.Target == null || _tutorialInfo.Target == ((TomInGameObject.TYPE)(int)data).ToString())
						StepUp();
					break;
				case TutorialTableMgr.eWaitingListenerEvent.DropInChasePortal:
						StepUp();
					break;
				case TutorialTableMgr.eWaitingListenerEvent.InGameInputEvent:
					// Input events carry a string payload that must equal Target exactly.
					if (_tutorialInfo.Target == (string)data)
					{
						StepUp();
					}
					break;
				case TutorialTableMgr.eWaitingListenerEvent.OutCameTutorialStart:
					UIBuilderMgr.SetActive("UIBuilderOutGame", true);
					UIBuilderMgr.SetActive("UIBuilderInGame", false);
					StepUp();
					break;
				
				case TutorialTableMgr.eWaitingListenerEvent.TutorialBtnClick:
					StepUp();
					break;
				case TutorialTableMgr.eWaitingListenerEvent.CharacterSkillLevelUp:
					StepUp();
					break;
				case TutorialTableMgr.eWaitingListenerEvent.TutorialGachaBtnClick:
					// Saves the quest id locally before advancing, so the next CheckNewTutorial
					// completes it on the server if the run ends before the server completion.
					SaveToLocal(_tutorialInfo.QuestId);
					StepUp();
					break;
				case TutorialTableMgr.eWaitingListenerEvent.OutGameShopOpenClick:
					StepUp();
					break;
				case TutorialTableMgr.eWaitingListenerEvent.GuideQuestOpen:
					StepUp();
					break;
			}
		}

		return true;
	}
		
	public override void Init()
	{
		ListenerManager.instance.AddListener(this);
	}

	public void CheckNewTutorial(System.Action callback)
	{
		// A null callback leaves any callback stored earlier in place.
		if (callback != null)
			_checkNewTutorialCallback = callback;
		int serverInProgressQuestId = TutorialTableMgr.instance.GetInProgressTutorialId();
		_savedLocalQuestId = LoadFromLocal();

		//로컬에 남아 있던 Tutorial인 경우(앱 종료 상태에서 진행된 경우) 서버에 완료 처리.
		if (_savedLocalQuestId != 0)
		{
			// Completes the saved quest on the server and clears the stored value;
			// _savedLocalQuestId keeps the id so GetTutorialInfo can skip that quest.
			UserBehaviorMgr.instance.ImmediatelyCompleteUserBehavior(_savedLocalQuestId, null);
			GAHelper.GALogEvent(GAHelper.GAEventCategory.Tutorial, "Finish", string.Empty, _savedLocalQuestId);
			SaveToLocal(0);
		}

		// When the server still reports the saved quest, or both ids are 0, nothing new starts:
		// the callback runs and the method returns.
		if (serverInProgressQuestId == _savedLocalQuestId)
		{
			if (_checkNewTutorialCallback != null)
				_checkNewTutorialCallback();
			_checkNewTutorialCallback = null;
			return;
		}
		
		// A new quest starts at step 1 only when its id differs from the running one; with the
		// same id the current step is kept and executed again.
		if (_curQuestId != serverInProgressQuestId && serverInProgressQuestId != 0)
		{
			_curQuestId = serverInProgressQuestId;
			_curStep = 1;
			GetTutorialInfo();
			GAHelper.GALogEvent(GAHelper.GAEventCategory.Tutorial, "Start", string.Empty, serverInProgressQuestId);
			GAHelper.StageIsChanged("Tutorial_" + serverInProgressQuestId);
		}
		
		// An in-game step starts a tutorial run and leaves the callback pending until
		// finishTutorial; any other step runs its action and calls back at once.
		if (_tutorialInfo != null && _tutorialInfo.Action == TutorialTableMgr.ActionType.GoToInGameTutorial)
		{
			OngoingGameDataMgr.instance.ClearData();
			OngoingGameDataMgr.instance.StartGame(PlayerData.Gamemode.AdventureRunTutorial, null);
			ExcuteTutorialAction();
		}
		else
		{
			ExcuteTutorialAction();
			if (_checkNewTutorialCallback != null)
				_checkNewTutorialCallback();
			_checkNewTutorialCallback = null;
		}
	}

	/// <summary>
	/// Returns true when the current step blocks buttons and the pressed button is not the one
	/// allowed stage and object pair; with no step, nothing is blocked.
	/// </summary>
	public bool EnsureButtonIsBlockedByTutorial(string stageName, string objName)
	{
		if (_tutorialInfo == null)
			return false;

		if (!_tutorialInfo.IsButtonBlocked)
			return false;

		if(!string.IsNullOrEmpty(_tutorialInfo.AllowableButtonStage)
			&& !string.IsNullOrEmpty(_tutorialInfo.AllowableButtonName)
			&& _tutorialInfo.AllowableButtonStage == stageName
			&& _tutorialInfo.AllowableButtonName == objName)
		{
			return false;
		}

		return true;
	}

	public TutorialInfo GetCurTutorialInfo()
	{
		return _tutorialInfo;
	}

	void Update()
	{
		// Only ClickScreen and WaitForSeconds steps are polled here; other actions advance through
		// events.
		if (_tutorialInfo == null) return;

		if (_tutorialInfo.Action == TutorialTableMgr.ActionType.ClickScreen)
		{
			HandleClickScreenActionTypeOnUpdate();
		}
		else if (_tutorialInfo.Action == TutorialTableMgr.ActionType.WaitForSeconds)
		{
			HandleWaitForSecondsActionTypeOnUpdate();
		}
	}

	#region Update - Function
	void HandleClickScreenActionTypeOnUpdate()
	{
		// IsBeginning is set when the step is executed, so input is ignored until the step has
		// been shown.
		if (_tutorialInfo.IsBeginning)
		{
			if (UTIL.IsEditor())
			{
				if (Input.GetMouseButtonDown(0))
					StepUp();
			}
			else
			{
				// On a device only the first touch, and only in the frame it begins, counts.
				if (Input.touchCount > 0)
				{
					if (Input.GetTouch(0).phase == TouchPhase.Began)
						StepUp();
				}
			}
		}
	}

	void HandleWaitForSecondsActionTypeOnUpdate()
	{
		if (_tutorialInfo.IsBeginning)
		{
			// Smoothed frame time is subtracted; with Target "150" the counter starts at 1.5 and
			// the step ends once it drops below zero.
			_waitingSeconds -= Time.smoothDeltaTime;
			if (_waitingSeconds < 0f)
			{
				StepUp();
			}
		}
	}
	#endregion

	/// <summary>
	/// Hides the step's objects, ends the in-game run if this step closes it, then either sends
	/// completion for the last step or loads and executes the next step.
	/// </summary>
	void StepUp()
	{
		if (_tutorialInfo == null) return;
		if (!string.IsNullOrEmpty(_tutorialInfo.DeactivateObjectNameWhenStepUpToNext))
			SetActive_Object(false);
		if(_tutorialInfo.IsInGameLast)
		{
			OngoingGameDataMgr.instance.ClearData();
			InGameManager.Instance.EndGame();
			StageMgr.instance.SetCurStage(StageLobby.stageObjectName);
			// Clearing the flag on the info object keeps a repeated StepUp on this step from
			// ending the game a second time.
			_tutorialInfo.IsInGameLast = false;
		}
		if (_tutorialInfo.IsLast)
		{
			// The completion request is sent at most once per quest. finishTutorial resets the flag.
			if (LastServerAccept == false)
			{
				LastServerAccept = true;
				UserBehaviorMgr.instance.ImmediatelyCompleteUserBehavior(_tutorialInfo.QuestId, (result) =>
				{
					// finishTutorial runs from the callback whatever result it is given.
					finishTutorial();
				});
			}
		}
		else
		{
			// A step with action None calls StepUp again from ExcuteTutorialAction, so consecutive
			// None steps advance in one chain.
			_curStep++;
			GetTutorialInfo();
			ExcuteTutorialAction();
		}
	}

	/// <summary>
	/// Clears the saved and current step state, resets the completion guard, runs the stored
	/// callback, restores the lobby UI, sends TutorialEnd and fades the screen.
	/// </summary>
	void finishTutorial()
	{
		SaveToLocal(0);
		TomInGameManager.SetStartPattern(string.Empty);

		//중간에 다른 퀘스트가 아니라, 튜토리얼을 완료 한 경우엔 GA 기록을 한다.
		if(_tutorialInfo != null)
			GAHelper.GALogEvent(GAHelper.GAEventCategory.Tutorial, "Finish", string.Empty, _tutorialInfo.QuestId);

		_tutorialInfo = null;
		LastServerAccept = false;
		// Stays true until the fade's callback sets it back to false.
		PlayerData.instance.forcePreventSetOnCharacter = true;

		if (_checkNewTutorialCallback != null)
		{
			_checkNewTutorialCallback();
		}

		if (StageLobby.m_CloseLobbyPopup != null)
		{
			StageLobby.m_CloseLobbyPopup = null;
		}
		
		StageLobby.instance.BottomLobbyIcon(StageLobby.stageObjectName, true);
		StageMgr.instance.CloseAllPopup(true);
		
		ListenerManager.instance.SendDirectEvent("TutorialEnd");
		FadeScreen(()=>{
			PlayerData.instance.forcePreventSetOnCharacter = false;
		});
	}

	void ExcuteTutorialAction()
	{
		if (_tutorialInfo == null) return;
		// Order per step: pause state, the step's trigger event, object activation and text, then
		// the action itself.
		switch (_tutorialInfo.Pause)
		{
			case TutorialTableMgr.PauseType.Pause:
				ListenerManager.instance.SendDirectEvent("InGame_Pause");
				break;
			case TutorialTableMgr.PauseType.UnPause:
				ListenerManager.instance.SendDirectEvent("InGame_UnPause");
				break;
		}

		if (!string.IsNullOrEmpty(_tutorialInfo.ListenerTrigger))
		{
			ListenerManager.instance.SendDirectEvent(_tutorialInfo.ListenerTrigger);	//리스너 트리거 추가
		}

		SetActive_Object(true);
		SetText();

		switch (_tutorialInfo.Action)
		{
			case TutorialTableMgr.ActionType.ClickScreen:
				ExcuteClickScreenAction();
				break;
			case TutorialTableMgr.ActionType.WaitForSeconds:
				// Target holds hundredths of a second, e.g. "250" gives 2.5 seconds; it is parsed
				// with the current culture.
				_waitingSeconds = float.Parse(_tutorialInfo.Target) * 0.01f;
				_tutorialInfo.IsBeginning = true;
				break;
			case TutorialTableMgr.ActionType.None:
				StepUp();
				break;
		}
	}

	/// <summary>
	/// True only when the in-game stage exists, is active and shows its tutorial object; the
	/// component is cached on the first successful lookup.
	/// </summary>
	public bool IsShowInGameTutorial()
	{
		if(stageInGame == null)
		{
			var stageObj = StageMgr.instance.GetStageObj(StageInGame.stageObjectName);
			if (stageObj == null)
				return false;
			stageInGame = stageObj.GetComponent<StageInGame>();
		}
		if (!stageInGame.gameObject.activeSelf)
			return false;
		return stageInGame.sp_obj_Tutorial.activeSelf;
	}
	
	void ExcuteClickScreenAction()
	{
		if (_tutorialInfo.IsBeginning == false)
		{
			_tutorialInfo.IsBeginning = true;
		}
	}

	void GetTutorialInfo()
	{
		// A step of the locally saved quest becomes null, so a quest already sent for completion
		// is not played again.
		_tutorialInfo = TutorialTableMgr.instance.GetTutorialInfo(_curQuestId, _curStep);
		if (_savedLocalQuestId == _tutorialInfo.QuestId)
		{
			_tutorialInfo = null;
		}
	}

	void SaveToLocal(int questId)
	{
		// 0 means no saved quest, matching the default that LoadFromLocal returns.
		UTIL.PreSetInt(eBlockConsts.OngoingTutorialQuestId, questId);
	}

	int LoadFromLocal()
	{
		return UTIL.PreGetInt(eBlockConsts.OngoingTutorialQuestId, 0);
	}

	/// <summary>
	/// Returns false when the step names no stage or no objects, or when the stage isn't found. The
	/// name list is split into several names, and each Stage member of that name is set active or
	/// inactive.
	/// </summary>
	bool SetActive_Object(bool isActive)
	{
		if (string.IsNullOrEmpty(_tutorialInfo.UIStageName))
			return false;

		string tmpString = string.Empty;

		if (isActive)
			tmpString = _tutorialInfo.ActivateObjectName;
		else
			tmpString = _tutorialInfo.DeactivateObjectNameWhenStepUpToNext;

		if (string.IsNullOrEmpty(tmpString))
			return false;

		var stageObj = StageMgr.instance.GetStageObj(_tutorialInfo.UIStageName);
		if (stageObj)
		{
			var stage = stageObj.GetComponent<Stage>();
			GameObject tempGo = null;

			// 여러개 array로 만들어서 여러개 쓸수있게 처리
			string[] splittedString = TangentFramework.Utils.ConvertToStrList(tmpString);
			for (int i = 0; i < splittedString.Length; ++i)
			{
				UTIL.GetMemberValue<GameObject>(stage, splittedString[i], out tempGo);
				tempGo.SetActive(isActive);
			}
			return true;
		}

		return false;
	}
	/// <summary>
	/// Writes the step text into the Text member named by TextObjectName on the step's stage; a
	/// step without a stage or text name is skipped.
	/// </summary>
	void SetText()
	{
		if (string.IsNullOrEmpty(_tutorialInfo.UIStageName)) return;
		if (string.IsNullOrEmpty(_tutorialInfo.TextObjectName)) return;
		var stageObj = StageMgr.instance.GetStageObj(_tutorialInfo.UIStageName);
		if (stageObj)
		{
			var stage = stageObj.GetComponent<Stage>();
			UnityEngine.UI.Text membertext = null;
			UTIL.GetMemberValue<UnityEngine.UI.Text>(stage, _tutorialInfo.TextObjectName, out membertext);
			membertext.text = _tutorialInfo.Text;
		}
	}

	/// <summary>
	/// Instantiates a fresh screenFader copy on each call, and the fader runs action through its
	/// _callback.
	/// </summary>
	void FadeScreen(System.Action action)
	{
		GameObject obj = Instantiate(ObjectMgr.instance.GetObject("screenFader"));
		SceneFadeInOut sceneFadeInOut = obj.GetComponent<SceneFadeInOut>();
		sceneFadeInOut._callback = action;
		sceneFadeInOut.sceneStarting = true;
	}
	#region 튜토리얼 서버 에러 처리 코드
	/// <summary>
	/// 서버에러에 대한 예외처리.. 강제종료를 시켜야 합니다.
	/// false일 경우는 예외상황에 대한 리턴이므로, 이후 코드에서 처리해야 합니다.
	/// </summary>
	public bool CheckTutorialServerError()
	{
		// With no active step there is nothing to quit, so false is returned. Otherwise the
		// out-game tutorial stage is hidden, game data cleared, and popups closed only the first
		// time, which also sets the flag that makes HandleEvent ignore events.
		if (GetCurTutorialInfo() == null)
			return false;
	
		GameObject go = StageMgr.instance.GetStageObj(StageOutGameTutorial.stageObjectName);
		go.SetActive(false);
		OngoingGameDataMgr.instance.ClearData();
		
		if (quitTutorialServerError == false)
		{
			StageMgr.instance.CloseAllPopup(false);
			quitTutorialServerError = true;
		}
		
		return true;
	}

	/// <summary>
	/// True while a server error has quit the tutorial and a step is still loaded.
	/// </summary>
	public bool GetTutorialServerError()
	{
		return (quitTutorialServerError && GetCurTutorialInfo() != null) ;
	}
	#endregion
}
