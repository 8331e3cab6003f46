/*
 * A static store of the last random award sent by the server, plus helpers that draw award IDs
 * from an award pool table. OnRecvRandAward records the pool and award, grants the money,
 * equipment or item it names, and pushes a "got" tip. The getters return null, -1 or 0 when no
 * data has been received since Clear.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandAwardMgr
{
    public class RandAwardData
    {
        public bool mbHasData = false;
        public uint miPoolID = 0;
        public uint miAwardID = 0;
    }

    /// <summary>
    /// A single shared instance; Clear only lowers the flag, so the old pool and award IDs remain
    /// set.
    /// </summary>
    private static RandAwardData mData = new RandAwardData();

    public static void Clear()
    {
        mData.mbHasData = false;
    }

    public static void OnRecvRandAward(uint aiPoolID, uint aiAwardID)
    {
        mData.miPoolID = aiPoolID;
        mData.miAwardID = aiAwardID;
        mData.mbHasData = true;

        // Common Cost and Get Tip
        CostAndGetTipDataList data = new CostAndGetTipDataList();
        data.Clear();
        AwardInfoField tab = Table<AwardInfoField>.GetField(aiAwardID);
        if( tab.miAwardType == (int)AwardInfoField.AwardType.eMoney )
        {
			Player.PlayerBase.AddCurrency((CurrencyType)tab.miType, (uint)tab.miNum);
			data.AddMoney( (CurrencyType)tab.miType, (uint)tab.miNum );
        }
        else if (tab.miAwardType == (int)AwardInfoField.AwardType.eEquip)
        {
            // Equipment and items appear in the tip only when adding them succeeds, while money is
            // always added and listed.
            if (ItemOperate.AddNewEquip((uint)tab.miType) != null)
            {
                data.AddEquip(tab.miType);
            }
		}
        else if (tab.miAwardType == (int)AwardInfoField.AwardType.eItem)
        {
            if( ItemOperate.AddNewItem((uint)tab.miType, (uint)tab.miNum) )
            {
                data.AddItem(tab.miType, (uint)tab.miNum);
            }
        }        
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_FubenFullStarAward, data);
    }

    public static List<int> GetRandAward(uint aiPoolID, uint aiCount)
    {
        List<int> ret = new List<int>();

        AwardPoolField tab = Table<AwardPoolField>.GetField(aiPoolID);
        int awardCount = tab.mAwardIDs.Count;

        // Each draw is independent, so the same award can appear more than once in the result.
        for (int i = 0; i < aiCount; i++)
        {
            // The index is drawn between 0 and awardCount-1, so a pool holding a single award
            // always yields index 0.
            int rand = NGUITools.RandomRange(0, awardCount-1);            
            ret.Add(tab.mAwardIDs[rand].mAwardID);
        }
        return ret;
    }

    public static List<int> GetRandAward(uint aiCount)
    {
        if (false == IsHasAwardData())
        {
            return null;
        }

        return GetRandAward(mData.miPoolID, aiCount);
    }

    public static int GetRandAward()
    {
        if( false == IsHasAwardData() )
        {
            return -1;
        }

        // Draws a fresh award from the stored pool, unlike GetAward, which returns the stored
        // award ID.
        return GetRandAward(mData.miPoolID, 1)[0];
    }

    public static int GetAward()
    {
        if (IsHasAwardData())
        {
            return (int)mData.miAwardID;
        }
        // Logs an error and returns 0 when no award data is held.
        Debug.LogError("No Award!!!");
        return 0;
    }

    public static bool IsHasAwardData()
    {
        return mData.mbHasData;
    }
}
