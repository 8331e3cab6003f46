/*
 * Parses a 38-column stage configuration row into scalars and fixed-size arrays, then registers
 * the parsed row with FubenMgr. Array blocks are read through a running index reset to a fixed
 * column before each block, and the remaining scalars use literal column numbers.
 */
using System;
using UnityEngine;


public class FubenConfigField : Field
{
    const uint count = 38;
    const uint moneycount = 3;
    const uint itemcount = 5;
    const uint monsterpoolcount = 10;

    public int ID;
    public int miFubenID;
    public int miFubenStageID;
    public string mstrStageName;
    public int miUIx;
    public int miUIy;
    public int miTransferID;
	public int[] mDropItemIDs;
    public int[] marrAwardMoneyType;
    public int[] marrAwardMoney;
    public int miExp;
    public int miItemType;
    public int miItemNum;
    public int[] marrPools;
    public int miSaveIdx;
    public int miNormTime;
    public int miShowMonsterID;				// 显示怪物（第一个怪物）
    public int miTroopLost;     // 出征舰队消耗（单位千分比）
    public int miActiveSkillNum;				// 可使用的主动技能数量
    public string mstrTip;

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
            // Arrays are allocated here rather than at declaration, so every Parse call starts
            // with fresh zeroed arrays of sizes 3, 3, 5 and 10.
            marrAwardMoneyType = new int[moneycount];
            marrAwardMoney = new int[moneycount];
            mDropItemIDs = new int[itemcount];
            marrPools = new int[monsterpoolcount];
            int ifield;

            ID = int.Parse(fields[0]);
            miFubenID = int.Parse(fields[1]);
            miFubenStageID = int.Parse(fields[2]);
            mstrStageName = fields[3];
            miUIx = int.Parse(fields[4]);
            miUIy = int.Parse(fields[5]);
            miTransferID = int.Parse(fields[6]);
            ifield = 7;
            for (int i = 0; i < itemcount; ++i)
            {
                mDropItemIDs[i] = int.Parse(fields[ifield++]);
            }
            ifield = 12;
            // Money columns alternate type and amount: columns 12/13, 14/15 and 16/17 fill slots
            // 0, 1 and 2.
            for (int i = 0; i < moneycount; ++i)
            {
                marrAwardMoneyType[i] = int.Parse(fields[ifield++]);
                marrAwardMoney[i]     = int.Parse(fields[ifield++]);
            }
            miExp          = int.Parse(fields[18]);
            miItemType     = int.Parse(fields[19]);
            miItemNum      = int.Parse(fields[20]);
            ifield = 21;
            // Columns 21–30 fill the ten pool slots, ending just before the save index in column
            // 31.
            for (int i = 0; i < monsterpoolcount; ++i)
            {
                marrPools[i] = int.Parse(fields[ifield++]);
            }
            miSaveIdx        = int.Parse(fields[31]);
            miNormTime       = int.Parse(fields[32]);
            // Columns are read here in the order 34, 35, 36, so miShowMonsterID comes from column
            // 36 after the two fields declared below it.
            miTroopLost		 = int.Parse(fields[34]);
            miActiveSkillNum = int.Parse(fields[35]);
            miShowMonsterID  = int.Parse(fields[36]);
            mstrTip = fields[37];

            // Registration happens only after every column parsed, so a row that throws is logged
            // and never registered.
            FubenMgr.RegisterFubenCfgFubenMap(this);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
