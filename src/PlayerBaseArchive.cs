/*
 * Keeps the player's base record on the client: identity, currencies, stamina, position, team,
 * rank data, packed bit-field counters and a daily lottery tally. Currency changes go through
 * AddCurrency, SetCurrency and ReduceCurrency, which switch on CurrencyType to the matching field
 * and fire EventMgr events. The build-queue count is clamped to a GameConfigField limit on every
 * set, add and read. Object ids join muGUID with a rising serial, and the mMD int array packs
 * several small counters into bit ranges that GetPlayerParam and SetPlayerParam address by index,
 * start and length.
 */
using System;
using UnityEngine;

/// <summary>
/// Holds a daily card-draw tally read from the server. The Add methods use unsigned arithmetic, so
/// values wrap rather than saturate, for example a count of 65535 plus 1 gives 0.
/// </summary>
public class EverydayLotteryArchive
{
    private uint            m_uTime = 0;        //每日首次刷新时间
    private ushort          m_uCount = 0;       //当日操作抽卡次数
    private uint            m_uCurPoint = 0;    //当前周期抽卡产出积分
    private uint            m_uAllPoint = 0;    //总积分
    private uint            m_uCostToken = 0;   //消耗普通钻石的数量
    private byte            m_uPointReward = 0; //积分达成奖励



    public EverydayLotteryArchive()
    {

    }

    /// <summary>
    /// Resets the time, the count and both point totals, while m_uCostToken and m_uPointReward keep
    /// their values.
    /// </summary>
    public void Clear()
    {
        m_uTime         = 0;    //每日首次刷新时间
        m_uCount        = 0;    //当日操作抽卡次数
        m_uCurPoint     = 0;    //当前周期抽卡产出积分
        m_uAllPoint     = 0;    //总积分
    }

    public void SetCount(ushort uCount) 
    {
        m_uCount = uCount;
    }

    public void AddCount(ushort uCount)
    {
        m_uCount += uCount;
    }

    public void SetTime(uint uTime)
    {
        m_uTime = uTime;
    }

    public void SetCurPoint( uint uPoint )
    {
        m_uCurPoint = uPoint;
    }

    public void AddCurPoint(uint uPoint)
    {
        m_uCurPoint += uPoint;
    }

    public void SetAllPoint(uint uPoint)
    {
        m_uAllPoint = uPoint;
    }

    public void AddAllPoint(uint uPoint)
    {
        m_uAllPoint += uPoint;
    }

    public uint GetTime( )
    {
        return m_uTime;
    }

    public ushort GetCount()
    {
        return m_uCount;
    }

    public uint GetCurPoint()
    {
        return m_uCurPoint;
    }

    public uint GetAllPoint()
    {
        return m_uAllPoint;
    }

    public void SetCostToken(uint uToken) 
    {
        m_uCostToken = uToken;
    }

    public void AddCostToken(uint uToken)
    {
        m_uCostToken += uToken;
    }

    public uint GetCostToken()
    {
        return m_uCostToken;
    }

    //积分奖励领取状态
    public void SetPointReward(byte uReward)
    {
        m_uPointReward = uReward;
    }

    public byte GetPointReward()
    {
        return m_uPointReward;
    }



    /// <summary>
    /// Pops the six fields in declaration order, which must match the incoming buffer.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uTime);
        s.PopRecvBuffer(out m_uCount);
        s.PopRecvBuffer(out m_uCurPoint);
        s.PopRecvBuffer(out m_uAllPoint);
        s.PopRecvBuffer(out m_uCostToken);
        s.PopRecvBuffer(out m_uPointReward);
    }
}

