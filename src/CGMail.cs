/*
 * Mail request built from public fields that callers fill directly. ToBuffer writes the send type,
 * then either a write payload (target GUID and content) or an update list of mail states, as
 * chosen by the send type. Any other send type sends the type byte alone.
 */
using System;
using System.Collections.Generic;

public class MsgMailWrite
{
    public UInt32 mTargetGUID=0;
	public string mContent = string.Empty;		
};

public class CGMail : Message
{
    public Byte mSendType = 0;                         //邮件发送类型
    public MsgMailWrite mMailWrite = new MsgMailWrite();
    public List<MailStateDesc> mMailDesc = new List<MailStateDesc>();

    public CGMail(): base((ushort)MsgDef.CGMail)
	{}

    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(mSendType);
        switch ((MsgMailSendType)mSendType)
        {
            case MsgMailSendType.Write:
               { 
                    s.PushSendBuffer(mMailWrite.mTargetGUID);
                    // Content goes through PushSendBufferUTF8_Len, not the plain string overload
                    // the other messages use.
                    s.PushSendBufferUTF8_Len(mMailWrite.mContent);
                }
                break;
            case MsgMailSendType.Update:
                {
                    // The list must hold at most 65535 entries, because the count is written as a
                    // ushort ahead of the entries.
                    s.PushSendBuffer((ushort)mMailDesc.Count);

                    foreach (MailStateDesc oMailState in mMailDesc)
                    {
                        // Each entry is written as two bytes, update type then mail type, followed
                        // by the mail index.
                        s.PushSendBuffer((Byte)oMailState.mMailUpdateType);
                        s.PushSendBuffer((Byte)oMailState.mMailType);
                        s.PushSendBuffer(oMailState.mMailIndex);
                    }
                }
                break;
        }
    }
};
