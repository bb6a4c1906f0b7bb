/*
 * Runs the medal shop popup: on opening it asks the server for the shop list and its reset time,
 * then fills reused list rows and shows the player's points. A countdown, redrawn by loop, shows
 * the time left until the next reset and asks the server again when it runs out. The servertime
 * flag is true while a list request is pending, which keeps loop from starting more requests or
 * drawing the countdown. The refresh button checks the player's cash against a configured cost and
 * asks for confirmation. On a successful server refresh it redraws the points and rows.
 */
using UnityEngine;
using UnityEngine.UI;

using ElsarixFramework;

using System;
using System.Collections;
using System.Collections.Generic;

public class StageMedalShop : Stage
{
    private DateTime _remainTime;
    /// <summary>
    /// True from the start of a list request until its success callback; while true, loop neither
    /// counts down nor requests again.
    /// </summary>
    private bool servertime = false;

    private ListItemManager<ListItemMedalShop> m_ListItemMedal = new ListItemManager<ListItemMedalShop>();
    private List<GameObject> HeartImgList = new List<GameObject>();

    #region Component
    public Text sp_txt_Title { get; set; }
    public Text sp_txt_SocialpointDigit { get; set; }
    public Text sp_txt_RemainmTimeDigit { get; set; }
    public Text sp_txt_DiaCost { get; set; }
    public Text sp_txt_RefreshBtnTitle { get; set; }

    public GameObject sp_obj_Holder { get; set; }

    public Button sp_btn_CashPlusBtn { get; set; }
    #endregion

