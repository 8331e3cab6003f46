/*
 * Reads one type byte into mType; ProcessMessage is empty, so receiving this message changes
 * nothing.
 */
using UnityEngine;

public class GCClientEvent : Message
{
    private byte mType;

    public GCClientEvent(): base((ushort)MsgDef.GCClientEvent) { }

    public override Message CreateMessage() { return new GCClientEvent(); }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mType);
    }

    public override void ProcessMessage(Session s)
    {
    }
}
