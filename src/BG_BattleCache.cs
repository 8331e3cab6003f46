/// <summary>
/// 战斗对象数据缓存
/// <remarks>
/// 战斗数据需要频繁使用大量的几种类型的对象
/// 为了减少对这些对象的构造所带来的性能损失
/// 在此进行简单的缓存
/// 提供了一些简单的接口，当需要时可以获取已有对象
/// 而不必执行对象的new操作
/// 当使用过后，对这些对象进行统一的清空
/// </remarks>
/// </summary>
public class BG_BattleCache
{
    private BG_BattleBodyCache m_pBodyCache = new BG_BattleBodyCache();
    private BG_BattleEventCache m_pEventCache = new BG_BattleEventCache();
    private BG_BuffCache m_pBuffCache = new BG_BuffCache();
    /// <summary>
    /// The field initializers have already built and cleaned each sub-cache, so this Clean runs
    /// their Clean a second time. For the body cache, that means all bodies are allocated again.
    /// </summary>
    public BG_BattleCache()
    {
        Clean();
    }

    public void Clean()
    {
        m_pBodyCache.Clean();
        m_pEventCache.Clean();
        m_pBuffCache.Clean();
    }

    /// <summary>
    /// The getters hand out the same instances on every call, so Clean here also resets caches that
    /// callers still hold.
    /// </summary>
    public BG_BattleBodyCache GetBodyCache()
    {
        return m_pBodyCache;
    }

    public BG_BattleEventCache GetEventCache()
    {
        return m_pEventCache;
    }

    public BG_BuffCache GetBuffCache()
    {
        return m_pBuffCache;
    }
}
