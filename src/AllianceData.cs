/*
 * Holds the local player's view of one alliance: its base record, the member list, a list of
 * activity (trend) records, pending join applications keyed by GUID, and the player's own member
 * entry. Member lookups scan the list by GUID, but queries for the local player use mSelfMember
 * when it is filled. Appointing or removing a member edits the list and appends a trend record
 * stamped with server time. Several methods also refresh the open alliance UI or fire events, so
 * they expect the UI manager and player state to be available.
 */
using System;
using System.Collections.Generic;

public class AllianceData
{
    public List<AllianceTrends> mTrendsList = new List<AllianceTrends>();
    public AllianceBaseData m_AllianceBaseData = new AllianceBaseData();
    /// <summary>
    /// Pending join applications keyed by applicant GUID; AddApplyAlliance keeps at most one entry
    /// per key.
    /// </summary>
    public Dictionary<uint, ApplyAlliance> mApplyMap = new Dictionary<uint, ApplyAlliance>();
    /// <summary>
    /// Despite the name this is a list. Only AddAllianceMemberBaseData keeps GUIDs unique, while
    /// AllianceManager's paging writes entries by position.
    /// </summary>
    public List<AllianceMemberBaseData> mMemberMap = new List<AllianceMemberBaseData>();
    public AllianceMemberBaseData mSelfMember = new AllianceMemberBaseData();

    /// <summary>
    /// The fields already start empty; Clear also resets the inner base record and the self entry
    /// through their own Clear.
    /// </summary>
    public AllianceData()
    {
        Clear();
    }

    public	void	Clear()
    {
        m_AllianceBaseData.Clear();
        mMemberMap.Clear();
        mTrendsList.Clear();
        mApplyMap.Clear();
        mSelfMember.Clear();
    }

    public bool IsHaveNull()
    {
        // An alliance ID of 0 counts as no alliance loaded; AllianceManager.SetAllianceTips relies
        // on this to drop tips.
        if ( m_AllianceBaseData.GetAllianceID() == 0 ) return true;

        return false;
    }

    public uint GetAllianceID()
    {
        return m_AllianceBaseData.GetAllianceID();
    }

    public bool CHeckPlayerInAlliance( uint uGUID )
    {
        // Scans only the member list and ignores mSelfMember.
        foreach(AllianceMemberBaseData v in mMemberMap )
        {
            if ( v.m_uGUID == uGUID )
            {
                return true;
            }
        }

        return false;
    }

    public AllianceMemberBaseData GetAllianceLeader()
    {
        foreach( AllianceMemberBaseData Data in mMemberMap )
        {
            // Entries that report IsHaveNull are skipped. The first type-0 member in list order is
            // returned, so if there are several only the earliest counts.
            if ( Data.IsHaveNull() ) continue;

            if ( Data.GetMemberType() == 0 )
            {
                return Data;
            }
        }

        return	null;
    }

    /// <summary>
    /// Counts members of type 1; the byte counter wraps to 0 after 255.
    /// </summary>
    public byte GetAllianceLeader_FCount()
    {
        byte count = 0;

        foreach( AllianceMemberBaseData Data in mMemberMap )
        {
            if ( Data.IsHaveNull() ) continue;

            if ( Data.GetMemberType() == 1 )
            {
                count++;
            }
        }

        return count;
    }

    public AllianceMemberBaseData GetAllianceByPlayer( uint uGUID )
    {
        // For the local player a filled self entry wins, even if the list holds a different copy.
        // GetAllianceByPlayerEx below skips this shortcut and reads only the list.
        if ( uGUID == Player.PlayerBase.muGUID && !mSelfMember.IsHaveNull() )
        {
            return mSelfMember;
        }

        foreach( AllianceMemberBaseData Data in mMemberMap )
        {
            if ( Data.m_uGUID == uGUID )
            {
                   return Data;
            }
        }

        return	null;
    }

