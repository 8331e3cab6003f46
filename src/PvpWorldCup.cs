/*
 * Builds world-cup requests for the game session and holds the records filled from server replies.
 * The static PvpWorldCupMsg keeps the state, enemy GUID and group of the latest battle, video,
 * ready or data request in shared fields, and most requests show a wait indicator first. Each
 * record class reads its fields from a Session in a fixed order and adds them into an unsigned
 * checksum. Sums of cached records are sent in the CRC field of data requests. Clear and Copy
 * reset or duplicate records, and Clear also creates missing nested entries.
 */
using System;
using System.Collections.Generic;

public class PvpWorldCupMsg
{
    /// <summary>
    /// Shared by all senders below: SendBattle, SendEnemyBatReady and SendPlayerData set all three
    /// fields. AskBatVideoMsg sets only state and group. SendBatReady sets the state and zeroes the
    /// enemy GUID.
    /// </summary>
    public static WordlCupGameState mState;
    //掠夺对手的GUID
    public static UInt32 muEnemyGUID = 0;
    public static int mGroup = 0;

    public PvpWorldCupMsg()
    {
    }
    public static void Clear()
    {
        mState = WordlCupGameState.WORLDCUP_UNKNOWN;
        muEnemyGUID = 0;
        mGroup = 0;
    }
    /// <summary>
    /// Only the base-data, all-enemy and 32-enemy request types fill CRC, each from the matching
    /// cached data. Every other listed type is sent with just its Type byte set.
    /// </summary>
    public static void SendCommMsg(PvpWorldCupMsgType msgType)
    {
        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.PvpWorldCupWaitData));

        CGPvpWorldCup send = new CGPvpWorldCup();
        send.Type = (byte)msgType;

        switch (msgType)
        {
            //选阵容
            case PvpWorldCupMsgType.CG_WORLDCUP_SELECTTROOP:
                {
                }
                break;
            //刷新阵容
            case PvpWorldCupMsgType.CG_WORLDCUP_REFRESHTROPP:
                {
                }break;

            //数据CRC
            case PvpWorldCupMsgType.CG_WORLDCUP_DATA:
                {
                    send.CRC = PvpWorldCupManager.GetBaseDataCRC();
                }break;

            //单刷数据
            case PvpWorldCupMsgType.CG_WORLDCUPTARGET_DATA:
                {
                }
                break;
            case PvpWorldCupMsgType.CG_WORLDCUPALLENEMY_DATA:
                {
                    send.CRC = GetEnemyCRC();
                }break;
            case PvpWorldCupMsgType.CG_WORLDCUP32ENEMY_DATA:
                {
                    send.CRC = Get32EnemyCRC();
                }break;
            //发请求奖励信息
            case PvpWorldCupMsgType.CG_WORLDCUP_AWARADINFO:
                {
                }break;
            case PvpWorldCupMsgType.CG_WORLDCUP_SIGNUP:
                {
                }
                break;

        }

        Player.SendMessage(send, Player.GameSession);
    }
    /// <summary>
    /// Sends two messages in a row: the base-data request through SendCommMsg, which also shows the
    /// wait indicator, then a 32-enemy request with its checksum built directly, so the indicator
    /// is shown only once.
    /// </summary>
    public static void Sned32DataMsg()
    {
        SendCommMsg(PvpWorldCupMsgType.CG_WORLDCUP_DATA);

        CGPvpWorldCup msg = new CGPvpWorldCup();
        msg.Type = (byte)PvpWorldCupMsgType.CG_WORLDCUP32ENEMY_DATA;
        msg.CRC = Get32EnemyCRC();
        Player.SendMessage(msg, Player.GameSession);
    }
    /// <summary>
    /// The static fields are stored before the message is built, and the battle type byte is taken
    /// from the just-stored state. The team and main-ship index come from
    /// PvpWorldCupManager.GetTeamInfo. No wait indicator is shown.
    /// </summary>
    public static void SendBattle(WordlCupGameState state, UInt32 uEnemyGUID, int uGroup)
    {
        mState = state;
        muEnemyGUID = uEnemyGUID;
        mGroup = uGroup;

        CSReqBattle msgbody = new CSReqBattle();
        msgbody.ClientTime = Player.GetCurServerTime();
        msgbody.Deploy = PvpWorldCupManager.mBatDeployId;
        msgbody.LogicType = BattleLogicType.BT_LOGCI_WORLDCUP;
        msgbody.TeamDirty = true;
        msgbody.mStarRs.mTargetGUID = muEnemyGUID;
        msgbody.WorldCupBatType = (byte)mState;

        PlayerTeamData TeamInfo = PvpWorldCupManager.GetTeamInfo();
        msgbody.Team = TeamInfo.Troop;
        msgbody.ShipIndex = TeamInfo.mMainShipIndex;
        msgbody.GUID = Player.MainShipGuid.Value;
        Player.SendMessage(msgbody, Player.GameSession);
    }
    public static void SendUpdateTeamInfo()
    {
        // Sends the current world-cup team layout as a CGTeamData with OpType 3 and the player's
        // main ship GUID.
        PlayerTeamData TeamInfo = PvpWorldCupManager.GetTeamInfo();
        CGTeamData data = new CGTeamData();
        data.OpType = 3;
        data.MainShipGUID = Player.MainShipGuid;
        data.MainShipPos = TeamInfo.mMainShipIndex;
        data.Troops = TeamInfo.Troop;
        Player.SendMessage(data, Player.GameSession);
    }
    /// <summary>
    /// The two GUIDs go out as GUID and TargetGUID, and state and group are narrowed to bytes. The
    /// remembered enemy GUID is not changed.
    /// </summary>
    public static void AskBatVideoMsg(WordlCupGameState state, UInt32 uGUID1, UInt32 uGUID2, int uGroup)
    {
        mState = state;
        mGroup = uGroup;
        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.PvpWorldCupWaitData));
        CGPvpWorldCup GetVod = new CGPvpWorldCup();

        GetVod.Type = (byte)PvpWorldCupMsgType.CG_WORLDCUPBAT_VIDEO;
        GetVod.Gamesate = (byte)state;
        GetVod.Group = (byte)uGroup;
        GetVod.GUID = uGUID1;
        GetVod.TargetGUID = uGUID2;

        Player.SendMessage(GetVod, Player.GameSession);
    }
    /// <summary>
    /// The bReady flag picks between the ready and cancel-ready types. The client's current server
    /// time goes along in CTime.
    /// </summary>
    public static void SendBatReady(WordlCupGameState state, bool bReady)
    {
        mState = state;
        muEnemyGUID = 0;
        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.PvpWorldCupWaitData));

        CGPvpWorldCup send = new CGPvpWorldCup();
        if (bReady)
        {
            send.Type = (byte)PvpWorldCupMsgType.CG_WORLDCUPBAT_READY;
        }
        else
        {
            send.Type = (byte)PvpWorldCupMsgType.CG_WORLDCUPBAT_CANCELREADY;
        }

        send.Gamesate = (byte)state;
        send.CTime = Player.GetCurServerTime();

        Player.SendMessage(send, Player.GameSession);
    }
    public static void SendEnemyBatReady(WordlCupGameState state, UInt32 uEnemyGUID, int nGroup)
    {
        mState = state;
        muEnemyGUID = uEnemyGUID;
        mGroup = nGroup;

        // The CRC is taken from the cached record for this state, group and enemy, or 0 when the
        // manager has none.
        PvpWorldCupEnemyDataMsg info = PvpWorldCupManager.GetWorldCupData(state, nGroup, uEnemyGUID);

        CGPvpWorldCup send = new CGPvpWorldCup();
        send.Type = (byte)PvpWorldCupMsgType.CG_WORLDCUPBAT_ENEMYREADY;
        send.Gamesate = (byte)state;
        send.GUID = uEnemyGUID;

        if (info != null)
        {
            send.CRC = info.GetCRC();
        }
        else
        {
            send.CRC = 0;
        }

        Player.SendMessage(send, Player.GameSession);
    }
    public static void SendPlayerData(WordlCupGameState state, int nGroup, UInt32 uEnemyGUID)
    {
        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.PvpWorldCupWaitData));
        mState = state;
        muEnemyGUID = uEnemyGUID;
        mGroup = nGroup;

        // Unlike SendEnemyBatReady, CRC is left unset when no cached record exists, and a wait
        // indicator is shown.
        PvpWorldCupEnemyDataMsg info = PvpWorldCupManager.GetWorldCupData(state, nGroup, uEnemyGUID);

        CGPvpWorldCup send = new CGPvpWorldCup();
        send.Type = (byte)PvpWorldCupMsgType.CG_WORLDCUP32ENEMYONT_DATA;
        send.Gamesate = (byte)state;
        send.GUID = uEnemyGUID;
        send.Group = (byte)nGroup;

        if (info != null)
        {
            send.CRC = info.GetCRC();
        }

        Player.SendMessage(send, Player.GameSession);
    }
    public static void SendBuyBatCount(UInt32 uEnemyGUID)
    {
        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.PvpWorldCupWaitData));

        CGPvpWorldCup send = new CGPvpWorldCup();
        send.Type = (byte)PvpWorldCupMsgType.CG_WORLDCUP_BUYBATCOUN;
        send.GUID = uEnemyGUID;

        Player.SendMessage(send, Player.GameSession);
    }

    /// <summary>
    /// An additive sum over every cached enemy record, wrapping modulo 2^32. An empty dictionary
    /// gives 0.
    /// </summary>
    private static UInt32 GetEnemyCRC()
    {
        UInt32 retCRC = 0;
        foreach (KeyValuePair<UInt32, PvpWorldCupEnemyDataMsg> list in PvpWorldCupManager.EnemyData)
        {
            retCRC += list.Value.GetCRC();
        }
        return retCRC;
    }
    /// <summary>
    /// Skips null list entries, so an empty or all-null list gives 0.
    /// </summary>
    private static UInt32 Get32EnemyCRC()
    {
        UInt32 result = 0;
        foreach (PvpWorldCup32DataMsg child in PvpWorldCupManager.Enemy32List)
        {
            if (child == null)
                continue;

            result += child.GetCRC();
        }
        return result;
    }
}
//对方基础数据
public class WorldCupEnemyData
{
    public UInt32 m_GUID;
    public byte m_uFlag;
    public byte m_uGroup;
    public WorldCupEnemyData()
    {
    }
    public void Clear()
    {
        // The chained assignment zeroes m_uGroup first, then m_uFlag, then m_GUID.
        m_GUID = m_uFlag = m_uGroup = 0;
    }
    /// <summary>
    /// Writes this object's fields into rData, not the other way round.
    /// </summary>
    public void Copy(WorldCupEnemyData rData)
    {
        rData.m_GUID = m_GUID;
        rData.m_uFlag = m_uFlag;
        rData.m_uGroup = m_uGroup;
    }
    public UInt32 GetCRC()
    {
        // The byte fields are widened before adding. For example, GUID 1000, flag 2 and group 3
        // give 1005.
        return m_GUID + m_uFlag + m_uGroup;
    }
    /// <summary>
    /// Reads GUID, flag, then group. This order must match the incoming layout, or every later
    /// field is shifted.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_GUID);
        s.PopRecvBuffer(out m_uFlag);
        s.PopRecvBuffer(out m_uGroup);
    }
};
//世界杯数据
public class WorldCupInfo
{
    //基础数据
    public UInt32 m_uPlayerGUID;
    public string m_szName;
    public byte m_uFlag;
    public UInt32 m_uBattleTime;
    //对战
    public UInt32 m_uBattleEff;
    public UInt32 m_uBatCountDown;
    //奖励
    public byte m_byAwardFlag;
    public UInt32 m_uDataOverTime; //数据刷新时间
    public UInt16 m_uRank;  //排名
    public UInt16 m_uBuyBatCount;   //买的战斗次数
    public UInt16 m_uBuyCount;  //买的周期
    //阵容信息
    public PvpBattleMemory m_PvpBattleData = new PvpBattleMemory();
    /// <summary>
    /// Clear, Copy and GetCRC loop over the literal sizes 30, 6, 30 and 4, while Read uses each
    /// array's Length, so sizes must change in both places together.
    /// </summary>
    public Int32[] m_nTroops = new Int32[30];
    public Int32[] m_nShopItems = new Int32[6];
    public WorldCupEnemyData[] m_Enemy = new WorldCupEnemyData[30];
    public WorldCupEnemyData[] m_32Enemy = new WorldCupEnemyData[4];
    public byte[] m_nReady = new byte[4];

