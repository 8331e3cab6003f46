/// <summary>
/// Kind of the goods of a time shop entry (GCTimeShopInfo.m_ItemLogicType) and of a gift pack
/// item (GiftPackField.GiftPack_Item.mItemType).
/// </summary>
public enum ItemObjectType
{
    ITEM_OBJECT_TYPE_CURRENCY,
    ITEM_OBJECT_TYPE_ITEM_DATA,
    ITEM_OBJECT_TYPE_EQUIP_DATA,
}
