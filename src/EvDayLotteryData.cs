/*
 * Keeps the daily lottery's reward history for each player in PlayerPrefs and holds the rank
 * entries that arrive from the server. EvDayLotteryLocalData stores up to 10 reward entries under
 * keys prefixed with the player's GUID, and drops entries from earlier server days when it loads.
 * EDLMananger holds that history plus ten static EDLRankData slots, whose summed checksum is sent
 * with the rank request. It also decides from the open-date table whether to show the lottery UI
 * or to request rank data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EvDayLotteryRewardLocalData
{
    public int mParamType;
    public int mParamID;
    public int mParamCount;

    public uint mTime;

    /// <summary>
    /// The empty state uses -1 for type, count and ID, and 0 for time.
    /// </summary>
    public void Clear()
    {
        mParamType = -1;
        mParamCount = -1;
        mTime = 0;
        mParamID = -1;
    }

    /// <summary>
    /// Overwrites this entry's fields with rData's values; the two objects stay separate.
    /// </summary>
    public void Copy(EvDayLotteryRewardLocalData rData)
    {
        mParamType = rData.mParamType;
        mParamCount = rData.mParamCount;
        mTime = rData.mTime;
        mParamID = rData.mParamID;
    }
}

public class EvDayLotteryLocalData
{
    public enum Type
    {
        CURRENCY = 0,
        ITEM = 1,
        EQUIP = 2,
    }

    public List<EvDayLotteryRewardLocalData> mData = new List<EvDayLotteryRewardLocalData>();

    public void SaveData()
    {
        if (mData.Count < 0)
            return;

        // Each entry i uses four keys, GUID + "EvDayRewData" + i + Type, Count, ID or Time, next
        // to one count key. LoadData reads the same layout.
        string key = Player.PlayerBase.muGUID.ToString() + "EvDayRewCount";
        PlayerPrefs.SetInt(key, mData.Count);
        for (int i = 0; i < mData.Count; ++i)
        {
            key = Player.PlayerBase.muGUID.ToString() + "EvDayRewData" + i + "Type";
            PlayerPrefs.SetInt(key, mData[i].mParamType);
            key = Player.PlayerBase.muGUID.ToString() + "EvDayRewData" + i + "Count";
            PlayerPrefs.SetInt(key, mData[i].mParamCount);
            key = Player.PlayerBase.muGUID.ToString() + "EvDayRewData" + i + "ID";
            PlayerPrefs.SetInt(key, mData[i].mParamID);
            key = Player.PlayerBase.muGUID.ToString() + "EvDayRewData" + i + "Time";
            // Time is stored through an int cast, and LoadData casts it back to uint, so values
            // above int.MaxValue round-trip as negative ints.
            PlayerPrefs.SetInt(key, (int)mData[i].mTime);
        }
    }

    public void LoadData()
    {
        mData.Clear();

        string key = Player.PlayerBase.muGUID.ToString() + "EvDayRewCount";
        // If there is no count key, nothing was saved for this player and the list stays empty.
        if (!PlayerPrefs.HasKey(key))
            return;

        int nCount = PlayerPrefs.GetInt(key);
        for (int i = 0; i < nCount; ++i)
        {
            string key1 = Player.PlayerBase.muGUID.ToString() + "EvDayRewData" + i + "Type";
            // An entry missing any one of its four keys is skipped.
            if (!PlayerPrefs.HasKey(key1))
                continue;
            string key2 = Player.PlayerBase.muGUID.ToString() + "EvDayRewData" + i + "Count";
            if (!PlayerPrefs.HasKey(key2))
                continue;
            string key3 = Player.PlayerBase.muGUID.ToString() + "EvDayRewData" + i + "Time";
            if (!PlayerPrefs.HasKey(key3))
                continue;
            string key4 = Player.PlayerBase.muGUID.ToString() + "EvDayRewData" + i + "ID";
            if (!PlayerPrefs.HasKey(key4))
                continue;
           
            EvDayLotteryRewardLocalData data = new EvDayLotteryRewardLocalData();
            data.Clear();
            data.mParamType = PlayerPrefs.GetInt(key1);
            data.mParamCount = PlayerPrefs.GetInt(key2);
            data.mTime = (uint)PlayerPrefs.GetInt(key3);
            data.mParamID = PlayerPrefs.GetInt(key4);

            int nDay1 = GameTool.GetDayCount(data.mTime);
            int nDay2 = GameTool.GetDayCount(Player.GetCurServerTime());
            // An entry from an earlier server day than now is dropped and its keys are deleted, so
            // only today's rewards are loaded.
            if (nDay2 > nDay1)
            {
                PlayerPrefs.DeleteKey(key1);
                PlayerPrefs.DeleteKey(key2);
                PlayerPrefs.DeleteKey(key3);
                PlayerPrefs.DeleteKey(key4);
                continue;
            }

            mData.Add(data);
        }       
    }

    public void AddData(EvDayLotteryRewardLocalData rData)
    {
        // At 10 entries, every entry shifts one place toward the front, the oldest at index 0 is
        // lost, and the last slot takes rData's values. Below 10 entries, rData itself is
        // appended. Every call saves the whole list.
        if (mData.Count >= 10)
        {
            for (int i = 0; i < mData.Count - 1; ++i)
            {
                int nIndex = i + 1;
                mData[i].Copy(mData[nIndex]);
            }
            mData[mData.Count - 1].Copy(rData);
        }
        else
        {
            mData.Add(rData);
        }
        SaveData();
    }
}

public class EDLRankData
{
    private uint 	m_uGUID;	
    private string 	m_szName;	
    private byte 	m_uLevel;
    private uint 	m_uBattle;	
    private uint 	m_uPoint;	
    private byte	m_uReward;
    private byte	m_uSendMail;

    public EDLRankData()
    {
    }

    /// <summary>
    /// Resets the identity and stats; the reward and mail flags keep their values.
    /// </summary>
    public void Clear()
    {
        m_uGUID = 0;
        m_szName = string.Empty;
        m_uLevel = 0;
        m_uBattle = 0;
        m_uPoint = 0;
    }

    /// <summary>
    /// A GUID of 0 marks an empty slot.
    /// </summary>
    public bool IsNull() { return (0 == m_uGUID); }

    public void SetGUID(uint uGUID) { m_uGUID = uGUID; }
    public uint GetGUID() { return m_uGUID; }

    public void SetLevel(byte uLevel) { m_uLevel = uLevel; }
    public byte GetLevel() { return m_uLevel; }

    public void SetBattle(uint uBattle) { m_uBattle = uBattle; }
    public uint GetBattle() { return m_uBattle; }

    public void SetPoint(uint uPoint) { m_uPoint = uPoint; }
    public uint GetPoint() { return m_uPoint; }

    public void SetReward(byte uReward) { m_uReward = uReward; }
    public byte GetReward() { return m_uReward; }

    public void SetSendMail(byte uMail) { m_uSendMail = uMail; }
    public byte GetSendMail() { return m_uSendMail; }

    public void SetName(string szName) { m_szName = szName; }
    public string GetName() { return m_szName; }

    /// <summary>
    /// The sum of GUID, level, battle and point, which wraps on uint overflow. The reward flag, the
    /// mail flag and the name do not affect it.
    /// </summary>
    public uint GetCRC() { return m_uGUID + m_uLevel + m_uBattle + m_uPoint; }
    public void Read(Session s)
    {
        // Fields are popped from the receive buffer in this fixed order, so the order must match
        // the sender's layout.
        s.PopRecvBuffer(out m_uGUID);
        s.PopRecvBuffer(out m_uLevel);
        s.PopRecvBuffer(out m_uBattle);
        s.PopRecvBuffer(out m_uPoint);
        s.PopRecvBuffer(out m_uReward);
        s.PopRecvBuffer(out m_uSendMail);
        s.PopRecvBuffer(out m_szName);
    }
}

public class EDLMananger
{
    public static EvDayLotteryLocalData mEvDayLotteryLocalData = new EvDayLotteryLocalData();
    /// <summary>
    /// Ten rank slots; GetEDLRankCRC fills any null ones when it runs.
    /// </summary>
    public static EDLRankData[] m_RankData = new EDLRankData[10];
    public static int mRank = -1; 
    public static int mTabId = -1;

    public static uint GetEDLRankCRC()
    {
        // Adds up the checksums of all ten slots, creating cleared entries for null ones so that
        // they add 0.
        uint uCRC = 0;
        for (int i = 0; i < 10; ++i)
        {
            if (m_RankData[i] == null)
            {
                m_RankData[i] = new EDLRankData();
                m_RankData[i].Clear();
            }
            uCRC += m_RankData[i].GetCRC();
        }
        return uCRC;
    }

    public static bool IsOpen(FunOpenDateField.FunType type, uint uTime)
    {   
        FunOpenDateField funField = FunOpenDateField.Get(Player.PlayerBase.muWorldId, type);

        uint uBeginTime = (uint)funField.miBeginTime;
        uint uEndTime = (uint)funField.miEndTime;
        // Compares the date of uTime with the table's begin and end, and both bounds are
        // inclusive.
        uint uTempTime = GameTool.GetCurDate(uTime);
        if (uTempTime >= uBeginTime && uTempTime <= uEndTime)
        {
            return true;
        }

        return false;
    }

    public static void SendRankMsg()
    {
        string szContent = Table<StrDicField>.GetField((int)STRDIC_TYPE.RequireData).mStrContent;
        // A wait indicator is shown before sending; the request carries the rank checksum and the
        // current server time.
        WaitUpdate.ShowWaitUpdate(szContent, 0.0f, false, WaitUpdateType.Normal);
        Player.SendMessage(new CGEveryDayLottery
        {
            Type = (byte)CGEveryDayLottery.CGType.CG_EDL_RANK_DATA,
            CRC = GetEDLRankCRC(),
            Times = Player.GetCurServerTime(),
        });
    }

    public static void ShowUI()
    {
        // ActCloseTips gates the whole flow, and if it returns false nothing else runs.
        if (!ServerActOpen.ActCloseTips(ServerActOpenType.SERVER_ACTOPEN_EDLOTTERY))
            return;

        uint uTime = Player.GetCurServerTime();
        if (!IsOpen(FunOpenDateField.FunType.eEDLottery, uTime) && !IsOpen(FunOpenDateField.FunType.eEDLRank, uTime))
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ActivityEnd));
            return;
        }

        // The lottery takes precedence. When only the rank period is open, rank data is requested
        // instead of showing the UI here.
        if (IsOpen(FunOpenDateField.FunType.eEDLottery, uTime))
        {
            UIMgr.GetInstence().ShowUI(PathConfig.EveryDayLotteryUI);   
        }
        else if (!IsOpen(FunOpenDateField.FunType.eEDLottery, uTime) && IsOpen(FunOpenDateField.FunType.eEDLRank, uTime))
        {
            SendRankMsg();
        }
    }

    public static void Reset()
    {        
        // Clears only the in-memory history; the saved PlayerPrefs keys remain for LoadData.
        mEvDayLotteryLocalData.mData.Clear();

        // Null slots stay null, and mRank and mTabId are left unchanged.
        for (int i = 0; i < 10; ++i)
        {
            if (m_RankData[i] == null)
                continue;
            m_RankData[i].Clear();
        }
    }
}
