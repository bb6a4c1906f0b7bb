/*
 * Shows one mail row in the mailbox list and lets the player claim its reward. SyncItemData stores
 * the mail, its row index and its type, and SetItemMailData draws the first gift either as a gacha
 * draw or as a normal item. Button clicks go through OnBtnClickEvent, which may ask for
 * confirmation near a social point cap before calling GetMail or DrawMailUse. Both claim paths
 * call ReceiveMail, reload the affected player data, show result popups and report back through
 * StageMail._RefreshMail with the row index. Update counts down the claim deadline each frame and
 * reports expiry the same way, passing the mail UID.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ElsarixFramework;
using CustomNetwork;
using TangentFramework;

public class ListItemMail : ListItem
{
    /// <summary>
    /// Signature shared by the PlayerDataMgr list loaders that ItemRefresh chains. Each one takes a
    /// result callback, so a chained delegate answers once per loader.
    /// </summary>
    public delegate void Receive(AbstractPlayerDataStream.OnResult resultFunc);

    /// <summary>
    /// The mail shown by this row. It is null until SyncItemData runs, and SetItemMailData and
    /// Update do nothing while it is null.
    /// </summary>
    private PlayerData.UserMail itemData;
    /// <summary>
    /// Row position handed back to StageMail._RefreshMail so the list knows which row to update or
    /// remove.
    /// </summary>
    public int _index;
    /// <summary>
    /// Chooses the drawing branch in SetItemMailData and which of the Collect or Use buttons is
    /// shown.
    /// </summary>
    StageMail.MailType MailType;
    /// <summary>
    /// Claim deadline in UTC. DateTime.MinValue means not yet computed, and Update fills it in from
    /// ReceiveLimit on the next frame.
    /// </summary>
    private System.DateTime remainTime;
    /// <summary>
    /// Box animation effect made once in init. DrawMailUse finds the per-gift child objects inside
    /// it.
    /// </summary>
    GameObject BoxEffect;
    GameObject WhilteEffect;
    /// <summary>
    /// Multicast chain of reload calls built by ItemRefresh. Callers set it to null before building
    /// it, and null afterwards means nothing needs reloading.
    /// </summary>
    Receive _mainReceive = null;
    public ListItemMail()
    {

    }
    #region Properity
    public UnityEngine.UI.Image sp_img_Icon { get; set; }
    public UnityEngine.UI.Image sp_img_CharIcon { get; set; }
    public UnityEngine.UI.Text sp_txt_Title { get; set; }
    public UnityEngine.UI.Text sp_txt_RemainTime { get; set; }
    public UnityEngine.UI.Text sp_txt_RewardType { get; set; }
    public UnityEngine.UI.Text sp_txt_RewardName { get; set; }
    public UnityEngine.UI.Button sp_btn_Collect { get; set; }
    public UnityEngine.UI.Text sp_txt_CollectBtnTitle { get; set; }
    public UnityEngine.UI.Button sp_btn_Use { get; set; }
    public UnityEngine.UI.Text sp_txt_UseBtnTitle { get; set; }
    public GameObject sp_obj_TiKetGacha { get; set; }
    public UnityEngine.UI.Image sp_img_TiKetImg { get; set; }
    #endregion

    #region event func
    public override void init()
    {
        // Both effects are created at fixed positions and scales when the row is set up, so they
        // exist before any Use click plays the gacha box animation.
        BoxEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("UI_Box", new Vector3(0.9f, 14.2f, 77.7f), new Vector3(5.0f, 5.0f, 5.0f));
        WhilteEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("FX_white_out_ingame", new Vector3(0.0f, 12.7f, 0.0f), Vector3.one);
        LocalInit();
    }

    public override void OnListItemActivated()
    {
        // Redraws the row from the stored mail whenever the list reactivates it, so a reused row
        // shows current data.
        SetItemMailData();
    }
    #endregion
    /// <summary>
    /// Resetting remainTime to MinValue makes Update recompute the deadline from the new mail's
    /// ReceiveLimit instead of keeping the previous mail's countdown.
    /// </summary>
    public void SyncItemData(int index, PlayerData.UserMail item, StageMail.MailType type)
    {
        itemData = item;
        _index = index;
        MailType = type;
        remainTime = System.DateTime.MinValue;
        SetItemMailData();
    }
    /// <summary>
    /// Does nothing until both the bound UI and the mail exist. Only the first gift is drawn, even
    /// when giftList holds several.
    /// </summary>
    public void SetItemMailData()
    {
        if (sp_txt_Title != null && itemData != null)
        {
            // A positive TextId selects a localized message offset from 9900, so TextId 5 shows
            // message 9905. Zero or less shows the raw Text from the mail.
            if (itemData.TextId > 0)
                sp_txt_RewardType.text = LocalizationMgr.GetMessage(9900 + itemData.TextId);
            else
                sp_txt_RewardType.text = itemData.Text;
            sp_txt_Title.text = itemData.NickName;
            if (itemData.giftList.Count != 0)
            {
                sp_txt_RewardName.gameObject.SetActive(true);
                ItemInfo itemInfo = null;            
                GachaInfo gachaInfo = null;
                string str = string.Empty;
                switch (MailType)
                {
                    case StageMail.MailType.Draw:                        
                        gachaInfo = MonoSingleton<GachaTableMgr>.instance.GetGachaInfo(itemData.giftList[0].ItemId);
                        sp_img_CharIcon.gameObject.SetActive(false);
                        UnityEngine.UI.Image image=null;
                        // Ticket-priced gachas draw their icon into the ticket image and show the
                        // ticket object. All other gachas use the plain icon, and the two objects
                        // are toggled as opposites.
                        if (gachaInfo.PriceType == ItemTableMgr.ItemInfo_ItemType.TiketGacha)
                        {
                            image = sp_img_TiKetImg;
                        }
                        else
                        {
                            image = sp_img_Icon;
                        }
                        sp_obj_TiKetGacha.SetActive(gachaInfo.PriceType == ItemTableMgr.ItemInfo_ItemType.TiketGacha);
                        sp_img_Icon.gameObject.SetActive(!(gachaInfo.PriceType == ItemTableMgr.ItemInfo_ItemType.TiketGacha));
                        image.sprite = DataMgr.instance.GetSprite(gachaInfo.Icon);
                        str = gachaInfo.Name;
                        break;
                    case StageMail.MailType.Nomal:                        
                        itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemData.giftList[0].ItemId);
                        sp_obj_TiKetGacha.SetActive(false);
                        // Gift ids from 150001 up to 200000 are drawn with the character icon, for
                        // example 150001. An id of 200001 or above, or below 150001, uses the
                        // regular icon.
                        if (itemData.giftList[0].ItemId>=150001 && itemData.giftList[0].ItemId<200001)
                        {
                            sp_img_CharIcon.sprite = DataMgr.instance.GetSprite(itemInfo.Icon);
                            sp_img_CharIcon.gameObject.SetActive(true);
                            sp_img_Icon.gameObject.SetActive(false);
                        }
                        else
                        {
                            sp_img_Icon.sprite = DataMgr.instance.GetSprite(itemInfo.Icon);
                            sp_img_CharIcon.gameObject.SetActive(false);
                            sp_img_Icon.gameObject.SetActive(true);
                        }
                        str = itemInfo.Name;
                        break;
                }
                // Shows the first gift's name and amount, for example "Gold X 3".
                sp_txt_RewardName.text = str + " X " + itemData.giftList[0].Number;
                // Normal mail offers Collect and draw mail offers Use. Exactly one of the two
                // buttons is visible for each of these types.
                sp_btn_Collect.gameObject.SetActive(MailType == StageMail.MailType.Nomal);
                sp_btn_Use.gameObject.SetActive(MailType == StageMail.MailType.Draw);
            }
            else
            {
                // A mail without gifts hides every reward element and both buttons, so the row
                // cannot be claimed.
                sp_txt_RewardName.gameObject.SetActive(false);
                sp_img_Icon.gameObject.SetActive(false);
                sp_img_CharIcon.gameObject.SetActive(false);
                sp_obj_TiKetGacha.SetActive(false);
                sp_btn_Collect.gameObject.SetActive(false);
                sp_btn_Use.gameObject.SetActive(false);
            }
        }
    }
    void LocalInit()
    {
        sp_txt_CollectBtnTitle.text = LocalizationMgr.GetMessage(11000);
        sp_txt_UseBtnTitle.text = LocalizationMgr.GetMessage(11001);
    }
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        // Buttons are told apart by their GameObject name, so renaming the button objects in the
        // prefab breaks this dispatch.
        switch (go.name)
        {
            case "sp_btn_Collect":
                // Item 10 is checked against the social point caps. The total cap triggers only
                // when strictly exceeded; for example, holding 90 plus 20 against a cap of 100
                // asks first. The daily cap triggers already when reached.
                if (itemData.giftList[0].ItemId == 10 &&
                    MonoSingleton<PlayerData>.instance.m_SocialPoint + itemData.giftList[0].Number > MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialPoint"))
                {
                    // Either warning opens a confirmation with GetMail as the follow-up, so the
                    // claim still goes ahead if the player accepts.
                    SocialMaxCheck(LocalizationMgr.GetMessage(50070), GetMail);
                }
                else if (itemData.giftList[0].ItemId == 10 &&
                    MonoSingleton<PlayerData>.instance.m_TodayReceiveSocialPoint+itemData.giftList[0].Number>= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialpointDaily"))
                {
                    SocialMaxCheck(LocalizationMgr.GetMessage(50097, new object[] { MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialpointDaily") }), GetMail);
                }
                else
                {
                    GetMail();
                }
                break;
            case "sp_btn_Use":
                // Use checks only the daily social point cap, not the total cap that Collect
                // checks.
                if (itemData.giftList[0].ItemId == 10 &&
                    MonoSingleton<PlayerData>.instance.m_TodayReceiveSocialPoint + itemData.giftList[0].Number >= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialpointDaily"))
                {
                    SocialMaxCheck(LocalizationMgr.GetMessage(50097, new object[] { MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialpointDaily") }), DrawMailUse);
                }
                else {
                    DrawMailUse();
                }
                break;
        }
    }
    void SocialMaxCheck(string text, System.Action claim)
    {
        // Opens a two-button popup. The claim action runs only from the popup's answer, never
        // directly.
        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(
                        "Type", "TwoBtn",
                        "Text", text),
                        new System.Action<string>((string str) =>
                        {
                            // Only "Yes" claims, the way of the button that asked.
                            if (str == "Yes")
                            {
                                claim();
                            }
                        }), false);
    }
    void GetMail()
    {
        // The claimed mail is wrapped in a one-item list because the reward list popup takes a
        // list.
        List<PlayerData.UserMail> maillist = new List<PlayerData.UserMail>();
        maillist.Add(itemData);
        // If the server call fails, nothing happens: no popup is shown and the row is not
        // refreshed.
        MonoSingleton<PlayerDataMgr>.instance.ReceiveMail(itemData.UID, (TangentFramework.HttpNetwork.Packet p, bool success) =>
        {
            if (success)
            {
                MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupRewardList", UTIL.Hash("Type", maillist), new System.Action<string>((string str) =>
                {
                    // When the reward popup closes with "No", a level-up popup follows if the
                    // player level is now above the level StageMail stored earlier.
                    if (str == "No")
                    {
                        if (StageMail.OldPlayerLevel < MonoSingleton<PlayerData>.instance.PlayerLevel)
                        {
                            MonoSingleton<StageMgr>.instance.OpenPopup("StagePlayerLevelUp", null, new System.Action<string>((string str2) =>
                            {

                            }), false);
                        }
                    }
                }), false);              
                ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemData.giftList[0].ItemId);
                // Adds the amounts of every medal gift, not only the first, to rankingReward.
                for (int i = 0; i < itemData.giftList.Count; i++)
                {
                    var refreshInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemData.giftList[i].ItemId);
                    if (refreshInfo != null && refreshInfo.ItemType == ItemTableMgr.ItemInfo_ItemType.Medal)
                    {
                        MonoSingleton<PlayerData>.instance.rankingReward += itemData.giftList[i].Number;
                    }
                }
                // Cleared before ItemRefresh so that only reloads for this claim are chained.
                // ItemRefresh runs once here, so at most one reload is queued.
                _mainReceive = null;
                if (itemInfo != null)
                {
                    ItemRefresh(itemInfo, itemData.giftList[0].Number);
                }
                if (_mainReceive != null)
                {
                    // With a reload queued, the row is refreshed only after the reload succeeds.
                    // Otherwise it is refreshed at once.
                    _mainReceive.Invoke((TangentFramework.HttpNetwork.Packet p2, bool success2) =>
                    {
                        if (success2)
                        {
                            if (StageMail._RefreshMail != null)
                            {
                                StageMail._RefreshMail(_index, 0, this.gameObject);
                            }
                        }
                    });
                }
                else
                {
                    if (StageMail._RefreshMail != null)
                    {
                        StageMail._RefreshMail(_index, 0, this.gameObject);
                    }
                }
            }
        });
    }
    /// <summary>
    /// Appends the loader matching the item type to _mainReceive. Treasure also reports a
    /// collect-count quest event with the amount and item id. Any other type adds nothing.
    /// </summary>
    void ItemRefresh(ItemInfo info, int count)
    {
        switch (info.ItemType)
        {
            case ItemTableMgr.ItemInfo_ItemType.Treasure:
                _mainReceive += MonoSingleton<PlayerDataMgr>.instance.GetTreasureList;
                MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.CollectCount_Treasures, count, info.ItemId);
                break;
            case ItemTableMgr.ItemInfo_ItemType.Material:
                _mainReceive += MonoSingleton<PlayerDataMgr>.instance.GetMaterialList;
                break;
            case ItemTableMgr.ItemInfo_ItemType.Character:
                _mainReceive += MonoSingleton<PlayerDataMgr>.instance.GetCharacterList;
                break;
            case ItemTableMgr.ItemInfo_ItemType.ConsumableItem:
            // Consumables and experience potions both reload through the consumable item list.
            case ItemTableMgr.ItemInfo_ItemType.ExpPotion:
                _mainReceive += MonoSingleton<PlayerDataMgr>.instance.GetConsumableItemList;
                break;
        }
    }
    void DrawMailUse()
    {
        // Reads the server's result instead of the mail's gift list. Parallel arrays give the item
        // ids, the counts and the ids in g, and a non-zero n marks an item that was changed.
        MonoSingleton<PlayerDataMgr>.instance.ReceiveMail(itemData.UID, (TangentFramework.HttpNetwork.Packet p, bool success) =>
        {
            if (success)
            {
                MailList mail = p as MailList;
                bool bChangeItem = false;
                int[] itemIdList = TangentFramework.Utils.ConvertToIntList(mail.getitemlist.i);
                int[] countlist = TangentFramework.Utils.ConvertToIntList(mail.getitemlist.c);
                int[] ExchnageItemUID = TangentFramework.Utils.ConvertToIntList(mail.getitemlist.g);
                bChangeItem = mail.getitemlist.n != 0 ? true : false;
                // If the first g id is 300022 or lies above 400000 and at most 500000, the result
                // is treated as a buddy. For example, 450000 counts but 400000 does not, and the
                // first item id is then read as the buddy's UID.
                if (ExchnageItemUID != null && ExchnageItemUID.Length > 0 && (ExchnageItemUID[0] == 300022 || ExchnageItemUID[0] > 400000 && ExchnageItemUID[0] <= 500000))
                {
                    int buddyUID = itemIdList[0];
                    // The buddy list is reloaded first so that GetBuddyDataByUID can find the new
                    // buddy before the result popup shows it.
                    MonoSingleton<PlayerDataMgr>.instance.GetBuddyList((TangentFramework.HttpNetwork.Packet p2, bool success2) =>
                    {

                        if (success2)
                        {
                            PlayerData.UserBuddyItem buddy = MonoSingleton<PlayerData>.instance.GetBuddyDataByUID(buddyUID);
                            var info = MonoSingleton<ItemTableMgr>.instance.GetItemData(buddy.ItemId);
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash(
                            "Type", info,
                            "Count", countlist[0],
                            "ResultType", "Gacha",
                            "BuyCallback", null,
                            "BuddyInfo", buddy
                            ),
                            new System.Action<string>((string str) =>
                            {

                            }), false);
                            // A changed item adds a one-button message 12316 with the item name
                            // and count on top of the result popup.
                            if (bChangeItem)
                            {
                                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn",
                                    "Text", LocalizationMgr.GetMessage(12316, info.Name, countlist[0])),
                                    new System.Action<string>((string str) =>
                                    {
                                    }
                                    ), false);
                            }
                            if (StageMail._RefreshMail != null)
                            {
                                StageMail._RefreshMail(_index, 0, this.gameObject);
                            }
                        }
                    });
                }
                else
                {
                    // Entries are added in server order and nulls are kept, so infolist stays
                    // index-aligned with countlist. Only known items queue a reload.
                    List<ItemInfo> infolist = new List<ItemInfo>();
                    _mainReceive = null;
                    for (int i = 0; i < itemIdList.Length; i++)
                    {
                        ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemIdList[i]);
                        infolist.Add(info);
                        if (info == null) continue;
                        ItemRefresh(info, countlist[i]);
                    }
                    if (_mainReceive != null)
                    {
                        // Each chained reload answers; the results show once, on the last answer.
                        int pending = _mainReceive.GetInvocationList().Length;
                        _mainReceive.Invoke((TangentFramework.HttpNetwork.Packet p2, bool success2) =>
                        {
                            if (--pending > 0)
                                return;
                            if (success2)
                            {
                                if (bChangeItem)
                                {
                                    // Ids from 101 to 199 are shown as a gacha character together
                                    // with the change id. Other changed items get the plain result
                                    // popup plus the 12316 message.
                                    if (infolist[0].ItemId > 100 && infolist[0].ItemId < 200)
                                    {
                                        MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash(
                                        "Type", infolist[0],
                                        "Count", countlist[0],
                                        "ChangeID", mail.getitemlist.n,
                                        "GachaCharacter", true,
                                        "ResultType", "Gacha",
                                        "BuyCallback", null
                                        ), 
                                        new System.Action<string>((string str) =>
                                        {
                                        }), false);
                                    }
                                    else
                                    {
                                        MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash(
                                        "Type", infolist[0],
                                        "Count", countlist[0],
                                        "ResultType", "Gacha",
                                        "BuyCallback", null
                                        ),
                                        new System.Action<string>((string str) =>
                                        {
                                        }), false);
                                        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn",
                                            "Text", LocalizationMgr.GetMessage(12316, infolist[0].Name, countlist[0])),
                                        new System.Action<string>((string str) =>
                                         {
                                         }), false);
                                    }                                    
                                }
                                else
                                {                                    
                                    for (int i = 0; i < infolist.Count; i++)
                                    {

                                        // The box animation test uses the mail's first gift id,
                                        // not the current item, so every pass of this loop takes
                                        // the same branch.
                                        if (itemData.giftList[0].ItemId <= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("UseMailGachaEffectMaxNumber"))
                                        {
                                            // Child paths end in the first gift id; for example,
                                            // id 3 looks up "UI_box_basic_up3". All seven parts
                                            // are switched on before GachaEffectStart plays the
                                            // effect with this item and count.
                                            GameObject UI_box_basic_up = BoxEffect.transform.FindChild("UI_box/Dummy002/Dummy003/UI_box_basic_up" + itemData.giftList[0].ItemId).gameObject;
                                            GameObject UI_box_basic_skull = BoxEffect.transform.FindChild("UI_box/Dummy002/Dummy004/UI_box_basic_skull" + itemData.giftList[0].ItemId).gameObject;
                                            GameObject UI_box_basic_handle = BoxEffect.transform.FindChild("UI_box/Dummy002/Dummy005/UI_box_basic_handle" + itemData.giftList[0].ItemId).gameObject;
                                            GameObject UI_box_basic_skull_R = BoxEffect.transform.FindChild("UI_box/Dummy002/Dummy006/UI_box_basic_skull_R" + itemData.giftList[0].ItemId).gameObject;
                                            GameObject UI_box_basic_skull_L = BoxEffect.transform.FindChild("UI_box/Dummy002/Dummy007/UI_box_basic_skull_L" + itemData.giftList[0].ItemId).gameObject;
                                            GameObject UI_box_basic_gold = BoxEffect.transform.FindChild("UI_box/Dummy002/Dummy008/UI_box_basic_gold" + itemData.giftList[0].ItemId).gameObject;
                                            GameObject UI_box_basic_down = BoxEffect.transform.FindChild("UI_box/Dummy002/UI_box_basic_down" + itemData.giftList[0].ItemId).gameObject;
                                            List<GameObject> objList = new List<GameObject>();
                                            objList.Add(UI_box_basic_up);
                                            objList.Add(UI_box_basic_skull);
                                            objList.Add(UI_box_basic_handle);
                                            objList.Add(UI_box_basic_skull_R);
                                            objList.Add(UI_box_basic_skull_L);
                                            objList.Add(UI_box_basic_gold);
                                            objList.Add(UI_box_basic_down);
                                            for (int j = 0; j < objList.Count; j++)
                                            {
                                                objList[j].SetActive(true);
                                            }
                                            MonoSingleton<PlayerData>.instance.GachaEffectStart(BoxEffect, WhilteEffect, infolist[i], countlist[i], StageMail.m_GetBackGround(), objList);
                                        }
                                        else if (infolist[i].ItemId > 100 && infolist[i].ItemId < 200)
                                        {
                                            MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash(
                                                "Type", infolist[i],
                                                "Count", countlist[i],
                                                "ResultType", "Gacha",
                                                "BuyCallback", null,
                                                "GachaCharacter", true
                                                ),
                                                new System.Action<string>((string str) =>
                                                {
                                                }), false);
                                        }
                                        else
                                        {
                                            MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash(
                                                "Type", infolist[i],
                                                "Count", countlist[i],
                                                "ResultType", "Gacha",
                                                "BuyCallback", null
                                                ),
                                                new System.Action<string>((string str) =>
                                                {
                                                }), false);
                                        }
                                    }
                                }
                                if (StageMail._RefreshMail != null)
                                {
                                    StageMail._RefreshMail(_index, 0, this.gameObject);
                                }
                            }
                        });
                    }
                    else
                    {
                        // With nothing to reload, only the first item is reported: the 12316
                        // message if it was changed, otherwise the result popup. The row is then
                        // refreshed at once.
                        if (bChangeItem)
                        {
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn",
                                    "Text", LocalizationMgr.GetMessage(12316, infolist[0].Name, countlist[0])),
                                new System.Action<string>((string str) =>
                                {
                                }
                                ), false);
                        }
                        else
                        {
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash(
                            "Type", infolist[0],
                            "Count", countlist[0],
                            "ResultType", "Gacha",
                            "BuyCallback", null
                            ),
                            new System.Action<string>((string str) =>
                            {
                            }), false);
                        }
                        if (StageMail._RefreshMail != null)
                        {
                            StageMail._RefreshMail(_index, 0, this.gameObject);
                        }
                    }
                }
            }
        });
    }
    void Update()
    {
        if (itemData == null)
            return;
        // Computes the deadline lazily, as the current UTC time plus ReceiveLimit seconds, the
        // first frame after SyncItemData or after an expiry.
        if (remainTime == System.DateTime.MinValue)
        {
            remainTime = System.DateTime.UtcNow.AddSeconds(itemData.ReceiveLimit);
        }
        // Expiry is checked against the player's server time first and then against local UTC.
        // Either one reports the mail through MailRefresh and clears the deadline.
        if (remainTime < MonoSingleton<PlayerData>.instance.m_ServerDateTime)
        {
            MailRefresh(itemData.UID);
            remainTime = System.DateTime.MinValue;
        }
        else
        {
            System.TimeSpan TimeRemain = remainTime - System.DateTime.UtcNow;
            if (TimeRemain.TotalSeconds <= 0)
            {
                MailRefresh(itemData.UID);
                remainTime = System.DateTime.MinValue;
            }
            else
            {
                int today_hour = TimeRemain.Hours;
                int today_minute = TimeRemain.Minutes;
                int today_day = TimeRemain.Days;
                int today_second = TimeRemain.Seconds;
                // The remaining time picks a format. One day or more shows days and hours (1 day 3
                // h uses message 10608 with 1, 3). Under an hour and under a minute shows seconds,
                // 45 s uses 10610 with 45. Otherwise minutes and seconds: 12 min 4 s uses 10611
                // with 12, 4. Otherwise hours and minutes: 2 h 5 min uses 10609 with 2, 5.
                if (TimeRemain.TotalDays < 1)
                {
                    if (TimeRemain.Hours < 1)
                    {
                        if (TimeRemain.TotalMinutes < 1)
                        {
                            sp_txt_RemainTime.text = LocalizationMgr.GetMessage(10610, today_second);
                        }
                        else
                        {
                            sp_txt_RemainTime.text = LocalizationMgr.GetMessage(10611, today_minute, today_second);
                        }
                    }
                    else
                    {
                        sp_txt_RemainTime.text = LocalizationMgr.GetMessage(10609, today_hour, today_minute);
                    }
                }
                else
                {
                    sp_txt_RemainTime.text = LocalizationMgr.GetMessage(10608, today_day, today_hour);
                }
            }
        }
    }

    /// <summary>
    /// Unlike the claim paths, which pass 0, the expiry path passes the mail UID as the second
    /// argument.
    /// </summary>
    private void MailRefresh(long UId)
    {
        if (StageMail._RefreshMail != null)
        {
            StageMail._RefreshMail(_index, UId, this.gameObject);
        }
    }
}
