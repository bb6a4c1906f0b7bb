/*
 * Fills a purchase-confirmation popup from the keys in the opening hashtable and passes the
 * player's choice to the opener's callback. Each key is optional, and a key is skipped when its
 * target widget is null. Image and icon values are sprite names resolved through DataMgr. OK
 * answers "Yes" and Cancel answers "No", each after closing the current popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ElsarixFramework;

public class StageGachaPopup : Stage
{	
	public Text sp_txt_price_text{get;set;}

	public Text sp_txt_ConfirmTitle { get; set; }
	public Text sp_txt_Info { get; set; }

	public Text sp_txt_CancleTitle {	get; set;	}
		
	public Image sp_img_PopupItem {get; set;}
	public Image sp_img_priceIcon {get; set;}

	public override void init()
	{
		// Only the cancel label is localized here; every other text is taken from the hashtable
		// each time the popup opens.
		sp_txt_CancleTitle.text = LocalizationMgr.GetMessage(10804);
	}

	public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
	{
		PopupCallback = callback;

		if(hash.ContainsKey("Price") && sp_txt_price_text != null)
		{
			sp_txt_price_text.text = hash["Price"].ToString();
		}

		if(hash.ContainsKey("Text") && sp_txt_ConfirmTitle != null)
		{
			sp_txt_ConfirmTitle.text = hash["Text"].ToString();
		}

		if(hash.ContainsKey("InfoText") && sp_txt_Info != null)
		{
			sp_txt_Info.text = hash["InfoText"].ToString();
		}

		if(hash.ContainsKey("Image") && sp_img_PopupItem != null)
		{
			sp_img_PopupItem.sprite = MonoSingleton<DataMgr>.instance.GetSprite(hash["Image"].ToString());
		}

		if(hash.ContainsKey("Icon") && sp_img_priceIcon != null)
		{
			sp_img_priceIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(hash["Icon"].ToString());
		}

		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch(go.name)
		{
			case "Button_OK":
			{
				// The popup is closed before the opener's callback gets "Yes"; the Cancel branch
				// keeps the same order with "No".
				MonoSingleton<StageMgr>.instance.CloseCurPopup();
				PopupCallback("Yes");
				break;
			}
			case "Button_Cancel":
			{
				MonoSingleton<StageMgr>.instance.CloseCurPopup();
				PopupCallback("No");
				break;
			}
		}
	}
}
