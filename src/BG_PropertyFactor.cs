/// <summary>
/// Abstract property contributor that holds the body's position info. GetProyerty runs CalProyerty
/// only when SetBodyInfo has supplied a position below 8; otherwise it returns false.
/// </summary>
public abstract class BG_PropertyFactor
{
    protected BG_PropertyBodyInfo m_BodyInfo;

    protected BG_PropertyFactor()
    {
    }

    public void SetBodyInfo(BG_PropertyBodyInfo rBodyInfo)
    {
        this.m_BodyInfo = rBodyInfo;
    }

    public abstract void CalProyerty(BG_BodyDynamicProperty rProperty);

    protected bool GetProyerty(BG_BodyDynamicProperty rProperty)
    {
        if (!this.m_BodyInfo.IsValid())
        {
            return false;
        }
        this.CalProyerty(rProperty);
        return true;
    }
}