public class PlayerBaseArchive
{
    public uint muGUID = 0u;
    public ushort muWorldId = 0;
    public string mszName;
    public string mszInfoTips;
    public byte mHeadID = 0;
    //等级/经验  
    public ushort muLevel = 0;
    public uint muExp = 0;
    public uint muGameSessionID = 0;
    //体力
    public uint muPhysical = 0;
    public uint muPhysicalMax = 0;
    public uint muJumping = 0;
    public uint muToken = 0;
    public uint muMoney = 0;
    public uint muOre;//矿石
    public uint muSeniorOre;//高级矿石
    public uint muEndlessMoney = 0;
    public uint mCommanderExp = 0u;
    public uint muFriendMoney;									//友情点
    public uint muGamblingMoeny1, muGamblingMoney2;
    private PlayerTeamData mTeamData = new PlayerTeamData();
    public ushort mnStoryID;
    public short miMapID;
	public uint	mSailStartTime = 0;
	public uint	mSailTargetID;
	public uint	muFubenBuffID = 0;
	public uint mBuyPhysicalTime = 0;
	public byte mBuyPhysicalCount = 0;
	public uint mLastChangePhysicalTime = 0;
	public uint mRecruitTime = 0;
	public long mCurCommanderGUID = 0;
	public Position mPos = new Position();
    public StarResearchArchive mStarResearch = new StarResearchArchive();
    public StarCaptureArchive mCapture = new StarCaptureArchive();
    public uint mCreateTime;
    public uint[] mRandSeeds = new uint[(int)RandomSeedType.eRST_MAX_RANDOM_SEED_NUM];
    public ushort mGuidanceID = 0;
    public byte mTransmitCount;
    public uint mTransmitTime;
    public short mRank = -2;
    public short mOldRank = -2;
    /// <summary>
    /// Holds packed counters: each MDInfo names an element here plus a bit range inside it, read
    /// and written by GetPlayerParam and SetPlayerParam.
    /// </summary>
    public int[] mMD = new int[GameDefine.MAX_PLAYER_MD_COUNT];
    public byte mbyFriendMaxNum;
    public uint muGUIDSerial;
    /// <summary>
    /// ClearAllianceStarID fills these with -1 to mark empty entries.
    /// </summary>
    public int[]	mStarID = new int[MiningStarMgr.MAX_STAR_SIZE];						//联盟据点星球
    public uint mArenaScore;
    public uint muAllianceID;
    public uint muRechargeToken;
    public TalentArchive mTalentArchive = new TalentArchive();
    public ushort[] mTopLv = new ushort[(int)TopLevelTypeEnum.eTopLevel_NUM]; // 玩家等级排名历史最高
    public byte[] m_CommanderHandBook = new byte[PlayerHandBookData.maxHandBookLength];//完成目标
    public byte[] m_EquipHandBook = new byte[PlayerHandBookData.maxEquipLength];//完成目标
    public uint muRMB;
    public ushort muStoragePhysicalCount;
    /// <summary>
    /// This field is private and used only through the three BuildQueueCount methods, each of which
    /// clamps it to the config limit.
    /// </summary>
    byte muBuildQueueCount = 0;
	public uint	mWafer = 0u;

    public uint mTalentPoint = 0;
    public uint[] m_AlliancePropExp = new uint[(int)AlliancePropType.Max]; // 联盟属性Exp

    public EverydayLotteryArchive m_EverydayLotteryArchive = new EverydayLotteryArchive();

    public byte m_bResetName = 0;

    public PlayerBaseArchive()
    {

    }

    /// <summary>
    /// Resets the map to -1, the position to a new Position and the alliance id to 0, leaving all
    /// other fields untouched.
    /// </summary>
    public void Init()
    {
        miMapID = -1;
        mPos = new Position();
        muAllianceID = 0;
    }

    /// <summary>
    /// The getter returns the live object. The setter copies the given data into the existing
    /// object, so the caller's instance is not kept.
    /// </summary>
    public PlayerTeamData TeamData
    {
        get
        {
            return mTeamData;
        }
        set
        {
            value.CopyTo(mTeamData);
        }
    }

