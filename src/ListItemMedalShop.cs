/*
 * Renders one purchasable entry in a shop list and runs its purchase flow. When the current popup
 * is StageShop, init points the generic sp_ widget properties at the shop-layout widgets, so init
 * has to run before SettingUI. SettingUI and the buy callbacks then write into whichever layout is
 * active. SettingUI keeps the player's offer and list index, looks up the table entry, and fills
 * the shelf art, sold-out state, icon, name, description and price. A click on the buy button or
 * the draw item checks the balance, asks for confirmation, calls BuyMedalShop and marks the entry
 * sold out on success.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CustomNetwork;
using ElsarixFramework;
using TangentFramework.HttpNetwork;

public class ListItemMedalShop : ListItem
{
    public Text sp_txt_ItemName { get; set; }
    public Image sp_img_ItemIcon { get; set; }
    public Text sp_txt_MedalDigit { get; set; }
    public GameObject sp_obj_SoldOut { get; set; }
    public Button sp_btn_ItemBuy { get; set; }
    public Image sp_img_Shelf { get; set; }
    public Image sp_img_CharIcon { get; set; }
    public Text sp_txt_Description { get; set; }
    public GameObject sp_obj_DrawItem { get; set; }

    public Image sp_img_ShopShelfImg { get; set; }
    public Image sp_img_ShopIcon { get; set; }
    public Text sp_txt_ShopItemName { get; set; }
    public Text sp_txt_ShopItemDesc { get; set; }
    public Image sp_img_ShopItemPriceIcon { get; set; }
    public Text sp_txt_ShopItemCostDigit { get; set; }
    public GameObject sp_obj_ShopSaleImag { get; set; }
    public Image sp_img_ShopCharIcon { get; set; }
    public GameObject sp_obj_SoldOut_Shop { get; set; }

    /// <summary>
    /// Offer passed to SettingUI; OnClickBuyBtn and its confirmation callback read its MedalshopId
    /// to identify what to buy.
    /// </summary>
    private PlayerData.UserMedalShop MedalShopInfo = null;

    /// <summary>
    /// List position; only its parity is used, to pick the shelf sprite.
    /// </summary>
    private int itemindex = 0;

    public override void init()
    {
        if (MonoSingleton<StageMgr>.instance.CurPopupName == "StageShop")
        {
            sp_obj_DrawItem.SetActive(true);
            sp_img_Shelf.gameObject.SetActive(false);
            sp_img_ShopShelfImg.gameObject.SetActive(true);
            // After these reassignments, SettingUI and the purchase callback need no branch on
            // layout, because the generic properties already refer to the shop widgets.
            sp_img_Shelf = sp_img_ShopShelfImg;

            sp_img_ItemIcon = sp_img_ShopIcon;
            sp_txt_ItemName = sp_txt_ShopItemName;
            sp_txt_Description = sp_txt_ShopItemDesc;
            // The price icon is set once here from item 11's table entry rather than per offer in
            // SettingUI.
            sp_img_ShopItemPriceIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(11).Icon);
            sp_txt_MedalDigit = sp_txt_ShopItemCostDigit;

            sp_img_CharIcon = sp_img_ShopCharIcon;
            sp_obj_SoldOut = sp_obj_SoldOut_Shop;
        }
    }

    public override void OnListItemActivated()
    {
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "sp_btn_ItemBuy":
            case "sp_obj_DrawItem":
                {
                    // The guard reads the shop-layout sold-out object, whichever layout is active.
                    if (sp_obj_SoldOut_Shop.activeSelf == true) return;
                    OnClickBuyBtn();
                }
                break;
        }
    }

    public void SettingUI(PlayerData.UserMedalShop medalinfo, int index)
    {
        // Stored before the early returns, so the offer is kept even when the widgets are unbound
        // or the table has no entry.
        MedalShopInfo = medalinfo;
        itemindex = index;

        // Without a bound name text the widgets are not wired, and the UI is left unchanged.
        if (sp_txt_ItemName == null) return;

        MedalShopInfo info = MonoSingleton<MedalShopTableMgr>.instance.GetMedalShopInfo(medalinfo.MedalshopId);
        if (info == null) return;

        // Alternates shelf art by parity: index 3 gives ShelfRImage, while index 0 or 2 gives
        // ShelfLImage.
        if (itemindex % 2 != 0)
        {
            sp_img_Shelf.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("ShelfRImage"));
        }
        else
        {
            sp_img_Shelf.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("ShelfLImage"));
        }

        // Only UNAVAILABLE shows sold out and disables the button; any other value enables it.
        if (medalinfo.ItemAvailable == MedalShopTableMgr.SHOP_PURCHASE_AVAILABLE.UNAVAILABLE)
        {
            sp_obj_SoldOut.SetActive(true);
            sp_btn_ItemBuy.interactable = false;
        }
        else
        {
            sp_obj_SoldOut.SetActive(false);
            sp_btn_ItemBuy.interactable = true;
        }

        sp_txt_ItemName.text = MonoSingleton<ItemTableMgr>.instance.GetItemData(info.ItemId).Name;

        ItemInfo item = MonoSingleton<ItemTableMgr>.instance.GetItemData(info.ItemId);
        // Item IDs from 150001 up to 200000 show their icon in the character image; all other IDs
        // use the item image. Exactly one of the two icons is visible either way.
        if (info.ItemId >= 150001 && info.ItemId < 200001)
        {
            sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(item.Icon);
            sp_img_ItemIcon.gameObject.SetActive(false);
            sp_img_CharIcon.gameObject.SetActive(true);
        }
        else
        {
            sp_img_ItemIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(item.Icon);
            sp_img_ItemIcon.gameObject.SetActive(true);
            sp_img_CharIcon.gameObject.SetActive(false);
        }

        sp_txt_Description.text = info.Description;

        // The shown price is PriceApplyEventFactor, the same field OnClickBuyBtn checks against
        // the balance and puts into the confirmation text.
        sp_txt_MedalDigit.text = info.PriceApplyEventFactor.ToString();
    }

    void OnClickBuyBtn()
    {
        // Looks the table entry up again at click time instead of reusing what SettingUI
        // displayed.
        MedalShopInfo medalShopInfo = MonoSingleton<MedalShopTableMgr>.instance.GetMedalShopInfo(this.MedalShopInfo.MedalshopId);

        // CheckingDeficientMedal has already shown its own notice when this returns early.
        if (CheckingDeficientMedal(medalShopInfo.PriceApplyEventFactor) == false)
            return;

        // Two-button confirmation; the purchase starts only when the callback receives "Yes", and
        // any other reply does nothing.
        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50026, medalShopInfo.PriceApplyEventFactor, MonoSingleton<ItemTableMgr>.instance.GetItemData(11).Name, MonoSingleton<ItemTableMgr>.instance.GetItemData(medalShopInfo.ItemId).Name)),
            (string str) =>
            {
                if (str == "Yes")
                {
                    MonoSingleton<PlayerDataMgr>.instance.BuyMedalShop(MedalShopInfo.MedalshopId, (p, success) =>
                    {
                        if (success)
                        {
                            // On success the entry is marked sold out locally; on failure nothing
                            // changes.
                            sp_obj_SoldOut.SetActive(true);
                            sp_btn_ItemBuy.interactable = false;

                            // The shop is asked to refresh user info only when it is the open
                            // popup and a refresh handler is registered.
                            if (MonoSingleton<StageMgr>.instance.CurPopupName == "StageShop" && StageShop.m_UserInfoRefresh != null)
                                StageShop.m_UserInfoRefresh(false, StageShop.TabState.Diamond);
                        }
                        return;
                    });
                }
                return;
            }, false);
    }

    bool CheckingDeficientMedal(int price)
    {
        // rankingReward is the balance compared with the price, and equal amounts pass: a balance
        // of 100 with a price of 100 returns true.
        int medal = MonoSingleton<PlayerData>.instance.rankingReward;

        if (medal < price)
        {
            // One-button notice whose callback does nothing; the method returns false right away
            // without waiting for the popup.
            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50044, MonoSingleton<ItemTableMgr>.instance.GetItemData(11).Name)), (string str) =>
            {
                return;
            }, false);

            return false;
        }

        return true;
    }
}
