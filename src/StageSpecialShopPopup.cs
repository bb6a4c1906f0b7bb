/*
 * Shows the special-shop entries and the player's event-coin balance in a popup. init stores
 * SetUserInfo in the static m_UserInfoRefresh so other code can refresh the balance later. Opening
 * the popup sets the localized title, fills the list rows from the shop table and shows the
 * balance. The close button closes the popup and passes "No" to the opener's callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using LitJson;
using ElsarixFramework;
using Coffee.UIExtensions;

public class StageSpecialShopPopup : Stage
{
	public delegate void UserInfoRefresh ();
	/// <summary>
	/// Holds a single handler: init assigns rather than appends, so the most recently initialised
	/// instance's SetUserInfo is the one called.
	/// </summary>
	public static UserInfoRefresh m_UserInfoRefresh;

	private ListItemManager<ListItemSpecialShop> m_SpecialList = new ListItemManager<ListItemSpecialShop>();
	public Text sp_txt_Title { get; set; }
	public Text sp_txt_SpecialMoney { get; set; }

	public GameObject sp_obj_EventHolder { get; set;}
	public override void init()
	{
		StageLobby.instance.SetTitleFont(sp_txt_Title);
		m_UserInfoRefresh = SetUserInfo;
	}

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		sp_txt_Title.text = LocalizationMgr.GetMessage((int)eTextType.TEXT_SPECIAL_SHOP_TITLE);
		ScrollRefresh();
		SetUserInfo();
		BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Close":
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true,true);
				if(PopupCallback != null)
					PopupCallback("No");
				break;
		}
	}

	public override void loop ()
	{
		base.loop ();
	}

	private void ScrollRefresh()
	{
		List<SpecialShopInfo> list = new List<SpecialShopInfo>();
		list = MonoSingleton<SpecialShopTableMgr>.instance.GetSpecialShopList();

		int listcount = list.Count;
		// A row is added only when the table has more entries than there are rows; rows beyond the
		// table's count are left as they were. Example: 3 rows and 5 entries adds rows at j=3 and
		// j=4, and the five rows get Set with indexes 1 to 5.
		int itemCount = m_SpecialList.GetList().Count;
		for (int j=0; j<listcount;j++)
		{
			if (itemCount <= j)
			{
				m_SpecialList.Add(sp_obj_EventHolder, "ListItemSpecialShop");
			}
			m_SpecialList.GetList()[j].Set(list[j], j+1);
		}
		return;
	}

	private void LocalInit()
	{
		sp_txt_Title.text = "SUMMER SPECIAL SHOP";
	}

	void SetUserInfo()
	{
		// The coin value goes through an int cast before being shown as text.
		sp_txt_SpecialMoney.text = ((int)MonoSingleton<PlayerData>.instance.m_evnetCoin).ToString ();
	}
}