    /// <summary>
    /// Copies field by field into another archive. Arrays and nested archives are copied into the
    /// target's own instances, except the lottery archive, which is assigned by reference so both
    /// archives then share one object. Fields not assigned here, such as mMD, mWafer and
    /// mArenaScore, keep the target's values.
    /// </summary>
    public void CopyTo(PlayerBaseArchive pba)
    {
        pba.mszName = mszName;
        pba.mHeadID = mHeadID;
        pba.muExp = muExp;
        pba.muGUID = muGUID;
        pba.muJumping = muJumping;
        pba.muLevel = muLevel;
        pba.muPhysical = muPhysical;
        pba.muGameSessionID = muGameSessionID;
        // Goes through the TeamData setter, so the team data is copied rather than shared.
        pba.TeamData = TeamData;
        // Passing through SetBuildQueueCount applies the config clamp to the copied count and
        // fires OnExpChg.
        pba.SetBuildQueueCount(GetBuildQueueCount());
        pba.mnStoryID = mnStoryID;
        pba.muToken = muToken;
        pba.muMoney = muMoney;
        pba.muOre = muOre;
        pba.muSeniorOre = muSeniorOre;
        pba.muEndlessMoney = muEndlessMoney;
        pba.mCommanderExp = mCommanderExp;
        pba.muFriendMoney = muFriendMoney;
        pba.muGamblingMoeny1 = muGamblingMoeny1;
        pba.muGamblingMoney2 = muGamblingMoney2;
        pba.mCreateTime = mCreateTime;
        pba.miMapID = miMapID;
        mPos.CopyTo(pba.mPos);
        pba.mSailStartTime =  mSailStartTime;
        pba.mSailTargetID =  mSailTargetID;
        pba.muFubenBuffID = muFubenBuffID;
        mStarResearch.CopyTo(pba.mStarResearch);
        mCapture.CopyTo(pba.mCapture);
        pba.mBuyPhysicalTime = mBuyPhysicalTime;
        pba.mBuyPhysicalCount = mBuyPhysicalCount;
        pba.mLastChangePhysicalTime = mLastChangePhysicalTime;
        pba.mRecruitTime = mRecruitTime;
        pba.mCurCommanderGUID = mCurCommanderGUID;
        pba.mGuidanceID = mGuidanceID;
        pba.mTransmitCount = mTransmitCount;
        pba.mTransmitTime = mTransmitTime;
        pba.mRank = mRank;
        pba.muGUIDSerial = muGUIDSerial;
        pba.muAllianceID = muAllianceID;
        for( uint i = 0; i < (uint)RandomSeedType.eRST_MAX_RANDOM_SEED_NUM; i++ )
            pba.mRandSeeds[i] = mRandSeeds[i];

        m_AlliancePropExp.CopyTo(pba.m_AlliancePropExp, 0);

        mTopLv.CopyTo(pba.mTopLv, 0);

        for(int i = 0; i < PlayerHandBookData.maxHandBookLength; i++)
        {
            pba.m_CommanderHandBook[i] = m_CommanderHandBook[i];
        }
        for (int i = 0; i < PlayerHandBookData.maxEquipLength; ++i)
        {
            pba.m_EquipHandBook[i] = m_EquipHandBook[i];
        }

        pba.m_EverydayLotteryArchive = m_EverydayLotteryArchive;

        pba.m_bResetName = m_bResetName;
    }

    /// <summary>
    /// Returns a full id built from the current serial, then advances muGUIDSerial. For example,
    /// muGUID 5 with serial 3 gives (5 &lt;&lt; 31) | 3 = 10737418243 and leaves the serial at 4.
    /// </summary>
    public long GetNextGUID()
    {
        uint uSerial = muGUIDSerial++;
        long nFullGUID = (((long)muGUID) << 31) | ((long)uSerial);
        return nFullGUID;
    }

    /// <summary>
    /// Uses the same layout as GetNextGUID, with muGUID from bit 31 upward and the serial in the
    /// low 31 bits, but does not advance the serial.
    /// </summary>
    public long GetFullGUIDByGUIDSerial( uint uGUIDSerial )
    {
        long nFullGUID = (((long)muGUID) << 31) | ((long)uGUIDSerial);
        return nFullGUID;
    }

    public uint GetGUIDSerialByFullGUID( long nFullGUID )
    {
        // Masking with 0x7FFFFFFF keeps the low 31 bits and undoes the join, so 10737418243 yields
        // 3.
        uint uGUIDSerial = (uint)( nFullGUID & 0x7FFFFFFF );
        return uGUIDSerial;
    }

