/*
 * A chat message record with sender id, VIP level, channel, name, content and local delay timers.
 * Clear resets all eight fields, and CopyTo copies all eight into an existing record.
 */
using System;

public class ChatRecord
{
    public UInt32 muPlayerID;
    public byte mbyVipLv;
    public byte mbyChannelType;
    public String mstrName;
    public String mstrContent;
    // 本地计时器...
    public float mDelayTime;
    public UInt16 mPublicDelayTime; //公频延迟
    public UInt16 mPublicBusyDelayTime; //公频繁忙延迟

    public ChatRecord()
    {
        // The strings start empty rather than null, so callers can read them without a null check.
        mstrName = string.Empty;
        mstrContent = string.Empty;
    }

    public void Clear()
    {
        muPlayerID = 0;
        mbyChannelType = 0;
        mstrName = string.Empty;
        mstrContent = string.Empty;
        mbyVipLv = 0;
        mDelayTime = 0f;
        mPublicDelayTime = 0;
        mPublicBusyDelayTime = 0;
    }

    public void CopyTo(ChatRecord arg)
    {
        arg.muPlayerID = muPlayerID;
        arg.mbyChannelType = mbyChannelType;
        // Strings are immutable, so sharing these references works the same as copying the text.
        arg.mstrName = mstrName;
        arg.mstrContent = mstrContent;
        arg.mbyVipLv = mbyVipLv;
        arg.mDelayTime = mDelayTime;
        arg.mPublicBusyDelayTime = mPublicBusyDelayTime;
        arg.mPublicDelayTime = mPublicDelayTime;
    }
}
