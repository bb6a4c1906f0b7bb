/*
 * Shows a popup listing reward items with their counts. On opening, it reads parallel item and
 * count lists from the passed hashtable, grows a reusable set of list entries to fit them, fills
 * and shows one entry per reward, and hides any left over. The confirm button marks the gacha
 * effect as finished and closes every popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ElsarixFramework;

using UnityEngine;
using UnityEngine.UI;

public class StageResultRewardItemPopup : Stage
{
	#region Declaration
	private static Dictionary<string, int> dic_buff;

	/// <summary>
	/// RewardItem and RewardCount are parallel: index i of one pairs with index i of the other, so
	/// RewardCount must be at least as long as RewardItem.
	/// </summary>
	private List<int> RewardItem = new List<int>();
	private List<int> RewardCount = new List<int>();

	private ListItemManager<ListItemResultRewardItemPopup> listItemResultRewardItems = new ListItemManager<ListItemResultRewardItemPopup>();
    #endregion

    #region Getter & Setter
    public GameObject sp_obj_ItemHolder { get; set; }
    public Text sp_txt_Confirm { get; set; }
    #endregion

    #region 초기화
    public override void init()
    {
        sp_txt_Confirm.text = LocalizationMgr.GetMessage(10000);

    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        callback(null);

        // A missing key keeps the previous list, and "as" yields null if the value is not a
        // List<int>.
        if (hash.ContainsKey("RewardItem")) RewardItem = hash["RewardItem"] as List<int>;
        if (hash.ContainsKey("RewardCount")) RewardCount = hash["RewardCount"] as List<int>;

        AddScrollItem();

        BuildUI.Instance.SetCanvasSortOder(this.gameObject.name, false);
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "sp_obj_Confirm":
                {
                    MonoSingleton<PlayerData>.instance.IsEndGachaEffect = true;
                    MonoSingleton<StageMgr>.instance.CloseAllPopup(false);
                }
                break;
        }

    }
    #endregion

    #region 스크롤 UI

    public void AddScrollItem()
    {
        // Entries are only added, never removed, so the set keeps its largest size; with 3 entries
        // and 5 rewards, 2 are added.
        if (listItemResultRewardItems.GetList().Count < RewardItem.Count)
        {
            for (int i = RewardItem.Count - listItemResultRewardItems.GetList().Count, j = 0; j < i; j++)
            {
                listItemResultRewardItems.Add(sp_obj_ItemHolder, "ListItemResultRewardItemPopup");
            }
        }

        for (int i = 0; i < RewardItem.Count; i++)
        {
            listItemResultRewardItems.GetList()[i].SetItem(RewardItem[i], RewardCount[i]);
            listItemResultRewardItems.GetList()[i].gameObject.SetActive(true);
        }

        // Entries past the reward count are left from an earlier, larger opening and are hidden
        // rather than destroyed.
        for (int i = RewardItem.Count; i < listItemResultRewardItems.GetList().Count; i++)
        {
            listItemResultRewardItems.GetList()[i].gameObject.SetActive(false);
        }       
    }

    #endregion
}
