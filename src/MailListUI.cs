/*
 * Drives the mail window: it builds a player-mail list or a system-mail list from the live mail
 * dictionaries in Player.Mail plus locally archived mail in MailCommon, and lets the user read,
 * delete, bulk-delete and auto-collect attachments. Each row is a template object kept in
 * mMailList. Reads and deletes change local state at once but are queued in mMailOperList, one
 * entry per mail. CheckSendOperMsg later sends that queue in a single CGMail update message, on
 * Close or after auto-collect. mMailShowType records the current view, and both the back button
 * and the one-key delete branch on it.
 */
using UnityEngine;
using System.Collections.Generic;


public class MailListUI : MonoBehaviour
{
    /// <summary>
    /// The two tab buttons; each list builder disables the button of the tab it shows and enables
    /// the other, so only the inactive tab is clickable.
    /// </summary>
    public UIImageButton uiSysMail;
    public UIImageButton uiPlayerMail;
    /// <summary>
    /// Badge objects for unseen mail, switched on and off only by CheckNewMailFlag and HideNewFlag.
    /// </summary>
    public GameObject    uiSysMailNew;
    public GameObject    uiPlayerMailNew;
    public GameObject uiUpPanel;
    public GameObject uiDownPanel;
    public GameObject uiDelOneKey;
    public UILabel    uiMailCount;
    /// <summary>
    /// Only used as the denominator of the "count/max" label in ShowMailCount.
    /// </summary>
    public int nMailMaxCount = 99;

    public UIPanel uiMailListPanel;
    /// <summary>
    /// Row prefabs cloned once per displayed mail; each clone is reparented under uiMailListPanel.
    /// </summary>
    public GameObject uiPlayerMailListTempete;
    public GameObject uiSysMailListTemplete;

    public GameObject   uiMailListCtrl;
    public GameObject uiPlayerMailReadCtrl;
    public GameObject uiSysMailReadCtrl;

    /// <summary>
    /// Detail views filled by the Read* methods while uiMailListCtrl is hidden.
    /// </summary>
    public PlayerMailReadUI uiPlayerMailRead;
    public SysMailReadUI uiSysMailRead;

    /// <summary>
    /// Scroll bar adjusted by RestPositon after a single row is deleted.
    /// </summary>
    public UIScrollBar uiSysListScollbar;

    public GameObject AutoReciveMail;

    /// <summary>
    /// Current view of the window. CheckBackClose uses it to choose where "back" leads, and
    /// DeleteOneKey uses it to choose which row template to scan.
    /// </summary>
    public enum eMailShowType
    {
        MailListPlayer = 0,
        MailListSys,
        PlayerMailRead,
        SysMailRead,
        MailWrite
    }

    private eMailShowType mMailShowType;

    /// <summary>
    /// Per-tab "new mail" flags, set from the server counts in ShowNewMailFlag and cleared when
    /// that tab's list is shown.
    /// </summary>
    bool mNewPlayerMailFlag = false;
    bool mNewSysMailFlag = false;

    /// <summary>
    /// Row objects in display order; each row was given its position here as its index when it was
    /// created.
    /// </summary>
    List<GameObject> mMailList = new List<GameObject>();
    /// <summary>
    /// Pending state changes keyed by (mail index, mail type), merged by AddUpdateOperList and
    /// flushed by CheckSendOperMsg.
    /// </summary>
    List<MailStateDesc> mMailOperList = new List<MailStateDesc>();

    /// <summary>
    /// False until the first OnEnable has run; only that first open may choose the system tab.
    /// </summary>
    bool mReadFlag = false;

    /// <summary>
    /// Backing field of Self: the instance whose Awake ran last, or null before any has run.
    /// </summary>
    static MailListUI mSelf = null;

    void Awake()
    {
        mSelf = this;
        // Overrides any inspector value before OnEnable first lists the mail, so the count label
        // always shows a limit of 50, matching the archive cap used in the list builders.
        nMailMaxCount = 50;
        UIEventListener.Get(AutoReciveMail).onClick = OnClkAutoReciveMail;
    }

    /// <summary>
    /// On the first open the system tab is shown if any system mail exists, live or archived, and
    /// the player tab otherwise; every later open goes straight to the player tab. HoldListener
    /// here is paired with RecoverListener in OnDisable.
    /// </summary>
    void OnEnable()
    {
        if (mReadFlag == false)
        {
            ShowMailTitle();
            ShowNewMailFlag();
            if (Player.Mail.mSysPlayerMail.Count + 
                Player.Mail.mSysCommonMail.Count + 
                MailCommon.mLocalCommMail.Count == 0)
            {
                ShowPlayerMailList();
            }
            else
            {
                ShowSysMailList();
            }
            mReadFlag = true;
        }
        else
        {
            ShowMailTitle();
            ShowNewMailFlag();
            ShowPlayerMailList();
        }
        GameInputEx.HoldListener();
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }

    /// <summary>
    /// Opens a player mail in the detail view. An unread mail, for which MailCommon.CheckPlayerMail
    /// is also false, is marked read locally, a Read op is queued and the new-mail counter is
    /// decremented. The mail's index must be a key of Player.Mail.mPlayerMail, because the state is
    /// set through the dictionary.
    /// </summary>
    public void ReadPlayerMail(PlayerMail mail)
    {
        mMailShowType = eMailShowType.PlayerMailRead;
        ReadState();
        uiPlayerMailRead.ShowPlayerMail(mail);
        if (mail.GetMailState() == eMailState.UnRead && MailCommon.CheckPlayerMail(mail) == false)
        {
            MailStateDesc mailOp = new MailStateDesc();
            mailOp.mMailIndex = mail.mMailIndex;
            mailOp.mMailType = eMailType.Player;
            mailOp.mMailUpdateType = eMailUpdateType.Read;
            AddUpdateOperList(mailOp);
            // The Read op is only queued here; the server learns of it when CheckSendOperMsg runs.
            Player.Mail.mPlayerMail[mail.mMailIndex].SetMailState(eMailState.Readed);

            --Player.Mail.mNewPlayerMailCount;
            EventMgr.FireEvent(EventEnum.OnMailNumChange);
        }
    }

