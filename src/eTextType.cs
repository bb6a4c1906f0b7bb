/// <summary>
/// The message numbers of the screens' fixed titles, read through LocalizationMgr.GetMessage. They
/// take a block of the message sheet that no other text uses.
/// </summary>
public enum eTextType
{
	TEXT_COMMON_EQUIP = 13000,
	TEXT_COMMON_ITEM_HAVE_COUNT,
	TEXT_COMMON_ITEM_TYPE,
	TEXT_COMMON_SELL,
	TEXT_SPECIAL_SHOP_TITLE,
	TEXT_TAB_TITLE_TREASURE,
	TEXT_TREASURE_COLLECTION_TITLE,
	TEXT_TREASURE_EQUIPED_EFFECT_TITLE,
	TEXT_TREASURE_EVOLVED_FROM_TITLE,
	TEXT_TREASURE_Promotion,
}
