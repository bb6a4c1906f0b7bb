/*
 * Sells the beginner package. On open it looks up the package through the "BeginnerPackageInappId"
 * config entry and shows its store price. Buy starts a native purchase and arms a static success
 * handler. When that handler is invoked, it clears two encrypted prefs, closes the popup and shows
 * a one-button message.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using ElsarixFramework;

public class StageBeginnerPackagePopup : Stage
{

	public delegate void SuccessPucharse();
	public static SuccessPucharse m_SuccessPucharse_Handler = null; 

	public Text sp_txt_Title { get; set; }
	public Text sp_txt_BeginnerPrice { get; set; }
	public Text sp_txt_desc { get; set; }
	private InAppPurchaseInfo inappPurchaseInfo;

	public override void init()
	{
		LocalInit();
	}

	public override void OnPopupOpened(System.Collections.Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;

		// The config value is passed straight into the purchase table lookup, and the result's
		// priceString is read right away, so the lookup must succeed.
		inappPurchaseInfo = MonoSingleton<InAppPurchaseTableMgr>.instance.GetInAppPurchaseInfo(MonoSingleton<ConfigTableMgr>.instance.GetConfigData("BeginnerPackageInappId"));
		sp_txt_BeginnerPrice.text = inappPurchaseInfo.priceString;

		BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
	}

	public override void OnBtnClickEvent(UnityEngine.GameObject go)
	{
		base.OnBtnClickEvent(go);
		switch (go.name)
		{
			case "Button_Close" :
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true,true);
				if (PopupCallback != null)PopupCallback("No");
				break;
			case "ButtonBuy" :
				// The loading indicator goes on before the editor check, so it is turned on in the
				// editor as well.
				MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true,StageMgr.LoadingIndicatorLayer.UI);

				if (!UTIL.IsEditor() &&  inappPurchaseInfo != null)
				{
					NativeHelperContainer.iapHelper.PurchaseProduct(inappPurchaseInfo.Id.ToString());
					// The handler is set only outside the editor and only after PurchaseProduct
					// has been called.
					m_SuccessPucharse_Handler = BuySuccess;
				} 
				break;
		}
	}

	private void LocalInit()
	{
		sp_txt_Title.text = LocalizationMgr.GetMessage(70054);
		sp_txt_desc.text = LocalizationMgr.GetMessage(70055);
	}

	private void BuySuccess()
	{
		m_SuccessPucharse_Handler = null;
		// Both encrypted prefs are set to 0 before the popup closes and the message opens.
		UTIL.PreSetIntWithEncrypt("Beginner", 0);
		UTIL.PreSetIntWithEncrypt("BeginnerPackageBtn", 0);
		MonoSingleton<StageMgr>.instance.CloseCurPopup(true,true);	

		MonoSingleton<StageMgr>.instance.OpenPopup(
			"StageBasicPopup", 
			UTIL.Hash(
				"Type", "OneBtn",
				"Text", LocalizationMgr.GetMessage(70047)
			),
			(str) =>
			{

			}, false);

	}
}
