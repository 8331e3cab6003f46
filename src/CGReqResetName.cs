/// <summary>
/// Rename request that sends the new name string as its whole body. The name starts as string.Empty
/// until szName is set.
/// </summary>
public class CGReqResetName : Message
{
    private string mszName = string.Empty;

    public CGReqResetName() : base((ushort)MsgDef.CGReqResetName) { }

    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer( mszName );
    }

    public string szName
    {
        set { mszName = value; }
    }
};