    public WorldCupInfo()
    {
    }

    /// <summary>
    /// Creates any missing enemy entries before clearing them, so after Clear every slot in m_Enemy
    /// and m_32Enemy exists. Read calls Read on each slot directly and depends on this.
    /// </summary>
    public void Clear()
    {
        //我的数据
        m_PvpBattleData.Clear();
        for (int i = 0; i < 30; i++)
        {
            m_nTroops[i] = -1;
        }
        for (int i = 0; i < 6; ++i)
            m_nShopItems[i] = -1;

        m_szName = string.Empty;
        m_uPlayerGUID = 0;
        m_uFlag = 0;
        //对方数据
        for (int i = 0; i < 30; i++)
        {
            if (m_Enemy[i] == null)
                m_Enemy[i] = new WorldCupEnemyData();

            m_Enemy[i].Clear();
        }
        //32强对方
        for (int i = 0; i < 4; ++i)
        {
            if (m_32Enemy[i] == null)
                m_32Enemy[i] = new WorldCupEnemyData();
            m_32Enemy[i].Clear();
            m_nReady[i] = 0;
        }
        m_uBattleEff = 0;
        m_uBatCountDown = 0;
        m_byAwardFlag = 0;
        m_uDataOverTime = 0;
        m_uRank = 0;
        m_uBuyBatCount = 0;
        m_uBuyCount = 0;
    }
    /// <summary>
    /// Writes into rData. Each destination enemy slot is created if missing and cleared before
    /// copying, so a null source slot leaves a zeroed entry.
    /// </summary>
    public void Copy(WorldCupInfo rData)
    {
        m_PvpBattleData.CopyTo(rData.m_PvpBattleData);
        rData.m_szName = m_szName;
        rData.m_uFlag = m_uFlag;
        rData.m_uPlayerGUID = m_uPlayerGUID;
        rData.m_uDataOverTime = m_uDataOverTime;
        for (int i = 0; i < 30; i++)
        {
            rData.m_nTroops[i] = m_nTroops[i];
        }
        for (int i = 0; i < 6; ++i)
            rData.m_nShopItems[i] = m_nShopItems[i];

        for (int i = 0; i < 30; i++)
        {
            if (rData.m_Enemy[i] == null)
                rData.m_Enemy[i] = new WorldCupEnemyData();

            rData.m_Enemy[i].Clear();

            if (m_Enemy[i] != null)
                m_Enemy[i].Copy(rData.m_Enemy[i]);
        }
        for (int i = 0; i < 4; ++i)
        {
            if (rData.m_32Enemy[i] == null)
                rData.m_32Enemy[i] = new WorldCupEnemyData();
            rData.m_32Enemy[i].Clear();
            if (m_32Enemy[i] != null)
                m_32Enemy[i].Copy(rData.m_32Enemy[i]);
            rData.m_nReady[i] = m_nReady[i];
        }
        rData.m_uBattleEff = m_uBattleEff;
        rData.m_uBatCountDown = m_uBatCountDown;
        rData.m_byAwardFlag = m_byAwardFlag;
        rData.m_uRank = m_uRank;
        rData.m_uBuyBatCount = m_uBuyBatCount;
        rData.m_uBuyCount = m_uBuyCount;
    }
    /// <summary>
    /// An additive checksum that wraps modulo 2^32 in the default unchecked context. A -1 troop or
    /// shop entry cast to UInt32 acts as subtracting 1. After Clear, the 36 entries of -1 add
    /// 4294967260 on top of the battle-data CRC. The name is not included.
    /// </summary>
    public UInt32 GetCRC()
    {
        UInt32 retCRC = m_PvpBattleData.GetCrc();
        for (int i = 0; i < 30; i++)
        {
            retCRC += (UInt32)m_nTroops[i];
        }
        for (int i = 0; i < 6; ++i)
            retCRC += (UInt32)m_nShopItems[i];

        retCRC += m_uPlayerGUID;
        retCRC += m_uDataOverTime;
        retCRC += m_uFlag;
        for (int i = 0; i < 30; i++)
        {
            if (m_Enemy[i] != null)
                retCRC += m_Enemy[i].GetCRC();
        }
        for (int i = 0; i < 4; ++i)
        {
            if (m_32Enemy[i] != null)
                retCRC += m_32Enemy[i].GetCRC();
            retCRC += m_nReady[i];
        }
        retCRC += m_uBattleTime;
        retCRC += m_uBattleEff;
        retCRC += m_uBatCountDown;
        retCRC += m_byAwardFlag;
        retCRC += m_uRank;
        retCRC += m_uBuyBatCount;
        retCRC += m_uBuyCount;
        return retCRC;
    }
    /// <summary>
    /// The field order here must match the reply layout: battle data, troops, shop items, the
    /// scalar fields, the 30 enemies, the 4 top-32 enemies, the 4 ready bytes, and finally the
    /// name.
    /// </summary>
    public void Read(Session s)
    {
        m_PvpBattleData.Read(s);
        for (int i = 0; i < m_nTroops.Length; i++)
        {
            s.PopRecvBuffer(out m_nTroops[i]);
        }
        for (int i = 0; i < m_nShopItems.Length; ++i)
        {
            s.PopRecvBuffer(out m_nShopItems[i]);
        }
        s.PopRecvBuffer(out m_uPlayerGUID);
        s.PopRecvBuffer(out m_uDataOverTime);
        s.PopRecvBuffer(out m_uFlag);
        s.PopRecvBuffer(out m_uBattleTime);
        s.PopRecvBuffer(out m_uBattleEff);
        s.PopRecvBuffer(out m_uBatCountDown);
        s.PopRecvBuffer(out m_byAwardFlag);
        s.PopRecvBuffer(out m_uRank);
        s.PopRecvBuffer(out m_uBuyBatCount);
        s.PopRecvBuffer(out m_uBuyCount);
        for (int i = 0; i < m_Enemy.Length; ++i)
        {
            m_Enemy[i].Read(s);
        }
        for (int i = 0; i < m_32Enemy.Length; ++i)
        {
            m_32Enemy[i].Read(s);
        }
        // This loop is bounded by m_32Enemy.Length, which equals m_nReady's size of 4.
        for (int i = 0; i < m_32Enemy.Length; ++i)
        {
            s.PopRecvBuffer(out m_nReady[i]);
        }
        //服后面加了东西
        s.PopRecvBuffer(out m_szName);
    }
};
//对方可挑战的数据 拉取的
public class PvpWorldCupEnemyDataMsg
{
    public UInt32 m_uPlayerGUID;
    public string m_szName;
    public byte m_uFlag;
    public UInt32 m_uBattleTime; //战斗刷新时间
    public byte m_uBatFlag; //战斗输赢标示
    public UInt32 m_uBattleEff;
    public UInt32 m_uBatCountDown;
    //特殊。是否可挑战
    public UInt32 m_uRand;
    public byte m_uGroup;
    public byte m_nReady;
    public byte m_uAtt; //比赛进行到那局
    public UInt32 m_uDamage;  //海军胜局伤害百分比

