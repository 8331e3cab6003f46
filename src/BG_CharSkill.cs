///
/// @file	Assets/GameClient/Core/BattleLogic/BG_CharSkill.cs
/// @brief	角色的技能类
///



/// <summary>
/// 角色的技能类
/// </summary>
public class BG_CharSkill
{
    public BG_CharSkill()
    {
        Clean();
    }

    public void Clean()
    {
		mSpellField = null;
        m_SkillUseTimes = 0;
        muAgain = 0;
    }

    /// <summary>
    /// The SpellField reference is shared with the target, while the use count and again flag are
    /// copied as values.
    /// </summary>
    public void CopyTo(BG_CharSkill tar)
    {
		tar.mSpellField = mSpellField;
        tar.m_SkillUseTimes = m_SkillUseTimes;
        tar.muAgain = muAgain;
    }

    /// <summary>
    /// 技能使用次数加1
    /// </summary>
    /// <returns>无返回值</returns>
    public void AddUseTime()
    {
        m_SkillUseTimes++;
    }

    /// <summary>
    /// 获取技能使用次数
    /// </summary>
    /// <returns>成功返回使用次数，失败返回0</returns>
    public uint GetUseTime()
    {
        return m_SkillUseTimes;
    }

    /// <summary>
    /// 获取技能ID
    /// </summary>
    /// <returns>成功返回技能ID，失败返回-1</returns>
    public uint GetID()
    {
        // uint.MaxValue is the no-field sentinel, which GetCD and GetSingTime share; GetFlyTime
        // instead returns 0.
        if (mSpellField == null)
        {
            return uint.MaxValue;
        }

        return (uint)mSpellField.ID;
    }

    /// <summary>
    /// 获取冷却时间
    /// </summary>
    /// <returns>成功返回技能冷却时间,失败返回-1</returns>
    public uint GetCD()
    {
		if (mSpellField == null)
		{
			return uint.MaxValue;
		}

		return (uint)mSpellField.cd;
    }

    public uint GetSingTime()
    {
		if (mSpellField == null)
		{
			return uint.MaxValue;
		}

        return (uint)mSpellField.mSingTime;
    }

    /// <summary>
    /// A missing field gives a fly time of 0, not the uint.MaxValue sentinel.
    /// </summary>
    public uint GetFlyTime()
    {
		if (mSpellField == null)
		{
			return 0;
		}

        return (uint)mSpellField.flyTime;
    }

    public SpellField GetField()
    {
        return mSpellField;
    }

    public void SetField(SpellField fd)
    {
        mSpellField = fd;
    }

    /// <summary>
    /// Stored and returned as given; the class itself gives the values no meaning.
    /// </summary>
    public void SetAgain(byte uFlag)
    {
        muAgain = uFlag;
    }

    public byte GetAgain()
    {
        return muAgain;
    }

    // 技能对应的基础定义
    SpellField mSpellField;
    
    // 技能的使用次数
    uint m_SkillUseTimes;

    // 技能是否可以再次释放（比如被击中后再次重击刚刚的对手）
    byte muAgain;
}
