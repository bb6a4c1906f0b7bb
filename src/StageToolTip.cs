/*
 * Shows an item tooltip built from the ItemInfo in the open hash. Display data comes from the item
 * table. The held amount comes from PlayerData: the currency totals or the inventory count.
 * Character IDs get a character icon and grade image, and other items get a grade-coloured frame.
 * Opening also looks up the parent canvas and the first touch, and every path ends by setting the
 * canvas sort order. The close button or a tap on the background closes the popup with "No", and
 * disabling the object blanks the fields.
 */
using UnityEngine;
using System.Collections;
using ElsarixFramework;
using System;
using UnityEngine.UI;

public class StageToolTip : Stage
{
	/// <summary>
	/// Reference screen width that the screen width is divided by to get btnScale.
	/// </summary>
	const int DefulatWidth = 1440;
	ItemInfo UserItemInfo;

    #region UI
    public Image sp_img_CharIcon { get; set; }
	public Text sp_txt_typeTitle { get; set;}
	public Text sp_txt_typeName { get; set;}
	public Text sp_txt_HaveTitle { get; set;}
	public Text sp_txt_HaveCount { get; set;}
	public Text sp_txt_ItemName { get; set;}
	public Text sp_txt_ItemInfo { get; set;}
	public Image sp_img_BG { get; set;}
	public Image sp_img_ItemFrame { get; set;}
	public Image sp_img_ItemIcon { get; set;}
	public Image sp_img_CharGrade { get; set; }

	#endregion

	#region Init

	public override void init()
	{
		LocalInit ();
	}

	#endregion

	#region OnPupopOpend
	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{

		// Without "Iteminfo" nothing is filled, so the fields keep what OnDisable last left, which
		// is empty texts.
		if(hash.ContainsKey("Iteminfo"))
		{
			UserItemInfo = (ItemInfo)hash["Iteminfo"];
			SettingUI();
		}
        float touchPointY = 0;
		if(hash.ContainsKey("PosY"))
        {
			touchPointY = (float)hash["PosY"];
        }
        // The canvas is taken from the direct parent. When there is none, only the sort order is
        // set and the method returns.
        Canvas canvas = gameObject.transform.parent.GetComponent<Canvas>();
        if (canvas == null)
        {
            BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
            return;
        }

        // Example: a 1080-pixel-wide screen gives 1080 / 1440 = 0.75.
        float btnScale = Screen.width / (float)DefulatWidth;
        Vector2 bg;
        bg = new Vector2();
        RectTransform RTrans = canvas.GetComponent<RectTransform>();

        float width = sp_img_BG.rectTransform.rect.width * canvas.scaleFactor;
        float height = sp_img_BG.rectTransform.rect.height * canvas.scaleFactor;
        // With no active touch (for example, mouse input), the method stops here after setting the
        // sort order, because GetTouch(0) throws when there is no touch.
        if (Input.touchCount <= 0)
        {
            BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
            return;
        }

        // The touch point is converted from screen to world through the main camera, back to
        // screen through the canvas camera, and then into canvas-local coordinates in test.
        bg = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
        bg = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, bg);

        Vector2 test;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, bg, canvas.worldCamera, out test);


        width = sp_img_BG.rectTransform.rect.width * btnScale / canvas.scaleFactor;
        height = sp_img_BG.rectTransform.rect.height * btnScale / canvas.scaleFactor;

        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
	}
	#endregion


	#region SetVariable
	protected override void setVariable()
	{

	}
	#endregion

	#region Local

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
		case "Button_Close":
		// Tapping the background image closes the tooltip the same way as the close button.
		case "sp_img_BG":
			MonoSingleton<StageMgr>.instance.CloseCurPopup(true,true);
			if(PopupCallback != null)
				PopupCallback("No");
			break;
		}
	}

	void SettingUI()
	{
        ItemInfo itemdata = MonoSingleton<ItemTableMgr>.instance.GetItemData(UserItemInfo.ItemId);
		// IDs from 150001 up to 200000 are shown as characters. Example: 150001 uses the character
		// icon and grade image, and 200001 uses the item frame.
		if(itemdata.ItemId >= 150001 && itemdata.ItemId < 200001)
        {
			sp_img_CharIcon.gameObject.SetActive(true);
			sp_img_ItemFrame.gameObject.SetActive(false);
			StageLobby.instance.SetCharacterGrade_ImageSet_Handler(itemdata.Grade, true, sp_img_CharGrade, null);
			sp_img_CharGrade.gameObject.SetActive(true);
        }
        else
        {
			sp_img_CharIcon.gameObject.SetActive(false);
			sp_img_ItemFrame.gameObject.SetActive(true);
			sp_img_CharGrade.gameObject.SetActive(false);
			StageLobby.instance.SetIcon_ItemIconColorSet_Handler(itemdata.Grade, sp_img_ItemFrame, null, itemdata.ItemId);
        }
		sp_img_ItemIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite (itemdata.Icon);
		// Both icons get the same sprite, so whichever one is visible shows the item.
		sp_img_CharIcon.sprite = sp_img_ItemIcon.sprite;
		sp_txt_typeName.text = itemdata.ItemTypeName;

		// curItem is used only by the default branch below.
		PlayerData.UserItem curItem = MonoSingleton<PlayerData>.instance.GetUserItem(UserItemInfo.ItemId);
        // The branch uses the ItemType of the passed-in info, while the other fields come from the
        // table entry. Currencies show the player's totals, and other items show the owned Number,
        // or "0" when the player has none.
        switch (UserItemInfo.ItemType)
        {
            case ItemTableMgr.ItemInfo_ItemType.Cash:
				sp_txt_HaveCount.text = MonoSingleton<PlayerData>.instance.Cash.ToString();
				break;
            case ItemTableMgr.ItemInfo_ItemType.Coin:
				sp_txt_HaveCount.text = MonoSingleton<PlayerData>.instance.Coin.ToString();
				break;
            case ItemTableMgr.ItemInfo_ItemType.Stamina:
				sp_txt_HaveCount.text = MonoSingleton<PlayerData>.instance.Stamina.ToString();
				break;
            default:
                if (curItem != null)
                    sp_txt_HaveCount.text = curItem.Number.ToString();
                else
                    sp_txt_HaveCount.text = "0";
                    break;
        }

		sp_txt_ItemName.text = itemdata.Name;
		sp_txt_ItemInfo.text = itemdata.Description;
	}

	void LocalInit()
	{
		sp_txt_typeTitle.text = LocalizationMgr.GetMessage ((int)eTextType.TEXT_COMMON_ITEM_TYPE);				//상품 타입
		sp_txt_HaveTitle.text = LocalizationMgr.GetMessage ((int)eTextType.TEXT_COMMON_ITEM_HAVE_COUNT);	//보유량
	}

	/// <summary>
	/// The null check skips the reset when the properties have not been assigned. The grade image
	/// is not hidden here, but SettingUI sets it on each fill.
	/// </summary>
	void OnDisable()
	{
		if(sp_txt_HaveTitle != null)
		{
			sp_img_CharIcon.gameObject.SetActive(false);
			sp_img_ItemFrame.gameObject.SetActive(false);
			sp_txt_typeName.text = string.Empty;
			sp_txt_HaveCount.text = string.Empty;
			sp_txt_ItemName.text = string.Empty;
			sp_txt_ItemInfo.text = string.Empty;
		}
	}
		
	#endregion
}
