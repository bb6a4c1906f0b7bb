/*
 * Runs the lobby's character-selection popup. init builds one list entry per character in the item
 * table and caches UI references. OnPopupOpened picks the shown character, then OpenPopupChracter
 * refreshes purchase buttons, character info, the character and skill lists, and the relay and
 * buddy buttons. The shown character's item ID lives in characterIndex, which every refresh,
 * purchase, relay and buddy action reads; swipes and list clicks change it. isCheckQuest is set by
 * SetButtonState and read by BuyCharacter, and RefreshScroll lets the scroll reposition once per
 * opening. init must run before the first OnPopupOpened, because the list entries, slot lists and
 * cached button positions come from it.
 */
using UnityEngine;
using System.Collections.Generic;
using ElsarixFramework;
using System.Collections;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using TangentFramework.HttpNetwork;
/// <summary>
/// The drag handlers let a horizontal swipe on the touch area step through characters. The
/// IListener registration only lets ListenerManager deliver events, which HandleEvent accepts
/// without acting on them.
/// </summary>
public class StageSetCharacter : Stage, IDragHandler, IBeginDragHandler, IEndDragHandler, IListener
{
     /// <summary>
     /// Swipe directions after ControlInput maps them: Left moves to the previous character in
     /// table sort order and Right to the next.
     /// </summary>
     public enum InputType
     {
          Left,
          Right
     }
     #region Properties
     #region Object Properties
     /// <summary>
     /// Grade icon sprite names, filled in init in grade order from index 0 to 3.
     /// </summary>
     public string[] IconGradeSpriteName = new string[4];
     public GameObject sp_obj_CharSelect { get; set; }
     public GameObject sp_obj_BuddyList { get; set; }
     public GameObject sp_obj_ItemHolder { get; set; }
     public GameObject sp_obj_CharHolder { get; set; }
     public GameObject sp_obj_BuddyHolder { get; set; }
     public Text sp_txt_Title { get; set; }
     public Image sp_img_BreakLimit { get; set; }
     public Text sp_txt_charname { get; set; }
     public GameObject sp_obj_PriceBtn { get; set; }
     public GameObject sp_obj_BuyNowBtn { get; set; }
     public Text sp_txt_StageShop { get; set; }
     public RectTransform priceBtn_RectT { get; set; }
     public RectTransform buyNowBtn_RectT { get; set; }
     /// <summary>
     /// Resting positions of the two purchase buttons, cached at the end of init. SetButtonState
     /// offsets the buttons from these positions or restores them, so they must be cached before
     /// any call that passes a real button.
     /// </summary>
     public Vector3 priceBtn_OriginPos { get; set; }
     public Vector3 buyNowBtn_OriginPos { get; set; }
     public GameObject sp_obj_GachaBtn { get; set; }
     public GameObject sp_obj_BuyCoin { get; set; }
     public Image sp_img_CharacterPiece { get; set; }
     public Text sp_txt_BuyNowText { get; set; }
     public Text sp_txt_BuyNowPriceText { get; set; }
     public Text sp_txt_PriceText { get; set; }
     public Image sp_img_GradeIcon { get; set; }
     public Text sp_txt_RunNumber { get; set; }
     public GameObject sp_obj_RunNumberObj { get; set; }
     public GameObject sp_obj_RunSelectBtns { get; set; }
     
     /// <summary>
     /// The three relay slot rows, with slot 0 the main runner and slots 1 and 2 the relay runners.
     /// For each slot, init puts its Selected, Select and Select_empty objects at the same index of
     /// three parallel lists.
     /// </summary>
     public GameObject sp_obj_1stSelected { get; set; }
     public GameObject sp_obj_2stSelected { get; set; }
     public GameObject sp_obj_3stSelected { get; set; }

     public GameObject sp_obj_1stSelect { get; set; }
     public GameObject sp_obj_2stSelect { get; set; }
     public GameObject sp_obj_3stSelect { get; set; }

     public GameObject sp_obj_1stSelect_empty { get; set; }
     public GameObject sp_obj_2stSelect_empty { get; set; }
     public GameObject sp_obj_3stSelect_empty { get; set; }

     public GameObject sp_obj_BuddyEquip { get; set; }
     public GameObject sp_obj_BuddyChange { get; set; }

     public Text sp_txt_chooseBuddy { get; set; }

     public Text sp_txt_1sttext { get; set; }
     public Text sp_txt_2ndtext { get; set; }
     public Text sp_txt_3rdtext { get; set; }

     public Button sp_btn_CashPlusBtn { get; set; }

     /// <summary>
     /// Lock overlays for the second and third relay slots, switched by StageLobby.SetLockRelay.
     /// OnBtnClickEvent only assigns a slot while its overlay is inactive.
     /// </summary>
     public GameObject sp_obj_LockRealy2 { get; set; }
     public GameObject sp_obj_LockRealy3 { get; set; }

     public Text sp_txt_LockRealyText2 { get; set; }
     public Text sp_txt_LockRealyText3 { get; set; }

     public GameObject sp_obj_SeletBtnSecond { get; set; }
     public GameObject sp_obj_SeletBtnThird { get; set; }

     public Image sp_img_Char_name_bar { get; set; }
     public Image sp_img_CharGrade { get; set; }

     public GameObject sp_obj_ClassUpArrow { get; set; }
     public GameObject sp_obj_UpGrade { get; set; }
     #endregion

     #region Variable Properties
     List<GameObject> HeartImgList = new List<GameObject>();
     /// <summary>
     /// Item ID of the character this popup shows. It is -1 until init copies in the player's
     /// current character, and every refresh and purchase reads it instead of taking an argument.
     /// </summary>
     public int characterIndex = -1;
     /// <summary>
     /// Set only by SetCharacterInfo and only for owned characters, so an unowned character leaves
     /// the previous value in place.
     /// </summary>
     public int characterLevel;
     /// <summary>
     /// Lobby position passed to StageLobby each time the popup opens, so the 3D character model
     /// sits behind this UI.
     /// </summary>
     private Vector3 CharacterLobbyPos = new Vector3(0.02f, 1.91f, 3.45f);

     /// <summary>
     /// Parallel per-slot lists indexed 0 to 2. RunnerBtnController and RunnerCharacterIcon read
     /// the same index from all three lists, so the three lists must stay in the same order.
     /// </summary>
     List<GameObject> RunnerSelected = new List<GameObject>();
     List<GameObject> RunnerSelectImg = new List<GameObject>();
     List<GameObject> RunnerSelectEmpty = new List<GameObject>();

     /// <summary>
     /// One entry per character in the item table, created once by AddScrollItem.
     /// RefreshScrollItem_Char reassigns them in order: owned characters first, then the rest.
     /// </summary>
     public List<ListItemSetMyCharacter> characterList;
     public List<ListItemSetCharacterSkill> skillList;
     /// <summary>
     /// Reusable pool of buddy rows. SetBuddyEquip grows the pool on demand and hides rows it does
     /// not need, so rows are never destroyed.
     /// </summary>
     ListItemManager<ListItemSetMyBuddy> m_BuddyItemList = new ListItemManager<ListItemSetMyBuddy>();
     public List<ListItemSetMyBuddy> buddyList;
     /// <summary>
     /// Banner from StageLobby's forward UI that explains purchase conditions, cached on the first
     /// OnPopupOpened together with its description Text.
     /// </summary>
     private GameObject BuyingLimit;
     private Text BuyingLimitText;
     
     #endregion
     #endregion

     #region Static Variable
     /// <summary>
     /// Set in init so other code can reach the open stage through the static field.
     /// </summary>
     public static StageSetCharacter Instance = null;
     public static ListItemSetMyBuddy SelectBuddyItem;

     #endregion

     #region Private Variable
     /// <summary>
     /// Gates SetScrollSetting so the list scrolls to the shown character only once until closing,
     /// a swipe or the close button clears the flag.
     /// </summary>
     bool RefreshScroll;
     /// <summary>
     /// True only after SetButtonState has shown the price button. BuyCharacter then charges
     /// ExtractsPrices for a cash purchase instead of CashPrices.
     /// </summary>
     bool isCheckQuest;
     bool isShuttingDown = false; // 어플 종료시 클래스의 인스턴스를 참조하지 못 하고 오류가 발생되는 것 확인
     #endregion

     /// <summary>
     /// One-time setup. It registers for events, turns the loading indicator on, fills the slot
     /// lists in 1st/2nd/3rd order, builds the character list, adopts the current character and
     /// caches the purchase buttons' resting positions.
     /// </summary>
     public override void init()
     {
          ListenerManager.instance.AddListener(this);
          // The cash top-up button only works when payment is enabled and the build type is not
          // Korea_CultureLand.
          sp_btn_CashPlusBtn.interactable = (GameDefine.isAbleToPay && (GameDefine.BuildType != GameDefine.eBuildType.Korea_CultureLand));
          StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);
          StageLobby.instance.SetTitleFont(sp_txt_Title);
          Instance = this;

          // The array index matches the character grade, from common (0) to unique (3).
          IconGradeSpriteName[0] = "icon_Char_common";
          IconGradeSpriteName[1] = "icon_Char_rare";
          IconGradeSpriteName[2] = "icon_Char_epic";
          IconGradeSpriteName[3] = "icon_Char_unique";

