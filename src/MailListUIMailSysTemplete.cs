/*
 * Fills one row of the system-mail list for either of two kinds, common system mail or player
 * system mail. Each Show method clears the flags, stores the mail in its own field, and records
 * the kind in mMailType along with the row index. It then sets the attachment flag, the read
 * markers, a 30-character summary and the time text. Clicks, deletion and the two getters all
 * branch on mMailType, so they act on whichever kind was shown last. Deleting a mail whose
 * attachments are still untaken goes through a confirmation prompt; the callbacks close that
 * prompt and pass the row to the list.
 */
using UnityEngine;

public class MailListUIMailSysTemplete : MonoBehaviour {

    public MailListUI uiMainUI;
    public UILabel    uiSummary;
    public UILabel    uiRemainTime;
    public GameObject uiTimeTipObj;
    public GameObject uiMailStateRead;
    public GameObject uiMailStateUnRead;
    public GameObject uiAttachFlag;
    public MailListUI uiMailList;

    /// <summary>
    /// Only the field matching mMailType is current; the other may still hold an earlier mail.
    /// </summary>
    SystemCommonMail mSysCommonMail;
    PlayerSystemMail mPlayerSysMail;

    eMailType mMailType;
    int mObjectIndex;

    /// <summary>
    /// This fixed value does not follow mMailType; GetSysCommonMail and GetPlayerSysMail reflect
    /// the kind actually shown.
    /// </summary>
    public eMailType MailType
    {
        get { return eMailType.SysCommon; }
    }
    public void ShowPlayerSysMail(PlayerSystemMail mail, int nObjIndex)
    {
        Clear();
        gameObject.SetActive(true);
        mPlayerSysMail = mail;
        mMailType = eMailType.SysPlayer;
        // The attachment flag shows only while attachments remain untaken.
        if (mail.HaveAttach() && mail.GetMailState() != eMailState.Takeed)
        {
            uiAttachFlag.SetActive(true);
        }
        if (mail.GetMailState() == eMailState.UnRead)
        {
            uiMailStateRead.SetActive(false);
            uiMailStateUnRead.SetActive(true);
        }
        else
        {
            uiMailStateRead.SetActive(true);
            uiMailStateUnRead.SetActive(false);
        }
        int nMaxLenth = 30;
        if (mail.mContent.Length > nMaxLenth)
        {
            uiSummary.text = mail.mContent.Substring(0, nMaxLenth) + "...";
        }
        else
        {
            uiSummary.text = mail.mContent;
        }
        uiRemainTime.gameObject.SetActive(true);
        uiTimeTipObj.SetActive(false);
        if (mMailType == eMailType.SysCommon)
        {
            uiRemainTime.text = uiMainUI.GetMailTimeTips(mSysCommonMail.mMailTime);

        }
        else
        {
            uiRemainTime.text = uiMainUI.GetMailTimeTips(mPlayerSysMail.mMailTime);
        }

        mObjectIndex = nObjIndex;

    }
    public void DelMail()
    {
        if (mMailType == eMailType.SysPlayer)
        {
            if (mPlayerSysMail.HaveAttach() && mPlayerSysMail.GetMailState() != eMailState.Takeed)
            {
                string str=Table<StrDicField>.GetField((int)STRDIC_TYPE.AskDelAttachMail).mStrContent;
                // Untaken attachments route deletion through a prompt that is given this callback;
                // otherwise the callback runs at once with a null object.
                AgainToVerify.ShowVerifyInfo(str, CallBackDelPlayerSys, SettingMgr.PlayFlag.Play_DelMail);
            }
            else
            {
                CallBackDelPlayerSys(null);
            }
        }
        else if (mMailType == eMailType.SysCommon)
        {
            if (mSysCommonMail.HaveAttach() && mSysCommonMail.GetMailState() != eMailState.Takeed)
            {
                AgainToVerify.ShowVerifyInfo(Table<StrDicField>.GetField((int)STRDIC_TYPE.AskDelAttachMail).mStrContent, CallBackDelCommonSys, SettingMgr.PlayFlag.Play_DelMail);
            }
            else
            {
                CallBackDelCommonSys(null);
            }
        }
    }
    /// <summary>
    /// Closes the prompt first, even when called directly with null, then passes the row object,
    /// the mail and the stored index to the list.
    /// </summary>
    public void CallBackDelPlayerSys(GameObject go)
    {
        AgainToVerify.CloseVerifyUI();
        uiMainUI.DelPlayerSysMail(gameObject, mPlayerSysMail, mObjectIndex);
    }
    public void CallBackDelCommonSys(GameObject go)
    {
        AgainToVerify.CloseVerifyUI();
        uiMainUI.DelSysMail(gameObject, mSysCommonMail, mObjectIndex);
    }
    public void ShowCommonSysMail(SystemCommonMail mail, int nObjIndex)
    {
        Clear();
        gameObject.SetActive(true);
        mSysCommonMail = mail;
        mMailType = eMailType.SysCommon;
        if (mail.HaveAttach() && mail.GetMailState() != eMailState.Takeed)
        {
            uiAttachFlag.SetActive(true);
        }
        if (mail.GetMailState() == eMailState.UnRead)
        {
            uiMailStateRead.SetActive(false);
            uiMailStateUnRead.SetActive(true);
        }
        else
        {
            uiMailStateRead.SetActive(true);
            uiMailStateUnRead.SetActive(false);
        }
        int nMaxLenth = 30;
        if (mail.mContent.Length > nMaxLenth)
        {
            uiSummary.text = mail.mContent.Substring(0, nMaxLenth) + "...";
        }
        else
        {
            uiSummary.text = mail.mContent;
        }
        uiRemainTime.gameObject.SetActive(true);
        uiTimeTipObj.SetActive(false);
        if (mMailType == eMailType.SysCommon)
        {
            uiRemainTime.text = uiMainUI.GetMailTimeTips(mSysCommonMail.mMailTime);

        }
        else
        {
            uiRemainTime.text = uiMainUI.GetMailTimeTips(mPlayerSysMail.mMailTime);
        }

        mObjectIndex = nObjIndex;

    }
    /// <summary>
    /// Returns null unless the last shown mail was the common kind, which lets callers tell which
    /// kind the row holds.
    /// </summary>
    public SystemCommonMail GetSysCommonMail()
    {
        if (mMailType == eMailType.SysCommon)
        {
            return mSysCommonMail;
        }
        else
        {
            return null;
        }
    }
    public PlayerSystemMail GetPlayerSysMail()
    {
        if (mMailType == eMailType.SysPlayer)
        {
            return mPlayerSysMail;
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// Any kind other than SysCommon is read as player system mail, and the row object is passed
    /// along with the mail.
    /// </summary>
    void OnClick()
    {
        if (mMailType == eMailType.SysCommon)
        {
            uiMailList.ReadSysCommonMail(mSysCommonMail, gameObject);
        }
        else
        {
            uiMailList.ReadPlayerSysMail(mPlayerSysMail, gameObject);
        }
        
    }
    /// <summary>
    /// Hides the attachment flag and both read markers; the Show methods overwrite the summary and
    /// time text instead.
    /// </summary>
    void Clear()
    {
        uiAttachFlag.SetActive(false);
        uiMailStateRead.SetActive(false);
        uiMailStateUnRead.SetActive(false);
    }
}
