using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;

/// <summary>
/// Lists the player's treasures to pick one for the screen that opened it ("Type" Evolve: the
/// evolution screen, which lists the unevolved ones; Enhance: the enhancement screen). A picked
/// treasure closes the popup and goes to that screen's selection.
/// </summary>
public class StagePopupSelectTreasure : Stage
{
	public enum TreasureType
	{
		Evolve,
		Enhance,
	}

	/// <summary>
	/// What a treasure row of this popup calls when it is tapped.
	/// </summary>
	public static StageEvolveTreasure.SelectTreasure selecttreasure;

	public GameObject sp_obj_Holder { get; set; }

	private ListItemManager<ListItemTreasure> m_TreasureList = new ListItemManager<ListItemTreasure>();

	private TreasureType m_Type;

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		selecttreasure = Select;
		m_Type = (TreasureType)hash["Type"];

		var treasures = MonoSingleton<PlayerData>.instance.GetUserTreasureList().FindAll(t => m_Type != TreasureType.Evolve || t.IsEvolve == 0);
		for (int i = 0; i < treasures.Count; i++)
		{
			if (m_TreasureList.GetList().Count <= i)
				m_TreasureList.Add(sp_obj_Holder, "ListItemTreasure");
			m_TreasureList.GetList()[i].gameObject.SetActive(true);
			m_TreasureList.GetList()[i].SetInven(ListItemTreasure.InvenTreaureType.SelectPopUp, treasures[i], MonoSingleton<ItemTableMgr>.instance.GetItemData(treasures[i].ItemId));
		}
		for (int i = treasures.Count; i < m_TreasureList.GetList().Count; i++)
			m_TreasureList.GetList()[i].gameObject.SetActive(false);

		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Close":
				Close("No");
				break;
		}
	}

	private void Select(ListItemTreasure treasure, bool tabEvolve)
	{
		Close("Yes");
		StageEvolveTreasure.SelectTreasure screen = m_Type == TreasureType.Enhance ? StageEnhanceTreasure.selecttreasure : StageEvolveTreasure.selecttreasure;
		if (screen != null)
			screen(treasure, true);
	}

	private void Close(string answer)
	{
		selecttreasure = null;
		MonoSingleton<StageMgr>.instance.CloseCurPopup();
		if (PopupCallback != null)
			PopupCallback(answer);
	}
}
