
/// <summary>
/// Holds one alliance application entry: applicant GUID, GUID to delete, time, name, head ID,
/// commander tab ID, alliance ID, battle effectiveness and level. Clear resets the GUIDs, time,
/// name and commander tab ID.
/// </summary>
public class ApplyAlliance
{
    public byte m_uType;
    public uint m_GUID;
    public uint m_DelGUID;
    public uint m_uTime;
    public string m_szName;
    public byte m_uHeadID;
    public uint m_uCommanderTabID;
    public uint m_uAllID;
    public uint m_uBattEff;
    public byte m_uLevel;
    public ApplyAlliance()
    {
        Clear();
    }

    public void Clear()
    {
        m_GUID = 0;
        m_DelGUID = 0;
        m_uTime = 0;
        m_szName = string.Empty;
        m_uCommanderTabID = 0;
    }

    public void SetGUID(uint uGUID)
    {
        m_GUID = uGUID;
    }

    public uint GetGUID()
    {
        return m_GUID;
    }

    public void SetDelGUID(uint uGUID)
    {
        m_DelGUID = uGUID;
    }

    public uint GetDelGUID()
    {
        return m_DelGUID;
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

    public void SetBatEff(uint uBatEff)
    {
        m_uBattEff = uBatEff;
    }

    public uint GetBatEff()
    {
        return m_uBattEff;
    }

    public void SetLevel(byte uLv) 
    { 
        m_uLevel = uLv; 
    }

    /// <summary>
    /// The stored byte level is widened to uint, so values stay within 0 to 255.
    /// </summary>
    public uint GetLevel() 
    { 
        return m_uLevel; 
    }
}
