/*
 * Lottery message with no body. Processing only logs an error when the message arrives on a
 * session other than Player.GameSession, and otherwise does nothing.
 */
using UnityEngine;

public class GCLotter : Message
{
    public GCLotter()
        : base((byte)MsgDef.GCLotter)
    {
    }

    public override Message CreateMessage()
    {
        return new GCLotter();
    }

    public override void FromBuffer(Session s)
    {
    }

    public override void ProcessMessage(Session s)
    {
        if (Player.GameSession != s)
        {
            Debug.LogError("{GCLotter.ProcessMessage} Err Session");
            return;
        }
    }
}
