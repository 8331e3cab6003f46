/// <summary>
/// Body position for property calculation; it is 255 by default and valid below 8.
/// </summary>
public class BG_PropertyBodyInfo
{
    public byte m_Pos;

    public BG_PropertyBodyInfo()
    {
        this.m_Pos = 255;
    }

    public bool IsValid()
    {
        return this.m_Pos < 8;
    }
}
