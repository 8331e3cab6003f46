/// <summary>
/// Bundles the target body, buff instance and current time that BG_BuffLogic hooks such as OnTick
/// and OnOccur receive; the values are set at construction and only read afterwards.
/// </summary>
public class BG_BuffEventParam 
{
    public BG_BuffEventParam(BG_CharacterBody pTarget, BG_BuffInstance pInstance, uint nCurTime)
    {
        m_pTarget = pTarget;
        m_pInstance = pInstance;
        m_CurTime = nCurTime;
    }

    public BG_CharacterBody GetTarget()
    {
        return m_pTarget;
    }
    public BG_BuffInstance GetInstance()
    {
        return m_pInstance;
    }
    public uint GetCurTime()
    {
        return m_CurTime;
    }

    private BG_CharacterBody m_pTarget;
    private BG_BuffInstance m_pInstance;
    private uint m_CurTime;

}