    /// <summary>
    /// Same flow as ReadPlayerMail for a player-addressed system mail, with no extra MailCommon
    /// check; the row object is passed on to the detail view.
    /// </summary>
    public void ReadPlayerSysMail(PlayerSystemMail mail, GameObject gameObj)
    {
        mMailShowType = eMailShowType.SysMailRead;
        ReadState();
        uiSysMailRead.ShowSysPlayerMail(mail, gameObj);
        if (mail.GetMailState() == eMailState.UnRead)
        {
            MailStateDesc mailOp = new MailStateDesc();
            mailOp.mMailIndex = mail.mMailIndex;
            mailOp.mMailType = eMailType.SysPlayer;
            mailOp.mMailUpdateType = eMailUpdateType.Read;
            AddUpdateOperList(mailOp);
            Player.Mail.mSysPlayerMail[mail.mMailIndex].SetMailState(eMailState.Readed);

            --Player.Mail.mNewSysMailCount;
            EventMgr.FireEvent(EventEnum.OnMailNumChange);
        }
    }

    /// <summary>
    /// Common system mail is keyed by mMailMark, not mMailIndex, both in the op queue and in
    /// Player.Mail.mSysCommonMail. Its state is set on the passed object rather than through the
    /// dictionary.
    /// </summary>
    public void ReadSysCommonMail(SystemCommonMail mail, GameObject gameObj)
    {
        mMailShowType = eMailShowType.SysMailRead;
        ReadState();
        uiSysMailRead.ShowSysCommonMail(mail, gameObj);
        if (mail.GetMailState() == eMailState.UnRead && MailCommon.CheckSysComm(mail) == false)
        {
            MailStateDesc mailOp = new MailStateDesc();
            mailOp.mMailIndex = mail.mMailMark;
            mailOp.mMailType = eMailType.SysCommon;
            mailOp.mMailUpdateType = eMailUpdateType.Read;
            AddUpdateOperList(mailOp);
            mail.SetMailState(eMailState.Readed);

            --Player.Mail.mNewSysMailCount;
            EventMgr.FireEvent(EventEnum.OnMailNumChange);
        }
    }

    /// <summary>
    /// Rebuilds the system tab. Mail is split into three buckets: unread; read with attachments
    /// still to collect; everything else. Each bucket is sorted newest first and the buckets are
    /// concatenated in that order. Archived common mail from MailCommon is appended after them,
    /// trimmed so that live plus archived rows stay within 50.
    /// </summary>
    public void ShowSysMailList()
    {
        // Destroys the old rows before mMailList is refilled, so row indexes restart at 0.
        Clear();
        mMailShowType = eMailShowType.MailListSys;
        ClearNewSysMail();
        uiSysMail.Enable(false);
        uiPlayerMail.Enable(true);
        ListState();

        List<MailBase> unzeroSysMail = new List<MailBase>();
        List<MailBase> readSysMail = new List<MailBase>();
        List<MailBase> takeSysMail = new List<MailBase>();
        foreach(KeyValuePair<uint, PlayerSystemMail> sysmailPair in Player.Mail.mSysPlayerMail)
        {
            if (sysmailPair.Value.GetMailState() == eMailState.UnRead)
            {
                unzeroSysMail.Add(sysmailPair.Value);
            }
            else if(sysmailPair.Value.GetMailState() == eMailState.Readed 
                && sysmailPair.Value.HaveAttach())
            {
                readSysMail.Add(sysmailPair.Value);
            }
            else
            {
                takeSysMail.Add(sysmailPair.Value);
            }
        }

        foreach (KeyValuePair<ushort, SystemCommonMail> sysmailPair in Player.Mail.mSysCommonMail)
        {
            if (sysmailPair.Value.GetMailState() == eMailState.UnRead)
            {
                unzeroSysMail.Add(sysmailPair.Value);
            }
            else if (sysmailPair.Value.HaveAttach())
            {
                readSysMail.Add(sysmailPair.Value);
            }
            else
            {
                takeSysMail.Add(sysmailPair.Value);
            }
        }
        List<MailBase> sortUnzeroMail = SortMail(unzeroSysMail);
        List<MailBase> sortReadMail = SortMail(readSysMail);
        List<MailBase> sortTakeMail = SortMail(takeSysMail);

        List<MailBase> sortMailList = new List<MailBase>();
        sortMailList.AddRange(sortUnzeroMail);
        sortMailList.AddRange(sortReadMail);
        sortMailList.AddRange(sortTakeMail);

       foreach (MailBase info in sortMailList)
       {
           GameObject newMail = Instantiate(uiSysMailListTemplete) as GameObject;
           newMail.transform.parent = uiMailListPanel.transform;
           newMail.transform.localPosition = new Vector3(0, 0, 0);
           newMail.transform.localScale = new Vector3(1, 1, 1);
           MailListUIMailSysTemplete script = newMail.GetComponent<MailListUIMailSysTemplete>();
           if (info.GetMailType() == eMailType.SysCommon)
           {
               // mMailList.Count before the Add is this row's position, which later comes back as
               // nDelIndex on delete.
               script.ShowCommonSysMail(info as SystemCommonMail, mMailList.Count);
           }
           else if (info.GetMailType() == eMailType.SysPlayer)
           {
               script.ShowPlayerSysMail(info as PlayerSystemMail, mMailList.Count);
           }
           mMailList.Add(newMail);
       }

        // Slots left for archived mail under the 50 cap. Example: 30 player-system and 15 common
        // mails give 5 slots; 8 archived mails then give nDelCount 3, so three are removed and
        // five rows are added.
        int nCombatCrossiDomainMailNum = 50 - (Player.Mail.mSysPlayerMail.Count + Player.Mail.mSysCommonMail.Count);
        if (nCombatCrossiDomainMailNum <= 0)
        {
            // With no slots left, the whole common archive is dropped, both in MailCommon's
            // storage and in the in-memory list.
            MailCommon.DelLocalSysCommMail();
            MailCommon.mLocalCommMail.Clear();
        }
        else
        {
            int nDelCount = MailCommon.mLocalCommMail.Count - nCombatCrossiDomainMailNum;
            if (nDelCount > 0)
            {
                for (int i = 0; i < nDelCount; ++i)
                {
                    MailCommon.DelLocalSysCommMail(i);
                    // Removes whichever element the enumeration yields first. The break has to
                    // follow Remove at once, because advancing the enumerator after the collection
                    // changed would throw.
                    foreach (SystemCommonMail mail in MailCommon.mLocalCommMail)
                    {
                        MailCommon.mLocalCommMail.Remove(mail);
                        break;
                    }
                }
            }
            foreach (SystemCommonMail mail in MailCommon.mLocalCommMail)
            {
                GameObject newMail = Instantiate(uiSysMailListTemplete) as GameObject;
                newMail.transform.parent = uiMailListPanel.transform;
                newMail.transform.localPosition = new Vector3(0, 0, 0);
                newMail.transform.localScale = new Vector3(1, 1, 1);
                MailListUIMailSysTemplete script = newMail.GetComponent<MailListUIMailSysTemplete>();
                script.ShowCommonSysMail(mail, mMailList.Count);
                mMailList.Add(newMail);
            }
        }

        // After reparenting, the table is forced to lay out again in one column so the new rows
        // stack vertically.
        UITable uiTable = uiMailListPanel.GetComponent<UITable>();
        uiTable.columns = 1;
        uiTable.repositionNow = true;
        uiTable.Reposition();

        ShowOnekeyDel();
        ShowMailCount();
        // Runs after ListState so badges reflect ClearNewSysMail; the system badge ends hidden
        // while its tab is open.
        CheckNewMailFlag();
    }