    public PvpBattleMemory m_PvpBattleData = new PvpBattleMemory();
    public PvpWorldCupEnemyDataMsg()
    {
    }
    public void Clear()
    {
        m_PvpBattleData.Clear();
        m_szName = string.Empty;
        m_uPlayerGUID = 0;
        m_uFlag = 0;
        m_uBattleTime = 0;
        m_uBattleEff = 0;
        m_uBatFlag = 0;
        m_uRand = 0;
        m_uGroup = 0;
        m_uBatCountDown = 0;
        m_nReady = 0;
        m_uAtt = 0;
        m_uDamage = 0;
    }
    /// <summary>
    /// Sums the battle-data CRC with every numeric field, wrapping on overflow. The name is left
    /// out.
    /// </summary>
    public UInt32 GetCRC()
    {
        UInt32 retCRC = m_PvpBattleData.GetCrc();
        retCRC += m_uPlayerGUID;
        retCRC += m_uFlag;
        retCRC += m_uBattleTime;
        retCRC += m_uBatFlag;
        retCRC += m_uBattleEff;
        retCRC += m_uRand;
        retCRC += m_uGroup;
        retCRC += m_nReady;
        retCRC += m_uBatCountDown;
        retCRC += m_uAtt;
        retCRC += m_uDamage;
        return retCRC;
    }
    /// <summary>
    /// Fills only the battle data, GUID, flag, battle time, name, efficiency and countdown from a
    /// WorldCupInfo. Battle flag, rand, group, ready, round and damage keep whatever they held
    /// before.
    /// </summary>
    public void Set(WorldCupInfo rData)
    {
        rData.m_PvpBattleData.CopyTo(m_PvpBattleData);
        m_uPlayerGUID = rData.m_uPlayerGUID;
        m_uFlag = rData.m_uFlag;
        m_uBattleTime = rData.m_uBattleTime;
        m_szName = rData.m_szName;
        m_uBattleEff = rData.m_uBattleEff;
        m_uBatCountDown = rData.m_uBatCountDown;
    }
    /// <summary>
    /// The reading order must match the server layout, with the name read last.
    /// </summary>
    public void Read(Session s)
    {
        m_PvpBattleData.Read(s);
        s.PopRecvBuffer(out m_uPlayerGUID);
        s.PopRecvBuffer(out m_uFlag);
        s.PopRecvBuffer(out m_uBattleTime);
        s.PopRecvBuffer(out m_uBatFlag);
        s.PopRecvBuffer(out m_uBattleEff);
        s.PopRecvBuffer(out m_uBatCountDown);
        s.PopRecvBuffer(out m_uRand);
        s.PopRecvBuffer(out m_uGroup);
        s.PopRecvBuffer(out m_nReady);
        s.PopRecvBuffer(out m_uAtt);
        s.PopRecvBuffer(out m_uDamage);
        //服后面加了东西
        s.PopRecvBuffer(out m_szName);
    }
    /// <summary>
    /// Writes every field, name included, into rData.
    /// </summary>
    public void Copy(PvpWorldCupEnemyDataMsg rData)
    {
        m_PvpBattleData.CopyTo(rData.m_PvpBattleData);
        rData.m_uPlayerGUID = m_uPlayerGUID;
        rData.m_uFlag = m_uFlag;
        rData.m_uBattleTime = m_uBattleTime;
        rData.m_uBatFlag = m_uBatFlag;
        rData.m_uBattleEff = m_uBattleEff;
        rData.m_uRand = m_uRand;
        rData.m_uGroup = m_uGroup;
        rData.m_nReady = m_nReady;
        rData.m_szName = m_szName;
        rData.m_uBatCountDown = m_uBatCountDown;
        rData.m_uAtt = m_uAtt;
        rData.m_uDamage = m_uDamage;
    }
};
//录像
public class PvpWorldCupVideo
{
    public byte m_uWin;
    public UInt32 m_uEnemyGUID;
    public string m_szEnemyName;
    public UInt32 m_uRand;
    public PvpBattleMemory m_SelfData = new PvpBattleMemory();
    public PvpBattleMemory m_EneymData = new PvpBattleMemory();

