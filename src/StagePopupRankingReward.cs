/*
 * A popup that shows at most two ranking rewards and reports which of its two buttons closed it.
 * init writes the localized titles. OnPopupOpened fills the reward icons and counts from the
 * "rewardinfolist" entry and stores the callback. OnBtnClickEvent closes the current popup and
 * then calls the callback with an empty string for the close button or "Yes" for the collect
 * button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using ElsarixFramework;
using TangentFramework;

public class StagePopupRankingReward : Stage
{
    public UnityEngine.UI.Text sp_txt_Title { get; set; }

    public UnityEngine.UI.Image sp_img_RewardIcon1 { get; set; }
    public UnityEngine.UI.Text sp_txt_RewardCount1 { get; set; }
    public UnityEngine.UI.Image sp_img_RewardIcon2 { get; set; }
    public UnityEngine.UI.Text sp_txt_RewardCount2 { get; set; }

    public UnityEngine.UI.Text sp_txt_RankingRewardTitle { get; set; }
    public UnityEngine.UI.Text sp_txt_CollectRewardTitle { get; set; }

    string mytotalrank;
    string myfriendsrank;

    public override void init()
    {
        LocalInit();
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        // Without this key the reward slots keep whatever they last showed, but the callback is
        // still stored below.
        if (hash.ContainsKey("rewardinfolist"))
        {
            RewardUISet((CustomNetwork.PrevRankingReward)hash["rewardinfolist"]);
            BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
        }
        PopupCallback = callback;
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_Close":
                // The popup is closed before the callback runs, so the callback's code runs with
                // this popup already closed.
                StageMgr.instance.CloseCurPopup();

                if (PopupCallback != null)
                    PopupCallback(string.Empty);
                break;

            case "Button_CollectReward":

                StageMgr.instance.CloseCurPopup();

                if (PopupCallback != null)
                    PopupCallback("Yes");
                break;
        }
    }

    void LocalInit()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(10925);
        sp_txt_RankingRewardTitle.text = LocalizationMgr.GetMessage(10926);
        sp_txt_CollectRewardTitle.text = LocalizationMgr.GetMessage(10914); //보상받기
    }

    void RewardUISet(CustomNetwork.PrevRankingReward info)
    {
        if (info != null)
        {
            // A null info leaves the slots untouched.
            for (int i = 0; i < info.reward.Length; i++)
            {
                // Index 0 fills slot 1, and every later index writes slot 2, so with three rewards
                // slot 2 ends up showing the third.
                if (i == 0)
                {
                   sp_img_RewardIcon1.sprite = DataMgr.instance.GetSprite((MonoSingleton<ItemTableMgr>.instance.GetItemData(info.reward[i].ItemId)).Icon);
                    // The "#,##0" format adds group separators and shows zero as "0", e.g. 12345
                    // becomes "12,345".
                    sp_txt_RewardCount1.text = string.Format("{0:#,##0}", info.reward[i].Value);
                }
                else
                {
                    sp_img_RewardIcon2.sprite = DataMgr.instance.GetSprite((MonoSingleton<ItemTableMgr>.instance.GetItemData(info.reward[i].ItemId)).Icon);
                    sp_txt_RewardCount2.text = string.Format("{0:#,##0}", info.reward[i].Value);
                }
            }
        }
    }
}
