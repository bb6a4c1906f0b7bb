/*
 * Shows the terms text with GameDefine strings on its buttons, opens the terms or privacy page in
 * the external browser, and passes "Yes" to the opener's callback when the player accepts.
 */
using UnityEngine;
using System.Collections;
using ElsarixFramework;
using System;
using UnityEngine.UI;


public class StageTermsOfUse : Stage {

	public Text sp_txt_text { get; set; }
	public Text sp_txt_OK { get; set; }
	public Text sp_txt_TermsOfUse { get; set; }
	public Text sp_txt_PrivacyPolicy { get; set; }

	public override void init ()
	{
		sp_txt_text.text = GameDefine.StageTermsOfUseStr;
		sp_txt_OK.text = GameDefine.Accept;
		sp_txt_TermsOfUse.text = GameDefine.StageTermsOfUseBtn;
		sp_txt_PrivacyPolicy.text = GameDefine.StageTermsOfUsePrivacyPolicyBtn;
	}



	public override void OnPopupOpened (Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);

	}

	public override void OnBtnClickEvent (GameObject go)
	{
		base.OnBtnClickEvent (go);

		switch (go.name)
		{
			// The popup is closed before the callback runs, so the opener receives "Yes" after the
			// close request.
			case "Button_OK":
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);

				
				if(PopupCallback != null)
					PopupCallback("Yes");
				break;

			case "Button_TermsOfUse":
				Application.OpenURL(GamePath.ObnenixAccessTermURL);
				break;

			case "Button_PrivacyPolicy":
				// The privacy page depends on the player's EU flag: EU players get a separate GDPR
				// page, and everyone else gets the GamePath agreement page.
				if (!MonoSingleton<PlayerData>.instance.isEUcountry)
                {
					Application.OpenURL (GamePath.ObnenixInformationAgreementURL);
				}
				else
                {
					Application.OpenURL("http://policy.example/gdpr.html");
				}

				break;
		}
		
	}

	 
}	
