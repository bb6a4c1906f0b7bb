/*
 * Drives the friends popup. Whatever is asked of the server (a tab change, a send, a refresh or a
 * row's button) ends in Refreshed, which redraws through ShowList only when the request succeeded.
 * ShowList picks the list from the opening type and the current tab, reuses rows, and shows the
 * tab markers, the buttons that belong to the tab and the social points. Rows reach OnFriendButton
 * through the static m_FriendButton_Handler that init points at this instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The friends screen; what it opens on ("Type") is one of its lists. Nomal: the friends (a heart
/// sent to each once a day gives social points), the players recommended (asked to be friends,
/// or a new set of them) and the requests waiting (accepted or denied), with the player's social
/// points. The invite types list the platform's friends to invite. Each row is a ListItemFriend,
/// whose buttons come here.
/// </summary>
public class StageFriend : Stage
{
	public enum FriendsItemType
	{
		/// <summary>
		/// Nomal is the friends screen itself; the other two open it as an invite list.
		/// </summary>
		Nomal,
		FB_SendLink,
		Google_Invite,
	}

	public enum TabType
	{
		Friend,
		Recommend,
		Waiting,
	}

	/// <summary>
	/// Receives the button's GameObject name and the friend of the row it was on.
	/// </summary>
	public delegate void FriendButton(string button, PlayerData.UserFriend friend);

	/// <summary>
	/// Static, so the last StageFriend to run init receives every row's button.
	/// </summary>
	public static FriendButton m_FriendButton_Handler;

	public Text sp_txt_Title { get; set; }
	public GameObject sp_obj_Tabs { get; set; }
	public Text sp_txt_FriendTab { get; set; }
	public Text sp_txt_RecommendTab { get; set; }
	public Text sp_txt_WaitingTab { get; set; }
	public GameObject sp_obj_FriendOn { get; set; }
	public GameObject sp_obj_RecommendOn { get; set; }
	public GameObject sp_obj_WaitingOn { get; set; }
	public GameObject sp_obj_WaitingAlarm { get; set; }
	public GameObject sp_obj_SocialPoint { get; set; }
	public Text sp_txt_SocialPointTitle { get; set; }
	public Text sp_txt_SocialPoint { get; set; }
	public Image sp_img_SocialGage { get; set; }
	public Text sp_txt_TodaySocialPoint { get; set; }
	public Button sp_btn_SendAll { get; set; }
	public Text sp_txt_SendAll { get; set; }
	public Button sp_btn_Refresh { get; set; }
	public Text sp_txt_Refresh { get; set; }
	public GameObject sp_obj_Holder { get; set; }
	public GameObject sp_obj_Empty { get; set; }
	public Text sp_txt_Empty { get; set; }

	private ListItemManager<ListItemFriend> m_FriendItemList = new ListItemManager<ListItemFriend>();
	/// <summary>
	/// Set on each opening from the popup's "Type".
	/// </summary>
	private FriendsItemType m_Type = FriendsItemType.Nomal;
	private TabType m_TabType = TabType.Friend;

	public override void init()
	{
		m_FriendButton_Handler = OnFriendButton;
		LocalInit();
	}

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		// An unboxing cast, so "Type" must hold a FriendsItemType.
		m_Type = (FriendsItemType)hash["Type"];
		sp_txt_Title.text = LocalizationMgr.GetMessage((m_Type == FriendsItemType.Nomal) ? 15510 : 10103);
		// Invite lists have neither tabs nor social points.
		sp_obj_Tabs.SetActive(m_Type == FriendsItemType.Nomal);
		sp_obj_SocialPoint.SetActive(m_Type == FriendsItemType.Nomal);
		// Every opening starts on the friends tab; for the invite types this is also what asks for
		// the friend list.
		SetTab(TabType.Friend);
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
			case "Button_FriendTab":
				SetTab(TabType.Friend);
				break;
			case "Button_RecommendTab":
				SetTab(TabType.Recommend);
				break;
			case "Button_WaitingTab":
				SetTab(TabType.Waiting);
				break;
			case "sp_btn_SendAll":
				// Only friends who have not yet been sent a heart; when all have been, no request
				// is made.
				List<PlayerData.UserFriend> unsent = MonoSingleton<PlayerData>.instance.GetAllFriendList().FindAll(item => !item.IsSendSocialPoint);
				if (unsent.Count > 0)
					MonoSingleton<PlayerDataMgr>.instance.SendSocialPoint(1, unsent, Refreshed);
				break;
			case "sp_btn_Refresh":
				// Asks for a new set of recommended players, which Refreshed then redraws.
				MonoSingleton<PlayerDataMgr>.instance.GetRecommendFriendListRefresh(Refreshed);
				break;
		}
	}

	/// <summary>
	/// Asks the tab's list and shows it: the friends (page 1), or the recommended and waiting
	/// players; the invite types list the platform's friends that come with the friend list.
	/// </summary>
	private void SetTab(TabType tab)
	{
		// Set before the request, so ShowList reads the new tab when the answer arrives.
		m_TabType = tab;
		// The recommended and waiting tabs share one request; ShowList chooses which of its lists
		// to show.
		if (tab == TabType.Friend)
			MonoSingleton<PlayerDataMgr>.instance.GetFriendList(Refreshed, 1);
		else
			MonoSingleton<PlayerDataMgr>.instance.GetRecommendFriend(Refreshed);
	}

	/// <summary>
	/// The callback of every request on this screen; a failure leaves the screen as it was.
	/// </summary>
	private void Refreshed(TangentFramework.HttpNetwork.Packet p, bool success)
	{
		if (success)
			ShowList();
	}

	private void ShowList()
	{
		List<PlayerData.UserFriend> friends;
		// The opening type comes first: an invite list shows the platform's friends whatever the
		// tab.
		if (m_Type != FriendsItemType.Nomal)
			friends = MonoSingleton<PlayerData>.instance.GetPlatformFriendList();
		else if (m_TabType == TabType.Friend)
			friends = MonoSingleton<PlayerData>.instance.GetAllFriendList();
		else if (m_TabType == TabType.Recommend)
			friends = MonoSingleton<PlayerData>.instance.GetRecommendFriendList();
		else
			friends = MonoSingleton<PlayerData>.instance.GetWaitingFriendList();

		// Rows are reused: one is created only when fewer are present than needed, and the rest
		// are hidden, so 3 friends over 5 rows show rows 0 to 2.
		for (int i = 0; i < friends.Count; i++)
		{
			if (m_FriendItemList.GetList().Count <= i)
				m_FriendItemList.Add(sp_obj_Holder, "ListItemFriend");
			m_FriendItemList.GetList()[i].gameObject.SetActive(true);
			// The row's mode is the tab's name ("Friend", "Recommend" or "Waiting"), or "Invite"
			// for the invite lists.
			m_FriendItemList.GetList()[i].SetFriend(friends[i], (m_Type == FriendsItemType.Nomal) ? m_TabType.ToString() : "Invite");
		}
		for (int i = friends.Count; i < m_FriendItemList.GetList().Count; i++)
			m_FriendItemList.GetList()[i].gameObject.SetActive(false);

		sp_obj_Empty.SetActive(friends.Count == 0);
		sp_obj_FriendOn.SetActive(m_TabType == TabType.Friend);
		sp_obj_RecommendOn.SetActive(m_TabType == TabType.Recommend);
		sp_obj_WaitingOn.SetActive(m_TabType == TabType.Waiting);
		sp_obj_WaitingAlarm.SetActive(MonoSingleton<PlayerData>.instance.IsWaitFriendCheck);
		// Sending to all belongs only to the friends tab and a new recommendation only to the
		// recommend tab, both only in Nomal.
		sp_btn_SendAll.gameObject.SetActive(m_Type == FriendsItemType.Nomal && m_TabType == TabType.Friend);
		sp_btn_Refresh.gameObject.SetActive(m_Type == FriendsItemType.Nomal && m_TabType == TabType.Recommend);
		SetSocialPoint();
	}

	private void SetSocialPoint()
	{
		int max = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialPoint");
		sp_txt_SocialPoint.text = LocalizationMgr.GetMessage(10607, MonoSingleton<PlayerData>.instance.m_SocialPoint, max);
		// The float cast keeps the fraction: 30 points of 100 fill 0.3 of the gauge, where integer
		// division would give 0.
		sp_img_SocialGage.fillAmount = (float)MonoSingleton<PlayerData>.instance.m_SocialPoint / max;
		sp_txt_TodaySocialPoint.text = LocalizationMgr.GetMessage(15514, MonoSingleton<PlayerData>.instance.m_TodayReceiveSocialPoint, MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialpointDaily"));
	}

	/// <summary>
	/// A row's button: a heart to a friend, removing a friend once the player agrees, asking a
	/// recommended player, accepting or denying a request, inviting a platform friend.
	/// </summary>
	private void OnFriendButton(string button, PlayerData.UserFriend friend)
	{
		// The server calls take lists, so the one friend is wrapped in a list of one.
		List<PlayerData.UserFriend> one = new List<PlayerData.UserFriend> { friend };
		switch (button)
		{
			case "sp_btn_SendHeart":
				MonoSingleton<PlayerDataMgr>.instance.SendSocialPoint(1, one, Refreshed);
				break;
			case "sp_btn_Delete":
				// The friend is deleted only after the player answers "Yes" in the two-button
				// popup that names them.
				MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(15519, friend.NickName)), (str) =>
				{
					if (str == "Yes")
						MonoSingleton<PlayerDataMgr>.instance.DeleteGameFriend(friend.UserId, Refreshed);
				}, false);
				break;
			case "sp_btn_Apply":
				MonoSingleton<PlayerDataMgr>.instance.ApplyGameFriend(one, Refreshed);
				break;
			case "sp_btn_Accept":
				MonoSingleton<PlayerDataMgr>.instance.AcceptGameFriend(one, Refreshed);
				break;
			case "sp_btn_Deny":
				MonoSingleton<PlayerDataMgr>.instance.DenyGameFriend(one, Refreshed);
				break;
			case "sp_btn_Invite":
				// For this build type PlatformId must be a number, since long.Parse throws
				// otherwise; other builds send it as text.
				if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix)
					MonoSingleton<PlayerDataMgr>.instance.InviteFriend(long.Parse(friend.PlatformId), Refreshed);
				else
					MonoSingleton<PlayerDataMgr>.instance.SendplatformFriends(new List<string> { friend.PlatformId }, Refreshed);
				break;
		}
	}

	private void LocalInit()
	{
		sp_txt_FriendTab.text = LocalizationMgr.GetMessage(15510);
		sp_txt_RecommendTab.text = LocalizationMgr.GetMessage(15511);
		sp_txt_WaitingTab.text = LocalizationMgr.GetMessage(15512);
		sp_txt_SocialPointTitle.text = LocalizationMgr.GetMessage(15513);
		sp_txt_SendAll.text = LocalizationMgr.GetMessage(15515);
		sp_txt_Refresh.text = LocalizationMgr.GetMessage(10612);
		sp_txt_Empty.text = LocalizationMgr.GetMessage(15520);
	}
}
