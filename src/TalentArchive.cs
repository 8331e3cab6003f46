/// <summary>
/// Stores 80 talent skill IDs as unsigned 16-bit values. Read pops all 80 in index order.
/// GetSkillID returns 0 and SetSkillID does nothing for an index outside 0 to 79. GetCrc sums the
/// IDs; the maximum of 80 times 65535 fits without wrapping.
/// </summary>
public class TalentArchive
{
    public ushort[] mSkillID;

    public TalentArchive()
    {
        mSkillID = new ushort[80];
    }

    public void Clear()
    {
        for (int i = 0; i < 80; i++)
            mSkillID[i] = 0;
    }

    public ushort GetSkillID(int nIdx)
    {
        if (nIdx >= 0 && nIdx < 80)
            return mSkillID[nIdx];
        return 0;
    }

    public void SetSkillID(int nIdx, ushort uSkillID)
    {
        if (nIdx >= 0 && nIdx < 80)
            mSkillID[nIdx] = uSkillID;
    }

    public void CopyTo(TalentArchive rArchive)
    {
        for (int i = 0; i < 80; ++i)
        {
            rArchive.mSkillID[i] = mSkillID[i];
        }
    }

    public void Read(Session s)
    {
        for (int i = 0; i < 80; i++)
        {
            s.PopRecvBuffer(out mSkillID[i]);
        }
    }

    public uint GetCrc()
    {
        uint rslt = 0;
        for (int i = 0; i < 80; i++)
        {
            rslt += mSkillID[i];
        }
        return rslt;
    }
}