    public AllianceMemberBaseData GetAllianceByPlayerEx(uint uGUID)
    {
        foreach (AllianceMemberBaseData Data in mMemberMap)
        {
            if (Data.m_uGUID == uGUID)
            {
                return Data;
            }
        }

        return null;
    }

    public void AddAllianceMemberBaseData( AllianceMemberBaseData rData )
    {
        for( int i=0; i<mMemberMap.Count; ++i )
        {
            // An existing GUID is replaced in place and the count is left alone, so the base
            // record's count field rises only for new GUIDs.
            if ( mMemberMap[i].m_uGUID == rData.m_uGUID )
            {
                mMemberMap[i] = rData;
                return;
            }
        }

        mMemberMap.Add( rData );
        m_AllianceBaseData.m_uAllianceCount++;
    }

    public AllianceMemberType GetAllianceAppoint(uint uGUID)
    {
        if ( uGUID == Player.PlayerBase.muGUID && !mSelfMember.IsHaveNull() )
        {
            return (AllianceMemberType)mSelfMember.GetMemberType();
        }

        foreach( AllianceMemberBaseData Data in mMemberMap )
        {
            if ( Data.m_uGUID == uGUID )
            {
                return (AllianceMemberType)Data.GetMemberType();
            }
        }

        // ALLIANCE_ERROR means the GUID is neither the filled self entry nor in the list.
        return AllianceMemberType.ALLIANCE_ERROR;
    }

    public void SetAllianceAppoint(AllianceMemberType type, uint uGUID)
    {
        // The member type changes before the trend is built, and a trend is recorded only when the
        // member is found. The GUID reset and the event below run either way.
        AllianceMemberBaseData mTemp = GetAllianceByPlayer(uGUID);
        if ( mTemp != null )
        {
            mTemp.SetMemberType( (byte)type );

            AllianceTrends Data = new AllianceTrends();
            Data.m_GUID			= mTemp.m_uGUID;
            Data.m_szName		= mTemp.m_szName;
            Data.m_uHeadID		= mTemp.m_uHeadID;
            Data.m_uCommanderTabID = mTemp.m_uCommanderTabID;
            Data.m_uTime		= Player.GetCurServerTime();
            if ( type == AllianceMemberType.ALLIANCE_LEADER_F )
            {
                Data.m_uType		= 15;
            }
            else
            {
                // Other appointments name the actor. If the local entry's m_uType is 0, the local
                // player's name is used; otherwise the current leader's name is used. If a lookup
                // fails, m_szName keeps the target's name and m_szDisName stays unset.
                AllianceMemberBaseData mTemp1 = GetAllianceByPlayer( Player.PlayerBase.muGUID );
                if ( mTemp1 != null )
                {
                    if ( mTemp1.m_uType == 0 )
                    {
                        Data.m_szName		= Player.PlayerBase.mszName;
                        Data.m_szDisName	= mTemp.m_szName;
                    }
                    else
                    {
                        AllianceMemberBaseData mTemp2 = GetAllianceLeader();
                        if ( mTemp2 != null )
                        {
                            Data.m_szName		= mTemp2.m_szName;
                            Data.m_szDisName	= mTemp.m_szName;
                        }
                    }
                }

                Data.m_uType		= 14;
            }

            mTrendsList.Add( Data );
        }

        AllianceMsg.muPlayerGUID = 0;

        EventArgEx TempEx = new EventArgEx();
        TempEx.Add((object)uGUID);
        TempEx.Add((object)(byte)type);
        EventMgr.FireEvent(EventEnum.OnChengAllMemberType, TempEx);
    }

    public AllianceMemberBaseData GetAllianceAllMemberData( int nIndex )
    {
        if ( nIndex >= 0 && nIndex < mMemberMap.Count )
        {
            return mMemberMap[nIndex];
        }

        return	null;
    }

