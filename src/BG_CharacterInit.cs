/// <summary>
/// 角色初始化类(初始化信息都是可复制的)
/// </summary>
public class BG_CharacterInit
{
    public int m_TeamRespon;
    public int m_Pos;

    public BG_BuffCache mBuffCache;

    public BG_CharacterInit()
    {
        Clean();
    }

    /// <summary>
    /// Defaults are team value 1, position -1 and no buff cache.
    /// </summary>
    public virtual void Clean()
    {
        m_TeamRespon = 1;
        m_Pos = -1;

        mBuffCache = null;
    }
}
