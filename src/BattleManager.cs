/*
 * Holds the state of one battle in static fields and answers display questions about it. A
 * BattleBalance from the server is copied in through the Balance setter, which also marks the
 * battle ready. A text replay can instead be rebuilt by LoadBalance, which reads the line format
 * SaveBalance writes. The ship lookups (GetMaxHp, GetShipName, GetShipLevel and the icon getters)
 * map a combined slot index, team slots first and enemy slots after, to config-table rows chosen
 * by battle type and enemy type. SwapAttacker mirrors the stored battle so the other side appears
 * as the team, and Clear swaps most state for fresh objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

#region BattleBalance
/// <summary>
/// Every member is static, so only one battle is held at a time. Combined slot indices run from 0
/// up to twice BattleBody.MAX_PLAYER_FIGHTING_NUM minus one: the lower half is the team and the
/// upper half the enemy.
/// </summary>
public class BattleManager
{
    /// <summary>
    /// Level threshold read by LvUpCheck. Moving from below this level to this level or above sets
    /// mNeedToShine.
    /// </summary>
    public const int toPlayerLevel = 7;

    // BattleBalance.mBattleType (0 is plain PVE)
    public enum BATTLE_TYPE
    {
        ATTRACK = 1,        // 星球争夺, enemy kind from mEnemyType
        TRUE_BATTLE = 2,    // 竞技PVP
        JUST_DEMO = 3,      // 联盟战
    }

    /// <summary>
    /// The one shared balance object. The Balance setter copies into it rather than replacing it,
    /// so arrays and lists fetched earlier through EnemyArray, SkillSing and similar getters see
    /// the new battle. Clear instead assigns a new object, which leaves those earlier references on
    /// the old data.
    /// </summary>
    static private BattleBalance mBalance = new BattleBalance();
    /// <summary>
    /// The Award setter copies into this instance, so holders of the reference see updated values;
    /// Clear replaces it.
    /// </summary>
    static private BattleAward mAward = new BattleAward();
    /// <summary>
    /// Exposed as MaxEnterTime. This class only stores it, and Clear resets it to 0.
    /// </summary>
    static private uint mMaxTime = 0;
    static private BattleLogicType mBattleLogicType = BattleLogicType.BT_COMMON;

    /// <summary>
    /// Set to true each time the Balance setter runs. It becomes false again only through Clear or
    /// the BattleReady setter.
    /// </summary>
    static private bool mBattleReady = false;
    static private bool mBattleScene = false;
    static private bool mBattleWin = false;
    /// <summary>
    /// Drops of the current battle, each tagged with the slot index it came from. CheckDrop and
    /// GetDrop scan it in insertion order.
    /// </summary>
    static public List<BattleDrop> mDrops = new List<BattleDrop>();
    /// <summary>
    /// One flag per team slot only, not per enemy slot. The ShinnyList setter copies into this
    /// array.
    /// </summary>
    static private bool[] mShinnyFlag = new bool[BattleBody.MAX_PLAYER_FIGHTING_NUM];
    static private bool mBattleDispose = false;
    static private bool mNeedFly = false;

    static public bool NeedFly
    {
        get { return mNeedFly; }
        set { mNeedFly = value; }
    }

    /// <summary>
    /// Per-slot display data for both sides, sized for the combined index. Only LoadBalance fills
    /// these, from a saved replay; index i follows the same team-then-enemy numbering as the
    /// lookups.
    /// </summary>
    static public string[] mShipResDirList = new string[BattleBody.MAX_PLAYER_FIGHTING_NUM *2];
    static public int[] mShipArmorList = new int[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
    static public string[] mShipNameList = new string[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
    static public int[] mShipLvList = new int[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
    static public string[] mShipIconDir = new string[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
    static int mMyPower = 0;
    /// <summary>
    /// Set by LvUpCheck. Nothing in this class clears it, Clear included.
    /// </summary>
    static public bool mNeedToShine = false;
    /// <summary>
    /// Clear replaces this with a new instance.
    /// </summary>
    static public BattleStatistic mBattleStatistic = new BattleStatistic();

    /// <summary>
    /// 联盟战用 获取双方战力，从客户端外扩展赋值
    /// </summary>
    static private int mAllianceEnemyPower = 0;
    static private int mAllianceMyPower = 0;
    static private string mAllianceEnemyName = string.Empty;
    static private UInt16 mSystemParamRate = 0;
    /// <summary>
    /// Sprite names stored by SetShipIcons and handed out by GetShipIconSprite for team ships and
    /// plain-PVE enemies. Both start empty, and Clear leaves them unchanged.
    /// </summary>
    static string mLeaderIconSprite = string.Empty;
    static string mTroopIconSprite = string.Empty;

    static public BattleLogicType BattleLogicType
    {
        get{return mBattleLogicType;}
        set { mBattleLogicType = value; }
    }

    static public BattleAward Award 
    {
        get{return mAward;}
        // Copies into the existing award object instead of replacing the reference.
        set{value.CopyTo(mAward);}
    }

    static public int MyPower
    {
        get{ return mMyPower;}
        set{ mMyPower = value;}
    }

    /// <summary>
    /// Computed from tables on every read, never stored. The deploy id selects a MapDeployField,
    /// its MonsterTeamID selects a monster team, and the battleForce of each listed monster id
    /// above 0 is summed. For example, ids 101, 0 and 102 with forces 300 and 500 give 800.
    /// </summary>
    static public int EnemyPower
    {
        get{
            int power = 0;
            
            // A deploy id of 0 skips every table lookup, so the result is 0.
            if( mBalance.mScene.mDeployID != 0 )
            {
                MapDeployField deployField = Table<MapDeployField>.GetField(mBalance.mScene.mDeployID);
                MonsterTeamField monsterTeamField = Table<MonsterTeamField>.GetField(deployField.MonsterTeamID);
                foreach(int monsterID in monsterTeamField.MonsterIDs)
                {
                    // Ids of 0 or below are empty entries in the team list and add nothing.
                    if(monsterID > 0)
                    {
                        MonsterField monsterField = Table<MonsterField>.GetField(monsterID);
                        power += monsterField.battleForce;
                    }
                }
            }

            return power;
        }
    }

    /// <summary>
    /// 联盟战用 对方战力
    /// </summary>
    static public int AllianceEnemyPower 
    {
        get { return mAllianceEnemyPower; }
        set { mAllianceEnemyPower = value; }
    }
    /// <summary>
    /// 联盟战用 我方战力
    /// </summary>
    static public int AllianceMyPower 
    {
        get { return mAllianceMyPower; }
        set { mAllianceMyPower = value; }
    }

    /// <summary>
    /// 联盟战用 敌方联盟名字
    /// </summary>
    static public string AllianceEnemyName
    {
        get { return mAllianceEnemyName; }
        set { mAllianceEnemyName = value; }
    }
    /// <summary>
    /// The getter returns the live object. The setter copies the incoming balance member by member
    /// into mBalance, so the two objects share no arrays or record lists afterwards.
    /// </summary>
    static public BattleBalance Balance
    {
       get { return mBalance;}
       
       set 
       {

           // Scene values are plain fields and are assigned directly.
           mBalance.mScene.mDeployID = value.mScene.mDeployID;
           mBalance.mScene.mFlag = value.mScene.mFlag;

           // Array.CopyTo at index 0 throws if the incoming array is longer than the stored one. A
           // shorter one leaves the tail entries from the previous battle in place.
           value.mBody.mEnemyDataID.CopyTo(mBalance.mBody.mEnemyDataID,0);
           value.mBody.mTeamDataID.CopyTo(mBalance.mBody.mTeamDataID,0);
           mBalance.mBody.mEnemyShipIndex = value.mBody.mEnemyShipIndex;
           mBalance.mBody.mTeamShipIndex  = value.mBody.mTeamShipIndex;


           // Each record list is cleared and refilled with new objects. This way SwapAttacker,
           // which edits these records in place, never changes the caller's balance.
           mBalance.mRecord.mEffect.Clear();
           foreach (SkillEffect cur in value.mRecord.mEffect)
           {
               SkillEffect eff = new SkillEffect();
               eff.mDamage           = cur.mDamage;
               eff.mEffResult         = cur.mEffResult;
               eff.mReleaseIndex      = cur.mReleaseIndex;
               eff.mSelfIndex         = cur.mSelfIndex;
               eff.mSkillID           = cur.mSkillID;
               eff.mTime              = cur.mTime;

               mBalance.mRecord.mEffect.Add(eff);
           }

           mBalance.mRecord.mRelease.Clear();
           foreach (SkillRelease cur in value.mRecord.mRelease)
           {
               SkillRelease rls    = new SkillRelease();
               rls.mIndex      = cur.mIndex;
               rls.mSkill      = cur.mSkill;
               // Hit targets get new objects in the copied release's own target list, for the same
               // reason as above.
               foreach (HitTarget tar in cur.mTarget)
               {
                   HitTarget t    = new HitTarget();
                   t.mIndex       = tar.mIndex;
                   t.m_EffResult  = tar.m_EffResult;
                   rls.mTarget.Add(t);
               }
               rls.mTime       = cur.mTime;
               
               mBalance.mRecord.mRelease.Add(rls);
           }

           mBalance.mRecord.mSing.Clear();
           foreach (SkillSing cur in value.mRecord.mSing)
           {
               SkillSing sg = new SkillSing();
               sg.mIndex = cur.mIndex;
               sg.mSkill = cur.mSkill;
               sg.mTime = cur.mTime;

               mBalance.mRecord.mSing.Add(sg);
           }

           mBalance.mRecord.mBreak.Clear();
           foreach (SkillBreak cur in value.mRecord.mBreak)
           {
               SkillBreak brk = new SkillBreak();
               brk.mIndex = cur.mIndex;
               brk.mSkill = cur.mSkill;
               brk.mTime = cur.mTime;

               mBalance.mRecord.mBreak.Add(brk);
           }

           mBalance.mRecord.mEndTime = value.mRecord.mEndTime;

           // Losses, enter times, prepare times and both HP tables are copied into storage that
           // mBalance already owns.
           value.mLost.CopyTo(mBalance.mLost);
           value.mEnterTime.CopyTo(mBalance.mEnterTime, 0);
           value.mPrepareTime.CopyTo(mBalance.mPrepareTime, 0);
           value.mHpInfo.CopyTo(mBalance.mHpInfo, 0);
           value.mHpDefaultInfo.CopyTo(mBalance.mHpDefaultInfo, 0);

           // Storing a balance is what marks the battle ready. The battle type and enemy type that
           // drive every lookup are copied here as well.
           mBattleReady = true;
           mBalance.mBattleType = value.mBattleType;
           mBalance.mEnemyType = value.mEnemyType;
       } 
    }

    /// <summary>
    /// Returns the array inside mBalance, not a copy, so writes through it change the stored
    /// battle.
    /// </summary>
    static public uint[] EnemyArray
    {
        get { return mBalance.mBody.mEnemyDataID; }
    }

    static public uint[] TeamArray
    {
        get { return mBalance.mBody.mTeamDataID; }
    }

    static public List<SkillSing> SkillSing
    {
        get { return mBalance.mRecord.mSing; }
    }

    static public List<SkillBreak> SkillBreak
    {
        get { return mBalance.mRecord.mBreak; }
    }

    static public List<SkillRelease> SkillRelease
    {
        get { return mBalance.mRecord.mRelease; }
    }

    static public List<SkillEffect> SkillEffect
    {
        get { return mBalance.mRecord.mEffect; }
    }

    static public int Deploy
    {
        get { return (int)mBalance.mScene.mDeployID; }
    }

    /// <summary>
    /// Bit 0 of the scene flag decides this. A flag of 3 gives true, and 2 gives false.
    /// </summary>
    static public bool IsBattleCanJump
    {
        get { return ((mBalance.mScene.mFlag & 0x01) > 0); }
    }

    static public uint[] EnterTimeList
    {
        get { return mBalance.mEnterTime; }
        // Copies into the existing array. A source longer than the stored array throws.
        set { value.CopyTo(mBalance.mEnterTime, 0); }
    }

    static public uint[] PrepareTimeList
    {
        get { return mBalance.mPrepareTime; }
        set { value.CopyTo(mBalance.mPrepareTime, 0); }
    }

    static public uint MaxEnterTime
    {
        get { return mMaxTime; }
        set { mMaxTime = value; }
    }

    /// <summary>
    /// Taken from the server record by the Balance setter, or from the last effect's time when
    /// LoadBalance reads a replay.
    /// </summary>
    static public uint BattleEndTime
    {
        get { return mBalance.mRecord.mEndTime; }
    }

    static public bool BattleReady
    {
        get { return mBattleReady; }
        set { mBattleReady = value; }
    }

    static public bool IsBattleScene
    {
        get { return mBattleScene; }
        set { mBattleScene = value; }
    }

    static public bool BattleWin
    {
        get { return mBattleWin; }
        set { mBattleWin = value; }
    }
    
    /// <summary>
    /// Reads the HP table directly at the combined slot index with no range check, so an index
    /// outside mHpInfo throws.
    /// </summary>
    static public int GetMaxHpPro(int index)
    {
        return Balance.mHpInfo[index];
    }

    static public int GetDefualtHpPro(int index)
    {
        return Balance.mHpDefaultInfo[index];
    }

    /// <summary>
    /// Returns maximum HP for a combined slot. For team slots, the lead slot reads
    /// LeadShipField.mHP and the others read ChildShipField.mShield. Enemy slots subtract
    /// MAX_PLAYER_FIGHTING_NUM to index EnemyArray. Plain PVE and the PVE enemy type read
    /// MonsterField.Armour; other enemy types choose lead or child by position.
    /// </summary>
    static public int GetMaxHp(int index)
    {
        if (index < BattleBody.MAX_PLAYER_FIGHTING_NUM)
        {
            if (index == Balance.mBody.mTeamShipIndex)
            {
                int record = (int)TeamArray[index];
                LeadShipField field = Table<LeadShipField>.GetField(record);
                return field.mHP;
            }
            else
            {
                int record = (int)TeamArray[index];
                // A record of 0 or below marks an empty slot and yields 0.
                if (record <= 0)
                    return 0;

                ChildShipField field = Table<ChildShipField>.GetField(record);

                return field.mShield;
            }    
        }
        else
        {
            // Battle type 0 is plain PVE, per the comment on BATTLE_TYPE. It is checked before the
            // enemy type.
            if (mBalance.mBattleType == 0)
            {
                int record = (int)EnemyArray[index - BattleBody.MAX_PLAYER_FIGHTING_NUM];
                if (record <= 0)
                    return 0;

                MonsterField field = Table<MonsterField>.GetField(record);
                
                return field.Armour;
            }
            else if (mBalance.mEnemyType == BATTLE_TYPE_CLIENT.PVE)
            {
                int record = (int)EnemyArray[index - BattleBody.MAX_PLAYER_FIGHTING_NUM];
                if (record <= 0)
                    return 0;

                MonsterField field = Table<MonsterField>.GetField(record);

                return field.Armour;
            }
            else
            {
                // The modulo turns an enemy slot into its position within the enemy side. With
                // MAX_PLAYER_FIGHTING_NUM as m, slot m+2 becomes 2, which is then compared with
                // the enemy lead position.
                if ((index % BattleBody.MAX_PLAYER_FIGHTING_NUM) == Balance.mBody.mEnemyShipIndex)
                {
                    int record = (int)EnemyArray[index - BattleBody.MAX_PLAYER_FIGHTING_NUM];
                    if (record <= 0)
                        return 0;

                    LeadShipField field = Table<LeadShipField>.GetField(record);

                    return field.mHP;
                }
                else
                {
                    int record = (int)EnemyArray[index - BattleBody.MAX_PLAYER_FIGHTING_NUM];
                    if (record <= 0)
                        return 0;

                    ChildShipField field = Table<ChildShipField>.GetField(record);

                    return field.mShield;
                }
            }
        }
    }

    /// <summary>
    /// 获取船的名称，对策划来说，游戏中不同地方，需要显示的船的名字不同
    /// 比如，舰队中，AI友军船的名称不用显示成主角船的名字，要统一显示成友军船
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    static public string GetShipName(int index)
    {
        // Battle type 3, the value of JUST_DEMO, is handled first. Every team slot reads
        // LeadShipField whether or not it is the lead. Enemy slots read LeadShipField for ALNC or
        // MonsterField for ALNPVE. Any other enemy type falls through to the general lookup below.
        if(mBalance.mBattleType == 3)
        {
            if (index < BattleBody.MAX_PLAYER_FIGHTING_NUM)
            {
                int record = (int)TeamArray[index];
                LeadShipField field = Table<LeadShipField>.GetField(record);
                return field.name;
            }
            else
            {
                if (mBalance.mEnemyType == BATTLE_TYPE_CLIENT.ALNC)
                {
                    // Here the enemy position is index % 8. Slot 10, for instance, reads enemy
                    // entry 2.
                    int record = (int)EnemyArray[(int)index % 8];
                    LeadShipField field = Table<LeadShipField>.GetField(record);
                    return field.name;
                }
                else if (mBalance.mEnemyType == BATTLE_TYPE_CLIENT.ALNPVE)
                {
                    int record = (int)EnemyArray[(int)index % 8];
                    MonsterField field = Table<MonsterField>.GetField(record);
                    return field.name;
                }
            }
        }

        // The general lookup follows the same branch structure as GetMaxHp but returns names.
        // Empty slots give an empty string rather than 0.
        if (index < BattleBody.MAX_PLAYER_FIGHTING_NUM)
        {
            if (index == Balance.mBody.mTeamShipIndex)
            {
                int record = (int)TeamArray[index];
                LeadShipField field = Table<LeadShipField>.GetField(record);
                return field.name;
            }
            else
            {
                int record = (int)TeamArray[index];
                if (record <= 0)
                    return string.Empty;
                ChildShipField field = Table<ChildShipField>.GetField(record);
                return field.mName;
            }
        }
        else
        {
            if (mBalance.mBattleType == 0)
            {
                int record = (int)EnemyArray[index - BattleBody.MAX_PLAYER_FIGHTING_NUM];
                if (record <= 0)
                    return string.Empty;

                MonsterField field = Table<MonsterField>.GetField(record);
                
                return field.name;
            }
            else if (mBalance.mEnemyType == BATTLE_TYPE_CLIENT.PVE)
            {
                int record = (int)EnemyArray[index - BattleBody.MAX_PLAYER_FIGHTING_NUM];
                if (record <= 0)
                    return string.Empty;

                MonsterField field = Table<MonsterField>.GetField(record);

                return field.name;
            }
            else
            {
                // indexUint is the position within the enemy side. For slots in the enemy half,
                // mEnemyDataID[indexUint] is the same entry as EnemyArray[index -
                // MAX_PLAYER_FIGHTING_NUM], because EnemyArray returns that array.
                uint indexUint = (uint)(index % BattleBody.MAX_PLAYER_FIGHTING_NUM);
                if (indexUint == Balance.mBody.mEnemyShipIndex)
                {
                    int record = (int)mBalance.mBody.mEnemyDataID[indexUint];
                    if (record <= 0)
                        return string.Empty;

                    LeadShipField field = Table<LeadShipField>.GetField(record);

                    return field.name;
                }
                else
                {
                    int record = (int)EnemyArray[index - BattleBody.MAX_PLAYER_FIGHTING_NUM];
                    if (record <= 0)
                        return string.Empty;

                    ChildShipField field = Table<ChildShipField>.GetField(record);

                    return field.mName;
                }
            }
        }
    }

    /// <summary>
    /// 和GetShipName类似，GetShipLevel获取船的等级，对策划来说，游戏中不同地方，需要显示的船的等级不同
    /// 比如，舰队中，AI友军船的等级不用显示成主角船的等级，要统一显示成友军等级
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    static public int GetShipLevel(int index)
    {
        // In battle type 3, a team ship uses LeadShipField's level only when the enemy type is
        // ALNC and the table holds the id. Otherwise its level comes from the id itself, as below.
        if(mBalance.mBattleType == 3)
        {
            if (index < BattleBody.MAX_PLAYER_FIGHTING_NUM)
            {
                int record = (int)TeamArray[index];
                if (record <= 0)
                    return 0;

                if (mBalance.mEnemyType == BATTLE_TYPE_CLIENT.ALNC && Table<LeadShipField>.IsHaveField(record))
                {
                    LeadShipField field = Table<LeadShipField>.GetField(record);
                    return field.mShipLevel;
                }
                else
                    return record % 100;
            }
            else
            {
                // ALNC enemies fall back to the id-derived level when LeadShipField has no row.
                // ALNPVE enemies always read MonsterField.mLevel.
                if (mBalance.mEnemyType == BATTLE_TYPE_CLIENT.ALNC)
                {
                    int record = (int)EnemyArray[(int)index % 8];
                    if (record <= 0)
                        return 0;
                    if (Table<LeadShipField>.IsHaveField(record))
                    {
                        LeadShipField field = Table<LeadShipField>.GetField(record);
                        return field.mShipLevel;
                    }
                    else
                        return record % 100;
                }
                else if (mBalance.mEnemyType == BATTLE_TYPE_CLIENT.ALNPVE)
                {
                    int record = (int)EnemyArray[(int)index % 8];
                    MonsterField field = Table<MonsterField>.GetField(record);
                    return field.mLevel;
                }
            }
        }

        if (index < BattleBody.MAX_PLAYER_FIGHTING_NUM)
        {
            if (index == Balance.mBody.mTeamShipIndex)
            {
                int record = (int)TeamArray[index];
                if (record <= 0)
                    return 0;

                LeadShipField field = Table<LeadShipField>.GetField(record);
                return field.mShipLevel;
            }
            else
            {
                int record = (int)TeamArray[index];
                if (record <= 0)
                    return 0;
                // Non-lead team ships take their level from the id. record % 100 keeps the last
                // two decimal digits, so 30512 gives 12.
                return record % 100;
            }
        }
        else
        {
            if (mBalance.mBattleType == 0)
            {
                int record = (int)EnemyArray[index - BattleBody.MAX_PLAYER_FIGHTING_NUM];
                if (record <= 0)
                    return 0;

                MonsterField field = Table<MonsterField>.GetField(record);
                return field.mLevel;
            }
            else if (mBalance.mEnemyType == BATTLE_TYPE_CLIENT.PVE)
            {
                int record = (int)EnemyArray[index - BattleBody.MAX_PLAYER_FIGHTING_NUM];
                if (record <= 0)
                    return 0;

                MonsterField field = Table<MonsterField>.GetField(record);
                return field.mLevel;
            }
            else
            {
                uint indexUint = (uint)(index % BattleBody.MAX_PLAYER_FIGHTING_NUM);
                // indexUint is already below MAX_PLAYER_FIGHTING_NUM, so the second modulo leaves
                // it unchanged before the lead comparison.
                if (indexUint % BattleBody.MAX_PLAYER_FIGHTING_NUM == Balance.mBody.mEnemyShipIndex)
                {
                    int record = (int)mBalance.mBody.mEnemyDataID[indexUint];
                    if (record <= 0)
                        return 0;

                    LeadShipField field = Table<LeadShipField>.GetField(record);
                    return field.mShipLevel;
                }
                else
                {
                    int record = (int)EnemyArray[index - BattleBody.MAX_PLAYER_FIGHTING_NUM];
                    if (record <= 0)
                        return 0;

                    // Non-lead enemy ships outside PVE use the same id-derived level as team
                    // ships, for example 20407 gives 7.
                    return record % 100;
                }
            }
        }
    }

    /// <summary>
    /// 与GetShipName： 类似，对于不同的战斗场景，需要选用不同的船体图集
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    static public string GetShipIconAtlasDir(int index)
    {
        // Same branching as GetShipName, but returns the icon atlas directory of the matching
        // table row.
        if(mBalance.mBattleType == 3)
        {
            if (index < BattleBody.MAX_PLAYER_FIGHTING_NUM)
            {
                int record = (int)TeamArray[index];
                if (record <= 0)
                    return string.Empty;

                LeadShipField field = Table<LeadShipField>.GetField(record);
                return field.IconAtlasDir;
            }
            else
            {
                if (mBalance.mEnemyType == BATTLE_TYPE_CLIENT.ALNC)
                {
                    int record = (int)EnemyArray[(int)index % 8];
                    if (record <= 0)
                        return string.Empty;

                    LeadShipField field = Table<LeadShipField>.GetField(record);
                    return field.IconAtlasDir;
                }
                else if (mBalance.mEnemyType == BATTLE_TYPE_CLIENT.ALNPVE)
                {
                    int record = (int)EnemyArray[(int)index % 8];
                    MonsterField field = Table<MonsterField>.GetField(record);
                    return field.IconAtlasDir;
                }
            }
        }

        // The empty-slot check runs before the lead test here, so an empty lead slot also gives an
        // empty string.
        if (index < BattleBody.MAX_PLAYER_FIGHTING_NUM)
        {
            int record = (int)TeamArray[index];
            if (record <= 0)
                return string.Empty;

            if (index == Balance.mBody.mTeamShipIndex)
            {
                LeadShipField field = Table<LeadShipField>.GetField(record);
                return field.IconAtlasDir;
            }
            else
            {
                ChildShipField field = Table<ChildShipField>.GetField(record);
                return field.IconAtlasDir;
            }
        }
        else
        {
            if (mBalance.mBattleType == 0)
            {
                int record = (int)EnemyArray[index - BattleBody.MAX_PLAYER_FIGHTING_NUM];
                if (record <= 0)
                    return string.Empty;

                MonsterField field = Table<MonsterField>.GetField(record);
                
                return field.IconAtlasDir;
            }
            else if (mBalance.mEnemyType == BATTLE_TYPE_CLIENT.PVE)
            {
                int record = (int)EnemyArray[index - BattleBody.MAX_PLAYER_FIGHTING_NUM];
                if (record <= 0)
                    return string.Empty;

                MonsterField field = Table<MonsterField>.GetField(record);

                return field.IconAtlasDir;
            }
            else
            {
                uint indexUint = (uint)(index % BattleBody.MAX_PLAYER_FIGHTING_NUM);
                if (indexUint % BattleBody.MAX_PLAYER_FIGHTING_NUM == Balance.mBody.mEnemyShipIndex)
                {
                    int record = (int)mBalance.mBody.mEnemyDataID[indexUint];
                    if (record <= 0)
                        return string.Empty;

                    LeadShipField field = Table<LeadShipField>.GetField(record);
                    return field.IconAtlasDir;
                }
                else
                {
                    int record = (int)EnemyArray[index - BattleBody.MAX_PLAYER_FIGHTING_NUM];
                    if (record <= 0)
                        return string.Empty;

                    ChildShipField field = Table<ChildShipField>.GetField(record);

                    return field.IconAtlasDir;
                }
            }
        }
    }

    /// <summary>
    /// Stores the two sprite names that GetShipIconSprite returns for team ships and plain-PVE
    /// enemies. Until this is called, those lookups return empty strings.
    /// </summary>
    static public void SetShipIcons(string leadIconSprite, string troopIconSprite)
    {
        mLeaderIconSprite = leadIconSprite;
        mTroopIconSprite = troopIconSprite;
    }

    /// <summary>
    /// Team ships get no per-ship sprite. The lead slot returns the stored leader sprite and every
    /// other occupied team slot returns the troop sprite; in battle type 3, every occupied team
    /// slot gets the leader sprite. Enemy slots use table sprites, except in plain PVE, where they
    /// also get the troop sprite.
    /// </summary>
    static public string GetShipIconSprite(int index)
    {
        if(mBalance.mBattleType == 3)
        {
            if (index < BattleBody.MAX_PLAYER_FIGHTING_NUM)
            {
                int record = (int)TeamArray[index];
                if (record <= 0)
                    return string.Empty;

                return mLeaderIconSprite;
            }
            else
            {
                if (mBalance.mEnemyType == BATTLE_TYPE_CLIENT.ALNC)
                {
                    int record = (int)EnemyArray[(int)index % 8];
                    if (record <= 0)
                        return string.Empty;

                    LeadShipField field = Table<LeadShipField>.GetField(record);
                    return field.mIconSprite;
                }
                else if (mBalance.mEnemyType == BATTLE_TYPE_CLIENT.ALNPVE)
                {
                    int record = (int)EnemyArray[(int)index % 8];
                    MonsterField field = Table<MonsterField>.GetField(record);
                    return field.mIconSprite;
                }
            }
        }

        if (index < BattleBody.MAX_PLAYER_FIGHTING_NUM)
        {
            if (index == Balance.mBody.mTeamShipIndex)
            {
                int record = (int)TeamArray[index];
                if (record <= 0)
                    return string.Empty;

                return mLeaderIconSprite;
            }
            else
            {
                int record = (int)TeamArray[index];
                if (record <= 0)
                    return string.Empty;

                return mTroopIconSprite;
            }
        }
        else
        {
            if (mBalance.mBattleType == 0)
            {
                int record = (int)EnemyArray[index - BattleBody.MAX_PLAYER_FIGHTING_NUM];
                if (record <= 0)
                    return string.Empty;
                return mTroopIconSprite;
            }
            else if (mBalance.mEnemyType == BATTLE_TYPE_CLIENT.PVE)
            {
                int record = (int)EnemyArray[index - BattleBody.MAX_PLAYER_FIGHTING_NUM];
                if (record <= 0)
                    return string.Empty;

                MonsterField field = Table<MonsterField>.GetField(record);

                return field.mIconSprite;
            }
            else if (mBalance.mEnemyType == BATTLE_TYPE_CLIENT.PVP)
            {
                uint indexUint = (uint)(index % BattleBody.MAX_PLAYER_FIGHTING_NUM);
                if (indexUint % BattleBody.MAX_PLAYER_FIGHTING_NUM == Balance.mBody.mEnemyShipIndex)
                {
                    int record = (int)mBalance.mBody.mEnemyDataID[indexUint];
                    if (record <= 0)
                        return string.Empty;

                    LeadShipField field = Table<LeadShipField>.GetField(record);
                    return field.mIconSprite;
                }
                else
                {
                    int record = (int)EnemyArray[index - BattleBody.MAX_PLAYER_FIGHTING_NUM];
                    if (record <= 0)
                        return string.Empty;

                    ChildShipField field = Table<ChildShipField>.GetField(record);

                    return field.mIconSprite;
                }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Builds one text line per distinct lost team ship id with its loss count. Losses 5, 5 and 7
    /// give "ShipID:5 Lost:2" and "ShipID:7 Lost:1", each ending in a newline. With no losses the
    /// result is an empty string.
    /// </summary>
    static public string GetBattleCalculateInfo()
    {
        string str = string.Empty;

        Dictionary<int, int> mDictTeamLost = new Dictionary<int, int>();

        // Duplicate ship ids are merged by counting; the first occurrence adds the key with count
        // 1.
        foreach (var lost in mBalance.mLost.TeamLost)
        {
            if (mDictTeamLost.ContainsKey(lost.mShipID))
                ++mDictTeamLost[lost.mShipID];
            else
                mDictTeamLost.Add(lost.mShipID, 1);
        }

        foreach (var teamLost in mDictTeamLost)
        {
            str += "ShipID:" + teamLost.Key + " Lost:" + teamLost.Value + "\n";
        }

        return str;
    }

    static public void ResetDropList()
    {
        mDrops.Clear();
    }

    static public void AddDrop(int fromIdx, DROP_TYPE dropType, int itemID, int itemNum, long uGUID)
    {
        // Appends without checking for duplicates, so one slot can hold several drops.
        mDrops.Add(new BattleDrop(fromIdx, dropType, itemID, itemNum, uGUID));
    }

    /// <summary>
    /// True if any drop came from the given slot, found by a linear scan.
    /// </summary>
    static public bool CheckDrop(int shipPos)
    {
        foreach (BattleDrop drop in mDrops)
        {
            if (drop.mDropFromIndex == shipPos) return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first drop from the slot, or null if there is none. Later drops from the same
    /// slot are never returned by this method.
    /// </summary>
    static public BattleDrop GetDrop(int shipPos)
    {
        foreach (BattleDrop drop in mDrops)
        {
            if (drop.mDropFromIndex == shipPos) return drop;
        }
        return null;
    }

    /// <summary>
    /// Writes the stored battle as a text replay, one value per line. The order is exactly what
    /// LoadBalance reads: scene, lead indices, both id arrays, five display lines per slot (team
    /// then enemy), effects, sings, releases, then enter times. Breaks and the HP tables are not
    /// written.
    /// </summary>
    static public void SaveBalance()
    {
        // The file name carries the current server time. The false argument below means an
        // existing file with that name is overwritten.
        string sPath = "BattleBalance_" + Player.GetCurServerTime() + ".txt";

        // Passing true makes the writer emit a UTF-8 byte order mark. The StreamReader in
        // LoadBalance detects and skips it by default.
        UTF8Encoding encoding = new UTF8Encoding(true);

        StreamWriter sw = new StreamWriter(AssetBundleVersion.mAssetBundlesPath + sPath, false, encoding);

        sw.WriteLine(mBalance.mScene.mDeployID);
        sw.WriteLine(mBalance.mScene.mFlag);

        sw.WriteLine(mBalance.mBody.mEnemyShipIndex);
        sw.WriteLine(mBalance.mBody.mTeamShipIndex);

        foreach (uint data in mBalance.mBody.mEnemyDataID)
        {
            sw.WriteLine(data);
        }

        foreach (uint data in mBalance.mBody.mTeamDataID)
        {
            sw.WriteLine(data);
        }

        for (int i = 0; i < BattleBody.MAX_PLAYER_FIGHTING_NUM; i++)
        {
            // The player's main ship slot is described from the player's own data (archive shield
            // and level), not from mTeamDataID.
            if (i == Player.Team.mMainShipIndex)
            {
                LeadShipField field = Table<LeadShipField>.GetField(Player.MainShipTabID);
                ShipArchive data = Player.GetMainShip(Player.MainShipGuid);

                sw.WriteLine(field.BundleDir);
                sw.WriteLine(data.muShield);
                sw.WriteLine(field.name );
                sw.WriteLine(data.GetLevel());
                sw.WriteLine(field.mIconSprite);
            }
            else
            {
                uint shipdataid = mBalance.mBody.mTeamDataID[i];

                // An empty or invalid slot is written as five empty lines. LoadBalance treats the
                // first empty line as the marker and skips the other four.
                if (shipdataid > 0 && Validatable.IsValid(shipdataid))
                {
                    ChildShipField field = Table<ChildShipField>.GetField(shipdataid);

                    sw.WriteLine(field.BundleDir);
                    sw.WriteLine(field.mShield);
                    sw.WriteLine(field.mName);
                    sw.WriteLine(field.mLv);
                    sw.WriteLine(field.mIconSprite);
                }
                else 
                {
                    sw.WriteLine(string.Empty);
                    sw.WriteLine(string.Empty);
                    sw.WriteLine(string.Empty);
                    sw.WriteLine(string.Empty);
                    sw.WriteLine(string.Empty);
                }
            }
        }

        // Enemy slots are always described with MonsterField rows, whatever the battle type.
        foreach (uint shipdataid in mBalance.mBody.mEnemyDataID)
        {
            if (shipdataid > 0 && Validatable.IsValid(shipdataid))
            {
                MonsterField field = Table<MonsterField>.GetField(shipdataid);

             
                sw.WriteLine(field.BundleDir);
                sw.WriteLine(field.Armour);
                sw.WriteLine(field.name);
                sw.WriteLine(field.mLevel);
                sw.WriteLine(field.mIconSprite);
            }
            else
            {
                sw.WriteLine(string.Empty);
                sw.WriteLine(string.Empty);
                sw.WriteLine(string.Empty);
                sw.WriteLine(string.Empty);
                sw.WriteLine(string.Empty);
            }
        }

        // Each record list is preceded by its count so the reader knows how many records follow.
        // Releases also nest the count of their targets.
        sw.WriteLine(mBalance.mRecord.mEffect.Count);
        foreach (SkillEffect cur in mBalance.mRecord.mEffect)
        {
            sw.WriteLine(cur.mDamage);
            sw.WriteLine(cur.mEffResult);
            sw.WriteLine(cur.mReleaseIndex);
            sw.WriteLine(cur.mSelfIndex);
            sw.WriteLine(cur.mSkillID);
            sw.WriteLine(cur.mTime);
        }

        sw.WriteLine(mBalance.mRecord.mSing.Count);
        foreach (SkillSing cur in mBalance.mRecord.mSing)
        {
            sw.WriteLine(cur.mIndex);
            sw.WriteLine(cur.mTime);
            sw.WriteLine(cur.mSkill);
        }

        sw.WriteLine(mBalance.mRecord.mRelease.Count);
        foreach (SkillRelease cur in mBalance.mRecord.mRelease)
        {
            sw.WriteLine(cur.mIndex);
            sw.WriteLine(cur.mSkill);

            sw.WriteLine(cur.mTarget.Count);
            foreach (HitTarget tar in cur.mTarget)
            {
                sw.WriteLine(tar.mIndex);
                sw.WriteLine(tar.m_EffResult);
            }

            sw.WriteLine(cur.mTime);
        }

        // Every enter-time entry is written. LoadBalance reads exactly MAX_PLAYER_FIGHTING_NUM * 2
        // of them, so the two lengths must agree.
        foreach (uint data in mBalance.mEnterTime)
        {
            sw.WriteLine(data);
        }

        sw.Flush();
        sw.Close();

        Debug.Log("战斗序列保存成功! Time:" + Player.GetCurServerTime());
    }

    /// <summary>
    /// Parses a replay written by SaveBalance back into mBalance and the per-slot display arrays. A
    /// missing line reaches a Parse call as null and throws, leaving mBalance partly overwritten.
    /// mBreak, the HP tables, the prepare times, the battle and enemy types, and mBattleReady are
    /// left untouched.
    /// </summary>
    static public void LoadBalance(System.IO.Stream fs)
    {
        StreamReader sr = new StreamReader(fs);

        mBalance.mScene.mDeployID = uint.Parse(sr.ReadLine());
        mBalance.mScene.mFlag = byte.Parse(sr.ReadLine());

        mBalance.mBody.mEnemyShipIndex = byte.Parse(sr.ReadLine());
        mBalance.mBody.mTeamShipIndex = byte.Parse(sr.ReadLine());
        // Reads as many ids as the stored arrays hold, so the file must have been written from
        // arrays of the same length.
        for (int i = 0; i < mBalance.mBody.mEnemyDataID.Length; i++)
        {
            mBalance.mBody.mEnemyDataID[i] = uint.Parse(sr.ReadLine());
        }

        for (int i = 0; i < mBalance.mBody.mTeamDataID.Length; i++)
        {
            mBalance.mBody.mTeamDataID[i] = uint.Parse(sr.ReadLine());
        }
                
        // Reads five lines per slot for both sides, matching SaveBalance. An empty first line
        // means the slot was empty, so the next four lines are consumed and the slot's values
        // reset.
        for (int i = 0; i < BattleBody.MAX_PLAYER_FIGHTING_NUM * 2; i++)
        {
            mShipResDirList[i] = sr.ReadLine();

            if (string.IsNullOrEmpty(mShipResDirList[i]))
            {
                sr.ReadLine();
                sr.ReadLine();
                sr.ReadLine();
                sr.ReadLine();
                mShipArmorList[i] = 0;
                mShipNameList[i] = string.Empty;
                mShipLvList[i] = 0;
                mShipIconDir[i] = string.Empty;
            }
            else
            {
                mShipArmorList[i] = int.Parse(sr.ReadLine());
                mShipNameList[i] = sr.ReadLine();
                mShipLvList[i] = int.Parse(sr.ReadLine());
                mShipIconDir[i] = sr.ReadLine();
            }
        }

        // Each list is cleared before reading, so a load replaces records rather than appending to
        // the previous battle's.
        mBalance.mRecord.mEffect.Clear();
        int ecount = int.Parse(sr.ReadLine());
        for (int i = 0; i < ecount; i++)
        {
            SkillEffect eff = new SkillEffect();

            eff.mDamage = int.Parse(sr.ReadLine());
            eff.mEffResult = ushort.Parse(sr.ReadLine());
            eff.mReleaseIndex = byte.Parse(sr.ReadLine());
            eff.mSelfIndex = byte.Parse(sr.ReadLine());
            eff.mSkillID = uint.Parse(sr.ReadLine());
            eff.mTime = uint.Parse(sr.ReadLine());

            // The end time becomes the time of the last effect read. With zero effects, the
            // previous end time stays.
            mBalance.mRecord.mEndTime = eff.mTime;
            mBalance.mRecord.mEffect.Add(eff);
        }

        mBalance.mRecord.mSing.Clear();
        int scount = int.Parse(sr.ReadLine());
        for (int i = 0; i < scount; i++)
        {
            SkillSing sg = new SkillSing();

            sg.mIndex = byte.Parse(sr.ReadLine());
            sg.mTime = uint.Parse(sr.ReadLine());
            sg.mSkill = uint.Parse(sr.ReadLine());

            mBalance.mRecord.mSing.Add(sg);
        }

        mBalance.mRecord.mRelease.Clear();
        int rcount = int.Parse(sr.ReadLine());
        for (int i = 0; i < rcount; i++)
        {
            SkillRelease rls = new SkillRelease();
            rls.mIndex = byte.Parse(sr.ReadLine());
            rls.mSkill = uint.Parse(sr.ReadLine());
            // The nested target count is read before the targets. The release time comes after
            // them, mirroring the write order.
            int tcount = int.Parse(sr.ReadLine());
            for (int j = 0; j < tcount; j++)
            {
                HitTarget tar = new HitTarget();
                tar.mIndex = byte.Parse(sr.ReadLine());
                tar.m_EffResult = ushort.Parse(sr.ReadLine());

                rls.mTarget.Add(tar);
            }

            rls.mTime = uint.Parse(sr.ReadLine());

            mBalance.mRecord.mRelease.Add(rls);
        }

        for (int i = 0; i < BattleBody.MAX_PLAYER_FIGHTING_NUM * 2; i++)
        {
            mBalance.mEnterTime[i] = uint.Parse(sr.ReadLine());
        }
    }

    /// <summary>
    /// Mirrors the stored battle so the enemy side is shown as the team. Ship ids, lead positions
    /// and the two HP halves are exchanged, then every slot index in the skill records and buff
    /// events is moved to the other side. Running it twice restores indices below 16.
    /// </summary>
    static public void SwapAttacker()
    {
        #region 交换攻守方参战船
        byte enemyIdx = Balance.mBody.mEnemyShipIndex;

        // A copy of the enemy ids is kept because the next line overwrites the enemy array with
        // the team ids.
        uint[] enemydataid = new uint[8];
        Balance.mBody.mEnemyDataID.CopyTo(enemydataid, 0);

        Balance.mBody.mTeamDataID.CopyTo(Balance.mBody.mEnemyDataID, 0);
        Balance.mBody.mEnemyShipIndex = Balance.mBody.mTeamShipIndex;

        // The HP tables hold the team half at 0 to 7 and the enemy half at 8 to 15. The enemy half
        // is saved, the team half is copied over it, and the saved values are then written into
        // the team half.
        int[] hpInfo = new int[8];
        int[] defaultHPInfo = new int[8];
        for (int i = 0; i < 8; i++)
        {
            hpInfo[i] = Balance.mHpInfo[i + 8];
            defaultHPInfo[i] = Balance.mHpDefaultInfo[i + 8];
        }
        for (int i = 0; i < 8; i++)
        {
            Balance.mHpInfo[i + 8] = Balance.mHpInfo[i];
            Balance.mHpDefaultInfo[i + 8] = Balance.mHpDefaultInfo[i];
        }
        for (int i = 0; i < 8; i++)
        {
            Balance.mHpInfo[i] = hpInfo[i];
            Balance.mHpDefaultInfo[i] = defaultHPInfo[i];
        }

        Balance.mBody.mTeamShipIndex = enemyIdx;
        enemydataid.CopyTo(Balance.mBody.mTeamDataID, 0);
        #endregion

        // Null entries are skipped rather than remapped.
        foreach (SkillRelease release in Balance.mRecord.mRelease)
        {
            if (release == null) { continue; }

            release.mIndex = SwapAttackerIndex(release.mIndex);
            foreach (HitTarget target in release.mTarget)
            {
                if (target == null) { continue; }

                target.mIndex = SwapAttackerIndex(target.mIndex);
            }
        }
        foreach (SkillSing sing in Balance.mRecord.mSing)
        {
            if (sing == null) { continue; }

            sing.mIndex = SwapAttackerIndex(sing.mIndex);
        }
        foreach (SkillBreak breakk in Balance.mRecord.mBreak)
        {
            if (breakk == null) { continue; }

            breakk.mIndex = SwapAttackerIndex(breakk.mIndex);
        }
        foreach (SkillEffect eff in Balance.mRecord.mEffect)
        {
            if (eff == null) { continue; }

            eff.mReleaseIndex = SwapAttackerIndex(eff.mReleaseIndex);
            eff.mSelfIndex = SwapAttackerIndex(eff.mSelfIndex);
        }

        foreach (BuffEventInfo curInfo in BuffListArchive.GetBuffEventList())
        {
            if (curInfo == null) continue;

            // A fading buff keeps its release position; only its arrival position is moved.
            if (!curInfo.m_IsFade)
            {
                if (curInfo.m_uReleasePos < 8)
                    curInfo.m_uReleasePos = curInfo.m_uReleasePos + 8;
                else
                    curInfo.m_uReleasePos = curInfo.m_uReleasePos % 8;
            }

            if (curInfo.m_uArrivePos < 8)
                curInfo.m_uArrivePos = curInfo.m_uArrivePos + 8;
            else
                curInfo.m_uArrivePos = curInfo.m_uArrivePos % 8;
        }
    }

    /// <summary>
    /// Moves a slot index to the other side: 3 becomes 11 and 11 becomes 3. Anything from 16 up is
    /// reduced modulo 8, so 17 becomes 1.
    /// </summary>
    static private byte SwapAttackerIndex(byte mIndex)
    {
        if (mIndex < 8)
            return (byte)(mIndex + 8);

        return (byte)(mIndex % 8);
    }

    /// <summary>
    /// These three methods delegate to the buff archive owned by the logic module's battle manager.
    /// </summary>
    static public uint GetCurrentEffectTime()
    {
        return BuffListArchive.CurrentEffectTime();
    }

    static public BuffEventInfo GetCurrentEffect()
    {
        return BuffListArchive.CurrentInfo();
    }

    static public bool MoveNextEvent()
    {
        return BuffListArchive.MoveNext();
    }

    /// <summary>
    /// Fetched through the logic module manager on every access rather than cached here.
    /// </summary>
    static public BG_BuffEventArchive BuffListArchive
    {
        get { return BG_GameLogicModuleManager.GetInstance().GetBattleManager().BuffArchive; }
    }
        
    /// <summary>
    /// Replaces the balance, award, drop list, flags and display arrays with new objects, so
    /// references handed out earlier keep pointing at the old battle's data. mNeedFly, mMyPower,
    /// mNeedToShine, the alliance values, mSystemParamRate and the icon sprites keep their values.
    /// </summary>
    static public void Clear()
    {
        mBalance = new BattleBalance();
        mAward = new BattleAward();
        mMaxTime = 0;
        mBattleReady = false;
        mBattleScene = false;
        mBattleWin = false;
        mDrops = new List<BattleDrop>();
        mShinnyFlag = new bool[BattleBody.MAX_PLAYER_FIGHTING_NUM];
        mBattleDispose = false;
        mShipResDirList = new string[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
        mShipArmorList = new int[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
        mShipNameList = new string[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
        mShipLvList = new int[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
        mShipIconDir = new string[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
        mBattleLogicType = BattleLogicType.BT_COMMON;
        mBattleStatistic = new BattleStatistic();
    }

    /// <summary>
    /// Sets the shine flag only when the level crosses toPlayerLevel. Going from 6 to 8 sets it;
    /// going from 7 to 9 or from 3 to 5 does not. This method never clears the flag.
    /// </summary>
    static public void LvUpCheck(int oldLv, int newLv)
    {
        if (oldLv < toPlayerLevel && newLv >= toPlayerLevel)
            mNeedToShine = true;
    }

    /// <summary>
    /// Sends a battle request of logic type BT_BAT_UPDATE_PHY, stamped with the current server
    /// time. Nothing here waits for or handles a reply.
    /// </summary>
    static public void SendPhyUpdateMsg()
    {
        CSReqBattle update = new CSReqBattle();
        update.LogicType = BattleLogicType.BT_BAT_UPDATE_PHY;
        update.ClientTime = Player.GetCurServerTime();

        Player.SendMessage(update);
    }

    /// <summary>
    /// The setter replaces the list itself, unlike ShinnyList and Award, which copy into their
    /// existing storage.
    /// </summary>
    static public List<BattleDrop> Drops
    {
        get { return mDrops; }
        set { mDrops = value; }
    }
        
    static public bool[] ShinnyList
    {
        get { return mShinnyFlag; }
        // Copies into the fixed team-sized array. A longer source throws, and a shorter one leaves
        // the remaining flags as they were.
        set { value.CopyTo(mShinnyFlag, 0); }
    }

    static public bool IsBattleDispose
    {
        get { return mBattleDispose; }
        set { mBattleDispose = value; }
    }

    static public List<BattleLost.LostInfo> TeamLost
    {
        get { return mBalance.mLost.TeamLost; }
    }

    static public List<BattleLost.LostInfo> EnemyLost
    {
        get { return mBalance.mLost.EnemyLost; }
    }

    static public List<BattleLost.LostInfo> TeamBroken
    {
        get { return mBalance.mLost.TeamBroken; }
    }

    static public UInt16 SystemParamRate
    {
        get { return mSystemParamRate; }
        set { mSystemParamRate = value; }
    }

    /// <summary>
    /// Prewarms the object cache for each skill object. The instance count is the skill's maximum
    /// instance count times 1.6, truncated, so 5 gives 8 and 3 gives 4. The dictionary key serves
    /// both as the skill id for that query and, cast to int, as the cache id.
    /// </summary>
    static public void InitBattleObjCache(Dictionary<uint,GameObject> mObjList)
    {
        BG_BattleManager battleManager = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        foreach(KeyValuePair<uint,GameObject> curPair in mObjList)
        {
            int instanceNum = (int)(battleManager.GetSkillMaxInst(curPair.Key) * 1.6f);

            BattleObjectCache.Inst.InitCache((int)(curPair.Key), curPair.Value, instanceNum);
        }
    }
}
#endregion
