/*
 * Static helpers over Player.Troops, a list of troop records keyed by type, and over the game
 * tables. Table IDs pack a troop type with its tech level as type * 100 + level, so dividing by
 * 100 recovers the type. The level comes from the troop's mapped technology and is 1 when the
 * player has no archive for it. The volume methods convert counts into capacity through each
 * type's ChildShipField row, and CalcBaseProp adds talent, alliance and strengthen bonuses to a
 * base stat.
 */
using UnityEngine;
using System.Collections.Generic;


public class TroopInterface
{

    /// <summary>
    /// 获取部队对象
    /// </summary>
    /// <param name="nType">原始部队ID</param>
    public static TroopsArchive GetTroopArchive( uint nType )
    {
        // Linear scan that returns the first record whose type matches, or null when the player
        // has none.
        foreach( TroopsArchive Troop in Player.Troops )
        {
            if( Troop.muTroopsType == nType )
            {
                return Troop;
            }
        }

        return null;
    }


    /// <summary>
    /// 增加玩家部队
    /// </summary>
    public static void AddPlayerTroops( uint nType, uint nCount )
    {
        bool find = false;
        // Adds to the first matching record instead of creating a second one; a new record is
        // appended only when none matches.
        foreach( TroopsArchive Troop in Player.Troops )
        {
            if( Troop.muTroopsType == nType )
            {
                Troop.muTroopsNum += nCount;
                find = true;
                break;
            }
        }
        if( !find )
        {
            TroopsArchive data = new TroopsArchive();
            data.muTroopsType = nType;
            data.muTroopsNum = nCount;
            Player.Troops.Add( data );
        }
    }

    /// <summary>
    /// 根据表格ID获取对象
    /// </summary>
    public static TroopsArchive GetTroopByTabID( uint tabID )
    {
        foreach( TroopsArchive Troop in Player.Troops )
        {
            // Compares against the type part of the table ID, so 1203 matches type 12 whatever its
            // level.
            if( Troop.muTroopsType == tabID / 100 )
            {
                return Troop;
            }
        }
        return null;
    }


    /// <summary>
    /// 根据表格ID获取类型ID
    /// </summary>
    public static  uint  GetTroopTypeByTabID( uint tabID )
    {
        return tabID / 100;
    }

    public static uint GetTroopsLvByTabID(uint nTabID)
    {
        uint nOrgType = nTabID / 100;
        return GetTroopsLv(nOrgType);
    }

    public static uint GetTroopsLv(uint nOrgType)
    {
        // Resolves the type to a tech ID through TroopsTechMapField. When either the map row or
        // the TechOpenUpField row is missing, it logs an error and returns uint.MaxValue.
        TroopsTechMapField TroopMapTec = Table<TroopsTechMapField>.GetField(nOrgType);

        if (null == TroopMapTec)
        {
            Debug.LogError("[TroopInterface][GetTroopsLv] troop-tec is not a pair, nOrgType=" + nOrgType);
            return uint.MaxValue;
        }

        int TecId = TroopMapTec.mTecID;

        TechOpenUpField TechOpenUp = Table<TechOpenUpField>.GetField(TecId);
        if (TechOpenUp == null)
        {
            Debug.LogError("[TroopInterface][GetTroopsLv] Tec Open Table Config Error, No Tec :" + TecId);
            return uint.MaxValue;
        }

        uint TecLevel = 0;
        TechnologyArchive TecInfo = TecInterface.GetTechnologyArchive(TecId);
        // A player without an archive for this tech is treated as level 1.
        if (TecInfo == null)
        {
            TecLevel = 1;
        }
        else
        {
            TecLevel = TecInfo.muTechnologyLevel;
        }
        return TecLevel;
    }

    // 获取部队ID
    public static  uint  GetTabIDByTroopType( uint nOrgType )
    {
        // Type 0, or a value Validatable rejects, yields 0, which differs from the uint.MaxValue
        // returned for table errors.
        if( Validatable.IsValid( nOrgType ) && nOrgType > 0 )
        {
            TroopsTechMapField TroopMapTec = Table<TroopsTechMapField>.GetField( nOrgType );
            if( null == TroopMapTec )
            {
                Debug.LogError( "troop-tec is not a pair, nOrgType=" + nOrgType );
                return uint.MaxValue;
            }

            int TecId = TroopMapTec.mTecID;

            TechOpenUpField TechOpenUp = Table<TechOpenUpField>.GetField( TecId );
            if( TechOpenUp == null )
            {
                Debug.LogError( "Tec Open Table Config Error, No Tec :" + TecId );
                return uint.MaxValue;
            }


            uint TecLevel = 0;
            TechnologyArchive TecInfo = TecInterface.GetTechnologyArchive( TecId );
            if( TecInfo == null ) {
                TecLevel = 1;
            }
            else
            {
                TecLevel = TecInfo.muTechnologyLevel;
            }

            // Example: type 12 with tech level 3 gives 12 * 100 + 3 = 1203.
            uint TabID = nOrgType * 100 + TecLevel;

            return TabID;
        }

        return 0;

    }


