/*
 * Shows a buddy's details after evolution: its name, a title built from the name, and one text
 * block listing its four ability slots. The buddy comes from the "Info" entry of the opening
 * hashtable, and its item data is looked up by id before any text is written. The background
 * character is switched to that buddy. Each ability slot becomes one line from SetAbilityData, and
 * pressing OK closes the popup and reports "OK" to the stored callback.
 */
using System;
using System.Collections;
using UnityEngine;
using ElsarixFramework;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using CustomNetwork;
using TangentFramework;

/// <summary>
/// 버디 진화 완료시 버디 정보
/// </summary>
public class StageEvolveCompleteBuddy : Stage
{
    public Text sp_txt_OK
    {
        get;
        set;
    }

    public Text sp_txt_Title
    {
        get;
        set;
    }

    public Text sp_txt_BuddyName
    {
        get;
        set;
    }

    public Text sp_txt_BuddySkillInfo
    {
        get;
        set;
    }


    /// <summary>
    /// 버디 정보
    /// </summary>
    private Buddyinfo buddyInfo;


    public override void init()
    {
    }

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        if (hash.ContainsKey("Info"))
        {
            // Without an "Info" entry, buddyInfo keeps the buddy from an earlier opening, and it
            // is null on the first opening.
            buddyInfo = (Buddyinfo)hash["Info"];
        }
        PopupCallback = callback;
        BuildUI.Instance.SetCanvasSortOder(gameObject.name);
        SetBuddy(buddyInfo);
    }

    /// <summary>
    /// 버디 정보를 바탕으로 데이터 입력
    /// </summary>
    /// <param name="info"></param>
    private void SetBuddy(Buddyinfo info)
    {
        if (info == null)
            return;


        // Stops before changing any text when the buddy's item id has no table entry.
        ItemInfo buddyItemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(info.i);
        if (buddyItemInfo == null)
            return;

        //뒤에 캐릭터 바꾸기
        MonoSingleton<Active_CharacterController>.instance.ShowBuyBuddyShop(buddyItemInfo.ItemId);

        //확인 셋팅
        if (sp_txt_OK != null)
            sp_txt_OK.text = LocalizationMgr.GetMessage(10000);//확인

        //버디 획득 완료 (버디이름)
        if (sp_txt_Title != null)
            sp_txt_Title.text = LocalizationMgr.GetMessage(12314, buddyItemInfo.Name);

        //버디 이름 셋팅
        if (sp_txt_BuddyName != null)
        {
            if (buddyItemInfo != null)
                sp_txt_BuddyName.text = buddyItemInfo.Name;
        }

        //버디 정보
        if (sp_txt_BuddySkillInfo != null)
        {
            sp_txt_BuddySkillInfo.text = string.Empty;
            // Slots a0 to a3 are written at levels 0 to 3, each line ending in a newline through
            // CheckAbilityData.
            sp_txt_BuddySkillInfo.text += SetAbilityData(info, info.a0, 0);
            sp_txt_BuddySkillInfo.text += SetAbilityData(info, info.a1, 1);
            sp_txt_BuddySkillInfo.text += SetAbilityData(info, info.a2, 2);
            sp_txt_BuddySkillInfo.text += SetAbilityData(info, info.a3, 3);
        }
        else
        {
            Debug.LogWarning("Null Reference Exception : Buddy Info");
        }

    }

    /// <summary>
    /// 어빌리티 가져오기
    /// </summary>
    /// <param name="BuddyData"></param>
    /// <param name="abilityItemid"></param>
    /// <param name="curlevel"></param>
    /// <returns></returns>
    private string SetAbilityData(Buddyinfo BuddyData, int abilityItemid, int curlevel, bool basebuddyAbility = false)
    {
        string info = string.Empty;
        ItemInfo abilityItemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(abilityItemid);
        // Levels 3 and above use message 11339 and lower levels use 11318. Both are formatted with
        // the level and an ability name.
        int parstmsg = curlevel >= 3 ? 11339 : 11318; //level 레벨 {0} {1} 증가
        if (abilityItemInfo != null && abilityItemInfo.ListItemAbility.Count > 0)
        {
            ItemAbilityValueInfo abilitydata = abilityItemInfo.ListItemAbility[0].GetAbilityValueInfo();
            // Percent abilities scale Value2 by 0.01 and round to 3 places, so 250 becomes 2.5,
            // and then " %" is appended. Other abilities show Value2 unchanged.
            float value = abilitydata.UseAblePercent == 1 ? Utils.RoundValue(abilitydata.Value2 * 0.01f, 3) : abilitydata.Value2;

            //기본제공 효과이면 마스터 여부 체크.
            if (basebuddyAbility)
            {
                bool isMaster = MonoSingleton<PlayerData>.instance.IsBuddyMaster(BuddyData.u);//마스터버디면 추가?
                value = Utils.RoundValue(abilitydata.Value2 * 0.01f, 3);
                if (isMaster)
                {
                    int increaseValue = 0;
                    if (isMaster)
                    {
                        increaseValue += MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MasterIncreaseValue"); ;
                    }
                    if (increaseValue > 0)
                    {
                        value += value * Utils.RoundValue(increaseValue * 0.0001f, 3);
                    }
                }
            }

            string abilityvalue = (value) + " %";
            // Level 0 uses its own prefix message and the ability name instead of the level
            // template.
            if (curlevel == 0)
            {
                info = LocalizationMgr.GetMessage(11340) + " : " + abilityItemInfo.ListItemAbility[0].Ability.Name + " +" + abilityvalue;
            }
            else
            {
                string levelabilityname = string.Format(LocalizationMgr.GetMessage(parstmsg), curlevel, abilityItemInfo.ListItemAbility[0].Ability.Name);
                info = (levelabilityname) + " +" + abilityvalue;
            }
        }
        else
        {
            // A missing ability item or an empty ability list still gives a line, filling the
            // level template with placeholder message 11348.
            info = string.Format(LocalizationMgr.GetMessage(parstmsg), curlevel, LocalizationMgr.GetMessage(11348));
        }
        return CheckAbilityData(info);
    }

    /// <summary>
    /// 어빌리티의 데이타가 비었는지 체크
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private string CheckAbilityData(string str)
    {
        // Only non-empty lines get a newline, so an empty result adds nothing to the skill text.
        if (string.IsNullOrEmpty(str))
            return str;
        else
            return str + "\n";
    }

    /// <summary>
    ///  버튼 클릭 이벤트
    /// </summary>
    /// <param name="go"></param>
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_OK"://확인
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                // The popup is closed before the callback runs, and the callback is called without
                // a null check, so a callback must be supplied when opening.
                PopupCallback("OK");
                break;
        }
    }
}
