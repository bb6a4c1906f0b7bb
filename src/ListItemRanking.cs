using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of a ranking: the rank (a medal for the first three), the runner, the country flag, the
/// nickname and the best score, marked when it is the player's own. A tap opens the runner's
/// detail, told which ranking (all players' or friends') the row belongs to.
/// </summary>
public class ListItemRanking : ListItem
{
	public enum RankingType
	{
		Total,
		Friend,
	}

	public Image sp_img_RankingMedal { get; set; }
	public Text sp_txt_RankingNumber { get; set; }
	public Image sp_img_CharIcon { get; set; }
	public Image sp_img_Flag { get; set; }
	public Text sp_txt_NickName { get; set; }
	public Text sp_txt_Score { get; set; }
	public GameObject sp_obj_MyBG { get; set; }

	private PlayerData.UserFriend m_Info;
	private RankingType m_RankType;

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		if (go.name == "Button_Detail")
		{
			MonoSingleton<StageMgr>.instance.OpenPopup("StageRankingRunnerDetailInfo", UTIL.Hash("Info", m_Info, "RankType", (int)m_RankType), (str) => { }, false);
		}
	}

	public void SetRank(PlayerData.UserFriend info, RankingType rankType)
	{
		m_Info = info;
		m_RankType = rankType;

		string medal = (info.Rank == 1) ? "RankingMedalGold" : (info.Rank == 2) ? "RankingMedalSilver" : (info.Rank == 3) ? "RankingMedalBronze" : null;
		sp_img_RankingMedal.gameObject.SetActive(medal != null);
		sp_txt_RankingNumber.gameObject.SetActive(medal == null);
		if (medal != null)
			sp_img_RankingMedal.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData(medal));
		else
			sp_txt_RankingNumber.text = LocalizationMgr.GetMessage(10934, info.Rank);

		SetRunnerIcons(info, sp_img_CharIcon, sp_img_Flag);
		sp_txt_NickName.text = info.NickName;
		sp_txt_Score.text = string.Format("{0:#,##0}", info.BestScroe);
		sp_obj_MyBG.SetActive(info.UserId == MonoSingleton<PlayerData>.instance.m_UserId);
	}

	/// <summary>
	/// A player's first runner (the default character for one the table lacks) and country flag
	/// (flag_NoFlag for a country without one).
	/// </summary>
	public static void SetRunnerIcons(PlayerData.UserFriend info, Image charIcon, Image flagIcon)
	{
		int character = (info.RunningCharacterIndex.Length > 0) ? info.RunningCharacterIndex[0] : 0;
		charIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(MonoSingleton<PlayerData>.instance.CheckCharacterIcon(character)).Icon + "nr");
		string flag = string.Empty;
		if (!MonoSingleton<StringConfigTableMgr>.instance.TryGetStringConfigData(string.Format("flag_{0}", info.CountryCode), out flag))
			MonoSingleton<StringConfigTableMgr>.instance.TryGetStringConfigData("flag_NoFlag", out flag);
		flagIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(flag);
	}
}
