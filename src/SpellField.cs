/*
 * Turns a 58-column spell row into a skill definition keyed by ID, then answers display queries
 * about it. Parse walks the columns with a running index but jumps to fixed positions several
 * times. It splits pipe-separated cells for the tips, skill groups, selector states and ten buff
 * slots, and it builds asset paths that sit under the shared "Spell/" prefix. A row is rejected
 * when any strictly parsed cell fails, or when an active skill's sing time exceeds its positive
 * cooldown. The description methods take talent data and a ship ID, ask TalentOperator for
 * adjustments, and fill the adjusted number into the alternate tip text.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class SpellField : Field
{
	/// <summary>
	/// Static and shared by every spell; PrefabDir, BundleDir and SingBundleDir each prepend it.
	/// </summary>
	public static string mDir = "Spell/";

	public int ID;	// 技能ID						
	public string mSpellName;	// 技能名字					

	public string mSpellTip;	// 技能描述	
    public string mSpellTipEx;

	/// <summary>
	/// Filled from column 3; Parse appends to it, and HasSkillGroup searches it.
	/// </summary>
	public List<int> mSkillGroupType = new List<int>();	// 技能属性组 只允许有3-6个大分类

	public string prefabName;	// 技能预设名字			
	public string mSingBundleName;  // 蓄力特效的Bundle
	public string bundleName;	// 技能特效Bundle			

    public int flyTime;
	public int cd;	// 技能冷却时间					
	public int mSingTime;	// 技能蓄力时间	 蓄力时间不能大于冷却时间

    public SkillCDType mCDType; // cd功能类型

    public bool showDamage;

    public string skillOutWord;
    public string skillHitWord;

	/// <summary>
	/// Column 4 is parsed as an int and then cast, so only values 0 to 255 come through unchanged.
	/// </summary>
	public byte mEffectLogicID; // 技能结果逻辑ID
	public int mEffect1; // 技能效果1	
	public SkillParam m_EffectParam = new SkillParam();		// 技能效果参数

	public int mPassivity;	// 是否被动技能	
    public uint mBattleForce;    // 技能战力

    public BuffParam[] mBuffParam = new BuffParam[5];	//技能效果Buff
    public BuffParam[] mTargetBuffParam = new BuffParam[5];	//技能效果Buff

    public int FirstCDTime;
    public uint m_SelectorID;      // 技能选择器ID
    public bool m_bPassivity;         // 被动技能标记
    public int m_AoeID;
    public string bigSkillLabelDic;

    public string mCommanderSkillTip;

    public SelectParam m_SelectParam = new SelectParam();

    public int mDescValue;
    public int mDescType;
    public string mSpellNewTip;

    /// <summary>
    /// Bit flags from column 54; IsShowCD tests bit 0.
    /// </summary>
    private int mShowFlag;

    /// <summary>
    /// Equals the number of columns read, indices 0 to 57.
    /// </summary>
    static UInt32 count = 58;
	public override int GetKey()
	{
		return ID;
	}
	public override UInt32 GetCount()
	{
		return count;
	}


	public override bool Parse(string[] fields)
	{
		try
		{
			int nIndex = 0;
			ID = int.Parse(fields[nIndex++]);	// 技能ID
			mSpellName = fields[nIndex++];	    // 技能名字

            // Column 2 holds "tip|extra": "A|B|C" gives tip A and extra B, and a cell with no pipe
            // leaves the extra tip empty.
            string[] cValue = fields[nIndex++].Split('|');
            mSpellTip = cValue[0];

            if(cValue.Length > 1)
            {
                mSpellTipEx = cValue[1];
            }
            else
            {
                mSpellTipEx = string.Empty;
            }

                        
			string[] strs = new string[] {"|"};
			string strSkillGroup = fields[nIndex++];
			
			// An empty cell adds no groups; a non-empty cell must be all integers, so "1||2"
			// throws on the empty middle part.
			if (strSkillGroup.Length > 0)
			{
				string[] strSkillGroupType = strSkillGroup.Split (strs, StringSplitOptions.None);
				for(int i = 0; i < strSkillGroupType.Length; ++i)
				{
					mSkillGroupType.Add(int.Parse(strSkillGroupType[i]));
				}
			}

			mEffectLogicID = (byte)int.Parse (fields[nIndex++]);

            // Column 5.
            m_SelectorID = UInt32.Parse(fields[nIndex++]); // 技能选择器ID 

			// Column 6 is skipped; the cooldown data starts at column 7.
			nIndex = 7;
            // Columns 7 to 11 hold first cooldown, cooldown, sing time, cooldown type and fly
            // time.
            FirstCDTime = int.Parse(fields[nIndex++]);
			cd = int.Parse(fields[nIndex++]);
			mSingTime = int.Parse(fields[nIndex++]);
            mCDType = (SkillCDType)int.Parse(fields[nIndex++]);
            flyTime = int.Parse(fields[nIndex++]);

			// 解析类型服务器用，所以客户端不用 distance
			nIndex = 13;
			// Column 13 is read here with int.Parse. The loop below reads the same cell again with
			// TryParse as effect parameter 0, so a bad value in it fails here first.
			mEffect1 = int.Parse(fields[nIndex++]);

			// Rewinds to column 12. The loop reads type/value pairs at columns 12 to 17, skips
			// each type, and stores columns 13, 15 and 17 as effect parameters 0 to 2.
			nIndex = 12;
			for (int j = 0; j < 3; ++j)
			{
				nIndex++;//type
				
				int nParam = 0;
				// A value that does not parse becomes 0 instead of failing the row.
				int.TryParse(fields[nIndex++], out nParam);
				
				m_EffectParam.SetParam((UInt32)j, nParam);
			}

            // Continues at column 18 with two more type/value pairs and stores columns 19 and 21
            // as selector parameters; here a bad value throws.
            for (int j = 0; j < 2; ++j)
            {
                nIndex++;

                UInt32 un = UInt32.Parse(fields[nIndex++]);

                m_SelectParam.m_aParams[j] = un;
            }

            // Columns 22 and 23 hold pipe-separated state IDs for the selector; an empty cell
            // leaves the arrays untouched.
            nIndex = 22;
            string strRevertState = fields[nIndex++];
            if (strRevertState.Length > 0)
            {
                string[] strRevert = strRevertState.Split(strs, StringSplitOptions.None);
                for (int i = 0; i < strRevert.Length; ++i)
                {
                    // Writes by position, so a cell with more entries than m_RevertState holds
                    // throws on the index and the row is rejected; the same holds for m_HaveState
                    // below.
                    m_SelectParam.m_RevertState[i] = UInt32.Parse(strRevert[i]);
                }
            }
            string strHaveState = fields[nIndex++];
            if (strHaveState.Length > 0)
            {
                string[] strHave = strHaveState.Split(strs, StringSplitOptions.None);
                for (int i = 0; i < strHave.Length; ++i)
                {
                    m_SelectParam.m_HaveState[i] = UInt32.Parse(strHave[i]);
                }
            }

			nIndex = 24;
			// Column 24: any positive value marks the skill passive, while 0 or a negative value
			// leaves it active.
			mPassivity = int.Parse(fields[nIndex++]);
            if (mPassivity > 0)
            {
                m_bPassivity = true;
            }
            else
            {
                m_bPassivity = false;
            }

            // Column 25.
            mBattleForce = UInt32.Parse(fields[nIndex++]);

            // Columns 26 to 35 hold five caster buff slots. Each slot is two cells: three
            // pipe-separated chances, then three pipe-separated buff IDs. A cell with fewer than
            // three parts throws, and extra parts are ignored.
            string[] cCellBuffRandom = fields[nIndex++].Split('|');
            mBuffParam[0] = new BuffParam();
            for (int i = 0; i < 3; ++i)
            {
                mBuffParam[0].m_nRandom[i] = int.Parse(cCellBuffRandom[i]);
            }


            string[] cCellBuff = fields[nIndex++].Split('|');
            for (int i = 0; i < 3; ++i)
            {
                mBuffParam[0].m_nBuffID[i] = int.Parse(cCellBuff[i]);
            }

            cCellBuffRandom = fields[nIndex++].Split('|');
            mBuffParam[1] = new BuffParam();
            for (int i = 0; i < 3; ++i)
            {
                mBuffParam[1].m_nRandom[i] = int.Parse(cCellBuffRandom[i]);
            }

            cCellBuff = fields[nIndex++].Split('|');
            for (int i = 0; i < 3; ++i)
            {
                mBuffParam[1].m_nBuffID[i] = int.Parse(cCellBuff[i]);
            }

            cCellBuffRandom = fields[nIndex++].Split('|');
            mBuffParam[2] = new BuffParam();
            for (int i = 0; i < 3; ++i)
            {
                mBuffParam[2].m_nRandom[i] = int.Parse(cCellBuffRandom[i]);
            }

            cCellBuff = fields[nIndex++].Split('|');
            for (int i = 0; i < 3; ++i)
            {
                mBuffParam[2].m_nBuffID[i] = int.Parse(cCellBuff[i]);
            }

            cCellBuffRandom = fields[nIndex++].Split('|');
            mBuffParam[3] = new BuffParam();
            for (int i = 0; i < 3; ++i)
            {
                mBuffParam[3].m_nRandom[i] = int.Parse(cCellBuffRandom[i]);
            }

            cCellBuff = fields[nIndex++].Split('|');
            for (int i = 0; i < 3; ++i)
            {
                mBuffParam[3].m_nBuffID[i] = int.Parse(cCellBuff[i]);
            }

            cCellBuffRandom = fields[nIndex++].Split('|');
            mBuffParam[4] = new BuffParam();
            for (int i = 0; i < 3; ++i)
            {
                mBuffParam[4].m_nRandom[i] = int.Parse(cCellBuffRandom[i]);
            }

            cCellBuff = fields[nIndex++].Split('|');
            for (int i = 0; i < 3; ++i)
            {
                mBuffParam[4].m_nBuffID[i] = int.Parse(cCellBuff[i]);
            }

            // Columns 36 to 45 repeat the same layout for the five buff slots applied to the
            // target.
            cCellBuffRandom = fields[nIndex++].Split('|');
            mTargetBuffParam[0] = new BuffParam();
            for (int i = 0; i < 3; ++i)
            {
                mTargetBuffParam[0].m_nRandom[i] = int.Parse(cCellBuffRandom[i]);
            }

            cCellBuff = fields[nIndex++].Split('|');
            for (int i = 0; i < 3; ++i)
            {
                mTargetBuffParam[0].m_nBuffID[i] = int.Parse(cCellBuff[i]);
            }

            cCellBuffRandom = fields[nIndex++].Split('|');
            mTargetBuffParam[1] = new BuffParam();
            for (int i = 0; i < 3; ++i)
            {
                mTargetBuffParam[1].m_nRandom[i] = int.Parse(cCellBuffRandom[i]);
            }

            cCellBuff = fields[nIndex++].Split('|');
            for (int i = 0; i < 3; ++i)
            {
                mTargetBuffParam[1].m_nBuffID[i] = int.Parse(cCellBuff[i]);
            }

            cCellBuffRandom = fields[nIndex++].Split('|');
            mTargetBuffParam[2] = new BuffParam();
            for (int i = 0; i < 3; ++i)
            {
                mTargetBuffParam[2].m_nRandom[i] = int.Parse(cCellBuffRandom[i]);
            }

            cCellBuff = fields[nIndex++].Split('|');
            for (int i = 0; i < 3; ++i)
            {
                mTargetBuffParam[2].m_nBuffID[i] = int.Parse(cCellBuff[i]);
            }

            cCellBuffRandom = fields[nIndex++].Split('|');
            mTargetBuffParam[3] = new BuffParam();
            for (int i = 0; i < 3; ++i)
            {
                mTargetBuffParam[3].m_nRandom[i] = int.Parse(cCellBuffRandom[i]);
            }

            cCellBuff = fields[nIndex++].Split('|');
            for (int i = 0; i < 3; ++i)
            {
                mTargetBuffParam[3].m_nBuffID[i] = int.Parse(cCellBuff[i]);
            }

            cCellBuffRandom = fields[nIndex++].Split('|');
            mTargetBuffParam[4] = new BuffParam();
            for (int i = 0; i < 3; ++i)
            {
                mTargetBuffParam[4].m_nRandom[i] = int.Parse(cCellBuffRandom[i]);
            }

            cCellBuff = fields[nIndex++].Split('|');
            for (int i = 0; i < 3; ++i)
            {
                mTargetBuffParam[4].m_nBuffID[i] = int.Parse(cCellBuff[i]);
            }

            // Column 46.
            m_AoeID = int.Parse(fields[nIndex++]);

            // Columns 47 and 48 are the bundle names for the sing effect and the main effect.
            mSingBundleName = fields[nIndex++];
            bundleName = fields[nIndex++];
			// The prefab sits in a folder named after the bundle: "fx/fire" gives "fx/fire/fire",
			// and an empty bundle name gives "/".
			prefabName = bundleName + "/" + Path.GetFileName(bundleName);

            // Column 49: any positive value turns the damage display on.
            showDamage = int.Parse(fields[nIndex++]) > 0;

            skillOutWord = fields[nIndex++];
            skillHitWord = fields[nIndex++];
            
            // Column 52: a non-empty value is prefixed with Game.LanguageText and a slash, and an
            // empty value stays empty.
            bigSkillLabelDic = fields[nIndex++];

            if (!string.IsNullOrEmpty (bigSkillLabelDic))
            {
                bigSkillLabelDic = Game.LanguageText + "/" + bigSkillLabelDic;
            }

            mCommanderSkillTip = fields[nIndex++];
            // Column 54: an empty cell means flag 0, so the cooldown is shown.
            string skillcdShow = fields[nIndex++];
            if (skillcdShow == string.Empty)
            {
                mShowFlag = 0;
            }
            else
            {
                mShowFlag = int.Parse(skillcdShow);
            }

            // Columns 55 to 57 are read by fixed index and follow column 54 directly.
            mDescValue = int.Parse(fields[55]);
            mDescType = int.Parse(fields[56]);
            mSpellNewTip = fields[57];

			// Only active skills with a positive cooldown are checked. For example, cd 3000 with
			// sing time 4000 is logged and rejected, while cd 0 or a passive skill skips the
			// check. All fields are already filled when this returns false.
			if (!m_bPassivity && cd > 0 && mSingTime > cd) 
			{
				UnityEngine.Debug.LogError ("sing time is greater than cd time, it is wrongful. ID=" + ID);
				return false;
			}
		}
		catch (System.Exception e)
		{
			Debug.LogException(e);
			return false;
		}
		
		return true;
	}

    /// <summary>
    /// Bit 0 of mShowFlag hides the cooldown: flag 3 returns false and flag 2 returns true.
    /// </summary>
    public bool IsShowCD()
    {
        int flag = 1;
        if ((mShowFlag & flag) > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Linear scan over the groups from column 3; an empty list always gives false.
    /// </summary>
    public bool HasSkillGroup(int nSkillGroup)
	{
		foreach (int gt in mSkillGroupType) 
		{
			if( gt == nSkillGroup )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// With bundle "fx/fire" this gives "Spell/fx/fire/fire".
	/// </summary>
	public string PrefabDir
	{
		get
        {
            return mDir + prefabName;
		}
	}

	/// <summary>
	/// An empty or null bundle name gives an empty string rather than the bare "Spell/" prefix.
	/// </summary>
	public string BundleDir
	{
		get
		{
			if (string.IsNullOrEmpty (bundleName)) 
			{
				return string.Empty;
			}
			return mDir + bundleName;
		}
	}

    /// <summary>
    /// Prefixes the sing-effect bundle the same way; an empty name gives just "Spell/".
    /// </summary>
    public string SingBundleDir
    {
        get
        {
            return mDir + mSingBundleName;
        }
    }

    /// <summary>
    /// Passes the spell ID and the base cooldown from column 8 to TalentOperator.GetRefixSkillCD
    /// and returns its result unchanged.
    /// </summary>
    public int GetSkillCD(TalentArchive Talent, uint uShipID)
    {
        int nRefixCD = TalentOperator.GetRefixSkillCD(Talent, uShipID, ID, cd);

        return nRefixCD;
    }

    /// <summary>
    /// Makes the same call and returns the same result as GetSkillCD.
    /// </summary>
    public int GetSkillCDEx(TalentArchive Talent, uint uShipID)
    {
        int nRefixCD = TalentOperator.GetRefixSkillCD(Talent, uShipID, ID, cd);

        return nRefixCD;
    }

    /// <summary>
    /// Starts from the plain tip. For description types 1 to 7 it swaps in mSpellNewTip, used as a
    /// format string with one argument, but only when the adjusted value is positive. Any other
    /// type, or a value of 0 or below, returns mSpellTip.
    /// </summary>
    public string GetSkillDesc(TalentArchive Talent, uint uShipID)
    {
        string desc = mSpellTip;
        if (mDescType == 1)
        {
           
            //伤害加成
            int nRefixRate = TalentOperator.GetRefixSkillDamageRate(Talent, uShipID, ID);
            // Type 1 adds the talent rate to the base value: base 20 plus 5 gives 25.
            int nCalValue = mDescValue + nRefixRate;

            if (nCalValue > 0)
            {
                desc = string.Format(mSpellNewTip, nCalValue);
            }
        }
        else if (mDescType == 2)
        {
           
            //伤害修正值
            int nRefixValue = TalentOperator.GetRefixSkillDamage(Talent, uShipID, ID);
            // Type 2 works the same way but with the flat damage adjustment.
            int nCalValue = mDescValue + nRefixValue;

            if (nCalValue > 0)
            {
                desc = string.Format(mSpellNewTip, nCalValue);
            }
        }
        else if (mDescType == 3)
        {
            //治疗修正值
            int nRefixCure = TalentOperator.GetRefixSkillCure(Talent, uShipID, ID);

            int nRate = TalentOperator.GetrefixSkillCureRate(Talent, uShipID, ID);

            // Base plus a percentage of the base plus a flat amount, using integer division. Base
            // 200, rate 15 and flat 10 give 200 + 30 + 10 = 240; base 50 with rate 3 adds 1, not
            // 1.5.
            int nCalValue = mDescValue + (mDescValue * nRate / 100) + nRefixCure;
            if (nCalValue > 0)
            {
                desc = string.Format(mSpellNewTip, nCalValue);
            }
        }
        else if (mDescType == 4)
        {
            //护盾修正值
            int nRefixCure = TalentOperator.GetRefixSkillShield(Talent, uShipID, ID);

            int nRate = TalentOperator.GetRefixSkillShieldRate(Talent, uShipID, ID);

            // Same formula as type 3, using the shield values.
            int nCalValue = mDescValue + (mDescValue * nRate / 100) + nRefixCure;
            if (nCalValue > 0)
            {
                desc = string.Format(mSpellNewTip, nCalValue );
            }
        }
        else if (mDescType == 5)
        {
            //章鱼班组爆点数修正值
            int nRefixBlast = TalentOperator.GetRefixSkillAutoBlast(Talent, uShipID, ID);
            int nCalValue = mDescValue + nRefixBlast;
            if (nCalValue > 0)
            {
                desc = string.Format(mSpellNewTip, nCalValue );
            }
        }
        else if (mDescType == 6)
        {
            //冷却时间修正
            int nRefixRate = TalentOperator.GetRefixSkillCDRate(Talent, uShipID, ID);
            int nCalValue = mDescValue + nRefixRate;
            if (nCalValue > 0)
            {
                desc = string.Format(mSpellNewTip, nCalValue );
            }
        }
        else if (mDescType == 7)
        {
            //修改持续时间
            int nRefixValue = TalentOperator.GetRefixBuffContinueTime(Talent, uShipID, ID);
            // The sum is in milliseconds and is shown in seconds: 2500 gives "2.5" with one
            // decimal, and 3000 gives "3" with no decimal.
            float fCalTime = (mDescValue + nRefixValue) / 1000.0f;
            int nCalTime = (mDescValue + nRefixValue) / 1000;

            string time = string.Empty;

            if (fCalTime - nCalTime > 0)
            {
                time = fCalTime.ToString("f1");
            }
            else
            {
                time = nCalTime.ToString();
            }

            // Tests the float seconds, so a total such as 500 still formats as "0.5".
            if (fCalTime > 0)
            {
                desc = string.Format(mSpellNewTip, time);
            }
        }

        return desc;
    }

    /// <summary>
    /// Computes exactly what GetSkillDesc does, with the same calls, branches and fallbacks.
    /// </summary>
    public string GetSkillDescEx(TalentArchive Talent, uint uShipID)
    {
        string desc = mSpellTip;
        if (mDescType == 1)
        {

            //伤害加成
            int nRefixRate = TalentOperator.GetRefixSkillDamageRate(Talent, uShipID, ID);
            int nCalValue = mDescValue + nRefixRate;

            if (nCalValue > 0)
            {
                desc = string.Format(mSpellNewTip, nCalValue);
            }
        }
        else if (mDescType == 2)
        {

            //伤害修正值
            int nRefixValue = TalentOperator.GetRefixSkillDamage(Talent, uShipID, ID);
            int nCalValue = mDescValue + nRefixValue;

            if (nCalValue > 0)
            {
                desc = string.Format(mSpellNewTip, nCalValue);
            }
        }
        else if (mDescType == 3)
        {
            //治疗修正值
            int nRefixCure = TalentOperator.GetRefixSkillCure(Talent, uShipID, ID);

            int nRate = TalentOperator.GetrefixSkillCureRate(Talent, uShipID, ID);

            int nCalValue = mDescValue + (mDescValue * nRate / 100) + nRefixCure;
            if (nCalValue > 0)
            {
                desc = string.Format(mSpellNewTip, nCalValue);
            }
        }
        else if (mDescType == 4)
        {
            //护盾修正值
            int nRefixCure = TalentOperator.GetRefixSkillShield(Talent, uShipID, ID);

            int nRate = TalentOperator.GetRefixSkillShieldRate(Talent, uShipID, ID);

            int nCalValue = mDescValue + (mDescValue * nRate / 100) + nRefixCure;
            if (nCalValue > 0)
            {
                desc = string.Format(mSpellNewTip, nCalValue);
            }
        }
        else if (mDescType == 5)
        {
            //章鱼班组爆点数修正值
            int nRefixBlast = TalentOperator.GetRefixSkillAutoBlast(Talent, uShipID, ID);
            int nCalValue = mDescValue + nRefixBlast;
            if (nCalValue > 0)
            {
                desc = string.Format(mSpellNewTip, nCalValue);
            }
        }
        else if (mDescType == 6)
        {
            //冷却时间修正
            int nRefixRate = TalentOperator.GetRefixSkillCDRate(Talent, uShipID, ID);
            int nCalValue = mDescValue + nRefixRate;
            if (nCalValue > 0)
            {
                desc = string.Format(mSpellNewTip, nCalValue);
            }
        }
        else if (mDescType == 7)
        {
            //修改持续时间
            int nRefixValue = TalentOperator.GetRefixBuffContinueTime(Talent, uShipID, ID);
            float fCalTime = (mDescValue + nRefixValue) / 1000.0f;
            int nCalTime = (mDescValue + nRefixValue) / 1000;

            string time = string.Empty;

            if (fCalTime - nCalTime > 0)
            {
                time = fCalTime.ToString("f1");
            }
            else
            {
                time = nCalTime.ToString();
            }

            if (fCalTime > 0)
            {
                desc = string.Format(mSpellNewTip, time);
            }
        }

        return desc;
    } 
}
