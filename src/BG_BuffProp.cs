using UnityEngine;

/// <summary>
/// 战场实体属性  属性分Value（值）和Pecent（比率）两个类别
/// 技能无限时，使用使用 Value同时被增加。
/// 技能有限时，使用Value（只增加技能次数）！和 Percent（属性比例增加）来修正相关属性
/// GetPropertyValue和GetPropertyPercent是相关属性的两个读取接口！
/// 修正使用SetPropertyRefix接口！
/// </summary>
public class BG_BuffProp
{
	public BG_BuffProp ()
	{
        Clean();
	}

    #region 清除
    /// <summary>
    /// Called from the constructor, so both tables start reset.
    /// </summary>
    public void Clean()
    {
        m_BuffPropValue.ResetAttr();
        m_BuffPropPercent.ResetAttr();
    } 
    #endregion

    #region GetValue
    public int GetPropertyValue(uint aiType)
    {
        return m_BuffPropValue.GetAttr((int)aiType);
    }
    #endregion

    #region GetPercent
    public int GetPropertyPercent(uint aiType)
    {
        return m_BuffPropPercent.GetAttr((int)aiType);
    } 
    #endregion

    #region 战场属性描述
    /// <summary>
    /// 找不到还是看下面，只需加类型即可
    ///    PROPERTY_TYPE_MAX = 0,
    ///	       PROPERTY_TYPE_MAX_HP,		// 生命最大值
	///	       PROPERTY_TYPE_ATTACK,		// 攻击
	///	       PROPERTY_TYPE_DEFENCE,		// 防御
	///	       PROPERTY_TYPE_ATTACK_SPEED,		// 攻速
	///	       PROPERTY_TYPE_MOVE_SPEED,		// 移动速度
	///	       PROPERTY_TYPE_HIT_RATE,		// 命中率
	///	       PROPERTY_TYPE_FLEE,		// 躲避率
	///	       PROPERTY_TYPE_CRITICAL,		// 暴击
	///	       PROPERTY_TYPE_CRITICAL_HUIXIN,		// 暴击会心率
	///	       PROPERTY_TYPE_CRITICAL_ANTICRITICAL,		//抗暴率（抵抗敌人的暴击加成）
	///	       PROPERTY_TYPE_CRITICAL_ANTIHIT,		// 抗暴击伤害
	///	       PROPERTY_TYPE_SKILL_ACCELERATION,		// 技能加速
	///	       PROPERTY_TYPE_INC_ATTACK,		// 穿深
	///	       PROPERTY_TYPE_DEC_DAMAGE,		// 减伤
	///	       PROPERTY_TYPE_HP_RECOVER,		// 生命恢复
        ///        PROPERTY_TYPE_MILLITARY_RANK,//11, 军衔  
        ///	   PROPERTY_TYPE_MAX_NUM,	
        /// 区分值修正和比率修正只需要再+100即可
    /// </summary>
    /// <param name="iType"></param>
    /// <param name="iPropType"></param>
    /// <param name="iPropValue"></param>
    #endregion
    public void SetPropertyRefix(uint iProType, int iPropValue)
    {
        uint iType = iProType;

        if ( iType < 18u )
        {
            m_BuffPropValue.SetAttr( (int)iType, m_BuffPropValue.GetAttr( ( int )iType ) + iPropValue ); 
        }
        else
        {
            // Types 18 to 99 fall in neither range. They are logged and ignored.
            if ( iType < 100u )
            {
                Debug.LogError( "Error!SetPropertyRefix: liType < PROPERTY_TYPE_SPLIT_LINE" );
                return;
            }
            // For example, type 102 adds to percent slot 2.
            iType -= 100u;
            m_BuffPropPercent.SetAttr( (int)iType, m_BuffPropPercent.GetAttr( (int)iType ) + iPropValue ); 
        }
    }
    private BodyProperty m_BuffPropValue = new BodyProperty();
    private BodyProperty m_BuffPropPercent = new BodyProperty();
}
