/*
 * Parses a sixteen-column hang row, most of whose columns are '|' separated integer lists. Parse
 * first copies every column into locals with one advancing cursor, and only then converts the list
 * columns through LoadIntList, which never throws on bad numbers. The two type counts are stored
 * as read and are not compared with the list lengths.
 */
using System;
using System.Collections.Generic;

public class HangField : Field
{
    public int ID;
    public int mHangTime;
    public List<int> mCostType = new List<int>();
    public List<int> mCostNum = new List<int>();
    public List<int> mExpParam = new List<int>();
    public List<int> mComExpParam = new List<int>();
    public List<int> mCurrencyType = new List<int>();
    public List<int> mCurrencyNum = new List<int>();
    public int mEquipTypeCount;
    public List<int> mEquipIDs = new List<int>();
    public List<int> mEquipRandWeight = new List<int>();
    public int mItemTypeCount;
    public List<int> mItemIDs = new List<int>();
    public List<int> mItemRandFloor = new List<int>();
    public List<int> mItemRandCeil = new List<int>();
    public List<int> mItemRandWeight = new List<int>();

    private static uint count = 16;
    public override int GetKey()
    {
        return ID;
    }

     public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            int index = 0;

            // All column reads come first, so a short row fails here before any list is filled.
            ID = int.Parse(fields[index++]);
            mHangTime = int.Parse(fields[index++]);
            string costType = fields[index++];
            string costNum = fields[index++];
            string expParam = fields[index++];
            string comExpParam = fields[index++];
            string currencyType = fields[index++];
            string currencyNum = fields[index++];
            mEquipTypeCount = int.Parse(fields[index++]);
            string equipIDs = fields[index++];
            string equipRandWeight = fields[index++];
            mItemTypeCount = int.Parse(fields[index++]);
            string itemIDs = fields[index++];
            string itemRandFloor = fields[index++];
            string itemRandCeil = fields[index++];
            string itemRandWeight = fields[index++];

            // Each call appends to its own list, so each list has exactly one entry per '|' piece
            // in its column.
            LoadIntList(costType, mCostType);
            LoadIntList(costNum, mCostNum);
            LoadIntList(expParam, mExpParam);
            LoadIntList(comExpParam, mComExpParam);
            LoadIntList(currencyType, mCurrencyType);
            LoadIntList(currencyNum, mCurrencyNum);
            LoadIntList(equipIDs, mEquipIDs);
            LoadIntList(equipRandWeight, mEquipRandWeight);
            LoadIntList(itemIDs, mItemIDs);
            LoadIntList(itemRandFloor, mItemRandFloor);
            LoadIntList(itemRandCeil, mItemRandCeil);
            LoadIntList(itemRandWeight, mItemRandWeight);
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);

            return false;
        }
        return true;
    }

    /// <summary>
    /// Appends one entry per '|' piece to targetList. Pieces that are not integers become 0 through
    /// TryParse: for example, "3||x|5" adds 3, 0, 0, 5, and an empty column adds a single 0.
    /// </summary>
    private void LoadIntList(string str, List<int> targetList)
    {
        string[] Split = new string[] { "|" };
        string[] strs = str.Split(Split, StringSplitOptions.None);
        foreach (string val in strs)
        {
            int temp = 0;
            int.TryParse(val, out temp);
            targetList.Add(temp);
        }
    }
}
