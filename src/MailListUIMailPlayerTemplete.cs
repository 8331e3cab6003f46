/*
 * Fills one row of the player-mail list. Show resets the flags, stores the mail and its row index,
 * and sets the sender, a relation tag, the read state, a shortened summary and a time text taken
 * from the list. Clicking the row marks it read on screen and hands the mail to the list for
 * reading. DelMail passes the row, the mail and the stored index back to the list for deletion.
 * Show must run before any click or delete, since both use the stored mail.
 */
using UnityEngine;

public class MailListUIMailPlayerTemplete : MonoBehaviour {
    public MailListUI uiMainUI;
    public UILabel    uiTitle;
    public UILabel    uiSummary;
    public GameObject uiTimeTipObj;
    public UILabel    uiRemainTime;
    public GameObject uiMailStateRead;
    public GameObject uiMailStateUnRead;
    public GameObject uiStrangerFlag;
    /// <summary>
    /// Clicks go to uiMailList, while time text and deletion go to uiMainUI, so both must be
    /// assigned.
    /// </summary>
    public MailListUI uiMailList;

    private PlayerMail mCurMail;

    private int mObjIndex;

    /// <summary>
    /// Always reports player mail, whatever was shown.
    /// </summary>
    public eMailType MailType
    {
        get { return eMailType.Player; }
    }
    void OnClick()
    {
        SetReadState();
        uiMailList.ReadPlayerMail(mCurMail);
    }
    public void Show(PlayerMail mail, int nObjIndex)
    {
        gameObject.SetActive(true);
        Clear();
        mCurMail = mail;
        uiTitle.text = mail.mSenderName;
        bool isFriend = RelationMgr.IsFriend(mail.mSenderGUID);
        // The tag shows only for non-friends; mail from the player's own id gets the friend text,
        // and any other sender gets the stranger text.
        if (isFriend == false)
        {
            uiStrangerFlag.SetActive(true);
            string content = string.Empty;
            if (mail.mSenderGUID == Player.PlayerBase.muGUID)
            {
                content = Table<StrDicField>.GetField((int)STRDIC_TYPE.MailFriend).mStrContent;

            }
            else
            {
                content = Table<StrDicField>.GetField((int)STRDIC_TYPE.MailStranger).mStrContent;
                               
            }
            UILabel flabel = uiStrangerFlag.GetComponent<UILabel>();
            flabel.text = content;
        }
        else
        {
            uiStrangerFlag.SetActive(false);
        }

        // Any other state leaves both read markers hidden by Clear.
        switch (mail.GetMailState())
        {
            case eMailState.UnRead:
                uiMailStateRead.SetActive(false);
                uiMailStateUnRead.SetActive(true);
                break;
            case eMailState.Deleted:
            case eMailState.Readed:
                uiMailStateRead.SetActive(true);
                uiMailStateUnRead.SetActive(false);
                break;
        }
        // Example: a 45-character body shows its first 30 characters plus an ellipsis, while a
        // body of 30 or fewer is shown whole.
        int nMaxLenth = 30;
        if (mail.mContent.Length > nMaxLenth )
        {
            uiSummary.text = mail.mContent.Substring(0, nMaxLenth ) + "...";
        }
        else
        {
            uiSummary.text = mail.mContent;
        }
        
        uiRemainTime.gameObject.SetActive(true);
        uiTimeTipObj.SetActive(false);
        uiRemainTime.text = uiMainUI.GetMailTimeTips(mCurMail.mMailTime);

        mObjIndex = nObjIndex;

    }
    public PlayerMail GetMail()
    {
        return mCurMail;
    }
    public void DelMail()
    {
        uiMainUI.DelPlayerMail(gameObject, mCurMail, mObjIndex);
    }
    void Clear()
    {
        uiStrangerFlag.SetActive(false);
        uiMailStateRead.SetActive(false);
        uiMailStateUnRead.SetActive(false);
    }
    void SetReadState()
    {
        uiMailStateRead.SetActive(true);
        uiMailStateUnRead.SetActive(false);
    }
}
