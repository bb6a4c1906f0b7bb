/*
 * Turns the Escape key, which Unity also raises for the Android back button, into at most one
 * navigation step per frame. Update gates handling behind tutorial state and the stage and player
 * singletons. HandleAOSBackBtn then runs an ordered chain of early returns for screens that must
 * swallow the key before it picks an action. In battle the key closes the current popup or toggles
 * pause; elsewhere it closes the current popup, returns to the lobby, or asks to quit. All state
 * is read from and written to shared singletons such as StageMgr, StageLobby and PlayerData.
 */
using UnityEngine;
using System;
using ElsarixFramework;
using TCF;
using TCF.View;
using TCF.Model;
using TCF.Controller;
using Tangent.Model;
using Tangent;
using Tangent.Game;

public class AOSBackBtnMgr : MonoBehaviour
{
    /// <summary>
    /// Runs every frame, and GetKeyDown is true only on the frame of the press, so a press made
    /// while any gate fails, such as during a tutorial step, is dropped rather than queued.
    /// </summary>
    void Update()
    {
        if (TutorialMgr.instance.GetCurTutorialInfo() != null)
            return;

        if (StageMgr.instance == null)
            return;

        if (PlayerData.instance == null)
            return;

        HandleAOSBackBtn();
    }

    void HandleAOSBackBtn()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Guards are ordered: each return just discards the press, so an earlier guard always
            // wins over every action further down.
            if (StageMgr.instance.GetStageObj(GameDefine.StageLoadingIndicatorName).activeSelf)
                return;

            //EndPopup Open일 때
            if (StageMgr.instance.IsEndPopupOpen() == false)
                return;

            //장비 뽑기 결과팝업이 열렸을때 BottomSheet가 올라와있으면 뒤로가기로 창닫기 불가능
            if (StageMgr.instance.CurPopupName == "StagePopupResultBoxOpen")
                return;
            // The gacha result popup closes only when neither the character nor the master buddy
            // display is active. There is no return after the close, so the checks below still run
            // for the same press.
            if (StageMgr.instance.CurPopupName == "StageGachaAndUnLockResult")
            {
                if (StageGachaAndUnLockResult.Instance.sp_obj_GachaCharacter != null && StageGachaAndUnLockResult.Instance.sp_obj_GachaCharacter.activeSelf)
                    return;
                if (StageGachaAndUnLockResult.Instance.sp_obj_MasterBuddy != null && StageGachaAndUnLockResult.Instance.sp_obj_MasterBuddy.activeSelf)
                    return;
                StageMgr.instance.CloseCurPopup(true, true);
            }
            if (StageMgr.instance.GetStageObj("StageResult") != null)
            {
                if (StageMgr.instance.GetStageObj("StageResult").activeSelf)
                    return;

                if (StageLobby.instance != null)
                {
                    // Once the lobby has finished its open-popup check, handling goes on only
                    // while both the StageAttendance and StageNewbieAttendance stages are active.
                    if (StageLobby.instance.didFinishToCheckOpenPopup == true)
                    {
                        if (StageMgr.instance.GetStageObj("StageAttendance").activeSelf == false)
                        {
                            return;
                        }
                        if (StageMgr.instance.GetStageObj("StageNewbieAttendance").activeSelf == false)
                        {
                            return;
                        }
                    }
                }
                

                if (StageMgr.instance.GetStageObj("StageBM").activeSelf)
                    return;
                if(StageMgr.instance.GetStageObj("StageImgNotice").activeSelf)
                    return;
                if(StageMgr.instance.GetStageObj("StageInGameTimeCount").activeSelf)
                    return;
            }
            
            if(StageMgr.instance.GetStageObj("StageWebView").activeSelf)
                return;
            if (PlayerData.instance.IsAnimationing())
                return;

