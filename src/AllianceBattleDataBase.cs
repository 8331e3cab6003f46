/*
 * Keeps the client's alliance battle state in one shared, lazily created object. It holds the
 * latest section of each received GCAllianceBattleMsg packet, plus dictionaries keyed by GUID,
 * five team order slots, pages of recording records and ready flags. Load and Set methods copy one
 * packet section into mMsgData and rebuild the matching dictionary, while getters read either the
 * stored message or those dictionaries. Own team members are kept both in a dictionary and in the
 * message's member array, and RemoveTeamMateData updates both. Most enemy lookups scan the first
 * m_uCount entries of the enemy message. Star IDs are written back to Player.PlayerBase, and
 * attack counts are tracked locally against a maximum from the VIP table.
 */
using System.Collections.Generic;

/// <summary>
/// These named subclasses of the generic collections are used below; each Book is a list of pages
/// and each page a list of records, so a Book is indexed first by page number.
/// </summary>
public class ALNTeamDic : Dictionary<uint, AllCaptainBaseDataMsg> { }
public class ALNTeamMateDic : Dictionary<uint, ALNTeamMateData> { }
public class ALNRecInfoPage : List<AlnBatVideoBaseData> { }
public class ALNRecInfoBook : List<ALNRecInfoPage> { }
public class ALNRecDataPage : List<AlnBatVideoDataMsg> { }
public class ALNRecDataBook : List<ALNRecDataPage> { }
public class ALNAllianceBaseDic : Dictionary<uint, AlnBatAllBaseMsg> { }

public class AllianceBattleDataBase
{
    /// <summary>
    /// Created on the first read of Instance and replaced wholesale by Clear.
    /// </summary>
    private static AllianceBattleDataBase mInstance = null;

    public static AllianceBattleDataBase Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new AllianceBattleDataBase();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Swaps in a brand new instance, so later Instance reads see empty dictionaries, zeroed GUID
    /// slots, no recording pages and all flags false. References obtained earlier, including the
    /// object Clear was called on, keep the old data.
    /// </summary>
    public void Clear()
    {
        if(mInstance != null)
        {
            mInstance = null;
        }
        mInstance = new AllianceBattleDataBase();
    }

    public void SetTeamDataDic(ALNTeamDic list)
    {
        mTeamDataDic = list;
    }

    /// <summary>
    /// Inserts or overwrites by the captain's base GUID, so adding the same GUID twice keeps only
    /// the newer message.
    /// </summary>
    public void AddTeamData(AllCaptainBaseDataMsg newData)
    {
        uint key = newData.m_BaseData.m_uGUID;
        if(mTeamDataDic.ContainsKey( key ))
        {
            mTeamDataDic[key] = newData;
        }
        else
        {
            mTeamDataDic.Add(key,newData);
        }
    }

    public void RemoveTeamData(uint key)
    {
        if(mTeamDataDic.ContainsKey(key))
        {
            mTeamDataDic.Remove(key);
        }
    }

    /// <summary>
    /// Returns null instead of throwing when the GUID is unknown.
    /// </summary>
    public AllCaptainBaseDataMsg GetTeamData(uint key)
    {
        if(mTeamDataDic.ContainsKey(key))
        {
            return mTeamDataDic[key];
        }
        return null;
    }

    public ALNTeamDic GetTeamDataDic()
    {
        return mTeamDataDic;
    }

    /// <summary>
    /// Returns the enumerator of the live dictionary, so adding or removing entries while it is in
    /// use invalidates it.
    /// </summary>
    public ALNTeamDic.Enumerator GetTeamDicEmnumrator()
    {
        return mTeamDataDic.GetEnumerator();
    }

    public ALNTeamMateDic TeamMateDatas
    {
        get
        {
            return mTeamMateDataDic;
        }
    }

    /// <summary>
    /// Exposes the live five-slot array, so callers that write to it change the stored order
    /// directly.
    /// </summary>
    public uint[] TeamGUIDs
    {
        get
        {
            return mTeamGUID;
        }
    }