    /// <summary>
    /// Rebuilds the player tab: unread mail sorted newest first, then all other mail sorted newest
    /// first. Archived player mail is then appended under the same 50-row cap rule as the system
    /// tab.
    /// </summary>
    public void ShowPlayerMailList()
    {
        Clear();
        mMailShowType = eMailShowType.MailListPlayer;
        ClearNewPlayerMail();
        uiSysMail.Enable(true);
        uiPlayerMail.Enable(false);

        ListState();
        // ListState already activates this; the repeated call has no further effect.
        uiMailListCtrl.SetActive(true);

        List<MailBase> unzeroPlayerMail = new List<MailBase>();
        List<MailBase> oldPlayerMail = new List<MailBase>();
        foreach (KeyValuePair<uint, PlayerMail> playerMailPair in Player.Mail.mPlayerMail)
        {
            if (playerMailPair.Value.GetMailState() == eMailState.UnRead)
            {
                unzeroPlayerMail.Add(playerMailPair.Value);
            }
            else
            {
                oldPlayerMail.Add(playerMailPair.Value);
            }
        }
        List<MailBase> sortunzeroMail = SortMail(unzeroPlayerMail);
        List<MailBase> sortOldMail = SortMail(oldPlayerMail);

        List<MailBase> sortMailList = new List<MailBase>();
        sortMailList.AddRange(sortunzeroMail);
        sortMailList.AddRange(sortOldMail);

        foreach (MailBase mail in sortMailList)
        {
            GameObject newMail = Instantiate(uiPlayerMailListTempete) as GameObject;
            newMail.transform.parent = uiMailListPanel.transform;
            newMail.transform.localPosition = new Vector3(0,0,0);
            newMail.transform.localScale = new Vector3(1, 1, 1);
            MailListUIMailPlayerTemplete script = newMail.GetComponent<MailListUIMailPlayerTemplete>();
            script.Show(mail as PlayerMail, mMailList.Count);
            mMailList.Add(newMail);
        }

        // Slots for archived player mail: 50 minus live player mail. For example, 48 live mails
        // leave 2, so an archive of 5 is trimmed by 3 before rows are built.
        int nCombatCrossiDomainMailNum = 50 - Player.Mail.mPlayerMail.Count;
        if (nCombatCrossiDomainMailNum <= 0)
        {
            MailCommon.DelLocalMail();
            MailCommon.mLocalPlayerMail.Clear();
        }
        else
        {
            int nDelCount = MailCommon.mLocalPlayerMail.Count - nCombatCrossiDomainMailNum;
            if (nDelCount > 0)
            {
                for (int i = 0; i < nDelCount; ++i)
                {
                    MailCommon.DelLocalMail(i);
                    foreach (PlayerMail mail in MailCommon.mLocalPlayerMail)
                    {
                        MailCommon.mLocalPlayerMail.Remove(mail);
                        break;
                    }
                }
            }
            foreach (PlayerMail mail in MailCommon.mLocalPlayerMail)
            {
                GameObject newMail = Instantiate(uiPlayerMailListTempete) as GameObject;
                newMail.transform.parent = uiMailListPanel.transform;
                newMail.transform.localPosition = new Vector3(0, 0, 0);
                newMail.transform.localScale = new Vector3(1, 1, 1);
                MailListUIMailPlayerTemplete script = newMail.GetComponent<MailListUIMailPlayerTemplete>();
                script.Show(mail, mMailList.Count);
                mMailList.Add(newMail);
            }
        }

        UITable uiTable = uiMailListPanel.GetComponent<UITable>();
        uiTable.columns = 1;
        uiTable.repositionNow = true;
        uiTable.Reposition();

        ShowOnekeyDel();
        ShowMailCount();
        CheckNewMailFlag();
    }

    /// <summary>
    /// Flushes queued ops before hiding, so reads and deletes made in this session reach the
    /// server.
    /// </summary>
    public void Close()
    {
        CheckSendOperMsg();
        UIMgr.GetInstence().HideUI(PathConfig.MailListPrefab);
    }

