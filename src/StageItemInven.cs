/*
 * Runs an inventory popup with an item tab and a buddy tab. The item tab lists owned consumables
 * and materials in pooled cells keyed by item id. One mode selects a single item to describe, use
 * or extract. The other toggles several items into the static listSelectItem and totals their
 * extraction yield. The buddy tab fetches the buddy list from the server and shows the selected
 * buddy through the static m_SelectBuddyInfo delegate, which init binds to this instance. It
 * drives equip, unequip, imprinting a character, evolving and removing an imprint through
 * confirmation popups and PlayerDataMgr requests that refresh the views on success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CustomNetwork;
using ElsarixFramework;
using TangentFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Implements IListener so that HandleEvent receives the "CharImPrinting" event once init has
/// registered this stage with ListenerManager.
/// </summary>
public class StageItemInven : Stage, IListener
{
  [SerializeField] GameObject sp_obj_BuddyInven;
  [SerializeField] GameObject sp_obj_ItemInven;
  [SerializeField] GameObject sp_obj_BuddyTabOn;
  [SerializeField] GameObject sp_obj_BuddyTab;
  [SerializeField] GameObject sp_obj_ItemTabOn;
  [SerializeField] Text sp_txt_BuddytabOnTitle;
  [SerializeField] Text sp_txt_BuddytabOffTitle;
  [SerializeField] GameObject sp_obj_LinkEffect;
  [SerializeField] Button sp_btn_BuddyEvolve;
  [SerializeField] Button sp_btn_CarvCancel;
  [SerializeField] GameObject sp_obj_BuddyEquip;
  [SerializeField] Text sp_txt_BuddyEquipText;
  [SerializeField] GameObject sp_obj_BuddyUnequip;
  [SerializeField] Text sp_txt_BuddyUnequipText;
  [SerializeField] Text sp_txt_BuddyEvolveText;
  [SerializeField] Text sp_txt_ImprintedTitle;
  [SerializeField] Text sp_txt_EmptyImprinted;
  [SerializeField] Text sp_txt_EmptyBuddyList;
  [SerializeField] Image sp_img_BuddyIcon;
  [SerializeField] GameObject sp_obj_BuddyEquipEffect01;
  [SerializeField] Text sp_txt_BuddyName;
  [SerializeField] Text sp_txt_BuddySkillType;
  [SerializeField] Text sp_txt_BuddySkillDesc;
  [SerializeField] GameObject sp_obj_SkillInfoBG;
  [SerializeField] GameObject sp_obj_EmptyImPrinting;
  [SerializeField] GameObject sp_obj_ImPrinted;
  [SerializeField] Image sp_img_CharIcon;
  [SerializeField] Text sp_txt_CharName;
  [SerializeField] GameObject sp_obj_CharEquipEffect01;
  [SerializeField] Image sp_img_BuddySkill_01;
  [SerializeField] Image sp_img_BuddySkill_02;
  [SerializeField] Image sp_img_BuddySkill_03;
  [SerializeField] Text sp_txt_BuddySkill_01_Info;
  [SerializeField] Text sp_txt_BuddySkill_01_OffInfo;
  [SerializeField] Text sp_txt_BuddySkill_02_OffInfo;
  [SerializeField] Text sp_txt_BuddySkill_02_Info;
  [SerializeField] Text sp_txt_BuddySkill_03_Info;
  [SerializeField] Text sp_txt_BuddySkill_03_OffInfo;
  [SerializeField] GameObject sp_obj_EmptyBuddyImg;
  [SerializeField] GameObject sp_obj_BuddyItemHolder;
  [SerializeField] GameObject sp_obj_SelectCharacterUI;
  [SerializeField] GameObject sp_obj_CharHolder;
  /// <summary>
  /// Sprite names for lit and unlit skill slot backgrounds, looked up through DataMgr by
  /// ClearBuddyInfo, ActiveBuddySkillIcon and SetSelectBuddyInfo.
  /// </summary>
  string BuddySkillOnBGName = "bg_team_bonus_on";
  string BuddySkillOffBGName = "bg_level_relay";

  /// <summary>
  /// Pools of list cells. A cell is added only when the data has more entries than existing cells,
  /// so the pools grow to the largest list seen and are reused afterwards.
  /// </summary>
  ListItemManager<ListItemBuddy> m_BuddyItemList = new ListItemManager<ListItemBuddy>();
  ListItemManager<ListItemSetMyCharacter> m_CharItemList = new ListItemManager<ListItemSetMyCharacter>();

  /// <summary>
  /// The buddy cell whose details are shown. It is public static so it can be reached from outside
  /// this instance. ClearBuddyInfo resets it to null, and most buddy handlers check it before use.
  /// </summary>
  public static ListItemBuddy SelectUserBuddySell;
  PlayerData.UserCharacterItem SelectCharacterItem = null;
  /// <summary>
  /// Parallel lists indexed 0 to 2 for the three skill slots. They are filled once by SetList
  /// during init and must be filled before SetSelectBuddyInfo indexes them.
  /// </summary>
  List<Image> BuddySkillImage = new List<Image>();
  List<Text> BuddySkillOffText = new List<Text>();
  List<Text> BuddySkillOnText = new List<Text>();

  /// <summary>
  /// Character item id picked in the selector. OpenCharacterSelect resets it to 0 on every call,
  /// and HandleEvent sets it again through SetCharacterImPrint. The equip handler reads it to
  /// decide which character to imprint.
  /// </summary>
  int imprintCharacterId = 0;
  /// <summary>
  /// Total extraction yield of the current multi-selection, computed by SetSelectedItemMultiItem
  /// and shown in the success message after a multi extract.
  /// </summary>
  int m_amountCount;
  /// <summary>
  /// Static delegates bound to this instance in init, so code holding only the type can forward a
  /// buddy selection or a selector cancel to the live stage.
  /// </summary>
  public delegate void SelectBuddy(PlayerData.UserBuddyItem data);
  public static SelectBuddy m_SelectBuddyInfo;

  public delegate void CancelBuddy();
  public static CancelBuddy m_CancelBuddy;

  /// <summary>
  /// Only "CharImPrinting" is acted on, and its data is cast to a UserCharacterItem. Returning true
  /// for every event ends the listener chain here, whatever the event name.
  /// </summary>
  public bool HandleEvent(string eventName, object data)
  {
    if (eventName == "CharImPrinting")
    {
      SelectCharacterItem = (PlayerData.UserCharacterItem)data;
      SetCharacterImPrint(SelectCharacterItem.ItemId);
    }
    return true; // false-> Fail and skip to next. true-> break the chain.
  }

  /// <summary>
  /// Opens or closes the character selector. Opening sets label 11319 on the equip button, disables
  /// evolve and fills one cell per owned character. Closing restores the equip label or buttons
  /// from the selected buddy's equip state.
  /// </summary>
  void OpenCharacterSelect(bool IsOpen)
  {
    if (IsOpen == true)
    {
      sp_txt_BuddyEquipText.text = LocalizationMgr.GetMessage(11319);
    }
    else
    {
      // Without a selected buddy there is no state to mirror, so the default equip label is
      // restored.
      if (SelectUserBuddySell == null)
        sp_txt_BuddyEquipText.text = LocalizationMgr.GetMessage(11310);
      else
        SetEquipState(SelectUserBuddySell.GetSelectBuddyInfo());
    }

    sp_btn_BuddyEvolve.interactable = !IsOpen;
    sp_obj_SelectCharacterUI.SetActive(IsOpen);
    imprintCharacterId = 0; // -> default : remove exist character imprint

    if (IsOpen == true)
    {
      List<PlayerData.UserCharacterItem> userCharacterList = MonoSingleton<PlayerData>.instance.GetUserCharacterList();
      for (int i = 0; i < userCharacterList.Count; i++)
      {
        // Adds a cell only when the pool is shorter than the character list, then reuses cell i
        // for character i.
        if (m_CharItemList.GetList().Count <= i)
        {
          m_CharItemList.Add(sp_obj_CharHolder, "ListItemSetMyCharacter");
        }
        m_CharItemList.GetList()[i].SetCharIndex(userCharacterList[i].ItemId);
      }
    }
  }

  /// <summary>
  /// Appends to the skill lists, so it must run only once. init calls it once, and calling it again
  /// would make the lists longer than three.
  /// </summary>
  void SetList()
  {
    BuddySkillImage.Add(sp_img_BuddySkill_01);
    BuddySkillImage.Add(sp_img_BuddySkill_02);
    BuddySkillImage.Add(sp_img_BuddySkill_03);
    BuddySkillOffText.Add(sp_txt_BuddySkill_01_OffInfo);
    BuddySkillOffText.Add(sp_txt_BuddySkill_02_OffInfo);
    BuddySkillOffText.Add(sp_txt_BuddySkill_03_OffInfo);
    BuddySkillOnText.Add(sp_txt_BuddySkill_01_Info);
    BuddySkillOnText.Add(sp_txt_BuddySkill_02_Info);
    BuddySkillOnText.Add(sp_txt_BuddySkill_03_Info);
    sp_txt_BuddyEvolveText.text = LocalizationMgr.GetMessage(11309); // 진화시키기;
    sp_txt_BuddyEquipText.text = LocalizationMgr.GetMessage(11310);  //버디 장착하기";
  }

  /// <summary>
  /// Shows exactly one tab. Leaving the buddy tab rebuilds the item inventory and clears all buddy
  /// selection state, so returning later starts from an empty detail panel.
  /// </summary>
  void SetTab(bool IsBuddy)
  {
    sp_obj_BuddyTabOn.SetActive(IsBuddy);
    sp_obj_BuddyInven.SetActive(IsBuddy);

    sp_obj_ItemTabOn.SetActive(!IsBuddy);
    sp_obj_ItemInven.SetActive(!IsBuddy);
    // The multi-extract title's parent is shown only on the item tab.
    sp_txt_MultiTitle.transform.parent.gameObject.SetActive(!IsBuddy);

    if (IsBuddy == false)
    {
      SetItemInven();
      ClearBuddyInfo();
    }
  }

  /// <summary>
  /// Returns the buddy detail panel to its empty state and removes the highlight from the
  /// previously selected cell before dropping the reference. The final OpenCharacterSelect(false)
  /// runs after SelectUserBuddySell is null, so the equip label falls back to the default text.
  /// </summary>
  void ClearBuddyInfo()
  {
    sp_obj_EmptyImPrinting.SetActive(true);
    sp_obj_ImPrinted.SetActive(false);
    sp_obj_CharEquipEffect01.SetActive(false);
    sp_obj_BuddyEquipEffect01.SetActive(false);

    sp_img_BuddySkill_01.sprite = MonoSingleton<DataMgr>.instance.GetSprite(BuddySkillOffBGName);
    sp_img_BuddySkill_02.sprite = MonoSingleton<DataMgr>.instance.GetSprite(BuddySkillOffBGName);
    sp_img_BuddySkill_03.sprite = MonoSingleton<DataMgr>.instance.GetSprite(BuddySkillOffBGName);

    ActiveBuddySkillIcon(0);

    sp_txt_BuddyName.text = string.Empty;
    sp_obj_SkillInfoBG.SetActive(false);
    sp_img_BuddyIcon.gameObject.SetActive(false);

    if (SelectUserBuddySell != null)
      SelectUserBuddySell.sp_obj_SeletImg.SetActive(false);

    SelectUserBuddySell = null;
    SelectCharacterItem = null;

    // -> Init Button
    sp_obj_BuddyEquip.SetActive(true);
    sp_obj_BuddyUnequip.SetActive(false);

    OpenCharacterSelect(false);
  }

  /// <summary>
  /// Slot n is lit when Enhance is at least n. For example, Enhance 2 shows the on-text and lit
  /// sprite for slots 1 and 2 and the off-text and unlit sprite for slot 3. Enhance 0 turns all
  /// three off.
  /// </summary>
  void ActiveBuddySkillIcon(int Enhance)
  {
    // Enable Text
    sp_txt_BuddySkill_01_Info.gameObject.SetActive(Enhance >= 1);
    sp_txt_BuddySkill_02_Info.gameObject.SetActive(Enhance >= 2);
    sp_txt_BuddySkill_03_Info.gameObject.SetActive(Enhance >= 3);

    // Enable OffText
    sp_txt_BuddySkill_01_OffInfo.gameObject.SetActive(Enhance < 1);
    sp_txt_BuddySkill_02_OffInfo.gameObject.SetActive(Enhance < 2);
    sp_txt_BuddySkill_03_OffInfo.gameObject.SetActive(Enhance < 3);

    // Enable Light
    sp_img_BuddySkill_01.sprite = MonoSingleton<DataMgr>.instance.GetSprite(Enhance >= 1 ? BuddySkillOnBGName : BuddySkillOffBGName);
    sp_img_BuddySkill_02.sprite = MonoSingleton<DataMgr>.instance.GetSprite(Enhance >= 2 ? BuddySkillOnBGName : BuddySkillOffBGName);
    sp_img_BuddySkill_03.sprite = MonoSingleton<DataMgr>.instance.GetSprite(Enhance >= 3 ? BuddySkillOnBGName : BuddySkillOffBGName);
  }

  /// <summary>
  /// Switches to the buddy tab, then requests the buddy list from the server. Only on success are
  /// the cells rebuilt and the equip buttons updated for buddyUID. A lookup that yields null leaves
  /// the buttons unchanged, because SetEquipState ignores null.
  /// </summary>
  void CreateBuddySell(long buddyUID = 0)
  {
    SetTab(true);
    MonoSingleton<PlayerDataMgr>.instance.GetBuddyList(delegate (TangentFramework.HttpNetwork.Packet p, bool success)
    {
      if (success == true)
      {
        UpdateBuddySell();
        var buddyData = MonoSingleton<PlayerData>.instance.GetBuddyDataByUID(buddyUID);
        SetEquipState(buddyData);
      }
    });
  }

  /// <summary>
  /// Syncs pooled cells with the buddy list. For example, with 5 cells and 3 buddies, cells 0 to 2
  /// are filled and cells 3 and 4 are hidden. The empty image is shown only when the list has no
  /// entries.
  /// </summary>
  void UpdateBuddySell()
  {
    List<PlayerData.UserBuddyItem> BuddyList = MonoSingleton<PlayerData>.instance.GetUserBuddyList();
    for (int i = 0; i < BuddyList.Count; i++)
    {
      if (m_BuddyItemList.GetList().Count <= i)
      {
        m_BuddyItemList.Add(sp_obj_BuddyItemHolder, "ListItemBuddy");
      }
      m_BuddyItemList.GetList()[i].SetBuddySell(BuddyList[i]);
    }

    for (int i = BuddyList.Count; i < m_BuddyItemList.GetList().Count; ++i)
    {
      m_BuddyItemList.GetList()[i].gameObject.SetActive(false);
    }

    sp_obj_EmptyBuddyImg.SetActive(BuddyList.Count <= 0);
  }

  /// <summary>
  /// Requires SelectUserBuddySell to be set, since it is read first. With IsClear false (a
  /// character picked in the selector), the imprinted panel is shown for the picked character. With
  /// IsClear true (from SetSelectBuddyInfo), the panels follow the buddy's stored CharacterId: 0
  /// shows the empty panel and a positive id shows the imprinted panel.
  /// </summary>
  void SetCharacterImPrint(int CharacterId, bool IsClear = false)
  {
    PlayerData.UserBuddyItem BuddyInfo = SelectUserBuddySell.GetSelectBuddyInfo();

    imprintCharacterId = CharacterId;  //저장한다
    if (BuddyInfo != null)
    {
      // Traced cases: IsClear false gives empty false and imprinted true. IsClear true with
      // CharacterId 0 gives empty true and imprinted false.
      sp_obj_EmptyImPrinting.SetActive(IsClear ? BuddyInfo.CharacterId <= 0 : IsClear);
      sp_obj_ImPrinted.SetActive(IsClear ? BuddyInfo.CharacterId > 0 : !IsClear);

      // The cancel-imprint button appears only when the imprinted panel is up and the buddy
      // already carries a server-side CharacterUID. A character only picked locally has UID 0, so
      // no cancel is offered.
      if (sp_obj_ImPrinted.activeSelf)
      {
        sp_btn_CarvCancel.gameObject.SetActive(!(BuddyInfo.CharacterUID == 0));
      }
    }

    //입력값
    ItemInfo charInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(CharacterId);
    if (charInfo != null)
    {
      // Deactivating and then reactivating the effect object makes its components receive a fresh
      // enable, so the effect replays on every change.
      sp_obj_CharEquipEffect01.SetActive(false);
      sp_obj_CharEquipEffect01.SetActive(true);

      sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(charInfo.Icon + "nr");
      sp_txt_CharName.text = charInfo.Name;
    }
  }

  /// <summary>
  /// Shows either the equip button or the unequip button according to IsEquiped, and resets the
  /// equip label when unequipped. A null buddy leaves everything unchanged.
  /// </summary>
  void SetEquipState(PlayerData.UserBuddyItem buddy)
  {
    if (buddy == null)
      return;
    if (buddy.IsEquiped)
    {
      sp_obj_BuddyEquip.SetActive(false);
      sp_obj_BuddyUnequip.SetActive(true);
    }
    else
    {
      //장착
      sp_txt_BuddyEquipText.text = LocalizationMgr.GetMessage(11310);
      sp_obj_BuddyEquip.SetActive(true);
      sp_obj_BuddyUnequip.SetActive(false);
    }
  }

  /// <summary>
  /// Bound to m_CancelBuddy. Closing the selector with its close button reverts the imprint panel
  /// to the empty look, without touching the buddy's stored imprint.
  /// </summary>
  void CancelSelectCharacter()
  {
    sp_obj_EmptyImPrinting.SetActive(true);
    sp_obj_ImPrinted.SetActive(false);
  }
  /// <summary>
  /// Reached through m_SelectBuddyInfo. It fills the panel in order: icon and name, base skill,
  /// imprint panel, passive bonus text and the three evolve slots. It finishes by syncing the
  /// imprint panel to the stored imprint and closing the selector. A null buddy changes nothing.
  /// </summary>
  void SetSelectBuddyInfo(PlayerData.UserBuddyItem buddy)
  {
    if (buddy != null)
    {
      sp_obj_BuddyEquipEffect01.SetActive(false);
      sp_obj_BuddyEquipEffect01.SetActive(true);

      var itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(buddy.ItemId);
      sp_img_BuddyIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemData.Icon);
      sp_img_BuddyIcon.gameObject.SetActive(true);

      sp_txt_BuddyName.text = itemData.Name;

      // This first skill text comes from the buddy's own ability list. It is always overwritten
      // below, either by the passive bonus text or by empty strings.
      ItemAbilityInfo Ability = itemData.ListItemAbility.Find(item => item.AbilityId == buddy.Level0_AbilityID);
      sp_txt_BuddySkillType.text = (Ability != null) ? Ability.Ability.TriggerType.ToString() : string.Empty;
      sp_txt_BuddySkillDesc.text = (Ability != null) ? Ability.Ability.Effect.ToString() : string.Empty;
      sp_obj_SkillInfoBG.SetActive(true);

      sp_obj_EmptyImPrinting.SetActive(buddy.CharacterId <= 0);
      sp_obj_ImPrinted.SetActive(buddy.CharacterId > 0);
      if (buddy.CharacterId > 0)
      {
        var charInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(buddy.CharacterId);
        if (charInfo != null)
        {
          sp_obj_CharEquipEffect01.SetActive(false);
          sp_obj_CharEquipEffect01.SetActive(true);

          sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(charInfo.Icon + "nr");
          sp_txt_CharName.text = charInfo.Name;
        }
      }

      // Level0_AbilityID is looked up as an item id, and its first ability supplies the passive
      // value. Value2 is scaled by 0.01 and rounded to three places. Soulmate and master config
      // increases are summed, and addValue * 0.0001 is applied as a fraction. Example: Value2 500
      // gives 5; addValue 1000 adds 5 * 0.1, so the text reads "5.5 %".
      var itemDataBair = MonoSingleton<ItemTableMgr>.instance.GetItemData(buddy.Level0_AbilityID);
      if (itemDataBair != null && itemDataBair.ListItemAbility.Count > 0)
      {
        var abilityValue = itemDataBair.ListItemAbility[0].GetAbilityValueInfo();
        bool isMaster = MonoSingleton<PlayerData>.instance.IsBuddyMaster(buddy.UID);
        bool isSoulmate = buddy.IsSoulMate;
        float totalValue = Utils.RoundValue(abilityValue.Value2 * 0.01f, 3);
        if (isMaster == true || isSoulmate == true)
        {
          int addValue = 0;
          if (isSoulmate == true)
          {
            addValue += MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SoulMateIncreaseValue");
          }
          if (isMaster == true)
          {
            addValue += MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MasterIncreaseValue");
          }

          if (addValue > 0)
          {
            totalValue += totalValue * Utils.RoundValue(addValue * 0.0001f, 3);
          } 
        }
        string valueStr = string.Format("{0} %", totalValue);

        sp_txt_BuddySkillType.text = LocalizationMgr.GetMessage(11340); // Passive Skill


        sp_txt_BuddySkillDesc.text = string.Format("{0} {1}", itemDataBair.ListItemAbility[0].Ability.Name, valueStr);
      }
      else
      {
        sp_txt_BuddySkillType.text = string.Empty;
        sp_txt_BuddySkillDesc.text = string.Empty;
      }

      // Every slot gets the lit background and has its off-text hidden. The lock state is carried
      // only by the label text. Slot 3 uses format 11339 and slots 1 and 2 use 11318, each filled
      // with the slot number and either the ability name or the lock text 11348.
      for (int i = 0; i < 3; ++i)
      {
        BuddySkillImage[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(BuddySkillOnBGName);
        BuddySkillOffText[i].gameObject.SetActive(false);

        int abilityId = 0;
        switch (i + 1)
        {
          case 1:
            abilityId = buddy.Level1_AbilityID;
            break;
          case 2:
            abilityId = buddy.Level2_AbilityID;
            break;
          case 3:
            abilityId = buddy.Level3_AbilityID;
            break;
        }

        ItemInfo skillInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(abilityId);
        if (skillInfo != null)
        {
          Ability = skillInfo.ListItemAbility.Count > 0 ? skillInfo.ListItemAbility[0] : null;
        }

        int locFormatValue = ((i + 1 >= 3) ? 11339 : 11318);
        if (Ability != null && checkEvolve(buddy, i + 1) == false)
        {
          var skillValue = Ability.GetAbilityValueInfo();
          // With UseAblePercent equal to 1, Value2 250 shows as "2.5 %". Otherwise the raw Value2
          // is shown, so the label reads, for example, "... +250".
          string addValueString = (skillValue.UseAblePercent == 1) ? string.Format("{0} %", Utils.RoundValue(skillValue.Value2 * 0.01f, 3)) : skillValue.Value2.ToString();
          string labelString = string.Format(LocalizationMgr.GetMessage(locFormatValue), i + 1, Ability.Ability.Name);
          BuddySkillOnText[i].text = string.Format("{0} +{1}", labelString, addValueString);
        }
        else
        {
          string lockString = string.Format(LocalizationMgr.GetMessage(locFormatValue), i + 1, LocalizationMgr.GetMessage(11348));
          BuddySkillOnText[i].text = lockString;
        }
        BuddySkillOnText[i].gameObject.SetActive(true);
      }
      // IsClear true makes the panels follow the stored imprint. The following
      // OpenCharacterSelect(false) then resets imprintCharacterId to 0 and restores the equip
      // buttons, so the order of these two calls matters.
      SetCharacterImPrint((buddy == null) ? 0 : buddy.CharacterId, true);
      OpenCharacterSelect(false);
    }
  }

  /// <summary>
  /// Returns true when slot curlevel should read as locked, which happens whenever curlevel exceeds
  /// EvolveLevel. This includes the next level while isEvolve is set. Example: with EvolveLevel 1,
  /// slot 1 shows its ability and slots 2 and 3 are locked. A null buddy gives false.
  /// </summary>
  bool checkEvolve(PlayerData.UserBuddyItem BuddyData, int curlevel)
  {
    if (BuddyData != null)
    {
      if (BuddyData.EvolveLevel + 1 == curlevel && BuddyData.isEvolve == true)
      {
        return true;
      }
      else if (BuddyData.EvolveLevel < curlevel)
      {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Follows a successful imprint. A yes/no popup offers to equip straight away, and only "Yes"
  /// proceeds to SetEquip.
  /// </summary>
  void SetEquipAfterImprinting(string buddyName)
  {
    string locString = string.Format(LocalizationMgr.GetMessage(11345), buddyName);
    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", locString), delegate (string str)
    {
      if (str == "Yes")
      {
        SetEquip();
      }
    });
  }
  /// <summary>
  /// Toggles the selected buddy's equip state on the server. While an evolution is running, that is
  /// while Evolve_sDate plus Evolve_time minutes is still ahead of local DateTime.Now (for example
  /// a start at 10:00 with 30 minutes blocks until 10:30), only message 11321 is shown.
  /// </summary>
  void SetEquip()
  {
    if (SelectUserBuddySell != null)
    {
      var timeTicks = SelectUserBuddySell.GetSelectBuddyInfo().Evolve_sDate.AddMinutes(SelectUserBuddySell.GetSelectBuddyInfo().Evolve_time) - DateTime.Now;
      if (timeTicks.TotalMilliseconds > 0)
      {
        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(11321)), delegate (string str)
        {
        });
      }
      else
      {
        long charUID = SelectUserBuddySell.GetSelectBuddyInfo().CharacterUID;
        long buddyUID = SelectUserBuddySell.GetSelectBuddyInfo().UID;
        EquipBuddyFunc equipFunc = null;

        // Both PlayerDataMgr methods match EquipBuddyFunc, so one call site serves both
        // directions. On success CreateBuddySell(buddyUID) refetches the list and shows the button
        // for the new state.
        if (SelectUserBuddySell.GetSelectBuddyInfo().IsEquiped == true)
        {
          equipFunc = MonoSingleton<PlayerDataMgr>.instance.UnEquipBuddy;
        }
        else
        {
          equipFunc = MonoSingleton<PlayerDataMgr>.instance.EquipBuddy;
        }
        equipFunc(charUID, buddyUID, delegate (TangentFramework.HttpNetwork.Packet p, bool success)
        {
          if (success == true)
          {
            CreateBuddySell(buddyUID);
          }
        });
      }
    }
  }

  /// <summary>
  /// Runs after the item handler for every click and dispatches on the clicked GameObject's name.
  /// </summary>
  void OnBtnClickEvent_Buddy(GameObject go)
  {
    switch (go.name)
    {
      // Equip flow. Without a selection, message 11328 is shown. A buddy without an imprint needs
      // the selector open and a character picked: no pick gives 11343, and a pick gives confirm
      // 11323, then SetImPrinting. An already imprinted buddy goes straight to SetEquip.
      case "sp_obj_BuddyEquip":
        if (SelectUserBuddySell != null)
        {
          ItemInfo buddyInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(SelectUserBuddySell.GetSelectBuddyInfo().ItemId);
          var buddyUID = SelectUserBuddySell.GetSelectBuddyInfo().UID;
          if (SelectUserBuddySell.GetSelectBuddyInfo().CharacterUID == 0)
          {
            if (sp_obj_SelectCharacterUI.activeSelf == true)
            {
              // The character UID and item data are resolved before the popup opens and are
              // captured by the callbacks, so the request uses the pick made at click time.
              var characterUID = MonoSingleton<PlayerData>.instance.GetCharacterUID(imprintCharacterId);
              ItemInfo charInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(imprintCharacterId);
              if (charInfo == null)
              {
                string locString = string.Format(LocalizationMgr.GetMessage(11343), buddyInfo.Name);
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", locString), delegate (string str)
                {
                });
              }
              else
              {
                string locString = string.Format(LocalizationMgr.GetMessage(11323), buddyInfo.Name, charInfo.Name);
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", locString), delegate (string str)
                {
                  if (str == "Yes")
                  {
                    MonoSingleton<PlayerDataMgr>.instance.SetImPrinting(characterUID, charInfo.ItemId, buddyUID, delegate (TangentFramework.HttpNetwork.Packet p, bool success)
                    {
                      if (success == true)
                      {
                        // After imprinting, the cell and buttons are refreshed from the updated
                        // local data and the selector is closed. A soulmate result first shows
                        // notice 11344 and offers equipping only after that popup closes.
                        var buddyData = MonoSingleton<PlayerData>.instance.GetBuddyDataByUID(buddyUID);
                        SelectUserBuddySell.SetBuddySell(buddyData);
                        SetEquipState(buddyData);
                        OpenCharacterSelect(false);

                        if (buddyData.IsSoulMate)
                        {
                          locString = string.Format(LocalizationMgr.GetMessage(11344), buddyInfo.Name);
                          MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", locString), delegate (string str1)
                          {
                              SetEquipAfterImprinting(buddyInfo.Name);
                          });
                        }
                        else
                        {
                          SetEquipAfterImprinting(buddyInfo.Name);
                        }
                      }
                    });
                  }
                });
              }
            }
            else
            {
              // The selector is closed, so message 11322 is shown instead of imprinting.
              string locString = string.Format(LocalizationMgr.GetMessage(11322), buddyInfo.Name);
              MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", locString), delegate (string str)
              {
              });
            }
          }
          else
          {
            SetEquip();
          }
        }
        else
        {
          MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(11328)), delegate (string str)
          {
          });
        }
        break;
      case "sp_obj_BuddyUnequip":
        // SetEquip sees IsEquiped and calls UnEquipBuddy.
        SetEquip();
        break;
      // Evolving is refused for an equipped buddy with message 11329. Otherwise the evolve popup
      // opens with the buddy's UID, and a "Yes" result rebuilds the buddy cells from local data.
      case "sp_btn_BuddyEvolve":
        if (SelectUserBuddySell != null)
        {
          if (SelectUserBuddySell.GetSelectBuddyInfo().IsEquiped)
          {
            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(11329)), delegate (string str)
            {
            });
          }
          else
          {
            //추가 진화시키기
            var buddyUID = SelectUserBuddySell.GetSelectBuddyInfo().UID;
            MonoSingleton<StageMgr>.instance.OpenPopup("StageBuddyEvolve", UTIL.Hash("BuddyUID", buddyUID), delegate (string str3)
            {
              if (str3 == "Yes")
              {
                UpdateBuddySell();
              }
            });
          }
        }
        else
        {
          MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(11328)), delegate (string str)
          {
          });
        }
        break;
      // Imprint removal assumes SelectUserBuddySell is set and acts only when the buddy has a
      // server-side character UID.
      case "sp_btn_CarvCancel":
        //각인 해제
        if (SelectUserBuddySell.GetSelectBuddyInfo().CharacterUID != 0)
        {
          var characterUID = SelectUserBuddySell.GetSelectBuddyInfo().CharacterUID;
          var characterid = SelectUserBuddySell.GetSelectBuddyInfo().CharacterId;
          var buddyUID = SelectUserBuddySell.GetSelectBuddyInfo().UID;

          ItemInfo buddyInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(SelectUserBuddySell.GetSelectBuddyInfo().ItemId);

          ItemInfo materialInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(1001002);
          // The owned count of item 1001002 is read for the confirmation text, whose arguments are
          // the buddy name, the material name, 1, the owned count and 1. A missing entry counts as
          // 0.
          PlayerData.UserItem consumdata = MonoSingleton<PlayerData>.instance.GetUserItem(1001002);
          int number = (consumdata == null) ? 0 : consumdata.Number;
          string locString = string.Format(LocalizationMgr.GetMessage(11324), new object[] { buddyInfo.Name, materialInfo.Name, 1, number, 1 });
          MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", locString), delegate (string str)
          {
            if (str == "Yes")
            {
              // The count is read again at confirmation, so the check uses the inventory at that
              // moment. With none left, message 50044 names the material and no request is sent.
              consumdata = MonoSingleton<PlayerData>.instance.GetUserItem(1001002);
              if (consumdata != null && consumdata.Number > 0)
              {
                MonoSingleton<PlayerDataMgr>.instance.UnSetImPrinting(characterUID, characterid, buddyUID, delegate (TangentFramework.HttpNetwork.Packet p, bool success)
                {
                  if (success)
                  {
                    var buddyData = MonoSingleton<PlayerData>.instance.GetBuddyDataByUID(buddyUID);
                    // On success only the cell is refreshed from the updated buddy data.
                    SelectUserBuddySell.SetBuddySell(buddyData);
                  }
                });
              }
              else
              {
                locString = string.Format(LocalizationMgr.GetMessage(50044), materialInfo.Name);
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", locString), delegate (string str1)
                {

                });
              }
            }
          });
        }
        break;
      case "Button_CarvChar":
        {
          // The selector opens only after a buddy has been selected.
          if (SelectUserBuddySell != null) //선택된 적이 있을 때
          {
            OpenCharacterSelect(true);
          }
        }
        break;
    }
  }

  //item

  [SerializeField]
  GameObject sp_obj_ItemHolder;
  [SerializeField]
  Image sp_img_Frame;
  [SerializeField]
  GameObject sp_obj_EmptyImg;
  [SerializeField]
  Text sp_txt_EmptyTxt;
  [SerializeField]
  GameObject sp_obj_ItemExtract;
  [SerializeField]
  Text sp_txt_MultiTitle;
  [SerializeField]
  Text sp_txt_ExtractBtnTitle;
  [SerializeField]
  Text sp_txt_UseBtnTitle;
  [SerializeField]
  Text sp_txt_ItemtabOnTitle;
  [SerializeField]
  Text sp_txt_ItemtabOffTitle;
  [SerializeField]
  Image sp_img_ItemDesc_ItemIcon;
  [SerializeField]
  Text sp_txt_ItemDesc_ItemName;
  [SerializeField]
  Text sp_txt_ItemDesc_ItemNumber;
  [SerializeField]
  Text sp_txt_ItemDesc_ItemDescription;
  [SerializeField]
  Text sp_txt_Youhave;
  [SerializeField]
  Image sp_img_ItemDesc_CharIcon;
  [SerializeField]
  Button sp_btn_UseBtn;
  [SerializeField]
  GameObject sp_obj_ItemMultiExtract;
  [SerializeField]
  Text sp_txt_MultiExtractBtnTitle;
  [SerializeField]
  Text sp_txt_MultiSeclectedItemDigit;
  [SerializeField]
  Text sp_txt_MultiTotalAmountDigit;
  [SerializeField]
  Text sp_txt_MultiMysteryMaterialDigit;
  [SerializeField]
  Text sp_txt_MultiExtractDescription;
  [SerializeField]
  GameObject sp_obj_SelectBG;
  [SerializeField]
  Text sp_txt_SelectInfoText;

  /// <summary>
  /// One cell per item id. AddListItem re-syncs an existing cell instead of creating a second one
  /// for a repeated id.
  /// </summary>
  Dictionary<int, ListItemItemInvenCell> m_ItemInvenList = new Dictionary<int, ListItemItemInvenCell>();


  /// <summary>
  /// Cells hidden while multi-extract mode is active: item 12 and ids 1001001 to 1002000. The list
  /// is rebuilt with the cells in AddListItem.
  /// </summary>
  List<ListItemItemInvenCell> noExtractItem = new List<ListItemItemInvenCell>();

  /// <summary>
  /// Current item selection, public static. In single mode it holds at most one item, and in multi
  /// mode items are toggled in and out. It is cleared on close, on refresh and when the mode
  /// changes.
  /// </summary>
  public static List<PlayerData.UserItem> listSelectItem = new List<PlayerData.UserItem>();
  public static bool IsMultiExtract = false;


  /// <summary>
  /// Binds the static buddy delegates to this instance, sets the labels, shows the buddy tab and
  /// its texts only for Version_Client 4 and above, fills the skill slot lists once and finally
  /// registers as a listener.
  /// </summary>
  public override void init()
  {
    //set text
    sp_txt_ExtractBtnTitle.text = LocalizationMgr.GetMessage(10340);// "추출하기";
    sp_txt_MultiExtractBtnTitle.text = LocalizationMgr.GetMessage(10340); //"추출하기";
    sp_txt_UseBtnTitle.text = LocalizationMgr.GetMessage(11001);


    m_SelectBuddyInfo = SetSelectBuddyInfo;
    m_CancelBuddy = CancelSelectCharacter;

    sp_obj_BuddyTab.SetActive(GameDefine.Version_Client >= 4 ? true : false);
    sp_obj_BuddyInven.SetActive(false);

    if (GameDefine.Version_Client >= 4)
    {
      sp_txt_ItemtabOnTitle.text = LocalizationMgr.GetMessage(11307); //아이템;
      sp_txt_ItemtabOffTitle.text = LocalizationMgr.GetMessage(11307); //아이템;
      sp_txt_BuddytabOnTitle.text = LocalizationMgr.GetMessage(11308); //버디;
      sp_txt_BuddytabOffTitle.text = LocalizationMgr.GetMessage(11308); //버디;
      sp_txt_BuddyEquipText.text = LocalizationMgr.GetMessage(11310);  //버디 장착하기";
      sp_txt_BuddyEvolveText.text = LocalizationMgr.GetMessage(11309); // 진화시키기;
      sp_txt_ImprintedTitle.text = LocalizationMgr.GetMessage(11311);
      sp_txt_EmptyImprinted.text = LocalizationMgr.GetMessage(11312);
      sp_txt_BuddySkill_02_OffInfo.text = LocalizationMgr.GetMessage(11313);
      sp_txt_BuddySkill_03_OffInfo.text = LocalizationMgr.GetMessage(11314);
      sp_txt_BuddySkill_01_OffInfo.text = LocalizationMgr.GetMessage(11315);
      sp_txt_EmptyBuddyList.text = LocalizationMgr.GetMessage(11316);

      ClearBuddyInfo();
    }

    if (GameDefine.Version_Client >= 3)
    {
      sp_txt_MultiExtractDescription.text = LocalizationMgr.GetMessage(50069);
    }
    sp_txt_Youhave.text = LocalizationMgr.GetMessage(11302);
    sp_txt_EmptyTxt.text = LocalizationMgr.GetMessage(11305);
    sp_txt_SelectInfoText.text = LocalizationMgr.GetMessage(11306);
    SetList();

    ListenerManager.instance.AddListener(this);
  }
  public override void OnStageActivated()
  {

  }
  /// <summary>
  /// A hash with "Type" equal to "Buddy" opens the buddy tab on Version_Client 4 and above. Every
  /// other case opens the item tab. The loading indicator is switched off as soon as these calls
  /// return. The buddy list request completes later in its own callback.
  /// </summary>
  public override void OnPopupOpened(Hashtable hash, Action<string> callback)
  {
    StageLobby.instance.BottomLobbyIcon(this.name, true);
    // Registers closePopup with the lobby so it can close this popup through the same path.
    StageLobby.m_CloseLobbyPopup = closePopup;

    SetUILoadingIndicator(true);
    if (GameDefine.Version_Client >= 4)
    {
      if (((hash != null) && hash.ContainsKey("Type")) && (string.Compare(hash["Type"].ToString(), "Buddy") == 0))
      {
        CreateBuddySell();
      }
      else
      {
        SetTab(false);
      }
    }
    else
    {
      SetTab(false);
    }
    SetUILoadingIndicator(false);

    //canvas sort oder middle 레이어에 위치하기 위한 변경
    BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
  }

  /// <summary>
  /// Clears the shared selection before closing, so another opening does not start with stale
  /// items, then notifies the opener with an empty string.
  /// </summary>
  public override void closePopup()
  {
    base.closePopup();
    listSelectItem.Clear();
    MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
    if (PopupCallback != null)
    {
      PopupCallback.Invoke(string.Empty);
    }
    StageLobby.instance.BottomLobbyIcon(this.name, false);
  }

  /// <summary>
  /// The empty image follows the material list only. The first call builds the cells, and later
  /// calls recycle them. Switching to single mode clears the selection in the cells and in the
  /// description panel before the item total is saved.
  /// </summary>
  void SetItemInven()
  {
    sp_obj_EmptyImg.SetActive(MonoSingleton<PlayerData>.instance.GetUserMaterialList().Count <= 0);
    if (m_ItemInvenList.Count == 0)
    {
      AddScrollItem();
    }
    else
    {
      RefreshScrollItem_ItemInven();
    }
    IsMultiExtract = false;
    listSelectItem.Clear();
    SetActiveByExtractType(false);
    ActivateSelectedItems();

    SaveAllItemNumber();
  }

  /// <summary>
  /// Saves the sum of material quantities plus the number of buddies. Example: materials with 3 and
  /// 5 units and 2 buddies store 10. Consumables are not counted.
  /// </summary>
  void SaveAllItemNumber()
  {
    int totalCount = 0;
    var items = MonoSingleton<PlayerData>.instance.GetUserMaterialList();
    for (int i = 0; i < items.Count; ++i)
    {
      totalCount += items[i].Number;
    }

    totalCount += MonoSingleton<PlayerData>.instance.GetUserBuddyList().Count;

    PlayerPrefs.SetInt("OldAllItemCountNum", totalCount);
  }

  public override void loop()
  {
    base.loop();
  }

  protected override void setVariable()
  {
  }
  /// <summary>
  /// Consumables are added before materials, so their cells come first in the holder.
  /// </summary>
  public void AddScrollItem()
  {
    AddListItem(MonoSingleton<PlayerData>.instance.GetUserConsumableList());
    AddListItem(MonoSingleton<PlayerData>.instance.GetUserMaterialList());
  }

  void AddListItem(List<PlayerData.UserItem> userItems)
  {
    for (int i = 0; i < userItems.Count; ++i)
    {
      PlayerData.UserItem userItem = userItems[i];
      // Ids from 300001 up to, but not including, 400001 get no cell.
      if (userItem.ItemId >= 300001 && userItem.ItemId < 400001)
      {
        continue;
      }
      if (m_ItemInvenList.ContainsKey(userItem.ItemId))
      {
        CLog.LogError("AddScrollItem, Overlap ItemID : " + userItem.ItemId);
        // A repeated id is logged and its existing cell is re-synced with the later entry.
        m_ItemInvenList[userItem.ItemId].SyncItemData(userItem, SelectItemCell, ActivateSelectedItems, true);
      }
      else
      {
        m_ItemInvenList[userItem.ItemId] = CreateItem(sp_obj_ItemHolder, "ListItemItemInvenCell", "ListItemItemInvenCell", userItem);
      }

      if (userItem.ItemId == 12 || userItem.ItemId >= 1001001 && userItem.ItemId <= 1002000)
      {
        noExtractItem.Add(m_ItemInvenList[userItem.ItemId]);
      }
    }
  }

  /// <summary>
  /// Hides every child of the holder and clears both maps. AddScrollItem then reactivates recycled
  /// children through CreateItem, so no cells are destroyed.
  /// </summary>
  void RefreshScrollItem_ItemInven()
  {
    Transform parentTf = sp_obj_ItemHolder.transform;
    for (int i = 0; i < parentTf.childCount; i++)
    {
      parentTf.GetChild(i).gameObject.SetActive(false);
    }
    m_ItemInvenList.Clear();
    noExtractItem.Clear();
    AddScrollItem();
  }

  /// <summary>
  /// Reuses the first inactive child of sp_obj_ItemHolder, or else instantiates the prefab under
  /// parent with unit scale. isFirst is true only for a reused child and is passed on to
  /// SyncItemData.
  /// </summary>
  ListItemItemInvenCell CreateItem(GameObject parent, string prefabName, string scriptName, PlayerData.UserItem useritem)
  {
    GameObject inst = null;

    Transform parentTf = sp_obj_ItemHolder.transform;
    bool isFirst = false;
    for (int i = 0; i < parentTf.childCount; i++)
    {
      GameObject childGameObject = parentTf.GetChild(i).gameObject;

      if (childGameObject.activeSelf == false)
      {
        inst = childGameObject;
        isFirst = true;
        break;
      }
    }

    if (inst == null)
    {
      GameObject no = BuildUI.Instance.LoadPrefabFromListOrAB(prefabName, scriptName);
      inst = GameObject.Instantiate(no, Vector3.zero, Quaternion.identity) as GameObject;

      Radical.SetParent(inst.transform, parent);
      inst.transform.localScale = Vector3.one;
    }

    ListItemItemInvenCell child = inst.GetComponent<ListItemItemInvenCell>();
    child.PreSetProperty();
    child.SyncItemData(useritem, SelectItemCell, ActivateSelectedItems, isFirst);
    return child;
  }

  public delegate void SelectItemFunc(PlayerData.UserItem item);
  /// <summary>
  /// Passed to cells as their selection callback. A null argument resets the selection in the
  /// current mode, which is how SetActiveByExtractType and the refresh paths clear it.
  /// </summary>
  void SelectItemCell(PlayerData.UserItem extractitem = null)
  {
    if (IsMultiExtract)
    {
      m_amountCount = 0;
      sp_txt_MultiTitle.text = LocalizationMgr.GetMessage(10340);
      SelectItemCellMultiExtract(extractitem);
    }
    else
    {
      sp_txt_MultiTitle.text = LocalizationMgr.GetMessage(11301);
      SelectItemCellExtract(extractitem);
    }
  }

  public delegate void ActivateSelectItemsFunc();
  /// <summary>
  /// Resets each cell's selection, switches the panel and title for the mode and hides
  /// non-extractable cells in multi mode. The buddy tab is shown only in single mode on
  /// Version_Client above 3. The closing SelectItemCell() clears listSelectItem in either mode.
  /// </summary>
  void SetActiveByExtractType(bool multiextract)
  {
    foreach (ListItemItemInvenCell item in m_ItemInvenList.Values)
    {
      item.ResetSelectItem();
    }

    IsMultiExtract = multiextract;
    sp_obj_ItemExtract.SetActive(!multiextract);
    sp_obj_ItemMultiExtract.SetActive(multiextract);
    if (GameDefine.Version_Client >= 3)
      sp_obj_SelectBG.SetActive(multiextract);

    if (noExtractItem.Count > 0)
    {
      for (int i = 0; i < noExtractItem.Count; ++i)
      {
        noExtractItem[i].gameObject.SetActive(!multiextract);
      }
    }

    //아이템 설명 초기화
    if (!multiextract)
      StageLobby.instance.SetIcon_ItemIconColorSet_Handler(0, sp_img_Frame, sp_txt_ItemDesc_ItemName, -1);

    sp_obj_BuddyTab.SetActive((GameDefine.Version_Client > 3 && !multiextract) ? true : false);

    SelectItemCell();
  }

  /// <summary>
  /// Single mode replaces the selection with just this item. A null item leaves it empty and
  /// disables the buttons.
  /// </summary>
  void SelectItemCellExtract(PlayerData.UserItem extractitem)
  {
    listSelectItem.Clear();
    if (extractitem != null)
    {
      listSelectItem.Add(extractitem);
    }
    ActivateInvenButton(extractitem);
    SetSelectedItem(extractitem);
  }

  /// <summary>
  /// The extract button is enabled only when ExtractTableMgr reports the item as extractable. The
  /// use button is disabled here for null and set by SetSelectedItem otherwise.
  /// </summary>
  void ActivateInvenButton(PlayerData.UserItem item)
  {
    Button extractButton = GetElement("Button_Extract").GetComponent<Button>();
    if (item == null)
    {
      sp_btn_UseBtn.interactable = false;
      extractButton.interactable = false;
    }
    else
    {
      ItemInfo itemdata = MonoSingleton<ItemTableMgr>.instance.GetItemData(item.ItemId);
      extractButton.interactable = MonoSingleton<ExtractTableMgr>.instance.IsExtract(item.ItemId);
    }
  }

  void SetSelectedItem(PlayerData.UserItem extractitem)
  {
    SetSelectedItemDescription(extractitem);
    sp_btn_UseBtn.interactable = extractitem == null ? false : true;
  }

  void SetSelectedItemDescription(PlayerData.UserItem item)
  {
    if (item == null)
    {
      sp_img_ItemDesc_ItemIcon.enabled = false;
      sp_img_ItemDesc_CharIcon.gameObject.SetActive(false);
      sp_txt_ItemDesc_ItemName.text = string.Empty;
      sp_txt_ItemDesc_ItemNumber.text = string.Empty;
      sp_txt_ItemDesc_ItemDescription.text = string.Empty;
      sp_img_Frame.gameObject.SetActive(false);
      sp_txt_Youhave.gameObject.SetActive(false);
    }
    else
    {
      ItemInfo itemdata = MonoSingleton<ItemTableMgr>.instance.GetItemData(item.ItemId);

      // Ids from 150001 up to, but not including, 200001 show their icon in the character image
      // slot instead of the item image.
      if (item.ItemId >= 150001 && item.ItemId < 200001)
      {
        sp_img_ItemDesc_CharIcon.gameObject.SetActive(true);
        sp_img_ItemDesc_ItemIcon.enabled = false;
        sp_img_ItemDesc_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemdata.Icon);
      }
      else
      {
        sp_img_ItemDesc_ItemIcon.enabled = true;
        sp_img_ItemDesc_CharIcon.gameObject.SetActive(false);
        sp_img_ItemDesc_ItemIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemdata.Icon);
      }
      StageLobby.instance.SetIcon_ItemIconColorSet_Handler(itemdata.Grade, sp_img_Frame, sp_txt_ItemDesc_ItemName, itemdata.ItemId);
      sp_txt_ItemDesc_ItemName.text = itemdata.Name;
      sp_txt_ItemDesc_ItemNumber.text = item.Number.ToString();
      sp_txt_ItemDesc_ItemDescription.text = itemdata.Description;
      sp_img_Frame.gameObject.SetActive(true);
      sp_txt_Youhave.gameObject.SetActive(true);
    }
  }

  /// <summary>
  /// Toggles by ItemId. Example: selecting A, then B, then A again leaves [B]. A null argument
  /// clears everything.
  /// </summary>
  void SelectItemCellMultiExtract(PlayerData.UserItem extractitem)
  {
    //gold 불가
    if (extractitem != null && extractitem.ItemId == 12) return;

    PlayerData.UserItem sameItemData = null;
    if (extractitem == null)
    {
      listSelectItem.Clear();
    }
    else
    {
      sameItemData = listSelectItem.Find(item => item.ItemId == extractitem.ItemId);
    }

    if (sameItemData == null && extractitem != null)
    {
      listSelectItem.Add(extractitem);
    } 
    else if (sameItemData != null)
    {
      listSelectItem.Remove(sameItemData);
    }
    SetSelectedItemMultiItem(listSelectItem);
    ActivateInvenMultiExtractButton(listSelectItem);
  }

  void ActivateInvenMultiExtractButton(List<PlayerData.UserItem> list)
  {
    Button multiExtractButton = GetElement("Button_MultiExtract").GetComponent<Button>();
    if (list.Count == 0)
    {
      multiExtractButton.interactable = false;
    }
    else
    {
      multiExtractButton.interactable = true;
    }
  }

  /// <summary>
  /// totalAmount adds the selected quantities. The yield multiplies the first extract entry's
  /// Number by each quantity. Example: 4 units whose first entry yields 3 add 12. The selected
  /// count is shown against the configured maximum.
  /// </summary>
  void SetSelectedItemMultiItem(List<PlayerData.UserItem> list)
  {
    int maxExtractNumber = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxExtractTreasureMultiSelectNumber");
    int totalAmount = 0;
    m_amountCount = 0;
    if (list != null && list.Count > 0)
    {
      foreach (PlayerData.UserItem item in list)
      {
        totalAmount += item.Number;
        ExtractInfo extractinfo = MonoSingleton<ExtractTableMgr>.instance.GetExtractInfo_SourceId(item.ItemId);
        m_amountCount += extractinfo.ListExtractNumber[0].Number * item.Number;
      }
    }

    sp_txt_MultiSeclectedItemDigit.text = string.Format("{0}/{1}", list.Count, maxExtractNumber);
    sp_txt_MultiTotalAmountDigit.text = totalAmount.ToString();
    sp_txt_MultiMysteryMaterialDigit.text = m_amountCount.ToString();

  }

  /// <summary>
  /// Pushes the shared selection to every cell so each one can update its own highlight.
  /// </summary>
  void ActivateSelectedItems()
  {
    foreach (ListItemItemInvenCell item in m_ItemInvenList.Values)
    {
      item.SelectItem(listSelectItem);
    }
  }

  public override void OnBtnClickEvent(GameObject go)
  {
    // The base handler runs first. After the switch every click also goes to
    // OnBtnClickEvent_Buddy, except a use click with an empty selection, which returns early.
    base.OnBtnClickEvent(go);

    switch (go.name)
    {
      case "Button_Close":
        {
          listSelectItem.Clear();
          MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
          if (PopupCallback != null)
          {
            PopupCallback.Invoke(string.Empty);
          }
          StageLobby.m_CloseLobbyPopup = null;
          StageLobby.instance.BottomLobbyIcon(this.name, false);
        }
        break;
      case "Button_ChangeMultiExtract":
      case "sp_obj_SelectBGClose":
        SetActiveByExtractType(!IsMultiExtract);
        break;
      case "Button_Extract":
        // Single extract opens the extract popup with the one selected item. The button is enabled
        // only after a selection through ActivateInvenButton. A "No" result rebuilds the cells and
        // clears the selection.
        MonoSingleton<StageMgr>.instance.OpenPopup("StageItemExtract", UTIL.Hash("Item", listSelectItem[0]), delegate (string str)
        {
          if (str == "No")
          {
            RefreshScrollItem_ItemInven();
            SelectItemCell();
            ActivateSelectedItems();
          }
        }); break;
      case "Button_MultiExtract":
        // After confirmation, the whole selection is sent in one Extract request. On success each
        // item's quantity is reported to UserBehaviorMgr, and the yield message shows
        // m_amountCount. Closing that message clears state and re-enters the current mode.
        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50068)), delegate (string str)
        {
          if (str == "Yes")
          {
            MonoSingleton<PlayerDataMgr>.instance.Extract(listSelectItem, delegate (TangentFramework.HttpNetwork.Packet p, bool success)
           {
             if (success)
             {
               for (int i = 0; i < listSelectItem.Count; ++i)
               {
                 MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.BringCount_SpecificItem, listSelectItem[i].Number, listSelectItem[i].ItemId);
               }

               var data = p as CustomNetwork.ExtractTreasureData;
               string locstring = LocalizationMgr.GetMessage(50067, new object[] { m_amountCount });
               MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", locstring), delegate (string str1)
               {
                 m_amountCount = 0;
                 listSelectItem.Clear();
                 RefreshScrollItem_ItemInven();
                 SelectItemCell();
                 ActivateSelectedItems();
                 SetActiveByExtractType(IsMultiExtract);
               });
             }
           });
          }
        }); break;
      case "sp_btn_UseBtn":
        {
          if (listSelectItem.Count == 0) return; //선택된 아이템이 없음

          // Use routing: character pieces open StageSetCharacter with the matching character id
          // when one exists, materials open StageSetTreasure unless it is already the current
          // popup, and ids 1001001 to 1002000 switch to the buddy tab.
          if (listSelectItem[0].ItemId >= 150001 && listSelectItem[0].ItemId < 200001) //CharacterSelect
          {
            MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);

            int characterId = MonoSingleton<ItemTableMgr>.instance.GetCharacterIdByCharacterPieceId(listSelectItem[0].ItemId);
            Hashtable hashtable = null;
            if (characterId > 0)
            {
              hashtable = UTIL.Hash("Id", characterId);
            }

            MonoSingleton<StageMgr>.instance.OpenPopup("StageSetCharacter", hashtable, delegate (string str)
            {

            });
          }
          else if (MonoSingleton<ItemTableMgr>.instance.GetItemData(listSelectItem[0].ItemId).ItemType == ItemTableMgr.ItemInfo_ItemType.Material)
          {
            MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
            if (MonoSingleton<StageMgr>.instance.CurPopupName != "StageSetTreasure")
            {
              MonoSingleton<StageMgr>.instance.OpenPopup("StageSetTreasure", null, delegate (string str)
              {

              });
            }
          }
          else if (listSelectItem[0].ItemId >= 1001001 && listSelectItem[0].ItemId <= 1002000)
          {
            SetTab(true);
            CreateBuddySell();
          }
        }
        break;
      case "ItemTab_Off":
        SetTab(false); break;
      case "BuddyTab_Off":
        SetTab(true);
        CreateBuddySell();
        break;
      case "Button_SelectCharacterClose":
        // Closes the selector, then reverts the imprint panel through the bound cancel delegate.
        OpenCharacterSelect(false);
        m_CancelBuddy();
        break;
    }
    OnBtnClickEvent_Buddy(go);
  }
  void SetUILoadingIndicator(bool _activate)
  {
    MonoSingleton<StageMgr>.instance.SetLoadingIndicator(_activate, StageMgr.LoadingIndicatorLayer.UI);
  }

  /// <summary>
  /// Shared signature of EquipBuddy and UnEquipBuddy, so that SetEquip can choose one and call it
  /// at a single site.
  /// </summary>
  private delegate void EquipBuddyFunc(long charUID, long buddyUID, AbstractPlayerDataStream.OnResult resultFunc);
}
