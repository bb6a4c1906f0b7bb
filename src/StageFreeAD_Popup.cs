/*
 * Runs a popup with three reward-ad slots. Each slot shows a configured reward item icon and
 * amount, plus a lock overlay and a cooldown countdown. init fills the icons and texts once.
 * OnPopupOpened then sets each slot's button, lock and cooldown state through SetAdIcon, using
 * AdManager's static remaining-time and daily-count fields. Clicking a slot plays a reward ad only
 * while its button is interactable, and the ad callback re-syncs that slot. On each loop tick,
 * AdRewardRefreshTime redraws the countdown of every disabled slot.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using ElsarixFramework;


public class StageFreeAD_Popup : Stage
{
    public Text sp_txt_Title { get; set; }
    public Text sp_txt_Confirm { get; set; }
    public Button sp_btn_01 { get; set; }
    public GameObject sp_obj_Lock_01 { get; set; }
    public Image sp_img_Icon_01 { get; set; }
    public Text sp_txt_Count_01 { get; set; }
    public GameObject sp_obj_CoolTime_01 { get; set; }
    public Text sp_txt_CoolTime_01 { get; set; }
    public Button sp_btn_02 { get; set; }
    public GameObject sp_obj_Lock_02 { get; set; }
    public Image sp_img_Icon_02 { get; set; }
    public Text sp_txt_Count_02 { get; set; }
    public GameObject sp_obj_CoolTime_02 { get; set; }
    public Text sp_txt_CoolTime_02 { get; set; }
    public Button sp_btn_03 { get; set; }
    public GameObject sp_obj_Lock_03 { get; set; }
    public Image sp_img_Icon_03 { get; set; }
    public Text sp_txt_Count_03 { get; set; }
    public GameObject sp_obj_CoolTime_03 { get; set; }
    public Text sp_txt_CoolTime_03 { get; set; }
    Button btn;
    GameObject lockObj;
    Image iconImg;
    Text countText;
    GameObject coolTimeObj;
    Text coolTimeTxt;
    static Dictionary<string, int> bkd;

    public override void init()
    {
        InitIcon();
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        SetAdIcon(AdManager.RewardType.LobbySlot1);
        SetAdIcon(AdManager.RewardType.LobbySlot2);
        SetAdIcon(AdManager.RewardType.LobbySlot3);
        BuildUI.Instance.SetCanvasSortOder(this.gameObject.name, false);
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        // The base handler runs first, then the clicked object's name picks the action, so these
        // case labels must match the GameObject names exactly.
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_OK":
            case "Button_Close":
                // OK and Close behave the same: the popup closes before the callback runs, and the
                // callback gets "OK" either way.
                StageMgr.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                    PopupCallback("OK");
                break;
            case "sp_btn_01":
                ShowAd(AdManager.RewardType.LobbySlot1, sp_btn_01);
                break;
            case "sp_btn_02":
                ShowAd(AdManager.RewardType.LobbySlot2, sp_btn_02);
                break;
            case "sp_btn_03":
                ShowAd(AdManager.RewardType.LobbySlot3, sp_btn_03);
                break;
        }
    }

    public override void loop()
    {
        base.loop();
        // Called every tick so the countdown text keeps moving and a slot reopens as soon as its
        // wait ends.
        AdRewardRefreshTime();
    }

    void InitIcon()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(90002);
        sp_txt_Confirm.text = LocalizationMgr.GetMessage(10000); //확인

        // The config key gives an item id, the item data gives its Icon name, and DataMgr turns
        // that into a sprite. The count shows as "X" plus the configured value, e.g. 5 gives "X5".
        sp_img_Icon_01.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_Item_Global")).Icon);
        sp_txt_Count_01.text = string.Format("X{0}", MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_Value_Global"));

        sp_img_Icon_02.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_Item_Global_2")).Icon);
        sp_txt_Count_02.text = string.Format("X{0}", MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_Value_Global_2"));

        sp_img_Icon_03.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_Item_Global_3")).Icon);
        sp_txt_Count_03.text = string.Format("X{0}", MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_Value_Global_3"));
    }

    void ShowAd(AdManager.RewardType type, Button btn)
    {
        // SetAdIcon clears interactable while a slot is cooling down or at its daily cap, so this
        // check stops an ad from starting in those states.
        if (btn != null && btn.interactable)
        {
            AdManager.Instance.ShowRewardAd(type,
                                             delegate ()
                                             {
                                                 // Runs after the ad finishes and re-reads
                                                 // AdManager's counters, so the slot moves straight
                                                 // into cooldown or cap state.
                                                 SetAdIcon(type);
                                             },
                                             null
                                            );
        }
    }

    void AdRewardRefreshTime()
    {
        // Only disabled slots are handled here. A capped slot whose remaining time is zero goes to
        // SetAdIcon on every tick, which keeps it disabled.
        if (!sp_btn_01.interactable)
        {
            // Adding the remaining seconds to now and then subtracting now gives a TimeSpan as
            // long as the remaining time.
            TimeSpan result = DateTime.Now.AddSeconds(AdManager.adRemainingTimeInSec_1) - DateTime.Now;
            if (result.TotalSeconds > 0)
            {
                int hours = result.Hours;
                int minutes = result.Minutes;
                int days = result.Days;
                int seconds = result.Seconds;
                // Days and hours are folded into minutes, so the text is always minutes:seconds.
                // For example, 3725 s is 1 h 2 m 5 s, which shows as "62:05", and 90061 s shows as
                // "1501:01".
                sp_txt_CoolTime_01.text = string.Format("{0}:{1}", (((days * 24) + hours) * 60 + minutes).ToString("00"), seconds.ToString("00"));
            }
            else
            {
                // The wait has ended, so SetAdIcon re-enables the button if the slot is still
                // under its daily cap. That also stops this countdown branch.
                SetAdIcon(AdManager.RewardType.LobbySlot1);
            }
        }

        if (!sp_btn_02.interactable)
        {
            // Slot 2 reads adRemainingTimeInSec_3, the same field SetAdIcon uses for LobbySlot2.
            TimeSpan result = DateTime.Now.AddSeconds(AdManager.adRemainingTimeInSec_3) - DateTime.Now;
            if (result.TotalSeconds > 0)
            {
                int hours = result.Hours;
                int minutes = result.Minutes;
                int days = result.Days;
                int seconds = result.Seconds;
                sp_txt_CoolTime_02.text = string.Format("{0}:{1}", (((days * 24) + hours) * 60 + minutes).ToString("00"), seconds.ToString("00"));
            }
            else
            {
                SetAdIcon(AdManager.RewardType.LobbySlot2);
            }
        }

        if (!sp_btn_03.interactable)
        {
            // Slot 3 reads adRemainingTimeInSec_4, matching SetAdIcon's LobbySlot3 mapping.
            TimeSpan result = DateTime.Now.AddSeconds(AdManager.adRemainingTimeInSec_4) - DateTime.Now;
            if (result.TotalSeconds > 0)
            {
                int hours = result.Hours;
                int minutes = result.Minutes;
                int days = result.Days;
                int seconds = result.Seconds;
                sp_txt_CoolTime_03.text = string.Format("{0}:{1}", (((days * 24) + hours) * 60 + minutes).ToString("00"), seconds.ToString("00"));
            }
            else
            {
                SetAdIcon(AdManager.RewardType.LobbySlot3);
            }
        }
    }


    //받을 수 있는 광고 있으면 보상 아이콘 setting
    void SetAdIcon(AdManager.RewardType type)
    {
        // The switch below links the slot type to its widgets, its AdManager remaining time and
        // daily count, and its own daily-cap config key.
        var btn = null as Button;
        var cooltimeObj = null as GameObject;
        var lockObj = null as GameObject;
        float seconds = 0f;
        int count = 0;
        int maxCount = 99999;

        switch (type)
        {
            case AdManager.RewardType.LobbySlot1:
                btn = sp_btn_01;
                cooltimeObj = sp_obj_CoolTime_01;
                lockObj = sp_obj_Lock_01;
                seconds = AdManager.adRemainingTimeInSec_1;
                count = AdManager.receivedCountPerDay_1;
                maxCount = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_DailyMaxCount_Global");
                break;
            case AdManager.RewardType.LobbySlot2:
                btn = sp_btn_02;
                cooltimeObj = sp_obj_CoolTime_02;
                lockObj = sp_obj_Lock_02;
                seconds = AdManager.adRemainingTimeInSec_3;
                count = AdManager.receivedCountPerDay_3;
                maxCount = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_DailyMaxCount_Global_2");
                break;
            case AdManager.RewardType.LobbySlot3:
                btn = sp_btn_03;
                cooltimeObj = sp_obj_CoolTime_03;
                lockObj = sp_obj_Lock_03;
                seconds = AdManager.adRemainingTimeInSec_4;
                count = AdManager.receivedCountPerDay_4;
                maxCount = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_DailyMaxCount_Global_3");
                break;
        }

        // Under the daily cap, the remaining time alone decides the state. For example, 30 s shows
        // the cooldown and lock overlays and disables the button, while 0 s hides both and enables
        // it.
        if (count < maxCount)
        {
            bool onCoolTime = seconds > 0;
            cooltimeObj.SetActive(onCoolTime);
            btn.interactable = !onCoolTime;
            lockObj.SetActive(onCoolTime);
        }
        else
        {
            // At or above the cap, the button is disabled and both overlays are hidden, so a
            // capped slot shows neither a countdown nor a lock.
            cooltimeObj.SetActive(false);
            btn.interactable = false;
            lockObj.SetActive(false);
        }
    }




}
