/*
 * Describes one buff application: who applies it to whom, for how long, with which table row and
 * logic, and on which event key. Clean returns it to the unset state that IsValid rejects.
 */
using System.Collections.Generic;

public class BG_BuffDescribe 
{
    
    public BG_BuffDescribe()
    {
        Clean();
    }

    public void Clean()
    {
        m_pAttacker = null;
        m_pTarget = null;
        m_Time = 0;
        m_pLogic = null;
        m_pBuffInfo = null;
        // uint.MaxValue marks an unset buff ID.
        m_BuffID = uint.MaxValue;
        m_SkillID = 0;
        m_uEventKey = 0;
        m_uRefixTime = 0;
        m_pBuffLogicManager = null;
        m_bRebound = false;
    }
    
    /// <summary>
    /// Valid only with a buff ID, attacker, target, table row and logic set and a nonzero time, so
    /// a freshly cleaned describe fails.
    /// </summary>
    public bool IsValid()
    {
        if( m_BuffID == uint.MaxValue ) 
        {
            return false;
        }
        if( m_pAttacker == null ) 
        {
            return false;
        }
        if( m_pTarget == null ) 
        {
            return false;
        }
        if( m_pBuffInfo == null ) 
        {
            return false;
        }
        if( m_pLogic == null ) 
        {
            return false;
        }
        if( m_Time == 0 )
        {
            return false;
        }
        return true;
    }
		
	public uint m_BuffID;
	public BG_CharacterBody m_pAttacker;
	public BG_CharacterBody m_pTarget;
	public uint m_Time;
	public BG_BuffLogic m_pLogic;
	public BuffField m_pBuffInfo;
	public int m_SkillID;
	// UT_EventDispatch 中的兌現結構。
	public uint m_uEventKey;
	// 技能 倍率
	public uint	m_uRefixTime;

	// 設定BUFF邏輯的管理器指針。
	public BG_SkillLogicManager m_pBuffLogicManager;

	// 是否是被反彈的技能。
	public bool m_bRebound;
}

/// <summary>
/// List of buff events; it adds no members of its own.
/// </summary>
public class BuffEventList : List<BuffEventInfo>
{
    public BuffEventList() { }
}
