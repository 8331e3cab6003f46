/*
 * Provides mail helpers that build display strings for titles, remaining lifetime and shortened
 * content, plus a per-player local store of player mail and system common mail kept in
 * PlayerPrefs. Each store has an in-memory list mirrored by keys prefixed with the player GUID: a
 * count key plus one key per field per slot index. The save methods first delete every key listed
 * under the stored count, then rewrite all slots from the list, so list position i becomes slot i.
 * The load methods rebuild the lists from the keys, skip incomplete slots, drop entries that match
 * mail currently in Player.Mail, and then resave. MailDelegate opens the mail write and mail list
 * panels.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MailCommon
{
    /// <summary>
    /// In-memory mirrors of the stored slots; after a save, list index i matches the i in the
    /// PlayerMailIndex or SysCommMailIndex keys.
    /// </summary>
    public static List<PlayerMail> mLocalPlayerMail = new List<PlayerMail>();
    public static List<SystemCommonMail> mLocalCommMail = new List<SystemCommonMail>();
    /// <summary>
    /// Returns the sender name unchanged for a friend; otherwise appends the stranger mark text
    /// from the string table.
    /// </summary>
    public static string GetPlayerNameTitle(string strSenderName, uint nSenderGUID)
    {
        string strRet = strSenderName;
        bool bIsFriend = RelationMgr.IsFriend(nSenderGUID);
        if (!bIsFriend)
        {
            string strMark = Table<StrDicField>.GetField((int)STRDIC_TYPE.MailStranger).mStrContent;
            strRet += strMark;
        }

        return strRet;
    }

    /// <summary>
    /// Chooses the attachment title text when the mail has an attachment, and the plain system
    /// title otherwise.
    /// </summary>
    public static string GetSysMailTitle(MailBase mail)
    {
        string strRet = string.Empty;
        if (mail.HaveAttach())
        {
            strRet = Table<StrDicField>.GetField((int)STRDIC_TYPE.MailSysItem).mStrContent;
        }
        else
        {
            strRet = Table<StrDicField>.GetField((int)STRDIC_TYPE.MailSys).mStrContent;
        }

        return strRet;
    }

    /// <summary>
    /// Shows only the largest non-zero unit and drops the rest: 90061 seconds is 1 day 1 hour 1
    /// minute 1 second and yields 1 plus the day text, while 3700 yields 1 plus the hour text. Zero
    /// or negative input gives an empty string, because no component is then above zero.
    /// </summary>
    public static string ExistTimeToString(int nTime)
    {
        string strRet = string.Empty;
        TimeSpan tmTime = TimeSpan.FromSeconds(nTime);
        if (tmTime.Days > 0)
        {
            string strTime = Table<StrDicField>.GetField((int)STRDIC_TYPE.Day).mStrContent;
            strRet = tmTime.Days + strTime;
        }
        else if (tmTime.Hours > 0)
        {
            string strTime = Table<StrDicField>.GetField((int)STRDIC_TYPE.Hour).mStrContent;
            strRet = strRet + tmTime.Hours + strTime;
        }
        else if (tmTime.Minutes > 0)
        {
            string strTime = Table<StrDicField>.GetField((int)STRDIC_TYPE.Minute).mStrContent;
            strRet = strRet + tmTime.Minutes + strTime;
        }
        else if (tmTime.Seconds > 0)
        {
            string strTime = Table<StrDicField>.GetField((int)STRDIC_TYPE.Second).mStrContent;
            strRet = strRet + tmTime.Seconds + strTime;
        }
        else
        {
            strRet = string.Empty;
        }

        return strRet;
    }

    /// <summary>
    /// Remaining seconds are nExistTime minus the server time passed since nMailTime. Example: mail
    /// sent at 1000, now 1500, lifetime 172800 gives 172300, about 1.99 days, shown as 1 plus the
    /// day text. A negative remainder returns the overtime text; exactly zero falls through to
    /// ExistTimeToString and returns an empty string.
    /// </summary>
    public static string GetMailValidTime(uint nMailTime, int nExistTime)
    {
        uint nCurServerTime = Player.GetCurServerTime();
        int nValidValue = nExistTime - (int)(nCurServerTime - nMailTime);
        if (nValidValue < 0)
        {
            return Table<StrDicField>.GetField((int)STRDIC_TYPE.MailOverTime).mStrContent;
        }

        return ExistTimeToString(nValidValue);
    }

    /// <summary>
    /// Cuts after 2 lines of 10 characters, minus 2 so the appended "..." keeps roughly the same
    /// width: 18 characters kept. Fed-line text shorter than 18 is returned whole.
    /// </summary>
    public static string SubMailContent(string strContent)
    {
        int nMaxLine = 2;
        int nFeedNewLineCount = 10;
        strContent = GameTool.CharFeedLine(strContent, nFeedNewLineCount);
        if (strContent.Length < (nMaxLine * nFeedNewLineCount) - 2)
        {
            return strContent;
        }
        // Length is measured after CharFeedLine, so any characters it inserts count toward the 18.
        string strRet = strContent.Substring(0, (nMaxLine * nFeedNewLineCount) - 2);
        strRet = strRet + "...";
        return strRet;
    }

    public static int GetPlayerMailExistTime()
    {
        // Two days in seconds: 2 × 86400 = 172800. LoadLocalMail uses it to drop expired stored
        // copies.
        return (2 * 24 * 60 * 60);
    }

    public static int GetSysMailExistTime()
    {
        // Fourteen days in seconds: 14 × 86400 = 1209600.
        return (14 * 24 * 60 * 60);
    }

    public static void LoadLocalAllMail()
    {
        // Player mail loads before system common mail; the two stores use separate keys and do not
        // depend on each other.
        LoadLocalMail();
        LoadLocalSysCommMail();
    }
    /// <summary>
    /// 读取本地邮件
    /// </summary>
    public static void LoadLocalMail()
    {
        mLocalPlayerMail.Clear();
        string keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailCount";
        // With no count key there is no store for this player, and the cleared list stays empty.
        if (!PlayerPrefs.HasKey(keyString))
        {
            return;
        }

        bool bResetMail = false;
        int nCount = PlayerPrefs.GetInt(keyString);
        for(int i = 0; i < nCount; ++i)
        {
            PlayerMail playerMail = new PlayerMail();
            // New marks a loaded copy; the full save does not write a state key, so state is
            // never read back.
            playerMail.SetMailState((byte)eMailState.New);
            // mMailTime is read first so that an expired slot can be removed before its other
            // fields are parsed. A non-numeric stored value makes uint.Parse throw and ends the
            // load.
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mMailTime";
            if (!PlayerPrefs.HasKey(keyString))
            {
                continue;
            }
            if (string.IsNullOrEmpty(PlayerPrefs.GetString(keyString)))
            {
                continue;
            }
            playerMail.mMailTime = uint.Parse(PlayerPrefs.GetString(keyString));

            //已过期
            uint nCurServTime = Player.GetCurServerTime();
            // Expiry example: a copy stamped 1000 expires once server time exceeds 1000 + 172800.
            // Only that slot's keys are removed here; the count key is left as it was.
            if (nCurServTime > (playerMail.mMailTime + GetPlayerMailExistTime()))
            {
                bResetMail = true;
                DelLocalMail(i);
                continue;
            }

            // A slot with a missing or empty mMailIndex, mSenderGUID or mSenderName is skipped;
            // mTitle and mContent only need to exist and may be empty.
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mMailIndex";
            if (!PlayerPrefs.HasKey(keyString))
            {
                continue;
            }
                if (string.IsNullOrEmpty(PlayerPrefs.GetString(keyString)))
                {
                    continue;
                }
                playerMail.mMailIndex = uint.Parse(PlayerPrefs.GetString(keyString));
                keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mSenderGUID";
                if (!PlayerPrefs.HasKey(keyString))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(PlayerPrefs.GetString(keyString)))
                {
                    continue;
                }
                playerMail.mSenderGUID = uint.Parse(PlayerPrefs.GetString(keyString));
                keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mSenderName";
                if (!PlayerPrefs.HasKey(keyString))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(PlayerPrefs.GetString(keyString)))
                {
                    continue;
                }
                // Names, titles and contents were stored through GetStringByUnicodeStr, and
                // GetUnicodeStrByString turns them back.
                playerMail.mSenderName = GameTool.GetUnicodeStrByString(PlayerPrefs.GetString(keyString));
                keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mTitle";
                if (!PlayerPrefs.HasKey(keyString))
                {
                    continue;
                }
                playerMail.mTitle = GameTool.GetUnicodeStrByString(PlayerPrefs.GetString(keyString));

                keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mContent";
                if (!PlayerPrefs.HasKey(keyString))
                {
                    continue;
                }
                playerMail.mContent = GameTool.GetUnicodeStrByString(PlayerPrefs.GetString(keyString));

                mLocalPlayerMail.Add(playerMail);
        }

        // Each mail the player currently has in Player.Mail removes at most one matching local
        // copy. The break right after Remove leaves the inner foreach before the changed list is
        // enumerated again, which would otherwise throw.
        foreach (KeyValuePair<uint, PlayerMail> it in Player.Mail.mPlayerMail)
        {
            foreach (PlayerMail iv in mLocalPlayerMail)
            {
                if (iv.IsHave(it.Value))
                {
                    bResetMail = true;
                    mLocalPlayerMail.Remove(iv);
                    break;
                }
            }

            // Once bResetMail is set, by expiry or by a match, the store is rewritten from the
            // list on this pass and on each later pass of the outer loop, which compacts the slot
            // indexes.
            if (bResetMail)
            {
                SaveLocalMail();
            }
        }
    }
    /// <summary>
    /// 保存本地邮件
    /// </summary>
    public static void SaveLocalMail(PlayerMail Mail)
    {
        // Clears every key listed under the old count first, so slots beyond the new count do not
        // linger.
        DelLocalMail();
        // Cap of 50: with 50 stored, the oldest entry at index 0 is dropped and the new copy
        // appended, keeping 50.
        if (mLocalPlayerMail.Count >= 50)
        {
            mLocalPlayerMail.RemoveAt(0);
        }

        // The list holds a separate PlayerMail filled by CopyTo, with its state set to Deleted in
        // memory.
        PlayerMail localMail = new PlayerMail();
        Mail.CopyTo(localMail);
        localMail.SetMailState(eMailState.Deleted);
        mLocalPlayerMail.Add(localMail);
        string keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailCount";
        PlayerPrefs.SetInt(keyString, mLocalPlayerMail.Count);
        // Every slot is rewritten, not only the new one, because dropping index 0 moves all later
        // entries down by one.
        for (int i = 0; i < mLocalPlayerMail.Count; ++i)
        {
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mMailIndex";
            PlayerPrefs.SetString(keyString, mLocalPlayerMail[i].mMailIndex.ToString());
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mSenderGUID";
            PlayerPrefs.SetString(keyString, mLocalPlayerMail[i].mSenderGUID.ToString());
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mSenderName";
            PlayerPrefs.SetString(keyString, GameTool.GetStringByUnicodeStr(mLocalPlayerMail[i].mSenderName));
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mTitle";
            PlayerPrefs.SetString(keyString, GameTool.GetStringByUnicodeStr(mLocalPlayerMail[i].mTitle));
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mContent";
            PlayerPrefs.SetString(keyString, GameTool.GetStringByUnicodeStr(mLocalPlayerMail[i].mContent));
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mMailTime";
            PlayerPrefs.SetString(keyString, mLocalPlayerMail[i].mMailTime.ToString());
        }
    }

    public static void SaveLocalMail()
    {
        // Rewrites the store from mLocalPlayerMail as it stands, with no cap and no new entry;
        // used after entries are removed from the list.
        DelLocalMail();

        string keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailCount";
        PlayerPrefs.SetInt(keyString, mLocalPlayerMail.Count);
        for (int i = 0; i < mLocalPlayerMail.Count; ++i)
        {
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mMailIndex";
            PlayerPrefs.SetString(keyString, mLocalPlayerMail[i].mMailIndex.ToString());
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mSenderGUID";
            PlayerPrefs.SetString(keyString, mLocalPlayerMail[i].mSenderGUID.ToString());
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mSenderName";
            PlayerPrefs.SetString(keyString, GameTool.GetStringByUnicodeStr(mLocalPlayerMail[i].mSenderName));
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mTitle";
            PlayerPrefs.SetString(keyString, GameTool.GetStringByUnicodeStr(mLocalPlayerMail[i].mTitle));
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mContent";
            PlayerPrefs.SetString(keyString, GameTool.GetStringByUnicodeStr(mLocalPlayerMail[i].mContent));
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mMailTime";
            PlayerPrefs.SetString(keyString, mLocalPlayerMail[i].mMailTime.ToString());
        }
    }
    /// <summary>
    /// //删除所有玩家邮件
    /// </summary>
    public static bool DelLocalMail()
    {
        // Returns false and deletes nothing when no count key exists; otherwise deletes the count
        // key and, for slots 0 to count-1, every field key including mMailState.
        string keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailCount";
        if (!PlayerPrefs.HasKey(keyString))
        {
            return false;
        }

        int nCount = PlayerPrefs.GetInt(keyString);
        PlayerPrefs.DeleteKey(keyString);
        for (int i = 0; i < nCount; ++i)
        {
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mMailIndex";
            PlayerPrefs.DeleteKey(keyString);
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mSenderGUID";
            PlayerPrefs.DeleteKey(keyString);
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mSenderName";
            PlayerPrefs.DeleteKey(keyString);
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mTitle";
            PlayerPrefs.DeleteKey(keyString);
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mContent";
            PlayerPrefs.DeleteKey(keyString);
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mMailTime";
            PlayerPrefs.DeleteKey(keyString);
            keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + i.ToString() + "mMailState";
            PlayerPrefs.DeleteKey(keyString);
        }

        return true;
    }

    public static bool DelLocalMail(int nIndex)
    {
        // Deletes one slot's field keys only; the count key and the list are untouched. A gap left
        // this way is skipped on load, because its mMailTime key is gone.
        string keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + nIndex.ToString() + "mMailIndex";
        PlayerPrefs.DeleteKey(keyString);
        keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + nIndex.ToString() + "mSenderGUID";
        PlayerPrefs.DeleteKey(keyString);
        keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + nIndex.ToString() + "mSenderName";
        PlayerPrefs.DeleteKey(keyString);
        keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + nIndex.ToString() + "mTitle";
        PlayerPrefs.DeleteKey(keyString);
        keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + nIndex.ToString() + "mContent";
        PlayerPrefs.DeleteKey(keyString);
        keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + nIndex.ToString() + "mMailTime";
        PlayerPrefs.DeleteKey(keyString);
        keyString = Player.PlayerBase.muGUID.ToString() + "PlayerMailIndex" + nIndex.ToString() + "mMailState";
        PlayerPrefs.DeleteKey(keyString);

        return true;
    }

    public static bool DelLocalMail(PlayerMail Mail)
    {
        bool bRet = false;
        // Removes the first local entry that IsHave matches. The resave is needed because RemoveAt
        // shifts later entries down: removing index 1 of 3 moves the old slot 2 to slot 1 and
        // writes a count of 2. Returns false and saves nothing when no entry matches.
        for (int i = 0; i < mLocalPlayerMail.Count; ++i)
        {
            if (mLocalPlayerMail[i].IsHave(Mail))
            {
                bRet = true;
                DelLocalMail(i);
                mLocalPlayerMail.RemoveAt(i);
                break;
            }
        }

        if (bRet)
        {
            SaveLocalMail();
        }

        return bRet;
    }

    public static bool CheckPlayerMail(PlayerMail Mail)
    {
        // Returns true when any stored copy matches by IsHave.
        foreach (PlayerMail itor in mLocalPlayerMail)
        {
            if (itor.IsHave(Mail))
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// 加载系统邮件
    /// </summary>
    public static void LoadLocalSysCommMail()
    {
        // Uses the same layout as player mail under SysComm keys, but with no expiry check: the
        // stored mLapseTime is read and kept as it is.
        mLocalCommMail.Clear();
        string keyString = Player.PlayerBase.muGUID.ToString() + "SysCommCount";
        if (!PlayerPrefs.HasKey(keyString))
        {
            return;
        }

        bool bResetMail = false;
        int nCount = PlayerPrefs.GetInt(keyString);
        for (int i = 0; i < nCount; ++i)
        {
            SystemCommonMail commMail = new SystemCommonMail();
            commMail.SetMailState((byte)eMailState.New);
            keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + i.ToString() + "mMailTime";
            if (!PlayerPrefs.HasKey(keyString))
            {
                continue;
            }
            if (string.IsNullOrEmpty(PlayerPrefs.GetString(keyString)))
            {
                continue;
            }
            commMail.mLapseTime = uint.Parse(PlayerPrefs.GetString(keyString));
            
            keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + i.ToString() + "mMailIndex";
            if (!PlayerPrefs.HasKey(keyString))
            {
                continue;
            }

            if (string.IsNullOrEmpty(PlayerPrefs.GetString(keyString)))
            {
                continue;
            }
            // The mMailIndex key holds mMailMark, parsed as ushort, so a stored value above 65535
            // throws.
            commMail.mMailMark = ushort.Parse(PlayerPrefs.GetString(keyString));

            keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + i.ToString() + "mTitle";
            if (!PlayerPrefs.HasKey(keyString))
            {
                continue;
            }
            commMail.mTitle = GameTool.GetUnicodeStrByString(PlayerPrefs.GetString(keyString));

            keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + i.ToString() + "mContent";
            if (!PlayerPrefs.HasKey(keyString))
            {
                continue;
            }
            commMail.mContent = GameTool.GetUnicodeStrByString(PlayerPrefs.GetString(keyString));

            mLocalCommMail.Add(commMail);
        }

        // Local copies are matched to current system mail by mMailMark alone; a match is removed
        // and the store rewritten, as for player mail.
        foreach(KeyValuePair<ushort, SystemCommonMail> it in Player.Mail.mSysCommonMail)
        {
            foreach (SystemCommonMail iv in mLocalCommMail)
            {
                if (iv.mMailMark == it.Value.mMailMark)
                {
                    bResetMail = true;
                    mLocalCommMail.Remove(iv);
                    break;
                }
            }

            if(bResetMail)
            {
                SaveLocalSysCommMail();
            }
        }
    }

    public static void SaveLocalSysCommMail(SystemCommonMail Mail)
    {
        // Works like the player-mail version: old keys are cleared, the oldest entry is dropped at
        // 50, a copy marked Deleted is appended and all slots are rewritten.
        DelLocalSysCommMail();

        if (mLocalCommMail.Count >= 50)
        {
            mLocalCommMail.RemoveAt(0);
        }

        SystemCommonMail localMail = new SystemCommonMail();
        Mail.CopyTo(localMail);
        localMail.SetMailState(eMailState.Deleted);
        mLocalCommMail.Add(localMail);

        string keyString = Player.PlayerBase.muGUID.ToString() + "SysCommCount";
        PlayerPrefs.SetInt(keyString, mLocalCommMail.Count);
        for (int i = 0; i < mLocalCommMail.Count; ++i)
        {
            keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + i.ToString() + "mMailIndex";
            // The mMailIndex key stores mMailMark and the mMailTime key stores mLapseTime,
            // matching what LoadLocalSysCommMail reads back.
            PlayerPrefs.SetString(keyString, mLocalCommMail[i].mMailMark.ToString());
            keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + i.ToString() + "mTitle";
            PlayerPrefs.SetString(keyString, GameTool.GetStringByUnicodeStr(mLocalCommMail[i].mTitle));
            keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + i.ToString() + "mContent";
            PlayerPrefs.SetString(keyString, GameTool.GetStringByUnicodeStr(mLocalCommMail[i].mContent));
            keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + i.ToString() + "mMailTime";
            PlayerPrefs.SetString(keyString, mLocalCommMail[i].mLapseTime.ToString());
        }
    }

    public static void SaveLocalSysCommMail()
    {
        // Rewrites the store from the list with no cap and no new entry.
        DelLocalSysCommMail();

        string keyString = Player.PlayerBase.muGUID.ToString() + "SysCommCount";
        PlayerPrefs.SetInt(keyString, mLocalCommMail.Count);
        for (int i = 0; i < mLocalCommMail.Count; ++i)
        {
            keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + i.ToString() + "mMailIndex";
            PlayerPrefs.SetString(keyString, mLocalCommMail[i].mMailMark.ToString());
            keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + i.ToString() + "mTitle";
            PlayerPrefs.SetString(keyString, GameTool.GetStringByUnicodeStr(mLocalCommMail[i].mTitle));
            keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + i.ToString() + "mContent";
            PlayerPrefs.SetString(keyString, GameTool.GetStringByUnicodeStr(mLocalCommMail[i].mContent));
            keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + i.ToString() + "mMailTime";
            PlayerPrefs.SetString(keyString, mLocalCommMail[i].mLapseTime.ToString());
        }
    }

    public static bool DelLocalSysCommMail()
    {
        // Returns false when no count key exists; otherwise removes the count key, then the three
        // field keys, mMailTime and mMailState for every listed slot.
        string keyString = Player.PlayerBase.muGUID.ToString() + "SysCommCount";
        if (!PlayerPrefs.HasKey(keyString))
        {
            return false;
        }

        int nCount = PlayerPrefs.GetInt(keyString);
        PlayerPrefs.DeleteKey(keyString);
        for (int i = 0; i < nCount; ++i)
        {
            keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + i.ToString() + "mMailIndex";
            PlayerPrefs.DeleteKey(keyString);
            keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + i.ToString() + "mTitle";
            PlayerPrefs.DeleteKey(keyString);
            keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + i.ToString() + "mContent";
            PlayerPrefs.DeleteKey(keyString);
            keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + i.ToString() + "mMailTime";
            PlayerPrefs.DeleteKey(keyString);
            keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + i.ToString() + "mMailState";
            PlayerPrefs.DeleteKey(keyString);
        }

        return true;
    }

    public static bool DelLocalSysCommMail(int nIndex)
    {
        // Removes one slot's keys without touching the count or the list.
        string keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + nIndex.ToString() + "mMailIndex";
        PlayerPrefs.DeleteKey(keyString);
        keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + nIndex.ToString() + "mTitle";
        PlayerPrefs.DeleteKey(keyString);
        keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + nIndex.ToString() + "mContent";
        PlayerPrefs.DeleteKey(keyString);
        keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + nIndex.ToString() + "mMailTime";
        PlayerPrefs.DeleteKey(keyString);
        keyString = Player.PlayerBase.muGUID.ToString() + "SysCommMailIndex" + nIndex.ToString() + "mMailState";
        PlayerPrefs.DeleteKey(keyString);
        return true;
    }

    public static bool DelLocalSysCommMail(SystemCommonMail Mail)
    {
        // Finds the first entry with the same mMailMark, removes it and resaves, so later slots
        // move down one index.
        bool bRet = false;
        for (int i = 0; i < mLocalCommMail.Count; ++i )
        {
            if(mLocalCommMail[i].mMailMark == Mail.mMailMark)
            {                
                bRet = true;
                DelLocalSysCommMail(i);
                mLocalCommMail.RemoveAt(i);
                break;
            }
        }

        if(bRet)
        {
            SaveLocalSysCommMail();
        }
           
        return bRet;
    }

    public static bool CheckSysComm(SystemCommonMail Mail)
    {
        // Returns true when a stored copy has the same mMailMark.
        foreach (SystemCommonMail itor in mLocalCommMail)
        {
            if(itor.mMailMark == Mail.mMailMark)
            {
                return true;
            }
        }

        return false;
    }
}

/// <summary>
/// Entry points that ask UIMgr to open the mail write panel, passing cmd along, or the mail list
/// panel.
/// </summary>
public class MailDelegate
{
    public static void WriteMail(MailWriteCmd cmd)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.MailWritePrefab, cmd);
    }

    public static void ShowMailList()
    {
        UIMgr.GetInstence().ShowUI(PathConfig.MailListPrefab);
    }
}