            if (UIBuilderMgr.GetUIBuilder("UIBuilderInGame").isActiveAndEnabled)
            {
                // With no living characters, or when IsFinish(30) holds, the battle is treated as
                // ending and the key is ignored.
                if (((ATBattleManager)BattleManager.Instance).CheckAliveCharacters() == false)
                    return;
                if (((ATBattleManager)BattleManager.Instance).IsFinish(30) == true)
                    return;

                // An open battle popup is closed first; pause is toggled only when no popup is
                // named.
                if (StageMgr.instance.CurPopupName != string.Empty)
                {
                    StageMgr.instance.CloseCurPopup(true, true);
                }
                else
                {
                    if (StageMgr.instance.GetStageObj("StageInGamePause").activeSelf == true)
                    {
                        // Resuming goes through the time-count stage, with its static type set to
                        // the unpause mode, instead of returning to play directly.
                        StageMgr.instance.SetCurStage("StageInGameTimeCount");
                        StageInGameTimeCount.type = StageInGameTimeCount.pauseType.InGame_UnPause;                        
                    }
                    else
                    {
                        // The pause event is sent before the pause stage is shown, so listeners
                        // react as the pause screen opens.
                        ListenerManager.instance.SendDirectEvent("InGame_Pause");
                        StageMgr.instance.SetCurStage("StageInGamePause");
                    }
                }
            }
            else
            {
                if(StageMgr.instance.GetStageObj("StageBI").activeSelf)
                    return;

                if (StageMgr.instance.CurPopupName == "StageSetTreasure")                
                {                    
                    //Treasure 스테이지에서 백버튼눌렀을때 장비착용상태일경우 장비착용상태에서 스테이지 나가기
                    if (StageSetTreasure.instance.GetEquipTreasureState())
                    {
                        // The equip slot UI closes, then the detail popup reopens with
                        // SelectTreasureInfo. The empty callback ignores whatever result the popup
                        // reports.
                        StageSetTreasure.instance.CloseEquipTreasureSlotUI();

                        //장비 착탈했을때 장비 상세 팝업으로 넘어가기전에 업데이트 한번해줌.
                        StageMgr.instance.OpenPopup("StageTreasureDetail", UTIL.Hash
                            (
                                "ItemInfo", StageSetTreasure.instance.SelectTreasureInfo
                            ), delegate (string str) {                                
                            }, false);
                    }
                    //해당Treasure스테이지에서 백버튼 눌렀을때 장비착용 화면이 아닌경우 로비로 돌아가기
                    else
                    {
                        // Clearing m_CloseLobbyPopup and reselecting the lobby bottom icon leaves
                        // the lobby in its default state after the popup closes.
                        StageMgr.instance.CloseCurPopup(true, false);
                        if(StageLobby.m_CloseLobbyPopup != null)
                            StageLobby.m_CloseLobbyPopup = null;

                        StageLobby.instance.BottomLobbyIcon("StageLobby", true);
                    } 
                }
                else if (StageMgr.instance.CurPopupName == "StageAdventureRunLobbyWithoutRanking")
                {
                    // Both in-game flags are reset before the popup closes, and any registered
                    // toast-close handler is invoked afterwards.
                    OngoingGameDataMgr.instance.InGameResult = false;
                    StageLobby.instance.inGameReady = false;
                    StageMgr.instance.CloseCurPopup(true, true);
                    if(StageToast.m_ToastMessageClose_Handler != null)
                        StageToast.m_ToastMessageClose_Handler();
                }
                else if (StageMgr.instance.CurPopupName != string.Empty)
                {
                    StageMgr.instance.CloseCurPopup(true, false);
                    if(StageLobby.m_CloseLobbyPopup != null)
                        StageLobby.m_CloseLobbyPopup = null;
                    StageLobby.instance.BottomLobbyIcon("StageLobby", true);
                }
                else
                {
                    // With no popup open, the key asks to quit. Message 50008 is used when
                    // localization returns text; an empty result falls back to
                    // GameDefine.PopupTextWhenExit.
                    string strText = LocalizationMgr.GetMessage(50008);
                    if (strText == string.Empty)
                        strText = GameDefine.PopupTextWhenExit;

                    // On StageQuest the key goes back to the lobby instead of offering to quit.
                    if (StageMgr.instance.CurStageName != "StageQuest")
                    {
                        StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash
                            (
                                "Type", "TwoBtn",
                                "Text", strText
                            ), delegate (string str) {
                                // Yes quits the application and No marks the quit popup as seen on
                                // the lobby. Any other result string does nothing.
                                if (str == "Yes")
                                {
                                    Application.Quit();
                                }
                                else if (str == "No")
                                {
                                    StageLobby.instance.quitPopupOpen = true;
                                }
                            }, false);
                    }
                    else
                    {
                        StageMgr.instance.SetCurStage("StageLobby");
                    }
                }
            }
        }
    }
}
