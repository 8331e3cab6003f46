/*
 * Holds one recharge row of 16 columns: a next-row link, a count, four amounts packed into one
 * column, five item and count pairs, two equip IDs and five tip strings. UnityEngine.Debug is
 * written out in full because the file does not import UnityEngine.
 */
using System;
using System.Collections.Generic;

public class RechargeField : Field
{
    private const uint count = 16;
    public int mIndex;
    public int mNextID;
    public int mnCount;
    public int mnMoney;
    public int mnOre;
    public int mnSenOre;
    public int mnToken;
    public string mstrTips1;
    public string mstrTips2;
    public string mstrRewarTips;
    public string mstrTipsEx;
    public string mstrVipLvTips;
    public List<int> mItemID = new List<int>();
    public List<int> mItemCount = new List<int>();
    public List<int> mEquipID = new List<int>();
    public override int GetKey()
    {
        return mIndex;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mIndex = int.Parse(fields[0]);
            mNextID = int.Parse(fields[1]);
            mnCount = int.Parse(fields[2]);

            // Column 3 needs at least four '|' parts, read in order as money, ore, second ore and
            // token. For example, "100|20|5|1" sets them to 100, 20, 5 and 1.
            string[] tempData = fields[3].Split('|');
            mnMoney = int.Parse(tempData[0]);
            mnOre = int.Parse(tempData[1]);
            mnSenOre = int.Parse(tempData[2]);
            mnToken = int.Parse(tempData[3]);

            // Columns 4 to 8 each read item|count. The two lists grow together, so index i of
            // mItemID matches index i of mItemCount, with five entries in all.
            tempData = fields[4].Split('|');
            mItemID.Add(int.Parse(tempData[0]));
            mItemCount.Add(int.Parse(tempData[1]));

            tempData = fields[5].Split('|');
            mItemID.Add(int.Parse(tempData[0]));
            mItemCount.Add(int.Parse(tempData[1]));

            tempData = fields[6].Split('|');
            mItemID.Add(int.Parse(tempData[0]));
            mItemCount.Add(int.Parse(tempData[1]));

            tempData = fields[7].Split('|');
            mItemID.Add(int.Parse(tempData[0]));
            mItemCount.Add(int.Parse(tempData[1]));

            tempData = fields[8].Split('|');
            mItemID.Add(int.Parse(tempData[0]));
            mItemCount.Add(int.Parse(tempData[1]));


            // Columns 9 and 10 are single equip IDs.
            int tempEquipId = int.Parse(fields[9]);
            mEquipID.Add(tempEquipId);

            tempEquipId = int.Parse(fields[10]);
            mEquipID.Add(tempEquipId);

            mstrTips1 = fields[11];
            mstrTips2 = fields[12];
            mstrRewarTips = fields[13];
            mstrTipsEx = fields[14];
            mstrVipLvTips = fields[15];
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            return false;
        }
        return true;
    }
}