    public	void	DelPlayerAlliance( uint uGUID )
    {
        // Only the first matching member is handled. The break after Remove is required because
        // changing a List during foreach makes the next iteration throw.
        foreach( AllianceMemberBaseData v in mMemberMap )
        {
            if ( v.m_uGUID == uGUID )
            {
                AllianceTrends Data	= new AllianceTrends();
                Data.m_uType		= 13;
                Data.m_GUID			= v.m_uGUID;
                Data.m_szName		= v.m_szName;
                // Here m_szDisName takes the local player's name, while the removed member's name
                // goes into m_szName.
                Data.m_szDisName	= Player.PlayerBase.mszName;
                Data.m_uHeadID		= v.m_uHeadID;
                Data.m_uCommanderTabID=v.m_uCommanderTabID;
                Data.m_uTime		= Player.GetCurServerTime();

                mTrendsList.Add( Data );

                mMemberMap.Remove( v );
                m_AllianceBaseData.m_uAllianceCount--;

                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.DelAllianceMemberSucc).mStrContent);

                UnityEngine.GameObject obj = UIMgr.GetInstence().GetUIObject( PathConfig.AllianceUIPath );
                if ( null != obj )
                {
                    obj.GetComponent<AllianceUI>().DelChildUI( AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER, uGUID );
                }

                break;
            }
        }
    }

    public bool CheckPlayerInApply(uint uGUID)
    {
        return mApplyMap.ContainsKey(uGUID);
    }

    public void AddApplyAlliance( ApplyAlliance rApp )
    {
        // Any older entry named by GetDelGUID is removed first. If the GUID is already present,
        // the new application is ignored rather than replacing the stored one.
        if ( mApplyMap.ContainsKey( rApp.GetDelGUID() ) )
        {
            mApplyMap.Remove( rApp.GetDelGUID() );
        }

        if ( !mApplyMap.ContainsKey( rApp.GetGUID() ) )
        {
            mApplyMap.Add( rApp.GetGUID(), rApp );

            AllianceMsg.mbNewTrends = true;

            UnityEngine.GameObject obj = UIMgr.GetInstence().GetUIObject( PathConfig.AllianceUIPath );
            if ( null != obj )
            {
                obj.GetComponent<AllianceUI>().UpdateTendsCount( AllianceMsg.mbNewTrends );

                if ( obj.GetComponent<AllianceUI>().nTYPE == AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_TRENDS )
                {
                    obj.GetComponent<AllianceUI>().RefreshUI( AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_TRENDS, 0 );
                }
            }
            else
            {
                // With the alliance UI closed, BuildTrends is set alongside mbNewTrends and
                // nothing is refreshed.
                AllianceMsg.BuildTrends = true;
            }
        }
    }

    public void DelPlayerApply( uint uGUID )
    {
        if ( mApplyMap.ContainsKey( uGUID ) )
        {
            mApplyMap.Remove( uGUID );

            UnityEngine.GameObject obj = UIMgr.GetInstence().GetUIObject( PathConfig.AllianceUIPath );
            if ( null != obj )
            {
                obj.GetComponent<AllianceUI>().DelChildUI( AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_TRENDS, uGUID );
            }
        }
    }

    public void ClearMD()
    {
        // Calls SetPlayerParam for offsets 0 to 31 of the gift-box parameter block. It then sets
        // the donation type and time to 0 and fires the sprite event.
        for (int i = 0; i < 32; ++i)
        {
            Player.PlayerBase.SetPlayerParam(GameMD.MD_ALLIANCE_GIFTBOX_BEGIN.mIndex, i, 1, 0);
        }
		Player.PlayerBase.SetPlayerParam( GameMD.MD_ALLIANCE_DONATION_TYPE, 0 );
        Player.PlayerBase.SetPlayerParam(GameMD.MD_ALLIANCE_DONATION_TIME, 0);

        EventMgr.FireEvent( EventEnum.OnUpdateAllianceSprite );
    }
}
