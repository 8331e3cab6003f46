// 技能协议

using System.Collections.Generic;

// 技能释放时
public class SkillRelease
{
    public byte mIndex;           // 释放，对象索引
    public uint mTime;            // 动作时刻（这个用于服务器上计算，客户端无用）
    public uint mSkill;           // 释放的技能
    public List<HitTarget> mTarget = new List<HitTarget>();

}

public class HitTarget
{
    public byte mIndex;           // 目标索引
    /// <summary>
    /// A bit field; MISS and LOSTTARGET below each read a single bit of it.
    /// </summary>
    public ushort m_EffResult;      // 技能对受击者的效果

    /// <summary>
    /// Bit 0x4 marks a miss and bit 0x8 a lost target, so 12 sets both flags and 4 sets only MISS.
    /// </summary>
    public bool MISS
    {
        get
        {
            return (m_EffResult & 4) > 0;
        }
    }

    public bool LOSTTARGET
    {
        get
        {
            return (m_EffResult & 8) > 0;
        }
    }
}

// 技能吟唱时
public class SkillSing
{
    public byte mIndex;               // 释放对象
    public uint mTime;               // 吟唱时刻
    public uint mSkill;              // 吟唱技能
}

// 技能吟唱打断
public class SkillBreak
{
    public byte mIndex;           // 吟唱打断对象
    public uint mTime;            // 吟唱打断时刻
    public uint mSkill;           // 吟唱技能
}

// 技能对目标生效时（包括释放者自身）
public class SkillEffect
{
    public byte mReleaseIndex;    // 技能释放者
    public uint mSkillID;         // 技能ID
    public byte mSelfIndex;       // 技能效果作用对象
    public ushort mEffResult;       // 技能对技能对象效果
    public int mDamage;           // 技能对技能对象血量

    public uint mTime;             // 技能作用时刻
}

/// <summary>
/// 一次技能效果的结果
/// </summary>
public class ServerSkillEffect
{
    public byte mReleaseIndex;              // 技能释放者
    public uint mSkillID;                   // 技能ID
    public List<EffectResult> mResult = new List<EffectResult>();
};

/// <summary>
/// Holds the same per-target fields as SkillEffect, collected in one ServerSkillEffect list for all
/// targets of a release.
/// </summary>
public class EffectResult
{
    public byte mSelfIndex;       // 技能效果作用对象
    public ushort mEffResult;       // 技能对技能对象效果
    public int mDamage;           // 技能对技能对象血量
}

// 战斗回放数据格式
public class BattleRecord
{
    public uint mEndTime;                 // 战斗结束时刻
    public List<SkillSing> mSing = new List<SkillSing>();
    public List<SkillBreak> mBreak = new List<SkillBreak>();
    public List<SkillRelease> mRelease = new List<SkillRelease>();
    public List<SkillEffect> mEffect = new List<SkillEffect>();
}

// 战斗场景
public class BattleScene
{
    public enum BattleFlag
    {
        /// <summary>
        /// Tested as a bit within BattleScene.mFlag, e.g. mFlag 1 or 3 has it set.
        /// </summary>
        eFLAG_JUMP = 0X1,                // 每战斗结束后是否跳转
    };

    public uint mDeployID;         // 场景资源ID
    public byte mFlag;            // 战斗是否跳转（战斗场景为基地）
}

// 战斗体
public class BattleBody
{
    /// <summary>
    /// Static and writable; the arrays here and in BattleBalance read it when each object is
    /// created, so changing it affects only objects built afterwards.
    /// </summary>
    public static int MAX_PLAYER_FIGHTING_NUM = 8;               // 一方最大战斗个数

    public byte mEnemyShipIndex;        // 敌人战舰 mEnemyDataID[mEnemyShipIndex]
    public byte mTeamShipIndex;         // 编队战舰 mTeamDataID[mTeamShipIndex]
    public uint[] mEnemyDataID = new uint[MAX_PLAYER_FIGHTING_NUM];
    public uint[] mTeamDataID = new uint[MAX_PLAYER_FIGHTING_NUM];
}