    /// <summary>
    /// 获取全部部队容量
    /// </summary>
    /// <returns></returns>
    public static int GetAllTroopVolume()
    {
        int nTotalVolume = 0;
        foreach( TroopsArchive Arch in Player.Troops )
        {
            // Each record's current table ID selects its ship row, so per-unit capacity follows
            // the tech level; the volume is mStarHingCoint times the count, cast to int.
            ChildShipField ShipData = Table<ChildShipField>.GetField( GetTabIDByTroopType( Arch.muTroopsType ) );          
            nTotalVolume += ( int ) ( ShipData.mStarHingCoint * Arch.muTroopsNum );
        }

        return nTotalVolume;
    }

    /// <summary>
    /// 获取全部可收获兵容量
    /// </summary>
    /// <returns></returns>
    public static int GetGainTroopVolume()
    {
        int nTotalGainVolume = 0;

        foreach( BuildingProduceArchive BuildArch in Player.BuildProduce )
        {
            // Only TroopMake buildings count; each mGain entry adds its count times the
            // mStarHingCoint of its type's current table ID.
            if( BuildArch.GetCtrlType() == BuildFunCtrlEnum.TroopMake )
            {
                //计算兵营的容量
                foreach(MakeProduce mProduce in BuildArch.mTroopData.mGain){
                    ChildShipField ShipData = Table<ChildShipField>.GetField( GetTabIDByTroopType( mProduce.mType ) );
                    nTotalGainVolume += ( int ) ( ShipData.mStarHingCoint * mProduce.mCount );
				}
            }
        }

        return nTotalGainVolume;
    }

    /// <summary>
    /// 获取全部制造中的兵容量
    /// </summary>
    /// <returns></returns>
    public static int GetProduceVolume()
    {
        int nTotalProduceVolume = 0;
        foreach( BuildingProduceArchive BuildArch in Player.BuildProduce )
        {
            // Same calculation as GetGainTroopVolume, but over the mProduce entries of TroopMake
            // buildings.
            if( BuildArch.GetCtrlType() == BuildFunCtrlEnum.TroopMake )
            {
                //计算兵营的容量
                foreach(MakeProduce mProduce in BuildArch.mTroopData.mProduce){
                    ChildShipField ShipData = Table<ChildShipField>.GetField( GetTabIDByTroopType( mProduce.mType ) );
                    nTotalProduceVolume += ( int ) ( ShipData.mStarHingCoint * mProduce.mCount );
                }
            }
        }

        return nTotalProduceVolume;
    }


    /// <summary>
    /// 获取全部容量
    /// 改为部队出生地的容量总和, 不是简单的兵营 + 中转站 
    /// </summary>
    /// <returns></returns>
    public static int GetAllTroopsStorage()
    {
        int nTotalVolume = 0;
        //兵营
        foreach( BuildingArchive Arch in HomeDataSource.BuildDataList )
        {
            // Every storage row whose mIndex equals the building's type adds its mMaxCount, so two
            // buildings of one type add twice and a type with no row adds nothing.
            foreach( TroopsStorageField StorgeData in Table<TroopsStorageField>.GetElemAt() )
            {
                if( StorgeData.mIndex == Arch.m_uBuildType )
                {
                    nTotalVolume += ( int ) StorgeData.mMaxCount;
                }
            }
        }

        return nTotalVolume;
    }

