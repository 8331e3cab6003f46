/*
 * Sends one index byte as the whole body, which is 0 unless Index is set.
 */
using System;
public class CSReqRecruitCommander : Message
{
    private byte mIndex;


	public CSReqRecruitCommander()
        :base((short)MsgDef.CSReqRecruitCommander)
		{}

    public byte Index
    {
        set
        {
            mIndex = value;
        }
    }

	public override void ToBuffer (Session s)
	{
        s.PushSendBuffer(mIndex);
	}
}