// 一场战斗
public class BattleBalance
{
    public byte mBattleType;            // 战斗类型
    public BATTLE_TYPE_CLIENT mEnemyType;            // 敌人类型

    public BattleScene mScene = new BattleScene();      // 战斗场景
    public BattleBody mBody = new BattleBody();       // 战斗实体

    public BattleRecord mRecord = new BattleRecord();     // 战斗记录

    public BattleLost mLost = new BattleLost();

    /// <summary>
    /// These arrays cover both sides at once: 2 × 8 = 16 slots with the default limit.
    /// </summary>
    public int[] mHpInfo = new int[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
    public int[] mHpDefaultInfo = new int[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];

    public uint[] mEnterTime = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
    public uint[] mPrepareTime = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
}

/// <summary>
/// Collects the ships lost or broken in one battle for the team and enemy sides, each stored as a
/// position and ID pair.
/// </summary>
public class BattleLost
{
    public BattleLost()
    {

    }

    /// <summary>
    /// The byte/uint constructor casts the ID to int.
    /// </summary>
    public class LostInfo
    {
        public int mShipID;
        public int mShipPos;
        public LostInfo()
        {
        }

        public LostInfo(byte pos, uint id)
        {
            mShipID = (int)id;
            mShipPos = pos;
        }

        public LostInfo(int pos, int id)
        {
            mShipID = id;
            mShipPos = pos;
        }

        /// <summary>
        /// Integer division by 100, e.g. ship ID 10503 gives 105.
        /// </summary>
        public int ShipOriID
        {
            get
            {
                return mShipID / 100;
            }
        }
    }

    /// <summary>
    /// Only a getter is exposed, so the team loss list object cannot be replaced from outside,
    /// unlike TeamBroken and EnemyLost.
    /// </summary>
    List<LostInfo> mTeamLost = new List<LostInfo>();
    public List<LostInfo> TeamLost
    {
        get
        {
            return mTeamLost;
        }
    }

    List<LostInfo> mTeamBroken = new List<LostInfo>();
    public List<LostInfo> TeamBroken
    {
        get
        {
            return mTeamBroken;
        }
        set
        {
            mTeamBroken = value;
        }
    }

    List<LostInfo> mEnemyLost = new List<LostInfo>();
    public List<LostInfo> EnemyLost
    {
        get
        {
            return mEnemyLost;
        }
        set
        {
            mEnemyLost = value;
        }
    }

    /// <summary>
    /// The overloads mirror the LostInfo constructors, so both (byte, uint) and (int, int) pairs
    /// can be recorded.
    /// </summary>
    public void AddTeamLost(byte pos, uint id)
    {
        mTeamLost.Add(new LostInfo(pos, id));
    }

    public void AddTeamLost(int pos, int id)
    {
        mTeamLost.Add(new LostInfo(pos, id));
    }

    public void AddEnemyLost(byte pos, uint id)
    {
        mEnemyLost.Add(new LostInfo(pos, id));
    }

    public void AddEnemyLost(int pos, int id)
    {
        mEnemyLost.Add(new LostInfo(pos, id));
    }

    public void AddTeamBroken(int pos, int id)
    {
        mTeamBroken.Add(new LostInfo(pos, id));
    }

    /// <summary>
    /// Clears the target's enemy and team loss lists and appends new LostInfo objects, so the
    /// target shares no entries; its TeamBroken list is left as it is.
    /// </summary>
    public void CopyTo(BattleLost target)
    {
        target.EnemyLost.Clear();
        target.TeamLost.Clear();

        foreach (var v in TeamLost)
        {
            target.AddTeamLost(v.mShipPos, v.mShipID);
        }

        foreach (var v in EnemyLost)
        {
            target.AddEnemyLost(v.mShipPos, v.mShipID);
        }
    }
}
