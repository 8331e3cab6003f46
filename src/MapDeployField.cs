/*
 * Holds one deploy-point row from 19 columns: position, radius, deploy type, three generic
 * parameters, first-time and reborn flags, display strings, optional equip and item showcase
 * lists, a level requirement and a buff. After a successful parse it passes both flags, with the
 * row ID, to PlayerInterface. The named properties give the generic parameters different meanings.
 */
using System;
using UnityEngine;

//地图配置的部署缺省值，召怪、事件、采矿点等的缺省值，其他地图也可以使用
public class MapDeployField : Field
{
    const uint count = 19;
    public int		ID;
    public int		MapID;
    public int      PosX;
    public int      PosY;
    public int      PosZ;
    public uint     Radius;
    public byte     DeployType;
    public uint     mParam1;
    public uint     mParam2;
    public uint     mParam3;
    public int      mFirstFlag;
    public int      mMonsterRebornFlag;
    public string   DeployName;
    public string   DeployDes;
    public string   BattleBg;
    public int[]    mShowEquips;
    public int[]    mShowItems;
    public byte     mNeedLevel;
    public int      mBuffID;
	
    public MapDeployField() { }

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
            ID = int.Parse(fields[0]);
            MapID = int.Parse(fields[1]);
            PosX = int.Parse(fields[2]);
            PosY = int.Parse(fields[3]);
            PosZ = int.Parse(fields[4]);
            Radius = uint.Parse(fields[5]);
            DeployType = byte.Parse(fields[6]);
            mParam1 = uint.Parse(fields[7]);
            mParam2 = uint.Parse(fields[8]);
            mParam3 = uint.Parse(fields[9]);
            mFirstFlag = int.Parse(fields[10]);
            mMonsterRebornFlag = int.Parse(fields[11]);
            
            DeployName = fields[12];
            DeployDes = fields[13];
            BattleBg = fields[14];

            // The equip and item columns are optional lists of pipe-separated IDs, so "11|12"
            // gives {11, 12}. A blank or whitespace-only cell leaves the array null rather than
            // empty, so code that reads it needs a null check.
            string equips = fields[15];
            equips = equips.Trim();
            string[] equipItems = null;
            if (!string.IsNullOrEmpty(equips))
            {
                equipItems = equips.Split(new char[] { '|' });
                mShowEquips = new int[equipItems.Length];
                for (int i = 0; i < equipItems.Length; ++i)
                {
                    mShowEquips[i] = int.Parse(equipItems[i]);
                }
            }
            equips = fields[16];
            equips = equips.Trim();
            if (!string.IsNullOrEmpty(equips))
            {
                equipItems = equips.Split(new char[] { '|' });
                mShowItems = new int[equipItems.Length];
                for (int i = 0; i < equipItems.Length; ++i)
                {
                    mShowItems[i] = int.Parse(equipItems[i]);
                }
            }

            // TryParse makes the level column lenient: a cell that can't be read sets mNeedLevel
            // to 0 instead of failing the row.
            byte.TryParse(fields[17], out mNeedLevel);
            mBuffID = int.Parse(fields[18]);
            // These calls run only after every column has parsed, so a row that fails earlier
            // never reaches PlayerInterface.
            PlayerInterface.AddNewFlag(mFirstFlag, ID);
            PlayerInterface.AddNewRebornFlag(mMonsterRebornFlag, ID);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Builds a new Vector3 from the integer coordinates on each read.
    /// </summary>
    public Vector3 pos { get { return new Vector3(PosX, PosY, PosZ); }
    }
    
    public uint TransferID
    {
        get
        {
            return mParam1;
        }
    }

    public uint MonsterTeamID
    {
        get
        {
            return mParam2;
        }
    }

    public uint BattleTime
    {
        get
        {
            return mParam3;
        }
    }

    /// <summary>
    /// MonsterTeamID, MapTransferID and CoreMiningArea all return mParam2. None of them checks
    /// DeployType, so the caller has to pick the meaning that fits the row.
    /// </summary>
    public uint MapTransferID
    {
        get
        {
            return mParam2;
        }
    }

    public uint CoreMiningArea
    {
        get
        {
            return mParam2;
        }
    }
}
