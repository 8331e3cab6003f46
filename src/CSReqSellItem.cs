/// <summary>
/// 出售物品.
/// </summary>
public class CSReqSellItem:Message
{
    public enum SellItemType
    {
        SELL_ITEM = 0,          //出售物品
        SELL_EQUIP = 1,         //出售装备
    };

    /// <summary>
    /// Holds the byte form of a SellItemType value: 0 for an item, 1 for equipment.
    /// </summary>
    private byte mOpType;
    private long mItemID;
    private int  mItemNum;

    public CSReqSellItem():base((short)MsgDef.CSRqSellItem)
	{
        
	}

    public long ItemID
    {
        set
        {
            mItemID = value;
        }
    }

    public byte OpType
    {
        set
        {
            mOpType = value;
        }
    }
    public int ItemNum
    {
        set
        {
            mItemNum = value;
        }
    }

    public override void ToBuffer(Session s)
    {
        // Writes the op type, the item id as a long and the quantity as an int for both sell
        // types.
        s.PushSendBuffer(mOpType);
        s.PushSendBuffer(mItemID);
        s.PushSendBuffer(mItemNum);
    }
}