    /// <summary>
    /// 减少部队, 是否成功 
    /// </summary>
    public static bool DecreaseTroop( uint nType, uint nCount )
    {
        bool bVolume = false;
        // The loop ends at the first matching record, so no further iteration follows the removal
        // from Player.Troops.
        foreach( TroopsArchive Troop in Player.Troops )
        {
            if( Troop.muTroopsType == nType )
            {
                // Asking for more than the record holds empties and removes it, and the method
                // returns whether Remove succeeded; an exact match also removes the record.
                if( nCount > Troop.muTroopsNum )
                {
                    //出错, 数量不足
                    Troop.muTroopsNum = 0;
                    return Player.Troops.Remove( Troop );
                }
                Troop.muTroopsNum -= nCount;
                if( Troop.muTroopsNum == 0 )
                {//移除
                    Player.Troops.Remove( Troop );
                }
                bVolume = true;
                break;
            }
        }

        // At this point, false means no record of this type was found.
        if( !bVolume )
        {
            return false;
        }


        return true;
    }

    /// <summary>
    /// 获取部队数量
    /// </summary>
    public static uint GetTroopCount( uint nType )
    {
        // Returns the count of the first matching record, or 0 when the type is absent.
        foreach( TroopsArchive Troop in Player.Troops )
        {
            if( Troop.muTroopsType == nType )
            {
                return Troop.muTroopsNum;
            }
        }

        return 0;
    }

    /// <summary>
    /// 计算伤害的分支逻辑
    /// </summary>
    /// <returns></returns>
    public static int CalcBaseProp( BasePropertyType ePropertyType, int uShipID, int baseValue, TalentArchive Talent, uint[] propExp, TroopStrengthenDataEx pDataEx )
    {
        int RetDamage = baseValue;

        // The type is the ship ID with its level digits dropped; nLeadship is 1 for a main ship
        // listed in LeadShipField and 2 otherwise.
        int uOrgType = uShipID / 100;
        int nLeadship = 1;
        if( !GetIsMainShip( ( uint ) uShipID ) )
        {
            nLeadship = 2;
        }

        int defenceType = ( int ) ePropertyType;

        //天赋加成
        int nTalentAdd = TalentOperator.GetTalentRefixProperty( Talent, uOrgType, defenceType, nLeadship );

        //联盟科技
        nTalentAdd += Singleton<AlliancePropManager>.Ins.GetAllPropRefix( propExp, uOrgType, defenceType, nLeadship );

        //强化加成
        if( nLeadship == 2 )
        {
            // Strengthen bonuses apply only to non-main ships (nLeadship 2).
            nTalentAdd += ( int ) ShipOperate.GetStrengthenRefixProperty( ( uint ) uShipID, pDataEx, ( BasePropertyType ) defenceType );
        }

        // Adding 100 to the property type queries the percentage form of the same bonus; the first
        // pass collected flat additions.
        defenceType += 100;

        //天赋加成
        int nTalentAddPercent = TalentOperator.GetTalentRefixProperty( Talent, uOrgType, defenceType, nLeadship );

        //联盟科技
        nTalentAddPercent += Singleton<AlliancePropManager>.Ins.GetAllPropRefix( propExp, uOrgType, defenceType, nLeadship );

        //强化加成
        if( nLeadship == 2 )
        {
            nTalentAddPercent += ( int ) ShipOperate.GetStrengthenRefixProperty( ( uint ) uShipID, pDataEx, ( BasePropertyType ) defenceType );
        }

        //加入天赋加成百分比
        RetDamage = RetDamage + RetDamage * nTalentAddPercent / 100 + nTalentAdd;

        return RetDamage;

    }


    /// <summary>
    /// 是否是主舰
    /// </summary>
    /// <returns></returns>
    private static bool GetIsMainShip( uint nShipID )
    {
        int nLeadship = ( int ) nShipID;
        // The full ship ID is looked up, not the type, so a ship counts as main only when
        // LeadShipField has that exact row.
        if( !Table<LeadShipField>.IsHaveField( nLeadship ) )
            return false;

        return true;
    }


    public static bool CheckTroopOpen( uint nOrgType )
    {
        // A troop is open only when the map row and the TechOpenUpField row both exist and the
        // player holds an archive for the tech, whatever its level.
        TroopsTechMapField TroopMapTec = Table<TroopsTechMapField>.GetField( nOrgType );
        if (null == TroopMapTec)
        {
            return false;
        }

        int TecId = TroopMapTec.mTecID;

        TechOpenUpField TechOpenUp = Table<TechOpenUpField>.GetField(TecId);
        if (TechOpenUp == null)
        {
            return false;
        }
        TechnologyArchive TecInfo = TecInterface.GetTechnologyArchive(TecId);
        if (TecInfo == null)
        {
            return false;
        }

        return true;
    }

}
