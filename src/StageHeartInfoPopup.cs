/*
 * Shows the player's heart count with recharge and free-charge timers, and closes with a "No"
 * answer on the close button or on any pointer press on it. The timer texts arrive already
 * formatted in the opening hashtable, the labels come from localization, and the count comes from
 * PlayerData measured against the RechargeableMaxStamina config value.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ElsarixFramework;

public class StageHeartInfoPopup : Stage, IPointerDownHandler
{
	public Text sp_txt_stamina{get;set;}
	public Text sp_txt_staminaPlusCount{get;set;}
	public Text sp_txt_heartInfo{get;set;}
	public Text sp_txt_remainRechargeTimeInfo{get;set;}
	public Text sp_txt_staminaTime{get;set;}
	public Text sp_txt_remainFreeTimeInfo{get;set;}
	public Text sp_txt_staminaFree{get;set;}

	public override void init()
	{
		base.init();

		LocalInit();
	}

	/// <summary>
	/// The "No" sent on close goes to the callback of this opening, which StageMgr.OpenPopup has
	/// handed over as PopupCallback.
	/// </summary>
	public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
	{
		if(hash.ContainsKey("remainStaminaTime"))
		{
			sp_txt_staminaTime.text = hash["remainStaminaTime"].ToString();
		}
		if(hash.ContainsKey("remainFreeTime"))
		{
			sp_txt_staminaFree.text = hash["remainFreeTime"].ToString();
		}

		SetInfo();

		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch(go.name)
		{
		case "Button_Close":
			MonoSingleton<StageMgr>.instance.CloseCurPopup();
				
			if(PopupCallback != null)
			{
				PopupCallback("No");
			}                

			break;
		}
	}

	/// <summary>
	/// A pointer press on this object closes the popup and answers "No", the same as Button_Close.
	/// </summary>
	void IPointerDownHandler.OnPointerDown(PointerEventData eventData) 
	{
		MonoSingleton<StageMgr>.instance.CloseCurPopup();

		if(PopupCallback != null)
		{
			PopupCallback("No");
		}                
	}

	void LocalInit()
	{
		sp_txt_heartInfo.text = LocalizationMgr.GetMessage(70033);	// 하트 보유량
		sp_txt_remainRechargeTimeInfo.text = LocalizationMgr.GetMessage(70034);	// 다음 충전까지 남은 시간
		sp_txt_remainFreeTimeInfo.text = LocalizationMgr.GetMessage(70035);	// 오늘 무료 충전권 충전이 가능한 시간
	}

	void SetInfo()
	{
		// Below the cap the actual count is shown; at or above the cap, the cap itself is shown.
		if(MonoSingleton<PlayerData>.instance.Stamina < MonoSingleton<ConfigTableMgr>.instance.GetConfigData ("RechargeableMaxStamina"))
		{
			sp_txt_stamina.text = MonoSingleton<PlayerData>.instance.Stamina.ToString();
		}
		else
		{
			sp_txt_stamina.text = MonoSingleton<ConfigTableMgr>.instance.GetConfigData ("RechargeableMaxStamina").ToString();
			sp_txt_staminaPlusCount.text = "MAX";
		}

		{
			sp_txt_staminaPlusCount.text = string.Empty;
		}

		// Stamina above the cap shows the surplus as a suffix: 53 against a cap of 50 shows "50"
		// and " + 3". At exactly 50 the suffix stays empty.
		if(MonoSingleton<PlayerData>.instance.Stamina >= MonoSingleton<ConfigTableMgr>.instance.GetConfigData ("RechargeableMaxStamina"))
		{
			int plusStamina = MonoSingleton<PlayerData>.instance.Stamina - MonoSingleton<ConfigTableMgr>.instance.GetConfigData ("RechargeableMaxStamina");
			if(plusStamina > 0)
			{
				sp_txt_staminaPlusCount.text = " + " + plusStamina.ToString();
			}
		}
	}
}
