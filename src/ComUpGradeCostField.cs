/*
 * Parses a 61-column commander upgrade row into five cost stages. Each stage takes twelve columns:
 * three currency ID/cost pairs, then three item ID/amount pairs. So stage k starts at column 1 +
 * 12k, and the last stage ends at column 60.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ComUpGradeCostField : Field
{
    private const uint count = 61;
    /// <summary>
    /// Length of each array in UpGradeCost; Parse writes indices 0 to 2 explicitly, so changing
    /// this alone does not change how many columns are read.
    /// </summary>
    public const int Cost_Param_Count = 3;
    public struct UpGradeCost
    {
        /// <summary>
        /// 资源类型
        /// </summary>
        public int[] mCurrencyID; // 升级一次2种通货各消耗的数量
        public int[] mCostCurrency;

        /// <summary>
        ///升级一次消耗的道具类型，分阶段，目前配置是微分成3个阶段，每个阶段10级，则有3种道具类型
        /// </summary>
        public int[] mItemID;

        /// <summary>
        ///升级一次消耗的数量
        /// </summary>
        public int[] mItemNum;
    }

    /// <summary>
    /// 最大可升级的次数
    /// </summary>
    public const int Max_UpGrade_num = 5;
    public int mCommanderID;
    public List<UpGradeCost> mUpGradeCostList = new List<UpGradeCost>();

    public ComUpGradeCostField() 
    {
      
    }

    public override int GetKey()
    {
        return mCommanderID;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mCommanderID = int.Parse(fields[0]);
            // 升级一次每个阶段 铜币 代币 材料 材料数量
            int noui = 1;
            for (int i = 0; i < Max_UpGrade_num; ++i)
            {
                // New arrays for each stage; the list stores a copy of the struct, and that copy
                // shares these arrays.
                UpGradeCost tempSkill;
                tempSkill.mCurrencyID = new int[Cost_Param_Count];
                tempSkill.mCostCurrency = new int[Cost_Param_Count];
                tempSkill.mItemID = new int[Cost_Param_Count];
                tempSkill.mItemNum = new int[Cost_Param_Count];

                // Pairs alternate ID then amount: stage 0 reads currencies from columns 1 to 6 and
                // items from columns 7 to 12.
                tempSkill.mCurrencyID[0] = int.Parse(fields[noui++]);
                tempSkill.mCostCurrency[0] = int.Parse(fields[noui++]);
                tempSkill.mCurrencyID[1] = int.Parse(fields[noui++]);
                tempSkill.mCostCurrency[1] = int.Parse(fields[noui++]);
                tempSkill.mCurrencyID[2] = int.Parse(fields[noui++]);
                tempSkill.mCostCurrency[2] = int.Parse(fields[noui++]);
                
                tempSkill.mItemID[0] = int.Parse(fields[noui++]);
                tempSkill.mItemNum[0] = int.Parse(fields[noui++]);
                tempSkill.mItemID[1] = int.Parse(fields[noui++]);
                tempSkill.mItemNum[1] = int.Parse(fields[noui++]);
                tempSkill.mItemID[2] = int.Parse(fields[noui++]);
                tempSkill.mItemNum[2] = int.Parse(fields[noui++]);

                mUpGradeCostList.Add(tempSkill);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
