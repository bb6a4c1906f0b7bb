/*
 * Runs a tabbed shop popup whose tabs are draw, diamond, gold, heart, medal, buddy and promotion,
 * filling each tab's rows from the table managers and player data. init points three static
 * delegates at this instance, so other code can refresh the header, fetch the dimming background
 * or switch tabs, and it registers for "ShopAlarm" events. Button clicks and OnPopupOpened go
 * through TabController. TabController hides every tab, rebuilds the chosen one with ScrollRefresh
 * or a medal-store request, highlights its button and then calls SetUserTopInfo, which reads tab
 * visibility to pick the header widgets. Each loop call ticks draw cooldowns and the medal
 * countdown, and a countdown that runs out requests a fresh medal store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CustomNetwork;
using ElsarixFramework;
using TangentFramework;
using TangentFramework.HttpNetwork;

public class StageShop : Stage, IListener
{
	/// <summary>
	/// IapSuccess and tab let a caller refresh the header and then jump to a tab in one call; see
	/// SetUserTopInfo.
	/// </summary>
	public delegate void UserInfoRefresh(bool IapSuccess = false, StageShop.TabState tab = StageShop.TabState.Diamond);
	public delegate GameObject GetBackGround();
	public delegate void SetShopUIOn(StageShop.TabState state);

	/// <summary>
	/// These statics are set in init and are overwritten by each init, so they always point at the
	/// most recently initialised shop.
	/// </summary>
	public static StageShop.UserInfoRefresh m_UserInfoRefresh;
	public static StageShop.GetBackGround m_GetBackGround;
	public static StageShop.SetShopUIOn m_SetShopUIOn;

	private List<GameObject> HeartImgList = new List<GameObject>();

	public Text sp_txt_MedalpointDigit { get; set; }

	public Image sp_img_GiftIcon { get; set; }

	public GameObject sp_obj_DrawTap { get; set; }

	public GameObject sp_obj_DiamondTap { get; set; }

	public GameObject sp_obj_GoldTap { get; set; }

	public GameObject sp_obj_HeartTap { get; set; }

	public GameObject sp_obj_MedalTap { get; set; }

	public GameObject sp_obj_BuddyTap { get; set; }

	public GameObject sp_obj_BuddyItemTap { get; set; }

	public GameObject sp_obj_PromotionTap { get; set; }

	public GameObject sp_obj_DrawTap_event { get; set; }

	public GameObject sp_obj_Event_Images { get; set; }

	public GameObject sp_obj_DrawOn { get; set; }

	public Text sp_txt_DrawOnTitle { get; set; }

	public Text sp_txt_DrawOffTitle { get; set; }

	public GameObject sp_obj_DiamondOn { get; set; }

	public Text sp_txt_DiamondOnTitle { get; set; }

	public Text sp_txt_DiamondOffTitle { get; set; }

	public GameObject sp_obj_GoldOn { get; set; }

	public Text sp_txt_GoldOnTitle { get; set; }

	public Text sp_txt_GoldOffTitle { get; set; }

	public GameObject sp_obj_HeartOn { get; set; }

	public Text sp_txt_HeartOnTitle { get; set; }

	public Text sp_txt_HeartOffTitle { get; set; }

	public GameObject sp_obj_MedalOn { get; set; }

	public Text sp_txt_MedalOnTitle { get; set; }

	public Text sp_txt_MedalOffTitle { get; set; }

	public GameObject sp_obj_BuddyOn { get; set; }

	public Text sp_txt_BuddyOnTitle { get; set; }

	public Text sp_txt_BuddyOffTitle { get; set; }

	public GameObject sp_obj_BuddyItemOn { get; set; }

	public Text sp_txt_BuddyItemOnTitle { get; set; }

	public Text sp_txt_BuddyItemOffTitle { get; set; }

	public GameObject sp_obj_PromotionOn { get; set; }

	public Text sp_txt_PromotionOnTitle { get; set; }

	public Text sp_txt_PromotionOffTitle { get; set; }

	public Image sp_img_PromotionIconOn { get; set; }

	public Image sp_img_PromotionIconOff { get; set; }

	public GameObject sp_obj_DrawHolder { get; set; }

	public GameObject sp_obj_DiamondHolder { get; set; }

	public GameObject sp_obj_GoldHolder { get; set; }

	public GameObject sp_obj_HeartHolder { get; set; }

	public GameObject sp_obj_medalHolder { get; set; }

	public GameObject sp_obj_BuddyHolder { get; set; }

	public GameObject sp_obj_BuddyItemHolder { get; set; }

	public GameObject sp_obj_PromotionHolder { get; set; }

	public GameObject sp_obj_DrawHolder_event { get; set; }

	public GameObject sp_obj_MedalShop { get; set; }

	public GameObject sp_obj_BuddyShop { get; set; }

	public GameObject sp_obj_GachaBlack { get; set; }

	public GameObject sp_obj_MedalShopRemainItem { get; set; }

	public Text sp_txt_RemainmTimeDigit { get; set; }

	public Text sp_txt_DiaCost { get; set; }

	public Text sp_txt_RefreshBtnTitle { get; set; }

	public Text sp_txt_ChooseTitle { get; set; }

	public GameObject sp_obj_ChooseObj { get; set; }

	public GameObject sp_obj_PresentBg { get; set; }

	public GameObject sp_obj_SocialGague { get; set; }

	public Image sp_img_SocialGage { get; set; }

	public Text sp_txt_SocialpointDigit { get; set; }

	public Image sp_img_SocialPointEventIcon { get; set; }

	public Text sp_txt_SocialPointEventIcon { get; set; }

	public Button sp_btn_CashBtn { get; set; }

	public Button sp_btn_CashPlusBtn { get; set; }

	public GameObject sp_obj_DrawAlarm { get; set; }

	public GameObject sp_obj_Lock { get; set; }

	public Text sp_txt_EventDuration { get; set; }

	public Text sp_txt_EventDrawName { get; set; }

	public Text sp_txt_EventDrawCostDigit { get; set; }

	public Image sp_img_EventDrawCostImg { get; set; }

	/// <summary>
	/// Row pools, one per tab. ScrollRefresh and SettingMedalShop add rows on demand and keep them
	/// across tab switches; nothing here removes a row.
	/// </summary>
	private ListItemManager<ListItemShop> m_DrawList = new ListItemManager<ListItemShop>();
	private ListItemManager<ListItemShop> m_DiamondList = new ListItemManager<ListItemShop>();
	private ListItemManager<ListItemShop> m_GoldList = new ListItemManager<ListItemShop>();
	private ListItemManager<ListItemShop> m_HearList = new ListItemManager<ListItemShop>();
	private ListItemManager<ListItemShop> m_EXPList = new ListItemManager<ListItemShop>();
	private ListItemManager<ListItemMedalShop> m_MedalList = new ListItemManager<ListItemMedalShop>();
	private ListItemManager<ListItemShop> m_BuddyList = new ListItemManager<ListItemShop>();
	private ListItemManager<ListItemShop> m_BuddyItemList = new ListItemManager<ListItemShop>();
	private ListItemManager<ListItemShop> m_PromotionList = new ListItemManager<ListItemShop>();

	/// <summary>
	/// Local clock anchor for the draw alarm, set the first time checkAlarm finds a free draw still
	/// cooling down while this is MinValue. Local time elapsed since then is compared against the
	/// remaining server-side cooldown.
	/// </summary>
	private DateTime _DrawNowTime = DateTime.MinValue;

	/// <summary>
	/// Local time at which the medal store expires, computed from the server's remaining seconds in
	/// RefreshMedalShop.
	/// </summary>
	private DateTime _MedalremainTime;

	/// <summary>
	/// True while a medal-store request is outstanding. MedalRemainTime does nothing while it is
	/// set, so the countdown cannot start a second request.
	/// </summary>
	private bool servertime;

	/// <summary>
	/// The draw row for the event gacha, filled and then hidden by ScrollRefresh. Its texts are
	/// copied to the event panel, and clicks on sp_obj_Event_Images are forwarded to it.
	/// </summary>
	private ListItemShop listItemEventDrawCache;

	/// <summary>
	/// Set to true by ScrollRefresh(Draw) when an event gacha is listed; no code here sets it back
	/// to false.
	/// </summary>
	private bool isDrawEvent = false;

	public override void init()
	{
		// Both cash buttons share one value: enabled only when payment is allowed and the build is
		// not Korea_CultureLand. The lock overlay shows exactly when they are disabled.
		sp_btn_CashPlusBtn.interactable = (sp_btn_CashBtn.interactable = (GameDefine.isAbleToPay && GameDefine.BuildType != GameDefine.eBuildType.Korea_CultureLand));
		sp_obj_Lock.SetActive(!sp_btn_CashPlusBtn.interactable);
		LocalInit();
		// From here on, other code can reach SetUserTopInfo, ONBackGround and TabController
		// through the statics.
		m_UserInfoRefresh = new UserInfoRefresh(SetUserTopInfo);
		m_GetBackGround = new GetBackGround(ONBackGround);
		m_SetShopUIOn = new SetShopUIOn(TabController);
		MonoSingleton<ListenerManager>.instance.AddListener(this);
		// The medal shop appears only in online mode, and the buddy shop only when Version_Client
		// is above 3.
		sp_obj_MedalShop.SetActive(MonoSingleton<PlayerDataMgr>.instance.OnlineMode);
		sp_obj_BuddyShop.SetActive(GameDefine.Version_Client > 3);
		// A config value above 0 shows the same configured sprite on both the on and off promotion
		// buttons; otherwise both icons are hidden.
		if (MonoSingleton<ConfigTableMgr>.instance.GetConfigData("UsePromotionIcon") > 0)
		{
			Sprite sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("PromotionIconImage"));
			sp_img_PromotionIconOn.gameObject.SetActive(true);
			sp_img_PromotionIconOff.gameObject.SetActive(true);
			sp_img_PromotionIconOn.sprite = sprite;
			sp_img_PromotionIconOff.sprite = sprite;
		}
		else
		{
			sp_img_PromotionIconOn.gameObject.SetActive(false);
			sp_img_PromotionIconOff.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Acts only when hash["Type"] holds a valid TabState name. "None" skips the tab switch but
	/// still refreshes the header and the alarms.
	/// </summary>
	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		if (hash.ContainsKey("Type") && Utils.IsEnumParseName(typeof(TabState), hash["Type"].ToString()))
		{
			TabState tabState = (TabState)Enum.Parse(typeof(TabState), hash["Type"].ToString());
			if (tabState != TabState.None)
			{
				TabController(tabState);
			}
			SetUserTopInfo(false, TabState.Diamond);
			CheckAlarm();
			// Writing "None" back into the same hash means that reopening with this hash no longer
			// forces a tab switch.
			hash["Type"] = TabState.None.ToString();
			BuildUI.Instance.SetCanvasSortOder(base.gameObject.name, false);
		}
		StageLobby.instance.BottomLobbyIcon(this.name, true);
		// Lets the lobby close this popup through closePopup.
		StageLobby.m_CloseLobbyPopup = new StageLobby.CloaseLobbyPopup(this.closePopup);
	}

	/// <summary>
	/// Dispatches on the clicked object's name, after the base handler runs. A click that the
	/// tutorial blocks is ignored.
	/// </summary>
	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);
		if (EnsureButtonIsBlockedByTutorial(go))
		{
			return;
		}
		string name = go.name;
		switch (name)
		{
		// Closes the popup, reports "No" to any caller callback and unregisters the lobby close
		// handler set in OnPopupOpened.
		case "Button_Close":
			MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);
			if (this.PopupCallback != null)
			{
				this.PopupCallback("No");
			}
			StageLobby.m_CloseLobbyPopup = null;
			StageLobby.instance.BottomLobbyIcon(this.name, false);
			break;
		case "Btn_DrawTab":
			TabController(TabState.Draw);
			break;
		case "sp_btn_CashBtn":
			TabController(TabState.Diamond);
			break;
		case "Btn_GoldTab":
			TabController(TabState.Gold);
			break;
		case "Btn_HeartTab":
			TabController(TabState.Heart);
			break;
		case "Btn_MedalTab":
			TabController(TabState.Medal);
			break;
		case "Btn_BuddyTab":
			TabController(TabState.Buddy);
			break;
		case "sp_btn_CashPlusBtn":
			TabController(TabState.Diamond);
			break;
		case "Button_CoinPlus":
			TabController(TabState.Gold);
			break;
		case "Button_HeartPlus":
			TabController(TabState.Heart);
			break;
		// Medal shop refresh is a chain: a confirm popup, then a cash check against the configured
		// cost, then a server request. On success the header and the medal rows are rebuilt.
		case "Button_Refresh":
			MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[]
			{
				"Type",
				"TwoBtn",
				"Text",
				LocalizationMgr.GetMessage(50018)
			}), delegate(string str)
			{
				if (str == "Yes")
				{
					// Example: if the configured cost is 50 and Cash is 49, the server call is
					// skipped and a second popup offers to open the diamond tab.
					if (MonoSingleton<PlayerData>.instance.Cash >= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("NeedCashForRefreshingMedalShop"))
					{
						MonoSingleton<PlayerDataMgr>.instance.MedalShopItemRefresh(delegate(Packet p, bool success)
						{
							if (success)
							{
								SetUserTopInfo(false, TabState.Diamond);
								SettingMedalShop();
							}
						});
					}
					else
					{
						MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[]
						{
							"Type",
							"TwoBtn",
							"Text",
							LocalizationMgr.GetMessage(50025, new object[]
							{
								MonoSingleton<ItemTableMgr>.instance.GetItemData(2).Name
							})
						}), delegate(string str2)
						{
							if (str2 == "Yes")
							{
								// Goes through the static delegate, which init pointed at
								// TabController.
								m_SetShopUIOn(TabState.Diamond);
							}
						}, false);
					}
				}
			}, false);
			break;
		case "Btn_PromotionTab":
			TabController(TabState.Promotion);
			break;
		// Depends on ScrollRefresh(Draw) having cached the event row; the click is replayed on
		// that row's draw button.
		case "sp_obj_Event_Images":
			listItemEventDrawCache.OnBtnClickEvent(listItemEventDrawCache.sp_obj_DrawItem);
			break;
		}
	}

	public override void loop()
	{
		base.loop();
		// Cooldowns are ticked on every draw row, but only while at least one row is not yet free.
		ListItemShop listItemShop = this.m_DrawList.GetList().Find((ListItemShop item) => !item.GetFreeByNow());
		if (listItemShop != null)
		{
			for (int i = 0; i < this.m_DrawList.GetList().Count; i++)
			{
				this.m_DrawList.GetList()[i].CoolTime();
			}
		}
		// The medal countdown is updated only while the medal tab is visible and the game is
		// online.
		if (this.sp_obj_MedalTap.activeSelf && MonoSingleton<PlayerDataMgr>.instance.OnlineMode)
		{
			MedalRemainTime();
		}
	}

	/// <summary>
	/// Closes like Button_Close but leaves StageLobby.m_CloseLobbyPopup as it is.
	/// </summary>
	public override void closePopup()
	{
		base.closePopup();
		MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);
		if (this.PopupCallback != null)
		{
			this.PopupCallback("No");
		}
		StageLobby.instance.BottomLobbyIcon(this.name, false);
	}

	/// <summary>
	/// Exposed to other code through m_GetBackGround.
	/// </summary>
	private GameObject ONBackGround()
	{
		return this.sp_obj_GachaBlack;
	}

	/// <summary>
	/// Reads which tab object is active, so it must run after TabController has set tab visibility.
	/// The medal tab swaps the choose widget for the present background and the remaining-items
	/// panel. The social gauge shows on the diamond and heart tabs.
	/// </summary>
	private void SetUserTopInfo(bool IapSuccess = false, TabState tab = TabState.Diamond)
	{
		this.sp_obj_ChooseObj.SetActive(!this.sp_obj_MedalTap.activeSelf);
		this.sp_obj_PresentBg.SetActive(this.sp_obj_MedalTap.activeSelf);
		this.sp_obj_MedalShopRemainItem.SetActive(this.sp_obj_MedalTap.activeSelf);
		this.sp_obj_SocialGague.SetActive(this.sp_obj_DiamondTap.activeSelf || this.sp_obj_HeartTap.activeSelf);
		if (this.sp_obj_MedalTap.activeSelf)
		{
			this.sp_txt_MedalpointDigit.text = MonoSingleton<PlayerData>.instance.rankingReward.ToString();
			this.sp_img_GiftIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(11).Icon);
		}
		if (this.sp_obj_DiamondTap.activeSelf || this.sp_obj_HeartTap.activeSelf)
		{
			this.sp_txt_SocialpointDigit.text = LocalizationMgr.GetMessage(10607, new object[]
			{
				MonoSingleton<PlayerData>.instance.m_SocialPoint,
				MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialPoint")
			});
			// Both operands are cast to float to avoid integer division. Example: 30 points with a
			// maximum of 100 fills 0.3 of the gauge.
			this.sp_img_SocialGage.fillAmount = (float)MonoSingleton<PlayerData>.instance.m_SocialPoint / (float)MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialPoint");
			// At full social points the event icon and its text are white; otherwise both are
			// dimmed to mid-grey.
			if (MonoSingleton<PlayerData>.instance.IsMaxSocialPoint())
			{
				this.sp_img_SocialPointEventIcon.color = Color.white;
				this.sp_txt_SocialPointEventIcon.color = Color.white;
			}
			else
			{
				this.sp_img_SocialPointEventIcon.color = new Color(0.5f, 0.5f, 0.5f);
				this.sp_txt_SocialPointEventIcon.color = new Color(0.5f, 0.5f, 0.5f);
			}
		}
		StageLobby.instance.SetHeartInfo(false);
		// TabController calls back here with IapSuccess false, so this cannot recurse more than
		// once.
		if (IapSuccess)
		{
			this.TabController(tab);
		}
	}

	/// <summary>
	/// Hides every tab body, logs the game object name plus "_" plus the state as the analytics
	/// stage, rebuilds the content, shows the chosen tab and highlights its button.
	/// </summary>
	private void TabController(TabState state)
	{
		this.sp_obj_DrawTap.SetActive(false);
		this.sp_obj_DiamondTap.SetActive(false);
		this.sp_obj_GoldTap.SetActive(false);
		this.sp_obj_HeartTap.SetActive(false);
		this.sp_obj_MedalTap.SetActive(false);
		this.sp_obj_BuddyTap.SetActive(false);
		this.sp_obj_BuddyItemTap.SetActive(false);
		this.sp_obj_PromotionTap.SetActive(false);
		this.sp_obj_DrawTap_event.SetActive(false);
		this.sp_obj_Event_Images.SetActive(false);
		GAHelper.StageIsChanged(base.gameObject.name + "_" + state.ToString());
		// Every tab except medal is rebuilt on each switch. The medal tab asks the server only
		// when its button is not already on, so selecting medal twice sends one request.
		if (state != TabState.Medal)
		{
			ScrollRefresh(state);
		}
		else if (!this.sp_obj_MedalOn.activeSelf)
		{
			RefreshMedalShop();
		}
		// The day of the month is the key for both checking and adding the daily notices below.
		int day = DateTime.Now.Day;
		switch (state)
		{
		case TabState.Draw:
		{
			TabButtonOn(this.sp_obj_DrawOn);
			// isDrawEvent was just updated by ScrollRefresh, so the draw tab shows either the
			// normal layout or the event layout with its images.
			this.sp_obj_DrawTap.SetActive(!this.isDrawEvent);
			this.sp_obj_DrawTap_event.SetActive(this.isDrawEvent);
			this.sp_obj_Event_Images.SetActive(this.isDrawEvent);
			break;
		}
		case TabState.Diamond:
		{
			TabButtonOn(this.sp_obj_DiamondOn);
			this.sp_obj_DiamondTap.SetActive(true);
			bool noticeOn = UINotificationMgr.instance.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_CashEvent, day);
			if (noticeOn)
			{
				UINotificationMgr.instance.AddNotive(UINotificationMgr.PopUpNoticeType.Shop_CashEvent, day);
			}
			break;
		}
		case TabState.Gold:
		{
			TabButtonOn(this.sp_obj_GoldOn);
			this.sp_obj_GoldTap.SetActive(true);
			bool noticeOn = UINotificationMgr.instance.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_GoldEvent, day);
			if (noticeOn)
			{
				UINotificationMgr.instance.AddNotive(UINotificationMgr.PopUpNoticeType.Shop_GoldEvent, day);
			}
			break;
		}
		case TabState.Heart:
		{
			TabButtonOn(this.sp_obj_HeartOn);
			this.sp_obj_HeartTap.SetActive(true);
			bool noticeOn = UINotificationMgr.instance.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_HeartEvent, day);
			if (noticeOn)
			{
				UINotificationMgr.instance.AddNotive(UINotificationMgr.PopUpNoticeType.Shop_HeartEvent, day);
			}
			break;
		}
		case TabState.Medal:
		{
			TabButtonOn(this.sp_obj_MedalOn);
			this.sp_obj_MedalTap.SetActive(true);
			bool noticeOn = UINotificationMgr.instance.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_MedalEvent, day);
			if (noticeOn)
			{
				UINotificationMgr.instance.AddNotive(UINotificationMgr.PopUpNoticeType.Shop_MedalEvent, day);
			}
			break;
		}
		// The buddy and promotion tabs have no daily notice.
		case TabState.Buddy:
		{
			TabButtonOn(this.sp_obj_BuddyOn);
			this.sp_obj_BuddyTap.SetActive(true);
			break;
		}
		case TabState.Promotion:
		{
			TabButtonOn(this.sp_obj_PromotionOn);
			this.sp_obj_PromotionTap.SetActive(true);
			break;
		}
		}
		// The draw alarm is rechecked before the header is refreshed for the new tab.
		checkAlarm(state);
		SetUserTopInfo(false, TabState.Diamond);
	}

	/// <summary>
	/// Sets servertime before the request so the countdown stays idle. When the server reports 0
	/// seconds remaining, the request repeats at once while servertime stays set. Otherwise the
	/// expiry is stored, the rows are rebuilt and the countdown resumes. Example: 3600 seconds sets
	/// the expiry one hour from now.
	/// </summary>
	private void RefreshMedalShop()
	{
		this.servertime = true;
		MonoSingleton<PlayerDataMgr>.instance.MedalStore(delegate(Packet p2, bool success2)
		{
			if (success2)
			{
				if (MonoSingleton<PlayerData>.instance.m_MedalShopTime == 0)
				{
					RefreshMedalShop();
					return;
				}
				this._MedalremainTime = DateTime.Now.AddSeconds((double)MonoSingleton<PlayerData>.instance.m_MedalShopTime);
				SettingMedalShop();
				this.servertime = false;
				checkAlarm(TabState.Medal);
			}
		});
	}

	private void SettingMedalShop()
	{
		// Each row's index in the server list is passed to SettingUI along with its entry.
		List<PlayerData.UserMedalShop> userMedalShopList = MonoSingleton<PlayerData>.instance.GetUserMedalShopList();
		for (int i = 0; i < userMedalShopList.Count; i++)
		{
			// Medal rows grow to match the server list and are reinitialised each time. Any extra
			// old rows are hidden below.
			if (this.m_MedalList.GetList().Count <= i)
			{
				this.m_MedalList.Add(this.sp_obj_medalHolder, "ListItemMedalShop");
			}
			this.m_MedalList.GetList()[i].gameObject.SetActive(true);
			this.m_MedalList.GetList()[i].init();
			this.m_MedalList.GetList()[i].SettingUI(userMedalShopList[i], i);
		}
		for (int i = userMedalShopList.Count; i < this.m_MedalList.GetList().Count; i++)
		{
			this.m_MedalList.GetList()[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the remaining time in the largest fitting unit pair. Example: 1 day 3 hours gives
	/// message 10608 (1, 3); 2 h 5 min gives 10609 (2, 5); 5 min 10 s gives 10611 (5, 10); 40 s
	/// gives 10610 (40).
	/// </summary>
	private void MedalRemainTime()
	{
		if (this._MedalremainTime > DateTime.Now && !this.servertime)
		{
			TimeSpan timeSpan = this._MedalremainTime - DateTime.Now;
			if (timeSpan.TotalSeconds <= 0.0)
			{
				this._MedalremainTime = DateTime.MinValue;
				this.RefreshMedalShop();
			}
			else
			{
				int hours = timeSpan.Hours;
				int minutes = timeSpan.Minutes;
				int days = timeSpan.Days;
				int seconds = timeSpan.Seconds;
				// Hours, Minutes and Seconds are TimeSpan components, not totals, so with under
				// one whole day, Hours < 1 means less than an hour remains.
				if (timeSpan.TotalDays < 1.0)
				{
					if (timeSpan.Hours < 1)
					{
						if (timeSpan.TotalMinutes < 1.0)
						{
							this.sp_txt_RemainmTimeDigit.text = LocalizationMgr.GetMessage(10610, new object[]
							{
								seconds
							});
						}
						else
						{
							this.sp_txt_RemainmTimeDigit.text = LocalizationMgr.GetMessage(10611, new object[]
							{
								minutes,
								seconds
							});
						}
					}
					else
					{
						this.sp_txt_RemainmTimeDigit.text = LocalizationMgr.GetMessage(10609, new object[]
						{
							hours,
							minutes
						});
					}
				}
				else
				{
					this.sp_txt_RemainmTimeDigit.text = LocalizationMgr.GetMessage(10608, new object[]
					{
						days,
						hours
					});
				}
			}
		}
		else if (this._MedalremainTime <= DateTime.Now && !this.servertime)
		{
			this.RefreshMedalShop();
		}
	}

	/// <summary>
	/// Chooses the source data, row pool and holder for the tab, then resizes the pool and fills
	/// the rows in order.
	/// </summary>
	private void ScrollRefresh(TabState state)
	{
		int rowCount = 0;
		List<ShopInfo> shopList = new List<ShopInfo>();
		List<GachaInfo> gachaList = new List<GachaInfo>();
		List<InAppPurchaseInfo> inAppPurchaseList = new List<InAppPurchaseInfo>();
		ListItemManager<ListItemShop> listItemManager = null;
		GameObject go = null;
		List<QuestEventInfo> eventQuests = new List<QuestEventInfo>();
		switch (state)
		{
		case TabState.Diamond:
		{
			inAppPurchaseList = MonoSingleton<InAppPurchaseTableMgr>.instance.GetShopInAppPurchaseList(ShopTableMgr.ShopType.None);
			rowCount = inAppPurchaseList.Count;
			listItemManager = this.m_DiamondList;
			go = this.sp_obj_DiamondHolder;
			break;
		}
		case TabState.Draw:
		{
			gachaList = MonoSingleton<GachaTableMgr>.instance.GetGachaList(true);
			// A gacha id from 100 to 200 inclusive marks an event draw, which switches the draw
			// tab to the event holder.
			if (gachaList.Find((GachaInfo item) => item.GachaId >= 100 && item.GachaId <= 200) != null)
			{
				this.isDrawEvent = true;
			}
			rowCount = gachaList.Count;
			listItemManager = this.m_DrawList;
			go = ((!this.isDrawEvent) ? this.sp_obj_DrawHolder : this.sp_obj_DrawHolder_event);
			break;
		}
		case TabState.Gold:
		{
			shopList = MonoSingleton<ShopTableMgr>.instance.GetShopListByType(ShopTableMgr.ShopType.Coin);
			listItemManager = this.m_GoldList;
			rowCount = shopList.Count;
			go = this.sp_obj_GoldHolder;
			break;
		}
		case TabState.Heart:
		{
			shopList = MonoSingleton<ShopTableMgr>.instance.GetShopListStaminaType();
			inAppPurchaseList = MonoSingleton<InAppPurchaseTableMgr>.instance.GetShopInAppPurchaseList(ShopTableMgr.ShopType.StaminaFreeCoupon);
			listItemManager = this.m_HearList;
			// Heart rows list the shop entries first and the purchase entries after them. Example:
			// 3 shop and 2 purchase entries give 5 rows; rows 3 and 4 use purchase indices 0 and
			// 1.
			rowCount = shopList.Count + inAppPurchaseList.Count;
			go = this.sp_obj_HeartHolder;
			break;
		}
		case TabState.Buddy:
		{
			shopList = MonoSingleton<ShopTableMgr>.instance.GetShopListByType(ShopTableMgr.ShopType.Buddy);
			listItemManager = this.m_BuddyList;
			rowCount = shopList.Count;
			go = this.sp_obj_BuddyHolder;
			break;
		}
		case TabState.Promotion:
		{
			// A promotion row needs an uncleared event quest whose postcondition type is
			// LimitInAppParchase and a limited-package purchase whose Id matches that
			// postcondition's Id.
			Dictionary<long, QuestEventInfo> eventQuestList = MonoSingleton<PlayerData>.instance.GetEventQuestList();
			List<InAppPurchaseInfo> limitPakageInAppPurchaseList;
			foreach (KeyValuePair<long, QuestEventInfo> keyValuePair in eventQuestList)
			{
				QuestInfo questInfo = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(keyValuePair.Value.QuestId);
				bool isCleared = MonoSingleton<PlayerData>.instance.IsClearQuest(keyValuePair.Value.QuestId);
				if (questInfo != null && questInfo.Postcondition.Type == QuestTableMgr.PostconditionType.LimitInAppParchase && !isCleared)
				{
					limitPakageInAppPurchaseList = MonoSingleton<InAppPurchaseTableMgr>.instance.GetLimitPakageInAppPurchaseList();
					if (limitPakageInAppPurchaseList != null)
					{
						InAppPurchaseInfo inAppPurchaseInfo = limitPakageInAppPurchaseList.Find((InAppPurchaseInfo item) => item.Id == questInfo.Postcondition.Id);
						if (inAppPurchaseInfo != null)
						{
							// inAppPurchaseList and eventQuests are always appended together, so index j in the fill
							// loop pairs a purchase with its own event quest.
							inAppPurchaseList.Add(inAppPurchaseInfo);
							eventQuests.Add(keyValuePair.Value);
						}
					}
				}
			}
			rowCount = inAppPurchaseList.Count;
			listItemManager = this.m_PromotionList;
			go = this.sp_obj_PromotionHolder;
			break;
		}
		}
		this.SetUILoadingIndicator(true);
		// Surplus rows are cleared but stay in the pool, so a later, longer list reuses them.
		if (listItemManager.GetList().Count > rowCount)
		{
			for (int i = rowCount; i < listItemManager.GetList().Count; i++)
			{
				listItemManager.GetList()[i].Clear();
			}
		}
		for (int j = 0; j < rowCount; j++)
		{
			if (listItemManager.GetList().Count <= j)
			{
				// The pool grows one row at a time, placed under the tab's holder.
				listItemManager.Add(go, "ListItemShop");
			}
			if (state == TabState.Diamond)
			{
				if (inAppPurchaseList.Count > j)
				{
					// j + 1 is passed as the row's one-based position.
					listItemManager.GetList()[j].Set(state, null, j + 1, null, inAppPurchaseList[j].Type, inAppPurchaseList[j], null);
				}
			}
			else if (state == TabState.Promotion)
			{
				if (inAppPurchaseList.Count > j)
				{
					listItemManager.GetList()[j].Set(state, null, j + 1, null, inAppPurchaseList[j].Type, inAppPurchaseList[j], eventQuests[j]);
				}
			}
			else if (state == TabState.Draw)
			{
				if (gachaList.Count > j)
				{
					listItemManager.GetList()[j].Set(state, null, j + 1, gachaList[j], InAppPurchaseTableMgr.InAppPurchase_Type.Cash, null, null);
					// For the event gacha, the row is initialised, its texts and cost sprite are
					// copied to the event panel and the row is hidden. If several gachas fall in
					// the range, the last one becomes the cached row.
					if (gachaList[j].GachaId >= 100 && gachaList[j].GachaId <= 200)
					{
						this.listItemEventDrawCache = listItemManager.GetList()[j];
						this.listItemEventDrawCache.init();
						this.sp_txt_EventDuration.text = this.listItemEventDrawCache.sp_txt_DrawDesc.text.ToString();
						this.sp_txt_EventDrawName.text = this.listItemEventDrawCache.sp_txt_DrawItemName.text.ToString();
						this.sp_txt_EventDrawCostDigit.text = this.listItemEventDrawCache.sp_txt_DrawCostDigit.text.ToString();
						this.sp_img_EventDrawCostImg.sprite = this.listItemEventDrawCache.sp_img_DrawCostImg.sprite;
						this.listItemEventDrawCache.gameObject.SetActive(false);
					}
				}
			}
			else if (shopList.Count > j)
			{
				listItemManager.GetList()[j].Set(state, shopList[j], j + 1, null, InAppPurchaseTableMgr.InAppPurchase_Type.Cash, null, null);
			}
			else if (inAppPurchaseList.Count > j - shopList.Count)
			{
				listItemManager.GetList()[j].Set(state, null, j + 1, null, inAppPurchaseList[j - shopList.Count].Type, inAppPurchaseList[j - shopList.Count], null);
			}
		}
		this.SetUILoadingIndicator(false);
	}

	/// <summary>
	/// The indicator is switched on and off around the synchronous row fill in ScrollRefresh.
	/// </summary>
	private void SetUILoadingIndicator(bool _activate)
	{
		MonoSingleton<StageMgr>.instance.SetLoadingIndicator(_activate, StageMgr.LoadingIndicatorLayer.UI);
	}

	/// <summary>
	/// Leaves exactly one of the eight "on" button objects active.
	/// </summary>
	private void TabButtonOn(GameObject btn)
	{
		this.sp_obj_DrawOn.SetActive(false);
		this.sp_obj_DiamondOn.SetActive(false);
		this.sp_obj_GoldOn.SetActive(false);
		this.sp_obj_HeartOn.SetActive(false);
		this.sp_obj_MedalOn.SetActive(false);
		this.sp_obj_BuddyOn.SetActive(false);
		this.sp_obj_BuddyItemOn.SetActive(false);
		this.sp_obj_PromotionOn.SetActive(false);
		btn.SetActive(true);
	}

	/// <summary>
	/// Each tab's on and off titles use the same message. The diamond cost label shows the
	/// configured medal-refresh cost.
	/// </summary>
	private void LocalInit()
	{
		this.sp_txt_DrawOnTitle.text = LocalizationMgr.GetMessage(10601);
		this.sp_txt_DrawOffTitle.text = LocalizationMgr.GetMessage(10601);
		this.sp_txt_DiamondOnTitle.text = LocalizationMgr.GetMessage(10602);
		this.sp_txt_DiamondOffTitle.text = LocalizationMgr.GetMessage(10602);
		this.sp_txt_GoldOnTitle.text = LocalizationMgr.GetMessage(10603);
		this.sp_txt_GoldOffTitle.text = LocalizationMgr.GetMessage(10603);
		this.sp_txt_HeartOnTitle.text = LocalizationMgr.GetMessage(10604);
		this.sp_txt_HeartOffTitle.text = LocalizationMgr.GetMessage(10604);
		this.sp_txt_DiaCost.text = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("NeedCashForRefreshingMedalShop").ToString();
		this.sp_txt_RefreshBtnTitle.text = LocalizationMgr.GetMessage(10612);
		this.sp_txt_ChooseTitle.text = LocalizationMgr.GetMessage(10615);
		this.sp_txt_MedalOffTitle.text = LocalizationMgr.GetMessage(10618);
		this.sp_txt_MedalOnTitle.text = LocalizationMgr.GetMessage(10618);
		this.sp_txt_BuddyOnTitle.text = LocalizationMgr.GetMessage(10616);
		this.sp_txt_BuddyOffTitle.text = LocalizationMgr.GetMessage(10616);
		this.sp_txt_BuddyItemOnTitle.text = LocalizationMgr.GetMessage(10617);
		this.sp_txt_BuddyItemOffTitle.text = LocalizationMgr.GetMessage(10617);
		this.sp_txt_PromotionOffTitle.text = LocalizationMgr.GetMessage(10623);
		this.sp_txt_PromotionOnTitle.text = LocalizationMgr.GetMessage(10623);
	}

	private void CheckAlarm()
	{
		// Walks the enum in declared order up to the None sentinel. Medal is skipped because
		// RefreshMedalShop updates that alarm after its server reply.
		for (TabState tabState = TabState.Draw; tabState < TabState.None; tabState++)
		{
			if (tabState != TabState.Medal)
			{
				this.checkAlarm(tabState);
			}
		}
	}

	/// <summary>
	/// Only the Draw case does any work. The other listed states fall through without change.
	/// </summary>
	private void checkAlarm(TabState type)
	{
		switch (type)
		{
		case TabState.Draw:
		{
			List<GachaInfo> gachaList = MonoSingleton<GachaTableMgr>.instance.GetGachaList(true);
			for (int i = 0; i < gachaList.Count; i++)
			{
				// Example: FreeCoolTime 600, last free use 10:00, server time 10:04. The free draw
				// is due at 10:10, so d is 6 min, and the alarm turns on once 6 min of local time
				// have passed since _DrawNowTime.
				if (gachaList[i].FreeCoolTime > 0)
				{
					DateTime freeGachaCoolTime = MonoSingleton<PlayerData>.instance.GetFreeGachaCoolTime(gachaList[i].GachaId);
					DateTime t = freeGachaCoolTime;
					t = t.AddSeconds((double)gachaList[i].FreeCoolTime);
					// A gacha whose free draw was never used, or whose cooldown has ended on the
					// server clock, lights the alarm and stops the scan.
					if (freeGachaCoolTime == DateTime.MinValue || MonoSingleton<PlayerData>.instance.m_ServerDateTime >= t)
					{
						this.sp_obj_DrawAlarm.SetActive(true);
						break;
					}
					TimeSpan d = t - MonoSingleton<PlayerData>.instance.m_ServerDateTime;
					if (this._DrawNowTime == DateTime.MinValue)
					{
						this._DrawNowTime = DateTime.Now;
					}
					TimeSpan d2 = DateTime.Now - this._DrawNowTime;
					this.sp_obj_DrawAlarm.SetActive(d2 >= d);
					if (this.sp_obj_DrawAlarm.activeSelf)
					{
						break;
					}
				}
				// A gacha without a free cooldown, or one still cooling down, switches the alarm
				// off. Without an earlier break, the last gacha decides the final state.
				this.sp_obj_DrawAlarm.SetActive(false);
			}
			break;
		}
		case TabState.Diamond:
			break;
		case TabState.Medal:
			break;
		case TabState.Gold:
			break;
		case TabState.Heart:
			break;
		}
	}

	/// <summary>
	/// Returns today's daily-notice state for diamond, medal, gold and heart, and false for every
	/// other tab.
	/// </summary>
	private bool IsAlarm(TabState state)
	{
		switch (state)
		{
		case TabState.Diamond:
			return UINotificationMgr.instance.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_CashEvent, DateTime.Now.Day);
		case TabState.Medal:
			return UINotificationMgr.instance.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_MedalEvent, DateTime.Now.Day);
		case TabState.Gold:
			return UINotificationMgr.instance.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_GoldEvent, DateTime.Now.Day);
		case TabState.Heart:
			return UINotificationMgr.instance.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_HeartEvent, DateTime.Now.Day);
		}
		return false;
	}

	/// <summary>
	/// A "ShopAlarm" event carries the TabState to recheck. This handler always returns false.
	/// </summary>
	bool IListener.HandleEvent(string eventName, object data)
	{
		if (eventName == "ShopAlarm")
		{
			this.checkAlarm((TabState)data);
		}
		return false;
	}

	/// <summary>
	/// The declaration order matters: CheckAlarm loops from Draw up to None, and None also marks
	/// "no tab switch" in OnPopupOpened.
	/// </summary>
	public enum TabState
	{
		Draw,
		Diamond,
		Gold,
		Heart,
		EXPPotion,
		Medal,
		Buddy,
		BuddyItem,
		Promotion,
		None
	}
}
