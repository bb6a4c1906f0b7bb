/*
 * Shows the lobby result popup for a character unlock, a gacha draw, a buddy purchase or its
 * confirmation, and a character class-up. OnPopupOpened copies the hashtable arguments into
 * fields, resolves the result type, switches the effects and calls SettingUI, which shows one
 * panel group and fills it. Character and buddy gacha reveals run as timed coroutines that fill in
 * their text after the effect plays. Every button closes the popup through StageMgr and reports
 * "No" to PopupCallback; the two confirm buttons first call ClearUI, which hides panels and
 * effects and restores the lobby character. init must run before the first opening because it
 * creates the effect objects, binds obj_BtnCharConfirm and classUpAnim, and sets Instance.
 */
using ElsarixFramework;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageGachaAndUnLockResult : Stage
{
    /// <summary>
    /// Assigned in init, so it refers to the most recently initialised stage.
    /// </summary>
    public static StageGachaAndUnLockResult Instance;

    //---------------- 캐릭터 게임오브젝트 ----------------

    public GameObject sp_obj_Character { get; set; }

    //---------------- Character ----------------
    public Text sp_txt_CharTitle { get; set; }
    public Text sp_txt_CharName { get; set; }
    public Text sp_txt_CharInfo { get; set; }
    public Text sp_txt_CharBtnTitle { get; set; }
    /// <summary>
    /// Passed to StageLobby to position the displayed character in the plain unlock, class-up and
    /// character gacha paths.
    /// </summary>
    private Vector3 CharacterPos = new Vector3(0.02f, 0.3f, 0.17f);

    //----------------Treasure UI----------------
    public GameObject sp_obj_Gacha { get; set; }
    public GameObject sp_obj_Treasure { get; set; }
    public Text sp_txt_TreTitle { get; set; }
    public Image sp_img_Frame { get; set; }
    public Image sp_img_Icon { get; set; }
    public Text sp_txt_TreName { get; set; }
    public Text sp_txt_TreInfo { get; set; }

    //----------------Mystery UI ----------------
    public GameObject sp_obj_Mystery { get; set; }
    public Text sp_txt_MysteryTiTle { get; set; }
    public Image sp_img_ItemIcon { get; set; }
    public Image sp_img_CharIcon { get; set; }
    public Text sp_txt_MysName { get; set; }
    public Text sp_txt_MysCount { get; set; }
    public Text sp_txt_BtnTitle { get; set; }

    /// <summary>
    /// Switched on in SettingGachaResult only for CharacterTreasure items, and filled from the
    /// item's first ability; otherwise it is hidden.
    /// </summary>
    public Image sp_img_NoImPrinting { get; set; }       //노임 경단이 뽑기 이미지

    //----------------Buddy Buy Popup UI----------------
    public GameObject sp_obj_BuddyBuying { get; set; }
    public Text sp_txt_BuddyName { get; set; }
    public Text sp_txt_BuddyTitleInfo { get; set; }
    public Text sp_txt_BuddySkillInfo { get; set; }
    public Text sp_txt_GoldText { get; set; }
    public Text sp_txt_CancleTitle { get; set; }
    public Text sp_txt_ConfirmTitle { get; set; }

    public GameObject sp_obj_MasterBuddy { get; set; }
    public Text sp_txt_MasterTitle { get; set; }
    public Text sp_txt_MasterBuddyName { get; set; }
    public Text sp_txt_OK { get; set; }
    public Text sp_txt_MasterBuddySkillInfo { get; set; }

    public GameObject sp_obj_GachaCharacter { get; set; }
    public Text sp_txt_GachaCharTitle { get; set; }
    public Text sp_txt_GachaCharName { get; set; }
    public Text sp_txt_GachaCharInfo { get; set; }
    //effect//
    private GameObject resultEffect;         // 상자 안의 반짝이 이펙트
    private GameObject GacharesultEffect;    // 기어 도는 이펙트
    private GameObject GetCharacterEffect;   // 아이템 및 캐릭터 획득 이펙트

    /// <summary>
    /// Switched on only by the character and buddy gacha paths, and switched off again by both
    /// confirm buttons.
    /// </summary>
    private GameObject GetGachaEffect;       // 용자 귀환 연출 이펙트
    public GameObject sp_obj_characterInfo { get; set; }
    public Text sp_txt_GachaCharBtnTitle { get; set; }
    public GameObject sp_obj_buddyInfo { get; set; }
    /// <summary>
    /// Bound in init from a child of sp_obj_characterInfo; hidden while the changed-item notice is
    /// pending, so the player cannot confirm before it closes.
    /// </summary>
    private GameObject obj_BtnCharConfirm;

    /// <summary>
    /// Looked up by name in init from the sub-popup canvas; shown only for ClassUp and hidden by
    /// ClearUI.
    /// </summary>
    private ClassUpAnimation classUpAnim;

    //-----------------------------------------------------------

    private ResultType m_ResultType = ResultType.None;
    /// <summary>
    /// Values are matched by name against the hashtable string through Enum.Parse, so renaming a
    /// member breaks callers that pass the old name.
    /// </summary>
    public enum ResultType
    {
        CharacterUnLock,
        Gacha,
        Buddy,
        BuddyBuyPopup,
        ClassUp,
        None
    }

    /// <summary>
    /// Set by whichever buy callback arrives; it is not reset, so an opening without either
    /// callback keeps the previous value.
    /// </summary>
    private ShopType m_ShopType;
    public enum ShopType
    {
        Shop,
        SpecialShop,
    }

    /// <summary>
    /// Must be non-null for every type except None; SettingUI and the result builders dereference
    /// it without checks.
    /// </summary>
    private ItemInfo m_ItemInfo = null;
    /// <summary>
    /// Reused by meaning: a stack count in the mystery text and the changed-item notice, and the
    /// current grade for ClassUp.
    /// </summary>
    private int m_ItemCount;
    /// <summary>
    /// True when the caller asked for Gacha, Buddy or BuddyBuyPopup. It then triggers the
    /// new-character notice and makes ClearUI restore the player's own character.
    /// </summary>
    bool ChangeCharId = false;
    /// <summary>
    /// Ability item id shown by the Buddy result; it is only overwritten when "BuddyAbility" is
    /// present.
    /// </summary>
    private int m_BuddyAbilityId;
    ListItemShop.CallBack BuyCallBack;
    ListItemSpecialShop.CallBack BuySpecialCallBack;

    /// <summary>
    /// Supplies the four ability slots for the buddy gacha reveal; it is only overwritten when
    /// "BuddyInfo" is present.
    /// </summary>
    PlayerData.UserBuddyItem m_buddyInfo = null;

    private int m_ChangeID = 0;     // 획득한 캐릭터가 이미 보유중일 때 변경된 아이템 ID.

    /// <summary>
    /// Not reset per opening, so it keeps the last value passed under "GachaCharacter".
    /// </summary>
    private bool GachaCharater = false;

    //-----------------------------------------------------------

    #region LifeCycle Function
    public override void init()
    {
        // Each effect is created once at a fixed offset with unit scale; its prefab name comes
        // from the string config table.
        resultEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("CharBuyResultEffect"), new Vector3(1, 3.5f, 1), Vector3.one);
        GacharesultEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("GachaResultEffect"), new Vector3(1, 16.21f, 1), Vector3.one);
        GetCharacterEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("CharGetEffect"), new Vector3(1, 16f, 1), Vector3.one);

        GetGachaEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("FX_Master_Gacha", new Vector3(1, 16, 1), Vector3.one);
        // The confirm button must already be bound here, because the character gacha coroutine
        // toggles it later.
        obj_BtnCharConfirm = sp_obj_characterInfo.transform.FindChild("Button_CharConfirm").gameObject;

        // Set after the effects exist, so code reaching the stage through Instance finds them
        // created.
        Instance = this;
        LocalInit();

        classUpAnim = GameObject.Find("d10_SubUIPopupCanvas").transform.FindChild("SubUICharacterClassUp").GetComponent<ClassUpAnimation>();
    }

    /// <summary>
    /// Only keys that are present overwrite the fields. m_ChangeID and the two buy callbacks are
    /// cleared first, so they never leak into the next opening.
    /// </summary>
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        m_ChangeID = 0;
        if (hash.ContainsKey("Type"))
        {
            m_ItemInfo = (ItemInfo)hash["Type"];
        }

        if (hash.ContainsKey("BuddyInfo"))
        {
            m_buddyInfo = (PlayerData.UserBuddyItem)hash["BuddyInfo"];
        }

        if (hash.ContainsKey("Count"))
        {
            m_ItemCount = (int)hash["Count"];
        }
        if (hash.ContainsKey("BuddyAbility"))
        {
            m_BuddyAbilityId = (int)hash["BuddyAbility"];
        }
        BuyCallBack = null;
        if (hash.ContainsKey("BuyCallback"))
        {
            BuyCallBack = (ListItemShop.CallBack)hash["BuyCallback"];
            // The special-shop check runs after this one, so if both callbacks are supplied
            // SpecialShop wins.
            m_ShopType = ShopType.Shop;
        }
        BuySpecialCallBack = null;
        if (hash.ContainsKey("BuySpecialCallBack"))
        {
            BuySpecialCallBack = (ListItemSpecialShop.CallBack)hash["BuySpecialCallBack"];
            m_ShopType = ShopType.SpecialShop;
        }
        if (hash.ContainsKey("GachaCharacter"))
        {
            GachaCharater = (bool)hash["GachaCharacter"];
        }

        if (hash.ContainsKey("ChangeID"))
        {
            m_ChangeID = (int)hash["ChangeID"];
        }

         // The name check keeps Enum.Parse from throwing on an unknown string. The canvas sort
         // order is reset even when the parsed type is None.
         if (hash.ContainsKey("ResultType") && TangentFramework.Utils.IsEnumParseName(typeof(ResultType), hash["ResultType"].ToString()))
         {
             m_ResultType = (ResultType)Enum.Parse(typeof(ResultType), hash["ResultType"].ToString());
             if (m_ResultType != ResultType.None)
             {
                 // ChangeCharId is worked out from the requested type before the override below. A
                 // character item requested as Gacha therefore becomes CharacterUnLock with
                 // ChangeCharId still true.
                 ChangeCharId = m_ResultType != ResultType.CharacterUnLock && m_ResultType != ResultType.ClassUp ? true : false;
                 // Any character-type item except a class-up is shown on the unlock panel,
                 // whatever type the caller asked for.
                 if (m_ItemInfo != null && m_ItemInfo.ItemType == ItemTableMgr.ItemInfo_ItemType.Character && m_ResultType != ResultType.ClassUp)
                 {
                     m_ResultType = ResultType.CharacterUnLock;
                 }
                 // These flags can be overridden by SettingUI; the character gacha branch switches
                 // all three off again.
                 GacharesultEffect.SetActive(m_ResultType == ResultType.Gacha);
                 GetCharacterEffect.SetActive(m_ResultType == ResultType.CharacterUnLock || m_ResultType == ResultType.ClassUp);
                 resultEffect.SetActive(m_ResultType == ResultType.CharacterUnLock || m_ResultType == ResultType.ClassUp);

                 SettingUI();
                 // Writing None back into the caller's hashtable means a second opening with the
                 // same table skips the UI build.
                 hash["ResultType"] = ResultType.None.ToString();
                 MonoSingleton<PlayerData>.instance.ActiveAnimation(false);
             }
             BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
         }
    }

    protected override void setVariable()
    {
    }

    /// <summary>
    /// Buttons are told apart by GameObject name, so the names in the prefab must match these cases
    /// exactly.
    /// </summary>
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_GachaConfirm":
                GetGachaEffect.SetActive(false);

                ClearUI();
                // Gacha confirm closes with both flags true, while character confirm below passes
                // false as the second flag.
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;
            case "Button_CharConfirm":
                GetGachaEffect.SetActive(false);

                ClearUI();
                // Clears the flag set when the character was put on display, before the popup
                // closes.
                Active_CharacterController.CharacterGachaUnLock = false;
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;
            // Runs whichever buy callbacks were passed for this opening; both run if both were
            // supplied. The popup closes afterwards.
            case "Button_OK":
                if (BuyCallBack != null)
                {
                    BuyCallBack();
                }

                if( BuySpecialCallBack != null )
                {
                    BuySpecialCallBack();
                }
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;
            // Closes without running a buy callback or calling ClearUI directly.
            case "Button_Cancel":
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;
            default:
                break;
        }
    }
    #endregion

    /// <summary>
    /// Fills the fixed labels once from init; SettingUI and SetBuddyBuying later overwrite
    /// sp_txt_CharTitle and sp_txt_BuddyTitleInfo for each opening.
    /// </summary>
    private void LocalInit()
    {
        sp_txt_TreTitle.text = LocalizationMgr.GetMessage(10373);
        sp_txt_MysteryTiTle.text = LocalizationMgr.GetMessage(10374);
        sp_txt_BtnTitle.text = LocalizationMgr.GetMessage(50033);

        sp_txt_CharTitle.text = LocalizationMgr.GetMessage(10234);
        sp_txt_CharBtnTitle.text = LocalizationMgr.GetMessage(50033);

        sp_txt_BuddyTitleInfo.text = LocalizationMgr.GetMessage(50100);
        sp_txt_CancleTitle.text = LocalizationMgr.GetMessage(10001);
        sp_txt_ConfirmTitle.text = LocalizationMgr.GetMessage(10000);

        sp_txt_OK.text = LocalizationMgr.GetMessage(10000);

        sp_txt_GachaCharBtnTitle.text = LocalizationMgr.GetMessage(50033);
    }

    /// <summary>
    /// Each case shows its own panel and hides the other groups, so results from an earlier opening
    /// do not stay visible.
    /// </summary>
    private void SettingUI()
    {
        switch (m_ResultType)
        {
            case ResultType.CharacterUnLock:
                sp_obj_Gacha.SetActive(false);
                sp_obj_BuddyBuying.SetActive(false);
                sp_obj_MasterBuddy.SetActive(false);
                // The gacha path hides the character panel and every result effect and plays only
                // GetGachaEffect. The character details appear later, from CharacterGachaEffect.
                if(GachaCharater)
                {
                    sp_txt_GachaCharTitle.text = LocalizationMgr.GetMessage(10234);
                    sp_obj_Character.SetActive(false);

                    GacharesultEffect.SetActive(false);
                    GetCharacterEffect.SetActive(false);
                    resultEffect.SetActive(false);
                    GetGachaEffect.SetActive(true);
                    sp_obj_characterInfo.SetActive(false);

                    StartCoroutine(CharacterGachaEffect(GetGachaEffect));
                }
                else
                {
                    sp_txt_CharTitle.text = LocalizationMgr.GetMessage(10234);

                    sp_obj_GachaCharacter.SetActive(false);
                    sp_obj_Character.SetActive(true);
                    GetGachaEffect.SetActive(false);
                    // The plain unlock shows the character at once, using the same controller
                    // calls the gacha coroutine makes after its delay.
                    Active_CharacterController.SetCharacterIndex(m_ItemInfo.ItemId);
                    Active_CharacterController.CharacterGachaUnLock = true;
                    StageLobby.instance.setPosition_displayedCharacterParent_Handler(CharacterPos);
                    if (ChangeCharId)
                    {
                        // The new-character notice is queued only when the caller asked for a
                        // non-unlock type, as in the Gacha example above.
                        UINotificationMgr.instance.AddNotive(UINotificationMgr.PopUpNoticeType.Character_BuyNew, m_ItemInfo.ItemId);
                    }
                    SettingCharacterResult();
                }
                break;
            case ResultType.Buddy:
                // Shows the bought buddy through the character controller and reuses the character
                // panel for its name and ability text.
                MonoSingleton<Active_CharacterController>.instance.ShowBuyBuddyShop(m_ItemInfo.ItemId);
                sp_txt_CharTitle.text = LocalizationMgr.GetMessage(10390);

                sp_obj_BuddyBuying.SetActive(false);
                sp_obj_Character.SetActive(true);
                sp_obj_Gacha.SetActive(false);
                sp_obj_MasterBuddy.SetActive(false);
                sp_obj_GachaCharacter.SetActive(false);
                SettingBuddyResult(m_BuddyAbilityId);
                break;

            // A confirmation panel before buying: Button_OK runs the buy callback, and
            // Button_Cancel closes without buying.
            case ResultType.BuddyBuyPopup:
                MonoSingleton<Active_CharacterController>.instance.ShowBuyBuddyShop(m_ItemInfo.ItemId);
                sp_obj_BuddyBuying.SetActive(true);
                sp_obj_Gacha.SetActive(false);
                sp_obj_Character.SetActive(false);
                sp_obj_MasterBuddy.SetActive(false);
                sp_obj_GachaCharacter.SetActive(false);
                SetBuddyBuying();
                break;
            case ResultType.Gacha:
                sp_obj_Gacha.SetActive(true);
                sp_obj_Character.SetActive(false);
                sp_obj_BuddyBuying.SetActive(false);
                sp_obj_MasterBuddy.SetActive(false);
                sp_obj_GachaCharacter.SetActive(false);
                SettingGachaResult();
                break;
            // m_ItemCount is the current grade. A count of 2 calls SetGrade(2) and sets NextGrade
            // to 3.
            case ResultType.ClassUp:
                classUpAnim.gameObject.SetActive(true);
                sp_obj_Gacha.SetActive(false);
                sp_obj_BuddyBuying.SetActive(false);
                sp_obj_MasterBuddy.SetActive(false);

                sp_txt_CharTitle.text = LocalizationMgr.GetMessage(70053);

                sp_obj_GachaCharacter.SetActive(false);
                sp_obj_Character.SetActive(true);
                GetGachaEffect.SetActive(false);
                Active_CharacterController.SetCharacterIndex(m_ItemInfo.ItemId);
                Active_CharacterController.CharacterGachaUnLock = true;
                StageLobby.instance.setPosition_displayedCharacterParent_Handler(CharacterPos);
                classUpAnim.SetGrade(m_ItemCount);
                classUpAnim.NextGrade = m_ItemCount + 1;
                SettingCharacterResult();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fills the name and description on the character panel; a null or empty description shows an
    /// empty line.
    /// </summary>
    private void SettingCharacterResult()
    {
        sp_txt_CharName.text = m_ItemInfo.Name;
        if (!string.IsNullOrEmpty(m_ItemInfo.Description))
        {
            sp_txt_CharInfo.text = m_ItemInfo.Description;
        }
        else
        {
            sp_txt_CharInfo.text = string.Empty;
        }
    }

    /// <summary>
    /// Shows the buddy name and, if the ability item has abilities, its first ability's Value2
    /// scaled by 0.01 through RoundValue with 3. For example, a Value2 of 1250 gives "… 12.5 %". A
    /// missing item leaves the info text empty.
    /// </summary>
    private void SettingBuddyResult(int gainAbilityitemId)
    {
        sp_txt_CharName.text = m_ItemInfo.Name;
        ItemInfo abilityItemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(gainAbilityitemId);
        if (abilityItemInfo != null && abilityItemInfo.ListItemAbility.Count > 0)
        {
            ItemAbilityValueInfo tempValueInfo = abilityItemInfo.ListItemAbility[0].GetAbilityValueInfo();
            string desc = string.Format("{0} : {1} {2} %",
                          LocalizationMgr.GetMessage(11340),
                          abilityItemInfo.ListItemAbility[0].Ability.Name,
                          TangentFramework.Utils.RoundValue((tempValueInfo.Value2 * 0.01f),3));
            sp_txt_CharInfo.text = desc;
        }
        else
        {
            sp_txt_CharInfo.text = string.Empty;
        }
    }

    /// <summary>
    /// Chooses the gacha sub-panel by item type: treasure panel, master-buddy reveal, or the
    /// mystery panel for everything else.
    /// </summary>
    private void SettingGachaResult()
    {
        switch (m_ItemInfo.ItemType)
        {
            case ItemTableMgr.ItemInfo_ItemType.Treasure:
                sp_obj_Mystery.SetActive(false);
                sp_obj_MasterBuddy.SetActive(false);
                StageLobby.instance.SetIcon_ItemIconColorSet_Handler(m_ItemInfo.Grade, sp_img_Frame, sp_txt_TreName, m_ItemInfo.ItemId);
                sp_txt_TreName.text = m_ItemInfo.Name;
                sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(m_ItemInfo.Icon);
                sp_txt_TreInfo.text = m_ItemInfo.Description;
                sp_obj_Treasure.SetActive(true);

                #region 노임경단이일때 이미지 예외처리

                // For CharacterTreasure items this assumes at least one ability entry and uses the
                // first one for the extra image.
                if (m_ItemInfo.InGameItemType == TomInGameObject.TYPE.CharacterTreasure)
                {
                    sp_img_NoImPrinting.sprite = MonoSingleton<ItemTableMgr>.instance.GetRunnerTreasureCharIcon(m_ItemInfo.ListItemAbility[0].Ability);
                    sp_img_NoImPrinting.gameObject.SetActive(true);
                }
                else
                    sp_img_NoImPrinting.gameObject.SetActive(false);
                #endregion

                break;
            // A buddy draw replaces the whole gacha panel with the master-buddy panel. The buddy
            // details stay hidden until MasterBuddyGachaEffect shows them.
            case ItemTableMgr.ItemInfo_ItemType.Buddy:
                sp_obj_Treasure.SetActive(false);
                sp_obj_Mystery.SetActive(false);
                sp_obj_Gacha.SetActive(false);
                GacharesultEffect.SetActive(false);
                sp_obj_MasterBuddy.SetActive(true);
                sp_obj_buddyInfo.SetActive(false);
                GetGachaEffect.SetActive(true);

                StartCoroutine(MasterBuddyGachaEffect(GetGachaEffect));
                break;
            default:
                sp_obj_Treasure.SetActive(false);
                sp_obj_MasterBuddy.SetActive(false);
                // Ids from 150001 up to but not including 200001 use the character icon slot. For
                // example, 150001 does, while 200001 falls to the item icon slot.
                if (m_ItemInfo.ItemId >= 150001 && m_ItemInfo.ItemId < 200001)
                {
                    sp_img_CharIcon.gameObject.SetActive(true);
                    sp_img_ItemIcon.gameObject.SetActive(false);

                    sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(m_ItemInfo.Icon);
                }
                else
                {
                    sp_img_CharIcon.gameObject.SetActive(false);
                    sp_img_ItemIcon.gameObject.SetActive(true);

                    sp_img_ItemIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(m_ItemInfo.Icon);
                }
                StageLobby.instance.SetIcon_ItemIconColorSet_Handler(m_ItemInfo.Grade, sp_img_Frame, sp_txt_MysName, m_ItemInfo.ItemId);
                sp_txt_MysName.text = m_ItemInfo.Name;
                // The count line is built from a localized message with m_ItemCount as its
                // argument.
                sp_txt_MysCount.text = LocalizationMgr.GetMessage(10216, m_ItemCount);
                sp_obj_Mystery.SetActive(true);
                break;
        }
    }

    //캐릭터 가챠 연출용  Coroutine 
    IEnumerator CharacterGachaEffect(GameObject effect)
    {
        // The timeline is: the effect starts, the box-open sound plays at 2 s, and the character
        // details appear at 2.5 s. If a changed item exists, its notice opens 2 s later.
        sp_obj_GachaCharacter.SetActive(true);
        effect.SetActive(true);

        ParticleSystem particleEffect = effect.GetComponent<ParticleSystem>();
        particleEffect.Play();//연출 발동 

        yield return new WaitForSeconds(2);
        SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "GachaBoxOpen");

        //사운드 재생 0.5초 후 캐릭터 정보를 보여줌 
        yield return new WaitForSeconds(0.5f);
        sp_obj_characterInfo.SetActive(true);

        // Puts the drawn character on display only now, so it appears together with its details
        // and not during the effect.
        Active_CharacterController.SetCharacterIndex(m_ItemInfo.ItemId);
        Active_CharacterController.CharacterGachaUnLock = true;
        StageLobby.instance.setPosition_displayedCharacterParent_Handler(CharacterPos);
        if (ChangeCharId)
        {
            UINotificationMgr.instance.AddNotive(UINotificationMgr.PopUpNoticeType.Character_BuyNew, m_ItemInfo.ItemId);
        }

        sp_txt_GachaCharName.text = m_ItemInfo.Name;
        sp_txt_GachaCharInfo.text = m_ItemInfo.Description;

        obj_BtnCharConfirm.SetActive(true);

        // m_ChangeID stays 0 unless the caller passed "ChangeID". When the changed item resolves,
        // confirming waits for the one-button notice.
        if (m_ChangeID > 0)
        {
            ItemInfo changeItemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(m_ChangeID);
            if (changeItemInfo != null)
            {
                obj_BtnCharConfirm.SetActive(false);

                yield return new WaitForSeconds(2);
                string text = LocalizationMgr.GetMessage(12316, changeItemInfo.Name, m_ItemCount);
                // The notice's callback shows the confirm button again, so the player must close
                // the notice before leaving the result.
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", text),
                    new Action<string>((str) =>
                    {
                        obj_BtnCharConfirm.SetActive(true);
                    }), false);
            }
        }
    }

    //노임, 버디 가챠 연출용 Coroutine
    IEnumerator MasterBuddyGachaEffect(GameObject effect)
    {
        // Uses the same 2 s and 0.5 s timing as the character reveal, then shows the buddy and its
        // four ability slot lines.
        effect.SetActive(true);

        ParticleSystem particleEffect = effect.GetComponent<ParticleSystem>();
        particleEffect.Play();//연출 발동 

        yield return new WaitForSeconds(2);
        SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "GachaBoxOpen");

        //사운드 재생 0.5초 후 버디 정보를 보여줌 
        yield return new WaitForSeconds(0.5f);

        MonoSingleton<Active_CharacterController>.instance.ShowBuyBuddyShop(m_ItemInfo.ItemId);

        sp_obj_buddyInfo.SetActive(true);
        sp_txt_MasterBuddyName.text = m_ItemInfo.Name;
        sp_txt_MasterTitle.text = LocalizationMgr.GetMessage(12313);
        sp_obj_MasterBuddy.SetActive(true);

        if (m_buddyInfo != null)
        {           
            // The text is cleared before the four slots are added, so lines from an earlier
            // opening do not pile up; each slot line ends in a newline.
            sp_txt_MasterBuddySkillInfo.text = string.Empty;

            sp_txt_MasterBuddySkillInfo.text += SetAbilityData(m_buddyInfo, m_buddyInfo.Level0_AbilityID, 0);
            sp_txt_MasterBuddySkillInfo.text += SetAbilityData(m_buddyInfo, m_buddyInfo.Level1_AbilityID, 1);
            sp_txt_MasterBuddySkillInfo.text += SetAbilityData(m_buddyInfo, m_buddyInfo.Level2_AbilityID, 2);
            sp_txt_MasterBuddySkillInfo.text += SetAbilityData(m_buddyInfo, m_buddyInfo.Level3_AbilityID, 3);
        }
        else
        {
            sp_txt_MasterBuddySkillInfo.text = "Null Reference Exception : Buddy Info";
        }
    }

    /// <summary>
    /// Builds one text line for an ability slot. An unknown item, an item with no abilities, or the
    /// slot checkEvolve flags gets the locked message with message 11348 in place of the ability.
    /// </summary>
    private string SetAbilityData(PlayerData.UserBuddyItem BuddyData, int abilityItemid, int curlevel, bool basebuddyAbility = false)
    {
        string str = string.Empty;
        ItemInfo abilityItemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(abilityItemid);
        // Slots 3 and above use message 11339, and lower slots use message 11318; the same code
        // serves the locked and unlocked forms.
        int unlockMsgCode = curlevel >= 3 ? 11339 : 11318;

        if (abilityItemInfo != null && abilityItemInfo.ListItemAbility.Count > 0 && !checkEvolve(BuddyData, curlevel))
        {
            ItemAbilityValueInfo tempValueInfo = abilityItemInfo.ListItemAbility[0].GetAbilityValueInfo();
            // Percent abilities are scaled: a Value2 of 1250 shows 12.5. Other abilities show
            // Value2 unchanged.
            float  value2 = tempValueInfo.UseAblePercent == 1 ? TangentFramework.Utils.RoundValue((tempValueInfo.Value2 * 0.01f),3) : tempValueInfo.Value2;

            // The four calls in this file leave this false, so the master and soulmate bonus below
            // is not applied to the reveal text.
            if (basebuddyAbility)
            {
                bool IsMaster = MonoSingleton<PlayerData>.instance.IsBuddyMaster(BuddyData.UID);
                bool IsSoulmate = BuddyData.IsSoulMate;
                value2 = TangentFramework.Utils.RoundValue((tempValueInfo.Value2 * 0.01f), 3);

                if (IsMaster || IsSoulmate)//친화도,마스터 보정치 소수점 4째자리 부터 적용.
                {
                    int masterSoulmatePlusValue = 0;
                    if (IsSoulmate)
                    {
                        masterSoulmatePlusValue += MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SoulMateIncreaseValue");
                    }
                    if (IsMaster)
                    {
                        masterSoulmatePlusValue += MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MasterIncreaseValue");
                    }

                    if (masterSoulmatePlusValue > 0)
                    {
                        // The combined bonus is in hundredths of a percent. For example, 500 + 300
                        // = 800 gives 0.08, so 12.5 becomes 12.5 + 1.0 = 13.5.
                        value2 += value2 * TangentFramework.Utils.RoundValue((masterSoulmatePlusValue * 0.0001f),3);
                    }
                }
            }

            string desc = string.Format("{0} %", value2);
            // Slot 0 uses the base-ability label, "label : ability +12.5 %". Higher slots format
            // the unlock message with the level and ability name, then add the value.
            if (curlevel == 0)
            {
                str = string.Format("{0} : {1} +{2}", LocalizationMgr.GetMessage(11340), abilityItemInfo.ListItemAbility[0].Ability.Name, desc);
            }
            else
            {
                string titleMsg = string.Format(LocalizationMgr.GetMessage(unlockMsgCode), curlevel, abilityItemInfo.ListItemAbility[0].Ability.Name);
                str = string.Format("{0} +{1}", titleMsg, desc);
            }
        }
        else
        {
            str = string.Format(LocalizationMgr.GetMessage(unlockMsgCode), curlevel, LocalizationMgr.GetMessage(11348));
        }
        return CheckAbilityData(str);
    }

    /// <summary>
    /// Adds a trailing newline to any non-empty line so the slot lines stack; null or empty input
    /// is returned as it is.
    /// </summary>
    private string CheckAbilityData(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return str;
        }
        return str + "\n";
    }

    /// <summary>
    /// True only when the buddy is evolving and the slot is the one right after its EvolveLevel.
    /// With EvolveLevel 1, slot 2 is flagged.
    /// </summary>
    private bool checkEvolve(PlayerData.UserBuddyItem BuddyData, int curlevel)
    {
        if (BuddyData != null && BuddyData.EvolveLevel + 1 == curlevel && BuddyData.isEvolve)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 뽑기로 획득하여 캐릭터 창을 나가면 로비에서 겉보는 캐릭터 다시 변경함
    /// </summary>
    private void ClearUI()
    {
        // Does nothing when sp_obj_Character is unset.
        if (sp_obj_Character == null)
            return;

        classUpAnim.gameObject.SetActive(false);

        sp_obj_Character.SetActive(false);
        sp_obj_Gacha.SetActive(false);
        sp_obj_Mystery.SetActive(false);
        sp_obj_Treasure.SetActive(false);

        if (resultEffect != null)
            resultEffect.SetActive(false);
        if (GacharesultEffect != null)
            GacharesultEffect.SetActive(false);
        if (GetCharacterEffect != null)
            GetCharacterEffect.SetActive(false);

        // Removes the displayed buddy for the current item; it is skipped when no item or
        // controller exists.
        if (MonoSingleton<Active_CharacterController>.instance != null && m_ItemInfo != null)
        {
            MonoSingleton<Active_CharacterController>.instance.OffBuddy(m_ItemInfo.ItemId);
        }
        // Only the paths that set ChangeCharId switch the lobby back to the player's current
        // character. A plain unlock or class-up leaves the character index as it is.
        if (ChangeCharId)
        {
            Active_CharacterController.SetCharacterIndex(MonoSingleton<PlayerData>.instance.GetCurCharacterID());
        }
    }

  
    /// <summary>
    /// Unity calls this when the component or its GameObject is disabled, so ClearUI also runs on
    /// that path.
    /// </summary>
    private void OnDisable()
    {
        ClearUI();
    }

    /// <summary>
    /// Fills the buy-confirmation panel with the buddy's step-0 ability, its name and its price
    /// line, built from the shop table that matches m_ShopType.
    /// </summary>
    private void SetBuddyBuying()
    {
        BuddyEvolveInfo tempInfo = MonoSingleton<BuddyEvolveTableMgr>.instance.GetEvolveInfobyEvolveStep(0);
        string str = string.Empty;
        // Scans every step-0 evolve entry for this buddy. If several match, the last one's ability
        // text is used in the title message.
        for (int i = 0; i < tempInfo.ItemInfoList.Count; i++)
        {
            if (tempInfo.ItemInfoList[i].BuddyId == m_ItemInfo.ItemId)
            {
                ItemInfo tempbuddyInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(tempInfo.ItemInfoList[i].ItemId);
                if (tempbuddyInfo != null && tempbuddyInfo.ListItemAbility.Count > 0)
                {
                    ItemAbilityValueInfo tempValueInfo = tempbuddyInfo.ListItemAbility[0].GetAbilityValueInfo();
                    // Uses the same percent rule as SetAbilityData: scaled by 0.01 when
                    // UseAblePercent is 1, otherwise raw.
                    str = tempbuddyInfo.ListItemAbility[0].Ability.Name + " " + (tempValueInfo.UseAblePercent == 1 ? TangentFramework.Utils.RoundValue((tempValueInfo.Value2 * 0.01f),3) : tempValueInfo.Value2);
                }
            }
        }
        sp_txt_BuddyTitleInfo.text = LocalizationMgr.GetMessage(11347, str);
        sp_txt_BuddySkillInfo.text = LocalizationMgr.GetMessage(11346);
        sp_txt_BuddyName.text = m_ItemInfo.Name;

        if (m_ShopType == ShopType.Shop)
        {
            // Finds the first buddy shop row for this item; without one, the price text keeps its
            // previous content.
            ShopInfo shopinfo = MonoSingleton<ShopTableMgr>.instance.GetShopListByType(ShopTableMgr.ShopType.Buddy).Find(item =>
            {
                return item.ItemId == m_ItemInfo.ItemId;
            });
            if (shopinfo != null)
            {
                // For Money or Cash, the currency item id is the price type's enum value plus one;
                // any other price type uses its enum value directly as the item id.
                int type = shopinfo.PriceType == ItemTableMgr.ItemInfo_ItemType.Money || shopinfo.PriceType == ItemTableMgr.ItemInfo_ItemType.Cash ? (int)shopinfo.PriceType + 1 : (int)shopinfo.PriceType;
                ItemInfo buddyinfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(type);
                sp_txt_GoldText.text = LocalizationMgr.GetMessage(50099, shopinfo.Price + " " + buddyinfo.Name);
            }
        }
        else if (m_ShopType == ShopType.SpecialShop)
        {
            // Matches on the first special-shop entry of each row only.
            SpecialShopInfo shopinfo = MonoSingleton<SpecialShopTableMgr>.instance.GetShopListByType(SpecialShopTableMgr.SpecialShopType.Buddy).Find(item =>
            {
                return item.specialShopItems[0].ItemId == m_ItemInfo.ItemId; // 스페셜 상점은 우선 1개로 제한
            });

            // The currency name always comes from fixed item id 18, whichever row matches.
            ItemInfo buddyinfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(18);
            if( shopinfo != null )
            {
                sp_txt_GoldText.text = LocalizationMgr.GetMessage(50099, shopinfo.Price + " " + buddyinfo.Name);
            }
        }
    }
}