    /// <summary>
    /// 我的联盟主星
    /// </summary>
    public int AttackStarID
    {
        // Reads and writes m_nAttStarID of the stored all-captain message through the shared
        // instance rather than this object, so the value follows whatever LoadAllTeamInfo or
        // SetAllianceInfoData last stored.
        get
        {
            return AllianceBattleDataBase.Instance.GetAllTeamInfo().m_nAttStarID;
        }
        set
        {
            AllianceBattleDataBase.Instance.GetAllTeamInfo().m_nAttStarID = value;
        }
    }

    public bool TargetNoTeam
    {
        get { return mTargetNoTeam; }
        set { mTargetNoTeam = value; }
    }

    /// <summary>
    /// 捉对厮杀的个人赛是否结束
    /// </summary>
    public bool TeamBatCountEnd
    {
        get { return mTeamCountEnd; }
        set { mTeamCountEnd = value; }
    }

    /// <summary>
    /// 对手据点数据准备就绪
    /// </summary>
    public bool EnemyTeamReady
    {
        get { return mEnemyTeamReady; }
        set { mEnemyTeamReady = value; }
    }


    ///此以下为新版的数据

    /// <summary>
    /// 获取联盟战自己的信息
    /// </summary>
    /// <returns>已有</returns>
    public ALNAllTeamData GetALNAllTeamData()
    {
        return mMsgData.m_ALNAllTeamData;
    }

