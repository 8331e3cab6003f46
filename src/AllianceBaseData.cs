/// <summary>
/// Holds one alliance's ID, name, member count, level, points, creation time and tips text behind
/// get and set methods. Set copies another instance field by field, and GetCRC reduces the fields
/// to a single checksum value.
/// </summary>
public class AllianceBaseData
{
    public uint m_AllianceID;
    public string m_szAllianceName;
    public byte m_uAllianceCount;
    public byte m_uAllianceLevel;
    public uint m_uAlliancePoint;
    public uint m_uCreateTime;
    public string m_szAllianceTips;

    public AllianceBaseData()
    {
        Clear();
    }

    public void Clear()
    {
        m_AllianceID = 0;
        m_szAllianceName = string.Empty;
        m_uAllianceCount = 0;
        m_uAllianceLevel = 0;
        m_uAlliancePoint = 0;
        m_uCreateTime = 0;
        m_szAllianceTips = string.Empty;
    }

    public void SetAllianceID(uint uID)
    {
        m_AllianceID = uID;
    }

    public uint GetAllianceID()
    {
        return m_AllianceID;
    }

    public void SetAllianceName(string szName)
    {
        m_szAllianceName = szName;
    }

    public string GetAllianceName()
    {
        return m_szAllianceName;
    }

    public void SetAllianceTips(string szTips)
    {
        m_szAllianceTips = szTips;
    }

    public string GetAllianceTips()
    {
        return m_szAllianceTips;
    }

    public void SetAllianceCount(byte uCount)
    {
        m_uAllianceCount = uCount;
    }

    public byte GetAllianceCount()
    {
        return m_uAllianceCount;
    }

    public void SetAllianceLevel(byte uLevel)
    {
        m_uAllianceLevel = uLevel;
    }

    public byte GetAllianceLevel()
    {
        return m_uAllianceLevel;
    }

    public void SetAlliancePoint(uint uPoint)
    {
        m_uAlliancePoint = uPoint;
    }

    public uint GetAlliancePoint()
    {
        return m_uAlliancePoint;
    }

    public void SetCreateTime(uint uTime)
    {
        m_uCreateTime = uTime;
    }

    public uint GetCreateTime()
    {
        return m_uCreateTime;
    }

    /// <summary>
    /// Copies every field from the source; strings are shared by reference, which is harmless
    /// because they are immutable.
    /// </summary>
    public void Set(AllianceBaseData rAllianceBaseData)
    {
        this.SetAllianceID(rAllianceBaseData.GetAllianceID());
        this.SetAllianceCount(rAllianceBaseData.GetAllianceCount());
        this.SetAllianceName(rAllianceBaseData.GetAllianceName());
        this.SetAllianceLevel(rAllianceBaseData.GetAllianceLevel());
        this.SetAlliancePoint(rAllianceBaseData.GetAlliancePoint());
        this.SetCreateTime(rAllianceBaseData.GetCreateTime());
        this.SetAllianceTips(rAllianceBaseData.GetAllianceTips());
    }

    /// <summary>
    /// Plain sum with unsigned wrap-around after truncation to uint; the name is left out and the
    /// tips count only by length, for example ID 10, count 5, level 2, points 100, time 0 and tips
    /// "abc" give 120.
    /// </summary>
    public uint GetCRC()
    {
        return (uint)(m_AllianceID + (uint)m_uAllianceCount + (uint)m_uAllianceLevel + m_uAlliancePoint + m_uCreateTime + m_szAllianceTips.Length);
    }
}