    /// <summary>
    /// Back button: from a read or write view it returns to the matching list, and from a list it
    /// closes the window. Leaving a system mail also hides any item or equipment tooltip it opened.
    /// </summary>
    public void CheckBackClose()
    {
        if (mMailShowType == eMailShowType.PlayerMailRead
            || mMailShowType == eMailShowType.MailWrite)
        {
            ShowPlayerMailList();
        }
        else if (mMailShowType == eMailShowType.SysMailRead)
        {
            ShowSysMailList();
            UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
            UIMgr.GetInstence().HideUI(PathConfig.EquipToolTipDir);
        }
        else
        {
            Close();
        }
    }

    public void OnMailReadClose()
    {
        uiMailListCtrl.SetActive(true);
    }

    /// <summary>
    /// Deletes one player-mail row. A server Del is queued only when the exact object is found in
    /// the live dictionary; an archived local mail is only removed from MailCommon. The row is then
    /// destroyed, the table re-laid out and the scroll position adjusted.
    /// </summary>
    public void DelPlayerMail(GameObject obj, PlayerMail mail, int nDelIndex)
    {
        bool bFind = false;
        // The search compares references, so an archived copy with the same index does not count
        // as live.
        foreach (KeyValuePair<uint, PlayerMail> playerMailPair in Player.Mail.mPlayerMail)
        {
            if (playerMailPair.Value == mail)
            {
                bFind = true;
                break;
            }
        }
        if (bFind == true)
        {
            MailStateDesc mailOp = new MailStateDesc();
            mailOp.mMailIndex = mail.mMailIndex;
            mailOp.mMailType = eMailType.Player;
            mailOp.mMailUpdateType = eMailUpdateType.Del;
            AddUpdateOperList(mailOp);
            Player.Mail.DeleteMail(eMailType.Player, mail.mMailIndex);
        }
        MailCommon.DelLocalMail(mail);
        mMailList.Remove(obj);
        Destroy(obj);
        UITable uiTable = uiMailListPanel.GetComponent<UITable>();
        uiTable.columns = 1;
        uiTable.repositionNow = true;
        uiTable.Reposition();
        ShowMailCount();
        // nDelIndex is the row's build-time position, compared against the already shrunk list.
        RestPositon(nDelIndex);
        EventMgr.FireEvent(EventEnum.OnMailNumChange);
    }

    /// <summary>
    /// Unlike DelPlayerMail, this queues the Del without checking presence and fires no mail-count
    /// event.
    /// </summary>
    public void DelPlayerSysMail(GameObject obj, PlayerSystemMail mail, int nDelIndex)
    {
        MailStateDesc mailOp = new MailStateDesc();
        mailOp.mMailIndex = mail.mMailIndex;
        mailOp.mMailType = eMailType.SysPlayer;
        mailOp.mMailUpdateType = eMailUpdateType.Del;
        AddUpdateOperList(mailOp);
        Player.Mail.DeleteMail(eMailType.SysPlayer, mail.mMailIndex);
        mMailList.Remove(obj);
        Destroy(obj);
        UITable uiTable = uiMailListPanel.GetComponent<UITable>();
        uiTable.columns = 1;
        uiTable.repositionNow = true;
        uiTable.Reposition();
        ShowMailCount();
        RestPositon(nDelIndex);
    }

    /// <summary>
    /// Common-mail counterpart of DelPlayerMail, keyed by mMailMark. The archived copy is removed
    /// in all cases, and a server Del is queued only for mail still in the live dictionary.
    /// </summary>
    public void DelSysMail(GameObject obj, SystemCommonMail mail, int nDelIndex)
    {
        bool bFind = false;
        foreach (KeyValuePair<ushort, SystemCommonMail> sysMailPair in Player.Mail.mSysCommonMail)
        {
            if (sysMailPair.Value == mail)
            {
                bFind = true;
                break;
            }
        }
        if (bFind == true)
        {
            MailStateDesc mailOp = new MailStateDesc();
            mailOp.mMailIndex = mail.mMailMark;
            mailOp.mMailType = eMailType.SysCommon;
            mailOp.mMailUpdateType = eMailUpdateType.Del;
            AddUpdateOperList(mailOp);
            Player.Mail.DeleteMail(eMailType.SysCommon, mail.mMailMark);
        }
        MailCommon.DelLocalSysCommMail(mail);
        mMailList.Remove(obj);
        Destroy(obj);
        UITable uiTable = uiMailListPanel.GetComponent<UITable>();
        uiTable.columns = 1;
        uiTable.repositionNow = true;
        uiTable.Reposition();
        ShowMailCount();
        RestPositon(nDelIndex);
    }

    /// <summary>
    /// Data-only delete for callers that hold no row: it queues the Del and removes the mail from
    /// Player.Mail, and the UI is left untouched.
    /// </summary>
    public void DelSysMail(SystemCommonMail mail)
    {
        MailStateDesc mailOp = new MailStateDesc();
        mailOp.mMailIndex = mail.mMailMark;
        mailOp.mMailType = eMailType.SysCommon;
        mailOp.mMailUpdateType = eMailUpdateType.Del;
        AddUpdateOperList(mailOp);
        Player.Mail.DeleteMail(eMailType.SysCommon, mail.mMailMark);
    }

