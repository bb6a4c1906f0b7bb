/*
 * Holds one in-app purchase record built from a parsed table row, with its platform product ids,
 * prices, bundled items and first-purchase bonus. The constructor copies the row's fields. It
 * turns the Type text into an enum value and expands the Items_Json text into ProductItem entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TangentFramework;



public class InAppPurchaseInfo
{
	public int Id;
	public string Name;
    public InAppPurchaseTableMgr.InAppPurchase_Type Type;
    public string AOSProductId;
    public string IOSProductId;
    public string CultureLandProductId;
    public int PriceKr;
    public float PriceUs;


    public List<ProductItem> ProductItems = new List<ProductItem>();
    public int FirstPurchaseBonus = 0;
    public int FirstPurchaseBonusValue = 0;
    public string Icon;
    public string Description;
    public string currencyCode;
    public string priceString;

    public InAppPurchaseInfo(InAppPurchaseCSV csvinfo)
    {
        Id = csvinfo.Id;
        Name = csvinfo.Name;
        // Type text that doesn't name an enum member becomes None rather than throwing.
        if( Utils.IsEnumParseName( typeof( InAppPurchaseTableMgr.InAppPurchase_Type ), csvinfo.Type ) ) {
            Type = (InAppPurchaseTableMgr.InAppPurchase_Type)Enum.Parse( typeof( InAppPurchaseTableMgr.InAppPurchase_Type ), csvinfo.Type );
        }
        else {
            Type = InAppPurchaseTableMgr.InAppPurchase_Type.None;
        }

        AOSProductId          = csvinfo.AOSProductId;
        IOSProductId          = csvinfo.iOSProductId;
        CultureLandProductId  = csvinfo.CultureLandProductId;
        PriceKr               = csvinfo.PriceKr;
        PriceUs               = csvinfo.PriceUs;
        if( csvinfo.Items_Json != null ) {
            // Each entry comes back as a string array of item id, count and an optional gacha
            // flag.
            var items = Utils.ConvertJsonToStringList( "Items" , csvinfo.Items_Json );
            foreach( var item in items ) {
                // Entries with fewer than two parts are skipped, since ProductItem reads indexes 0
                // and 1.
                if( item.Length < 2 )
                    continue;

                ProductItems.Add( new ProductItem( item ) );
            }
        }

        FirstPurchaseBonus = csvinfo.FirstPurchaseBonus;
        FirstPurchaseBonusValue = csvinfo.FirstPurchaseBonusValue;

        Icon = csvinfo.Icon;
        Description = csvinfo.Description;
        // Currency always starts as USD here; priceString is left unset by this constructor.
        currencyCode = "USD";
    }
}

public class ProductItem
{
    public int ItemId;
    public int Number;
    public bool IsGacha;

    public ProductItem( int itemId, int number, int isgacha = 0 )
    {
        ItemId = itemId;
        Number = number;
        IsGacha = isgacha == 1 ? true : false;
    }

    public ProductItem( string[] value )
    {
        ItemId = Convert.ToInt32( value[0] );
        Number = Convert.ToInt32( value[1] );
        // The gacha flag is optional: a missing third element or any value other than 1 gives
        // false.
        IsGacha = value.Length > 2 && Convert.ToInt32( value[2] ) == 1 ? true : false;

    }
}
