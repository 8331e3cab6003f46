/*
 * Shows one player mail in full. ShowPlayerMail activates the panel, clears the labels, sets the
 * sender id on the add-friend and blacklist buttons, fills in the sender and body, and sets a
 * relation tag. ResponseContent resets the drag panel and raises a flag, because the body label's
 * size changes with its text. The next Update then sizes the label's box collider to match the
 * label's relative size. Reply hands the shown mail to the list's write view, and Close hides this
 * panel and returns to the player mail list.
 */
using UnityEngine;

public class PlayerMailReadUI : MonoBehaviour
{

    public MailListUI uiMainListUI;
    public GameObject uiStranger;
    public UILabel    uiSenderName;
    public UILabel    uiContent;
    public GameObject uiAddFriend;
    public GameObject uiAddBlack;
    PlayerMail mPlayerMail;
    bool mbCalcContent = false;

    #region Mono
	void Start () {
	
	}

    // Update is called once per frame
    void Update()
    {
        if (false == mbCalcContent)
        {
            return;
        }

        // The flag is cleared first, so the collider is resized once per ResponseContent call
        // rather than every frame.
        mbCalcContent = false;

        Vector2 framVector2 = uiContent.relativeSize;
        BoxCollider boxCollider = uiContent.GetComponent<BoxCollider>();
        // Example: a 400x120 label gets center (200, -60) and size (400, 120), covering the area
        // right of and below the label's origin.
        boxCollider.center = new Vector3(framVector2.x / 2f, -(framVector2.y / 2f), 0);
        boxCollider.size = new Vector3(framVector2.x , framVector2.y, 0);
    }
    #endregion
    void ResponseContent()
    {
        mbCalcContent = true;
        UIDragPanelContents contents = uiContent.GetComponent<UIDragPanelContents>();
        if (contents != null && contents.draggablePanel != null)
        {
            contents.draggablePanel.ResetPosition();
        }
    }
    public void ShowPlayerMail(PlayerMail mail)
    {
        gameObject.SetActive(true);
        Clear();
        mPlayerMail = mail;
        ShowPlayerFriend(mail.mSenderGUID);
        uiSenderName.text = mail.mSenderName;
        uiContent.text = mail.mContent;
        ResponseContent();
        string content = string.Empty;
        // Unlike the list row, mail from the player's own id shows no tag text here.
        if ( mail.mSenderGUID == Player.PlayerBase.muGUID)
        {
            content = string.Empty;
        }
        else if (RelationMgr.IsFriend(mail.mSenderGUID))
        {
            content = Table<StrDicField>.GetField((int)STRDIC_TYPE.MailFriend).mStrContent;
            
        }
        else
        {
            content = Table<StrDicField>.GetField((int)STRDIC_TYPE.MailStranger).mStrContent;
                       
        }
        UILabel flabel = uiStranger.GetComponent<UILabel>();
        flabel.text = content; 
    }

    public void Reply()
    {
        uiMainListUI.WriteMailState(mPlayerMail);
    }
    public void Close()
    {
        gameObject.SetActive(false);
        uiMainListUI.ShowPlayerMailList();
    }
    void Clear()
    {
        uiSenderName.text = string.Empty;
        uiContent.text = string.Empty;
    }

    void ShowPlayerFriend(uint nSenderGUID)
    {
        uiAddFriend.GetComponent<AddFriendBtnScript>().PlayerID = nSenderGUID;
        uiAddBlack.GetComponent<AddBlackListBtnScript>().PlayerID = nSenderGUID;
    }
}
