/*
 * Keeps static, process-wide alliance state: the local player's AllianceData, a list of other
 * alliances' base records with a parallel list of their leaders, and the set of alliance IDs the
 * player has applied to. Server results arrive through SetAllianceBaseData and SetAllianceData.
 * Each takes either a full replacement (page 0) or a later page merged by position, then refreshes
 * or opens the alliance UI. SetAlliance installs the player's own alliance and mirrors its record
 * and leader into the other-alliance lists, and ClearAllianceData reverses that. The rest handles
 * alliance creation, where items are checked and currency is charged or refunded, and the daily
 * gift request with its replies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AllianceManager
{
	/// <summary>
	/// All state is static, so constructing any instance wipes the shared data for every caller.
	/// </summary>
	public AllianceManager()
    {
        Clear();
    }

    /// <summary>
    /// Other alliances' records. SetAllianceBaseData's page merge writes this list and
    /// mAllianceLeader at the same indices, so the two stay aligned by position.
    /// </summary>
    static	List<AllianceBaseData>		mAllianceBaseData = new List<AllianceBaseData>();
    static	List<AllianceMemberBaseData>mAllianceLeader = new List<AllianceMemberBaseData>();
    /// <summary>
    /// Alliance IDs the player has applied to; only the keys are read, and AddApplyMap caps it at 5
    /// entries.
    /// </summary>
    static	Dictionary< uint, bool >	mApplyAll = new Dictionary< uint, bool >();
    static	AllianceData				mAllianceData = new AllianceData();
		/// <summary>
		/// Incremented by each SetAlliance and reset to 0 by Clear.
		/// </summary>
		public	static ushort				mAllianceCount = 0;

    public static void Clear()
    {
        mAllianceData.Clear();
        mAllianceBaseData.Clear();
        mAllianceLeader.Clear();
        mApplyAll.Clear();
		mAllianceCount = 0;
    }

    public static bool CheckCreateAlliance(int nIndex, string szName)
    {
        List<int> Type = new List<int>();
        List<int> Count = new List<int>();

        // Each cost row has two slots, and slots holding -1 are skipped. An item slot short of its
        // count fails at once, before anything is charged.
        AllianceField v = Table<AllianceField>.GetField( nIndex );

        for (int i = 0; i < 2; ++i)
        {
            if (v.mNeedItemID[i] != -1)
            {
                if (ItemOperate.GetItemNumByItemId((uint)v.mNeedItemID[i]) < v.mNeedItemCount[i])
                {
                    return false;
                }
            }

            if (v.mNeedMoneyType[i] != -1)
            {
                Type.Add( v.mNeedMoneyType[i] );
                Count.Add( v.mNeedMoneyCount[i] );
            }
        }

        AllianceCmg cmg = new AllianceCmg();
        cmg.mAllianceName = szName;
        cmg.nType = CurrencyLogicType.CULOGIC_CREATE_ALLIANCE;
        // With no currency cost the request completes directly through OnExOk(0); otherwise each
        // cost is added and CurrencyExProxy takes the charge. True is returned in both cases, so
        // it means the item check passed, not that the currency was paid.
        if ( Type.Count == 0 || Type.Count != Count.Count )
        {
            cmg.OnExOk(0);
        }
        else
        {
            for (int i = 0; i < Type.Count; ++i)
            {
                cmg.AddCost((CurrencyType)Type[i], (uint)Count[i]);
            }
            CurrencyExProxy.UseCurrency(cmg);
        }

        return true;
    }

    public static void DelCreateAllianceNeed(int nIndex)
    {
        AllianceField v = Table<AllianceField>.GetField( nIndex );
        for (int i = 0; i < 2; ++i)
        {
            if (v.mNeedItemID[i] != -1)
            {
                // Passes each required item ID and count from row nIndex to ModifyItemNum;
                // currency slots are not touched.
                ItemOperate.ModifyItemNum((uint)v.mNeedItemID[i], (uint)v.mNeedItemCount[i]);
            }
        }
    }

    public static void CancelUseCurrency()
    {
        // Always reads row 0, whatever row CheckCreateAlliance used. It adds back the items and
        // any currency slot with a positive count, then updates the home UI and sends the
        // create-alliance logic message.
        AllianceField v = Table<AllianceField>.GetField( 0 );

        for (int i = 0; i < 2; ++i)
        {
            if (v.mNeedItemID[i] != -1)
            {
                ItemArchive archive = new ItemArchive();
                archive.mItemId = (uint)v.mNeedItemID[i];
                archive.mItemNum = (uint)v.mNeedItemCount[i];
                ItemOperate.AddItem(archive);
            }

            if (v.mNeedMoneyType[i] != -1 && v.mNeedMoneyCount[i] > 0)
            {
                Player.PlayerBase.AddCurrency((CurrencyType)v.mNeedMoneyType[i], (uint)v.mNeedMoneyCount[i]);
            }
        }

        HomeUIBase.Update(HomeUIType.ERROR);

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_CREATE_ALLIANCE);
    }

    public	static	bool			CheckSelfInAlliance( bool bTips = true )
    {
        // Membership needs a nonzero alliance ID and the player found in the loaded data.
        // GetAllianceByPlayer accepts a filled self entry, so that alone passes. bTips only
        // controls the message.
        if (Player.PlayerBase.muAllianceID == 0)
        {
            if ( bTips ) CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return false;
        }
        else
        {
            if ( GetAllianceData().GetAllianceByPlayer( Player.PlayerBase.muGUID ) == null )
            {
                if (bTips) CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
                return false;
            }
        }
        return true;
    }

    public	static	AllianceBaseData	GetAllianceBaseData( uint uID )
    {
        foreach( AllianceBaseData v in mAllianceBaseData )
        {
            if ( v.m_AllianceID == uID )
            {
                return v;
            }
        }

        return	null;
    }

    public	static	AllianceBaseData	GetAllianceBaseDataByIndex( int nIndex )
    {
        if ( mAllianceBaseData.Count > nIndex && nIndex >= 0 )
        {
            return	mAllianceBaseData[nIndex];
        }

        return	null;
    }


    public	static	void				SetAlliance( AllianceData rData )
    {
        // The current object is cleared before the reference is swapped, so rData must be a
        // different object from GetAllianceData(), or it would be emptied first.
        mAllianceData.Clear();
        mAllianceData = rData;
        Player.PlayerBase.muAllianceID = rData.m_AllianceBaseData.GetAllianceID();

        // Pending applications raise the new-trends flag; the flag is not lowered when there are
        // none.
        if ( rData.mApplyMap.Count > 0 )
        {
            AllianceMsg.mbNewTrends = true;
        }

		mAllianceCount ++;

        // The player's own alliance also goes into the other-alliance lists, and ClearAllianceData
        // removes it by ID.
        AddOtherAllianceBaseData( rData );
    }

    public	static	void				ClearAllianceData()
    {
        mApplyAll.Clear();
        mAllianceData.Clear();
        // Must run before the ID is zeroed, because it finds the entry by the player's current
        // alliance ID.
        DelOtherAllianceBaseData( Player.PlayerBase.muAllianceID );
        Player.PlayerBase.muAllianceID = 0;

        UnityEngine.GameObject obj = UIMgr.GetInstence().GetUIObject( PathConfig.AllianceUIPath );
        // The flag reset and the sprite event happen only while the alliance UI object exists.
        if ( null != obj )
        {
            AllianceMsg.mbNewTrends = false;
            AllianceMsg.UpdateAllianceMse(0);
			
			EventMgr.FireEvent( EventEnum.OnUpdateAllianceSprite );
        }
    }

    public	static	AllianceData		GetAllianceData()
    {
        return	mAllianceData;
    }

    public	static	void				SetAllianceBaseData( List<AllianceBaseData> mData, List<AllianceMemberBaseData> mLeader, Dictionary< uint, bool > mApp, bool bShowUI, byte uNum )
    {
        // Page 0 adopts each list by reference, and only when it is nonempty, so an empty list
        // keeps the previous data.
        if ( uNum == 0 )
        {
            if ( mData.Count > 0 )
            {
                mAllianceBaseData = mData;
            }

            if ( mLeader.Count > 0 )
            {
                mAllianceLeader = mLeader;
            }
        }
        else
        {
            if ( mData.Count > 0 && mLeader.Count > 0 )
            {
                // Later pages cover 15 slots: for uNum 2, nBegin is 30 and nEnd 44. From uNum 17,
                // nBegin reaches 255 and the method returns, skipping the apply-set update and UI
                // refresh below.
                int nBegin = uNum * 15;
                int nEnd = nBegin + 15 - 1;

                if ( nBegin < 0 || nBegin >= 255 )
                {
                    return;
                }

                if ( nEnd >= 256 )
                {
                    nEnd = 255;
                }

                // nIndex walks mData and mLeader together; once either runs out, the remaining
                // slots keep their old entries.
                int nIndex = 0;

                // If the stored list reaches nEnd, slots nBegin..nEnd are overwritten in place.
                // Otherwise slots from nBegin to the end are overwritten and the rest is appended.
                // With 35 stored and page 2, slots 30 to 34 take mData[0..4] and mData[5] onward
                // go to the end. If the list is shorter than nBegin, the whole page is appended at
                // the current end.
                if ( mAllianceBaseData.Count > nEnd )
                {
                    for( int i = nBegin; i <= nEnd; ++i )
                    {
                        if ( mData.Count <= nIndex || mLeader.Count <= nIndex )
                        {
                            continue;
                        }

                        mAllianceBaseData[i] = mData[nIndex];
                        mAllianceLeader[i] = mLeader[nIndex];
                        nIndex++;
                    }
                }
                else
                {
                    for( int i = nBegin; i < mAllianceBaseData.Count; ++i )
                    {
                        if ( mData.Count <= nIndex || mLeader.Count <= nIndex )
                        {
                            continue;
                        }

                        mAllianceBaseData[i] = mData[nIndex];
                        mAllianceLeader[i] = mLeader[nIndex];
                        nIndex++;
                    }

                    for( int i = nIndex; i < mData.Count; ++i )
                    {
                        if ( mData.Count <= i || mLeader.Count <= i )
                        {
                            continue;
                        }

                        mAllianceBaseData.Add( mData[i] );
                        mAllianceLeader.Add( mLeader[i] );
                    }
                }
            }
        }

        // The apply set is replaced by reference on every call that gets past the page checks,
        // including page 0.
        mApplyAll = mApp;

        if ( !bShowUI )
        {
            return;
        }

        UnityEngine.GameObject obj = UIMgr.GetInstence().GetUIObject( PathConfig.AllianceUIPath );
        // A closed UI is opened rather than refreshed; an open one refreshes its base tab with the
        // page number.
        if ( null == obj )
        {
            UIMgr.GetInstence().ShowUI( PathConfig.AllianceUIPath );
        }
        else
        {
            obj.GetComponent<AllianceUI>().RefreshUI( AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_BASE, uNum );
        }
    }

    public	static	void				SetSurplusData( Dictionary< uint, AllianceBaseData > mData
        , Dictionary< uint, AllianceMemberBaseData > mLeader )
    {

    }

    public	static	void				SetSurplusData( Dictionary< uint, AllianceMemberBaseData > rMemberMapr)
    {

    }

    public	static	void				AddApplyMap( uint uID )
    {
        if ( !mApplyAll.ContainsKey( uID ) && mApplyAll.Count < 5 )
        {
            mApplyAll.Add( uID, true );

            EventArgEx v = new EventArgEx();
            v.Add( (object)false );
            v.Add( (object)uID );

            EventMgr.FireEvent( EventEnum.OnShowAllianceApplyBtn, v );
        }
    }

    public	static	void				ClearApplyMap( uint uID )
    {
        if ( mApplyAll.ContainsKey( uID ) )
        {
            mApplyAll.Remove( uID );

            EventArgEx v = new EventArgEx();
            v.Add( (object)true );
            v.Add( (object)uID );

            EventMgr.FireEvent( EventEnum.OnShowAllianceApplyBtn, v );
        }
    }

    public	static	void				SetAllianceTips( string szTips )
    {
        // The pending tip text in AllianceMsg is cleared on every call, even when the new text is
        // then dropped because no alliance is set or loaded.
        AllianceMsg.mszTips = string.Empty;

        if ( Player.PlayerBase.muAllianceID == 0 )
        {
            return;
        }

        if ( mAllianceData.IsHaveNull() )
        {
            return;
        }

        mAllianceData.m_AllianceBaseData.SetAllianceTips( szTips );

        UnityEngine.GameObject obj = UIMgr.GetInstence().GetUIObject( PathConfig.AllianceUIPath );
        if ( null != obj )
        {
            obj.GetComponent<AllianceUI>().UpdateSelfUI();
        }
    }

    public	static	void				SetAllianceData( AllianceBaseData rBaseData, List< AllianceMemberBaseData > rMemberMap, List< AllianceTrends > rTrendsList
        , Dictionary< uint, ApplyAlliance > rApplyMap, byte uIsApply, byte uNum )
    {
        // Page 0 takes the base record only if both its ID and creation time are nonzero, and
        // takes the member list by reference only when it is nonempty.
        if ( uNum == 0 )
        {
            if ( rBaseData.m_AllianceID != 0 && rBaseData.m_uCreateTime != 0 )
            {
                GetAllianceData().m_AllianceBaseData = rBaseData;
            }

            if ( rMemberMap.Count > 0 )
            {
                GetAllianceData().mMemberMap = rMemberMap;
            }
        }
        else
        {
            if ( rMemberMap.Count > 0 )
            {
                // The page number is the start index here, not multiplied by 15: uNum 15 gives
                // slots 15 to 29. From 99 the method returns early, skipping the trend, apply and
                // UI steps below. nEnd is clamped to 99, so uNum 90 covers 90 to 99.
                int nBegin = uNum;
                int nEnd = nBegin + 15 - 1;

                if ( nBegin < 0 || nBegin >= 99 )
                {
                    return;
                }

                if ( nEnd >= 100 )
                {
                    nEnd = 99;
                }

                int nIndex = 0;

                // Same merge as SetAllianceBaseData on the member list alone: overwrite in place
                // when the list reaches nEnd, otherwise overwrite to the end and append the rest.
                if ( GetAllianceData().mMemberMap.Count > nEnd )
                {
                    for( int i = nBegin; i <= nEnd; ++i )
                    {
                        if ( rMemberMap.Count <= nIndex )
                        {
                            continue;
                        }

                        GetAllianceData().mMemberMap[i] = rMemberMap[nIndex];

                        nIndex++;
                    }
                }
                else
                {
                    for( int i = nBegin; i < GetAllianceData().mMemberMap.Count; ++i )
                    {
                        if ( rMemberMap.Count <= nIndex )
                        {
                            continue;
                        }

                        GetAllianceData().mMemberMap[i] = rMemberMap[nIndex];

                        nIndex++;
                    }

                    for( int i = nIndex; i < rMemberMap.Count; ++i )
                    {
                        GetAllianceData().mMemberMap.Add( rMemberMap[i] );
                    }
                }
            }
        }

        if ( rTrendsList.Count > 0 )
        {
            // Clear empties the old list object itself before it is replaced, so any other holder
            // of that list sees it emptied.
            GetAllianceData().mTrendsList.Clear();
            GetAllianceData().mTrendsList = rTrendsList;
        }

        // uIsApply 0 drops all pending applications. A nonempty rApplyMap then replaces the map by
        // reference, so it wins when both apply.
        if ( uIsApply == 0 )
        {
            GetAllianceData().mApplyMap.Clear();
        }

        if ( rApplyMap.Count > 0 )
        {
            GetAllianceData().mApplyMap.Clear();
            GetAllianceData().mApplyMap = rApplyMap;
        }

        UnityEngine.GameObject obj = UIMgr.GetInstence().GetUIObject( PathConfig.AllianceUIPath );
        if ( null != obj )
        {
            obj.GetComponent<AllianceUI>().RefreshUI( AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER, uNum );
        }
        else
        {
            UIMgr.GetInstence().ShowUI( PathConfig.AllianceUIPath );
        }
    }

    public	static	List<AllianceBaseData>		GetOtherAllianceBaseData()
    {
        return	mAllianceBaseData;
    }

    public	static	List<AllianceMemberBaseData>GetOtherAllianceLeader()
    {
        return	mAllianceLeader;
    }

    public	static	void				DelOtherAllianceBaseData( uint uID )
    {
        // Each list drops only its first match. The break is needed because removing from a List
        // inside foreach makes the next iteration throw.
        foreach( AllianceBaseData v in mAllianceBaseData )
        {
            if ( v.m_AllianceID == uID )
            {
                mAllianceBaseData.Remove( v );
                break;
            }
        }

        foreach( AllianceMemberBaseData v in mAllianceLeader )
        {
            if ( v.m_AllianceID == uID )
            {
                mAllianceLeader.Remove( v );
                break;
            }
        }
    }

    public	static	Dictionary< uint, bool >	GetApplyAlliance()
    {
        return	mApplyAll;
    }

    /// <summary>
    /// Inserts or replaces this guild's base record and leader, matched by guild ID. With no type-0
    /// member loaded the stored leader is kept.
    /// </summary>
    public	static	void				AddOtherAllianceBaseData( AllianceData rData )
    {
        bool	bAdd = true;

        for( int i=0;i<mAllianceBaseData.Count; ++i )
        {
            if ( mAllianceBaseData[i].m_AllianceID == rData.m_AllianceBaseData.m_AllianceID )
            {
                mAllianceBaseData[i] = rData.m_AllianceBaseData;
                bAdd = false;
                break;
            }
        }

        if ( bAdd )
        {
            mAllianceBaseData.Add( rData.m_AllianceBaseData );
        }

        if ( rData.GetAllianceLeader() == null )
        {
            return;
        }

        bAdd = true;

        for( int i=0;i<mAllianceLeader.Count; ++i )
        {
            // The lists are matched by alliance ID here, not position, and the leader list is
            // skipped when no leader is found. Afterwards the indices of the two lists need not
            // line up.
            if ( mAllianceLeader[i].m_AllianceID == rData.m_AllianceBaseData.m_AllianceID )
            {
                mAllianceLeader[i] = rData.GetAllianceLeader();
                bAdd = false;
                break;
            }
        }

        if ( bAdd )
        {
            mAllianceLeader.Add( rData.GetAllianceLeader() );
        }
    }

    public	static	bool				IsHaveApplyList( uint uAllianceID )
    {
        return mApplyAll.ContainsKey( uAllianceID );
    }

    public	static	AllianceBaseData	GetOtherAllianceBaseDataByID(uint ID)
    {
        foreach( AllianceBaseData v in mAllianceBaseData )
        {
            if ( v.m_AllianceID == ID )
            {
                return	v;
            }
        }

        return	null;
    }

    public	static	AllianceBaseData	GetOtherAllianceBaseDataByIndex( int nIndex )
    {
        if ( nIndex >= 0 && mAllianceBaseData.Count > nIndex )
        {
            return	mAllianceBaseData[nIndex];
        }

        return	null;
    }

    /// <summary>
    /// String == is an exact ordinal, case-sensitive comparison.
    /// </summary>
    public	static	bool				IsHaveOtherAllianceName( string szName )
    {
        foreach( AllianceBaseData v in mAllianceBaseData )
        {
            if ( v.m_szAllianceName == szName )
            {
                return	true;
            }
        }

        return	false;
    }

    public static void TryGetDailyGift()
    {
        // Shows a wait overlay that DailyGiftSucess or DailyGiftFailed closes, then sends a
        // CGAlliance request with Type 25.
        WaitUpdate.ShowWaitUpdate( StrDicField.GetStr(STRDIC_TYPE.AllianceDailyAward_Reqiring), 0.0f, false, WaitUpdateType.Normal);
        Player.SendMessage(new CGAlliance() { Type = 25 });
    }

    public static void DailyGiftSucess(uint mDailyGiftValue)
    {
        WaitUpdate.CloseWaitUpdate();
        // Sets the daily-gift MD value to 1 and credits the currency locally. The tip, logic
        // message, event and floating-text tip follow.
        Player.PlayerBase.SetPlayerMD(GameMD.MD_ALN_DAILY_GIFT, 1);
        Player.PlayerBase.AddCurrency( CurrencyType.SENIORORE, mDailyGiftValue);
        string text = string.Format(StrDicField.GetStr(STRDIC_TYPE.AllianceDailyAward_Sucess), mDailyGiftValue.ToString());
        CommonTip.PushMsg(text);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ALLIANCE_DAILYGIFT);
        EventMgr.FireEvent(EventEnum.OnAllianceDailyGiftSucc);

        #region 飘字
        {
            CostAndGetTipDataList tGetList = new CostAndGetTipDataList();
            tGetList.Clear();
            tGetList.AddMoney(CurrencyType.SENIORORE, mDailyGiftValue);

            CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_AllianceDailyGift, tGetList);
        }
        #endregion 
    }

    public static void DailyGiftFailed()
    {
        WaitUpdate.CloseWaitUpdate();
        CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.AllianceDailyAward_Failed));
        EventMgr.FireEvent(EventEnum.OnAllianceDailyGiftFail);
    }
}
