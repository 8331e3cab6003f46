/*
 * Reads a result byte and a resource number for a currency conversion reply. A TYPE_NOENOUGH
 * result is logged as an error.
 */
using UnityEngine;

public class GCCurrency : Message
{
    public enum RetType
    {
        /// <summary>
        /// TYPE_NOENOUGH is 0 and TYPE_OK is 1, matched against the raw result byte.
        /// </summary>
        TYPE_NOENOUGH,
        TYPE_OK
    };

    public GCCurrency()
        : base((ushort)MsgDef.GCCurrency)
    {

    }

    public override Message CreateMessage()
    {
        return new GCCurrency();
    }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mType);

        uint nResource = 0;
        // The uint is popped so the buffer moves past it; its value is not stored.
        s.PopRecvBuffer(out nResource);
    }

    public override void ProcessMessage(Session s)
    {
        if (mType == (byte)RetType.TYPE_NOENOUGH)
        {
            Debug.LogError("货币转换失败");
        }
    }

    private byte mType;
}
