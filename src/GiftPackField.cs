/*
 * Reads a gift pack row: an ID and four unsigned currency amounts at positions named by
 * eGiftPackTable, then up to five item groups (type, ID, count) starting at eItemStart. Amounts
 * are unsigned, so a negative cell fails Parse, which logs the error and returns false.
 */
using System;
using System.Collections.Generic;

public class GiftPackField : Field
{
    public int mID;
    public uint mTokenNum;
    public uint mMoneyNum;
    public uint mOreNum;
    public uint mSenOreNum;
    public List<GiftPack_Item> mItems = new List<GiftPack_Item>();

    public class GiftPack_Item
    {     
        // 最大物品数量
        public const int MAX_GIFTPACK_ITEM_NUM = 5;
        public byte mItemType;
        public uint mItemID;
        public uint mItemNum;
    };

    /// <summary>
    /// Base columns minus one, plus five item groups of eGiftItemTable.eEnd columns each. The value
    /// is computed once, when the type is initialized.
    /// </summary>
    private static uint count = (uint)eGiftPackTable.eEnd - 1 + GiftPack_Item.MAX_GIFTPACK_ITEM_NUM * (uint)eGiftItemTable.eEnd;
    public override int GetKey()
    {
        return mID;
    }

     public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mID         = int.Parse(fields[(int)eGiftPackTable.eID]);
            mTokenNum   = uint.Parse(fields[(int)eGiftPackTable.eToken]);
            mMoneyNum   = uint.Parse(fields[(int)eGiftPackTable.eMoney]);
            mOreNum     = uint.Parse(fields[(int)eGiftPackTable.eOre]);
            mSenOreNum  = uint.Parse(fields[(int)eGiftPackTable.eSenOre]);

            int position = (int)eGiftPackTable.eItemStart;
            for(int i=0; i < GiftPack_Item.MAX_GIFTPACK_ITEM_NUM; ++i)
            {
                byte type = byte.Parse(fields[position++]);
                // A type of 0 ends the list and later groups are not read. With types 3, 0, 2,
                // only the first item is kept.
                if (type > 0)
                {
                    GiftPack_Item item = new GiftPack_Item();
                    item.mItemType = type;
                    item.mItemID  = uint.Parse(fields[position++]);
                    item.mItemNum = uint.Parse(fields[position++]);
                    mItems.Add(item);
                }
                else
                {
                    break;
                }
            }
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);

            return false;
        }
        return true;
    }
}
