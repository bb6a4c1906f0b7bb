/*
 * Shows the player's current guide quest in a panel and lets them either claim its reward or jump
 * to the screen it links to. On opening, CheckNowQuest picks the first open guide quest whose
 * reward is not yet taken. It may first sync that quest's progress with the server through
 * ExceptionCheckGuide, then fills the panel through SetQuestInfo, which also chooses between the
 * reward and move buttons. Claiming posts CompleteQuest and opens the reward popup, and a "Yes"
 * there runs the quest check again. The move button hands the close and OpenLinkedPopup to the
 * next Update through the PopupOpen flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ElsarixFramework;
using TangentFramework.HttpNetwork;

public class StageGuideQuest : Stage, IListener
{	
	enum GuideOnPopupName
	{
		StageGuideQuest = 0,
		StageBasicPopup,
		StageLoadingIndicator,
		MAX
	}
	
	enum TextType
	{
		OnlyText = 0,
		UpImageOn,
		DownImageOn,
		AllImageOn
	}
	TextType m_NowTextType = TextType.OnlyText;

	/// <summary>
	/// Holds the rewards of the quest on show; SetQuestInfo clears it and refills it for each quest
	/// it displays.
	/// </summary>
	List<QuestRewardInfo>			listRewardInfo = new List<QuestRewardInfo>();
	List<QuestInfo> 				m_QuestList;

	/// <summary>
	/// Set by the move button and cleared by Update once it has closed this panel and opened the
	/// linked screen.
	/// </summary>
	bool	PopupOpen;
	Button	RrwardBtn;

	/// <summary>
	/// The panel is registered with ListenerManager in init, and this handler returns true for
	/// every event without acting on it.
	/// </summary>
	bool	IListener.HandleEvent(string eventName, object data)
	{
		return true;
	}

	public GameObject sp_obj_tutorial_Image_Balloon{ get; set;} 

	public GameObject sp_obj_ScrollView{ get; set;} 

	public Text sp_txt_QuestName{ get; set;} 
	public Text sp_txt_QuestAchievement{ get; set;} 
	public Text sp_txt_Title{ get; set;} 
	public GameObject sp_obj_RewardBtn{ get; set;} 
	public GameObject sp_obj_MovedBtn{ get; set;} 
	public Text sp_txt_RewardBtnTitle{ get; set;} 
	public Text sp_txt_MoveBtnTitle{ get; set;} 
	public Text sp_txt_Contents{ get; set;} 
	public Image sp_img_Reward1{ get; set;} 
	public Text sp_txt_RewardText1{ get; set;} 
	public Image sp_img_Reward2{ get; set;} 
	public Text sp_txt_RewardText2{ get; set;} 

	public GameObject			sp_obj_GuideBg{ get; set;}
	public GameObject			sp_obj_RewardBg{ get; set;}

	public GameObject 			sp_obj_Complete{ get; set;}
	public Text 				sp_txt_CompleteTitle{ get; set;}

	/// <summary>
	/// The quest currently on show. It is set only by SetQuestInfo and read by the reward button,
	/// the move button and Update.
	/// </summary>
	QuestInfo	NowQuestInfo;

	public override void init()
	{
		LocalInit();

		MonoSingleton<ListenerManager>.instance.AddListener(this);

		RrwardBtn = sp_obj_RewardBtn.GetComponent<Button>();
	}

	public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
	{
		PopupCallback = callback;

		// The guide quest table list is reloaded on every opening, and CheckNowQuest matches the
		// player's quest ids against it.
		m_QuestList = MonoSingleton<QuestTableMgr>.instance.GetQuestListByType(QuestTableMgr.Quest_Type.Guide);
		CheckNowQuest();

		/* Quest 개선 - 행동재촉으로 튜토리얼 중 상점 등을 출력 시에 */
		if(MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() != null)
		{
			// The panel announces GuideQuestOpen to listeners only while a tutorial step is
			// active.
			MonoSingleton<ListenerManager>.instance.SendDirectEvent("GuideQuestOpen");
		}
		/* Quest 개선 - 행동재촉으로 튜로리얼 중 상점 등을 출력 시에 */

		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	protected override void setVariable()
	{
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch(go.name)
		{
			case "Button_Close":
				MonoSingleton<StageMgr>.instance.CloseCurPopup();

				if(PopupCallback != null)
				{
					PopupCallback("No");
				}
			break;

			case "sp_obj_RewardBtn":
				// Completes the shown quest by its type name and id. Everything below runs in the
				// server callback and only on success, so a failed request leaves the panel as it
				// was.
				MonoSingleton<PlayerDataMgr>.instance.CompleteQuest(NowQuestInfo.Type.ToString(), NowQuestInfo.Id, delegate (Packet p, bool success){
					if(success)
					{
						// 보상 가이드 퀘스트는 NowQuestInfo.Id 값으로 이미 퀘스트 이름이 만들어져있어서 분기 없이 곧장 구글 로그 호출
						GAHelper.GALogEvent(GAHelper.GAEventCategory.Quest, "GetReward", NowQuestInfo.Type.ToString(), NowQuestInfo.Id);

						// 획득 메세지 정리
						string str_addMessage = string.Empty;
						string str_items = string.Empty;
						string str_items1 = string.Empty;
						string str_items2 = string.Empty;
						for(int i = 0 ; i < listRewardInfo.Count ; ++i)
						{
							string str_item = string.Empty;
							if(listRewardInfo[i].IsGacha == 1)
							{
								GachaInfo info = MonoSingleton<GachaTableMgr>.instance.GetGachaInfo(listRewardInfo[i].ItemId);
								str_item = (info == null) ? string.Empty : info.Name;
							}
							else
							{
								ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(listRewardInfo[i].ItemId);
								str_item = (info == null) ? string.Empty : info.Name;
							}

							if(i == 0)
							{
								str_items1 = str_item;
							}
							else
							{
								str_items2 = str_item;
							}
						}

						if(listRewardInfo.Count == 0)
						{
							str_addMessage = string.Empty;
						}
						else if(str_items2 == string.Empty)
						{
							// Indexes listRewardInfo[0]; reached only when there is at least one
							// reward.
							str_addMessage = LocalizationMgr.GetMessage(50082, str_items1, listRewardInfo[0].Number);	
						}
						else
						{
							str_addMessage = LocalizationMgr.GetMessage(50088, str_items1, listRewardInfo[0].Number, str_items2, listRewardInfo[1].Number);	
						}

						// Answering "Yes" in the reward popup runs CheckNowQuest again. That shows
						// the next open guide quest, or closes this panel when none is left.
						MonoSingleton<StageMgr>.instance.OpenPopup("StageQuestGetReward", UTIL.Hash("QuestInfo", NowQuestInfo), delegate (string str) {
							if(str == "Yes")
								{
									CheckNowQuest();
								}
						}, false);
					}
				});
				break;

			case "sp_obj_MovedBtn":
				// A quest with no linked screen only closes the panel. Otherwise the close and the
				// opening of the linked screen are left to the next Update.
				if(string.IsNullOrEmpty(NowQuestInfo.LinkedPopup_LobbyIcon))
				{
					MonoSingleton<StageMgr>.instance.CloseCurPopup();
				}
				else
				{
					PopupOpen = true;
				}
				break;
		}
	}

	void Update()
	{
		// While the lobby is in tag UI mode, this panel closes itself in any frame in which it is
		// the current popup.
		if(StageLobby.instance.IsOnTagUiMode)
		{
			if(MonoSingleton<StageMgr>.instance.CurPopupName == "StageGuideQuest")
			{
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true);
			}
		}

		if(PopupOpen)
		{
			MonoSingleton<StageMgr>.instance.CloseCurPopup();

			OpenLinkedPopup(NowQuestInfo);

			// The flag is cleared after the linked screen is opened, so each press of the move
			// button opens it only once.
			PopupOpen = false;
		}
	}

	/// <summary>
	/// Walks the player's guide quests in list order and stops at the first one that passes the
	/// open limit and has IsTakeReward other than 1. If that quest has no table entry, or no quest
	/// qualifies, noQuest stays false and the panel closes. Example: for the list [A reward taken,
	/// B over its open limit, C open], C is chosen.
	/// </summary>
	void CheckNowQuest()
	{
		List<PlayerData.UserQuest> UserQuestList = MonoSingleton<PlayerData>.instance.GetUserQuestListByType(PlayerData.QuestType.Guide);

		bool noQuest = false;
		for(int i = 0; i < UserQuestList.Count; ++i)
		{
			// 오픈제한 확인
			bool IsOpen = MonoSingleton<PlayerData>.instance.CheckOpenLimit(UserQuestList[i].QuestId);

			if(IsOpen && UserQuestList[i].IsTakeReward != 1)
			{
				QuestInfo Info = m_QuestList.Find(item => item.Id == UserQuestList[i].QuestId);

				if(Info != null)
				{
					// 미완료 퀘스트의 상자 체크
					bool isOccurException = this.ExceptionCheckGuide(Info, UserQuestList[i]);
					// When the player's data already meets the postcondition, progress is first
					// sent as one UserBehavior carrying the postcondition's full value, and the
					// panel is filled only if that update succeeds. In every other case the panel
					// is filled at once.
					if(isOccurException) {
						List<UserBehavior> ubList = new List<UserBehavior>();
						ubList.Add(new UserBehavior(Info.Postcondition.Type, Info.Id, Info.Postcondition.Id, Info.Postcondition.Value));
						MonoSingleton<PlayerDataMgr>.instance.UpdateQuest(ubList, (Packet p, bool success) => {
							if(success)
							{
								// The callback still sees the chosen index in i, because the loop
								// breaks right after sending this request.
								SetQuestInfo(Info, UserQuestList[i]);
							}
						});
					} else {
						SetQuestInfo(Info, UserQuestList[i]);
					}

					noQuest = true;
				}

				// The loop breaks on the first candidate even when it has no table entry, so later
				// quests are never tried.
				break;
			}
		}

		if(!noQuest)
		{
			MonoSingleton<StageMgr>.instance.CloseCurPopup();
		}
	}

	void SetQuestInfo(QuestInfo Info, PlayerData.UserQuest UserInfo)
	{
		NowQuestInfo = Info;

		sp_txt_QuestName.text = Info.Name;
		sp_txt_Title.text = MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.QuestDescription, Info.Id, 0);
		sp_txt_Contents.text = MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.QuestDescription, Info.Id, 1);

		// Progress of 3 out of 5 gives 0.6 and keeps the move button, while 5 out of 5 gives 1 and
		// shows the reward button. A postcondition value of 0 gives infinity for a nonzero count,
		// and NaN (below 1) for a count of 0.
		float fPer = (float)UserInfo.Value/(float)Info.Postcondition.Value;

		listRewardInfo.Clear();
		// A reward slot is shown only when the quest has at least that many rewards, and only the
		// first two rewards are displayed. A gacha reward takes its icon from the gacha table; any
		// other reward takes it from the item table.
		sp_img_Reward1.gameObject.SetActive(Info.ListQuestReward.Count > 0);
		if(sp_img_Reward1.gameObject.activeSelf)
		{
			ItemInfo RewardInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(Info.ListQuestReward[0].ItemId);
			sp_img_Reward1.sprite = MonoSingleton<DataMgr>.instance.GetSprite((Info.ListQuestReward[0].IsGacha == 1) ? MonoSingleton<GachaTableMgr>.instance.GetGachaInfo(Info.ListQuestReward[0].ItemId).Icon : RewardInfo.Icon);

			sp_txt_RewardText1.text = Info.ListQuestReward[0].Number.ToString();
		}
		sp_img_Reward2.gameObject.SetActive(Info.ListQuestReward.Count > 1);
		if(sp_img_Reward2.gameObject.activeSelf)
		{
			ItemInfo RewardInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(Info.ListQuestReward[1].ItemId);
			sp_img_Reward2.sprite = MonoSingleton<DataMgr>.instance.GetSprite((Info.ListQuestReward[1].IsGacha == 1) ? MonoSingleton<GachaTableMgr>.instance.GetGachaInfo(Info.ListQuestReward[1].ItemId).Icon : RewardInfo.Icon);

			sp_txt_RewardText2.text = Info.ListQuestReward[1].Number.ToString();
		}

		if(Info.ListQuestReward != null)
		{
			listRewardInfo.AddRange (Info.ListQuestReward);
		}
		ActiveBtn(fPer >= 1);
	}

	/// <summary>
	/// Counts lines by replacing newlines with ';' and splitting, so a ';' inside the text also
	/// counts as a line break. Each line lowers the balloon's bottom offset by 35: three lines give
	/// 105 and an offset of 65. Text of more than 11 lines turns scrolling on.
	/// </summary>
	void SetTextSize()
	{
		string TextList = sp_txt_Contents.text;
		TextList = TextList.Replace("\n", ";");
		string[] arrText = TextList.Split(';');
		int PlusSizeY = 35 * arrText.Length;

		// 가이드 창의 사이즈 조절
		RectTransform GuideBalloon = sp_obj_tutorial_Image_Balloon.GetComponent<RectTransform>();
		GuideBalloon.offsetMin = Vector2.right * GuideBalloon.offsetMin.x + Vector2.up * (170 - PlusSizeY);

		// 텍스트가 11줄을 넘으면 스크롤이 작동
		ScrollRect ScrollView = sp_obj_ScrollView.GetComponent<ScrollRect>();
		ScrollView.enabled = (arrText.Length > 11f);
	}

	void ActiveBtn(bool IsOn)
	{
		// The reward button, its background and the complete mark always share one state; the move
		// button always takes the opposite state.
		sp_obj_RewardBtn.SetActive(IsOn);
		sp_obj_RewardBg.SetActive(IsOn);
		sp_obj_Complete.SetActive(IsOn);
		sp_obj_MovedBtn.SetActive(!IsOn);
	}

	void LocalInit()
	{
		sp_txt_QuestAchievement.text = LocalizationMgr.GetMessage(12105);	// 퀘스트 보상
		sp_txt_RewardBtnTitle.text = LocalizationMgr.GetMessage(12104);	// 보상받기
		sp_txt_MoveBtnTitle.text = LocalizationMgr.GetMessage(12103);		// 이동하기
		sp_txt_CompleteTitle.text = LocalizationMgr.GetMessage(12106);		// 완료
	}

	//Date : 20160919
	//Desc : Quest_Design 적용을 위해 가이드 퀘스트 미완료 상태 예외 상황 발생 가능 구간 처리
	bool ExceptionCheckGuide(QuestInfo Info, PlayerData.UserQuest UserInfo)
	{
		if(MonoSingleton<PlayerData>.instance.IsCompleteAbleQuest(Info.Id) == false) {
			if(Info.Postcondition.Type == QuestTableMgr.PostconditionType.ChangeNickName && Info.Type == QuestTableMgr.Quest_Type.Guide) {
				if(MonoSingleton<PlayerData>.instance.m_NumChangeNickName > 0) {
					return true;
				}
			}
			else if(Info.Postcondition.Type == QuestTableMgr.PostconditionType.BuyCharacter && Info.Type == QuestTableMgr.Quest_Type.Guide) {
				if(MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(Info.Postcondition.Id) != null) {
					return true;
				}
			}
			else if(Info.Postcondition.Type == QuestTableMgr.PostconditionType.SelectCharacter && Info.Type == QuestTableMgr.Quest_Type.Guide) {
				// With Id 0, the number of non-null relay slots must equal Value exactly: three
				// filled slots meet a Value of 3, but four do not. With any other Id, that
				// character only has to be in the list.
				if(Info.Postcondition.Id == 0) {
					if(MonoSingleton<PlayerData>.instance.m_RelayCharacterList.FindAll(item => item != null).Count == Info.Postcondition.Value) {
						return true;
					}
				}
				else {
					PlayerData.UserCharacterItem lss = MonoSingleton<PlayerData>.instance.m_RelayCharacterList.Find(item => item != null && item.ItemId == Info.Postcondition.Id);
					if(lss != null) {
						return true;
					}
				}
			}
			else if(Info.Postcondition.Type == QuestTableMgr.PostconditionType.EpisodeClear && Info.Type == QuestTableMgr.Quest_Type.Guide) {
				if(MonoSingleton<PlayerData>.instance.IsClearQuest(20115) || MonoSingleton<PlayerData>.instance.IsCompleteAbleQuest(20115)) {
					return true;
				}
			}
			else if(Info.Postcondition.Type == QuestTableMgr.PostconditionType.BuyBuddy && Info.Type == QuestTableMgr.Quest_Type.Guide) {
				if(MonoSingleton<PlayerData>.instance.GetUserBuddyList().Count > 0) {
					return true;
				}
			}
			else if(Info.Postcondition.Type == QuestTableMgr.PostconditionType.EvolveBubby && Info.Type == QuestTableMgr.Quest_Type.Guide) {
				PlayerData.UserBuddyItem lss = MonoSingleton<PlayerData>.instance.GetEvolvingBuddy();
				if(lss != null && lss.EvolveLevel == 2 && lss.isEvolve == true) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Opens the screen a quest links to (this panel's move button, and the quest list's): the
	/// three treasure screens through StageSetTreasure, StageQuest as a stage, the others as popups
	/// opened on what the quest asks of them.
	/// </summary>
	public static void OpenLinkedPopup(QuestInfo info)
	{
		// Links not listed below open with a null hash.
		Hashtable PopupHash = null;

		// Only these links get a hash, and most of them only when the quest's postcondition or
		// SubLinked asks for it. For example, StageSetCharacter with BuyCharacter gets Type
		// "BuyGuide" plus the target Id.
		switch(info.LinkedPopup_LobbyIcon)
		{
			case "StageShop":
				if(!string.IsNullOrEmpty(info.SubLinked))
					PopupHash = UTIL.Hash("Type", info.SubLinked);
				break;

			case "StageFriend":
				PopupHash = UTIL.Hash("Type", StageFriend.FriendsItemType.Nomal);
				break;

			case "StageEpisodeMapAdv":
				if(info.Postcondition.Type == QuestTableMgr.PostconditionType.ShowObtainableItems)
					PopupHash = UTIL.Hash("Type", "RewardPopup");
				break;

			case "StageSetCharacter":
				if(info.Postcondition.Type == QuestTableMgr.PostconditionType.BuyCharacter)
					PopupHash = UTIL.Hash("Type", "BuyGuide", "Id", info.Postcondition.Id);
				break;

			case "StageOption":
				if(info.Postcondition.Type == QuestTableMgr.PostconditionType.ChangeNickName)
					PopupHash = UTIL.Hash("Type", "ChangeNickName");
				break;
			case "StageItemInven":
				if(!string.IsNullOrEmpty(info.SubLinked))
					PopupHash = UTIL.Hash("Type", info.SubLinked);
				break;
		}

		// OpenPopup후에 bg팝업이 사라지지 않아 생기는 문제로 예외처리
		if(info.LinkedPopup_LobbyIcon != "StageLobby")
		{
			// The three treasure links first open StageSetTreasure unless it is already the
			// current popup, then still open their own popup through the branch below.
			if(info.LinkedPopup_LobbyIcon == "StageSetTreasureBook" || info.LinkedPopup_LobbyIcon == "StageEnhanceTreasure" || info.LinkedPopup_LobbyIcon == "StageEvolveTreasure")
			{
				if(MonoSingleton<StageMgr>.instance.CurPopupName != "StageSetTreasure")
				{
					MonoSingleton<StageMgr>.instance.OpenPopup("StageSetTreasure", null, delegate(string str) {
					});
				}
			}
			// 유저 행동재촉 특정 팝업 오픈 처리 추가
			else
			{
				/* Quest 개선 - 행동재촉 시 pre에 따라 체크 */
				MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.StageOpen, 1, 0, info.LinkedPopup_LobbyIcon);
				/* Quest 개선 - 행동재촉 시 pre에 따라 체크 */
			}

			// Bg팝업이 닫히지 않아 특정 팝업에서 stackTime이 정지되는 문제를 막기 위해 QuestStage만 Bg에서 팝업 오픈 형태로 처리
			if(info.LinkedPopup_LobbyIcon == "StageQuest")
			{
				// StageQuest is entered as a stage through SetCurStage instead of being opened as
				// a popup, so PopupHash is never passed for it.
				MonoSingleton<StageMgr>.instance.SetCurStage(info.LinkedPopup_LobbyIcon);
			}
			else
			{
				MonoSingleton<StageMgr>.instance.OpenPopup(info.LinkedPopup_LobbyIcon, PopupHash, delegate (string str) {});
			}
		}
	}
}
