/*
 * Limits how often the player can send chat on each channel by remembering, per channel type, the
 * last accepted text and its TickCount. CheckIsCanSend both tests and, on success, records the
 * send, so it should be called only for messages that will really go out.
 */
using System.Collections.Generic;

public class ChatRepeatCheck
{
    public class RepeatRecord
    {
        public ulong muSendTime = 0;
        public string mstrContent = string.Empty;
    }

    private Dictionary<byte, RepeatRecord> mRecordMap = new Dictionary<byte, RepeatRecord>();

    public void Clear()
    {
        mRecordMap.Clear();
    }

    public bool CheckIsCanSend(ChatChannelType aType, string aStr)
    {
        if (!mRecordMap.ContainsKey((byte)aType))
        {
            mRecordMap.Add((byte)aType, new RepeatRecord());
        }
        RepeatRecord loRecord = mRecordMap[(byte)aType];

        // Any send within 5000 ticks of the last one is refused; a last send at 10000 blocks
        // everything until 15000.
        if ((ulong)TimeUtil.TickCount < loRecord.muSendTime + 5000ul)
        {
            CommonTip.PushMsg(STRDIC_TYPE.ChatDiffRepeat);
            return false;
        }
        // Identical text is refused for 30000 ticks; with a last send at 10000, repeating it at
        // 20000 fails while different text passes.
        if (loRecord.mstrContent == aStr && (ulong)TimeUtil.TickCount < loRecord.muSendTime + 30000ul)
        {
            string loMsg = Table<StrDicField>.GetField((int)STRDIC_TYPE.ChatRepeat).mStrContent;
            CommonTip.PushMsg(loMsg);
            return false;
        }
        loRecord.mstrContent = aStr;
        loRecord.muSendTime = (ulong)TimeUtil.TickCount;
        return true;
    }
}
