/// <summary>
/// 缓存战斗事件对象
/// /<remarks>
/// 为了减少面对不同战斗事件而进行新建事件所造成的性能损失
/// 系统缓存了各种类型的事件
/// 通过提供的接口可以获取需要的类型的事件
/// </remarks>
/// </summary>
using System.Collections.Generic;

public class BG_BattleEventCache
{
    /// <summary>
    /// Acts as a free list: events are added when returned and removed when handed out again.
    /// </summary>
    List<BG_BattleEvent> m_EventCache = new List<BG_BattleEvent>();

    public BG_BattleEventCache()
    {
        Clean();
    }

    public void Clean()
    {
        m_EventCache.Clear();
    }

    public void AddToCache(BG_BattleEvent pEvent)
    {
        m_EventCache.Add(pEvent);
    }

    /// <summary>
    /// Scans from the end, so the most recently added event of the requested type is removed and
    /// returned. It returns null when none matches, and each call is linear in the list size.
    /// </summary>
    public BG_BattleEvent GetFromCache(BattleEventType eEventType)
    {
        int nCount = m_EventCache.Count;

        for (int i = nCount - 1; i >= 0; i--)
        {
            BG_BattleEvent pEvent = m_EventCache[i];

            if (pEvent.GetEventType() != eEventType)
                continue;

            m_EventCache.RemoveAt(i);

            return pEvent;
        }

        return null;
    }
}
