/*
 * Builds a help and options popup. init fills six labels with localized text. OnPopupOpened keeps
 * the caller's callback and sets the canvas sort order. OnBtnClickEvent then routes each click by
 * the button's GameObject name: it closes the popup, opens a legal page in the browser, opens a
 * customer-center URL built from player and device data, runs an age popup whose "Yes" is passed
 * back to the caller, opens a reminder popup, or fetches cash and coin data from the server before
 * showing a purchase-info popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using ElsarixFramework;
using LitJson;
using TangentFramework.HttpNetwork;

public class StageHelp : Stage
{
    #region Member Variable Properties

    public Text sp_txt_TermsOfUse      { get; set; }  // 이용약관
    public Text sp_txt_PrivacyPolicy   { get; set; }  	// 개인 정보 취급 방침
    public Text sp_txt_CustomerCenter  { get; set; }  	// 고객센터

    public Text sp_txt_Age             { get; set; }  	// 연령확인    
    public Text sp_txt_Notice          { get; set; }  	// 사업자 정보 및 공지  
    public Text sp_txt_PurchaseInfo    { get; set; }  	// 구매 서비스 정보

    public Button sp_btn_Notice        { get; set; }  
    public Button sp_btn_PurchaseInfo  { get; set; }  
    #endregion




    #region Enumerator
    #endregion

    #region Override Function
    /// <summary>
    /// Only the six text labels are filled here; the two button properties are not touched by this
    /// class.
    /// </summary>
    public override void init()
    {
        // Local Text Init
        sp_txt_TermsOfUse.text     = LocalizationMgr.GetMessage(11722);
        sp_txt_PrivacyPolicy.text  = LocalizationMgr.GetMessage(11723);
        sp_txt_CustomerCenter.text = LocalizationMgr.GetMessage(11724);
        
        sp_txt_Age.text            = LocalizationMgr.GetMessage(11728);
        sp_txt_Notice.text         = LocalizationMgr.GetMessage(10925);
        sp_txt_PurchaseInfo.text   = LocalizationMgr.GetMessage(11737);
    }

    /// <summary>
    /// The hash is ignored. The callback is stored so that ChangePlayerAge can report back to
    /// whoever opened this popup.
    /// </summary>
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;

        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    /// <summary>
    /// Nothing happens per frame, so unlike the image notice popup, Escape does not close this one.
    /// </summary>
    public override void loop()
    {        
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        // The base handler runs for every click before the name-based switch.
        base.OnBtnClickEvent(go);

        // Cases match GameObject names, so renaming a button in the scene makes its case
        // unreachable. Names with no case do nothing.
        switch (go.name)
        {
            case "Button_Close":
                // Closing here does not call PopupCallback, so the opener gets no result from this
                // path.
                StageMgr.instance.CloseCurPopup(true, true);
                break;
            case "Button_TermsOfUse":
                Application.OpenURL(GamePath.ObnenixAccessTermURL);               //카카케 이용약관 URL
                break;
            case "Button_PrivacyPolicy":
                Application.OpenURL(GamePath.ObnenixInformationAgreementURL);    //개인정보 처리방침
                break;
            case "Button_CustomerCenter":
                OpenCustomerCenterURL();
                break;            
            case "Button_Age":
                ChangePlayerAge();
                break;
            case "sp_btn_Notice":
            {
                // The reminder popup gets no data, and its callback ignores the result.
                StageMgr.instance.OpenPopup("StageReminder", null, (string str) =>{});
            }
            break;
            
            case "sp_btn_PurchaseInfo":
                {
                    // The request is asynchronous. The purchase-info popup opens only when it
                    // succeeds; on failure nothing is shown.
                    PlayerDataMgr.instance.GetCashCoin((Packet p, bool success) =>{
                        if (success)
                        {
                            CustomNetwork.CashCoinInfo cashCoin = p as CustomNetwork.CashCoinInfo;
                            // All four amounts are cast to int before being placed in the hash.
                            int coin = (int)cashCoin.coin;
                            int cash = (int)cashCoin.cash;

                            int coin_pay = (int)cashCoin.coin_pay;
                            int cash_pay = (int)cashCoin.cash_pay;
                            
                            // Amounts are passed under the keys coin, cash, coin_pay and cash_pay.
                            // The popup's own result is discarded.
                            StageMgr.instance.OpenPopup("StagePurchaseInfo", UTIL.Hash("coin", coin, "cash", cash, "coin_pay", coin_pay, "cash_pay", cash_pay),(string str) =>{});
                        }
                    });
                }
            break;
        }
    }
    #endregion

    #region Other Function
    /// <summary>
    /// Opens the age popup in "Option" mode. Only a "Yes" answer is forwarded through
    /// PopupCallback; any other answer is dropped. This depends on OnPopupOpened having stored the
    /// callback first.
    /// </summary>
    void ChangePlayerAge()
    {
        StageMgr.instance.OpenPopup("StageAgePopup", UTIL.Hash("Type", "Option"), (string str) =>
        {
            if (str == "Yes")
            {
                PopupCallback("Yes");
            }
        });

    }
    /// <summary>
    /// Collects player, game and device values into one JSON object. It serializes the object,
    /// URL-escapes the text and appends it directly to the configured "CustomerCenterURL" string
    /// with no separator, then opens the result in the browser.
    /// </summary>
    void OpenCustomerCenterURL()
    {
        JsonData charObj = new JsonData ();
        // "gt" is always 1, and "pf" is always the string "Android", whatever the running
        // platform.
        charObj["gt"] = 1;
        charObj["gl"] = PlayerData.instance.m_CountryCode;
        charObj["u"]  = PlayerData.instance.m_UserId;
        charObj["ht"] = PlayerData.instance.Stamina;
        charObj["g"]  = PlayerData.instance.Cash;
        charObj["ci"] = PlayerData.instance.Coin;
        charObj["s"]  = PlayerData.instance.m_SocialPoint;
        charObj["m"]  = PlayerData.instance.rankingReward;
        charObj["cv"] = GameDefine.Version.ToString();
        charObj["nl"] = PlayerData.instance.m_NickName;
        charObj["ps"] = PlayerData.instance.PlayerLevel.ToString();
        charObj["pi"] = PlayerData.instance.m_PushId;
        charObj["dm"] = SystemInfo.deviceModel;
        charObj["osv"] = SystemInfo.operatingSystem;
        charObj["l"] = GameDefine.SelectedLanguage.ToString();
        charObj["pf"] = "Android";
        // These five fields each make one call into the native Android activity through
        // GetDeviceInfo.
        charObj["nt"] = GetDeviceInfo(StageHelp.NATIVE_SYSTEM_INFO.NETWORK_OPERATION_NAME);
        charObj["bl"] = GetDeviceInfo(StageHelp.NATIVE_SYSTEM_INFO.BATTERY_LEVEL);
        charObj["bs"] = GetDeviceInfo(StageHelp.NATIVE_SYSTEM_INFO.BATTERY_STATUS);
        charObj["ts"] = GetDeviceInfo(StageHelp.NATIVE_SYSTEM_INFO.TOTAL_INTERNAL_SPACE);
        charObj["fs"] = GetDeviceInfo(StageHelp.NATIVE_SYSTEM_INFO.FREE_INTERNAL_SPACE);
        
        
        string jsonString = charObj.ToJson();
        // Escaping happens after serialization, so braces, quotes and spaces in the JSON become
        // valid URL text.
        string encodedUrl = WWW.EscapeURL(jsonString);
        string fullUrl = StringConfigTableMgr.instance.GetStringConfigData ("CustomerCenterURL") + encodedUrl;
        Application.OpenURL(fullUrl);

    }


    /// <summary>
    /// Calls the activity's GetSystemInformation method with the enum's integer value and returns
    /// the string unchanged.
    /// </summary>
    string GetDeviceInfo(NATIVE_SYSTEM_INFO info)
    {
        string ret_str = string.Empty;
        ret_str = NativeHelperContainer.GetAndroidActivity().Call<string>("GetSystemInformation", (int)info);
        return ret_str;
    }

    //Enumerator
    enum NATIVE_SYSTEM_INFO
    {
        /// <summary>
        /// Only the integer values 0 to 4 reach native code, not the names. Reordering or inserting
        /// members changes what each call asks for.
        /// </summary>
        NETWORK_OPERATION_NAME = 0,
        BATTERY_STATUS,
        BATTERY_LEVEL,
        TOTAL_INTERNAL_SPACE,
        FREE_INTERNAL_SPACE,
    }
    #endregion
}
