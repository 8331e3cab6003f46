/*
 * Parses a 30-column ship row into base stats, skills, build costs and asset names, and computes
 * stats adjusted by talents and strengthening. Parse reads the columns in order with one cursor,
 * so the statement order equals the column order. Most stat getters ask TalentOperator and
 * TroopStrengthenMgr for a flat bonus under a property number and for a percentage under that
 * number plus 100, then combine both with the base value. Hit, miss and command are divided by 10
 * on the way out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChildShipField : Field
{
    public int ID; //[1, 353]                                         int
    public uint mOrgType;
    public int mLv; //[1, 100]                                        int
    public uint mMakeNeedTime; //in seconds                           int>=0
    public TroopMakeType mMakeType;  //levyway                       int
    public string mName; //name itself                                string

    private static string mDir = "Ship/";
    public string atlasName;
    public string spriteName;
    public string prefabName;
    public string bundleName;

    public string mInfo;        //普通描述                                   string
    public string mSuperInfo;   //超级描述                                   string
    public int mHit; //命中                                                int
    public int mMiss;  //闪避                                               int
    public int mAttack; // 攻击                                               int
    public int mDefence; // 防御
    public int mShield; // 护盾
    /// <summary>
    /// Sized in Parse to the number of '|'-separated IDs in column 7; null until Parse runs.
    /// </summary>
    public int[] mSkillID = null; //技能 take no more than 10            string
    public int mValidSkillCount; //count of valid skill 
    public int mNeedLevel;
    public string mIconAtlas;
    public string mIconSprite;
    public int mStarHingCoint;
    public int mCommand;     //指挥                                  string
    public int mLostRate; //训练损耗                                  int
    /// <summary>
    /// Filled from columns 22 to 24.
    /// </summary>
    public int[] posWeight = new int[3];    //位移表现权重

    public int mStrengthenID;

    public List<OperNeedRes> mMakeNeedMoney = new List<OperNeedRes>();
    public List<OperNeedRes> mMakeNeedTool = new List<OperNeedRes>();
    
    public ChildShipField() { }

    static uint count = 30;

    /// <summary>
    /// Game.LanguageText is read once at static initialization; mIconFolder below is set the same
    /// way.
    /// </summary>
    static string mAtlasDir = Game.LanguageText + "/UI/Icons/Shipicon/";

    public override int GetKey()
    {
        return ID;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            int index = 0;
            ID = int.Parse(fields[index++]);
            // The type is the ID's hundreds part, for example ID 305 gives 3; the stat getters
            // derive nType the same way.
            mOrgType = (uint)(ID / 100);
            mLv = int.Parse(fields[index++]);
            mHit = int.Parse(fields[index++]);
            mMiss = int.Parse(fields[index++]);
            mAttack = int.Parse(fields[index++]);
            mDefence = int.Parse(fields[index++]);
            mShield = int.Parse(fields[index++]);
            string tempType = fields[index++];
            string[] splitter = new string[] { "|" };
            // An empty skill cell splits into one empty piece, which int.Parse rejects, so every
            // row needs at least one skill ID; mValidSkillCount equals the number of IDs.
            string[] strArray1 = tempType.Split(splitter, StringSplitOptions.None);
            mSkillID = new int[strArray1.Length];
            for (int i = 0; i < strArray1.Length; ++i)
            {
                mSkillID[i] = int.Parse(strArray1[i]);
            }
            mValidSkillCount = strArray1.Length;
            string tempVal1 = fields[index++];/**<T5做筹码的ID **/
            string tempVal2 = fields[index++];/**< T5做筹码的数量 **/
            string[] strArray2 = tempVal1.Split(splitter, StringSplitOptions.None);
            string[] strArray3 = tempVal2.Split(splitter, StringSplitOptions.None);
            // ID and amount lists pair by position, and differing lengths log an error and reject
            // the row. Zero amounts are kept here, unlike in the buff lottery table.
            if (strArray3.Length != strArray2.Length)
            {
                Debug.LogError("read troops money cols not equal, ID=" + ID);
                return false;
            }
            for (int valIndex = 0; valIndex < strArray2.Length; ++valIndex)
            {
                OperNeedRes tempOperNeedRes = new OperNeedRes();
                tempOperNeedRes.mType = uint.Parse(strArray2[valIndex]);
                tempOperNeedRes.mCount = uint.Parse(strArray3[valIndex]);
                mMakeNeedMoney.Add(tempOperNeedRes);
            }
            string tempVal3 = fields[index++];/**< 工具的ID **/
            string tempVal4 = fields[index++];/**< 工具的数量 **/
            string[] strArray4 = tempVal3.Split(splitter, StringSplitOptions.None);
            string[] strArray5 = tempVal4.Split(splitter, StringSplitOptions.None);
            if (strArray5.Length != strArray4.Length)
            {
                Debug.LogError("read troops tool cols not equal, ID=" + ID);
                return false;
            }
            for (int valIndex = 0; valIndex < strArray4.Length; ++valIndex)
            {
                OperNeedRes tempOperNeedRes = new OperNeedRes();
                tempOperNeedRes.mType = uint.Parse(strArray4[valIndex]);
                tempOperNeedRes.mCount = uint.Parse(strArray5[valIndex]);
                mMakeNeedTool.Add(tempOperNeedRes);
            }
            mMakeNeedTime = uint.Parse(fields[index++]);
            mMakeType = (TroopMakeType)int.Parse(fields[index++]);
            mCommand = int.Parse(fields[index++]);
            mStrengthenID = int.Parse(fields[index++]);
            mName = fields[index++];
            mInfo = fields[index++];
            mSuperInfo = fields[index++];
            atlasName = fields[index++];
            spriteName = fields[index++];
            bundleName = fields[index++];
            posWeight[0] = int.Parse(fields[index++]);
            posWeight[1] = int.Parse(fields[index++]);
            posWeight[2] = int.Parse(fields[index++]);
            mNeedLevel = int.Parse(fields[index++]);
            mIconAtlas = fields[index++];
            mIconSprite = fields[index++];
            mStarHingCoint = int.Parse(fields[index++]);
            // TryParse turns a blank or malformed loss rate into 0 instead of rejecting the row.
            int.TryParse(fields[index++], out mLostRate);
            // The prefab path repeats the bundle's last segment, for example bundle
            // "ships/frigate" gives "ships/frigate/frigate".
            prefabName = bundleName + "/" + System.IO.Path.GetFileName(bundleName);

        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }

    public string CommandShow()
    {
        // Integer division, so 85 shows as "8".
        return (mCommand / 10).ToString();
    }

    public string PrefabDir
    {
        get 
        {
            return mDir + prefabName;
        }
    }

    public string BundleDir
    {
        get
        {
            return mDir + bundleName;
        }
    }

    public string AtlasDir
    {
        get 
        {
            return mAtlasDir + atlasName;
        }
    }
    static string mIconFolder = Game.LanguageText + "/UI/Icons/Shipicon/";
    public string IconAtlasDir
    {
        get
        {
            return mIconFolder + mIconAtlas;
        }
    }

    /// <summary>
    /// 读取战船攻击力
    /// </summary>
    public int GetAttack(TalentArchive Talent)
    {
        // Property 1 selects the flat attack bonus and 101 the percentage, each summing talent and
        // strengthening values. The result is base + (base + flat) * percent / 100, truncated:
        // base 200, flat 20 and percent 10 give 200 + 220 * 10 / 100 = 222.
        int ret = 1;
        //获得天赋属性加成
        int nType = ID / 100;
        int TalentAttack = TalentOperator.GetTalentRefixProperty(Talent, nType, ret, (int)TalentConst.Calculate.Add);
        TalentAttack += TroopStrengthenMgr.GetStrengthenRefixProperty(ID,ret);

        ret+= 100;
        int Talent_Ratio = TalentOperator.GetTalentRefixProperty(Talent, nType, ret, (int)TalentConst.Calculate.Add);
        Talent_Ratio += TroopStrengthenMgr.GetStrengthenRefixProperty(ID, ret);
       
        return mAttack + (mAttack + TalentAttack) * Talent_Ratio / 100;
    }

    /// <summary>
    /// 读取战船防御力
    /// </summary>
    public int GetDefence(TalentArchive Talent)
    {
        // Same formula as GetAttack, with property 2 for the flat bonus and 102 for the
        // percentage.
        int ret = 2;
        //获得天赋属性加成
        int nType = ID / 100;
        int TalentDefence = TalentOperator.GetTalentRefixProperty(Talent, nType, ret, (int)TalentConst.Calculate.Add);
        TalentDefence += TroopStrengthenMgr.GetStrengthenRefixProperty(ID, ret);
        ret += 100;
        int Talent_Ratio = TalentOperator.GetTalentRefixProperty(Talent, nType, ret, (int)TalentConst.Calculate.Add);
        Talent_Ratio += TroopStrengthenMgr.GetStrengthenRefixProperty(ID, ret);

        return mDefence + (mDefence + TalentDefence) * Talent_Ratio / 100;
    }
    /// <summary>
    /// 读取战船护盾
    /// </summary>
    public int GetShield(TalentArchive Talent)
    {
        // Same formula, with property 7 for the flat bonus and 107 for the percentage.
        int ret = 7;
        //获得天赋属性加成
        int nType = ID / 100;
        int TalentShield = TalentOperator.GetTalentRefixProperty(Talent, nType, ret, (int)TalentConst.Calculate.Add);
        TalentShield += TroopStrengthenMgr.GetStrengthenRefixProperty(ID, ret);
        ret += 100;
        int Talent_Ratio = TalentOperator.GetTalentRefixProperty(Talent, nType, ret, (int)TalentConst.Calculate.Add);
        Talent_Ratio += TroopStrengthenMgr.GetStrengthenRefixProperty(ID, ret);

        return mShield + (mShield + TalentShield) * Talent_Ratio / 100;
    }

    /// <summary>
    /// 获取战船规避
    /// </summary>
    public int GetMiss(TalentArchive Talent)
    {
        // GetShipMiss receives the base miss; its result is divided by 10 with truncation, for
        // example 455 becomes 45.
        int miss = TalentOperator.GetShipMiss(Talent, (uint)ID, mMiss);

        return miss/10;
     
    }

    /// <summary>
    /// 获取战船命中
    /// </summary>
    public int GetHit(TalentArchive Talent)
    {
        // Same handling as GetMiss: the talent-adjusted hit is divided by 10 with truncation.
        int hit = TalentOperator.GetShipHit(Talent, (uint)ID, mHit);
        return hit/10;
    }
    /// <summary>
    /// 获取战船所需指挥
    /// </summary>
    /// <param name="Talent"></param>
    /// <returns></returns>
    public int GetCommand(TalentArchive Talent)
    {
        int nType = ID / 100;
        int command = mCommand-TalentOperator.GetRefixCommand(Talent, nType);
        // The talent reduction cannot push command below 10, so the result is at least 1. For
        // example, 80 minus a reduction of 75 gives 5, which is raised to 10 and returned as 1.
        if (command < 10)
        {
            command = 10;
        }

        return command / 10;
    }
    /// <summary>
    /// Computes exactly what GetCommand computes.
    /// </summary>
    public int GetCommandEx(TalentArchive Talent)
    {
        int nType = ID / 100;
        int command = mCommand - TalentOperator.GetRefixCommand(Talent, nType);
        if (command < 10)
        {
            command = 10;
        }

        return command / 10;
    }
    /// <summary>
    /// 战船暴击
    /// </summary>
    /// <param name="Talent"></param>
    public int GetCritical(TalentArchive Talent)
    {
        // Passes 0 as the base, so the value comes from TalentOperator alone; GetCritDamage and
        // GetVampire do the same.
        int critical = TalentOperator.GetShipCritical(Talent, (uint)ID, 0);

        return critical;
    }
    /// <summary>
    /// 战船暴击伤害
    /// </summary>
    public int GetCritDamage(TalentArchive Talent)
    {
        int critDamage = TalentOperator.GetShipCriticalDamage(Talent, (uint)ID, 0);

        return critDamage;
    }
    /// <summary>
    /// 战船速度
    /// </summary>
    public int GetSpeed(TalentArchive Talent)
    {
        int ret = 12;
        int nType = ID / 100;
        int speed = TalentOperator.GetTalentRefixProperty(Talent, nType, ret, (int)TalentConst.Calculate.Add);
        speed += TroopStrengthenMgr.GetStrengthenRefixProperty(ID, ret);
        ret += 100;
        int Talent_Ratio = TalentOperator.GetTalentRefixProperty(Talent, nType, ret, (int)TalentConst.Calculate.Add);
        Talent_Ratio += TroopStrengthenMgr.GetStrengthenRefixProperty(ID, ret);

        // The base is 0, so the result is the flat bonus scaled by the percentage: flat 50 with
        // percent 100 gives 50, and percent 0 gives 0.
        return (int)(0 + (0 + speed) * Talent_Ratio / 100);
    }
    
    /// <summary>
    /// 战船吸血
    /// </summary>
    public int GetVampire(TalentArchive Talent)
    {
        int vampire = TalentOperator.GetShipVampire(Talent, (uint)ID, 0);

        return vampire;
    }

}
