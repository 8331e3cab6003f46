/*
 * Writes each gem ID from the assigned list, in list order. No count is written ahead of the IDs.
 */
using System.Collections.Generic;

public class CGGemReplace : Message
{
    private List<uint> mGemIDList = new List<uint>();
	
	
	public CGGemReplace() : base((ushort)MsgDef.CGReqGemReplace)	{ }
	
	public override void ToBuffer(Session s)
	{
        foreach (int id in mGemIDList)
        {
            s.PushSendBuffer(id);
        }
	}
	
    public List<uint> GemID
	{
        set
        {
            // Stores the caller's list itself, so later changes to that list show up in the next
            // ToBuffer.
            mGemIDList = value;
        }
	}
};
