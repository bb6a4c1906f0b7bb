/*
 * A popup that reveals the items won from reward boxes in a game result, one item at a time, grade
 * by grade. OnPopupOpened reads the result and the gained item ids. SetReswardInfo then groups the
 * rewarded items by box grade into RewardItem and RewardCount and builds an ascending GradeList.
 * ShowBoxWithoutEffect then shows the first item. Each confirm press runs PlayEndAnimation, which
 * advances showsingleItemCount within a grade and PlayId across grades, and closes the popup after
 * the last grade. Skip opens a summary popup holding every rewarded item. A pointer press during a
 * gacha animation stops it and shows the merged item list at once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using ElsarixFramework;
using TangentFramework;
using UnityEngine.EventSystems;

public class StagePopupResultBoxOpen : Stage, IPointerDownHandler 
{
    public UnityEngine.UI.Text sp_txt_BtnTitle { get; set; }

    public UnityEngine.GameObject sp_obj_Holder { get; set; }
    public UnityEngine.GameObject sp_obj_ResultBox01  { get; set; }
    public UnityEngine.GameObject sp_obj_ResultBox02  { get; set; }
    public UnityEngine.GameObject sp_obj_ResultBox03  { get; set; }
    public UnityEngine.GameObject sp_obj_ResultBox04 { get; set; }
    public UnityEngine.GameObject sp_obj_MainView { get; set; }
    public UnityEngine.UI.Button sp_btn_ConfirmBtn { get; set; }
    public UnityEngine.GameObject sp_obj_Treasure { get; set; }
    public UnityEngine.UI.Image sp_img_Frame { get; set; }
    public UnityEngine.UI.Image sp_img_Icon { get; set; }
    public UnityEngine.UI.Image sp_img_NoImPrinting { get; set; }

    public UnityEngine.UI.Text sp_txt_TreTitle { get; set; }
    public UnityEngine.UI.Text sp_txt_TreName { get; set; }
    public UnityEngine.UI.Text sp_txt_TreInfo { get; set; }
    public UnityEngine.GameObject sp_obj_Mystery { get; set; }
    public UnityEngine.UI.Text sp_txt_MysteryTiTle { get; set; }
    public UnityEngine.UI.Image sp_img_ItemIcon { get; set; }
    public UnityEngine.UI.Image sp_img_CharIcon { get; set; }
    public UnityEngine.UI.Text sp_txt_MysName { get; set; }
    public UnityEngine.UI.Text sp_txt_MysCount { get; set; }

    /// <summary>
    /// Holds the result from the last open. SetReswardInfo reads its getrewardrandomboxs entries.
    /// </summary>
    CustomNetwork.GAMERESULT ResultInfo;
    /// <summary>
    /// ItemIdList and ItemCountList point at the lists of the current grade inside RewardItem and
    /// RewardCount, not at copies.
    /// </summary>
    List<int> ItemIdList;
    List<int> ItemCountList;
    /// <summary>
    /// PlayId indexes GradeList, and showsingleItemCount indexes the current grade's item list for
    /// the next item to show.
    /// </summary>
    int PlayId = 0;
    int showsingleItemCount = 0;

    /// <summary>
    /// Indexed by grade, so the four boxes stand for grades 0 to 3.
    /// </summary>
    List<GameObject> m_BoxObj = new List<GameObject>();
    Animator ViewAnim;
    GameObject BoxEffect;
    GameObject WhilteEffect;
    List<int> GradeList = new List<int>();
    ListItemManager<ListItemResultRewardItem> m_RewardItemList = new ListItemManager<ListItemResultRewardItem>();
    /// <summary>
    /// Maps a grade to the item ids of all boxes of that grade, with zeros dropped. RewardCount
    /// holds the matching counts.
    /// </summary>
    Dictionary<int, List<int>> RewardItem = new Dictionary<int, List<int>>();
    Dictionary<int, List<int>> RewardCount = new Dictionary<int, List<int>>();
    List<GameObject> BoxEffectObj = new List<GameObject>();
    List<Animator> m_BoxAnimList = new List<Animator>();
    /// <summary>
    /// Indexed by grade like m_BoxObj. The null at index 0 means grade 0 has no extra effect.
    /// </summary>
    List<GameObject> newBoxEffectObj = new List<GameObject>();
    List<int> gainItemId = new List<int>();
    /// <summary>
    /// These two flat lists hold every id and count from every box, zeros included, for the skip
    /// summary.
    /// </summary>
    List<int> rewardTotalItemId = new List<int>();
    List<int> rewardTotalItemCount = new List<int>();

    public override void init()
    {
        UIListInit();
        sp_txt_BtnTitle.text = LocalizationMgr.GetMessage(11210);
        sp_txt_TreTitle.text = LocalizationMgr.GetMessage(10373);
        sp_txt_MysteryTiTle.text = LocalizationMgr.GetMessage(10374);
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback  = callback;

        if(hash.ContainsKey("CustomNetworkResultInfo"))
        {
            ResultInfo = (CustomNetwork.GAMERESULT)hash["CustomNetworkResultInfo"];
        }
        // If the key is missing, the list from a previous open stays in place.
        if(hash.ContainsKey("GainItemIdList"))
        {
           gainItemId = hash["GainItemIdList"] as List<int>;
        }

        // This must run first, because it builds GradeList and resets PlayId and
        // showsingleItemCount, which ShowBoxWithoutEffect reads.
        SetReswardInfo(gainItemId);
        ShowBoxWithoutEffect();

        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // This reacts only while PlayerData reports an animation. It cancels the SetResultReward
        // that PlayEffect scheduled after four seconds and runs it now, so the result shows once
        // and without waiting.
        if (MonoSingleton<PlayerData>.instance.IsAnimationing() == true)
        {
            MonoSingleton<PlayerData>.instance.StopGachaEffect();
            BoxEffect.SetActive(false);
            WhilteEffect.SetActive(false);
            BoxEffectOff();
            for (int i = 0; i < BoxEffectObj.Count; i++)
             {
                BoxEffectObj[i].SetActive(false);
             }
            CancelInvoke("SetResultReward");
            SetResultReward();
        }
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            // The callback fires right away with "No", before the end animation coroutine
            // finishes.
            case "sp_btn_ConfirmBtn":
                BoxEffect.SetActive(false);
                BoxEffectOff();
                StartCoroutine(PlayEndAnimation());

                if (PopupCallback != null)
                    PopupCallback("No");

                break;
            case "sp_btn_SkipBtn":
                StageMgr.instance.SetLoadingIndicator (false, StageMgr.LoadingIndicatorLayer.UI);
                // The summary gets the flat total lists. When it closes, the current grade's box
                // and the main view are hidden.
                StageMgr.instance.OpenPopup("StageResultRewardItemPopup", UTIL.Hash("RewardItem", rewardTotalItemId, "RewardCount", rewardTotalItemCount), (_)=>{
                    BoxEffect.SetActive(false);
                    BoxEffectOff();
                    m_BoxAnimList[GradeList[PlayId]].gameObject.SetActive(false);
                    sp_obj_MainView.SetActive(false);
                });
                if (PopupCallback != null)
                    PopupCallback("No");
                break;
        }
    }

    void UIListInit()
    {
        m_BoxObj.Add(sp_obj_ResultBox01);
        m_BoxObj.Add(sp_obj_ResultBox02);
        m_BoxObj.Add(sp_obj_ResultBox03);
        m_BoxObj.Add(sp_obj_ResultBox04);
        ViewAnim = sp_obj_MainView.GetComponent<Animator>();
        m_BoxAnimList.Add(sp_obj_ResultBox01.GetComponent<Animator>());
        m_BoxAnimList.Add(sp_obj_ResultBox02.GetComponent<Animator>());
        m_BoxAnimList.Add(sp_obj_ResultBox03.GetComponent<Animator>());
        m_BoxAnimList.Add(sp_obj_ResultBox04.GetComponent<Animator>());
        
        // The null entry keeps this list's indexes aligned with grades 0 to 3.
        newBoxEffectObj.Add(null);
        newBoxEffectObj.Add(StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("UI_Box 1", new Vector3(1, 15.6f, 0), new Vector3(5f, 5f, 5f)));
        newBoxEffectObj.Add(StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("UI_Box 2", new Vector3(1, 15.6f, 0), new Vector3(5f, 5f, 5f)));
        newBoxEffectObj.Add(StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("UI_Box", new Vector3(1, 15.6f, 0), new Vector3(5f, 5f, 5f)));
    }

    void SetResultRewardEach()
    {
        // The guard compares PlayId with the box count, while the box it activates is picked by
        // GradeList[PlayId].
        if (PlayId < m_BoxObj.Count)
        {
            m_BoxObj[GradeList[PlayId]].SetActive(true);
        }

        // Shows the item at showsingleItemCount and then advances it. For example, with ids [a,b]
        // and counts [3,1], the first call shows a×3, and the second shows b×1 and leaves the
        // counter at 2, which equals Count. PlayEndAnimation then moves on to the next grade.
        ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(ItemIdList[showsingleItemCount]);

        SettingResultBoxInfo(info, ItemCountList[showsingleItemCount]);
        sp_obj_MainView.SetActive(true);

        showsingleItemCount ++;

        SoundMgr.PlaySound2D(ESOUND_TYPE.UI , "GachaBoxOpen" );
           if(newBoxEffectObj[GradeList[PlayId]] != null)
        {
            newBoxEffectObj[GradeList[PlayId]].SetActive(true);
        }

        // Re-enables the button that PlayEndAnimation disabled.
        sp_btn_ConfirmBtn.interactable = true;
    }

    void SetResultReward()
    {
        if(PlayId < m_BoxObj.Count)
        {
            m_BoxObj[GradeList[PlayId]].SetActive(true);
            sp_obj_MainView.SetActive(true);

        }


        //--- 아이템 리스트를 아이디 별로 정리
        List<int> TempIdList = new List<int>();
        List<int> TempCountList = new List<int>();

        // Merges duplicate ids by summing their counts in first-seen order. For example, ids
        // [5,7,5] with counts [2,1,3] become [5,7] with [5,1].
        for (int i = 0; i < ItemIdList.Count; i++)
        {
            if (TempIdList.Contains(ItemIdList[i]))
            {
                int indexOf = TempIdList.FindIndex(item => item
                == ItemIdList[i]);

                TempCountList[indexOf] += ItemCountList[i];
            }
            else
            {
                TempIdList.Add(ItemIdList[i]);
                TempCountList.Add(ItemCountList[i]);
            }
        }

        for (int i = 0; i < TempIdList.Count; i++)
        {
            // Existing rows are reused, and a row is added only when more are needed than were
            // built before.
            if (m_RewardItemList.GetList().Count <= i) 
            { 
                m_RewardItemList.Add(sp_obj_Holder, "ListItemResultRewardItem"); 
            }
            ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(TempIdList[i]);

            m_RewardItemList.GetList()[i].SetInfo(info, TempCountList[i]);
        }

        // Hides rows left over from an earlier, longer list.
        for (int i = TempIdList.Count; i < m_RewardItemList.GetList().Count; i++)
        {
            m_RewardItemList.GetList()[i].gameObject.SetActive(false);
        }
        
        sp_btn_ConfirmBtn.interactable = true;
    }

    List<int> ConvertList(List<int> listtemp, int[] temp)
    {
        // Appends the non-zero entries to the given list and returns that same list, so it both
        // fills new lists and extends existing ones. Ids and counts are filtered separately.
        for (int j = 0; j < temp.Length; j++)
        {
            if (temp[j] != 0)
            {
                listtemp.Add(temp[j]);
            }
        }

        return listtemp;
    }

    void GetTreasureItemid(int[] temp, int[] count)
    {
        // temp and count are parallel arrays. Each treasure item records its count as a
        // treasure-collection quest behavior.
        for (int k = 0; k < temp.Length; k++)
        {
            ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(temp[k]);

            if (info.ItemType == ItemTableMgr.ItemInfo_ItemType.Treasure)
            {
                 MonoSingleton<OngoingGameDataMgr>.instance.AddUserBehavior(QuestTableMgr.PostconditionType.CollectCount_Treasures, count[k], info.ItemId);
            }
        }
    }

    void SetReswardInfo(List<int> gainItemId)
    {
        // ItemIdList stays null until the first open, so clearing is skipped then. Afterwards,
        // this clears the previous open's data.
        if (ItemIdList != null)
        {
            ItemIdList.Clear();
            ItemCountList.Clear();
            RewardItem.Clear();
            RewardCount.Clear();
            GradeList.Clear();
        }

        // The two effects are created on the first open and reused by later opens.
        if (BoxEffect == null)
        {
            BoxEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("UI_Box_ingame", new Vector3(1, 14.6f, 0), new Vector3(5f, 5f, 5f));
            WhilteEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("FX_white_out_ingame", new Vector3(0, 9.7f, 0), Vector3.one);
        }

        List<ItemInfo> info = MonoSingleton<ItemTableMgr>.instance.GetItemInfoListByInGameItemType(TomInGameObject.TYPE.MysteryBox);

        rewardTotalItemId.Clear();
        rewardTotalItemCount.Clear();
        // 뽑기 한 아이템 종류와 갯수를 등급별로 구분 
        for (int i = 0; i < ResultInfo.getrewardrandomboxs.Length; i++)
        {
            // The g field is parsed as an item id, and that item's Grade decides which group the
            // box joins. The i and c fields become parallel arrays of ids and counts.
            ItemInfo iteminfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(int.Parse(ResultInfo.getrewardrandomboxs[i].g));
            int[] tempId = TangentFramework.Utils.ConvertToIntList(ResultInfo.getrewardrandomboxs[i].i);
            int[] tempCount = TangentFramework.Utils.ConvertToIntList(ResultInfo.getrewardrandomboxs[i].c);
            for (int j = 0; j < tempId.Length; j++)
            {
                rewardTotalItemId.Add(tempId[j]);
                rewardTotalItemCount.Add(tempCount[j]);
            }
            List<int> listItemId = new List<int>();
            List<int> listItemCount = new List<int>();

            // Boxes of the same grade are merged into one id list and one count list.
            if (!RewardItem.ContainsKey(iteminfo.Grade))
            {
                RewardItem.Add(iteminfo.Grade ,ConvertList(listItemId, tempId));
                RewardCount.Add(iteminfo.Grade, ConvertList(listItemCount, tempCount));
            }
            else
            {
                ConvertList(RewardItem[iteminfo.Grade], tempId);
                ConvertList(RewardCount[iteminfo.Grade], tempCount);
            }

            GetTreasureItemid(tempId, tempCount);
        }

        // GradeList gets the grade of each mystery-box item whose id appears in gainItemId, with
        // each grade added once.
        if(gainItemId != null)
        {
             for (int i = 0; i < info.Count; i++)
            {
                int index = gainItemId.FindIndex(item => item == info[i].ItemId);

                if(index > -1)
                {
                    int grade = GradeList.FindIndex(item=> item == info[i].Grade);
                    if(grade == -1)
                    {
                        GradeList.Add(info[i].Grade);
                    }
                }
            }
        }
        // Ascending order, so the lowest grade is shown first. For example, [2,0,1] becomes
        // [0,1,2].
        GradeList.Sort((a, b) => a < b ? -1 : 1);
        PlayId = 0;
        showsingleItemCount = 0;
    }

    /// <summary>
    /// Id is a grade, and the child names use Id+1, so grade 0 looks up names ending in "1". If
    /// RewardItem has no entry for Id, ItemIdList and ItemCountList keep their previous lists.
    /// </summary>
    void PlayEffect(int Id)
    {
        BoxEffectObj.Clear();
        sp_btn_ConfirmBtn.interactable = false;
        GameObject BounceGlowF = BoxEffect.transform.FindChild("UI_box_ingame/Dummy002/Dummy003/UI_box_basic_up" + (Id + 1)).gameObject;
        GameObject BounceRa = BoxEffect.transform.FindChild("UI_box_ingame/Dummy002/Dummy004/UI_box_basic_skull" + (Id + 1)).gameObject;
        GameObject HandleGlow = BoxEffect.transform.FindChild("UI_box_ingame/Dummy002/Dummy005/UI_box_basic_handle" + (Id + 1)).gameObject;
        GameObject SkullGlowR = BoxEffect.transform.FindChild("UI_box_ingame/Dummy002/Dummy006/UI_box_basic_skull_R" + (Id + 1)).gameObject;
        GameObject SkullGlowL = BoxEffect.transform.FindChild("UI_box_ingame/Dummy002/Dummy007/UI_box_basic_skull_L" + (Id + 1)).gameObject;
        GameObject GoldGlow = BoxEffect.transform.FindChild("UI_box_ingame/Dummy002/Dummy008/UI_box_basic_gold" + (Id + 1)).gameObject;
        GameObject BounceGlow = BoxEffect.transform.FindChild("UI_box_ingame/Dummy002/UI_box_basic_down" + (Id + 1)).gameObject;

        BoxEffectObj.Add(BounceGlowF);
        BoxEffectObj.Add(BounceRa);
        BoxEffectObj.Add(HandleGlow);
        BoxEffectObj.Add(SkullGlowR);
        BoxEffectObj.Add(SkullGlowL);
        BoxEffectObj.Add(GoldGlow);
        BoxEffectObj.Add(BounceGlow);
        for (int i = 0; i < BoxEffectObj.Count; i++)
        {
            BoxEffectObj[i].SetActive(true);
        }

        if (RewardItem.ContainsKey(Id))
        {
            ItemIdList = RewardItem[Id];
            ItemCountList = RewardCount[Id];

            MonoSingleton<PlayerData>.instance.GachaEffectStart(BoxEffect, WhilteEffect, null, Id, null, BoxEffectObj, false);

        }
        // OnPointerDown can cancel this delayed call and run it early.
        Invoke("SetResultReward", 4f);
    }

    IEnumerator PlayEndAnimation()
    {
        sp_btn_ConfirmBtn.interactable = false;

        string AnimName = "ResultBox";

        // Grade 0 plays "ResultBox_out", and grade 2 plays "ResultBox3_out".
        if (GradeList[PlayId] != 0)
            AnimName += (GradeList[PlayId] + 1);

        AnimName += "_out";

        m_BoxAnimList[GradeList[PlayId]].Play(AnimName);

        ViewAnim.Play("ResultBoxPopUp_ani_out");

        // Waits for the length of the view animator's current state before hiding the box.
        yield return new WaitForSeconds(ViewAnim.GetCurrentAnimatorStateInfo(0).length);

        m_BoxAnimList[GradeList[PlayId]].gameObject.SetActive(false);
        sp_obj_MainView.SetActive(false);
        // PlayId advances only after every item of the current grade has been shown.
        if(showsingleItemCount == ItemIdList.Count)
        {
            PlayId ++;
            showsingleItemCount = 0;
        }

     // After the last grade, this marks the gacha effect as ended and closes the popup. Otherwise
     // it shows the next item.
     if (PlayId == GradeList.Count)
        {
           MonoSingleton<PlayerData>.instance.IsEndGachaEffect = true;

            StageMgr.instance.CloseCurPopup(false);
        }
        else
        {
            ShowBoxWithoutEffect();
        }

    }
    void ShowBoxWithoutEffect()
    {
        // If the grade has no entry in RewardItem, the current lists stay as they were.
        int Id = GradeList[PlayId];

        if (RewardItem.ContainsKey(Id))
        {
            ItemIdList = RewardItem[Id];
            ItemCountList = RewardCount[Id];
        }

        SetResultRewardEach();
    }

    /// <summary>
    /// Treasure items fill the treasure panel, and character treasures also show a character icon
    /// taken from the first ability. Other items fill the mystery panel. There, ids from 150001 up
    /// to but not including 200001 use the character icon image, and all others use the item icon.
    /// For example, 150001 uses the character image and 200001 uses the item image.
    /// </summary>
    void SettingResultBoxInfo(ItemInfo info, int count)
    {
        ItemTableMgr.ItemInfo_ItemType itemtype = info.ItemType;

        switch(itemtype)
        {
            case ItemTableMgr.ItemInfo_ItemType.Treasure:
            {
                sp_obj_Mystery.SetActive(false);
                
                StageLobby.instance.SetIcon_ItemIconColorSet_Handler(info.Grade, sp_img_Frame, sp_txt_TreName, info.ItemId);
                
                sp_txt_TreName.text = info.Name;
                sp_img_Icon.sprite = DataMgr.instance.GetSprite(info.Icon);

                sp_txt_TreInfo.text = info.Description;
                sp_obj_Treasure.SetActive(true);

                if (info.InGameItemType == TomInGameObject.TYPE.CharacterTreasure)
                {
                    sp_img_NoImPrinting.sprite = MonoSingleton<ItemTableMgr>.instance.GetRunnerTreasureCharIcon(info.ListItemAbility[0].Ability);
                    sp_img_NoImPrinting.gameObject.SetActive(true);
                }
                else
                {
                    sp_img_NoImPrinting.gameObject.SetActive(false);
                }

            } break;

            default:
            {
                sp_obj_Treasure.SetActive(false);

                if (info.ItemId >= 150001 && info.ItemId < 200001)//캐릭터
                {
                    sp_img_CharIcon.gameObject.SetActive(true);
                    sp_img_ItemIcon.gameObject.SetActive(false);
                    sp_img_CharIcon.sprite = DataMgr.instance.GetSprite(info.Icon);
                }
                else
                {
                    sp_img_CharIcon.gameObject.SetActive(false);
                    sp_img_ItemIcon.gameObject.SetActive(true);
                    sp_img_ItemIcon.sprite = DataMgr.instance.GetSprite(info.Icon);
                }

                StageLobby.instance.SetIcon_ItemIconColorSet_Handler(info.Grade, sp_img_Frame, sp_txt_MysName, info.ItemId);
                sp_txt_MysName.text = info.Name;
                // The count text comes from localized message 10216 with the count as its
                // argument.
                sp_txt_MysCount.text = LocalizationMgr.GetMessage(10216, count);

                sp_obj_Mystery.SetActive(true);

            } break;
        }
    }

    void BoxEffectOff()
    {
        // Hides the per-grade box effects and skips the null placeholder.
        foreach(GameObject go in newBoxEffectObj)
        {
            if(go != null)
                go.SetActive(false);
        }
    }
}
