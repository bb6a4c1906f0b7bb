/*
 * Drives the mail popup: RequestMail asks the server for the mail list and, on success, keeps it
 * and draws the chosen tab through ShowMail. The tabs only redraw from the kept list. Collecting
 * everything, or a row's refresh through _RefreshMail, asks for the list again.
 */
using System;
using System.Collections;
using CustomNetwork;
using ElsarixFramework;
using UnityEngine;

/// <summary>
/// The mailbox: the mails of one tab (gifts, or draws) as the server lists them, each a
/// ListItemMail row that collects its gift; after a collection the list is asked again.
/// </summary>
public class StageMail : Stage
{
	public enum MailType
	{
		Nomal,
		Draw,
	}

	public delegate void RefreshMail(int index, long UId, GameObject item);
	public delegate GameObject GetBackGround();

	/// <summary>
	/// The player's level when the mailbox opened; a collected mail compares it to tell a level up.
	/// </summary>
	public static int OldPlayerLevel = 0;
	/// <summary>
	/// Points at this popup's RequestMail, ignoring the index, id and item it is given.
	/// </summary>
	public static RefreshMail _RefreshMail;
	/// <summary>
	/// Lets rows reach this popup's sp_obj_GachaBlack.
	/// </summary>
	public static GetBackGround m_GetBackGround;

	public GameObject sp_obj_Holder { get; set; }
	public GameObject sp_obj_Empty { get; set; }
	public GameObject sp_obj_NomalOn { get; set; }
	public GameObject sp_obj_DrawOn { get; set; }
	public GameObject sp_obj_GachaBlack { get; set; }

	private ListItemManager<ListItemMail> m_MailItemList = new ListItemManager<ListItemMail>();
	private MailType m_MailType = MailType.Nomal;
	/// <summary>
	/// The last list the server sent, kept so the tabs can switch without a request.
	/// </summary>
	private MailList m_MailList = null;

	public override void init()
	{
		_RefreshMail = (index, UId, item) => RequestMail();
		m_GetBackGround = () => sp_obj_GachaBlack;
	}

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		// Taken on every opening, before any mail is collected.
		OldPlayerLevel = MonoSingleton<PlayerData>.instance.PlayerLevel;
		m_MailType = MailType.Nomal;
		RequestMail();
		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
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
			case "Button_NomalTab":
				m_MailType = MailType.Nomal;
				// The tab switches without a request.
				ShowMail();
				break;
			case "Button_DrawTab":
				m_MailType = MailType.Draw;
				ShowMail();
				break;
			case "Button_ReceiveAll":
				MonoSingleton<PlayerDataMgr>.instance.ReceiveAllMail((p, success) =>
				{
					if (success)
						RequestMail();
				});
				break;
		}
	}

	private void RequestMail()
	{
		MonoSingleton<PlayerDataMgr>.instance.GetMailList((p, success) =>
		{
			if (!success)
				return;
			// Cast with as, so an answer of another type is kept as null.
			m_MailList = p as MailList;
			ShowMail();
		});
	}

	private void ShowMail()
	{
		// Gifts use maillist and draws use gachamaillist.
		MailInfo[] mails = (m_MailType == MailType.Nomal) ? m_MailList.maillist : m_MailList.gachamaillist;
		// A missing array counts as no mail and shows the empty marker.
		int count = (mails != null) ? mails.Length : 0;
		for (int i = 0; i < count; i++)
		{
			if (m_MailItemList.GetList().Count <= i)
				m_MailItemList.Add(sp_obj_Holder, "ListItemMail");
			m_MailItemList.GetList()[i].gameObject.SetActive(true);
			// Each row gets its index, a UserMail built from the server's MailInfo, and the tab.
			m_MailItemList.GetList()[i].SyncItemData(i, new PlayerData.UserMail(mails[i]), m_MailType);
		}
		// Rows beyond the mails are hidden rather than removed, so they can be reused.
		for (int i = count; i < m_MailItemList.GetList().Count; i++)
			m_MailItemList.GetList()[i].gameObject.SetActive(false);

		sp_obj_Empty.SetActive(count == 0);
		sp_obj_NomalOn.SetActive(m_MailType == MailType.Nomal);
		sp_obj_DrawOn.SetActive(m_MailType == MailType.Draw);
	}
}
