/*
 * Small fixed-size parameter holders: attribute type/value pairs grouped three to a lineup,
 * selection parameters, skill parameters with bounds-checked access, and buff parameters. New
 * instances start zeroed, except that buff ids start at -1.
 */
using System.Collections.Generic;
using System;
using System.Security.Cryptography;


public class AttPair
{
	public int	m_PropType;									// 属性类型
	public int	m_PropValue;								// 属性值

	public AttPair()
	{
		Clean();
	}

	// 清除
	public void Clean()
	{
		m_PropType = 0;
		m_PropValue = 0;
	}
}

public class LineupPair
{
	/// <summary>
	/// All three pairs are created in the constructor, so Clean can call into every slot without a
	/// null check.
	/// </summary>
	public AttPair[]	m_AttPair = new AttPair[3];
	
	public LineupPair()
	{
		for( int i=0; i<3; i++ )
		{
			m_AttPair[i] = new AttPair();
		}
	}
	
	// 清除
	public void Clean()
	{
		for( int i=0; i<3; i++ )
		{
			m_AttPair[i].Clean();
		}	
	}
}

public class SelectParam
{
    public UInt32[] m_aParams = new UInt32[2];
    public UInt32[] m_HaveState = new uint[1];
    public UInt32[] m_RevertState = new uint[1];


    public SelectParam()
    {
        Clean();
    }

    // 清除数据
    private void Clean()
    {
        Array.Clear(m_aParams, 0, m_aParams.Length);
        Array.Clear(m_HaveState, 0, m_HaveState.Length);
        Array.Clear(m_RevertState, 0, m_RevertState.Length);
    }

    /// <summary>
    /// Copies element by element into the target's arrays, which must be at least as long as these.
    /// </summary>
    public void CopyTo(SelectParam param)
    {
        m_aParams.CopyTo(param.m_aParams, 0);
        m_HaveState.CopyTo(param.m_HaveState, 0);
        m_RevertState.CopyTo(param.m_RevertState, 0);
    }
}

public class SkillParam
{
	public UInt32[] m_aParams = new UInt32[3];
	
	public SkillParam()
	{
		Clear();
	}
	
	// 清除数据
	public void Clear()
	{
		Array.Clear(m_aParams, 0, m_aParams.Length);
	}
	
	// 设置参数
	public void SetParam(uint index, int nValue)
	{
		// The index is unsigned, so only the upper bound needs checking. Out-of-range writes are
		// logged and ignored.
		if(index >= 3)
		{
			UnityEngine.Debug.LogError("SkillParam::SetParam Bad Index, index=" + index + ", value=" + nValue);
			return;
		}
		
		// The int is reinterpreted as uint, so -1 is stored as 4294967295 and GetParam casts it
		// back to -1.
		m_aParams[index] = (uint)nValue;
	}
	
	// 获取参数
	public int GetParam(uint index)
	{
		if(index >= 3)
		{
			UnityEngine.Debug.LogError("SkillParam::GetParam Bad Index, index=" + index);
			// A bad index returns 0, which looks the same as a stored 0.
			return 0;
		}
		
		return (int)m_aParams[index];
	}
}

public class BuffParam
{
	public int[] m_nBuffID = new int[3];
	public int[] m_nRandom = new int[3];
	
	public BuffParam()
	{
		Clear();
	}
	
	// 清除数据
	public void Clear()
	{
		for(int i=0; i<3; ++i)
		{
			// Buff ids reset to -1, while the random values reset to 0.
			m_nBuffID[i] = -1;
			m_nRandom[i] = 0;
		}
	}
}
