/// <summary>
/// 玩家手动加速
/// </summary>
public class CGTechQuikLvUp : Message
{
    /// <summary>
    /// All three fields are set only through setters and default to 0.
    /// </summary>
    private ulong mulBuildGuid;
    private int miTechid;
    private int miLvNum;

    public CGTechQuikLvUp() : base((short)MsgDef.CGTechQuikLvUp)
    {

    }

    public ulong BuildGuid
    {
        set
        {
            mulBuildGuid = value;
        }
    }

    public int TechId
    {
        set
        {
            miTechid = value;
        }
    }

    public int LvNum
    {
        set
        {
            miLvNum = value;
        }
    }

    /// <summary>
    /// Writes the building GUID as a ulong, then the tech id and level count as ints, in that
    /// order.
    /// </summary>
    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(mulBuildGuid);
        s.PushSendBuffer(miTechid);
        s.PushSendBuffer(miLvNum);
    }
}