    /// <summary>
    /// Bulk delete for the current list view. Rows are collected first and destroyed after the
    /// scan, because mMailList cannot be changed while foreach walks it. The whole local archive of
    /// the current tab is then wiped.
    /// </summary>
    public void DeleteOneKey()
    {
        List<GameObject> delList = new List<GameObject>();
        if (mMailShowType == eMailShowType.MailListPlayer)
        {
            foreach (GameObject script in mMailList)
            {
                MailListUIMailPlayerTemplete mailScript = script.GetComponent<MailListUIMailPlayerTemplete>();
                // Rows of the other template type have no component of this type and are skipped.
                if (null == mailScript)
                {
                    continue;
                }
                PlayerMail mail = mailScript.GetMail();
                if (mail.GetMailState() == eMailState.Readed
                    || mail.GetMailState() == eMailState.Takeed
                    || mail.GetMailState() == eMailState.New)
                {
                    delList.Add(script);
                    if (mail.GetMailState() != eMailState.New)
                    {
                        MailStateDesc mailOp = new MailStateDesc();
                        mailOp.mMailIndex = mail.mMailIndex;
                        mailOp.mMailType = eMailType.Player;
                        mailOp.mMailUpdateType = eMailUpdateType.Del;
                        AddUpdateOperList(mailOp);
                        // Removes directly from the dictionary, not through DeleteMail as the
                        // single-row delete does.
                        Player.Mail.mPlayerMail.Remove(mail.mMailIndex);
                    }
                }
            }
            MailCommon.DelLocalMail();
            MailCommon.mLocalPlayerMail.Clear();
        }
        else if (mMailShowType == eMailShowType.MailListSys)
        {
            foreach (GameObject script in mMailList)
            {
                MailListUIMailSysTemplete mailScript = script.GetComponent<MailListUIMailSysTemplete>();
                if (null == mailScript)
                {
                    continue;
                }
                PlayerSystemMail mail = mailScript.GetPlayerSysMail();
                if (mail != null)
                {
                    bool needDel = false;
                    // System rows are deleted when Takeed, New, or Readed with no attachments.
                    // Read mail still holding attachments and unread mail are kept.
                    if (mail.GetMailState() == eMailState.Takeed)
                    {
                        needDel = true;
                    }
                    else if (mail.GetMailState() == eMailState.Readed)
                    {
                        if (mail.HaveAttach() == false)
                        {
                            needDel = true;
                        }
                    }
                    else if (mail.GetMailState() == eMailState.New)
                    {
                        needDel = true;
                    }
                    if (needDel == true)
                    {
                        delList.Add(script);
                        if (mail.GetMailState() != eMailState.New)
                        {
                            MailStateDesc mailOp = new MailStateDesc();
                            mailOp.mMailIndex = mail.mMailIndex;
                            mailOp.mMailType = eMailType.SysPlayer;
                            mailOp.mMailUpdateType = eMailUpdateType.Del;
                            AddUpdateOperList(mailOp);
                            Player.Mail.mSysPlayerMail.Remove(mail.mMailIndex);
                        }
                    }
                }
                else
                {
                    SystemCommonMail sysMail = mailScript.GetSysCommonMail();
                    if (sysMail != null)
                    {
                        bool needDel = false;
                        if (sysMail.GetMailState() == eMailState.Takeed)
                        {
                            needDel = true;
                        }
                        else if (sysMail.GetMailState() == eMailState.Readed)
                        {
                            if (false == sysMail.HaveAttach())
                            {
                                needDel = true;
                            }
                        }
                        else if (sysMail.GetMailState() == eMailState.New)
                        {
                            needDel = true;
                        }
                        if (needDel == true)
                        {
                            delList.Add(script);
                            if (sysMail.GetMailState() != eMailState.New)
                            {
                                MailStateDesc mailOp = new MailStateDesc();
                                mailOp.mMailIndex = sysMail.mMailMark;
                                mailOp.mMailType = eMailType.SysCommon;
                                mailOp.mMailUpdateType = eMailUpdateType.Del;
                                AddUpdateOperList(mailOp);
                                Player.Mail.mSysCommonMail.Remove(sysMail.mMailMark);
                            }
                        }
                    }
                }
            }
            MailCommon.DelLocalSysCommMail();
            MailCommon.mLocalCommMail.Clear();
            ShowMailCount();
        }
        foreach (GameObject obj in delList)
        {
            mMailList.Remove(obj);
            Destroy(obj);
        }
        // The table is only re-laid out if a row was removed.
        if (delList.Count > 0)
        {
            UITable uiTable = uiMailListPanel.GetComponent<UITable>();
            uiTable.columns = 1;
            uiTable.repositionNow = true;
            uiTable.Reposition();
        }
        ShowMailCount();
    }

    /// <summary>
    /// Switches to write mode so the back button returns to the player list. The reply is
    /// pre-filled with the sender's name as default title and the sender's GUID as recipient, then
    /// handed to MailDelegate with this window's object.
    /// </summary>
    public void WriteMailState(PlayerMail mail)
    {
        mMailShowType = eMailShowType.MailWrite;
        MailListMailWriteCmd cmd = new MailListMailWriteCmd();
        cmd.mDefalutTitle = mail.mSenderName;
        cmd.mTargetGUID = mail.mSenderGUID;
        cmd.mMailReadUI = gameObject;
        MailDelegate.WriteMail(cmd);
    }

    /// <summary>
    /// Drops the pending Read op of a player-system mail whose attachments were collected, so the
    /// flush cannot turn it into a Del. The queue holds at most one such entry because
    /// AddUpdateOperList merges them. The break follows Remove at once, before the enumerator
    /// advances again.
    /// </summary>
    public void PlayerSysMailAttachTaked(PlayerSystemMail mail)
    {
        foreach (MailStateDesc script in mMailOperList)
        {
            if (script.mMailIndex == mail.mMailIndex
                && script.mMailUpdateType == eMailUpdateType.Read
                && script.mMailType == eMailType.SysPlayer)
            {
                mMailOperList.Remove(script);
                break;
            }
        }
    }

    /// <summary>
    /// Common-mail counterpart of PlayerSysMailAttachTaked, matched on mMailMark.
    /// </summary>
    public void SysCommonMailAttachTaked(SystemCommonMail mail)
    {
        foreach (MailStateDesc script in mMailOperList)
        {
            if (script.mMailIndex == mail.mMailMark
                && script.mMailUpdateType == eMailUpdateType.Read
                && script.mMailType == eMailType.SysCommon)
            {
                mMailOperList.Remove(script);
                break;
            }
        }
    }

    void ShowMailTitle()
    {
        if (Player.Mail.mNewPlayerMailCount <= 0)
        {
        }
        if (Player.Mail.mNewSysMailCount <= 0)
        {
        }
    }

    void ShowMailCount()
    {
        // Counts rows, archived rows included. For example, 12 rows show "12/50".
        uiMailCount.text = string.Empty + mMailList.Count + "/" + nMailMaxCount;
    }

    void ShowOnekeyDel()
    {
        uiDelOneKey.SetActive(true);
    }

