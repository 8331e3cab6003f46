/*
 * Parses a 22-column item row in fixed order: fourteen integers, five strings, then three integers
 * for map, transfer point and goto jump. The atlas name gains the language folder prefix; the
 * other strings are stored as given. Enum fields are cast from integers without range checks.
 */
using System;

public class ItemField : Field
{
    public int mItemID;
    public int mItemType;
    public int mScriptID;
    public int mOpType;
    public int mUseLevel;
    public int mVipLevel;
    public int mNeedItemID;
    public int mNeedItemCount;
    public int mCurrencyType;
    public int mSellPrice;
    public ItemRelyType mRelyType;
    public int mRelyID;
    public int mMaxBuyCount;
    public int mLogicType;
    public string mItemName;
    public string mItemAltasName;
    public string mImageName;
    public string mItemDesc;
    public string mItemBirth;
    public int mnMapID;
    public int mnTransferID;
    public int mGoToID;
    /// <summary>
    /// Typed view of mLogicType. The raw integer is kept, so any value read from the table is
    /// preserved even without a matching enum member.
    /// </summary>
    public ItemLogicType LogicType
    {
        get { return (ItemLogicType)mLogicType; }
    }

    /// <summary>
    /// Fourteen integers + five strings + three trailing integers.
    /// </summary>
    private static uint count = 14 + 5 + 3;
    public override int GetKey()
    {
        return mItemID;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            int nIndex = 0;

            mItemID = int.Parse(fields[nIndex++]);
            mItemType = int.Parse(fields[nIndex++]);
            mScriptID = int.Parse(fields[nIndex++]);
            mOpType = int.Parse(fields[nIndex++]);
            mUseLevel = int.Parse(fields[nIndex++]);
            mVipLevel = int.Parse(fields[nIndex++]);
            mNeedItemID = int.Parse(fields[nIndex++]);
            mNeedItemCount = int.Parse(fields[nIndex++]);
            mCurrencyType = int.Parse(fields[nIndex++]);
            mSellPrice = int.Parse(fields[nIndex++]);
            // The cast accepts any integer, including one with no ItemRelyType member.
            mRelyType = (ItemRelyType)int.Parse(fields[nIndex++]);
            mRelyID = int.Parse(fields[nIndex++]);
            mMaxBuyCount = int.Parse(fields[nIndex++]);
            mLogicType = int.Parse(fields[nIndex++]);
            mItemName = fields[nIndex++];
            // Language folder is taken from Game.LanguageText at parse time.
            mItemAltasName = Game.LanguageText + "/" + fields[nIndex++];
            mImageName = fields[nIndex++];
            mItemDesc = fields[nIndex++];
            mItemBirth = fields[nIndex++];
            mnMapID = Int32.Parse(fields[nIndex++]);
            mnTransferID = Int32.Parse(fields[nIndex++]);
            mGoToID = Int32.Parse(fields[nIndex++]);
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);
            return false;
        }

        return true;
    }
}
