/*
 * Keeps the client's chat history in static per-channel lists and links server chat lists, local
 * sends and the chat UI. Each kept record goes through AddChatContent, which copies it into its
 * own channel and into the combined eAll list, and copies system messages into eClientTip as well.
 * Each list is capped by GetMaxRecordByChannelType, and AddChatContent then fires
 * OnChatRecordUpdate. System messages also open or refresh PublicChatUI through ShowSysChat, and
 * delayed ones wait until Update has counted their delay down. A per-channel blacklist bitmask
 * filters what is shown, and ChatRepeatCheck limits what is sent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChatMgr
{
    /// <summary>
    /// Keyed by channel type cast to byte; each list is created on its first add and holds copies,
    /// oldest first.
    /// </summary>
    private static Dictionary<byte, List<ChatRecord>> mChatDataList = new Dictionary<byte, List<ChatRecord>>();
    private const int MAX_WORLD_CACHE_NUM = 30;
    private const int MAX_SYSTEM_CACHE_NUM = 50;
    private const int MAX_ALLIANCE_CACHE_NUM = 30;
    private const int MAX_ALL_CHACHE_NUM = 30;
    private const int MAX_CLIENTTIP_NUM = 30;

    private static ChatRecord mLatestNotSysChat = null;
    static ChatRepeatCheck mCheck = new ChatRepeatCheck();
    /// <summary>
    /// Set when PublicChatUI could not be created, so Update retries ShowSysChat once the stage
    /// root can be used.
    /// </summary>
    static bool mbCheckSysChat = false;
    /// <summary>
    /// Player ID mapped to a bitmask of blocked channels, where bit n stands for channel type n.
    /// </summary>
    private static Dictionary<uint, byte> mChatBlackList = new Dictionary<uint, byte>();
    /// <summary>
    /// System records still waiting for their mDelayTime to run out; they are held by reference and
    /// only copied when released.
    /// </summary>
    private static List<ChatRecord> mDelaySysChat = new List<ChatRecord>();

    public static void Reset()
    {
        mChatDataList.Clear();
        mLatestNotSysChat = null;
        EventMgr.RegisterEvent(EventEnum.OnUIRootIsReady, OnUIRootIsReady);
        mCheck.Clear();
        mChatBlackList.Clear();
        mbCheckSysChat = false;
    }

    public static void OnUIRootIsReady(EventArgEx arg)
    {
        string CurState = GameState.Current.GetName();
        if (CurState != "Home" && CurState != "Navigate" && CurState != "Mining")
        {
            return;
        }

        if (IsHasSysChat())
        {
            ShowSysChat();
        }
    }

    public static void AddPlayerToChatBlackList(uint auPlayerID, ChatChannelType aType)
    {
        if (!mChatBlackList.ContainsKey(auPlayerID))
        {
            mChatBlackList.Add(auPlayerID, 0);
        }
        // OR sets one bit per channel; blocking channel types 0 and then 2 leaves 1 | 4 = 5.
        mChatBlackList[auPlayerID] = (byte)(mChatBlackList[auPlayerID] | (1 << (int)aType));
    }
    public static bool IsInChatBlackList(uint auPlayerID, byte atype)
    {
        // A player with no entry is never blocked here; RelationMgr is checked separately in
        // OnRecvChatList.
        if (mChatBlackList.ContainsKey(auPlayerID) && (mChatBlackList[auPlayerID] & (1 << atype)) > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removing the entry unblocks every channel for that player at once.
    /// </summary>
    public static void RemoveChatBlackList(uint auPlayerID)
    {
        if (mChatBlackList.ContainsKey(auPlayerID))
        {
            mChatBlackList.Remove(auPlayerID);
        }
    }

    public static void OnRecvChatList(List<ChatRecord> arg)
    {
        bool bSysChat = false;
        bool bDelaySys = false;
        foreach (ChatRecord var in arg)
        {
            bDelaySys = false;
            // Channel value 1 gets system treatment: no sensitive-word replacement, and a positive
            // mDelayTime defers the record.
            if (var.mbyChannelType == 1)
            {
                if (var.mDelayTime > 0)
                {
                    bDelaySys = true;
                }
                else
                {
                    bSysChat = true;
                }
            }
            else
            {
                var.mstrContent = SensitiveStrHelp.ReplaceSensitiveStr(var.mstrContent);
            }

            bool bInBlackList = IsInChatBlackList(var.muPlayerID, var.mbyChannelType);
            bInBlackList = bInBlackList || RelationMgr.IsBlackList(var.muPlayerID);
            // Delayed records skip the blacklist and are always queued; a non-delayed record is
            // dropped when either blacklist matches.
            if (!bInBlackList && !bDelaySys)
            {
                AddChatContent(var);
            }
            else if (bDelaySys)
            {
                AddDelayChatContent(var);
            }
        }
        // ShowSysChat runs once after the whole batch, and only if an immediate channel-1 record
        // was seen, even one the blacklist then dropped.
        if (bSysChat)
        {
            ShowSysChat();
        }
    }

    public static ChatRecord GetLatestNotSysChat()
    {
        return mLatestNotSysChat;
    }

    /// <summary>
    /// Lazy iterator: it reads the live list when enumerated, not when called, and yields nothing
    /// for a channel never used.
    /// </summary>
    public static System.Collections.IEnumerable GetChatConentByChannelType(ChatChannelType aType)
    {
        byte lbyType = (byte)aType;
        if (mChatDataList.ContainsKey(lbyType))
        {
            List<ChatRecord> loType2DataList = mChatDataList[lbyType];
            foreach (ChatRecord it in loType2DataList)
            {
                yield return it;
            }
        }
    }

    public static bool IsHasSysChat()
    {
        if (mChatDataList.ContainsKey((byte)ChatChannelType.eSYSTEM) && mChatDataList[(byte)ChatChannelType.eSYSTEM].Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes and returns the oldest system record, or null when none is cached, so repeated calls
    /// drain the list in arrival order.
    /// </summary>
    public static ChatRecord PopupSystemChatRecord()
    {
        byte key = (byte)ChatChannelType.eSYSTEM;
        if (!mChatDataList.ContainsKey(key))
        {
            return null;
        }
        List<ChatRecord> list = mChatDataList[key];
        if (list.Count <= 0)
        {
            return null;
        }
        ChatRecord loRec = list[0];
        list.Remove(list[0]);
        return loRec;
    }

    public static bool SendChat(ChatChannelType aType, string astrContent)
    {
        // Text containing \gm goes out as a GM command, skipping the level, sensitive-word and
        // repeat checks, yet it is still echoed locally below.
        if (astrContent.Contains(@"\gm"))
        {
            CGGMCommand pmsg = new CGGMCommand();
            pmsg.Content = astrContent;
            Player.SendMessage(pmsg);
        }
        else
        {
            //聊天等级限制
            int iChatLv = (int)GameConfigField.GetValue(GameConfigKeys.PlayerCanSendChatLv);
            if (iChatLv > Player.PlayerBase.muLevel)
            {
                CommonTip.PushMsg(STRDIC_TYPE.PlayerCanSendChatLv, new object[] { iChatLv });
                return false;
            }

            astrContent = SensitiveStrHelp.ReplaceSensitiveStr(astrContent);
            // The repeat check runs on the replaced text, so it compares exactly what will be
            // sent.
            if(!mCheck.CheckIsCanSend(aType, astrContent))
            {
                return false;
            }

            CGChat pmsg = new CGChat();
            pmsg.ChannelType = (byte)aType;
            pmsg.Content = astrContent;
            Player.SendMessage(pmsg);
        }
        // The local echo uses the player's own name and VIP level; returning true means the
        // message was handed to Player.SendMessage.
        AddChatContent(aType, astrContent);
        return true;
    }


    public static string FormatChatContent(ChatChannelType aType, string astrName, string astrContent, int aiVipLv)
    {
        // System messages with no name are returned as raw content with no formatting.
        if (aType == ChatChannelType.eSYSTEM && string.IsNullOrEmpty(astrName))
        {
            return astrContent;
        }
        string lsFormatString = string.Empty;
        string nameColor = string.Empty;
        string contentColor = string.Empty;
        if (astrName == Table<StrDicField>.GetField((int)STRDIC_TYPE.SystemString).mStrContent)
        {
            nameColor = "D0D0D0";
            contentColor = "D0D0D0";
        }
        else if (astrName == Table<StrDicField>.GetField((int)STRDIC_TYPE.MsgString).mStrContent)
        {
            nameColor = "D0D0D0";
            contentColor = "A9FFFD";
        }
        else
        {
            nameColor = GetNameClrStrByChannel(aType);
            contentColor = GetContentClrByChannel(aType);
        }

        string formatStr = string.Empty;
        if (aiVipLv > 0)
        {
            string vipColor = string.Empty;
            vipColor = GetVipClr(aiVipLv);
            lsFormatString = StrDicField.GetStr(STRDIC_TYPE.ChatVipFormat);
            // The VIP format receives six arguments: name colour, name, content colour, content,
            // VIP colour and level; the normal format receives only the first four.
            formatStr = string.Format(lsFormatString, nameColor, astrName, contentColor, astrContent, vipColor, aiVipLv);
        }
        else
        {
            lsFormatString = StrDicField.GetStr(STRDIC_TYPE.ChatNormalFormat);
            formatStr = string.Format(lsFormatString, nameColor, astrName, contentColor, astrContent);
        }
        return formatStr;
    }

    public static int GetMaxRecordByChannelType(ChatChannelType aType)
    {
        // Channel value 0 uses the world cap; any channel not listed gets 0.
        if ((int)aType == 0)
        {
            return MAX_WORLD_CACHE_NUM;
        }
        else if (aType == ChatChannelType.eSYSTEM)
        {
            return MAX_SYSTEM_CACHE_NUM;
        }
        else if (aType == ChatChannelType.eALLIACNE)
        {
            return MAX_ALLIANCE_CACHE_NUM;
        }
        else if (aType == ChatChannelType.eAll)
        {
            return MAX_ALL_CHACHE_NUM;
        }
        else if (aType == ChatChannelType.eClientTip)
        {
            return MAX_CLIENTTIP_NUM;
        }
        return 0;
    }

    public static void AddClientToChannel(ChatChannelType aType, string astr)
    {
        ChatRecord loData = new ChatRecord();
        loData.Clear();

        // World and client-tip records are labelled with the SystemString name; system records get
        // no name here but also trigger ShowSysChat, and other channels are ignored.
        if ((int)aType == 0 || aType == ChatChannelType.eClientTip)
        {
            loData.mstrName = Table<StrDicField>.GetField((int)STRDIC_TYPE.SystemString).mStrContent;
            loData.mbyChannelType = (byte)aType;
            loData.mstrContent = astr;
            AddChatContent(loData);
        }
        else if (aType == ChatChannelType.eSYSTEM)
        {
            loData.mbyChannelType = (byte)aType;
            loData.mstrContent = astr;
            AddChatContent(loData);
            ShowSysChat();
        }
    }

    public static void Update()
    {
        // Retries the deferred popup only when the stage root can be used, then clears the flag.
        if (mbCheckSysChat && UIMgr.GetInstence().IsStageRootCanUse())
        {
            ShowSysChat();
            mbCheckSysChat = false;
        }
        CheckDelaySysChat();
    }
    public static string GetVipClr(int alv)
    {
        // Levels come in groups of three that share a colour; any level outside 1 to 15 falls back
        // to FFFFFF.
        switch (alv)
        {
            case 1:
                return "00FF00";
            case 2:
                return "00FF00";
            case 3:
                return "00FF00";
            case 4:
                return "0080FF";
            case 5:
                return "0080FF";
            case 6:
                return "0080FF";
            case 7:
                return "FF00FF";
            case 8:
                return "FF00FF";
            case 9:
                return "FF00FF";
            case 10:
                return "FF3C3C";
            case 11:
                return "FF3C3C";
            case 12:
                return "FF3C3C";
            case 13:
                return "FFFF00";
            case 14:
                return "FFFF00";
            case 15:
                return "FFFF00";
        }
        return "FFFFFF";
    }

    public static string GetChannelNameByType(ChatChannelType aType)
    {
        switch (aType)
        {
            case ChatChannelType.eWORLD:
                return StrDicField.GetStr(STRDIC_TYPE.ChatChannelWorld);
            case ChatChannelType.eALLIACNE:
                return StrDicField.GetStr(STRDIC_TYPE.ChatChannelAlliance);
        }
        return string.Empty;
    }


    private static void AddChatContent(ChatRecord arg)
    {
        ChatRecord loRecd = arg;
        // The record goes to its own channel first. For system records loRecd is then replaced by
        // a renamed copy, so eAll, the event and eClientTip all carry the MsgString name.
        AddChatRecordToCache(loRecd, GetMaxRecordByChannelType((ChatChannelType)(loRecd.mbyChannelType)), (ChatChannelType)(loRecd.mbyChannelType));
        //将系统提示拷贝的所有频道中
        if (arg.mbyChannelType == (byte)ChatChannelType.eSYSTEM)
        {
            loRecd = new ChatRecord();
            arg.CopyTo(loRecd);
            loRecd.mstrName = StrDicField.GetStr(STRDIC_TYPE.MsgString);
            AddChatRecordToCache(loRecd, GetMaxRecordByChannelType(ChatChannelType.eClientTip), ChatChannelType.eClientTip);
        }
        AddChatRecordToCache(loRecd, GetMaxRecordByChannelType(ChatChannelType.eAll), ChatChannelType.eAll);


        EventArgEx evt = new EventArgEx();
        evt.Add(loRecd);
        EventMgr.FireEvent(EventEnum.OnChatRecordUpdate, evt);
        if (arg.mbyChannelType == (byte)ChatChannelType.eSYSTEM)
        {
            return;
        }
        if (mLatestNotSysChat == null)
        {
            mLatestNotSysChat = new ChatRecord();
        }
        // The preview is copied from the last record added, and only for non-system chat.
        loRecd.CopyTo(mLatestNotSysChat);
    }

    private static void AddChatContent(ChatChannelType aType, string astrContent)
    {
        ChatRecord loData = new ChatRecord();
        loData.Clear();
        loData.mstrName = Player.PlayerBase.mszName;
        loData.mbyVipLv = Player.GetVIPLevel();
        loData.mbyChannelType = (byte)aType;
        loData.mstrContent = astrContent;

        AddChatContent(loData);
    }

    private static void AddChatRecordToCache(ChatRecord arg, int MaxNum, ChatChannelType aType)
    {
        byte key = (byte)aType;
        if (!mChatDataList.ContainsKey(key))
        {
            mChatDataList.Add(key, new List<ChatRecord>()); ;
        }
        List<ChatRecord> list = mChatDataList[key];
        // At the cap the oldest entry is dropped before adding; the 31st world record evicts the
        // first, keeping 30.
        if (list.Count == MaxNum)
        {
            list.Remove(list[0]);
        }
        // Caching a copy means later edits to the caller's record do not change the stored
        // history.
        ChatRecord loRecd = new ChatRecord();
        arg.CopyTo(loRecd);
        list.Add(loRecd);
    }
    private static string GetNameClrStrByChannel(ChatChannelType aType)
    {
        if ((int)aType == 0)
        {
            return "D56A00";
        }
        else if (aType == ChatChannelType.eSYSTEM)
        {
            return "FF8000";
        }
        else if (aType == ChatChannelType.eALLIACNE)
        {
            return "00D64C";
        }
        return "FF8000";
    }

    private static string GetContentClrByChannel(ChatChannelType aType)
    {
        if ((int)aType == 0)
        {
            return "00FFFF";
        }
        else if (aType == ChatChannelType.eSYSTEM)
        {
            return "0000FF";
        }
        else if (aType == ChatChannelType.eALLIACNE)
        {
            return "00FFFF";
        }
        return "00FFFF";
    }

    private static void ShowSysChat()
    {
        string CurState = GameState.Current.GetName();
        // Nothing pops up or refreshes in the Story state; the records stay cached.
        if (CurState == "Story")
        {
            return;
        }

        // Loads PublicChatUI when it is absent; otherwise fires OnSysChatRecordUpdate so the open
        // UI can refresh.
        if (UIMgr.GetInstence().GetUIObject(PathConfig.PublicChatUI) == null)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.PublicChatUI, UIMgrCallBack);
        }
        else
        {
            EventMgr.FireEvent(EventEnum.OnSysChatRecordUpdate);
        }
    }

    private static void UIMgrCallBack(GameObject obj)
    {
        // A null object means the UI could not be created yet; the flag passes the retry to
        // Update.
        if (obj == null)
        {
            mbCheckSysChat = true;
        }
    }

    private static void AddDelayChatContent(ChatRecord arg)
    {
        mDelaySysChat.Add(arg);
    }

    private static void CheckDelaySysChat()
    {
        if (mDelaySysChat.Count <= 0)
        {
            return;
        }
        foreach(ChatRecord var in mDelaySysChat)
        {
            // Each frame subtracts Time.deltaTime from each record it reaches, so a delay of 2 is
            // released after about 2 seconds of frames.
            var.mDelayTime -= Time.deltaTime;
            if (var.mDelayTime <= 0)
            {
                AddChatContent(var);
                ShowSysChat();
                // The break right after Remove is required because changing the list inside
                // foreach would make the next step throw. It also limits release to one record per
                // frame, and records after it are not decremented that frame.
                mDelaySysChat.Remove(var);
                break;
            }
        }
    }
}