          // Insertion order makes index 0 the main runner slot and indices 1 and 2 the relay
          // slots. RunnerBtnController(runnerNum - 1) and SelectRelayCharacter depend on this
          // order.
          RunnerSelected.Add(sp_obj_1stSelected);
          RunnerSelected.Add(sp_obj_2stSelected);
          RunnerSelected.Add(sp_obj_3stSelected);

          RunnerSelectImg.Add(sp_obj_1stSelect);
          RunnerSelectImg.Add(sp_obj_2stSelect);
          RunnerSelectImg.Add(sp_obj_3stSelect);

          RunnerSelectEmpty.Add(sp_obj_1stSelect_empty);
          RunnerSelectEmpty.Add(sp_obj_2stSelect_empty);
          RunnerSelectEmpty.Add(sp_obj_3stSelect_empty);
          LocalInit();
          // Entries are created before characterIndex is known. The entries start empty (index -1)
          // and get their characters later, in RefreshScrollItem_Char.
          AddScrollItem();

          characterIndex = PlayerData.instance.GetCurCharacterID();
          // Called with no button, so it only hides all three purchase buttons and refreshes the
          // relay UI. The banner text is skipped here because the banner Text is not cached until
          // OnPopupOpened.
          SetButtonState(null);
          UINotificationMgr.instance.AddNotive(UINotificationMgr.PopUpNoticeType.Character_Lobby_Event, System.DateTime.Now.Day);