    public override void init()
    {
        // The cash plus button is usable only when payment is enabled and the build type is not
        // Korea_CultureLand.
        sp_btn_CashPlusBtn.interactable = GameDefine.isAbleToPay && GameDefine.BuildType != GameDefine.eBuildType.Korea_CultureLand;

        // Shows the configured cash cost of a manual refresh, the same value that is checked when
        // the refresh button is pressed.
        sp_txt_DiaCost.text = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("NeedCashForRefreshingMedalShop").ToString();
        sp_txt_RefreshBtnTitle.text = LocalizationMgr.GetMessage(10612);
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        RefreshMedalShop();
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
                StageMgr.instance.CloseCurPopup(true);
                if (PopupCallback != null) PopupCallback("No");
                break;

            case "sp_btn_CashPlusBtn":
                // Each plus button closes every popup and opens the shop on its own tab: Diamond,
                // Gold or Heart.
                StageMgr.instance.CloseAllPopup();
                StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", "Diamond"), (string str) => { });
                break;

            case "Button_CoinPlus":
                StageMgr.instance.CloseAllPopup();
                StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", "Gold"), (string str) => { });
                break;

            case "Button_HeartPlus":
                StageMgr.instance.CloseAllPopup();
                StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", "Heart"), (string str) => { });
                break;

            case "Button_Refresh":
                // CheckingDeficientMedal is true when the player has enough cash; when the player
                // is short, it opens its own popup instead.
                if (CheckingDeficientMedal(MonoSingleton<ConfigTableMgr>.instance.GetConfigData("NeedCashForRefreshingMedalShop")) == true)
                {
                    StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn",
                            "Text", LocalizationMgr.GetMessage(50018)), (string str) =>
                            {
                                if (str == "Yes")
                                {
                                    // On a successful refresh only the points and rows are
                                    // redrawn; the countdown target stays as it was.
                                    MonoSingleton<PlayerDataMgr>.instance.MedalShopItemRefresh(delegate (TangentFramework.HttpNetwork.Packet p, bool success)
                                    {
                                        if (success)
                                        {
                                            RefreshUserInfo();
                                            SettingMedalShop();
                                        }
                                    });
                                }
                            });
                }
                break;
        }
    }

    public override void loop()
    {
        base.loop();

        if (_remainTime > DateTime.Now && servertime == false)
        {
            TimeSpan span = _remainTime - DateTime.Now;
            if (span.TotalSeconds <= 0)
            {
                _remainTime = DateTime.MinValue;
                RefreshMedalShop();
            }
            else
            {
                int remainHours = span.Hours;
                int remainMinutes = span.Minutes;
                int remainDays = span.Days;
                int remainSeconds = span.Seconds;

                // Picks the coarsest format that fits: from one day up it shows days and hours,
                // from one hour hours and minutes, from one minute minutes and seconds, and below
                // that seconds only. For 1 h 5 min 30 s the span goes to message 10609 with 1 and
                // 5; for 45 min 10 s it goes to 10611 with 45 and 10.
                if (span.TotalDays < 1)
                {
                    if (span.Hours < 1)
                    {
                        if (span.TotalMinutes < 1)
                        {
                            sp_txt_RemainmTimeDigit.text = LocalizationMgr.GetMessage(10610, remainSeconds);
                        }
                        else
                        {
                            sp_txt_RemainmTimeDigit.text = LocalizationMgr.GetMessage(10611, remainMinutes, remainSeconds);
                        }
                    }
                    else
                    {
                        sp_txt_RemainmTimeDigit.text = LocalizationMgr.GetMessage(10609, remainHours, remainMinutes);
                    }
                }
                else
                {
                    sp_txt_RemainmTimeDigit.text = LocalizationMgr.GetMessage(10608, remainDays, remainHours);
                }
            }
        }
        else if (_remainTime <= DateTime.Now && servertime == false)
        {
            RefreshMedalShop();
        }
    }


    /// <summary>
    /// Returns true when cash is at least price. Otherwise it opens a two-button popup that, on
    /// Yes, closes all popups and opens the Diamond shop, and it returns false without waiting for
    /// the answer.
    /// </summary>
    private bool CheckingDeficientMedal(int price)
    {
        long userCash = MonoSingleton<PlayerData>.instance.Cash;
        if (userCash < price)
        {
            StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn",
            "Text", LocalizationMgr.GetMessage(50025, MonoSingleton<ItemTableMgr>.instance.GetItemData(2).Name)), (string str) =>
            {
                if (str == "Yes")
                {
                    StageMgr.instance.CloseAllPopup();
                    StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", "Diamond"), (string str2) => { });
                }
            });
            return false;
        }
        return true;
    }

    private void RefreshMedalShop()
    {
        servertime = true;
        MonoSingleton<PlayerDataMgr>.instance.MedalStore(delegate (TangentFramework.HttpNetwork.Packet p2, bool success2)
        {
            if (success2)
            {
                // A remaining time of zero makes it ask again at once, so the shop is drawn only
                // after a nonzero time arrives.
                if (MonoSingleton<PlayerData>.instance.m_MedalShopTime == 0)
                {
                    RefreshMedalShop();
                    return;
                }
                // The expiry is the local clock plus the server's remaining seconds; 3600 gives
                // one hour from now.
                _remainTime = DateTime.Now.AddSeconds(MonoSingleton<PlayerData>.instance.m_MedalShopTime);
                RefreshUserInfo();
                SettingMedalShop();
                BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
                servertime = false;
            }
        });
    }
    private void RefreshUserInfo()
    {
        sp_txt_SocialpointDigit.text = MonoSingleton<PlayerData>.instance.rankingReward.ToString();
    }
    /// <summary>
    /// List items are reused across refreshes and only new ones are added. Rows left over from a
    /// longer earlier list are hidden until they are needed again.
    /// </summary>
    private void SettingMedalShop()
    {
        List<PlayerData.UserMedalShop> medalShopClone = MonoSingleton<PlayerData>.instance.GetUserMedalShopList();

        for (int i = 0; i < medalShopClone.Count; i++)
        {
            //리스트 개수 만드는 부분
            if (m_ListItemMedal.GetList().Count <= i)
            {
                m_ListItemMedal.Add(sp_obj_Holder, "ListItemMedalShop");
            }

            m_ListItemMedal.GetList()[i].gameObject.SetActive(true);
            m_ListItemMedal.GetList()[i].SettingUI(medalShopClone[i], i);
        }

        // With 8 rows from an earlier call and 5 entries now, rows 5, 6 and 7 are hidden.
        for (int i = medalShopClone.Count; i < m_ListItemMedal.GetList().Count; i++)
        {
            m_ListItemMedal.GetList()[i].gameObject.SetActive(false);
        }
    }
}
