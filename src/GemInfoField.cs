/*
 * Turns one seventeen-column row into a gem definition keyed by mID. Parse walks a single cursor
 * across the row in this order: three integers, a '|' separated list of inlay positions, a
 * valid-count, three attribute ID/value pairs, two inlay cost integers, a random pool ID, two more
 * cost integers and a free-text tips string. Any parse failure is logged and reported as false.
 * IsHavePos then answers queries against the parsed position list.
 */
using System;
using System.Collections.Generic;

public class GemInfoField : Field
{
    /// <summary>
    /// Seventeen = 3 integers + 1 inlay list + 1 valid count + 3×2 attribute columns + 2 cost + 1
    /// pool + 2 cost + 1 tips.
    /// </summary>
    private const uint count = 17;
    /*********************可映射字段的属性条目************************/
    private const uint GemAttrCount = 3;

    public Int32 mID;                                   // 宝石ID
    public Int32 mGemType;                              // 宝石类别
    public Int32 mLevel;                                // 宝石等级
    public List<Int32> mInlayPos = new List<Int32>();   // 能够镶嵌的位置
    public Int32 mVaildCount;                           // 属性条目有效的个数
    /// <summary>
    /// Three slots; Parse fills all of them whatever mVaildCount holds.
    /// </summary>
    public GemAttrValue[] mAttrList = new GemAttrValue[GemAttrCount];   // 宝石的属性列表

    /*********************镶嵌花费************************/
    public Int32 mCurrencyID;                               // 镶嵌所需要的货币
    public Int32 mCurrencyNum;                              // 镶嵌所需要的货币数量
    /*********************镶嵌花费 END************************/

    /*********************随机特殊属性************************/
    public Int32 mPoolID;                                   // 随机库的编号
    /*********************随机特殊属性 END ************************/
    public Int32 mCurrencyID1;                              // 随机特殊属性 所需要的货币
    public Int32 mCurrencyNum1;                             // 随机特殊属性所需要的货币数量

    public String mGemTips;                                 // 宝石Tips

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
            int nIndex = 0;

            mID         = Int32.Parse(fields[nIndex++]);      // ID
            mGemType    = Int32.Parse(fields[nIndex++]);      // 宝石类别
            mLevel      = Int32.Parse(fields[nIndex++]);      // 宝石等级

            string[] Split = new string[] { "|" };
            String InlayString = fields[nIndex++];
            // An empty column leaves mInlayPos empty instead of failing. Otherwise every '|' piece
            // must be an integer, so "1|3|5" yields 1, 3, 5, while "1||5" throws on the empty
            // piece and Parse returns false.
            if (!string.IsNullOrEmpty(InlayString))
            {
                string[] Inlays = InlayString.Split(Split, StringSplitOptions.None);
                for (int i = 0; i < Inlays.Length; ++i)
                {
                    Int32 nPos = Int32.Parse(Inlays[i]);
                    mInlayPos.Add(nPos);
                }
            }

            mVaildCount = Int32.Parse(fields[nIndex++]);        // 属性条目有效的个数
            // Always consumes six columns, reading the ID and then the value for each of the three
            // slots. mValue is unsigned, so a negative value fails the parse.
            for (uint i = 0; i < GemAttrCount; ++i)
            {
                mAttrList[i] = new GemAttrValue();
                mAttrList[i].mAttrID = Int32.Parse(fields[nIndex++]);
                mAttrList[i].mValue  = UInt32.Parse(fields[nIndex++]);
            }

            /*********************镶嵌花费 ************************/
            mCurrencyID         = Int32.Parse(fields[nIndex++]);    // 镶嵌时的花费类别
            mCurrencyNum        = Int32.Parse(fields[nIndex++]);    // 镶嵌时的花费数量
            /*********************镶嵌花费 END ************************/

            /*********************随机特殊属性************************/           
            mPoolID             = Int32.Parse(fields[nIndex++]);    // 随机属性的随机库

            mCurrencyID1        = Int32.Parse(fields[nIndex++]);
            mCurrencyNum1       = Int32.Parse(fields[nIndex++]);

            /*********************随机特殊属性 ************************/
            mGemTips            = fields[nIndex++];
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);

            return false;
        }
        return true;
    }


    /// <summary>
    /// Linear scan of the parsed inlay positions. It returns false when the list is empty, for
    /// example when the inlay column was blank.
    /// </summary>
    public bool IsHavePos(Int32 nPos)
    {
        foreach(Int32 pos in mInlayPos)
        {
            if (pos == nPos)
            {
                return true;
            }
        }

        return false;
    }

}