    public PvpWorldCupVideo()
    {
    }

    public void Clear()
    {
        m_SelfData.Clear();
        m_EneymData.Clear();
        m_uEnemyGUID = 0;
        m_uWin = 0;
        m_szEnemyName = string.Empty;
        m_uRand = 0;
    }
    /// <summary>
    /// Battle data and the scalar fields are all read from rData into this object.
    /// </summary>
    public void Copy(PvpWorldCupVideo rData)
    {
        rData.m_SelfData.CopyTo(m_SelfData);
        rData.m_EneymData.CopyTo(m_EneymData);
        m_uWin = rData.m_uWin;
        m_uEnemyGUID = rData.m_uEnemyGUID;
        m_szEnemyName = rData.m_szEnemyName;
        m_uRand = rData.m_uRand;
    }
    public void Read(Session s)
    {
        m_SelfData.Read(s);
        m_EneymData.Read(s);
        s.PopRecvBuffer(out m_uEnemyGUID);
        s.PopRecvBuffer(out m_uWin);
        s.PopRecvBuffer(out m_uRand);
        s.PopRecvBuffer(out m_szEnemyName);
    }
    public UInt32 GetCRC()
    {
        // The win byte and the enemy name do not take part in the checksum.
        UInt32 retCRC = m_SelfData.GetCrc() + m_EneymData.GetCrc() + m_uEnemyGUID + m_uRand;
        return retCRC;
    }
    /// <summary>
    /// Returns true when m_uEnemyGUID is non-zero and false when it is zero.
    /// </summary>
    public bool IsNull()
    {
        if (m_uEnemyGUID == 0)
            return false;

        return true;
    }
};
//玩家所有录像
public class PvpWorldCupVideoData
{
    public UInt32 m_uPlayerGUID;
    public string m_szName;
    /// <summary>
    /// The four entries are not created by this class. Clear, Copy, Read and GetCRC each call into
    /// every slot, so all four must be assigned before any of them runs.
    /// </summary>
    public PvpWorldCupVideo[] m_Video = new PvpWorldCupVideo[4];
    public PvpWorldCupVideoData()
    {
    }
    void Clear()
    {
        for (int i = 0; i < m_Video.Length; i++)
        {
            m_Video[i].Clear();
        }
        m_uPlayerGUID = 0;
        m_szName = string.Empty;
    }
    void Copy(PvpWorldCupVideoData rData)
    {
        m_uPlayerGUID = rData.m_uPlayerGUID;
        m_szName = rData.m_szName;
        for (int i = 0; i < m_Video.Length; i++)
        {
            m_Video[i].Copy(rData.m_Video[i]);
        }
    }
    /// <summary>
    /// Reads the player GUID, the four videos in slot order, then the name.
    /// </summary>
    void Read(Session s)
    {
        s.PopRecvBuffer(out m_uPlayerGUID);
        for (int i = 0; i < m_Video.Length; i++)
        {
            m_Video[i].Read(s);
        }
        s.PopRecvBuffer(out m_szName);
    }
    UInt32 GetCRC()
    {
        UInt32 uCrc = m_uPlayerGUID;
        for (int i = 0; i < m_Video.Length; i++)
        {
            uCrc += m_Video[i].GetCRC();
        }
        return uCrc;
    }
    PvpWorldCupVideo GetPvpWorldCupVideo(WordlCupGameState state)
    {
        // Maps a state with numeric value 2 to 5 onto slots 0 to 3; for example, value 3 gives
        // slot 1. Any other value throws IndexOutOfRangeException.
        int nIndex = (int)state - 2;
        return m_Video[nIndex];
    }
    bool SetPvpWorldCupVideo(PvpWorldCupVideo rData, WordlCupGameState state)
    {
        int nIndex = (int)state - 2;
        // Copies rData into the existing slot rather than replacing it, and always reports
        // success.
        m_Video[nIndex].Copy(rData);
        return true;
    }
};
//32强玩家数据
public class PvpWorldCup32DataMsg
{
    public UInt32 m_uGUID;
    public string m_szName;
    public PvpWorldCupEnemyDataMsg[] m_PvpWorldCupEnemyDataMsg = new PvpWorldCupEnemyDataMsg[4];
    public UInt32[] m_uEnemyGUID = new UInt32[4];
    public UInt32 m_uTime;
    public PvpWorldCup32DataMsg()
    {
    }
    /// <summary>
    /// Creates any missing nested enemy messages before clearing them. Read and GetCRC call into
    /// all four without null checks, so Clear must run first.
    /// </summary>
    public void Clear()
    {
        m_uGUID = 0;
        m_szName = string.Empty;
        m_uTime = 0;
        for (int i = 0; i < 4; ++i)
        {
            if (m_PvpWorldCupEnemyDataMsg[i] == null)
                m_PvpWorldCupEnemyDataMsg[i] = new PvpWorldCupEnemyDataMsg();

            m_PvpWorldCupEnemyDataMsg[i].Clear();
            m_uEnemyGUID[i] = 0;
        }
    }
    /// <summary>
    /// Copies the GUID, name, enemy GUIDs and time from rData into this object. The four nested
    /// enemy messages in this object stay as they are.
    /// </summary>
    public void Copy(PvpWorldCup32DataMsg rData)
    {
        m_uGUID = rData.m_uGUID;
        m_szName = rData.m_szName;
        for (int i = 0; i < 4; ++i)
        {
            m_uEnemyGUID[i] = rData.m_uEnemyGUID[i];
        }
        m_uTime = rData.m_uTime;
    }
    /// <summary>
    /// Reads the GUID, four enemy records, four enemy GUIDs, the time, then the name.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uGUID);
        for (int i = 0; i < 4; ++i)
        {
            m_PvpWorldCupEnemyDataMsg[i].Read(s);
        }
        for (int i = 0; i < 4; ++i)
        {
            s.PopRecvBuffer(out m_uEnemyGUID[i]);
        }
        s.PopRecvBuffer(out m_uTime);
        //服后面加了东西
        s.PopRecvBuffer(out m_szName);
    }
    public UInt32 GetCRC()
    {
        // Starts from the GUID, then adds each nested message's checksum and each enemy GUID, then
        // the time. The sum wraps on overflow, and the name is not included.
        UInt32 result = m_uGUID;
        for (int i = 0; i < 4; ++i)
        {
            result += m_PvpWorldCupEnemyDataMsg[i].GetCRC();
            result += m_uEnemyGUID[i];
        }
        result += m_uTime;
        return result;
    }
};
//买战斗次数
public class PvpWorldCupBuyBatCount
{
    public UInt32 m_GUID;

    public PvpWorldCupBuyBatCount()
    {
    }
    public void Clear()
    {
        m_GUID = 0;
    }
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_GUID);
    }
};
//获取奖励数据
public class PvpWorldCupAwardInfo
{
    public byte mbyAwardFlag;
    public byte mbyFlag;
    public byte[] mbyResults = new byte[4];
    public PvpWorldCupAwardInfo()
    {
    }
    public void Clear()
    {
        mbyAwardFlag = 0;
        mbyFlag = 0;
        for (int i = 0; i < mbyResults.Length; ++i)
        {
            mbyResults[i] = 0;
        }
    }
    /// <summary>
    /// Reads the award flag, the flag, then the four result bytes in order.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out mbyAwardFlag);
        s.PopRecvBuffer(out mbyFlag);
        for (int i = 0; i < mbyResults.Length; ++i)
        {
            s.PopRecvBuffer(out mbyResults[i]);
        }
    }
}
