/*
 * Membership purchase popup: init fills the reward texts from config values, opening looks up the
 * store product by the configured id and shows its price, and the buy button starts the platform
 * purchase. BuySuccess, stored in a static field once a purchase starts, clears that field and
 * closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

using ElsarixFramework;

using System;
using System.Collections;

public class StageMembership : Stage
{
    private InAppPurchaseInfo inappPurchaseInfo;
    /// <summary>
    /// Static, so it is shared by every instance and reachable without a reference to this popup;
    /// it holds BuySuccess from a buy press until BuySuccess runs.
    /// </summary>
    public static SuccessPucharse m_SuccessPucharse_Handler;

    #region Component
    public Text sp_txt_MembershipPrice { get; set; }

    public Text sp_txt_MembershipDiaValue { get; set; }
    public Text sp_txt_MembershipDiaTotal { get; set; }
    public Text sp_txt_MembershipDiaDays { get; set; }

    public Text sp_txt_MembershipCoinValue { get; set; }
    public Text sp_txt_MembershipCoinDays { get; set; }

    public Text sp_txt_MembershipTotal_BonusValue { get; set; }
    public Text sp_txt_TotalDia { get; set; }
    public Text sp_txt_TotalCoin { get; set; }

    public Text sp_txt_desc { get; set; }
    #endregion


    public override void init()
    {
        sp_txt_MembershipCoinValue.text = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MembershipCoinValue").ToString();
        // The day counts get a fixed "Days" suffix rather than a localized message.
        sp_txt_MembershipCoinDays.text = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MembershipDays").ToString() + "Days";

        sp_txt_MembershipDiaValue.text = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MembershipDiaValue").ToString();
        sp_txt_MembershipDiaDays.text = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MembershipDays").ToString() + "Days";
        sp_txt_MembershipDiaTotal.text = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MembershipDiaTotal").ToString();
        sp_txt_MembershipTotal_BonusValue.text = "+" + MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MembershipDiaBonus").ToString();

        sp_txt_desc.text = LocalizationMgr.GetMessage(70046);
        // The total diamond figure is the sum of the two config values; for example, a total of
        // 300 and a bonus of 50 show 350.
        sp_txt_TotalDia.text = (MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MembershipDiaTotal") + MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MembershipDiaBonus")).ToString();
        sp_txt_TotalCoin.text = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MembershipCoinTotal").ToString();
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;

        // Looked up at each opening and kept for the buy button; its priceString is shown as is.
        inappPurchaseInfo = MonoSingleton<InAppPurchaseTableMgr>.instance.GetInAppPurchaseInfo(MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MembershipInappId"));

        sp_txt_MembershipPrice.text = inappPurchaseInfo.priceString;

        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }


    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_Close":
                StageMgr.instance.CloseCurPopup(true, true);
                if (PopupCallback != null) PopupCallback("No");
                break;
            case "Btn_Buy":
                StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);
                // In the editor, or without product info, only the loading indicator is turned on
                // and no purchase starts.
                if (UTIL.IsEditor() == false && inappPurchaseInfo != null)
                {
                    m_SuccessPucharse_Handler = BuySuccess;
                    // The product id is passed to the store as its decimal string.
                    NativeHelperContainer.iapHelper.PurchaseProduct(inappPurchaseInfo.Id.ToString());
                }
                break;
        }
    }

    private void BuySuccess()
    {
        m_SuccessPucharse_Handler = null;
        StageMgr.instance.CloseCurPopup(true, true);
    }

    public delegate void SuccessPucharse();
}