          // The positions are cached after SetButtonState(null), which does not move anything.
          // Later calls with the price or buy-now button move the buttons relative to these
          // values.
          priceBtn_RectT = sp_obj_PriceBtn.GetComponent<RectTransform>();
          buyNowBtn_RectT = sp_obj_BuyNowBtn.GetComponent<RectTransform>();
          priceBtn_OriginPos = priceBtn_RectT.localPosition;
          buyNowBtn_OriginPos = buyNowBtn_RectT.localPosition;
     }

     //재언어처리 시 일부 텍스트 필요
     private void LocalInit()
     {
          sp_txt_Title.text = LocalizationMgr.GetMessage(10219);
          sp_txt_BuyNowText.text = LocalizationMgr.GetMessage(10217);
          sp_txt_1sttext.text = LocalizationMgr.GetMessage(10258);
          sp_txt_2ndtext.text = LocalizationMgr.GetMessage(10259);
          sp_txt_3rdtext.text = LocalizationMgr.GetMessage(10260);
          // Both lock labels use message 10265 and insert the character level limit read from
          // config for that slot.
          sp_txt_LockRealyText2.text = LocalizationMgr.GetMessage(10265, MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SecondRelayCharacterLevelLimit"));
          sp_txt_LockRealyText3.text = LocalizationMgr.GetMessage(10265, MonoSingleton<ConfigTableMgr>.instance.GetConfigData("ThirdRelayCharacterLevelLimit"));
     }

     /// <summary>
     /// Accepts every event name and ignores the data. It returns true without changing any state.
     /// </summary>
     bool IListener.HandleEvent(string eventName, object data)
     {
          return true;
     }


     /// <summary>
     /// Runs on each opening. It links the lobby's close hook and sort order, shows the loading
     /// indicator, applies relay locks, shows the character panel instead of the buddy list, and
     /// chooses the character. The character comes from the hash "Id" if present, otherwise from
     /// the retained characterIndex.
     /// </summary>
     public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
     {
          StageLobby.instance.BottomLobbyIcon(name, true);
          StageLobby.m_CloseLobbyPopup = closePopup;
          //스테이지 우선순위 설정
          BuildUI.Instance.SetCanvasSortOder(gameObject.name);
          //로딩설정
          StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);
          //락 표시
          StageLobby.instance.SetLockRelay(sp_obj_LockRealy2, sp_obj_LockRealy3);
          // A relay select button is visible only while its lock overlay is hidden. This mirrors
          // the click guard in OnBtnClickEvent.
          sp_obj_SeletBtnSecond.SetActive(!sp_obj_LockRealy2.activeSelf);
          sp_obj_SeletBtnThird.SetActive(!sp_obj_LockRealy3.activeSelf);
          //캐릭터 선택 Object && Buddy 설정
          sp_obj_CharSelect.SetActive(true);
          sp_obj_BuddyList.SetActive(false);

          // The banner is looked up once, through two named children, and reused on later
          // openings.
          if (BuyingLimit == null)
          {
               BuyingLimit = StageLobby.instance.m_FowardUI;
               BuyingLimitText = BuyingLimit.transform.FindChild("Image_ReachTeamBg").transform.FindChild("Text_Description").GetComponent<Text>();
          }

          StageLobby.instance.setPosition_displayedCharacterParent_Handler(CharacterLobbyPos);

          // The Id is parsed from its string form, so an int or a numeric string both work. If the
          // hash has an Id that does not parse as an integer, neither the controller nor the popup
          // is refreshed.
          if (hash != null && hash.ContainsKey("Id"))
          {
               int id = 0;
               if (int.TryParse(hash["Id"].ToString(), out id))
               {
                    characterIndex = id;
                    Active_CharacterController.SetCharacterIndex(characterIndex);
                    OpenPopupChracter();
               }
          }
          else
          {
               Active_CharacterController.SetCharacterIndex(characterIndex);
               OpenPopupChracter();
          }
          // Set after the refresh and cleared again on close, so the character controller knows
          // this popup is active.
          MonoSingleton<Active_CharacterController>.instance.ClickCharacterListItem = true;

     }

     /// <summary>
     /// Closes a toast first if one is on top, so the following CloseCurPopup closes this popup and
     /// not the toast. It then resets per-opening state and reports "No" to the opener.
     /// </summary>
     public override void closePopup()
     {
          base.closePopup();
          if (StageMgr.instance.CurPopupName == "StageToast")
          {
               StageMgr.instance.CloseCurPopup(true, true);
          }

          // Clearing the flag lets SetScrollSetting reposition the list on the next opening.
          RefreshScroll = false;
          OngoingGameDataMgr.instance.InGameResult = false;
          MonoSingleton<Active_CharacterController>.instance.ClickCharacterListItem = false;
          StageMgr.instance.CloseCurPopup(true, false);
          if (PopupCallback != null)
               PopupCallback("No");
          StageLobby.instance.BottomLobbyIcon(name, false);
     }

     // Open전 사용하는 함수 Onpopupopen함수
     private void OpenPopupChracter()
     {
          // Order matters. SetButtonState(null) hides every button first, SetCharacterBuyingLimit
          // then shows the one matching the character, and the info and lists follow.
          // SetScrollSetting needs the refreshed characterList order to find the shown character's
          // position.
          SetButtonState(null);
          SetCharacterBuyingLimit();
          SetCharacterInfo();
          RefreshScrollItem_Char();
          RefreshScrollItem_CharSkill();
          SetScrollSetting();
          SaveOldCharacterItemNum();
          // The loading indicator shown by init and OnPopupOpened is turned off only here, after
          // all refreshes finish.
          StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI); //Loop 종료 
          SetBuddyBtnState(characterIndex);

          //튜토리얼 Step 정보 가져오기 (버튼 클릭 이벤트 진행에 사용 하기 위함)
          if (TutorialMgr.instance.GetCurTutorialInfo() != null)
          {
               // While a tutorial step is active, this event tells tutorial listeners that the
               // popup's buttons are ready.
               ListenerManager.instance.SendDirectEvent("TutorialBtnClick");
          }
     }


     /// <summary>
     /// 캐릭터 인덱스에 맞는 짝꿍적용 visible set
     /// </summary>
     /// <param name="id">캐릭터 인덱스</param>
     private void SetBuddyBtnState(int id)
     {
          // Buddy buttons appear only when Version_Client is above 3 and the shown character is
          // owned. Equip shows when no buddy is equipped and Change shows when one is; every other
          // case hides both.
          if (GameDefine.Version_Client > 3)
          {
               PlayerData.UserCharacterItem Info = PlayerData.instance.GetUserCharacterInfo(id);
               if (sp_txt_chooseBuddy != null)
               {                  
                    sp_txt_chooseBuddy.text = LocalizationMgr.GetMessage(12323);
               }

               if (Info != null)
               {
                    PlayerData.UserBuddyItem BuddyInfo = PlayerData.instance.GetEquipBuddy(id);
                    // Exactly one of the two buttons is active for an owned character.
                    sp_obj_BuddyEquip.SetActive(BuddyInfo == null);
                    sp_obj_BuddyChange.SetActive(!(BuddyInfo == null));
               }
               else
               {
                    sp_obj_BuddyEquip.SetActive(false);
                    sp_obj_BuddyChange.SetActive(false);
               }
          }
          else
          {
               sp_obj_BuddyEquip.SetActive(false);
               sp_obj_BuddyChange.SetActive(false);
          }

     }

     protected override void setVariable()
     {

     }

     #region Character
     /// <summary>
     /// 캐릭터 리스트 생성 함수
     /// </summary>
     public void AddScrollItem()
     {
          // Creates one entry per Character-type item in the table and parents each under the
          // holder with zero position and unit scale. The entry count therefore equals the table
          // size, which RefreshScrollItem_Char assumes when it fills them.
          for (int i = 0; i < MonoSingleton<ItemTableMgr>.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Character).Count; ++i)
          {
               GameObject prefab = BuildUI.Instance.LoadPrefabFromListOrAB("ListItemSetMyCharacter", "ListItemSetMyCharacter");

               GameObject items = Instantiate(prefab) as GameObject;
               Radical.SetParent(items, sp_obj_CharHolder);
               items.transform.localPosition = Vector3.zero;
               items.transform.localScale = new Vector3(1f, 1f, 1f);
               ListItemSetMyCharacter item = items.GetComponent<ListItemSetMyCharacter>();
               // Index -1 marks an entry with no character yet. RefreshScrollItem_Char assigns the
               // real item ID.
               item.SetCharIndex(-1);
               item.PreSetProperty();
               characterList.Add(item);

          }
     }

     /// <summary>
     /// 캐릭터 리스트 정보 새로고침 함수
     /// </summary>
     public void RefreshScrollItem_Char()
     {
          //Disply Model List
          List<PlayerData.UserCharacterItem> UserCharaterList = PlayerData.instance.GetUserCharacterList();
          // Owned characters are sorted ascending by the table's Sort field, then placed first.
          // For example, owning the characters with Sort 3 and 1 out of five gives the order [1,
          // 3] for the first two entries.
          UserCharaterList.Sort((A , B) => 
          {
               int a = MonoSingleton<ItemTableMgr>.instance.GetItemData(A.ItemId).Sort; 
               int b = MonoSingleton<ItemTableMgr>.instance.GetItemData(B.ItemId).Sort; 
               if (a > b)
               {
                    return 1;
               }
               else if (a < b)
               {
                    return -1;
               }
               else
               {
                    return 0;
               }
          
          });
          int refreshcount = 0;
          // Each owned character fills the next entry and counts toward refreshcount, which is
          // where the unowned characters continue.
          for (int i = 0; i < UserCharaterList.Count; ++i)
          {
               characterList[i].SetCharIndex(UserCharaterList[i].ItemId);
               characterList[i].SetHasCharacter(true);
               if (characterList[i].sp_img_CharIcon != null)
               {
                    characterList[i].SetCharIndex(UserCharaterList[i].ItemId);
                    characterList[i].SelectCharacter();
               }
               refreshcount++;
          }



          // Walks Sort values 0, 1, 2 and so on, and appends each character the player does not
          // own. Continuing the example, the unowned Sorts 0, 2 and 4 fill entries 2 to 4, giving
          // [1, 3, 0, 2, 4].
          for (int i = 0; i < MonoSingleton<ItemTableMgr>.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Character).Count; ++i)
          {
               ItemInfo Info = MonoSingleton<ItemTableMgr>.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Character).Find(item => item.Sort == i);
               if (Info == null)
               {
                    CLog.Log("Item Docs " + i + " Character Info Null ! ");
                    // If no table character has Sort equal to i, filling stops here, and any
                    // remaining entries keep their previous assignment.
                    return;
               }

               PlayerData.UserCharacterItem UserBuddyInfo = MonoSingleton<PlayerData>.instance.GetUserCharacterList().Find(item => item.ItemId == Info.ItemId);

               if (UserBuddyInfo == null)
               {
                    characterList[refreshcount].SetCharIndex(Info.ItemId);
                    characterList[refreshcount].SetHasCharacter(false);
                    if (characterList[refreshcount].sp_img_CharIcon != null)
                    {
                         characterList[refreshcount].SetCharIndex(Info.ItemId);
                         characterList[refreshcount].SelectCharacter();
                    }
                    refreshcount++;
               }

          }
     }

     /// <summary>
     /// 캐릭터 아이템 알람 State 변경
     /// </summary>
     /// <param name="index"></param>
     /// <param name="state"></param>
     public void RefreshSetCharacterItemAlarm(int index, bool state)
     {
          // index is a position in characterList, not a character item ID.
          characterList[index].sp_obj_ItemAlarm.SetActive(state);
     }

     /// <summary>
     /// Scrolls the character list so the shown character is at the left edge. The move happens
     /// once per RefreshScroll cycle, so manual scrolling is not overridden by later refreshes.
     /// </summary>
     private void SetScrollSetting()
     {
          if (RefreshScroll == true)
               return;
          RefreshScroll = true;
          int leftPadding = sp_obj_CharHolder.GetComponent<GridLayoutGroup>().padding.left;
          // One step is cell width plus horizontal spacing. The left padding is read only for the
          // log line.
          float cellRatio = sp_obj_CharHolder.GetComponent<GridLayoutGroup>().cellSize.x + sp_obj_CharHolder.GetComponent<GridLayoutGroup>().spacing.x;

          int basePos = characterList.FindIndex(item => item.m_MyCharIndex == characterIndex);
          Debug.Log(string.Format("size - {0}, padding - {1}", cellRatio, leftPadding));

          // Example: a 200 cell with 10 spacing gives a 210 step. A character at position 3 moves
          // the holder to x = -630.
          float cellSize = cellRatio * basePos;
          Vector2 pos = new Vector2(0f, sp_obj_CharHolder.transform.localPosition.y);
          pos.x = -cellSize;
          // In the last five entries, a left-aligned offset would scroll past the end. The
          // ScrollRect is pinned to its right end instead; for example, with 10 entries this
          // applies from position 5 on.
          if (characterList.Count - 5 <= basePos)
          {
               // The ScrollRect is expected two levels above the holder.
               ScrollRect scroll = sp_obj_CharHolder.transform.parent.parent.GetComponent<ScrollRect>();
               scroll.horizontalNormalizedPosition = 1f;
          }
          else
          {
               sp_obj_CharHolder.transform.localPosition = pos;
          }

     }
     #endregion

     #region CharacterSkill
     /// <summary>
     /// Reuses existing skill entries and creates new ones only when the shown character has more
     /// skills than there are entries. When there are fewer skills, the extra entries are hidden
     /// instead of destroyed.
     /// </summary>
     public void RefreshScrollItem_CharSkill()
     {
          #region ItemInfo
          SkillInfo skill = MonoSingleton<ItemTableMgr>.instance.GetCharacterSkill(characterIndex);
          skill = SortSkillList(skill);
          #endregion

          // Growth path: existing entries are refreshed with the first skills, then new entries
          // are created for the remaining indices.
          if (skillList.Count < skill.SkillList.Count)
          {
               int skillcount = skillList.Count;
               // With zero existing entries there is nothing to refresh, and the loop below
               // creates every entry.
               if (skillcount != 0)
                    RefreshScrollItem_SkillList(skillcount);
               for (int i = skillcount; i < skill.SkillList.Count; ++i)
               {
                    #region SkillItem
                    GameObject prefab = BuildUI.Instance.LoadPrefabFromListOrAB("ListItemSetCharacterSkill", "ListItemSetCharacterSkill");
                    GameObject ListItemSetSkill = Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                    Radical.SetParent(ListItemSetSkill.transform, sp_obj_ItemHolder);
                    ListItemSetSkill.transform.localScale = new Vector3(1f, 1f, 1f);
                    ListItemSetCharacterSkill skillListItem = ListItemSetSkill.GetComponent<ListItemSetCharacterSkill>();
                    skillListItem.PreSetProperty();
                    if (skill.SkillList[i].ItemAbilityData.Ability != null)
                    {
                         skillListItem.SetSkillItemID(characterIndex, skill.SkillList[i].ItemAbilityData.Ability);
                    }
                    else
                    {
                         CLog.LogError("CharSkill Ability is Null");
                    }
                    #endregion
                    skillList.Add(skillListItem);
                    skillList[i].SetSkillIndex(i);
               }
          }
          else if (skillList.Count >= skill.SkillList.Count)
          {
               // The skill count fits in the existing entries, so only that many are refreshed and
               // shown.
               RefreshScrollItem_SkillList(skill.SkillList.Count); //ex 5개인데 2개일 경우 2개만 새로고침 
               for (int i = skill.SkillList.Count; i < skillList.Count; ++i) //ex 5개인데 2개일 경우 2 ~ 5 인덱스 비활성화
               {
                    skillList[i].SetInActive(false);
               }
          }
     }

     /// <summary>
     /// Sorts the SkillInfo's own list in place by descending ItemAbilityId and returns the same
     /// object. For example, IDs 3, 7, 5 become 7, 5, 3. Both skill refresh paths sort this way, so
     /// index i refers to the same skill in each.
     /// </summary>
     private SkillInfo SortSkillList(SkillInfo skillinfo)
     {
          // The comparator returns 1 when the first ID is smaller, which places larger IDs first.
          skillinfo.SkillList.Sort((info1, info2) =>
          {
               int info1AbilityID = info1.ItemAbilityData.ItemAbilityId;
               int info2AbilityID = info2.ItemAbilityData.ItemAbilityId;
               int Compare = 0;
               if (info1AbilityID == info2AbilityID)
                    Compare = 0;
               else
                    Compare = info1AbilityID < info2AbilityID ? 1 : -1;
               return Compare;
          });
          return skillinfo;
     }

     /// <summary>
     /// Rebinds the first count entries to the shown character's skills in sorted order, then
     /// re-enables and reinitialises each one. An entry whose ability is null is only logged and
     /// keeps its old contents.
     /// </summary>
     private void RefreshScrollItem_SkillList(int count)
     {
          #region ItemInfo
          SkillInfo skill = MonoSingleton<ItemTableMgr>.instance.GetCharacterSkill(characterIndex);
          skill = SortSkillList(skill);
          #endregion

          for (int i = 0; i < count; ++i)
          {
               if (skill.SkillList[i].ItemAbilityData.Ability != null)
               {
                    skillList[i].SetSkillItemID(characterIndex, skill.SkillList[i].ItemAbilityData.Ability);
                    skillList[i].SetInActive(true);
                    skillList[i].SetSkillIndex(i);
                    skillList[i].ListInfoInit();

               }
               else
               {
                    CLog.Log("CharSkill Ability Null");
               }
          }
     }
     #endregion

     #region button event
     /// <summary>
     /// Shows the name, grade art, class-upgrade button and limit-break gauge. Grade comes from the
     /// player's copy when the character is owned and from the table otherwise.
     /// </summary>
     public void SetCharacterInfo()
     {
          ItemInfo Info = MonoSingleton<ItemTableMgr>.instance.GetItemData(characterIndex);
          sp_txt_charname.text = Info.Name;
          PlayerData.UserCharacterItem USER_Info = MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(characterIndex);
          if (USER_Info != null)
          {
               StageLobby.instance.SetCharacterGrade_ImageSet_Handler(USER_Info.Grade, true, sp_img_CharGrade, sp_img_Char_name_bar);

               // The upgrade button stays visible up to and including the configured
               // ClassUpgradeLimit grade.
               if (USER_Info.Grade <= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("ClassUpgradeLimit"))
               {
                    sp_obj_UpGrade.SetActive(true);
                    // The upgrade price is looked up by the next grade's key; grade 2 reads config
                    // "Grade_3".
                    int UpgradePrice = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Grade_" + (USER_Info.Grade+1));
                    // The arrow needs strictly more coins than the price, so an exact match does
                    // not show it.
                    sp_obj_ClassUpArrow.SetActive(MonoSingleton<PlayerData>.instance.m_bmoCoin > UpgradePrice);
               }
               else
               {
                    sp_obj_UpGrade.SetActive(false);
                    sp_obj_ClassUpArrow.SetActive(false); // 클래스 업그레이드 최대치 도달했기 때문에 알람이 꺼져 있어야 함
               }
          }
          else
          {
               StageLobby.instance.SetCharacterGrade_ImageSet_Handler(Info.Grade, true, sp_img_CharGrade, sp_img_Char_name_bar);
               sp_obj_UpGrade.SetActive(false);
               sp_obj_ClassUpArrow.SetActive(false);
          }


          #region BreakLimit
          // The gauge restarts at zero and gains 0.2 per limit break, so five breaks fill it. An
          // unowned character shows an empty gauge.
          sp_img_BreakLimit.fillAmount = 0f;
          int curCharlevelLimit = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("DefaultCharacterMaxLevel");
          var sendParam = MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(characterIndex);
          var statinfo = MonoSingleton<ItemTableMgr>.instance.GetCharacterStat(characterIndex);
          if (sendParam != null)
          {
               characterLevel = sendParam.EnhanceLevel;
               for (int i = 0; i < sendParam.NumberBreakLimit; ++i)
               {
                    // curCharlevelLimit adds the configured per-break bonus to the default maximum
                    // level in step with the gauge.
                    sp_img_BreakLimit.fillAmount += 0.2f;
                    curCharlevelLimit += MonoSingleton<ConfigTableMgr>.instance.GetConfigData("PlusCharacterMaxLevelPerBreakLimit");
               }
          }
          #endregion
     }
     #region Visiblity, Button
     /// <summary>
     /// Hides all three purchase buttons, configures the text for the given button, refreshes the
     /// relay UI, writes the banner text and finally re-shows btn with Ison. Passing null only
     /// hides the buttons and refreshes. The local BuyingLimitText string holds the banner argument
     /// and hides the field of the same name, which is the Text component.
     /// </summary>
     public void SetButtonState(GameObject btn, bool Ison = true, bool IsCheckQuestLimit = false)
     {
          sp_obj_PriceBtn.SetActive(false);
          sp_obj_BuyNowBtn.SetActive(false);
          sp_obj_GachaBtn.SetActive(false);

          ItemInfo Info = MonoSingleton<ItemTableMgr>.instance.GetItemData(characterIndex);

          string BuyingLimitText = string.Empty;
          string BuyingText = string.Empty;
          // 70048 is the default banner message and stays in effect unless the buy-now branch
          // without quest limits picks 10262.
          int TextType = 70048;

          isCheckQuest = false;
          // Price button: shows both buttons side by side, the price button at x = 153 and buy-now
          // at x = -153, and sets isCheckQuest so a cash purchase charges ExtractsPrices.
          if (sp_obj_PriceBtn == btn)
          {
               #region Buy Description Setting
               ItemInfo PriceInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(Info.PriceItemId);

               // Price item IDs from 150001 up to, but not including, 200001 are paid with that
               // material, showing its icon, Price and name. Any other ID shows the coin icon, the
               // event-adjusted coin price and the name of item 1.
               if (Info.PriceItemId >= 150001 && Info.PriceItemId < 200001)
               {
                    sp_img_CharacterPiece.transform.gameObject.SetActive(true);
                    sp_obj_BuyCoin.SetActive(false);
                    sp_img_CharacterPiece.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(Info.PriceItemId).Icon);
                    sp_txt_PriceText.text = string.Format("{0:#,##0}", Info.Price);
                    BuyingLimitText = MonoSingleton<ItemTableMgr>.instance.GetItemData(Info.PriceItemId).Name;
               }
               else
               {
                    sp_img_CharacterPiece.transform.gameObject.SetActive(false);
                    sp_obj_BuyCoin.SetActive(true);
                    sp_txt_PriceText.text = string.Format("{0:#,##0}", Info.CoinPricesApplyEventFactor);
                    BuyingLimitText = MonoSingleton<ItemTableMgr>.instance.GetItemData(1).Name;
               }


               #endregion

               sp_obj_BuyNowBtn.SetActive(true);
               sp_txt_BuyNowPriceText.text = string.Format("{0:#,##0}", Info.ExtractsPrices);
               // Only x changes; y and z keep the cached resting values.
               priceBtn_RectT.localPosition = new Vector3(153f, priceBtn_OriginPos.y, priceBtn_OriginPos.z);
               buyNowBtn_RectT.localPosition = new Vector3(-153f, buyNowBtn_OriginPos.y, buyNowBtn_OriginPos.z);
               isCheckQuest = true;
          }
          else if (sp_obj_BuyNowBtn == btn)
          {
               // Buy-now alone returns to its resting position and shows CashPrices, since
               // isCheckQuest was cleared above.
               buyNowBtn_RectT.localPosition = buyNowBtn_OriginPos;
               sp_txt_BuyNowPriceText.text = string.Format("{0:#,##0}", Info.CashPrices);
               BuyingLimitText = MonoSingleton<ItemTableMgr>.instance.GetItemData(2).Name;

               // With open quest limits, the banner argument becomes the quest descriptions joined
               // by commas.
               if (IsCheckQuestLimit == true)
               {
                    List<QuestLimit> queslimit = CheckQuestLimit(Info);

                    BuyingLimitText = string.Empty;
                    for (int i = 0; i < queslimit.Count; ++i)
                    {
                         BuyingLimitText += queslimit[i].QuestInfo.Description;
                         if (i < queslimit.Count - 1)
                              BuyingLimitText += ",";
                    }
               }
               else
               {
                    // Without quest limits, a non-item-2 price shows message 10262 with the
                    // character's level limit.
                    if (Info.PriceItemId != 2)
                    {
                         TextType = 10262;
                         BuyingLimitText = Info.LevelLimit.ToString();
                    }
                    else
                    {
                         TextType = 70048;
                    }
               }
          }
          else if (sp_obj_GachaBtn == btn)
          {
               sp_txt_StageShop.text = LocalizationMgr.GetMessage(10272);
               sp_obj_BuyNowBtn.SetActive(false);
               sp_obj_PriceBtn.SetActive(false);
               sp_obj_GachaBtn.SetActive(true);

               // In gacha mode, only descriptions of quests whose postcondition Id is 0 are added
               // to the banner text.
               if (IsCheckQuestLimit)
               {
                    List<QuestLimit> queslimit = CheckQuestLimit(Info);

                    BuyingLimitText = string.Empty;
                    for (int i = 0; i < queslimit.Count; ++i)
                    {
                         if (queslimit[i].QuestInfo.Postcondition.Id == 0)
                         {
                              BuyingLimitText += queslimit[i].QuestInfo.Description;
                         }
                         if (i < queslimit.Count - 1)
                              BuyingLimitText += ",";
                    }
               }
        
          }
          ActiveRunnerUI();
          // Without quest limits, the text is the localized TextType message with the argument.
          // With limits, the joined descriptions are used as a format string and receive
          // QuestLimitItemCount as {0} when that count is positive.
          if (this.BuyingLimitText != null)
               this.BuyingLimitText.text = !IsCheckQuestLimit ?
              LocalizationMgr.GetMessage(TextType, BuyingLimitText)
              : (Info.QuestLimitItemCount > 0 ? string.Format(BuyingLimitText, Info.QuestLimitItemCount) : BuyingLimitText);
          // Runs after the three buttons were hidden, so only the requested button comes back.
          if (btn != null)
               btn.SetActive(Ison);
     }

     /// <summary>
     /// For an owned character, shows its runner number and highlights its slot. Runner number 0
     /// means it holds no slot, so nothing is highlighted. For an unowned character, the number and
     /// slot buttons are hidden.
     /// </summary>
     public void ActiveRunnerUI()
     {
          PlayerData.UserCharacterItem info = PlayerData.instance.GetUserCharacterList().Find(item => item.ItemId == characterIndex);
          bool IsBuy = false;
          int runnerNum = 0;
          if (info != null)
          {
               sp_txt_RunNumber.text = StageLobby.instance.RunnerText(characterIndex);
               runnerNum = StageLobby.instance.GetRunnernumber(characterIndex);
               // runnerNum counts from 1 and slot indices from 0, so runner 2 highlights slot 1.
               if (runnerNum == 0)
               {
                    sp_obj_RunNumberObj.SetActive(false);
                    RunnerBtnController(-1);
               }
               else
               {
                    RunnerBtnController(runnerNum - 1);
               }
               IsBuy = true;
          }
          // Runs after the branch, so an unowned character, which keeps runnerNum at 0, also hides
          // the number.
          sp_obj_RunNumberObj.SetActive(!(runnerNum == 0));
          sp_obj_RunSelectBtns.SetActive(IsBuy);
     }

     /// <summary>
     /// Fills the three slot icons: slot 0 with the main character and slots 1 and 2 from the relay
     /// list in order. A null relay entry shows the empty placeholder. Slots are indexed up to 2,
     /// so the relay list needs at least two entries, with null for an empty one.
     /// </summary>
     private void RunnerCharacterIcon()
     {
          int m_MainCharacterId = PlayerData.instance.GetCurCharacterID();
          ItemInfo loopInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(m_MainCharacterId);
          // Empty relay slots are stored as null entries, and the icon loop keeps them as null so
          // the slot positions stay aligned.
          List<PlayerData.UserCharacterItem> relayChars = PlayerData.instance.m_RelayCharacterList;
          List<ItemInfo> relayCharItemInfos = new List<ItemInfo>();
          relayCharItemInfos.Add(loopInfo);

          for (int i = 0; i < relayChars.Count; ++i)
          {
               if (relayChars[i] == null)
               {
                    relayCharItemInfos.Add(null);
               }
               else
               {
                    relayCharItemInfos.Add(MonoSingleton<ItemTableMgr>.instance.GetItemData(relayChars[i].ItemId));
               }
          }
          for (int i = 0; i < RunnerSelected.Count; ++i)
          {
               if(relayCharItemInfos[i] == null)
               {
                    RunnerSelectEmpty[i].SetActive(true);
                    RunnerSelectImg[i].SetActive(false);
               }
               else
               {
                    RunnerSelectEmpty[i].SetActive(false);
                    RunnerSelectImg[i].SetActive(true);
                    // Slot icons use the item's icon name with the "nr" suffix.
                    RunnerSelectImg[i].GetComponent<Image>().sprite = MonoSingleton<DataMgr>.instance.GetSprite(relayCharItemInfos[i].Icon + "nr");
               }
          }
     }

     /// <summary>
     /// Clears every slot's selected marker, marks index (-1 marks none), then redraws the icons.
     /// RunnerCharacterIcon runs last, so its per-slot image visibility is what remains.
     /// </summary>
     private void RunnerBtnController(int index)
     {
          for (int i = 0; i < RunnerSelected.Count; ++i)
          {
               RunnerSelected[i].SetActive(false);
               RunnerSelectImg[i].SetActive(true);
          }
          if (index != -1)
          {
               RunnerSelected[index].SetActive(true);
               RunnerSelectImg[index].SetActive(false);
          }

          RunnerCharacterIcon();
     }
     #endregion

     /// <summary>
     /// Moves the 3D model to id and refreshes the purchase banner and buddy buttons. The banner
     /// reads the stage's characterIndex, not id.
     /// </summary>
     public void ChageCharacter(int id)
     {
          Active_CharacterController.SetCharacterIndex(id);
          SetCharacterBuyingLimit();
          SetBuddyBtnState(id);
     }

     /// <summary>
     /// Same as ChageCharacter without the buddy buttons; IsOff is not read.
     /// </summary>
     public void OffCharacter(bool IsOff, int id)
     {
          Active_CharacterController.SetCharacterIndex(id);
          SetCharacterBuyingLimit();
     }

     /// <summary>
     /// Picks which purchase button and banner to show. An owned character hides the banner and
     /// shows nothing more. Otherwise the order is: price item 2 leads to buy-now, an OnlyGacha
     /// quest-limit type leads to the gacha button, player level under the limit with a
     /// non-material price or any uncleared quest limit leads to buy-now, and everything else leads
     /// to the price button.
     /// </summary>
     private void SetCharacterBuyingLimit()
     {
          ItemInfo Info = MonoSingleton<ItemTableMgr>.instance.GetItemData(characterIndex);
          int index_levelLimit = Info.LevelLimit;

          // The linear search stops at the first owned copy.
          foreach (PlayerData.UserCharacterItem UserBuddyInfo in MonoSingleton<PlayerData>.instance.GetUserCharacterList())
          {
               if (characterIndex == UserBuddyInfo.ItemId)
               {
                    BuyingLimitOnOff(false);
                    return;
               }
          }
          BuyingLimitOnOff(true);


          List<QuestLimit> queslimit = CheckQuestLimit(Info);
          bool temp = queslimit.Count > 0 ? true : false;
          // temp ends true only if some limit is uncleared, and false when there are no limits.
          // For example, [cleared, uncleared] sets false then true and stops, while [cleared,
          // cleared] ends false.
          for (int i = 0; i < queslimit.Count; ++i)
          {
               temp = !queslimit[i].IsClear;
               if (temp) break;
          }
          if (Info.PriceItemId == 2)
          {
               SetButtonState(sp_obj_BuyNowBtn, true, temp);
          }

          else if (Info.QuestLimitItemType == ItemTableMgr.ItemInfo_ItemType.OnlyGacha)
          {
               // The gacha button receives temp, so the banner lists the open quests.
               SetButtonState(sp_obj_GachaBtn, true, temp);

          }

          else if ((MonoSingleton<PlayerData>.instance.PlayerLevel < index_levelLimit && (Info.PriceItemId < 150001 || Info.PriceItemId >= 200001)) ||
              (Info.PriceItemId == 2 || temp == true))
          {
               // Reached by a level shortfall with a coin-type price, or by any uncleared quest
               // limit. The price button is not offered in either case.
               SetButtonState(sp_obj_BuyNowBtn, true, temp);
          }
          else
          {
               // Quest limits are cleared (or absent) and the level is high enough, so the coin or
               // material price is offered with no quest text.
               SetButtonState(sp_obj_PriceBtn, true, false);
          }
     }

     /// <summary>
     /// Builds one entry per quest ID in info.QuestLimit that exists in the quest table. IsClear
     /// compares what the player holds with QuestLimitItemCount. Quests with other postcondition
     /// types, or with an unhandled item type, are added with IsClear left false.
     /// </summary>
     private List<QuestLimit> CheckQuestLimit(ItemInfo info)
     {
          List<QuestLimit> QuestLimitList = new List<QuestLimit>();
          for (int i = 0; i < info.QuestLimit.Length; ++i)
          {
               QuestInfo Quest = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(info.QuestLimit[i]);

               if (Quest != null)
               {
                    QuestLimit questlimit = new QuestLimit();
                    questlimit.QuestInfo = Quest;
                    #region QuestLimitCheck_Condition_Division
                    // OnlyGainItem counts the player's copies of the one item named by the
                    // postcondition, checked by that item's type.
                    if (Quest.Postcondition.Type == QuestTableMgr.PostconditionType.OnlyGainItem)
                    {
                         ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(Quest.Postcondition.Id);
                         if (itemInfo == null)
                         {
                              // A postcondition item missing from the table skips the quest
                              // entirely, so it neither blocks nor clears.
                              continue;
                         }
                         switch (itemInfo.ItemType)
                         {
                              case ItemTableMgr.ItemInfo_ItemType.Buddy:
                                   var buddylist = MonoSingleton<PlayerData>.instance.GetUserBuddyList().FindAll(item => item.ItemId == itemInfo.ItemId);
                                   // FindAll returns a list even when nothing matches, so the
                                   // comparison reduces to count >= QuestLimitItemCount. For
                                   // example, 2 copies against a requirement of 3 is not clear.
                                   questlimit.IsClear = buddylist != null && buddylist.Count >= info.QuestLimitItemCount ? true : false;
                                   break;
                              case ItemTableMgr.ItemInfo_ItemType.Character:
                                   var characterlist = MonoSingleton<PlayerData>.instance.GetUserCharacterList().FindAll(item => item.ItemId == itemInfo.ItemId);
                                   questlimit.IsClear = characterlist != null && characterlist.Count >= info.QuestLimitItemCount ? true : false;
                                   break;
                              case ItemTableMgr.ItemInfo_ItemType.Treasure:
                                   // Treasures only count when enhanced to at least the
                                   // postcondition value.
                                   var treasureList = MonoSingleton<PlayerData>.instance.GetUserTreasureList().FindAll(item => item.ItemId == itemInfo.ItemId && item.EnhanceLevel >= Quest.Postcondition.Value);
                                   questlimit.IsClear = treasureList != null && treasureList.Count >= info.QuestLimitItemCount ? true : false;
                                   break;
                              case ItemTableMgr.ItemInfo_ItemType.Material:
                                   PlayerData.UserItem material = MonoSingleton<PlayerData>.instance.GetUserMaterialInfo(itemInfo.ItemId);
                                   // Materials are compared by stack size, not by the number of
                                   // entries.
                                   questlimit.IsClear = material != null && material.Number >= info.QuestLimitItemCount ? true : false;
                                   break;
                              default:
                                   Debug.LogError("invaild item type");
                                   break;
                         }
                    }
                    else if (Quest.Postcondition.Type == QuestTableMgr.PostconditionType.AllGainItem)
                    {
                         // AllGainItem counts across every item of the character's
                         // QuestLimitItemType instead of one specific item.
                         switch (info.QuestLimitItemType)
                         {
                              case ItemTableMgr.ItemInfo_ItemType.Treasure:
                                   var itemList = MonoSingleton<PlayerData>.instance.GetUserTreasureList().FindAll(item => item.EnhanceLevel >= Quest.Postcondition.Value);
                                   questlimit.IsClear = itemList != null && itemList.Count >= info.QuestLimitItemCount ? true : false;
                                   break;
                              case ItemTableMgr.ItemInfo_ItemType.Character:
                                   var charlist = MonoSingleton<PlayerData>.instance.GetUserCharacterList();
                                   questlimit.IsClear = charlist != null && charlist.Count >= info.QuestLimitItemCount ? true : false;
                                   break;
                              case ItemTableMgr.ItemInfo_ItemType.Buddy:
                                   var buddylist = MonoSingleton<PlayerData>.instance.GetUserBuddyList();
                                   questlimit.IsClear = buddylist != null && buddylist.Count >= info.QuestLimitItemCount ? true : false;
                                   break;
                         }
                    }
                    #endregion

                    // The entry is added even when uncleared, so callers see every applicable
                    // quest.
                    QuestLimitList.Add(questlimit);
               }
          }
          return QuestLimitList;
     }

     /// <summary>
     /// Callers must run after OnPopupOpened has cached the banner.
     /// </summary>
     public void BuyingLimitOnOff(bool IsOn)
     {
          BuyingLimit.SetActive(IsOn);
     }

     /// <summary>
     /// Checks the balance for the chosen currency and either offers the matching shop or asks for
     /// confirmation and sends the purchase. On success it refreshes this popup and reports the
     /// purchase.
     /// </summary>
     private void BuyCharacter(ItemTableMgr.ItemInfo_ItemType type)
     {
          long needMoney = 0;
          //GetInfo
          ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(characterIndex);
          long money = 0;
          string shop = string.Empty;

          // Coin purchases use the event-adjusted coin price and the player's coin balance.
          if (type == ItemTableMgr.ItemInfo_ItemType.Coin)
          {
               needMoney = info.CoinPricesApplyEventFactor;
               money = PlayerData.instance.Coin;
               shop = "Gold";
          }
          else if (type == ItemTableMgr.ItemInfo_ItemType.Cash)
          {
               //퀘스트를 클리어 하면 엑스트라 가격 리턴
               if (isCheckQuest)
               {
                    needMoney = info.ExtractsPrices;
               }
               else
               {
                    needMoney = info.CashPrices;
               }
               money = PlayerData.instance.Cash;
               shop = "Diamond";
          }
          else if (type == ItemTableMgr.ItemInfo_ItemType.Material) // character piece
          {
               // Material purchases count the held stack of the price item; a missing stack counts
               // as 0.
               PlayerData.UserItem mat = PlayerData.instance.GetUserMaterialList().Find(item => item.ItemId == info.PriceItemId);
               if (mat != null)
               {
                    money = mat.Number;
               }
               needMoney = info.Price;
               // From here the material purchase goes through as Coin, so the server call, popup
               // names and analytics all see Coin.
               type = ItemTableMgr.ItemInfo_ItemType.Coin;
               // The draw shop is offered only when Version_Client is 3 or higher. Otherwise shop
               // stays empty and the shortage popup has a single button.
               if(GameDefine.Version_Client >= 3)
               {
                    shop = "Draw";
               }
          }

          // Shortage: shop "Gold" or "Diamond" gives message 50025, "Draw" gives 50096, and no
          // shop gives the one-button message 50044.
          if (needMoney > money)
          {
               int localizeMsgID = 0;
               string popupType = "TwoBtn";
               if (shop == string.Empty)
               {
                    localizeMsgID = 50044;
                    popupType = "OneBtn";
               }
               else if (shop == "Draw")
               {
                    localizeMsgID = 50096;
               }
               else
               {
                    localizeMsgID = 50025;
               }

               // The currency name comes from the price item when shop is empty, otherwise from
               // the item whose ID is (int)type + 1.
               StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", popupType, "Text", LocalizationMgr.GetMessage(localizeMsgID,
                   MonoSingleton<ItemTableMgr>.instance.GetItemData(shop == string.Empty ? info.PriceItemId : (int)type + 1).Name)), str =>
                   {
                        // Yes closes every popup before opening the shop tab, so this popup is
                        // closed too.
                        if (shop != string.Empty && str == "Yes")
                        {
                             StageMgr.instance.CloseAllPopup();
                             StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", shop), str2 =>
                              {
                                   return;
                              });
                        }
                        return;
                   });
               return;
          }

          // Confirmation shows the currency name, the amount with thousands separators (1234567
          // becomes "1,234,567") and the character name.
          StageMgr.instance.OpenPopup("StageBasicPopup",
              UTIL.Hash("Type", "TwoBtn",
              "Text", LocalizationMgr.GetMessage(50026, MonoSingleton<ItemTableMgr>.instance.GetItemData(shop == string.Empty ? info.PriceItemId : (int)type + 1).Name, string.Format("{0:#,##0}", needMoney), info.Name)), str =>
              {
                   if (str == "Yes")
                   {
                        // The currency is sent as the numeric ItemType. Nothing on this page
                        // changes until the server reports success.
                        PlayerDataMgr.instance.BuyCharacter(characterIndex, (int)type, (Packet p, bool success) =>
                     {
                          if (success)
                          {
                               SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "BuyCharacter");
                               string logcurname = string.Empty;
                               // Material purchases were switched to Coin above, so they are
                               // logged as "Coin".
                               if (type == ItemTableMgr.ItemInfo_ItemType.Coin)
                               {
                                    logcurname = "Coin";
                               }
                               else if (type == ItemTableMgr.ItemInfo_ItemType.Cash)
                               {
                                    logcurname = "Cash";
                               }
                               GAHelper.GALogEvent(GAHelper.GAEventCategory.Character, "BuyCharacter", logcurname, characterIndex);

                               //UI Open
                               StageMgr.instance.OpenPopup("StageGachaAndUnLockResult",
                                    UTIL.Hash("Type", info, "Count", 1, "ResultType", "CharacterUnLock", "GachaCharacter", false),
                                    (str2) => { return; });
                               MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(
                                   QuestTableMgr.PostconditionType.CollectCount_Characters, 1, characterIndex, string.Empty, true);

                               MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(
                                   QuestTableMgr.PostconditionType.BuyCharacter, 1, characterIndex, string.Empty, true);

                               // Re-runs the refreshes for a now-owned character: buttons hidden,
                               // banner off, grade and upgrade info, skills, and the saved owned
                               // count.
                               SetButtonState(null);
                               BuyingLimitOnOff(false);
                               SetCharacterInfo();
                               RefreshScrollItem_CharSkill();
                               SaveOldCharacterItemNum();

                               // Buying may raise the character count enough to complete the guide
                               // quest, so that quest is checked right after.
                               CheckSetCharacterGuidQuest();
                          }
                     });
                   }

              });
     }
     #region Check GuidQuest

     /// <summary>
     /// Reports guide quest 60010 as complete to the server, but only if that quest is unlocked,
     /// exists in the guide list, and CheckGuidQuest finds its condition met. The success callback
     /// does nothing.
     /// </summary>
     private void CheckSetCharacterGuidQuest()
     {
          //캐릭터 두번째 짝궁 퀘스트 오픈이 되어 있을 때만 체크한다.
          bool isOpen = PlayerData.instance.CheckOpenLimit(60010);
          if (isOpen)
          {
               // The quest is looked up by ID among the guide-type quests only.
               List<QuestInfo> guidQuestList = MonoSingleton<QuestTableMgr>.instance.GetQuestListByType(QuestTableMgr.Quest_Type.Guide);
               QuestInfo guidQuest = guidQuestList.Find(item => item.Id == 60010);
               if (guidQuest != null)
               {
                    //이미 완료한 퀘스트
                    bool isClear = CheckGuidQuest(guidQuest);
                    // The behaviour record reuses the quest's own postcondition type, ID and
                    // value.
                    if (isClear)
                    {
                         List<UserBehavior> userBehaviorList = new List<UserBehavior>();
                         userBehaviorList.Add(new UserBehavior(
                                                   guidQuest.Postcondition.Type,
                                                   guidQuest.Id,
                                                   guidQuest.Postcondition.Id,
                                                   guidQuest.Postcondition.Value
                                                   ));

                         MonoSingleton<PlayerDataMgr>.instance.UpdateQuest(
                                   userBehaviorList,
                             (Packet p, bool success) =>
                             {
                                  if (success == true)
                                  {

                                  }
                             },
                             true);
                    }
               }
          }
     }

     /// <summary>
     /// Returns false once the quest is already recorded as completable. Otherwise it counts the
     /// main character (if its ID is above 0) plus every non-null relay entry. It returns true for
     /// a guide SelectCharacter quest with postcondition Id 0 once the count reaches the value,
     /// e.g. main plus one relay gives 2, which meets a value of 2.
     /// </summary>
     private bool CheckGuidQuest(QuestInfo Info)
     {
          //이미 완료했는지 데이터에 있는지 체크
          if (MonoSingleton<PlayerData>.instance.IsCompleteAbleQuest(Info.Id))
          {
               return false;
          }
          int count = 0;
          //캐릭터 선택
          int UserCharacterQuestID = MonoSingleton<PlayerData>.instance.GetCurCharacterID();
          if (UserCharacterQuestID > 0)
          {
               count++;
          }

          List<PlayerData.UserCharacterItem> tmpItems_Character = MonoSingleton<PlayerData>.instance.m_RelayCharacterList;
          foreach (PlayerData.UserCharacterItem item in tmpItems_Character)
          {
               if (item != null)
                    count++;
          }

          // All four conditions must hold, so any other quest type or postcondition returns false.
          if ((Info.Postcondition.Type == QuestTableMgr.PostconditionType.SelectCharacter)
              && Info.Type == QuestTableMgr.Quest_Type.Guide
              && Info.Postcondition.Id == 0
              && count >= Info.Postcondition.Value)
          {
               return true;
          }

          return false;
     }
     #endregion
     #endregion

     #region ClikcEvent

     /// <summary>
     /// IsClear defaults to false, so an entry CheckQuestLimit cannot evaluate counts as uncleared.
     /// </summary>
     private struct QuestLimit
     {
          public bool IsClear;
          public QuestInfo QuestInfo;
     }

     /// <summary>
     /// Dispatches on the clicked GameObject's name, after the base class handles the click, so
     /// renaming a button in the prefab disconnects it here.
     /// </summary>
     public override void OnBtnClickEvent(GameObject go)
     {
          base.OnBtnClickEvent(go);
          switch (go.name)
          {
               // Repeats closePopup's cleanup without calling base.closePopup, and also clears
               // StageLobby's close hook.
               case "Button_Close":
                    if (StageMgr.instance.CurPopupName == "StageToast")
                    {
                         StageMgr.instance.CloseCurPopup(true, true);
                    }

                    RefreshScroll = false;
                    OngoingGameDataMgr.instance.InGameResult = false;
                    MonoSingleton<Active_CharacterController>.instance.ClickCharacterListItem = false;
                    StageMgr.instance.CloseCurPopup(true, false);
                    if (PopupCallback != null)
                         PopupCallback("No");
                    StageLobby.m_CloseLobbyPopup = null;
                    StageLobby.instance.BottomLobbyIcon(name, false);
                    break;
               case "sp_obj_PriceBtn":
                    ItemInfo Info = MonoSingleton<ItemTableMgr>.instance.GetItemData(characterIndex);
                    // Uses the same material ID range as SetButtonState, so the charged currency
                    // matches the price shown.
                    if (Info.PriceItemId >= 150001 && Info.PriceItemId < 200001)
                    {
                         BuyCharacter(ItemTableMgr.ItemInfo_ItemType.Material);

                    }
                    else
                    {
                         BuyCharacter(ItemTableMgr.ItemInfo_ItemType.Coin);
                    }

                    break;
               case "sp_obj_BuyNowBtn":
                    BuyCharacter(ItemTableMgr.ItemInfo_ItemType.Cash);
                    break;
               case "sp_obj_GachaBtn":
                    // The banner is hidden before the shop opens.
                    BuyingLimit.SetActive(false);
                    StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", "Draw"), str =>
                         {
                              return;
                         });
                    break;
               case "Button_1st":
                    SelectRelayCharacter(0);
                    break;
               // Relay slots only accept a character while unlocked; the locked overlay makes the
               // click do nothing.
               case "sp_obj_SeletBtnSecond":
                    if (sp_obj_LockRealy2.activeSelf == false)
                         SelectRelayCharacter(1);
                    break;
               case "sp_obj_SeletBtnThird":
                    if (sp_obj_LockRealy3.activeSelf == false)
                         SelectRelayCharacter(2);
                    break;
               // Both buddy buttons share one handler.
               case "Btn_Buddy_Change":
               case "Btn_Buddy_Equip":
                    SetBuddyEquip();
                    break;
               case "Button_BuddyListClose":
                    sp_obj_CharSelect.SetActive(true);
                    sp_obj_BuddyList.SetActive(false);
                    break;
               // The class-up popup only opens for an owned character and receives its current
               // grade.
               case "sp_obj_UpGrade":
                    PlayerData.UserCharacterItem USER_Info = MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(characterIndex);
                    if (USER_Info != null)
                    {
                         StageMgr.instance.OpenPopup("StageCharacterClassUpPopup", UTIL.Hash("CharacterIndex", characterIndex, "Grade", USER_Info.Grade), str =>
                        {
                             return;
                        });
                    }
                    break;
          }
     }
     #region Character Change Relay

     /// <summary>
     /// 캐릭터 릴레이 변경 함수
     /// </summary>
     /// <param name="index"></param>
     private void SelectRelayCharacter(int index)
     {
          // The shown character must be owned, since its ItemId is read right away. ActiveRunnerUI
          // only shows the slot buttons for owned characters.
          PlayerData.UserCharacterItem useritem = PlayerData.instance.GetUserCharacterList().Find(item => item.ItemId == characterIndex);
          int searchindex = PlayerData.instance.m_RelayCharacterList.FindIndex(item => item != null && item.ItemId == useritem.ItemId);

          // The main character cannot also be placed into a relay slot; message 50079 is shown
          // instead.
          if (index > 0 && PlayerData.instance.GetCurCharacterID() == useritem.ItemId)
          {
               StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn",
                    "Text", LocalizationMgr.GetMessage(50079)), str =>
                    {
                         return;
                    });
               return;
          }
          // Clearing the character's old relay slot first keeps it from occupying two slots,
          // including when it becomes the main runner.
          if (searchindex > -1)
               PlayerData.instance.m_RelayCharacterList[searchindex] = null;
          // Relay slot index maps to relay list entry index - 1, e.g. the third slot writes entry
          // 1. StageLobby then gets the unchanged main character.
          if (index > 0)
          {
               PlayerData.instance.m_RelayCharacterList[index - 1] = useritem;
               useritem = PlayerData.instance.GetUserCharacterInfo(PlayerData.instance.GetCurCharacterID());
          }

          // For index 0 the shown character itself becomes the main runner.
          StageLobby.instance.ChoiceCharacter(useritem, index);
     }
     #endregion

     #region Buddy
     /// <summary>
     /// Opens the buddy list with buddies that can be equipped on the shown character, or explains
     /// why there are none. No buddies leads to the shop. When every buddy is evolving or evolved,
     /// or none qualifies, the shop is offered if all buddies are imprinted and the inventory
     /// otherwise.
     /// </summary>
     private void SetBuddyEquip()
     {
          if (sp_obj_BuddyList.activeSelf)
               return;

          var c_BuddyList = PlayerData.instance.GetUserBuddyList();
          // Nothing is owned, so the prompt always points to the shop.
          if (c_BuddyList.Count <= 0)
          {
               OnBuddyShopAndInvenOpened(true);
               return;
          }
          if (CheckBuddyEvolve(c_BuddyList))
          {
               OnBuddyShopAndInvenOpened(CheckBuddyImprinted(c_BuddyList));
               return;
          }

          List<PlayerData.UserBuddyItem> c_BuddyList_Can = new List<PlayerData.UserBuddyItem>();
          for (int i = 0; i < c_BuddyList.Count; ++i)
          {
               // A candidate is not evolving, has no evolve timer running, and is imprinted to the
               // shown character.
               if (c_BuddyList[i].isEvolve == false && c_BuddyList[i].Evolve_time <= 0 && c_BuddyList[i].CharacterId == characterIndex)
                    c_BuddyList_Can.Add(c_BuddyList[i]);
          }
          if (c_BuddyList_Can.Count <= 0)
          {
               OnBuddyShopAndInvenOpened(CheckBuddyImprinted(c_BuddyList));
               return;
          }

          for (int i = 0; i < c_BuddyList_Can.Count; ++i)
          {
               // The pool grows one row at a time, only when more candidates exist than rows.
               if (m_BuddyItemList.GetList().Count <= i)
                    m_BuddyItemList.Add(sp_obj_BuddyHolder, "ListItemSetMyBuddy");
               m_BuddyItemList.GetList()[i].gameObject.SetActive(true);
               m_BuddyItemList.GetList()[i].SetBuddyItem(c_BuddyList_Can[i]);
          }
          // Rows left over from a longer earlier list are hidden, not destroyed.
          for (int i = c_BuddyList_Can.Count; i < m_BuddyItemList.GetList().Count; ++i)
          {
               m_BuddyItemList.GetList()[i].gameObject.SetActive(false);
          }
          sp_obj_CharSelect.SetActive(false);
          sp_obj_BuddyList.SetActive(true);
     }

     /// <summary>
     /// True when every buddy has a CharacterId above 0, and also for an empty list.
     /// </summary>
     private bool CheckBuddyImprinted(List<PlayerData.UserBuddyItem> BuddyList)
     {
          foreach (PlayerData.UserBuddyItem UserBuddyInfo in BuddyList)
          {
               if (UserBuddyInfo.CharacterId <= 0)
               {
                    return false;
               }
          }
          return true;
     }

     /// <summary>
     /// True when no buddy is free of evolution, i.e. each one is evolving or has an evolve timer;
     /// an empty list also gives true.
     /// </summary>
     private bool CheckBuddyEvolve(List<PlayerData.UserBuddyItem> BuddyList)
     {
          foreach (PlayerData.UserBuddyItem UserBuddyInfo in BuddyList)
          {
               if (UserBuddyInfo.isEvolve == false && UserBuddyInfo.Evolve_time <= 0)
               {
                    return false;
               }
          }
          return true;
     }

     /// <summary>
     /// shop true asks with message 50104 and opens the Buddy shop tab on Yes; false asks with
     /// 50105 and opens the Buddy inventory on Yes. Either Yes closes every popup first.
     /// </summary>
     private void OnBuddyShopAndInvenOpened(bool shop)
     {
          string msg0 = LocalizationMgr.GetMessage(50104);
          string msg1 = LocalizationMgr.GetMessage(50105);
          string Msg = (shop) ? msg0 : msg1;
          if (shop)
          {
               StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", Msg), str =>
              {
                   if (str == "Yes")
                   {
                        StageMgr.instance.CloseAllPopup();
                        StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", "Buddy"), str2 =>
                        {
                             return;
                        });
                   }
                   return;
              });
          }
          else
          {
               StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", Msg), str =>
              {
                   if (str == "Yes")
                   {
                        StageMgr.instance.CloseAllPopup();
                        StageMgr.instance.OpenPopup("StageItemInven", UTIL.Hash("Type", "Buddy"), str2 =>
                        {
                             return;
                        });
                   }
                   return;
              });
          }
     }

     #endregion

     #endregion

     #region Save OldCharacterItemNum Function

     /// <summary>
     /// Stores the owned-character count in PlayerPrefs under "OldCharacterItemNum", so the value
     /// persists across sessions.
     /// </summary>
     private void SaveOldCharacterItemNum()
     {
          PlayerPrefs.SetInt("OldCharacterItemNum", PlayerData.instance.GetUserCharacterList().Count);
     }
     #endregion

     #region Character Control
     public Image sp_img_TouchScreen { get; set; }

     public float minSwipeInch = 0.5f;

     /// <summary>
     /// Swipe threshold in screen pixels, measured from where the drag began.
     /// </summary>
     private float minSwipeDistancePixels = 30f;

     /// <summary>
     /// When the popup hides, the banner is turned off and the shown character goes back to the
     /// player's current one, so the next opening without an Id starts there.
     /// </summary>
     void OnDisable()
     {
          if (!isShuttingDown)
          {
               if (BuyingLimit != null)
                    BuyingLimitOnOff(false);
               if (PlayerData.instance != null && PlayerData.instance.GetCurCharacterID() != 0)
               {
                    characterIndex = PlayerData.instance.GetCurCharacterID();
                    Active_CharacterController.SetCharacterIndex(characterIndex);
               }
          }
     }

     /// <summary>
     /// Unity calls OnApplicationQuit before disabling objects on exit, so this flag makes
     /// OnDisable skip its cleanup during quit.
     /// </summary>
     void OnApplicationQuit()
     {
          isShuttingDown = true;
     }
     /// <summary>
     /// True once this drag has changed character, limiting each drag to one change.
     /// </summary>
     bool IsChangeing;
     public void OnBeginDrag(PointerEventData eventData)
     {
          IsChangeing = false;
          // The drag start is the reference point for every distance and direction in OnDrag.
          prevTouchPos = Input.mousePosition;
     }

     Vector2 touchStartPos, prevTouchPos;
     /// <summary>
     /// While the pointer is inside the touch image, the first time it gets farther than the
     /// threshold from the drag start the swipe direction is classified and at most one character
     /// change fires.
     /// </summary>
     public void OnDrag(PointerEventData data)
     {
          Vector2 localPoint = Input.mousePosition;
          // Converts the pointer into the touch image's local space for the Contains test. The
          // distance below still uses raw screen coordinates.
          RectTransformUtility.ScreenPointToLocalPointInRectangle(sp_img_TouchScreen.transform as RectTransform, Input.mousePosition, Camera.main, out localPoint);

          if (IsChangeing == false)
          {
               if (sp_img_TouchScreen.rectTransform.rect.Contains(localPoint))
               {
                    touchStartPos = Input.mousePosition;
                    float swipeDistance = Vector2.Distance(touchStartPos, prevTouchPos);
                    if (swipeDistance > minSwipeDistancePixels)
                    {
                         IsChangeing = true;

                         // Both components are start minus current, so they point back toward
                         // where the drag began.
                         float y = prevTouchPos.y - touchStartPos.y;
                         float x = prevTouchPos.x - touchStartPos.x;
                         float ange = Mathf.Rad2Deg * Mathf.Atan2(x, y);
                         // Rotating by -45 and wrapping gives a 0–360 value. A rightward drag
                         // gives atan2(-d, 0) = -90, then 225, which is Left. A leftward drag
                         // gives 90, then 45, which is Right. Vertical drags give 135 or 315 and
                         // do nothing.
                         ange = (360 + ange - 45) % 360;

                         if (ange < 90)
                         {
                              ControlInput(InputType.Right);
                         }
                         else if (ange < 270 && ange >= 180)
                         {
                              ControlInput(InputType.Left);
                         }
                    }
               }
          }
     }

     public void OnEndDrag(PointerEventData eventData)
     {
     }

     private void ControlInput(InputType input)
     {
          // Swipes are ignored while the game timer is paused.
          if (Timer.IsPause())
               return;
          switch (input)
          {
               case InputType.Left:
                    CharacterChange(true);
                    break;
               case InputType.Right:
                    CharacterChange(false);
                    break;
          }
     }

     /// <summary>
     /// Steps to the nearest character in table Sort order, one lower for left and one higher for
     /// right. At either end nothing matches and nothing changes.
     /// </summary>
     private void CharacterChange(bool IsLeft)
     {
          List<ItemInfo> CharacterList = MonoSingleton<ItemTableMgr>.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Character);
          // Rebuilds the list so slot i holds the character whose Sort is i, or null where none
          // has it. Slot position then equals Sort.
          for (int i = 0; i < CharacterList.Count; ++i)
               CharacterList[i] = MonoSingleton<ItemTableMgr>.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Character).Find(item => item.Sort == i);

          ItemInfo thisInfo = CharacterList.Find(item => item != null && item.ItemId == characterIndex);

          for (int i = 0; i < CharacterList.Count; ++i)
          {
               // Left walks from the last slot back, so the first lower Sort found is the nearest
               // one, e.g. current Sort 2 picks Sort 1. Right walks forward and picks the first
               // higher Sort, e.g. Sort 3.
               int tempindex = IsLeft ? (CharacterList.Count - 1) - i : i;
               if (CharacterList[tempindex] != null)
               {
                    int nextIndex = 0;
                    if (thisInfo.Sort > CharacterList[tempindex].Sort && IsLeft)
                    {
                         nextIndex = CharacterList[tempindex].ItemId;
                    }
                    else if (thisInfo.Sort < CharacterList[i].Sort && !IsLeft)
                    {
                         nextIndex = CharacterList[i].ItemId;
                    }
                    if (nextIndex != 0)
                    {
                         characterIndex = nextIndex;
                         Active_CharacterController.SetCharacterIndex(nextIndex);
                         // Clearing RefreshScroll lets OpenPopupChracter re-centre the list on the
                         // new character.
                         RefreshScroll = false;

                         // If the new character is in the Character_BuyNew notice list, a
                         // Character_Gacha notice is added for it, and the alarm on the list entry
                         // at that Sort position is turned off.
                         int[] pops = UINotificationMgr.instance.GetNoticeNumver(UINotificationMgr.PopUpNoticeType.Character_BuyNew);
                         if (pops != null && pops.ToList().FindIndex(item => item == characterIndex) != -1)
                         {
                              UINotificationMgr.instance.AddNotive(UINotificationMgr.PopUpNoticeType.Character_Gacha, characterIndex);
                              RefreshSetCharacterItemAlarm(tempindex, false);
                         }
                         // Runs the full refresh for the new character, then stops the search.
                         OpenPopupChracter();
                         break;
                    }
               }
          }
     }


     #endregion
}
