/*
 * Holds the client-side state of mining points and copies it between containers. While a point's
 * owner state is Monster, the owner getters ignore the stored owner fields and instead read the
 * name, level and battle force from the configuration tables, keyed by the point ID. MiningData
 * keeps the point list plus two timestamps. Its copy methods build fresh MiningPoint objects
 * through MiningPoint.CopyTo, so a copy and its source hold separate point instances.
 */
using System;
using System.Collections.Generic;

public class MiningPointPvpBody
{
    public byte mMainShipIndex;

    public List<uint> mTabID = new List<uint>();

    /// <summary>
    /// The target gets a new list filled element by element, so later edits to either list do not
    /// reach the other.
    /// </summary>
    public void CopyTo(MiningPointPvpBody body)
    {
        body.mMainShipIndex = mMainShipIndex;

        body.mTabID = new List<uint>();
        foreach (uint tabID in mTabID)
        {
            body.mTabID.Add(tabID);
        }
    }
}

public class MiningPoint
{
    public enum OwnerState
    {
        Monster = 0,
        Player = 1,
    }

    public uint mID = 0;
    /// <summary>
    /// Stores an OwnerState as a byte; the owner getters compare it with Monster, and any other
    /// value counts as player-owned.
    /// </summary>
    public byte mEmptyType = (byte)OwnerState.Monster;
    public uint mStock = 0;
    public uint mInvadeTime = 0;
    public uint mProtectTime = 0;
    public uint mRobCount = 0;
    public uint mOwnerGUID = 0;
    public string mOwnerName = null;
    public uint mOutputPercent = 0;
    public int mBattleValue = 0;
    public uint mOwnerLevel = 0;
    public bool mDoubleOut = false;
    public uint mVolume = 0;
    public uint mRestoreTime = 0;
    public uint mLastUpdateTime = 0;
    public uint mCanGatheredTimes = 0;
    public BG_PvpBattleBody mPvpBody = new BG_PvpBattleBody();
    public ShipMemory mMainShip = new ShipMemory();
    public TalentArchive mTalent = new TalentArchive();

    /// <summary>
    /// Returns the point to monster ownership and empties its stock; the stored owner name, GUID
    /// and level stay, but the getters ignore them while the state is Monster.
    /// </summary>
    public void ClearCaptureData()
    {
        mEmptyType = (byte)OwnerState.Monster;
        mStock = 0;
    }

    public void CopyTo(MiningPoint pt)
    {
        pt.mID = mID;
        pt.mEmptyType = mEmptyType;
        pt.mStock = mStock;
        pt.mInvadeTime = mInvadeTime;
        pt.mProtectTime = mProtectTime;
        pt.mOwnerGUID = mOwnerGUID;
        pt.mOwnerName = mOwnerName;
        pt.mOutputPercent = mOutputPercent;
        pt.mBattleValue = mBattleValue;
        pt.mOwnerLevel = mOwnerLevel;
        pt.mDoubleOut = mDoubleOut;
        pt.mVolume = mVolume;
        pt.mRestoreTime = mRestoreTime;
        pt.mLastUpdateTime = mLastUpdateTime;
        pt.mCanGatheredTimes = mCanGatheredTimes;
        // The copy's update time is stamped with the current server time, so it records when the
        // copy was made rather than the source's value.
        pt.mLastUpdateTime = Player.GetCurServerTime();

        mPvpBody.CopyTo(pt.mPvpBody);

        // Both ship steps move data from this point into pt: m_Prop is pulled by the target from
        // the source, while m_Skill is pushed from the source into the target.
        pt.mMainShip.m_Prop.Copy(mMainShip.m_Prop);
        mMainShip.m_Skill.CopyTo(pt.mMainShip.m_Skill, 0);
        pt.mMainShip.m_Type = mMainShip.m_Type;

        mTalent.CopyTo(pt.mTalent);
    }

    /// <summary>
    /// Each call adds one output step, e.g. stock 40 with output 15 becomes 55; the uint sum wraps
    /// past uint.MaxValue.
    /// </summary>
    public void AddBalance()
    {
        mStock += mOutputPercent;
    }

    /// <summary>
    /// For monster-held points the name comes from a chain of tables. The point's MiningPointField
    /// gives a map deploy ID, whose MapDeployField gives a monster team ID, whose MonsterTeamField
    /// holds the name. GetOwnerLevel and GetOwnerBattleValue walk the same chain.
    /// </summary>
    public string GetOwnerName()
    {
        if (mEmptyType == (byte)OwnerState.Monster)
        {
            MiningPointField pLand = Table<MiningPointField>.GetField(mID);

            uint nEmpty = pLand.mEmptyMonster;

            MapDeployField field = Table<MapDeployField>.GetField(nEmpty);

            uint nTeamID = field.MonsterTeamID;

            MonsterTeamField monsterTeamField = Table<MonsterTeamField>.GetField(nTeamID);

            return monsterTeamField.mTeamName;
        }

        return mOwnerName;
    }

    /// <summary>
    /// Returns the later of the two times, e.g. protect 100 and invade 250 give 250.
    /// </summary>
    public uint GetLastProtectTime()
    {
        if (mProtectTime < mInvadeTime)
        {
            return mInvadeTime;
        }

        return mProtectTime;
    }

    public void ClearProtect()
    {
        mProtectTime = 0;
    }

    /// <summary>
    /// Monster-held points report uint.MaxValue instead of the stored GUID.
    /// </summary>
    public uint GetOwnerGUID()
    {
        if (mEmptyType == (byte)OwnerState.Monster)
        {
            return uint.MaxValue;
        }

        return mOwnerGUID;
    }

