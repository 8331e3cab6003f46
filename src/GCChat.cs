/*
 * Decodes a batch of chat records and passes them to ChatMgr. FromBuffer reads a one-byte count
 * and then that many records, field by field. ProcessMessage forwards the list only when the
 * message arrived on the game session.
 */
using System.Collections.Generic;
using UnityEngine;

public class GCChat : Message
{
    private List<ChatRecord> mListData = new List<ChatRecord>();


    public GCChat()
        : base((ushort)MsgDef.GCChat)
    {
        
    }

    public override Message CreateMessage() { return new GCChat(); }

    public override void FromBuffer(Session s)
    {
        // The list is emptied before decoding, so records never carry over from an earlier read.
        mListData.Clear();
        byte byCount = 0;
        s.PopRecvBuffer(out byCount);
        for (byte byLoop = 0; byLoop < byCount; ++byLoop )
        {
            ChatRecord data = new ChatRecord();
            s.PopRecvBuffer(out data.muPlayerID);
            s.PopRecvBuffer(out data.mbyVipLv);
            s.PopRecvBuffer(out data.mbyChannelType);
            s.PopRecvBuffer(out data.mstrName);
            // Message content is read with the UTF-8 length-prefixed pop, unlike the name, which
            // uses the plain pop.
            s.PopRecvBufferUTF8_Len(out data.mstrContent);
            short temp = 0;
            // The delay arrives as a short and is then stored in mDelayTime.
            s.PopRecvBuffer(out temp);
            data.mDelayTime = temp;
            s.PopRecvBuffer(out data.mPublicDelayTime);
            s.PopRecvBuffer(out data.mPublicBusyDelayTime);
            mListData.Add(data);
        }
    }

    public override void ProcessMessage(Session s)
    {
        if (Player.GameSession != s)
        {
            Debug.LogError("{GCChat.ProcessMessage} Err Session");
            return;
        }
         
        // Records from other sessions are logged and never reach ChatMgr. The list is cleared once
        // ChatMgr returns.
        ChatMgr.OnRecvChatList(mListData);
        mListData.Clear();
    }
}
