/*
 * Fills a ranking detail popup for one player from a PlayerData.UserFriend passed in the open
 * hashtable: nickname, formatted best score, country name and flag, rank medal or rank number, up
 * to three running characters with their relay buddies, and two rows of three treasure slots. init
 * gathers the three fixed slots of each kind into parallel lists and looks up each slot's frame,
 * icon, count text and evolve mark by child name. It must therefore run before OnPopupOpened,
 * which stores the player and ranking type and then redraws everything through SetDetailUI. Slots
 * are hidden first and shown again only as data fills them, so reopening for another player leaves
 * nothing from the previous one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ElsarixFramework;
using System.Globalization;
using System.Linq;

public class StageRankingRunnerDetailInfo : Stage
{
    public Text sp_txt_InfoTitle { get; set; }
    public Image sp_img_RankingMedal { get; set; }
    public Text sp_txt_RankingNumber { get; set; }
    public Text sp_txt_NickName { get; set; }
    public Text sp_txt_ScoreTitle { get; set; }
    public Text sp_txt_Score { get; set; }
    public Text sp_txt_CharacterTitle { get; set; }
    public Text sp_txt_BuddyTitle { get; set; }
    public Text sp_txt_TreasureTitle { get; set; }
    public Text sp_txt_1stTitle { get; set; }
    public Text sp_txt_2stTitle { get; set; }
    public Text sp_txt_3stTitle { get; set; }
    public Text sp_txt_CommonTresureTitle { get; set; }
    public Image sp_img_1stCharIcon { get; set; }
    public Image sp_img_1stBuddyIcon { get; set; }
    public Image sp_img_2stCharIcon { get; set; }
    public Image sp_img_2stBuddyIcon { get; set; }
    public Image sp_img_3stCharIcon { get; set; }
    public Image sp_img_3stBuddyIcon { get; set; }
    public GameObject sp_obj_Treasure01 { get; set; }
    public GameObject sp_obj_Treasure02 { get; set; }

    public GameObject sp_obj_Treasure03 { get; set; }

    public Image sp_img_nation { get; set; }

    public Text sp_txt_NationName { get; set; }


    /// <summary>
    /// Character and buddy image slots in display order; entry i of the running-character array
    /// fills slot i, and SetDetailUI hides every slot past the number it filled.
    /// </summary>
    List<Image> CharacterIcon = new List<Image>();
    List<Image> BuddyIcon = new List<Image>();

    /// <summary>
    /// Parts of the three common treasure slots; all five lists share index 0 to 2 because init
    /// adds them in the same order, and equipped items reach them through slot numbers 1 to 3.
    /// </summary>
    List<GameObject> CommonTreasure = new List<GameObject>();
    List<GameObject> CommonTreasure_EvolveMark = new List<GameObject>();
    List<Image> CommonTreasure_Frame = new List<Image>();
    List<Image> CommonTreasure_Icon = new List<Image>();
    List<Text> CommonTreasure_Enhance = new List<Text>();

    /// <summary>
    /// Same layout for the three character-treasure slots, which equipped items reach through slot
    /// numbers 4 to 6, plus one extra image per slot for the character tied to that treasure.
    /// </summary>
    List<GameObject> RunnerTreasure = new List<GameObject>();
    List<GameObject> RunnerTreasure_EvolveMark = new List<GameObject>();
    List<Image> RunnerTreasure_Frame = new List<Image>();
    List<Image> RunnerTreasure_Icon = new List<Image>();
    List<Text> RunnerTreasure_Enhance = new List<Text>();
    List<Image> RunnerTreasure_charIcon = new List<Image>();

    public GameObject sp_obj_ActiveInven1 { get; set; }
	public GameObject sp_obj_ActiveInven2  { get; set; }
	public GameObject sp_obj_ActiveInven3  { get; set; }
	
	

    /// <summary>
    /// Player shown and the ranking list the popup was opened from; each keeps its value from the
    /// previous open if the hashtable lacks its key.
    /// </summary>
    private PlayerData.UserFriend FriendInfo;
    private ListItemRanking.RankingType RankType;
    /// <summary>
    /// Each slot object must contain children with exactly these names, because the lookup result
    /// is used without a null check; LocalInit runs last, since its titles do not depend on any
    /// player.
    /// </summary>
    public override void init()
    {
        CharacterIcon.Add(sp_img_1stCharIcon);
        CharacterIcon.Add(sp_img_2stCharIcon);
        CharacterIcon.Add(sp_img_3stCharIcon);

        BuddyIcon.Add(sp_img_1stBuddyIcon);
        BuddyIcon.Add(sp_img_2stBuddyIcon);
        BuddyIcon.Add(sp_img_3stBuddyIcon);

        CommonTreasure.Add(sp_obj_Treasure01);
        CommonTreasure.Add(sp_obj_Treasure02);
        CommonTreasure.Add(sp_obj_Treasure03);

        CommonTreasure_Frame.Add(this.sp_obj_Treasure01.transform.FindChild("sp_img_InvenSellFrame").GetComponent<Image>());
        CommonTreasure_Frame.Add(this.sp_obj_Treasure02.transform.FindChild("sp_img_InvenSellFrame").GetComponent<Image>());
        CommonTreasure_Frame.Add(this.sp_obj_Treasure03.transform.FindChild("sp_img_InvenSellFrame").GetComponent<Image>());

        CommonTreasure_Icon.Add(this.sp_obj_Treasure01.transform.FindChild("sp_img_TreasureIcon").GetComponent<Image>());
        CommonTreasure_Icon.Add(this.sp_obj_Treasure02.transform.FindChild("sp_img_TreasureIcon").GetComponent<Image>());
        CommonTreasure_Icon.Add(this.sp_obj_Treasure03.transform.FindChild("sp_img_TreasureIcon").GetComponent<Image>());

        CommonTreasure_Enhance.Add(this.sp_obj_Treasure01.transform.FindChild("sp_txt_TreasureCount").GetComponent<Text>());
        CommonTreasure_Enhance.Add(this.sp_obj_Treasure02.transform.FindChild("sp_txt_TreasureCount").GetComponent<Text>());
        CommonTreasure_Enhance.Add(this.sp_obj_Treasure03.transform.FindChild("sp_txt_TreasureCount").GetComponent<Text>());

        CommonTreasure_EvolveMark.Add(this.sp_obj_Treasure01.transform.FindChild("sp_obj_EvolveMark").gameObject);
        CommonTreasure_EvolveMark.Add(this.sp_obj_Treasure02.transform.FindChild("sp_obj_EvolveMark").gameObject);
        CommonTreasure_EvolveMark.Add(this.sp_obj_Treasure03.transform.FindChild("sp_obj_EvolveMark").gameObject);

        RunnerTreasure.Add(this.sp_obj_ActiveInven1);
        RunnerTreasure.Add(this.sp_obj_ActiveInven2);
        RunnerTreasure.Add(this.sp_obj_ActiveInven3);

        RunnerTreasure_Frame.Add(this.sp_obj_ActiveInven1.transform.FindChild("sp_img_InvenSellFrame").GetComponent<Image>());
        RunnerTreasure_Frame.Add(this.sp_obj_ActiveInven2.transform.FindChild("sp_img_InvenSellFrame").GetComponent<Image>());
        RunnerTreasure_Frame.Add(this.sp_obj_ActiveInven3.transform.FindChild("sp_img_InvenSellFrame").GetComponent<Image>());

        RunnerTreasure_Icon.Add(this.sp_obj_ActiveInven1.transform.FindChild("sp_img_TreasureIcon").GetComponent<Image>());
        RunnerTreasure_Icon.Add(this.sp_obj_ActiveInven2.transform.FindChild("sp_img_TreasureIcon").GetComponent<Image>());
        RunnerTreasure_Icon.Add(this.sp_obj_ActiveInven3.transform.FindChild("sp_img_TreasureIcon").GetComponent<Image>());

        RunnerTreasure_Enhance.Add(this.sp_obj_ActiveInven1.transform.FindChild("sp_txt_TreasureCount").GetComponent<Text>());
        RunnerTreasure_Enhance.Add(this.sp_obj_ActiveInven2.transform.FindChild("sp_txt_TreasureCount").GetComponent<Text>());
        RunnerTreasure_Enhance.Add(this.sp_obj_ActiveInven3.transform.FindChild("sp_txt_TreasureCount").GetComponent<Text>());

        RunnerTreasure_EvolveMark.Add(this.sp_obj_ActiveInven1.transform.FindChild("sp_obj_EvolveMark").gameObject);
        RunnerTreasure_EvolveMark.Add(this.sp_obj_ActiveInven2.transform.FindChild("sp_obj_EvolveMark").gameObject);
        RunnerTreasure_EvolveMark.Add(this.sp_obj_ActiveInven3.transform.FindChild("sp_obj_EvolveMark").gameObject);

        RunnerTreasure_charIcon.Add(this.sp_obj_ActiveInven1.transform.FindChild("sp_img_NoImPrinting").GetComponent<Image>());
        RunnerTreasure_charIcon.Add(this.sp_obj_ActiveInven2.transform.FindChild("sp_img_NoImPrinting").GetComponent<Image>());
        RunnerTreasure_charIcon.Add(this.sp_obj_ActiveInven3.transform.FindChild("sp_img_NoImPrinting").GetComponent<Image>());

        LocalInit();
    }

    public override void OnPopupOpened(System.Collections.Hashtable hash, System.Action<string> callback)
    {
        if (hash.ContainsKey("Info"))
        {
            FriendInfo = (PlayerData.UserFriend)hash["Info"];
        }

        if (hash.ContainsKey("RankType"))
        {
            // The stored value is read as an int and then cast to the ranking enum.
            RankType = (ListItemRanking.RankingType)(int)hash["RankType"];
        }

        // Runs after both values are stored, since SetDetailUI reads FriendInfo and RankType.
        this.SetDetailUI();

        BuildUI.Instance.SetCanvasSortOder(gameObject.name);
    }

    protected override void setVariable()
    {

    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            // Closes the popup, then reports an empty string to the callback if one was
            // registered.
            case "Button_Close":
                MonoSingleton<StageMgr>.instance.CloseCurPopup();
                if (this.PopupCallback != null)
                    this.PopupCallback(string.Empty);
                break;
        }
    }

    private void LocalInit()
    {
        this.sp_txt_InfoTitle.text = LocalizationMgr.GetMessage(12301);
        this.sp_txt_ScoreTitle.text = LocalizationMgr.GetMessage(12302);
        this.sp_txt_CharacterTitle.text = LocalizationMgr.GetMessage(12303);
        this.sp_txt_BuddyTitle.text = LocalizationMgr.GetMessage(12304);
        this.sp_txt_TreasureTitle.text = LocalizationMgr.GetMessage(12305);
        // The three slot titles pass their slot number, 1 to 3, into the message as an argument.
        this.sp_txt_1stTitle.text = LocalizationMgr.GetMessage(10258, 1);
        this.sp_txt_2stTitle.text = LocalizationMgr.GetMessage(10259, 2);
        this.sp_txt_3stTitle.text = LocalizationMgr.GetMessage(10260, 3);
        this.sp_txt_CommonTresureTitle.text = LocalizationMgr.GetMessage(12307);
    }

    /// <summary>
    /// Redraws every player-dependent part of the popup in order: name and score, country, rank,
    /// treasure slots, then character and buddy slots, hiding whatever the data leaves empty.
    /// </summary>
    void SetDetailUI()
    {
        // With no player the method returns before touching any widget, so the popup keeps what it
        // showed before.
        if (this.FriendInfo == null)
            return;

        this.sp_txt_NickName.text = this.FriendInfo.NickName;
        // The custom format adds group separators and drops decimals, so 1234567 shows as
        // 1,234,567 with the current culture's separator.
        this.sp_txt_Score.text = string.Format("{0:#,##0}", FriendInfo.BestScroe);

        // The signed-in user's own entry takes the locally stored country code; any other player
        // takes the code sent with the friend data.
        string s = (this.FriendInfo.UserId == MonoSingleton<PlayerData>.instance.m_UserId) ? MonoSingleton<PlayerData>.instance.m_CountryCode : this.FriendInfo.CountryCode;
        RegionInfo ri = null;
        // RegionInfo throws for a code it cannot resolve; the empty catch leaves ri null, so the
        // name falls back to "Unknown" instead of aborting the rest of the redraw.
        try
        {
            ri = new RegionInfo(s);
        }
        catch { }

        if(ri != null)
        {
            // Name fallback order is English name, then the three-letter region name, then the raw
            // code.
            if (!string.IsNullOrEmpty(ri.EnglishName))
                this.sp_txt_NationName.text = ri.EnglishName;
            else if (!string.IsNullOrEmpty(ri.ThreeLetterWindowsRegionName))
                this.sp_txt_NationName.text = ri.ThreeLetterWindowsRegionName;
            else
                this.sp_txt_NationName.text = s;
        }
        else
        {
            this.sp_txt_NationName.text = "Unknown";
        }

        // The flag is resolved separately from the raw code, so a code RegionInfo rejects can
        // still get a flag if the config table has an entry for it.
        this.CheckCountryCode(s);

        // A zero best score with a nonzero rank does not show the player's own rank; it shows the
        // Rank of the last entry in the total or friend list, chosen by RankType.
        if (this.FriendInfo.BestScroe == 0 && this.FriendInfo.Rank != 0)
        {
            this.sp_img_RankingMedal.gameObject.SetActive(false);
            this.sp_txt_RankingNumber.gameObject.SetActive(true);
            if (this.RankType == ListItemRanking.RankingType.Total)
                this.sp_txt_RankingNumber.text = LocalizationMgr.GetMessage(10934, MonoSingleton<PlayerData>.instance.GetTotalRankList().LastOrDefault().Rank);
            else
                this.sp_txt_RankingNumber.text = LocalizationMgr.GetMessage(10934, MonoSingleton<PlayerData>.instance.GetFriendRankList().LastOrDefault().Rank);
        }
        else
        {
            this.sp_txt_RankingNumber.gameObject.SetActive(false);
            this.sp_img_RankingMedal.gameObject.SetActive(true);
            // Ranks 1 to 3 swap in a gold, silver or bronze medal sprite from config keys; any
            // other nonzero rank hides the medal and shows the number, so rank 7 prints message
            // 10934 with 7.
            switch (this.FriendInfo.Rank)
            {
                // Rank 0 hides both the medal and the number.
                case 0:
                    this.sp_img_RankingMedal.gameObject.SetActive(false);
                    this.sp_txt_RankingNumber.gameObject.SetActive(false);
                    break;
                case 1:
                    this.sp_img_RankingMedal.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("RankingMedalGold"));
                    break;
                case 2:
                    this.sp_img_RankingMedal.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("RankingMedalSilver"));
                    break;
                case 3:
                    this.sp_img_RankingMedal.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("RankingMedalBronze"));
                    break;
                default:
                    this.sp_img_RankingMedal.gameObject.SetActive(false);
                    this.sp_txt_RankingNumber.gameObject.SetActive(true);
                    this.sp_txt_RankingNumber.text = LocalizationMgr.GetMessage(10934, this.FriendInfo.Rank);
                    break;
            }   
        }

        // Every treasure slot is hidden first; the equipped-item loop below shows only the slots
        // it fills.
        for (int i = 0; i < this.CommonTreasure.Count; i++)
        {
            this.CommonTreasure[i].SetActive(false);
        }

        for (int i = 0; i < this.RunnerTreasure.Count; i++)
        {
            this.RunnerTreasure[i].SetActive(false);
        }

        // Counts the character slots filled, so the loops at the end can hide the rest.
        int result = 0;
        if (this.FriendInfo.RunningCharacterIndex != null)
        {
            for (int i = 0; i < this.FriendInfo.RunningCharacterIndex.Length; i++)
            {
                // The stored running-character value goes through CheckCharacterIcon to get the
                // item id that is then looked up.
                int charIdx = MonoSingleton<PlayerData>.instance.CheckCharacterIcon(this.FriendInfo.RunningCharacterIndex[i]);
                ItemInfo charData = MonoSingleton<ItemTableMgr>.instance.GetItemData(charIdx);
                if (this.CharacterIcon.Count > i)
                {
                    this.CharacterIcon[i].gameObject.SetActive(true);
                    result++;
                    // Known characters use the icon name with suffix "nr"; an unknown id falls
                    // back to item 101 drawn with suffix "dis".
                    if (charData != null)
                        this.CharacterIcon[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(charData.Icon + "nr");
                    else
                    {
                        charData = MonoSingleton<ItemTableMgr>.instance.GetItemData(101);
                        this.CharacterIcon[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(charData.Icon + "dis");
                    }
                }

                // A buddy is shown only when its slot exists, the relay array reaches index i and
                // the id there is positive; an id with no item data falls back to item 1000001.
                if (this.BuddyIcon.Count > i && this.FriendInfo.RelayBuddy != null && this.FriendInfo.RelayBuddy.Length > i && this.FriendInfo.RelayBuddy[i] > 0)
                {
                    ItemInfo buddyData = MonoSingleton<ItemTableMgr>.instance.GetItemData(this.FriendInfo.RelayBuddy[i]);
                    if (buddyData == null)
                        buddyData = MonoSingleton<ItemTableMgr>.instance.GetItemData(1000001);

                    this.BuddyIcon[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(buddyData.Icon);
                    this.BuddyIcon[i].gameObject.SetActive(true);
                }
                else
                    this.BuddyIcon[i].gameObject.SetActive(false);
            }

            //コモン보물
            if (this.FriendInfo.EquipItems != null)
            {
                // EquipItems, EquipItems_SlotNum, EquipItems_Evolve and EquipItems_Level are
                // parallel arrays read with the same i. This loop sits inside the
                // running-character check, so treasures are drawn only when that array is
                // non-null.
                for (int i = 0; i < this.FriendInfo.EquipItems.Length; i++)
                {
                    // An id with no item data falls back to item 10001, so the slot still gets a
                    // sprite.
                    ItemInfo data = MonoSingleton<ItemTableMgr>.instance.GetItemData(this.FriendInfo.EquipItems[i]);
                    if (data == null)
                        data = MonoSingleton<ItemTableMgr>.instance.GetItemData(10001);

                    // The item type picks the row: character treasures go to the runner row and
                    // every other type goes to the common row.
                    if (data.InGameItemType != TomInGameObject.TYPE.CharacterTreasure)
                    {
                        //보물
                        if (this.FriendInfo.EquipItems_SlotNum == null || this.FriendInfo.EquipItems_SlotNum.Length == 0)
                            break;

                        // Common slot numbers are 1-based, so slot 1 maps to index 0 and slot 3 to
                        // index 2; with no slot numbers at all the break ends the whole loop.
                        int index = this.FriendInfo.EquipItems_SlotNum[i] - 1;
                        StageLobby.instance.SetIcon_ItemIconColorSet_Handler(data.Grade, this.CommonTreasure_Frame[index], null, data.ItemId); //보물 테두리 따로 보여짐
                        this.CommonTreasure_EvolveMark[index].SetActive((this.FriendInfo.EquipItems_Evolve != null) && (this.FriendInfo.EquipItems_Evolve[i] == 1) );
                        // A positive level shows as "+level", so level 3 reads "+3"; level 0 or a
                        // missing level array leaves the text empty, and the next line hides it.
                        CommonTreasure_Enhance[index].text = (this.FriendInfo.EquipItems_Level != null && this.FriendInfo.EquipItems_Level[i] > 0) ? "+" + this.FriendInfo.EquipItems_Level[i] : string.Empty;
                        CommonTreasure_Enhance[index].gameObject.SetActive(!string.IsNullOrEmpty(this.CommonTreasure_Enhance[index].text));

                        // An evolve flag of 1 swaps in the evolved icon and shows the evolve mark
                        // set just above.
                        if ((this.FriendInfo.EquipItems_Evolve != null) && (this.FriendInfo.EquipItems_Evolve[i] == 1))
                        {
                            this.CommonTreasure_Icon[index].sprite = MonoSingleton<DataMgr>.instance.GetSprite(data.EvloveIcon);
                        }
                        else
                        {
                            this.CommonTreasure_Icon[index].sprite = MonoSingleton<DataMgr>.instance.GetSprite(data.Icon);
                        }
                        
                        this.CommonTreasure[index].SetActive(true);
                    }
                    else
                    {
                        if (this.FriendInfo.EquipItems_SlotNum == null || this.FriendInfo.EquipItems_SlotNum.Length == 0)
                            break;
                        
                        // Runner slot numbers start at 4, so slot 4 maps to index 0 and slot 6 to
                        // index 2.
                        int index = this.FriendInfo.EquipItems_SlotNum[i] - 4;


                        StageLobby.instance.SetIcon_ItemIconColorSet_Handler(data.Grade, this.RunnerTreasure_Frame[index], null, data.ItemId); //보물 테두리 따로 보여짐
                        this.RunnerTreasure_EvolveMark[index].SetActive((this.FriendInfo.EquipItems_Evolve != null) && (this.FriendInfo.EquipItems_Evolve[i] == 1));
                        RunnerTreasure_Enhance[index].text = (this.FriendInfo.EquipItems_Level != null && this.FriendInfo.EquipItems_Level[i] > 0) ? "+" + this.FriendInfo.EquipItems_Level[i] : string.Empty;
                        RunnerTreasure_Enhance[index].gameObject.SetActive(!string.IsNullOrEmpty(this.RunnerTreasure_Enhance[index].text));

                        if ((this.FriendInfo.EquipItems_Evolve != null) && (this.FriendInfo.EquipItems_Evolve[i] == 1))
                        {
                            this.RunnerTreasure_Icon[index].sprite = MonoSingleton<DataMgr>.instance.GetSprite(data.EvloveIcon);
                        }
                        else
                        {
                            this.RunnerTreasure_Icon[index].sprite = MonoSingleton<DataMgr>.instance.GetSprite(data.Icon);
                        }

                        // The character icon comes from the Ability of the item's first ability
                        // entry, so the item needs at least one entry in ListItemAbility.
                        this.RunnerTreasure_charIcon[index].sprite = MonoSingleton<ItemTableMgr>.instance.GetRunnerTreasureCharIcon(data.ListItemAbility[0].Ability);

                        this.RunnerTreasure[index].SetActive(true);
                    }
                }
            }
        }

        // Hides trailing slots from the end down to the filled count; with two running characters,
        // result is 2 and only slot index 2 is hidden, and with a null array every slot is hidden.
        for (int i = CharacterIcon.Count - 1; i >= result; i--)
        {
            this.CharacterIcon[i].gameObject.SetActive(false);
        }

        for (int i = BuddyIcon.Count - 1; i >= result; i--)
        {
            this.BuddyIcon[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the flag sprite from the string config table, using "image_UN" when the code is empty
    /// or has no flag entry.
    /// </summary>
    void CheckCountryCode(string countryCode)
    {
        if (string.IsNullOrEmpty(countryCode))
        {
            this.sp_img_nation.sprite = MonoSingleton<DataMgr>.instance.GetSprite("image_UN");
            return;
        }

        string code = countryCode;
        // Commas are stripped before the lookup, so "U,S" looks up the same key as "US".
        if (code.Contains(","))
            code = code.Replace(",", string.Empty);

        string icon = string.Empty;
        // The config key is "flag_" followed by the code, for example "flag_US"; the value found
        // is the sprite name passed to GetSprite.
        if (MonoSingleton<StringConfigTableMgr>.instance.TryGetStringConfigData(string.Format("flag_{0}", code), out icon))
        {
            this.sp_img_nation.sprite = MonoSingleton<DataMgr>.instance.GetSprite(icon);
        }
        else
        {
            this.sp_img_nation.sprite = MonoSingleton<DataMgr>.instance.GetSprite("image_UN");
        }
    }
}
