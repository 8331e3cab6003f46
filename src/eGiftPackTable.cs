/// <summary>
/// Columns of the GiftPack table: id, four currency amounts, then the item triples from
/// eItemStart on.
/// </summary>
public enum eGiftPackTable
{
    eID,
    eToken,
    eMoney,
    eOre,
    eSenOre,
    eItemStart,
    eEnd,
}
