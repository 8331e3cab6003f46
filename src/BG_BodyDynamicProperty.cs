/*
 *	动态属性类。
 * */
public class BG_BodyDynamicProperty
{
	/// <summary>
	/// The 32-bit flag covers the 18 attribute slots, and Clean marks every slot stale so the first
	/// read computes it.
	/// </summary>
	public BG_BodyDynamicProperty()
	{
		m_AttrFlag = new BitFlag( 32 );
		m_BodyPropFinal = new BodyProperty();
		m_BodyPropPercent = new BodyProperty();
		m_BodyPropValue = new BodyProperty();
		m_BaseProp = new BodyProperty();
		Clean();
	}

	public void Clean()
	{
		for( int i = 0; i < 18; i++ )
		{
			m_AttrFlag.SetBit( i, true );
		}

		m_BodyPropFinal.ResetAttr();
		m_BodyPropPercent.ResetAttr();
		m_BodyPropValue.ResetAttr();
		m_BaseProp.ResetAttr();
	}

	public void SetPropertyRefix( uint iPropType, int iPropValue )
	{
		// uint.MaxValue means no property and is ignored.
		if( uint.MaxValue == iPropType )
		{
			return;
		}

		uint iType = iPropType;

		// Types 0 to 17 add a flat amount; types from 100 up add a percentage to attribute (type -
		// 100), so 105 adjusts attribute 5.
		if( iType < 18 )
		{
			// The stale bit is set below, so the next read recomputes the final value.
			m_BodyPropValue.SetAttr( (int)iType, m_BodyPropValue.GetAttr( (int)iType ) + iPropValue );
		}
		else
		{
			Validatable.Assert( iType >= 100 );
			iType -= 100;
			Validatable.Assert( iType < 18 );
			m_BodyPropPercent.SetAttr( (int)iType, m_BodyPropPercent.GetAttr( (int)iType ) + iPropValue );
		}
		// iType has already been reduced by 100 in the percentage branch, so this bit names the
		// attribute slot.
		m_AttrFlag.SetBit( (int)iType, true );
	}

	public int GetPropertyByType(uint aiType)
	{
		Validatable.Assert( aiType < 18 );

		// 是否被更改过
		if( m_AttrFlag.IsSetBit( (int)aiType ) )
		{
			// Example: base 200, flat 50 and percent 10 give 250 + 250 * 10 / 100 = 275; integer
			// division drops any fraction.
			int value = m_BaseProp.GetAttr( (int)aiType );
			// 属性Buff
			value += m_BodyPropValue.GetAttr( (int)aiType );
			//值　＊　（１＋Ｂ）
			value += value * m_BodyPropPercent.GetAttr( (int)aiType ) / 100;

			m_BodyPropFinal.SetAttr( (int)aiType, value );

			// Mask
			m_AttrFlag.SetBit( (int)aiType, false );
		}

		return m_BodyPropFinal.GetAttr( (int)aiType );
	}

    //设置基础値.
    public void SetBaseProperty(uint iPropType, int iPropValue)
    {
        if (iPropType == uint.MaxValue || iPropType >= 18)
        {
            return;
        }

        // The stale bit is set, so the next read recomputes the final value.
        m_BaseProp.SetAttr((int)iPropType, iPropValue);
        m_AttrFlag.SetBit((int)iPropType, true);
    }

	//获得最终属性。
	public void GetFinalProperty( BodyProperty rProperty )
	{
		// 保障属性已经刷新
		FlushFinalProperty();
		rProperty.Copy( m_BodyPropFinal );
	}

	/// <summary>
	/// Applies the same formula as GetPropertyByType to every stale slot, so the copied snapshot
	/// holds no outdated values.
	/// </summary>
	protected void FlushFinalProperty()
	{
		for( int i = 0; i < 18; i++ )
		{
			if( m_AttrFlag.IsSetBit(i) )
			{
				int value = m_BaseProp.GetAttr( i );
				
				value += m_BodyPropValue.GetAttr(i);

				value += value * m_BodyPropPercent.GetAttr( i ) / 100;

				m_BodyPropFinal.SetAttr( i, value );

				// Mask
				m_AttrFlag.SetBit( i, false );
			}
		}
	}

	/// <summary>
	/// One stale bit per attribute slot; writes set it, and recomputing the final value clears it.
	/// </summary>
	protected BitFlag			m_AttrFlag;
	protected BodyProperty		m_BodyPropValue;
	protected BodyProperty		m_BodyPropPercent;
	protected BodyProperty		m_BodyPropFinal;

    protected BodyProperty m_BaseProp;
}
