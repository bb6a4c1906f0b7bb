using System;
using System.Collections;
using System.Collections.Generic;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The treasure book: every treasure of the item table, and the evolved form of each that has one,
/// as a book entry that shows whether the player owns it; an entry's tap opens its detail
/// (StagePopupTreasureBookDetail).
/// </summary>
public class StageSetTreasureBook : Stage
{
	public Text sp_txt_Title { get; set; }
	public GameObject sp_obj_Holder { get; set; }

	private ListItemManager<ListItemTreasure> m_BookList = new ListItemManager<ListItemTreasure>();

	public override void init()
	{
		sp_txt_Title.text = LocalizationMgr.GetMessage(10375);
	}

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;

		int count = 0;
		foreach (ItemInfo info in MonoSingleton<ItemTableMgr>.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Treasure))
		{
			SetEntry(count++, info, false);
			if (info.ListTreasureEvolveResult.Count > 0)
				SetEntry(count++, info, true);
		}
		for (int i = count; i < m_BookList.GetList().Count; i++)
			m_BookList.GetList()[i].gameObject.SetActive(false);

		BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
	}

	/// <summary>
	/// The entry is owned when the player has a copy of the treasure in that form.
	/// </summary>
	void SetEntry(int index, ItemInfo info, bool isEvolve)
	{
		if (m_BookList.GetList().Count <= index)
			m_BookList.Add(sp_obj_Holder, "ListItemTreasure");
		PlayerData.UserTreasureItem owned = MonoSingleton<PlayerData>.instance.GetUserTreasureList().Find(item => item.ItemId == info.ItemId && item.IsEvolve == (isEvolve ? 1 : 0));
		m_BookList.GetList()[index].gameObject.SetActive(true);
		m_BookList.GetList()[index].SetInven(ListItemTreasure.InvenTreaureType.Treasure_Book, owned, info, isEvolve);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Close":
				MonoSingleton<StageMgr>.instance.CloseCurPopup();
				if (PopupCallback != null)
					PopupCallback("No");
				break;
		}
	}
}