    /// <summary>
    /// Derives both badge flags from the server-side new-mail counters and applies them at once.
    /// </summary>
    void ShowNewMailFlag()
    {
        if (Player.Mail.mNewSysMailCount > 0)
        {
            mNewSysMailFlag = true;
        }
        else
        {
            mNewSysMailFlag = false;
        }
        if (Player.Mail.mNewPlayerMailCount > 0)
        {
            mNewPlayerMailFlag = true;
        }
        else
        {
            mNewPlayerMailFlag = false;
        }
        CheckNewMailFlag();
    }

    void CheckNewMailFlag()
    {
        if (mNewSysMailFlag == true)
        {
            uiSysMailNew.SetActive(true);
        }
        else
        {
            uiSysMailNew.SetActive(false);
        }
        if (mNewPlayerMailFlag == true)
        {
            uiPlayerMailNew.SetActive(true);
        }
        else
        {
            uiPlayerMailNew.SetActive(false);
        }
    }

    /// <summary>
    /// Used while a mail is open, so neither tab shows a badge over the detail view.
    /// </summary>
    void HideNewFlag()
    {
        uiSysMailNew.SetActive(false);
        uiPlayerMailNew.SetActive(false);
    }

    /// <summary>
    /// Clearing a tab's flag fires OnMailNumChange so outside listeners can refresh.
    /// </summary>
    void ClearNewPlayerMail()
    {
        mNewPlayerMailFlag = false;
        EventMgr.FireEvent(EventEnum.OnMailNumChange);
    }

    void ClearNewSysMail()
    {
        mNewSysMailFlag = false;
        EventMgr.FireEvent(EventEnum.OnMailNumChange);
    }

    /// <summary>
    /// Empties the list and hides both detail views and the one-key button; ShowOnekeyDel turns the
    /// button back on once the rows are built.
    /// </summary>
    void Clear()
    {
        uiDelOneKey.SetActive(false);
        foreach (GameObject obj in mMailList)
        {
            Destroy(obj);
        }
        mMailList.Clear();
        UITable uiTable = uiMailListPanel.GetComponent<UITable>();
        uiTable.columns = 1;
        uiTable.repositionNow = true;
        uiTable.Reposition();
        uiSysMailReadCtrl.SetActive(false);
        uiPlayerMailReadCtrl.SetActive(false);
    }

    /// <summary>
    /// Sends the queued ops as one Update message and empties the queue. Each op is copied into the
    /// message first, and the copy may then be changed in place. A player Read always becomes Del:
    /// the mail is archived with SaveLocalMail and removed from the live dictionary. A system Read
    /// becomes Del, with common mail archived first, only when the mail is still live and holds no
    /// attachments; otherwise it is sent as Read.
    /// </summary>
    public void CheckSendOperMsg()
    {
        if (mMailOperList.Count > 0)
        {
            CGMail sendMsg = new CGMail();
            sendMsg.mSendType = (byte)MsgMailSendType.Update;
            foreach (MailStateDesc mailOp in mMailOperList)
            {
                MailStateDesc mailOpSend = new MailStateDesc();
                mailOpSend.mMailIndex = mailOp.mMailIndex;
                mailOpSend.mMailType = mailOp.mMailType;
                mailOpSend.mMailUpdateType = mailOp.mMailUpdateType;
                // The copy is already in the message, so setting mMailUpdateType below changes
                // what is sent.
                sendMsg.mMailDesc.Add(mailOpSend);

                if (mailOpSend.mMailUpdateType == eMailUpdateType.Read)
                {
                    if (mailOpSend.mMailType == eMailType.Player)
                    {
                        // This is set before the presence check, so a player Read is sent as Del
                        // even when the mail is no longer live.
                        mailOpSend.mMailUpdateType = eMailUpdateType.Del;
                        if (false == Player.Mail.mPlayerMail.ContainsKey(mailOpSend.mMailIndex))
                            continue;
                        MailCommon.SaveLocalMail(Player.Mail.mPlayerMail[mailOpSend.mMailIndex]);
                        Player.Mail.DeleteMail(eMailType.Player, mailOpSend.mMailIndex);
                    }
                    else if (mailOpSend.mMailType == eMailType.SysCommon)
                    {
                        // Common mail is keyed by ushort, so the uint index is narrowed for the
                        // lookups.
                        if (false == Player.Mail.mSysCommonMail.ContainsKey((ushort)mailOpSend.mMailIndex))
                            continue;
                        if (true == Player.Mail.mSysCommonMail[(ushort)mailOpSend.mMailIndex].HaveAttach())
                            continue;
                        mailOpSend.mMailUpdateType = eMailUpdateType.Del;
                        MailCommon.SaveLocalSysCommMail(Player.Mail.mSysCommonMail[(ushort)mailOpSend.mMailIndex]);
                        Player.Mail.DeleteMail(eMailType.SysCommon, mailOpSend.mMailIndex);
                    }
                    else if (mailOpSend.mMailType == eMailType.SysPlayer)
                    {
                        if (false == Player.Mail.mSysPlayerMail.ContainsKey(mailOpSend.mMailIndex))
                            continue;
                        if (true == Player.Mail.mSysPlayerMail[mailOpSend.mMailIndex].HaveAttach())
                            continue;
                        mailOpSend.mMailUpdateType = eMailUpdateType.Del;
                        Player.Mail.DeleteMail(eMailType.SysPlayer, mailOpSend.mMailIndex);
                    }
                }
            }
            Player.SendMessage(sendMsg, Player.GameSession);
            mMailOperList.Clear();
        }
    }

