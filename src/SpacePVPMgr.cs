/// <summary>
/// Singleton that holds space PvP data received from server messages. SetSimpleData stores the
/// player array and drops the deploy-ID dictionary. PlayerDataDic then rebuilds that dictionary
/// lazily from the first PlayerCount array entries. Detail replies update the matching array entry
/// by GUID. DefeatPlayer records the enemy level, grants the level's award, removes the player and
/// fires OnSpacePvp_Del. Requests go out as CGSpacePVP with type 0 for the base list and type 1 for
/// one player's detail; UpdateCheck and NeedUpdate decide when the daily refresh is due.
/// </summary>
public class SpacePVPMgr
{
    // 数据
    private GCSpacePVPMsgBody mMsgData;
    /// <summary>
    /// Set true by SetSimpleData and reset by Clear; the setter lets callers change it directly.
    /// </summary>
    private bool mMsgDataReady = false;
    private SpacePVPDic mPlayerDic = null;

    private int mEnemyLevel;
    // constructor
    public SpacePVPMgr()
    {
        Clear();
    }

    // 对象
    private static SpacePVPMgr mInstance = null;
    /// <summary>
    /// Created on first access; CleanUp discards it, so the next access builds a new empty manager.
    /// </summary>
    public static SpacePVPMgr Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new SpacePVPMgr();
            }
            return mInstance;
        }
    }
    public static void CleanUp()
    {
        mInstance = null;
    }

    /// <summary>
    /// The emptied dictionary stays non-null, so PlayerDataDic does not rebuild it until
    /// SetSimpleData sets it to null.
    /// </summary>
    private void Clear()
    {
        if (mMsgData != null)
        {
            mMsgData.Clear();
        }
        mMsgData = new GCSpacePVPMsgBody();
        mMsgDataReady = false;
        if (mPlayerDic != null)
        {
            mPlayerDic.Clear();
        }
    }
    public bool DataReady
    {
        get { return mMsgDataReady; }
        set { mMsgDataReady = value; }
    }
    public SpacePVPSimpleData GetSimplePlayerByDeployID(uint deployID)
    {
        if (PlayerDataDic.ContainsKey(deployID))
        {
            return PlayerDataDic[deployID];
        }
        return null;
    }
    public SpacePVPSimpleData GetSimplePlayerByGUID(uint mGUID)
    {
        // Linear scan that skips null entries and GUID 0, so a GUID of 0 never matches.
        for (int i = 0; i < PlayerCount; i++)
        {
            if (mMsgData.m_SimpleData[i] == null)
            {
                continue;
            }
            if (mMsgData.m_SimpleData[i].uPlayerGUID == 0)
            {
                continue;
            }
            if (mMsgData.m_SimpleData[i].uPlayerGUID == mGUID)
            {
                return mMsgData.m_SimpleData[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Only the array reference is taken from the incoming message. Setting the dictionary to null
    /// makes the next PlayerDataDic read rebuild it from the new array.
    /// </summary>
    public void SetSimpleData(GCSpacePVPMsgBody mData)
    {
        if (mPlayerDic != null)
        {
            mPlayerDic.Clear();
        }
        mPlayerDic = null;

        mMsgDataReady = true;
        mMsgData.m_SimpleData = mData.m_SimpleData;
    }
    /// <summary>
    /// Builds a new, uncached dictionary from the first 32 entries, keeping only those with a
    /// nonzero GUID.
    /// </summary>
    public SpacePVPDic CreateNewAllPlayerDatas()
    {
        SpacePVPDic newDic = new SpacePVPDic();

        for (int i = 0; i < 32; i++)
        {
            if (mMsgData.m_SimpleData[i] == null)
            {
                continue;
            }
            if (mMsgData.m_SimpleData[i].uPlayerGUID > 0)
            {
                newDic.Add(mMsgData.m_SimpleData[i].m_DeployID, mMsgData.m_SimpleData[i]);
            }
        }
        return newDic;
    }


    public SpacePVPDic PlayerDataDic
    {
        get
        {
            if (mPlayerDic == null)
            {
                ReloadPlayerDic();
            }
            return mPlayerDic;
        }
    }
    public int PlayerCount
    {
        get {
            // For example, begin 100 and end 130 give 30 entries to scan.
            int playercount = (int)(GameConfigField.GetValue(GameConfigKeys.SpacePvp_DeployID_End)
                - GameConfigField.GetValue(GameConfigKeys.SpacePvp_DeployID_Begin));
            return playercount;
        }
    }
    public int EnemyLevel
    {
        get { return mEnemyLevel; }
        set { mEnemyLevel = value; }
    }
	private void ReloadPlayerDic(){
        if (mPlayerDic != null)
        {
            mPlayerDic.Clear();
        }
        else
        {
            mPlayerDic = new SpacePVPDic();
        }
        for (int i = 0; i < PlayerCount; i++)
        {
            if (mMsgData.m_SimpleData[i] == null)
            {
                continue;
            }
            // Entries without a positive deploy ID are left out of the dictionary.
            if (mMsgData.m_SimpleData[i].m_DeployID <= 0)
            {
                continue;
            }
            mPlayerDic.Add(mMsgData.m_SimpleData[i].m_DeployID, mMsgData.m_SimpleData[i]);
        }
    }
    /// <summary>
    /// Removes the deploy ID from the dictionary and replaces every array entry with that ID by a
    /// new SpacePVPSimpleData.
    /// </summary>
    private void DelPlayerDicAtDeploy(uint nDeploy)
    {
        if (PlayerDataDic.ContainsKey(nDeploy))
        {
            PlayerDataDic.Remove(nDeploy);
            for (int i = 0; i < PlayerCount; i++)
            {
                if (mMsgData.m_SimpleData[i] == null)
                {
                    continue;
                }
                if (mMsgData.m_SimpleData[i].m_DeployID == nDeploy)
                {
                    mMsgData.m_SimpleData[i] = new SpacePVPSimpleData();
                }
            }
        }
    }

    public void SetPlayerDetailData(GCSpacePVPMsgBody mData)
    {
        mMsgData.m_ArenaDetailData = mData.m_ArenaDetailData;

        SpacePVPSimpleData spd = GetSimplePlayerByGUID(mData.m_ArenaDetailData.mGUID);
        if (spd != null)
        {
            ArenaStruct detailData = mMsgData.m_ArenaDetailData;
            spd.m_BattleForce = detailData.mBattleValue;
            spd.m_Level = detailData.mLevel;
            // The main ship ID is the enemy data ID stored at the main ship index of the detail's
            // body list.
            spd.m_MainShipTabID = detailData.mPvpBattleData.mBodys.m_EnemyDataID[detailData.mPvpBattleData.mBodys.m_MainShipIndex];
        }
    }
    public ArenaStruct GetCurrentDetailData()
    {
        return mMsgData.m_ArenaDetailData;
    }
    public void RequestBasePlayerInfo()
    {
        // Advances the stored day when a refresh is due; the result is not used here.
        UpdateCheck();
        CGSpacePVP req = new CGSpacePVP();
        req.MsgBody.muType = 0;
        Player.SendMessage(req);
    }
    public void BasePlayerInfoReady()
    {
        if (SpaceFlight.IsSpaceScene)
        {
            SpaceFlight.SpacePlayerReady();
        }
    }
    public void DefeatPlayer(uint nDeploy)
    {
        
        // Level and award both read the entry before DelPlayerDicAtDeploy removes it, so this
        // order must be kept.
        EnemyLevel = GetSimplePlayerByDeployID(nDeploy).m_Level;
        AddAward(nDeploy);
        DelPlayerDicAtDeploy(nDeploy);
        EventMgr.FireEvent(EventEnum.OnSpacePvp_Del, nDeploy);
    }
    private void AddAward(uint nDeploy)
    {
        SpacePVPSimpleData pData=GetSimplePlayerByDeployID(nDeploy);
        int nLevel = pData.m_Level;
        SpacePvpAwardField awardData = Table<SpacePvpAwardField>.GetField(nLevel);

        CostAndGetTipDataList tips = new CostAndGetTipDataList();
        tips.Clear();

        // The money array index is the currency type, so m_Money[2] is the amount of currency type
        // 2.
        for (int i = 0; i < awardData.m_Money.Length; ++i)
        {
            Player.PlayerBase.AddCurrency((CurrencyType)i, (uint)awardData.m_Money[i]);
            tips.AddMoney((CurrencyType)i, (uint)awardData.m_Money[i]);
        }
        int ItemID = awardData.m_ItemID;
        if (ItemID > 0)
        {
            int nCount = awardData.m_ItemCount;

            //道具飘字
            if (ItemOperate.AddNewItem((uint)ItemID, (uint)nCount))
            {
                tips.AddItem((int)ItemID, (uint)nCount);
            }

        }
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_PvpSpaceAward, tips);
    }
    public void RequestDetailData(uint nDeployID)
    {
        if (nDeployID < 0)
        {
            return;
        }
        string str = StrDicField.GetStr(STRDIC_TYPE.SpacePvp_RequiringPlayerInfo);
        WaitUpdate.ShowWaitUpdate(str, 0, false, WaitUpdateType.Normal);

        // The index stays 0 when no entry among the first 32 matches the deploy ID.
        byte nIndex = 0;
        for (int i = 0; i < 32; i++)
        {
            if (mMsgData.m_SimpleData[i] == null)
            {
                continue;
            }
            if (mMsgData.m_SimpleData[i].m_DeployID == nDeployID)
            {
                nIndex = (byte)i;
                break;
            }
        }
        CGSpacePVP req = new CGSpacePVP();
        req.MsgBody.muType = 1;
        req.MsgBody.muPlayerIndex = nIndex;
        Player.SendMessage(req);
    }
    public void PlayerDetailDataReady()
    {
        // Hiding the dialog first makes ShowUI open it again with the new detail data.
        if((UnityEngine.GameObject)UIMgr.GetInstence().GetUIObject(PathConfig.PlayerDialog)!=null)
          UIMgr.GetInstence().HideUI(PathConfig.PlayerDialog);
        UIMgr.GetInstence().ShowUI(PathConfig.PlayerDialog);
    }

    /// <summary>
    /// Starts at 0, so the first check at or after the refresh hour returns true.
    /// </summary>
    private uint nOldDayCount;
    public bool UpdateCheck()
    {
        uint uTime = Player.GetCurServerTime();
        bool bResut = NeedUpdate(uTime);
        if (bResut)
        {
            nOldDayCount = (uint)GameTool.GetDayCount(uTime);

          }
        return bResut;
    }
    public bool NeedUpdate(uint curTime)
    {
        uint day = (uint)GameTool.GetDayCount(curTime);
        System.DateTime pNew = GameTool.ConvertTime(curTime, Player.GetCurServerTimeZone());
        uint oClock = GameConfigField.GetValue(GameConfigKeys.SpacePvpFreshTime);
        // With a refresh hour of 5, a later day count and a server-local hour of 5 or more return
        // true. Before 5 the result stays false even on a new day.
        if (nOldDayCount < day && pNew.Hour >= oClock)
        {
            return true;
        }
        return false;
    }

}
