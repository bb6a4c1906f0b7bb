/*
 * Shows the evolution screen for the character selected in StageSetCharacter, with one path paid
 * in coin and one in cash. OnPopupOpened calls RefreshInfo, which fills the material gauge, both
 * prices and the skill that evolving unlocks, and stores the prices in needCoinprice and
 * needCashprice. Each button runs GetAbleEvolve. It checks for missing materials, then compares
 * the chosen currency with the stored price, then asks for confirmation before it calls
 * PlayerDataMgr.EvolveCharacter. A successful evolution refreshes the character screen and opens
 * StageCharacterEvolutionResult, which closes this popup too.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ElsarixFramework;

public class StageCharacterEvolution : Stage 
{

    /// <summary>
    /// RefreshInfo sets these prices and GetAbleEvolve reads them; needCoinprice keeps its earlier
    /// value (0 at first) if the coin list has no entry with source id 1.
    /// </summary>
    int needCoinprice;
    int needCashprice;

    /// <summary>
    /// Position handed to the lobby for its displayed character after a successful evolution.
    /// </summary>
    private Vector3 CharacterPos = new Vector3(0f, 0.7f, 0.5f);

    public Text sp_txt_Title { get; set; }

    public Image sp_img_GradeIcon { get; set; }

    public Text sp_txt_CharName { get; set; }

    public Image sp_img_BreakeLimitBar { get; set; }

    public Text sp_txt_SuccessTitle { get; set; }

    public Image sp_img_CharIcon { get; set; }

    public Image sp_img_itemCountGauge { get; set; }

    public Text sp_txt_itemCountDigit { get; set; }

    public Text sp_txt_Info { get; set; }

    public Image sp_img_Frame { get; set; }

    public Image sp_img_Icon { get; set; }

    public Text sp_txt_Name { get; set; }

    public Text sp_txt_charlevel { get; set; }

    public Text sp_txt_charexptxt { get; set; }

    public Button sp_btn_Common { get; set; }

    public Button sp_btn_Special { get; set; }

    public Text sp_txt_CommonBtnTitle { get; set; }

    public Text sp_txt_CoinCost { get; set; }

    public Text sp_txt_CommonInfo { get; set; }

    public Text sp_txt_SpecialBtnTitle { get; set; }

    public Text sp_txt_CashCost { get; set; }

    public Text sp_txt_SpecialInfo { get; set; }

    public override void init()
    {
        LocalInit();
    }


    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        RefreshInfo();
        BuildUI.Instance.SetCanvasSortOder(base.gameObject.name, false);
    }

    protected override void setVariable()
    {

    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_Close":
                // Reports "No" to whoever opened this popup.
                StageMgr.instance.CloseCurPopup(true, false);
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                
                break;
            // Buttons are matched by GameObject name, and the Special button takes the cash path.
            case "sp_btn_Common":
                GetAbleEvolve(false);
                break;
            case "sp_btn_Special":
                GetAbleEvolve(true);
                break;
        }
    }

    private void LocalInit()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(10239);
        sp_txt_SuccessTitle.text = LocalizationMgr.GetMessage(10228);
        sp_txt_Info.text = LocalizationMgr.GetMessage(10240);
        sp_txt_charexptxt.text = LocalizationMgr.GetMessage(10241);
        sp_txt_CommonBtnTitle.text = LocalizationMgr.GetMessage(10242);
        sp_txt_CommonInfo.text = LocalizationMgr.GetMessage(10244);
        sp_txt_SpecialBtnTitle.text = LocalizationMgr.GetMessage(10243);
        sp_txt_SpecialInfo.text = LocalizationMgr.GetMessage(10245);

    }

    private void RefreshInfo()
    {
        // The character comes from StageSetCharacter, not from the open hash, so that screen must
        // already have a character selected.
        int characterindex = StageSetCharacter.Instance.characterIndex;
        ItemInfo itemdata = ItemTableMgr.instance.GetItemData(characterindex);
        List<WhatNeedToEvolveInfo> listneed = ItemTableMgr.instance.GetItemData(characterindex).ListWhatNeedToEvolve_Coin;

        PlayerData.UserCharacterItem characterdata = PlayerData.instance.GetUserCharacterInfo(characterindex);

        this.sp_txt_CharName.text = itemdata.Name;

        sp_img_BreakeLimitBar.fillAmount = 1f;

        // Entries with source id 1 give the coin cost. Every other entry drives the single
        // material icon and gauge, so when there are several materials the last one wins.
        foreach (WhatNeedToEvolveInfo item in listneed)
        {
            if (item.SourceItemId !=1)
            {
                sp_img_CharIcon.sprite = DataMgr.instance.GetSprite(ItemTableMgr.instance.GetItemData(item.SourceItemId).Icon);
                if (PlayerData.instance.GetUserItem(item.SourceItemId)!=null)
                {
                    // The float cast keeps the division from truncating: 3 owned of 10 needed
                    // gives a fill of 0.3 and the text "3 / 10".
                    sp_img_itemCountGauge.fillAmount = (float)PlayerData.instance.GetUserItem(item.SourceItemId).Number / item.ItemValue;
                    sp_txt_itemCountDigit.text = PlayerData.instance.GetUserItem(item.SourceItemId).Number.ToString() + " / " + item.ItemValue.ToString();
                }
                else
                {
                    // No user item means none owned, so the gauge is empty.
                    sp_img_itemCountGauge.fillAmount = 0;
                    sp_txt_itemCountDigit.text = " 0 / " + item.ItemValue.ToString();
                }
            }
            else
            {
                sp_txt_CoinCost.text = item.ItemValue.ToString();
                needCoinprice = item.ItemValue;
            }

        }

        // The cash list must have an entry with source id 2; otherwise Find returns null and
        // reading ItemValue throws.
        sp_txt_CashCost.text = ItemTableMgr.instance.GetItemData(characterindex).ListWhatNeedToEvolve_Cash.Find(items => items.SourceItemId == 2).ItemValue.ToString();
        needCashprice = ItemTableMgr.instance.GetItemData(characterindex).ListWhatNeedToEvolve_Cash.Find(items => items.SourceItemId == 2).ItemValue;

        sp_txt_charlevel.text = characterdata.EnhanceLevel.ToString();

        // The skill panel is filled only when an ability with OpenIfEvolved 1 and the SkillLevel
        // enhance type exists; otherwise it keeps whatever it showed before.
        if (itemdata.ListItemAbility != null)
        {
            if (itemdata.ListItemAbility.Find(items => items.OpenIfEvolved == 1 && items.EnhanceType == ItemTableMgr.ItemAbility_EnhanceType.SkillLevel) != null)
            {
                AbilityInfo characterabiltyinfo = ItemTableMgr.instance.GetAbilityData(itemdata.ListItemAbility.Find(items => items.OpenIfEvolved == 1 && items.EnhanceType == ItemTableMgr.ItemAbility_EnhanceType.SkillLevel).AbilityId);
                if (characterabiltyinfo != null)
                {
                    sp_txt_Name.text = characterabiltyinfo.Name;
                    sp_img_Icon.sprite = DataMgr.instance.GetSprite(characterabiltyinfo.Icon);
                }
            }
        }
    }

    /// <summary>
    /// The checks run in order (materials, currency, confirmation), and each failing check opens a
    /// one- or two-button popup and stops.
    /// </summary>
    private void GetAbleEvolve(bool IsCashBtn)
    {
        PlayerData.UserItem characterdata = PlayerData.instance.GetUserCharacterInfo(StageSetCharacter.Instance.characterIndex);

        // The second argument is true for the coin button and false for the cash button.
        List<PlayerData.UserItem> list_NotEnoughEvolveItem = PlayerData.instance.GetNotEnoughEvolveItemList(characterdata, !IsCashBtn);

        //필요한 아이템 갯수 다 안됬을 때
        if (list_NotEnoughEvolveItem.Count > 0)
        {


            // Only the first missing item is named in the message.
            StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50044, ItemTableMgr.instance.GetItemData(list_NotEnoughEvolveItem[0].ItemId).Name)), (string str) => { });
            return;

        }
        else
        {
            bool isThereEnoughGoldOrEmer = false;
            string shoptype = string.Empty;
            ItemTableMgr.ItemInfo_ItemType itemtype;

            // Enough means the stored price is at most the balance: a price of 500 passes with 500
            // cash, and a price of 501 does not.
            if (IsCashBtn)
            {
                //다이아가 부족
                if (this.needCashprice <= PlayerData.instance.Cash)
                {
                    isThereEnoughGoldOrEmer = true;
                }
                // Each branch sets the item type one below the id of its currency item, so the
                // shortage text names the currency that is short.
                itemtype = ItemTableMgr.ItemInfo_ItemType.Cash;
                shoptype = "Diamond";
            }
            else
            {
                //골드가 부족
                if (this.needCoinprice <= PlayerData.instance.Coin)
                {
                    isThereEnoughGoldOrEmer = true;
                }
                itemtype = ItemTableMgr.ItemInfo_ItemType.Coin;
                shoptype = "Gold";

            }

            if (!isThereEnoughGoldOrEmer)
            {
                // On "Yes" every popup closes and the shop opens with Type set to the short
                // currency, "Diamond" or "Gold".
                StageMgr.instance.OpenPopup("StageBasicPopup",
                UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50025, ItemTableMgr.instance.GetItemData(((int)itemtype + 1)).Name)), (string str) =>
                {
                    if (str == "Yes")
                    {
                        StageMgr.instance.CloseAllPopup(true);
                        StageMgr.instance.OpenPopup("StageShop",
                           UTIL.Hash("Type", shoptype), (string str3) =>
                           {

                           });

                    }
                });
                return;
            }

            // Confirmation goes through the basic two-button popup, and only a "Yes" answer sends
            // the evolution request.
            StageMgr.instance.OpenPopup("StageBasicPopup",
            UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50010)), (string str) =>
            {
                if (str == "Yes")
                {
                    PlayerDataMgr.instance.EvolveCharacter(PlayerData.instance.GetUserItem(StageSetCharacter.Instance.characterIndex), 0,
                    (TangentFramework.HttpNetwork.Packet p, bool success) =>
                    {
                        if (success)
                        {
                            // A successful response is not enough on its own: the UI updates only
                            // once the user item reports IsEvolve 1.
                            if (PlayerData.instance.GetUserItem(StageSetCharacter.Instance.characterIndex).IsEvolve == 1)
                            {
                                // Reports one evolution of this character for quest tracking
                                // before the screens refresh.
                                UserBehaviorMgr.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.EvolveCount_Characters, 1, StageSetCharacter.Instance.characterIndex);

                                StageSetCharacter.Instance.SetButtonState(null, true);
                                StageSetCharacter.Instance.SetCharacterInfo();
                                StageSetCharacter.Instance.RefreshScrollItem_CharSkill();

                                StageLobby.instance.setPosition_displayedCharacterParent_Handler(CharacterPos);


                                // When confirmed, the result popup closes this one as well.
                                StageMgr.instance.OpenPopup("StageCharacterEvolutionResult", null, (string str3) =>
                                {

                                });
                            }
                        }
                    });

                }
            });
        }

    }

}
