/*
 * Shows the coins and cash held, each with the amount given under "coin_pay" or "cash_pay", as a
 * popup whose titles are set once in init and whose figures come from the opening hashtable.
 */
using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The purchase information of help (StageHelp, from GetCashCoin): the coins and diamonds held
/// ("coin", "cash"), each against how many of them were bought ("coin_pay", "cash_pay"). Close
/// answers "No".
/// </summary>
public class StagePurchaseInfo : Stage
{
	public Text sp_txt_Title { get; set; }
	public Text sp_txt_CoinTitle { get; set; }
	public Text sp_txt_Coin { get; set; }
	public Text sp_txt_CoinPay { get; set; }
	public Text sp_txt_CashTitle { get; set; }
	public Text sp_txt_Cash { get; set; }
	public Text sp_txt_CashPay { get; set; }

	public override void init()
	{
		sp_txt_Title.text = LocalizationMgr.GetMessage(11737);
		sp_txt_CoinTitle.text = LocalizationMgr.GetMessage(10603);
		sp_txt_CashTitle.text = LocalizationMgr.GetMessage(10602);
	}

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		// Each of the four keys must hold a boxed int, or the cast throws; "#,##0" groups
		// thousands, so 1234567 shows as 1,234,567 in an English culture, and 0 shows as 0.
		sp_txt_Coin.text = string.Format("{0:#,##0}", (int)hash["coin"]);
		sp_txt_CoinPay.text = LocalizationMgr.GetMessage(15730, string.Format("{0:#,##0}", (int)hash["coin_pay"]));
		sp_txt_Cash.text = string.Format("{0:#,##0}", (int)hash["cash"]);
		sp_txt_CashPay.text = LocalizationMgr.GetMessage(15730, string.Format("{0:#,##0}", (int)hash["cash_pay"]));
		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Close":
				// The popup closes before the caller hears "No"; without a callback, no answer is
				// sent.
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
				if (PopupCallback != null)
					PopupCallback("No");
				break;
		}
	}
}
