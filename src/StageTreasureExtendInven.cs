using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers the treasure inventory's next extension, the extend sheet's TreasureInven row of the
/// step after those bought: below the row's level limit it costs the cash price, from it on the
/// coin price, as the treasure slots do. Bought, the treasure screen shows the larger inventory;
/// short of money, the player is asked to go to the shop.
/// </summary>
public class StageTreasureExtendInven : Stage
{
	public Text sp_txt_Title { get; set; }
	public Text sp_txt_Info { get; set; }
	public Image sp_img_PriceIcon { get; set; }
	public Text sp_txt_PriceDigit { get; set; }
	public Button sp_btn_Extend { get; set; }
	public Text sp_txt_ExtendTitle { get; set; }

	private ExtendInvenInfo m_Step;
	/// <summary>
	/// 0 coins, 1 cash, as ExtendTreasureInven takes it.
	/// </summary>
	private int m_PriceType;

	#region Init
	public override void init()
	{
		sp_txt_Title.text = LocalizationMgr.GetMessage(10397);
		sp_txt_ExtendTitle.text = LocalizationMgr.GetMessage(10399);
	}
	#endregion

	#region Open
	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		PlayerData player = MonoSingleton<PlayerData>.instance;
		sp_txt_Info.text = LocalizationMgr.GetMessage(10398, player.m_TreasureInvenNumber);
		m_Step = MonoSingleton<ExtendInvenTableMgr>.instance.GetExtendInvenList(ExtendInvenTableMgr.Extend_Type.TreasureInven).Find(item => item.Step == player.m_ExtendTreasureInvenNumber + 1);
		sp_btn_Extend.interactable = m_Step != null;
		if (m_Step != null)
		{
			m_PriceType = (m_Step.LevelLimit > player.PlayerLevel) ? 1 : 0;
			sp_img_PriceIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(m_PriceType + 1).Icon);
			sp_txt_PriceDigit.text = string.Format("{0:#,##0}", Price);
		}
		else
			sp_txt_PriceDigit.text = "-";

		BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
	}

	private int Price
	{
		get { return (m_PriceType == 0) ? m_Step.CoinPrices : m_Step.CashPrices; }
	}
	#endregion

	#region Event
	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Close":
				Close("No");
				break;

			case "sp_btn_Extend":
				long money = (m_PriceType == 0) ? MonoSingleton<PlayerData>.instance.Coin : MonoSingleton<PlayerData>.instance.Cash;
				if (money >= Price)
				{
					MonoSingleton<PlayerDataMgr>.instance.ExtendTreasureInven(m_PriceType, (p, success) =>
					{
						if (success)
						{
							StageSetTreasure.instance.InvenInit();
							Close("Yes");
						}
					});
				}
				else
				{
					string text = LocalizationMgr.GetMessage(50025, MonoSingleton<ItemTableMgr>.instance.GetItemData(m_PriceType + 1).Name);
					MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", text), delegate (string str)
					{
						if (str == "Yes")
						{
							MonoSingleton<StageMgr>.instance.CloseAllPopup(true);
							MonoSingleton<StageMgr>.instance.OpenPopup("StageShop", UTIL.Hash("Type", (m_PriceType == 0) ? "Gold" : "Diamond"), delegate (string str2) { }, false);
						}
					}, false);
				}
				break;
		}
	}

	private void Close(string answer)
	{
		MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
		if (PopupCallback != null)
			PopupCallback(answer);
	}
	#endregion
}