    /// <summary>
    /// Adds to the field that matches nType, and unsigned sums wrap in an unchecked context. A type
    /// with no case changes nothing but still fires both events below.
    /// </summary>
    public void AddCurrency(CurrencyType nType, uint nCount)
    {
        switch (nType)
        {
            case CurrencyType.TOKEN:
                muToken += nCount;
                break;
            case CurrencyType.MONEY:
                muMoney += nCount;
                break;
            case CurrencyType.ORE:
                muOre += nCount;
                break;
            case CurrencyType.SENIORORE:
                muSeniorOre += nCount;
                break;
            case CurrencyType.PHYSICAL:
                muPhysical += nCount;
                break;
            case CurrencyType.TRANSMITCOUNT:
                // The count is cast to byte first, so only its low 8 bits are added: 300 adds 44.
                mTransmitCount += (byte)nCount;
                break;
            case CurrencyType.ARENASCORE:
                mArenaScore += nCount;
                break;
            case CurrencyType.BUILDQUEUE:
                // Routed through the build-queue method so the result is clamped to the config
                // limit.
                AddBuildQueueCount((byte)nCount);
                break;
			case CurrencyType.WAFER:
				mWafer += nCount;
				break;
            case CurrencyType.ENDLESSMONEY:
                muEndlessMoney += nCount;
                break;
            case CurrencyType.CMDEXP:
                mCommanderExp += nCount;
                break;
            case CurrencyType.GAMBLINGMONEY1:
                muGamblingMoeny1 += nCount;
                break;
            case CurrencyType.GAMBLINGMONEY2:
                muGamblingMoney2 += nCount;
                break;
            case CurrencyType.FRIENDMONEY:
                muFriendMoney += nCount;
                break;
            case CurrencyType.RMBTOKEN:
                // Recharge tokens are not stored in this archive; the Player call handles them.
                Player.AddRechargeToken((int)nCount);
                break;
        }

        EventMgr.FireEvent(EventEnum.OnCurrencyChange);
        Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_CURRENCY);
    }

    /// <summary>
    /// Overwrites the field for nType. There is no RMBTOKEN case here, and this method fires
    /// OnMoneyChange rather than OnCurrencyChange.
    /// </summary>
    public void SetCurrency(CurrencyType nType, uint nCount)
    {
        switch(nType)
        {
            case CurrencyType.TOKEN:
                muToken = nCount;
                break;
            case CurrencyType.MONEY:
                muMoney = nCount;
                break;
            case CurrencyType.ORE:
                muOre = nCount;
                break;
            case CurrencyType.SENIORORE:
                muSeniorOre = nCount;
                break;
            case CurrencyType.TRANSMITCOUNT:
                // Only the low 8 bits are kept, so 300 stores 44.
                mTransmitCount = (byte)nCount;
                break;
            case CurrencyType.ARENASCORE:
                mArenaScore = nCount;
                break;
            case CurrencyType.BUILDQUEUE:
                SetBuildQueueCount((byte)nCount);
                break;
			case CurrencyType.WAFER:
				mWafer = nCount;
				break;
            case CurrencyType.PHYSICAL:
                muPhysical = nCount;
                break;
            case CurrencyType.ENDLESSMONEY:
                muEndlessMoney = nCount;
                break;
            case CurrencyType.CMDEXP:
                mCommanderExp = nCount;
                break;
            case CurrencyType.FRIENDMONEY:
                muFriendMoney = nCount;
                break;
            case CurrencyType.GAMBLINGMONEY1:
                muGamblingMoeny1 = nCount;
                break;
            case CurrencyType.GAMBLINGMONEY2:
                muGamblingMoney2 = nCount;
                break;
        }
        EventMgr.FireEvent(EventEnum.OnMoneyChange);
    }

    //减少资源数量
    public void ReduceCurrency(CurrencyType nType, uint nCount)
    {
        // Subtracts with a floor of zero: a request larger than the balance sets it to 0 instead
        // of wrapping. BUILDQUEUE and RMBTOKEN have no case here.
        switch (nType)
        {
            case CurrencyType.TOKEN:
                Debug.Log("-------------------- ====================ReduceCurrency muToken=" + muToken + ",Token=" + nCount);
                // Spending goes into the lottery's cost-token tally only when the balance covers
                // it in full. For example, a balance of 50 and a cost of 80 zeroes the balance and
                // records nothing.
                if (nCount > muToken)
                {
                    muToken = 0;
                }
                else
                {
                    muToken -= nCount;
                    m_EverydayLotteryArchive.AddCostToken(nCount);
                }
                break;
            case CurrencyType.MONEY:
                if (nCount > muMoney)
                {
                    muMoney = 0;
                }
                else
                {
                    muMoney -= nCount;
                }
                break;
            case CurrencyType.ORE:
                if (nCount > muOre)
                {
                    muOre = 0;
                }
                else
                {
                    muOre -= nCount;
                }
                break;
            case CurrencyType.SENIORORE:
                if (nCount > muSeniorOre)
                {
                    muSeniorOre = 0;
                }
                else
                {
                    muSeniorOre -= nCount;
                }
                break;
            case CurrencyType.TRANSMITCOUNT:
                if (nCount > mTransmitCount)
                {
                    mTransmitCount = 0;
                }
                else
                {
                    // Here nCount is at most mTransmitCount, so the byte cast loses nothing.
                    mTransmitCount -= (byte)nCount;
                }
                break;
            case CurrencyType.ARENASCORE:
                if (nCount > mArenaScore)
                {
                    mArenaScore = 0;
                }
                else
                {
                    mArenaScore -= nCount;
                }
                break;
			case CurrencyType.WAFER:
				if( nCount > mWafer )
				{
					mWafer = 0u;
				}
				else
				{
					mWafer -= nCount;
				}
				break;
            case CurrencyType.PHYSICAL:
                if (nCount > muPhysical)
                {
                    muPhysical = 0;
                }
                else
                {
                    muPhysical -= nCount;
                }
                break;
            case CurrencyType.ENDLESSMONEY:
                if (nCount > muEndlessMoney)
                {
                    muEndlessMoney = 0;
                }
                else
                {
                    muEndlessMoney -= nCount;
                }
                break;
            case CurrencyType.CMDEXP:
                if (nCount > mCommanderExp)
                {
                    mCommanderExp = 0;
                }
                else
                {
                    mCommanderExp -= nCount;
                }
                break;
            case CurrencyType.FRIENDMONEY:
                if (nCount > muFriendMoney)
                {
                    muFriendMoney = 0;
                }
                else
                {
                    muFriendMoney -= nCount;
                }
                break;
            case CurrencyType.GAMBLINGMONEY1:
                if (nCount > muGamblingMoeny1)
                {
                    muGamblingMoeny1 = 0;
                }
                else
                {
                    muGamblingMoeny1 -= nCount;
                }
                break;
            case CurrencyType.GAMBLINGMONEY2:
                if (nCount > muGamblingMoney2)
                {
                    muGamblingMoney2 = 0;
                }
                else
                {
                    muGamblingMoney2 -= nCount;
                }
                break;
        }
        // Fires even when nType matched no case.
        EventMgr.FireEvent(EventEnum.OnCurrencyChange);
    }

    /// <summary>
    /// Returns 0 for any type without a case, such as RMBTOKEN, which then looks the same as an
    /// empty balance.
    /// </summary>
    public uint GetCurrencyCount(CurrencyType nType)
    {
        switch (nType)
        {
            case CurrencyType.TOKEN:
                return muToken;
            case CurrencyType.MONEY:
                return muMoney;
            case CurrencyType.ORE:
                return muOre;
            case CurrencyType.SENIORORE:
                return muSeniorOre;
            case CurrencyType.TRANSMITCOUNT:
                return mTransmitCount;
            case CurrencyType.ARENASCORE:
                return mArenaScore;
            case CurrencyType.BUILDQUEUE:
                return GetBuildQueueCount();
			case CurrencyType.WAFER:
				return mWafer;
            case CurrencyType.ENDLESSMONEY:
                return muEndlessMoney;
            case CurrencyType.CMDEXP:
                return mCommanderExp;
            case CurrencyType.FRIENDMONEY:
                return muFriendMoney;
            case CurrencyType.PHYSICAL:
                return muPhysical;
            case CurrencyType.GAMBLINGMONEY1:
                return muGamblingMoeny1;
            case CurrencyType.GAMBLINGMONEY2:
                return muGamblingMoney2;
            default:
                break;
        }
        return 0;
    }

    /// <summary>
    /// The getter builds a new Vector3 on each call, so changing its result does not touch mPos.
    /// The setter casts each component to int, truncating toward zero, so 2.7 stores 2 and -2.7
    /// stores -2.
    /// </summary>
    public UnityEngine.Vector3 Pos
    {
        get
        {
            return new UnityEngine.Vector3( mPos.x, mPos.y, mPos.z );
        }
        set
        {
            mPos.x = (int)value.x;
            mPos.y = (int)value.y;
            mPos.z = (int)value.z;
        }
    }

    public void ClearAllianceStarID()
    {
        for (int i=0;i<MiningStarMgr.MAX_STAR_SIZE;i++)
        {
            mStarID[i] = -1;
        }
    }

    /// <summary>
    /// The byte addition wraps before the clamp, so 250 plus 10 becomes 4 and only then is compared
    /// with the limit.
    /// </summary>
    public void AddBuildQueueCount(byte nCount)
    {
        muBuildQueueCount += nCount;

        // The limit is read from the game config table and cast to byte.
        GameConfigField record = Table<GameConfigField>.GetField((int)GameConfigKeys.BuildQueueCount);
        if (muBuildQueueCount > (byte)record.mValue)
        {
            muBuildQueueCount = (byte)record.mValue;
        }

        EventMgr.FireEvent(EventEnum.OnExpChg);
    }

    public void SetBuildQueueCount(byte nCount)
    {
        muBuildQueueCount = nCount;

        GameConfigField record = Table<GameConfigField>.GetField((int)GameConfigKeys.BuildQueueCount);
        if (muBuildQueueCount > (byte)record.mValue)
        {
            muBuildQueueCount = (byte)record.mValue;
        }
        EventMgr.FireEvent(EventEnum.OnExpChg);
    }

    /// <summary>
    /// Clamps on read as well, so a limit lower than the stored count takes effect without a new
    /// set. The stored value itself is left unchanged.
    /// </summary>
    public byte GetBuildQueueCount()
    {
        GameConfigField record = Table<GameConfigField>.GetField((int)GameConfigKeys.BuildQueueCount);
        if (muBuildQueueCount > (byte)record.mValue)
        {
            return (byte)record.mValue;
        }
        return muBuildQueueCount;
    }

    public void AddCommanderExp(uint uExp)
    {
        mCommanderExp += uExp;
    }

    /// <summary>
    /// The int is reinterpreted as uint, and SetPlayerParam then keeps only its low mLen bits.
    /// </summary>
    public void SetPlayerMD(MDInfo md, int value)
    {
        SetPlayerParam(md.mIndex, md.mStart, md.mLen, (uint)value);
    }

    public void SetPlayerMD(MDInfo md, uint value)
    {
        SetPlayerParam(md.mIndex, md.mStart, md.mLen, value);
    }

    public int GetPlayerMD(MDInfo md)
    {
        return GetPlayerParam(md.mIndex, md.mStart, md.mLen);
    }

    /// <summary>
    /// Reads and writes through the static Player.PlayerBase rather than through this instance.
    /// </summary>
    public void IncreaseRandomUseTime()
    {
        int iUseTime = Player.PlayerBase.GetPlayerMD(GameMD.MD_RANDOM_SEED_USE_TIME);
        Player.PlayerBase.SetPlayerMD(GameMD.MD_RANDOM_SEED_USE_TIME, iUseTime + 1);
    }

    /// <summary>
    /// Writes value into a bit range of mMD[nIndex] counted from the most significant bit: start is
    /// the offset down from bit 31 and lengt is the width. A range that runs past 32 bits is
    /// ignored without notice, and value bits above lengt are dropped.
    /// </summary>
    public void SetPlayerParam(int nIndex, int start, int lengt, uint value)
    {
        if (start + lengt > 32)
            return;
        uint curValue = (uint)mMD[nIndex];

        // A full-width write is handled separately because C# masks a uint shift count to 5 bits.
        // Without it, 0xffffffff << 32 would stay 0xffffffff and the masks below would discard the
        // whole value.
        if (lengt == 32)
        {
            curValue = value;
        }
        else
        {
            // Worked example with start 4, lengt 8 and value 0xAB: the low 8 bits, 0xAB, shift
            // left by 20 to 0x0AB00000. The mask 0x0FF00000 clears those bits in the current
            // value, and the OR puts the new bits in.
            uint nBitValue = 0xffffffff;
            nBitValue <<= lengt;
            nBitValue = (~nBitValue & value) << (32 - lengt - start);
            uint nBitMask = 0xffffffff;
            nBitMask <<= lengt;
            nBitMask = (~nBitMask & 0xffffffff) << (32 - lengt - start);
            nBitMask = ~nBitMask & curValue;
            curValue = nBitMask | nBitValue;
        }

        mMD[nIndex] = (int)curValue;
    }


    /// <summary>
    /// Reverses SetPlayerParam by shifting the range down to bit 0 and masking off higher bits. For
    /// example, 0x0AB00000 with start 4 and lengt 8 gives 0xAB, which is 171. Returns int.MaxValue
    /// for a range past 32 bits, and a full-width read whose top bit is set comes back negative.
    /// </summary>
    public int GetPlayerParam(int nIndex, int start, int lengt)
    {
        if (start + lengt > 32)
            return int.MaxValue;
        uint uValue = (uint)mMD[nIndex];

        uValue >>= (32 - start - lengt);
        // Skipping the mask at width 32 avoids the same shift-count masking that SetPlayerParam
        // special-cases.
        if (lengt < 32)
        {
            uint nBitMask = 0xffffffff;
            nBitMask <<= lengt;
            uValue = ~nBitMask & uValue;
        }
        return (int)uValue;
    }

    public void SetPlayerParam(MDInfo aInfo, uint value)
    {
        SetPlayerParam(aInfo.mIndex, aInfo.mStart, aInfo.mLen, value);
    }

    public int GetPlayerParam(MDInfo aInfo)
    {
        return GetPlayerParam(aInfo.mIndex, aInfo.mStart, aInfo.mLen);
    }

    public byte GetMaxFriendMaxNum()
    {
        return mbyFriendMaxNum;
    }

    public void SetMaxFriendMaxNum(byte abyNum)
    {
        mbyFriendMaxNum = abyNum;
    }
}

