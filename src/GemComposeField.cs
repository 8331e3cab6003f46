/*
 * Maps one seven-column table row onto a gem compose record keyed by mID. Parse reads every column
 * as an integer in fixed order; a malformed or missing column is logged and makes Parse return
 * false.
 */
using System;

public class GemComposeField : Field
{
    private const uint count = 7;
    public Int32 mID;
    public Int32 mNeedGemID;
    public Int32 mNeedNum;
    public Int32 mCommonGemID;
    public Int32 mCommonGemNum;
    public Int32 mCurrencyID;
    public Int32 mCurrencyNum;

    public override Int32 GetKey()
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
            // Single cursor into fields: each assignment below consumes the next column, so the
            // table's column order must match this order exactly.
            int nIndex = 0;

            mID             = Int32.Parse(fields[nIndex++]);   // ID
            mNeedGemID      = Int32.Parse(fields[nIndex++]);   // 需求宝石ID
            mNeedNum        = Int32.Parse(fields[nIndex++]);   // 需求宝石数目
            mCommonGemID    = Int32.Parse(fields[nIndex++]);   // 可替换宝石ID
            mCommonGemNum   = Int32.Parse(fields[nIndex++]);   // 可替换宝石数目
            mCurrencyID     = Int32.Parse(fields[nIndex++]);   // 消耗货币类型
            mCurrencyNum    = Int32.Parse(fields[nIndex++]);   // 消耗货币数量

        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);

            return false;
        }
        return true;
    }
}