    public uint GetOwnerLevel()
    {
        if (mEmptyType == (byte)OwnerState.Monster)
        {
            uint nPtID = mID;
            MiningPointField pLand = Table<MiningPointField>.GetField(nPtID);

            uint nEmpty = pLand.mEmptyMonster;

            MapDeployField field = Table<MapDeployField>.GetField(nEmpty);

            uint nTeamID = field.MonsterTeamID;

            MonsterTeamField monsterTeam = Table<MonsterTeamField>.GetField(nTeamID);

            return monsterTeam.mTeamLevel;
        }

        return mOwnerLevel;
    }

    /// <summary>
    /// Each entry overwrites mpo, so this returns the last entry the enumeration yields, or null
    /// when mOut is empty; GetOut below returns the first instead.
    /// </summary>
    public MiningPointOut GetFirstOutPut()
    {
        MiningPointField pLand = Table<MiningPointField>.GetField(mID);

        MiningPointOut mpo = null;
        foreach (var po in pLand.mOut)
        {
            mpo = po.Value;
        }

        return mpo;
    }

    public string GetName()
    {
        MiningPointField pLand = Table<MiningPointField>.GetField(mID);

        return pLand.mMiningAreaName;
    }

    public uint GetOwnerBattleValue()
    {
        if (mEmptyType == (byte)OwnerState.Monster)
        {
            uint nPtID = mID;
            MiningPointField pLand = Table<MiningPointField>.GetField(nPtID);

            uint nEmpty = pLand.mEmptyMonster;

            MapDeployField field = Table<MapDeployField>.GetField(nEmpty);

            uint nTeamID = field.MonsterTeamID;

            MonsterTeamField monsterTeam = Table<MonsterTeamField>.GetField(nTeamID);

            return (uint)monsterTeam.CalculateMonsterBattleForce();
        }

        return (uint)mBattleValue;
    }

    /// <summary>
    /// True while volume remains or no restore time is set; volume 0 with restore time 500 gives
    /// false.
    /// </summary>
    public bool IsOutputState()
    {
        if (mVolume > 0 || mRestoreTime == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Both values must be zero, so every point in this state also passes IsOutputState.
    /// </summary>
    public bool IsOrgState()
    {
        if (mRestoreTime == 0 && mVolume == 0)
        {
            return true;
        }
        return false;
    }

    public bool IsPlayerState()
    {
        if (mEmptyType == (byte)OwnerState.Monster)
        {
            return false;
        }

        return true;
    }

    public bool IsProtected()
    {
        if (mEmptyType == (byte)OwnerState.Monster)
        {
            return false;
        }

        if (GetProtectDownTime() == 0)
        {
            return false;
        }

        return true;
    }

    public MiningPointOut GetOut()
    {
        MiningPointField pLand = Table<MiningPointField>.GetField(mID);

        foreach (var po in pLand.mOut)
        {
            return po.Value;
        }

        return null;
    }

    /// <summary>
    /// Returns the time left until mProtectTime, e.g. protect 1000 at server time 940 gives 60. At
    /// or after that time it returns 0 instead of letting the uint subtraction wrap.
    /// </summary>
    public uint GetProtectDownTime()
    {
        uint nCurTime = Player.GetCurServerTime();

        if (mProtectTime <= nCurTime)
        {
            return 0;
        }

        uint nDownTime = mProtectTime - nCurTime;

        return nDownTime;
    }

    /// <summary>
    /// Scales the configured StarCaptureProtectTime value by 60, e.g. 30 becomes 1800.
    /// </summary>
    uint GetProtectimeMining()
    {
        uint nMin = GameConfigField.GetValue(GameConfigKeys.StarCaptureProtectTime);
        nMin *= 60;
        return nMin;
    }
}

public class MiningPointList : List<MiningPoint>
{
    
}

public class MiningData
{
    public uint mBalanceTime;    // 掠夺的产出时间
    public uint mDoubleTime;   // 双倍产出结束时间点

    public MiningPointList mMiningList = new MiningPointList();

    public void Clear()
    {
        mBalanceTime = 0;
        mDoubleTime = 0;
        mMiningList.Clear();
    }

    /// <summary>
    /// Replaces dest's list with a new one of freshly copied points, so dest shares no MiningPoint
    /// objects with this instance.
    /// </summary>
    public void CopyTo(MiningData dest)
    {
        dest.mBalanceTime = mBalanceTime;
        dest.mDoubleTime = mDoubleTime;

        dest.mMiningList = new MiningPointList();

        foreach (MiningPoint pt in mMiningList)
        {
            MiningPoint newPt = new MiningPoint();
            pt.CopyTo(newPt);
            dest.mMiningList.Add(newPt);
        }
    }

    /// <summary>
    /// Empties the caller's list in place and refills it with copies, keeping the caller's list
    /// object.
    /// </summary>
    public void ResetMiningPointList(MiningPointList dest)
    {
        dest.Clear();

        foreach (MiningPoint pt in mMiningList)
        {
            MiningPoint newPt = new MiningPoint();
            pt.CopyTo(newPt);
            dest.Add(newPt);
        }
    }

    /// <summary>
    /// Linear scan that returns the first point with a matching ID, or null; the result is the live
    /// instance, not a copy.
    /// </summary>
    public MiningPoint GetMiningPoint( uint nPtID)
    {
        foreach (MiningPoint pt in mMiningList)
        {
            if (pt.mID == nPtID)
            {
                return pt;
            }
        }
        return null;
    }
}

public class MiningArea
{
    public uint mAreaID;
    public string mAreaName;
    public uint mBelongStar;
}
