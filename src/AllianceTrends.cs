/// <summary>
/// Holds one alliance activity entry: type, count, member GUID, time, names, head ID and commander
/// tab ID. IsHaveNull reports the entry as empty when the count or GUID is 0, and Clear resets the
/// type, count, GUID, time and name to those empty values.
/// </summary>
public class AllianceTrends
{
    public byte m_uType;
    public int m_nCount;
    public uint m_GUID;
    public uint m_uTime;
    public string m_szName;
    public string m_szDisName;
    public byte m_uHeadID;
    public uint m_uCommanderTabID;
    public AllianceTrends()
    {
        Clear();
    }

    public void Clear()
    {
        m_uType = 0;
        m_nCount = 0;
        m_GUID = 0;
        m_uTime = 0;
        m_szName = string.Empty;
    }

    public bool IsHaveNull()
    {
        if (m_nCount == 0 || m_GUID == 0)
            return true;
        return false;
    }

    public void SetType(byte uType)
    {
        m_uType = uType;
    }

    public void SetCount(int nCount)
    {
        m_nCount = nCount;
    }

    public int GetCount()
    {
        return m_nCount;
    }

    public void SetGUID(uint uGUID)
    {
        m_GUID = uGUID;
    }

    public uint GetGUID()
    {
        return m_GUID;
    }

    public void SetTime(uint uTime)
    {
        m_uTime = uTime;
    }

    public uint GetTime()
    {
        return m_uTime;
    }

    public void SetName(string szName)
    {
        m_szName = szName;
    }

    public string GetName()
    {
        return m_szName;
    }
}
