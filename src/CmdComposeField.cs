/*
 * Parses a 9-column compose row: an item ID, then four tiers, each a required amount and a
 * '|'-separated list of commander IDs. mCost and mCommanderIDList are filled together, so index k
 * in one belongs to index k in the other.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CmdComposeField : Field
{
    private const uint count = 9;

    /// <summary>
    /// Value type wrapping a list reference, so copies of it share the same mID list.
    /// </summary>
    public struct CommanderID
    {
        public List<int> mID;
    }

    /// <summary>
    /// 物品iD
    /// </summary>
    public int mItemID;
    /// <summary>
    /// 每档所需数量
    /// </summary>
    public List<int> mCost = new List<int>(); //按照顺序: needItemNum3_1 needItemNum3_2 needItemNum2 needItemNum1

    public List<CommanderID> mCommanderIDList = new List<CommanderID>();

    public CmdComposeField()
    { 
    }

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
            int noui = 0;
            mItemID = int.Parse(fields[noui++]);
            //need 1
            mCost.Add(int.Parse(fields[noui++]));
            // Nonpositive IDs are dropped, so "0" gives an empty list and "101|0|205" gives 101
            // and 205; an empty cell throws in int.Parse and fails the row.
            string[] params1 = fields[noui++].Split('|');
            CommanderID cmdInfo;
            cmdInfo.mID = new List<int>();
            int id = 0;
            foreach (string each in params1)
            {
                id = int.Parse(each);
                if ( id > 0)
                {
                    cmdInfo.mID.Add(id);
                }
            }
            mCommanderIDList.Add(cmdInfo);
            //need 2
            mCost.Add(int.Parse(fields[noui++]));
            params1 = fields[noui++].Split('|');
            CommanderID cmdInfo1;
            cmdInfo1.mID = new List<int>();
            foreach (string each in params1)
            {
                id = int.Parse(each);
                if (id > 0)
                {
                    cmdInfo1.mID.Add(id);
                }
            }
            mCommanderIDList.Add(cmdInfo1);
            //need 3
            mCost.Add(int.Parse(fields[noui++]));
            params1 = fields[noui++].Split('|');
            CommanderID cmdInfo2;
            cmdInfo2.mID = new List<int>();
            foreach (string each in params1)
            {
                id = int.Parse(each);
                if (id > 0)
                {
                    cmdInfo2.mID.Add(id);
                }
            }
            mCommanderIDList.Add(cmdInfo2);
            //need 4
            mCost.Add(int.Parse(fields[noui++]));
            // The fourth tier reads columns 7 and 8, the last of the nine.
            params1 = fields[noui++].Split('|');
            CommanderID cmdInfo3;
            cmdInfo3.mID = new List<int>();
            foreach (string each in params1)
            {
                id = int.Parse(each);
                if (id > 0)
                {
                    cmdInfo3.mID.Add(id);
                }
            }
            mCommanderIDList.Add(cmdInfo3);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }

}
