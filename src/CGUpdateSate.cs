/// <summary>
/// Sends a single state byte, which is 0 unless State is set first.
/// </summary>
public class CGUpdateSate:Message
{
    
    private byte mState;

    public CGUpdateSate()
        : base((short)MsgDef.CGUpdateState)
    {
    }

    public byte State
    {
        set
        {
            mState = value;
        }
    }

    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(mState);
    }
}
