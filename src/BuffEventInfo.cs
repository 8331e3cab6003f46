/// <summary>
/// One buff event for BG_BuffEventArchive: buff ID, release and arrival positions, time, and
/// whether it is a removal (Fade), which sorts first at equal times.
/// </summary>
public class BuffEventInfo
{
    public BuffEventInfo(uint buffID, uint releasePos, uint arrivePos, uint uTime, bool fade)
    {
        m_uBuffID = buffID;
        m_uReleasePos = releasePos;
        m_uArrivePos = arrivePos;
        m_uTime = uTime;
        m_IsFade = fade;
    }

    public bool Fade
    {
        get
        {
            return m_IsFade;
        }
    }

    public uint m_uBuffID;
    public uint m_uReleasePos;
    public uint m_uArrivePos;
    public uint m_uTime;///* 事件发生时间 */
    public bool m_IsFade;///* 是否消失 */
}
