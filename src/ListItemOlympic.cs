/*
 * Fills one row of a country ranking table with a flag, name, rank and gold, silver and bronze
 * counts, plus an optional reward. SetUI either copies the given ranking entry or, when it is
 * null, resets the row with ClearUI and shows only the passed rank number. The reward part runs
 * independently of that choice. The highlight background is cleared first and turned on only for
 * the player's own country.
 */
using CustomNetwork;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

public class ListItemOlympic : ListItem
{
    public Image sp_img_Flag { get; set; }
    public Text sp_txt_FlagName { get; set; }
    public Text sp_txt_Rank { get; set; }
    public Text sp_txt_GoldNumber { get; set; }
    public Text sp_txt_SilverNumber { get; set; }
    public Text sp_txt_BronzeNumber { get; set; }
    public Image sp_img_RewardIcon { get; set; }
    public Text sp_txt_RewardItemNumber { get; set; }
    public GameObject sp_obj_SelectBG { get; set; }

    public void SetUI(int rank, OlympicRank rankInfo, RankingRewawrdInfo rewardInfo = null)
    {
        // Turned off first so it stays off unless the country matches below.
        sp_obj_SelectBG.SetActive(false);

        if (rankInfo != null)
        {
            string flagData = string.Empty;
            // The flag sprite name comes from config key flag_<country code>, and a missing key
            // falls back to flag_NoFlag.
            if (!MonoSingleton<StringConfigTableMgr>.instance.TryGetStringConfigData(string.Format("flag_{0}", rankInfo.c), out flagData))
            {
                MonoSingleton<StringConfigTableMgr>.instance.TryGetStringConfigData("flag_NoFlag", out flagData);
            }
            sp_img_Flag.sprite = MonoSingleton<DataMgr>.instance.GetSprite(flagData);
            sp_txt_FlagName.text = rankInfo.c;
            sp_txt_Rank.text = rankInfo.r.ToString();
            sp_txt_GoldNumber.text = rankInfo.g.ToString();
            sp_txt_SilverNumber.text = rankInfo.s.ToString();
            sp_txt_BronzeNumber.text = rankInfo.b.ToString();

            // A case-sensitive comparison with the player's country code decides the highlight; 0
            // means the codes are equal.
            if (string.Compare(MonoSingleton<PlayerData>.instance.m_CountryCode, rankInfo.c) == 0)
            {
                sp_obj_SelectBG.SetActive(true);
            }
        }
        else
        {
            ClearUI();
            // Set after ClearUI so the rank replaces its "-" placeholder.
            sp_txt_Rank.text = rank.ToString();
        }

        // With no reward, the icon and count keep whatever they held before.
        if (rewardInfo != null)
        {
            // 보상
            string icon = MonoSingleton<ItemTableMgr>.instance.GetItemData(rewardInfo.ItemId).Icon;
            sp_img_RewardIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(icon);
            // The count is shown with an x prefix, so 5 becomes x5.
            sp_txt_RewardItemNumber.text = string.Format("x{0}", rewardInfo.Number.ToString());
        }
    }

    /// <summary>
    /// Placeholder state: no-flag sprite, dashes for rank and medals, empty name and no highlight.
    /// </summary>
    void ClearUI()
    {

        string flagData = string.Empty;
        MonoSingleton<StringConfigTableMgr>.instance.TryGetStringConfigData("flag_NoFlag", out flagData);
        sp_img_Flag.sprite = MonoSingleton<DataMgr>.instance.GetSprite(flagData);

        sp_txt_Rank.text = "-";
        sp_txt_FlagName.text = string.Empty;
        sp_txt_GoldNumber.text = "-";
        sp_txt_SilverNumber.text = "-";
        sp_txt_BronzeNumber.text = "-";
        sp_obj_SelectBG.SetActive(false);
    }
}