    /// <summary>
    /// Turns a mail timestamp into a relative-age string, using server time and seconds. Up to 1
    /// hour, or a timestamp of 0, gives MailTimeState1. Up to 24 hours gives whole hours: 7200 s
    /// gives "2". Up to 30 days gives whole days: 3 days plus 100 s gives "3". Anything older gives
    /// MailTimeState4.
    /// </summary>
    public string GetMailTimeTips(uint auTime)
    {
        string strTips = string.Empty;
        uint auCurTime = Player.GetCurServerTime();
        // A timestamp ahead of server time is clamped to it, so the unsigned subtraction cannot
        // wrap; such mail counts as age 0.
        if (auCurTime < auTime)
        {
            auCurTime = auTime;
        }
        uint auSegTime = auCurTime - auTime;
        uint nHourBase = 3600;
        if (auTime == 0)
        {
            strTips = StrDicField.GetStr(STRDIC_TYPE.MailTimeState1);
        }
        else if (auSegTime <= nHourBase)
        {
            strTips = StrDicField.GetStr(STRDIC_TYPE.MailTimeState1);
        }
        else if (auSegTime <= (nHourBase * 24))
        {
            uint nHour = auSegTime / nHourBase;
            strTips = string.Format(StrDicField.GetStr(STRDIC_TYPE.MailTimeState2), nHour);
        }
        else if (auSegTime <= (nHourBase * 24 * 30))
        {
            uint nDay = auSegTime / (nHourBase * 24);
            strTips = string.Format(StrDicField.GetStr(STRDIC_TYPE.MailTimeState3), nDay);
        }
        else
        {
            strTips = string.Format(StrDicField.GetStr(STRDIC_TYPE.MailTimeState4));
        }

        return strTips;
    }

    /// <summary>
    /// Hides the list and both badges while a mail is being read.
    /// </summary>
    void ReadState()
    {
        uiMailListCtrl.SetActive(false);
        HideNewFlag();
    }

    /// <summary>
    /// Shows the list and hides both detail views. It runs after the Clear*NewMail call in each
    /// list builder, so the open tab's badge is off.
    /// </summary>
    void ListState()
    {
        uiMailListCtrl.SetActive(true);
        uiSysMailReadCtrl.SetActive(false);
        uiPlayerMailReadCtrl.SetActive(false);
        CheckNewMailFlag();
    }

    /// <summary>
    /// Keeps one op per (index, type). A later op overwrites the earlier update type in place, so
    /// Read then Del on the same mail leaves a single Del. The passed object is stored only when no
    /// match exists.
    /// </summary>
    void AddUpdateOperList(MailStateDesc mailOp)
    {
        bool bOper = false;
        foreach (MailStateDesc mailDesc in mMailOperList)
        {
            if (mailDesc.mMailIndex == mailOp.mMailIndex && mailDesc.mMailType == mailOp.mMailType)
            {
                mailDesc.mMailUpdateType = mailOp.mMailUpdateType;
                bOper = true;
                break;
            }
        }
        if (bOper == false)
        {
            mMailOperList.Add(mailOp);
        }
    }

    /// <summary>
    /// Insertion sort into a new list, newest first by mMailTime. Each mail goes before the first
    /// entry with a strictly smaller time, so equal times keep input order. Example: times 5, 9, 5
    /// give [5], then [9,5], then [9,5,5]. The capacity of 100 is only an initial size.
    /// </summary>
    List<MailBase> SortMail(List<MailBase> mailList)
    {
        List<MailBase> sortMail = new List<MailBase>(100);
        foreach (MailBase mail in mailList)
        {
            int nMailInsertIndex = sortMail.Count;
            MailBase newMail = mail;
            for (int i = 0; i < sortMail.Count; ++i)
            {
                if (mail.mMailTime > sortMail[i].mMailTime)
                {
                    newMail = mail;
                    nMailInsertIndex = i;
                    break;
                }
            }
            sortMail.Insert(nMailInsertIndex, newMail);
        }
        return sortMail;
    }

    /// <summary>
    /// After a single delete: jump to the top when the first row went or fewer than 5 rows remain.
    /// Jump near the bottom when fewer than 4 rows follow the deleted position; for example, 10
    /// rows left with index 7 gives 3. In any other case the scroll bar stays where it is.
    /// </summary>
    void RestPositon(int index)
    {
        if (index < 1)
        {
            uiSysListScollbar.scrollValue = 0;
        }
        else if (mMailList.Count < 5)
        {
            uiSysListScollbar.scrollValue = 0;
        }
        else if (mMailList.Count - index < 4)
        {
            uiSysListScollbar.scrollValue = 0.999f;
        }
    }

    /// <summary>
    /// Lets row templates and other windows reach the open mail window without a reference of their
    /// own.
    /// </summary>
    public static MailListUI Self
    {
        get
        {
            return mSelf;
        }
    }