    /// <summary>
    /// 通过队长GUID获取敌方队伍信息
    /// </summary>
    /// <param name="nGUID">队长GUID</param>
    /// <returns></returns>
    public AlnBatEnemy GetEnemyTeamByGUID(uint nGUID)
    {
        // Searches only the first m_uCount array entries and the first captain match wins; null
        // when none matches.
        for (int i = 0; i < mMsgData.m_AlnBatEnemyTeamDataMsg.m_uCount; i++)
        {
            if(mMsgData.m_AlnBatEnemyTeamDataMsg.m_AlnBatEnemy[i].m_ALNAllTeamData.m_uCaptainGUID == nGUID )
            {
                return mMsgData.m_AlnBatEnemyTeamDataMsg.m_AlnBatEnemy[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 通过队员GUID获取敌方队伍信息
    /// </summary>
    /// <param name="nGUID">队员GUID</param>
    /// <returns></returns>
    public AlnBatEnemy GetEnemyTeamByMemberGUID(uint nGUID)
    {
        for (int i = 0; i < mMsgData.m_AlnBatEnemyTeamDataMsg.m_uCount; i++)
        {
            AlnBatEnemy data = mMsgData.m_AlnBatEnemyTeamDataMsg.m_AlnBatEnemy[i];
            if (data == null)
            {
                continue;
            }

            foreach (ALNTeamMateData teamMateData in data.m_ALNAllTeamData.m_ALNTeamMateData)
            {
                if (teamMateData == null)
                    continue;
                if (teamMateData.m_ALNTeamBaseData.m_uGUID == nGUID)
                {
                    // Resolves the team again by its captain GUID, so the returned entry is the
                    // first listed enemy whose captain matches.
                    return GetEnemyTeamByGUID(data.m_ALNAllTeamData.m_uCaptainGUID);
                }
            }
        }
        return null;
    }

    public void SetTeamMateDic(ALNTeamMateDic  newDic)
    {
        mTeamMateDataDic = newDic;
    }

    /// <summary>
    /// Inserts or overwrites by member GUID, so a repeated GUID keeps only the newest data.
    /// </summary>
    public void AddTeamMateData(ALNTeamMateData newData)
    {
        uint guid = newData.m_ALNTeamBaseData.m_uGUID;
        if (mTeamMateDataDic.ContainsKey(guid))
        {
            mTeamMateDataDic[guid] = newData;
        }
        else
        {
            mTeamMateDataDic.Add(guid, newData);
        }
    }

    public void RemoveTeamMateData(uint guid)
    {
        if (mTeamMateDataDic.ContainsKey(guid))
        {
            mTeamMateDataDic.Remove(guid);
        }

        // Also nulls every matching slot of the stored member array without shrinking it, so
        // lookups over that array, which skip null slots, no longer find the member.
        ALNTeamMateData[] mateDatas = mMsgData.m_ALNAllTeamData.m_ALNTeamMateData;
        for (int i = 0; i < mateDatas.Length; i++)
        {
            if (mateDatas[i] == null)
                continue;
            if (mateDatas[i].m_ALNTeamBaseData.m_uGUID == guid)
            {
                mateDatas[i] = null;
            }
        }
    }

    public ALNTeamMateDic.Enumerator GetTeamMateEnum()
    {
        return mTeamMateDataDic.GetEnumerator();
    }

    public void SetTeamGUID(int pos, uint guid)
    {
        // Positions 0 to 4 match the five slots of mTeamGUID; any other position is ignored
        // silently.
        if (pos < 0 || pos > 4)
        {
            return;
        }
        mTeamGUID[pos] = guid;
    }

    public void SetFullTeamGUID(uint[] guidArray)
    {
        // The source must fit in five slots, because Array.CopyTo throws when the destination is
        // too short; a shorter array overwrites only the leading slots and leaves the rest as they
        // were.
        guidArray.CopyTo(mTeamGUID,0);
    }

    public void SwapTeamGUID(int posA, int posB)
    {
        // If either position is out of range the swap does nothing; e.g. swapping 0 and 4
        // exchanges the first and last slots.
        if (posA < 0 || posA > 4)
        {
            return;
        }
        if (posB < 0 || posB > 4)
        {
            return;
        }

        uint temp = mTeamGUID[posA];
        mTeamGUID[posA] = mTeamGUID[posB];
        mTeamGUID[posB] = temp;
    }

    public AttrValue[] GetBattleEye()
    {
        return mMsgData.m_ALNAllTeamData.m_CommanderArchive.mBattleEyeAttr;
    }

    public ShipMemory GetShipMemory(uint guid)
    {
        // Null when the GUID is not in the own-team dictionary.
        if(mTeamMateDataDic.ContainsKey(guid))
        {
            return mTeamMateDataDic[guid].m_ShipMemory.m_ShipMemory;
        }
        return null;
    }
    
    public uint[] GetCurrentStar()
    {
        List<uint> listRet = new List<uint>();
        int[] currentStar = Player.PlayerBase.mStarID;
        // Keeps only positive star IDs in their original order; e.g. {0, 12, -3, 7} gives {12, 7}.
        foreach(int starID in currentStar)
        {
            if(starID>0)
            {
                listRet.Add((uint)starID);
            }
        }
        return listRet.ToArray();
    }
    /// <summary>
    /// 加载所有队伍的信息
    /// </summary>
    /// <param name="mPacket">收到的包</param>
    public void LoadAllTeamInfo(GCAllianceBattleMsg mPacket)
    {
        // Replaces the stored captain list and rebuilds the dictionary from the first m_uCount
        // entries; a GUID repeated in the packet makes Dictionary.Add throw.
        mMsgData.m_AllianceAllCaptainMsg = mPacket.m_AllianceAllCaptainMsg;
        mTeamDataDic.Clear();

        int _count = mPacket.m_AllianceAllCaptainMsg.m_uCount;
        for (int i = 0; i < _count; i++)
        {
            AllCaptainBaseDataMsg field = mPacket.m_AllianceAllCaptainMsg.m_AllCaptainBaseDataMsg[i];

            mTeamDataDic.Add(field.m_BaseData.m_uGUID, field);
        }

        // Runs the award check each time the captain list is loaded, after the dictionary refill
        // is complete.
        ActivityUI_AwardsLogic.Instance().CheckAllianceBattleAwardData();
    }

    /// <summary>
    /// 获取当前所有队伍信息
    /// </summary>
    /// <returns>已有</returns>
    public AllianceAllCaptainMsg GetAllTeamInfo()
    {
        return mMsgData.m_AllianceAllCaptainMsg;
    }

    /// <summary>
    /// 加载当前队伍成员信息
    /// </summary>
    /// <param name="mPacket"></param>
    public void LoadAllTeamMember(GCAllianceBattleMsg mPacket)
    {
        // Null member slots are skipped and duplicate member GUIDs make Add throw; the ready flag
        // below is set only once the dictionary is complete.
        mMsgData.m_ALNAllTeamData = mPacket.m_ALNAllTeamData;
        mTeamMateDataDic.Clear();

        foreach (ALNTeamMateData field in mPacket.m_ALNAllTeamData.m_ALNTeamMateData)
        {
            if (field == null)
                continue;
            mTeamMateDataDic.Add(field.m_ALNTeamBaseData.m_uGUID, field);
        }

        // ALN 要知道自己队伍什么时候准备好
        mSelfTeamReady = true;
    }

    /// <summary>
    /// 获取当前队伍成员信息
    /// </summary>
    /// <returns>已有</returns>
    public ALNAllTeamData GetAllTeamMember()
    {
        return mMsgData.m_ALNAllTeamData;
    }

    /// <summary>
    /// 根据GUID得到队员信息
    /// </summary>
    /// <param name="nGUID"></param>
    /// <returns>已有</returns>
    public ALNTeamMateData GetTeamMemberInfo(uint nGUID)
    {
        // Searches the stored member array, not the dictionary, so an entry added only through
        // AddTeamMateData is not found here.
        foreach (ALNTeamMateData field in mMsgData.m_ALNAllTeamData.m_ALNTeamMateData)
        {
            if (field == null)
                continue;
            if (field.m_ALNTeamBaseData.m_uGUID == nGUID)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// 获取当前队伍军团长信息
    /// </summary>
    /// <returns>已有</returns>
    public CommanderArchive GetCurTeamCommander()
    {
        return mMsgData.m_ALNAllTeamData.m_CommanderArchive;
    }

    /// <summary>
    /// 获取当前队伍信息
    /// </summary>
    public ALNAllTeamData GetCurrentTeamData()
    {
        return mMsgData.m_ALNAllTeamData;
    }

    /// <summary>
    /// 加载当前据点敌方队伍成员信息
    /// </summary>
    /// <param name="mPacket">NetWork</param>
    public void LoadAllEnemyTeamMember(GCAllianceBattleMsg mPacket)
    {
        mEnemyTeamMateDic.Clear();
        mMsgData.m_AlnBatEnemyTeamDataMsg = mPacket.m_AlnBatEnemyTeamDataMsg;

        // ALN 要知道对手队伍什么时候准备好
        mEnemyTeamReady = mMsgData.m_AlnBatEnemyTeamDataMsg.m_uCount > 0;
    }

    /// <summary>
    /// 获取当前敌方队伍信息
    /// </summary>
    /// <returns>已有</returns>
    public ALNAllTeamData GetEnemyTeam()
    {
        return mEnemyTeamData;
    }

    public AlnBatPveDataAll GetAlnBatPveDataAll { get { return mAlnBatPveDataAll; } set { mAlnBatPveDataAll = value; } }
    /// <summary>
    /// 获取我方队长的GUID
    /// </summary>
    /// <returns></returns>
    public uint GetTeamLeaderGUID()
    {
        return mMsgData.m_ALNAllTeamData.m_uCaptainGUID;
    }

    public uint GetETeamLeaderGUID()
    {
        return mEnemyTeamData.m_uCaptainGUID;
    }

    /// <summary>
    /// 获取敌方队伍的队员信息（通过队员GUID）
    /// </summary>
    /// <param name="nGUID">队员GUID</param>
    /// <returns>已有</returns>
    public ALNTeamMateData GetEnemyTeamMateByGUID(uint nGUID)
    {
        // Returns the first member with that GUID across all listed enemy teams, skipping null
        // teams and null slots.
        for (int i = 0; i < mMsgData.m_AlnBatEnemyTeamDataMsg.m_uCount; i++)
        {
            AlnBatEnemy data = mMsgData.m_AlnBatEnemyTeamDataMsg.m_AlnBatEnemy[i];
            if (data == null)
            {
                continue;
            }

            foreach (ALNTeamMateData teamMateData in data.m_ALNAllTeamData.m_ALNTeamMateData)
            {
                if (teamMateData == null)
                    continue;
                if (teamMateData.m_ALNTeamBaseData.m_uGUID == nGUID)
                {
                    return teamMateData;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 获取联盟战敌方（指定队长GUID的）队员的迭代器
    /// </summary>
    /// <param name="uCapGUID">队长GUID</param>
    /// <returns></returns>
    public IEnumerator<ALNTeamMateData> GetEnemyTeamMateEnum(uint uCapGUID)
    {

        // Null when no listed enemy team has that captain, so callers must check before MoveNext;
        // the array enumerator also yields null member slots.
        for (int i = 0; i < mMsgData.m_AlnBatEnemyTeamDataMsg.m_uCount; i++)
        {
            AlnBatEnemy data = mMsgData.m_AlnBatEnemyTeamDataMsg.m_AlnBatEnemy[i];
            if (data == null)
            {
                continue;
            }

            if(data.m_ALNAllTeamData.m_uCaptainGUID == uCapGUID )
            {
                return ((IEnumerable<ALNTeamMateData>)data.m_ALNAllTeamData.m_ALNTeamMateData).GetEnumerator();
            }
        }
        return null;
    }

    public IEnumerator<AlnBatEnemy> GetEnemyAllTeamEnum()
    {
        // Enumerates the whole array regardless of m_uCount, so it may yield null entries; the
        // result is null when the array itself is null.
        AlnBatEnemy[] enemyAll = mMsgData.m_AlnBatEnemyTeamDataMsg.m_AlnBatEnemy;
        if (enemyAll != null)
        {
            return ((IEnumerable<AlnBatEnemy>)enemyAll).GetEnumerator();
        }
        return null;
    }

    /// <summary>
    /// 获取敌方军团长信息
    /// </summary>
    /// <returns>已有</returns>
    public CommanderArchive GetEnemyCommander()
    {
        return mEnemyTeamData.m_CommanderArchive;
    }


    /// <summary>
    /// 获取当前据点信息
    /// </summary>
    /// <returns>已有</returns>
    public AlnBatAllBaseMsg GetAllianceBaseInfo()
    {
        return mMsgData.m_AlnBatAllBaseMsg;
    }

    public uint GetCurLeaderGUID()
    {
        return mMsgData.m_ALNAllTeamData.m_uCaptainGUID;
    }






    ///此以下为获取对手数据

    /// <summary>
    /// 获取联盟战据点信息
    /// </summary>
    /// <param name="mPacket">NetWork</param>
    public void SetAllianceInfoData(GCAllianceBattleMsg mPacket)
    {
        mMsgData.m_AlnBatAllBaseMsg = mPacket.m_AlnBatAllBaseMsg;
        // Copies the base's attack star ID into the captain list, so AttackStarID reflects this
        // base afterwards; GetAllTeamInfo must already hold a message for the write to succeed.
        AllianceBattleDataBase.Instance.AttackStarID = mMsgData.m_AlnBatAllBaseMsg.m_uAttStarID;
    }

    public void LoadAllianceBaseRecord(GCAllianceBattleMsg mPacket)
    {
        mMsgData.m_AlnBatBaseVideoMsg = mPacket.m_AlnBatBaseVideoMsg;
        //加载（插入index）
        int index = mPacket.m_AlnBatBaseVideoMsg.m_AlnBatAskBaseVideoMsg.m_uIndex;
        ALNRecInfoPage page = new ALNRecInfoPage();
        // Insert shifts later pages up; e.g. with pages 0 and 1 stored, index 1 puts the new page
        // at 1 and moves the old page to 2. An index above the page count throws.
        mRecInfoBook.Insert(index, page);
        for (int i = 0; i < mPacket.m_AlnBatBaseVideoMsg.m_uCount; i++)
        {
            // Each record is copied into a new object, so the page does not share the packet's
            // instances.
            AlnBatVideoBaseData data = new AlnBatVideoBaseData();
            mPacket.m_AlnBatBaseVideoMsg.m_AlnBatVideoBaseData[i].CopyTo(data);
            page.Add(data);
        }
    }

    //当收到据点录像记录零包的时候，要调用这个接口，会得到一个list，里面是录像信息
    public ALNRecInfoPage GetRecordList(int nPage)
    {
        // Null for a page not yet loaded; a negative page number still reaches the indexer and
        // throws.
        if (nPage < mRecInfoBook.Count)
        {
            return mRecInfoBook[nPage];
        }
        return null;
    }

    /// <summary>
    /// 当前录像数量
    /// </summary>
    /// <returns></returns>
    public int GetRecBaseInfoCount()
    {
        return mMsgData.m_AlnBatBaseVideoMsg.m_uVideoCount;
    }

    public int GetCurPage()
    {
        return mMsgData.m_AlnBatBaseVideoMsg.m_AlnBatAskBaseVideoMsg.m_uIndex;
    }


    /// <summary>
    /// 根据所属ID取得联盟据点信息
    /// </summary>
    /// <param name="mTargetID"></param>
    /// <returns>已有</returns>
    public AlnBatAllBaseMsg GetAllianceInfoByStarID(uint mTargetID)
    {
        // A miss returns a new empty message that is not stored, so callers never get null here.
        if (!mAllianceBaseDic.ContainsKey(mTargetID))
            return new AlnBatAllBaseMsg();
        return mAllianceBaseDic[mTargetID];
    }


    public void AddAllianceInfoData(GCAllianceBattleMsg mPacket)
    {
        //ID 用 搜索的ID 不是 主星ID
        uint nBaseID = 0;
        // The key is the ID that the current scene recorded on click, so this must run after that
        // click; an existing entry under the same key is overwritten.
        if(SpaceFlight.IsSpaceScene)
        {
            nBaseID = SpaceFlight.ClickedID;
        }
        else
        {
            nBaseID = NavigateMap.ClickedID;
        }

        if (!mAllianceBaseDic.ContainsKey(nBaseID))
        {
            mAllianceBaseDic.Add(nBaseID, mPacket.m_AlnBatAllBaseMsg);
        }
        else
        {
            mAllianceBaseDic[nBaseID] = mPacket.m_AlnBatAllBaseMsg;
        }
    }

    /// <summary>
    /// 设置联盟战战报结果
    /// </summary>
    /// <param name="m_AlnBatBaseResMsg"></param>
    public void SetAllianceBattleResult(AlnBatBaseResMsg m_AlnBatBaseResMsg)
    {
        mMsgData.m_AlnBatBaseResMsg = m_AlnBatBaseResMsg;

        // Copies the result's star IDs over the player's list from index 0, so the player's array
        // must be at least as long, and then clears the attack star through the captain list.
        mMsgData.m_AlnBatBaseResMsg.m_nStarID.CopyTo(Player.PlayerBase.mStarID, 0);
        AttackStarID = 0;
    }

    /// <summary>
    /// 获取当前结果信息
    /// </summary>
    /// <returns>已有</returns>
    public AlnBatBaseResMsg GetAllianceBattleResult()
    {
        return mMsgData.m_AlnBatBaseResMsg;
    }

    /// <summary>
    /// 设置联盟战数据
    /// </summary>
    /// <param name="m_AlnBatBaseRankMsg"></param>
    public void SetAllianceRankData(AlnBatBaseRankMsg m_AlnBatBaseRankMsg)
    {
        mMsgData.m_AlnBatBaseRankMsg = m_AlnBatBaseRankMsg;
    }

    /// <summary>
    /// 获取当前数据信息
    /// </summary>
    /// <returns>已有</returns>
    public AlnBatBaseRankMsg GetAllianceRankData()
    {
        return mMsgData.m_AlnBatBaseRankMsg;
    }

    public bool IsMyTeamReady
    {
        get { return mSelfTeamReady; }
        set { mSelfTeamReady = value; }
    }

    public int CurrentAllianceStarID()
    {
        int m_rtnAllianceStarID = 0;
        int[] mStarIDs = Player.PlayerBase.mStarID;
        // Returns the last positive entry, not the first; e.g. {5, 0, 9, 0} gives 9, and a list
        // with no positive entry gives 0.
        for (int i = 0; i < mStarIDs.Length; i++)
        {
            if (mStarIDs[i] > 0)
            {
                m_rtnAllianceStarID = mStarIDs[i];
            }
        }
        return m_rtnAllianceStarID;
    }

    /// <summary>
    /// 更新 GCAllianceBattleMsg
    /// </summary>
    /// <param name="mPacket"></param>
    public void UpdateStarID(GCAllianceBattleMsg mPacket)
    {
        // Both assignments share one array reference, so later writes to the player's star IDs
        // also change the stored message.
        mMsgData.m_AlnBatStarMsg.m_nStarID = mPacket.m_AlnBatStarMsg.m_nStarID;
        Player.PlayerBase.mStarID = mMsgData.m_AlnBatStarMsg.m_nStarID;
    }

    public void SetBeatenFlag(uint tempEnemyGUID)
    {
        // Marks only the first listed enemy whose captain matches; IsBeaten reads the same flag
        // and returns false for an unknown captain.
        for (int i = 0; i < mMsgData.m_AlnBatEnemyTeamDataMsg.m_uCount; i++)
        {
            if (mMsgData.m_AlnBatEnemyTeamDataMsg.m_AlnBatEnemy[i].m_ALNAllTeamData.m_uCaptainGUID == tempEnemyGUID)
            {
                mMsgData.m_AlnBatEnemyTeamDataMsg.m_AlnBatEnemy[i].m_uDie = 1;
                break;
            }
        }
    }

    public bool IsBeaten(uint uGUID)
    {
        for (int i = 0; i < mMsgData.m_AlnBatEnemyTeamDataMsg.m_uCount; i++)
        {
            if (mMsgData.m_AlnBatEnemyTeamDataMsg.m_AlnBatEnemy[i].m_ALNAllTeamData.m_uCaptainGUID == uGUID)
            {
                return (mMsgData.m_AlnBatEnemyTeamDataMsg.m_AlnBatEnemy[i].m_uDie>0);
            }
        }
        return false;
    }

    /// <summary>
    /// 出战次数增加 i
    /// </summary>
    public void AddUpFightCount(byte i = 1)
    {
        // Does nothing when the player is not found in the own member array.
        ALNTeamMateData mateData = GetMyTeamMateData();

        if (mateData != null)
        {
            mateData.m_uAttCount += i;
        }

    }

    private ALNTeamMateData GetMyTeamMateData()
    {
        if (mMsgData.m_ALNAllTeamData == null)
        {
            return null;
        }

        if (mMsgData.m_ALNAllTeamData.m_ALNTeamMateData == null)
        {
            return null;
        }

        foreach (ALNTeamMateData currentData in mMsgData.m_ALNAllTeamData.m_ALNTeamMateData)
        {
            if (currentData == null)
                continue;
            // Matches by the logged-in player's GUID; null slots left by RemoveTeamMateData are
            // skipped.
            if (currentData.m_ALNTeamBaseData.m_uGUID == Player.PlayerBase.muGUID)
            {
                return currentData;
            }
        }
        return null;
    }

    public int GetLeftAttackCount()
    {

        ALNTeamMateData mateData = GetMyTeamMateData();

        if (mateData != null)
        {
            // Remaining attacks are the VIP maximum minus the locally counted uses; e.g. a maximum
            // of 5 with 2 used gives 3. A return of -1 means the player is not in the team data.
            return GetMaxAttackCount() - mateData.m_uAttCount;
        }
            return -1;
    }

	public int GetMaxAttackCount()
    {
        // Looks up the row for the player's VIP level; a missing row gives a maximum of 0.
        VipInfoField field = Table<VipInfoField>.GetField((int)Player.GetVIPLevel());

        if (field != null)
        {
            return field.mAlnBatAttCount;
        }

        return 0;
    }


    // ★ 对队员出战次数的把控就由客户端自己来维护，但是 联盟战结束的 时候要清出次数的信息
    public void ZeroAttackCount()
    {

        ALNTeamMateData mateData = GetMyTeamMateData();

        if (mateData != null)
        {
            // Sets the used count to the maximum rather than to zero, so GetLeftAttackCount then
            // reports 0 remaining.
            mateData.m_uAttCount = (byte)GetMaxAttackCount();
        }
    }

    /// <summary>
    /// 联盟战积分榜信息
    /// </summary>
    /// <param name="mPacket">NetWork</param>
    public void SetAllPointRankInfo(GCAllianceBattleMsg mPacket)
    {
        mMsgData.m_AlnBatPointRankMsg = mPacket.m_AlnBatPointRankMsg;
    }

    /// <summary>
    /// 获取积分榜信息
    /// </summary>
    /// <returns>已有</returns>
    public AlnBatPointRankMsg GetAllPointRankInfo()
    {
        return mMsgData.m_AlnBatPointRankMsg;
    }

    /// <summary>
    /// 设置战斗力
    /// </summary>
    /// <param name="mPacket">NetWork</param>
    public void SetMyAlliancePoint(GCAllianceBattleMsg mPacket)
    {
        mMsgData.m_uPoint = mPacket.m_uPoint;
    }

    /// <summary>
    /// 获取战斗力
    /// </summary>
    /// <returns></returns>
    public uint GetMyAlliancePoint()
    {
        return mMsgData.m_uPoint;
    }

    public AlnBatEnemy[] GetAllEnemyTeam()
    {
        return mMsgData.m_AlnBatEnemyTeamDataMsg.m_AlnBatEnemy;
    }

    /// <summary>
    /// Captain messages keyed by base GUID, refilled by LoadAllTeamInfo and edited by the Add and
    /// Remove methods.
    /// </summary>
    ALNTeamDic mTeamDataDic = new ALNTeamDic();
    ALNTeamMateDic mTeamMateDataDic = new ALNTeamMateDic();                ///< 联盟战自己队伍成员信息
    ALNTeamMateDic mEnemyTeamMateDic = new ALNTeamMateDic();               ///< 联盟战敌方队伍成员信息
    ALNAllTeamData mEnemyTeamData =new ALNAllTeamData();               ///< 联盟战敌方队伍信息
    AlnBatPveDataAll mAlnBatPveDataAll = new AlnBatPveDataAll();
    /// <summary>
    /// Five team order slots; the bounds checks in SetTeamGUID and SwapTeamGUID rely on this
    /// length.
    /// </summary>
    private uint[] mTeamGUID = new uint[5];
    /// <summary>
    /// Holds the latest section of each received packet; each Load or Set method replaces one
    /// section and most getters read from it.
    /// </summary>
    private GCAllianceBattleMsg mMsgData = new GCAllianceBattleMsg();
    /// <summary>
    /// Recording pages, indexed by the page index each request carried.
    /// </summary>
    private ALNRecInfoBook mRecInfoBook = new ALNRecInfoBook();

    private bool mEnemyTeamReady = false;
    /// <summary>
    /// Base info keyed by the clicked search ID that AddAllianceInfoData reads.
    /// </summary>
    private ALNAllianceBaseDic mAllianceBaseDic = new ALNAllianceBaseDic();

    private bool mSelfTeamReady = false;
    private bool mTargetNoTeam = false;
    private bool mTeamCountEnd = false;

}