/// <summary>
/// Holds the main-ship choice and a troop list of MAX_PLAYER_FIGHTING_NUM entries.
/// </summary>
public class PlayerTeamData
{
    /// <summary>
    /// This field is static but not readonly, and each instance sizes mTroop from it when the
    /// instance is created.
    /// </summary>
    public static int MAX_PLAYER_FIGHTING_NUM = 8;

    public byte mMainShipIndex;
    public GUID mMainShipGUID = new GUID();

    private uint[] mTroop = new uint[MAX_PLAYER_FIGHTING_NUM];

    public PlayerTeamData()
    {

    }

    public uint[] Troop
    {
        get
        {
            // Returns the internal array itself, so writes through it change this object.
            return mTroop;
        }
        set
        {
            // Copies into the existing array. A longer source makes Array.CopyTo throw, and a
            // shorter one leaves the tail unchanged.
            value.CopyTo(mTroop, 0);
        }
    }

    public void CopyTo(PlayerTeamData ptd)
    {
        ptd.mMainShipGUID = new GUID(mMainShipGUID.Value);
        ptd.mMainShipIndex = mMainShipIndex;
		// Passes through the setter, so the target gets its own copy of the troop values.
		ptd.Troop = Troop;
	}
	
    /// <summary>
    /// Pops the main-ship index, then every troop slot. mMainShipGUID is not read here.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out mMainShipIndex);
        for (int i = 0; i < MAX_PLAYER_FIGHTING_NUM; i++)
        {
            s.PopRecvBuffer(out mTroop[i]);
        }
    }
}
