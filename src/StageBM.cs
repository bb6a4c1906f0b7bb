/*
 * Drives an event purchase popup, opened with a quest event under the "Data" key. Opening shows a
 * loading object, loads the event banner from the sprite cache or downloads it, waits for the
 * in-app helper to report initialized, and then fills in the name and price and shows the root.
 * Buy either starts a store purchase or spends in-game cash on a dia package. Every way out
 * (close, Escape, either toggle, or the static success handler) closes the popup and answers the
 * callback with "No". The "not today" toggle is written to PlayerPrefs on every close path except
 * Buy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElsarixFramework;

public class StageBM : Stage
{
	/// <summary>
	/// The quest event from the "Data" entry. It is read after opening for its URLs, quest id and
	/// UID.
	/// </summary>
	private CustomNetwork.QuestEventInfo EventBM;
	/// <summary>
	/// Stays null until SetBMUI finds a limited package whose Id matches the quest postcondition
	/// Id.
	/// </summary>
	private InAppPurchaseInfo InAppInfo;

	
	public delegate void SuccessPucharse(int Id);
	/// <summary>
	/// Static, so it is shared by every instance. Buy points it at BuySuccess, and every close path
	/// sets it back to null.
	/// </summary>
	public static SuccessPucharse m_SuccessPucharse_Handler = null;

	/// <summary>
	/// Banner sprites keyed by LinkURL. The key is LinkURL even when the JP image was the one
	/// downloaded.
	/// </summary>
	private Dictionary<string, Sprite> dicImageCache = new Dictionary<string, Sprite>();

	//bm 팝업 관련

	public Text sp_txt_BMName { get; set; }
	public Image sp_img_BMImg { get; set; }
	public Text sp_txt_BMPrice { get; set; }
	public Text sp_txt_NoticeInfo { get; set; }

	public GameObject sp_obj_ToggleOff { get; set; }
	public GameObject sp_obj_ToggleOn { get; set; }
	
	public GameObject sp_obj_Root { get; set; }
	public GameObject sp_obj_loading { get; set; }

	public GameObject sp_obj_diaImg { get; set; }

	

	public override void init ()
	{
		sp_txt_NoticeInfo.text = LocalizationMgr.GetMessage(12200);

	}

	public override void OnPopupOpened (Hashtable hash, Action<string> callback)
	{
		// The loading object stays on until a banner coroutine finishes. If "Data" is missing or
		// null, nothing turns it off.
		sp_obj_loading.SetActive(true);
		PopupCallback = callback;

		if(hash.ContainsKey("Data"))
		{ 
			EventBM = (CustomNetwork.QuestEventInfo)hash["Data"];
			if(EventBM != null)
			{
				OpenImgNotice();
			}

		}


		BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
	}

	protected override void setVariable()
	{
	}

	public override void loop()
	{
		base.loop();
		// Escape runs the same steps as Button_Close.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			m_SuccessPucharse_Handler = null;
			SetTodayShow();
			sp_obj_Root.SetActive(false);
			MonoSingleton<StageMgr>.instance.CloseCurPopup(true,true);
			if (PopupCallback != null)PopupCallback("No");
		}
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);
		switch (go.name)
		{
			case "Button_Close" :
				m_SuccessPucharse_Handler = null;
				SetTodayShow();
				sp_obj_Root.SetActive(false);
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true,true);		
				if (PopupCallback != null)PopupCallback("No");
				break;
			
			case "Btn_Buy" :			
				// The handler is set before the purchase starts. Invoking it with any Id closes
				// this popup through BuySuccess.
				m_SuccessPucharse_Handler = BuySuccess;

				if (!UTIL.IsEditor() &&  InAppInfo != null)
				{				

					MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);

					// Products other than dia packages go through the native store by their Id as
					// a string. Dia packages are paid from PlayerData.Cash, checked against
					// PriceKr.
					if(InAppInfo.Type != InAppPurchaseTableMgr.InAppPurchase_Type.DiaPackage)
					{
						NativeHelperContainer.iapHelper.PurchaseProduct(InAppInfo.Id.ToString());
						
					}
					else
					{
						if(MonoSingleton<PlayerData>.instance.Cash >= InAppInfo.PriceKr)
						{
							MonoSingleton<PlayerDataMgr>.instance.BuyDiaPackage(InAppInfo.Id, (p, success) =>
							{
								// The indicator is cleared whether or not the purchase succeeded.
								// A failure shows no message.
								MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false,StageMgr.LoadingIndicatorLayer.UI);								

								if (success)
								{
									MonoSingleton<StageMgr>.instance.OpenPopup(
										"StageBasicPopup", 
										UTIL.Hash(
											"Type", "OneBtn",
											"Text", LocalizationMgr.GetMessage(10902)
										), 
										(yes) =>
								    {
										// The confirm button of the success message opens the
										// shop's Promotion tab, but only if that static hook is
										// set.
										if(StageShop.m_SetShopUIOn != null ) StageShop.m_SetShopUIOn(StageShop.TabState.Promotion);
								    }, false);
								}
								
							});
						}
						else
						{
							MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false,StageMgr.LoadingIndicatorLayer.UI);

							MonoSingleton<StageMgr>.instance.OpenPopup(
								"StageBasicPopup", 
								UTIL.Hash(
									"Type", "OneBtn",
									"Text", LocalizationMgr.GetMessage(50044,MonoSingleton<ItemTableMgr>.instance.GetItemData((int)ItemTableMgr.ItemType.DIA).Name)
								), 
								(str) =>
								{
									
								}, false);

						}
					}
				}
				else if(UTIL.IsEditor() && InAppInfo.Type == InAppPurchaseTableMgr.InAppPurchase_Type.DiaPackage )
				{				

					if(MonoSingleton<PlayerData>.instance.Cash >= InAppInfo.PriceKr)
					{
						MonoSingleton<PlayerDataMgr>.instance.BuyDiaPackage(InAppInfo.Id, (p, success) =>
						{
							MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false,StageMgr.LoadingIndicatorLayer.UI);								

							if (success)
							{
								MonoSingleton<StageMgr>.instance.OpenPopup(
									"StageBasicPopup", 
									UTIL.Hash(
										"Type", "OneBtn",
										"Text", LocalizationMgr.GetMessage(10902)
									), 
									(yes) =>
							    {
									if(StageShop.m_SetShopUIOn != null ) StageShop.m_SetShopUIOn(StageShop.TabState.Promotion);
							    }, false);
							}
								
						});
					}
					else
					{

						MonoSingleton<StageMgr>.instance.OpenPopup(
							"StageBasicPopup", 
							UTIL.Hash(
								"Type", "OneBtn",
								"Text", LocalizationMgr.GetMessage(50044,MonoSingleton<ItemTableMgr>.instance.GetItemData((int)ItemTableMgr.ItemType.DIA).Name)
							), 
							(str) =>
							{
								
							}, false);

					}
				}

				break;		

			case "sp_obj_ToggleOff" :
			case "sp_obj_ToggleOn" :
				m_SuccessPucharse_Handler = null;
				// The toggle flips before SetTodayShow runs. Clicking Off activates On, so today
				// is recorded; clicking On deactivates it, so nothing is recorded. Either way the
				// popup closes.
				sp_obj_ToggleOff.gameObject.SetActive(go.name == "sp_obj_ToggleOn");
				sp_obj_ToggleOn.gameObject.SetActive(go.name == "sp_obj_ToggleOff");
				SetTodayShow();
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true,true);		
				if (PopupCallback != null)PopupCallback("No");
				break;
		}
	}

	/// <summary>
	/// The Id argument is ignored. It does the same close steps as Button_Close, without hiding the
	/// root.
	/// </summary>
	private void BuySuccess(int Id)
	{
		m_SuccessPucharse_Handler = null;
		SetTodayShow();
		
		MonoSingleton<StageMgr>.instance.CloseCurPopup(true,true);		
		if (PopupCallback != null)PopupCallback("No");
	}

	private void SetBMUI()
	{
		QuestInfo BMQuest = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(EventBM.QuestId);

		
		// Only quests whose postcondition is LimitInAppParchase fill the texts. For any other
		// quest, InAppInfo is left unchanged.
		if(BMQuest != null && BMQuest.Postcondition.Type == QuestTableMgr.PostconditionType.LimitInAppParchase)
		{			
			List<InAppPurchaseInfo> tmpInfo = MonoSingleton<InAppPurchaseTableMgr>.instance.GetLimitPakageInAppPurchaseList();

			
			if(tmpInfo != null)
			{		

				
				InAppInfo = tmpInfo.Find (item => item.Id == BMQuest.Postcondition.Id);


				if(InAppInfo != null)
				{
					sp_txt_BMName.text = InAppInfo.Name;

					if(InAppInfo.Type != InAppPurchaseTableMgr.InAppPurchase_Type.DiaPackage )
					{
						sp_txt_BMPrice.text  = InAppInfo.priceString;
						sp_obj_diaImg.SetActive(false);
					}
					else
					{
						// Dia packages show the plain PriceUs number next to the dia icon. Other
						// products show the store-formatted priceString.
						sp_txt_BMPrice.text  = InAppInfo.PriceUs.ToString();
						sp_obj_diaImg.SetActive(true);
					}
				}
					
			}
			
		}
	}

	
	

	private void OpenImgNotice()
	{
		// An empty LinkURL skips both coroutines, so the root never appears.
		if(EventBM.LinkURL != string.Empty)
		{
			if(dicImageCache.ContainsKey(EventBM.LinkURL))
			{
				StartCoroutine(GetImageCache());
			}
			else
			{
				StartCoroutine(OpenImg());
			}
		}
	}
	
	private IEnumerator OpenImg()
	{	
		WWW www;

		
		// Japanese players download LinkURL_JP, but the sprite is cached under LinkURL.
		if(MonoSingleton<PlayerData>.instance.m_CountryCode == "JP")
		{
			www = new WWW(EventBM.LinkURL_JP);

		
		}
		else
		{
			www = new WWW(EventBM.LinkURL);
		}
		
		yield return www;
		
		// With no texture, the loading object stays on and the root stays hidden. The request is
		// still disposed.
		if(www.texture != null)
		{
			Rect rec = new Rect(0, 0, www.texture.width, www.texture.height);
			// The sprite covers the whole texture, uses the Image's own pivot, and has 1 pixel per
			// unit.
			Sprite sprite = Sprite.Create(www.texture, rec, sp_img_BMImg.rectTransform.pivot, 1);
			sp_img_BMImg.sprite = sprite;

			dicImageCache[EventBM.LinkURL] = sprite;

			
			// SetBMUI runs only once the in-app helper reports initialized.
			yield return new WaitUntil(() => NativeHelperContainer.iapHelper.initialized == true );

			
			SetBMUI();
			sp_obj_loading.SetActive(false);
			sp_obj_Root.SetActive(true);
		}
		
		www.Dispose();
	}



	public void SetTodayShow()
	{
		if(sp_obj_ToggleOn.gameObject.activeSelf)
		{
			// Stores the date as eight digits in year-month-day order under "GetEventBM_" plus the
			// UID, for example "GetEventBM_42".
			PlayerPrefs.SetString("GetEventBM_" + EventBM.UID.ToString(), DateTime.Now.ToString("yyyyMMdd"));
		}
	}

	/// <summary>
	/// Used on a cache hit. It sets the cached sprite and then follows the same wait-and-show steps
	/// as OpenImg.
	/// </summary>
	IEnumerator GetImageCache()
	{
		sp_img_BMImg.sprite = dicImageCache[EventBM.LinkURL];

		yield return new WaitUntil(() => NativeHelperContainer.iapHelper.initialized == true );

		SetBMUI();
		sp_obj_loading.SetActive(false);
		sp_obj_Root.SetActive(true);
		yield return null;	
	}
}
