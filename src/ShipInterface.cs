/*
 * Queries over the player's ships and buildings: finding a ship archive by GUID or by type series,
 * removing ships, and checking whether a ship can level up or move to its next stage. Ship type
 * IDs are read as a series (ID / 100) plus a level (ID % 100).
 */
using System.Collections.Generic;

public class ShipInterface
{
    //获取船只存档
    public static ShipArchive GetShipArchive(GUID guid)
    {
        foreach (ShipArchive shipArch in Player.Ships)
        {
            if (shipArch.muShipGUID.Value == guid.Value)
            {
                return shipArch;
            }
        }
        return null;
    }

    /// <summary>
    /// Ships match on type / 100, so types 1203 and 1299 are both series 12. GUID(0) means no ship
    /// of that series is owned.
    /// </summary>
    public static GUID IsShipExist(uint nType)
    {
        foreach(ShipArchive ship in Player.Ships)
        {
            if (ship.muShipType / 100 == nType / 100)
            {
                return ship.muShipGUID;
            }           
        }

        return new GUID(0);
    }

    public static bool DelShip(GUID guid)
    {
        foreach (ShipArchive shipArch in Player.Ships)
        {
            if (shipArch.muShipGUID.Value == guid.Value)
            {
                // The method returns right after Remove, so the foreach does not continue over the
                // changed list.
                Player.Ships.Remove(shipArch);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the build type of the building whose GUID matches, or 0 when there is none.
    /// </summary>
    public static uint GetShipFactoryType(GUID guid)
    {
        uint nType = 0;
        foreach (BuildingArchive buildArch in Player.Buildings)
        {
            if ((long)buildArch.m_uBuildGUID == guid.Value)
            {
                nType = buildArch.m_uBuildType;
                break;
            }
        }
        return nType;
    }

    public static uint GetShipType(GUID guid)
    {
        ShipArchive shipArch = GetShipArchive(guid);
        if (shipArch == null)
        {
            return 0;
        }

        return shipArch.muShipType;
    }

    public static uint GetMainShipPos()
    {
        return Player.PlayerBase.TeamData.mMainShipIndex;
    }

    /// <summary>
    /// A GUID that is not found returns the ship count, which is one past the last valid index.
    /// </summary>
    public static int GetShipIndexInData(long uGUID)
    {
        int nNum = 0;
        foreach (ShipArchive ship in Player.Ships)
        {
            if (ship.muShipGUID.Value == uGUID)
            {
                return nNum;
            }
            ++nNum;
        }
        return nNum;
    }

    /// <summary>
    /// A ship can level up only if it has a config row, its level (type % 100, so 1207 is level 7)
    /// is below the row's maximum, the row is not a stage-level row and the ship factory's level
    /// meets the row's upgrade requirement.
    /// </summary>
    public static bool CheckIsLevelUp(GUID shipguid)
    {
        // 获取船只类型
        ShipArchive shipArch = GetShipArchive(shipguid);
        if (shipArch == null)
        {
            return false;
        }
        
        // 获取船只配置
        LeadShipField shipField = Table<LeadShipField>.GetField(shipArch.muShipType);
        if (shipField == null)
        {
            return false;
        }

        uint shipLv = shipArch.muShipType % 100;
        int nMaxLv = shipField.mMaxLv;
        if (shipLv >= nMaxLv)
        {
            return false;
        }

        if (shipField.mIsStageLv == 1)
        {
            return false;
        }

        BuildingArchive buildArch = HomeData.GetBuildByType(BuildType.ShipFactory);
        if (buildArch == null)
        {
            return false;
        }
            
        BulidField buildField = Table<BulidField>.GetField(buildArch.m_uBuildType);
        if (shipField.mUpgradeBuildLv > buildField.mLevel)
        {
            return false;
        }

        return true;
        
    }

    /// <summary>
    /// Stage promotion needs a ship factory and a next-stage row whose ID is exactly one above the
    /// current one. It also needs enough of every required item. Entries with a negative item ID
    /// are skipped, and every entry is checked even after one fails.
    /// </summary>
    public static bool CheckIsUpGrade(int nShipID) 
    {
        BuildingArchive buildArch = HomeData.GetBuildByType(BuildType.ShipFactory);
        if (buildArch == null)
        {
            return false;
        }

        // 获取当前船只升阶的下阶Tab Null或者不连续情况 返回false
        LeadShipField NextLvField = GetNextStageLvTab(nShipID);
        if (NextLvField == null)
        {
            return false;
        }
        if (NextLvField.ID != nShipID + 1)
        {
            return false;
        }

        LeadShipField curField = Table<LeadShipField>.GetField(nShipID);
        bool bCanUpGrade = true;
        for (int i = 0; i < curField.mStageLvItemID.Count; ++i)
        {
            if (curField.mStageLvItemID[i] < 0)
            {
                continue;
            }
            int nItemNum = ItemOperate.GetItemNumByItemId((uint)curField.mStageLvItemID[i]);
            if (nItemNum < curField.mStageLvItemCount[i])
            {
                bCanUpGrade = false;
            }

        }
        if (!bCanUpGrade)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Scans the whole table for the first row in the same series (ID / 100) whose stage is one
    /// above the current row's stage. It returns null if there is none.
    /// </summary>
    public static LeadShipField GetNextStageLvTab(int nTabID)
    {
        LeadShipField curShipField = Table<LeadShipField>.GetField(nTabID);
        foreach (LeadShipField nextShipField in Table<LeadShipField>.GetElemAt())
        {
            if (curShipField.ID / 100 != nextShipField.ID / 100)
            {
                continue;
            }
            if (nextShipField.mCurStageLv == curShipField.mCurStageLv + 1)
            {
                return nextShipField;
            }

        }
        return null;
    }


}