    /// <summary>
    /// Collects the attachments of every live system mail in one go. A mail is taken only if the
    /// item, equipment, material and gem bag checks all pass for its counts. The item count is used
    /// for the item, material and gem checks. Each taken mail is marked Takeed, its rewards are
    /// granted and logged in MailAutoReciveUI, and a Take op goes straight into the outgoing
    /// message instead of the queue.
    /// </summary>
    void OnClkAutoReciveMail(GameObject go)
    {
        if (Player.Mail.mSysPlayerMail.Count <= 0
            && Player.Mail.mSysCommonMail.Count <= 0)
        {
            return;
        }
        // Remains true only if no mail had uncollected attachments. It then picks the "no
        // attachment" tip over the "bag full" tip when nothing could be taken.
        bool bMaybe = true;
        CGMail sendMsg = new CGMail();
        sendMsg.mSendType = (byte)MsgMailSendType.Update;
        foreach (PlayerSystemMail script in Player.Mail.mSysPlayerMail.Values)
        {
            if (false == script.HaveAttach()
            || script.GetMailState() == eMailState.Takeed)
                continue;

            bMaybe = false;
            if (false == ConfigInterface.CheckItemPacket(script.mItems.Count, false)
            ||  false == ConfigInterface.CheckEquipPacket(script.mEquips.Count, false)
            ||  false == ConfigInterface.CheckMaterialPackage(script.mItems.Count, false)
			||  false == ConfigInterface.CheckGemPackage(script.mItems.Count, false))
                continue;
            // The mail is marked taken before its contents are granted.
            script.SetMailState(eMailState.Takeed);

            foreach (ItemArchive item in script.mEquips)
            {
                if (ItemOperate.AddNewEquip(item.mItemId) != null)
                {
                    // Only grants that report success appear in the summary; equipment always
                    // counts as one piece.
                    MailAutoReciveUI.AddEquip((int)item.mItemId, 1);
                }
            }
            foreach (ItemArchive item in script.mItems)
            {
                if (ItemOperate.AddNewItem(item.mItemId, item.mItemNum))
                {
                    MailAutoReciveUI.AddItem((int)item.mItemId, (int)item.mItemNum);
                }
            }
            foreach (MailMoney money in script.mMoney)
            {
                Player.PlayerBase.AddCurrency(money.mCurrencyType, money.mCurrencyNum);
                // Currency is added whatever its amount, but only positive amounts are shown in
                // the summary.
                if (money.mCurrencyNum > 0)
                {
                    MailAutoReciveUI.AddCurrency((int)money.mCurrencyType, (int)money.mCurrencyNum);
                }
            }
            MailStateDesc mailOpSend = new MailStateDesc();
            mailOpSend.mMailIndex = script.mMailIndex;
            mailOpSend.mMailType = eMailType.SysPlayer;
            mailOpSend.mMailUpdateType = eMailUpdateType.Take;
            sendMsg.mMailDesc.Add(mailOpSend);
        }

        foreach (SystemCommonMail mail in Player.Mail.mSysCommonMail.Values)
        {
            if( mail.HaveAttach() == false ||
            mail.GetMailState() == eMailState.Takeed)
                continue;

            bMaybe = false;
            if (false == ConfigInterface.CheckItemPacket(mail.mItems.Count, false)
            ||  false == ConfigInterface.CheckEquipPacket(mail.mEquips.Count, false)
            ||  false == ConfigInterface.CheckMaterialPackage(mail.mItems.Count, false)
			||  false == ConfigInterface.CheckGemPackage(mail.mItems.Count, false))
                continue;
            mail.SetMailState(eMailState.Takeed);
            foreach (ItemArchive item in mail.mEquips)
            {
                if (ItemOperate.AddNewEquip(item.mItemId) != null)
                {
                    MailAutoReciveUI.AddEquip((int)item.mItemId, 1);
                }
            }
            foreach (ItemArchive item in mail.mItems)
            {
                if (ItemOperate.AddNewItem(item.mItemId, item.mItemNum))
                {
                    MailAutoReciveUI.AddItem((int)item.mItemId, (int)item.mItemNum);
                }
            }
            foreach (MailMoney money in mail.mMoney)
            {
                Player.PlayerBase.AddCurrency(money.mCurrencyType, money.mCurrencyNum);
                if (money.mCurrencyNum > 0)
                {
                    MailAutoReciveUI.AddCurrency((int)money.mCurrencyType, (int)money.mCurrencyNum);
                }
            }
            MailStateDesc mailOpSend = new MailStateDesc();
            mailOpSend.mMailIndex = mail.mMailMark;
            mailOpSend.mMailType = eMailType.SysCommon;
            mailOpSend.mMailUpdateType = eMailUpdateType.Take;
            sendMsg.mMailDesc.Add(mailOpSend);
            // Common mail has its attachment lists emptied and is saved to the local archive, so
            // its copy shows nothing left to collect; player-system mail keeps its lists.
            mail.mEquips.Clear();
            mail.mItems.Clear();
            mail.mMoney.Clear();
            MailCommon.SaveLocalSysCommMail(mail);
        }
        if (sendMsg.mMailDesc.Count <= 0)
        {
            if (bMaybe == true)
            {
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.MailNotAttachment));
            }
            else
            {
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.MailTakeBagFull));
            }
            return;
        }
        Player.SendMessage(sendMsg, Player.GameSession);
        EventMgr.FireEvent(EventEnum.OnMoneyChange);
        MailAutoReciveUI.Show();
        // Removes collected rows, which queues Del ops; CheckSendOperMsg then sends those as a
        // second message after the Take message.
        DelTakeedMail();
        CheckSendOperMsg();
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_MAIL_TAKE);
    }

    /// <summary>
    /// Removes player-system rows that are Takeed or New after auto-collect. Takeed ones also get a
    /// queued Del and leave the live dictionary. Common rows are skipped because their
    /// player-system mail is null, yet the whole local common archive is wiped.
    /// </summary>
    void DelTakeedMail()
    {
        List<GameObject> delList = new List<GameObject>();
        foreach (GameObject script in mMailList)
        {
            MailListUIMailSysTemplete mailScript = script.GetComponent<MailListUIMailSysTemplete>();
            if (null == mailScript)
            {
                continue;
            }
            PlayerSystemMail mail = mailScript.GetPlayerSysMail();
            if (mail != null)
            {
                bool needDel = false;
                if (mail.GetMailState() == eMailState.Takeed)
                {
                    needDel = true;
                }
                else if (mail.GetMailState() == eMailState.New)
                {
                    needDel = true;
                }
                if (needDel == true)
                {
                    delList.Add(script);
                    if (mail.GetMailState() != eMailState.New)
                    {
                        MailStateDesc mailOp = new MailStateDesc();
                        mailOp.mMailIndex = mail.mMailIndex;
                        mailOp.mMailType = eMailType.SysPlayer;
                        mailOp.mMailUpdateType = eMailUpdateType.Del;
                        AddUpdateOperList(mailOp);
                        Player.Mail.mSysPlayerMail.Remove(mail.mMailIndex);
                    }
                }
            }
        }
        MailCommon.DelLocalSysCommMail();
        MailCommon.mLocalCommMail.Clear();
        foreach (GameObject obj in delList)
        {
            mMailList.Remove(obj);
            Destroy(obj);
        }
        if (delList.Count > 0)
        {
            UITable uiTable = uiMailListPanel.GetComponent<UITable>();
            uiTable.columns = 1;
            uiTable.repositionNow = true;
            uiTable.Reposition();
        }
        ShowMailCount();
        EventMgr.FireEvent(EventEnum.OnMailNumChange);
    }
}
