/*
 * Drives the mail-composing window. Start fetches the MailWriteCmd passed as argument 0 when the
 * prefab was shown and hands it to ShowWrite. ShowWrite checks the recipient, resets the fields,
 * shows a stranger notice for non-friends, binds the friend and blacklist buttons to the
 * recipient, then calls the command's OpenMail. SendMail builds a CGMail from the filtered text,
 * sends it, plays feedback, then calls the command's Send before closing. CancelMail and Back hide
 * the window and call Cancel. All these paths share the stored command, so a ShowWrite call must
 * have passed its checks first.
 */
using UnityEngine;

// 邮件发送界面的控制
public class MailWriteUI:MonoBehaviour
{
    /************************************************************************/
    /*  控制对象属性                                                                    */
    /************************************************************************/
    // 邮件标题
    public UILabel uiTitle;
    // 自己的写的东西
    public UIInput uiContent;
    //陌生人
    public GameObject uiStranger;
    public GameObject uiAddFriend;
    public GameObject uiAddBlack;

    /// <summary>
    /// 发送指令
    /// </summary>
    private MailWriteCmd mWirteCmd;

    /************************************************************************/
    /* interface 接口                                                                     */
    /************************************************************************/
    public void ShowWrite(MailWriteCmd cmd)
	{
        if(cmd == null)
        {
            Debug.LogError ("[MailWriteUI][ShowWrite] cmd is null");
            return;
        }

        // A recipient id of zero is rejected before the window opens.
        if (cmd.mTargetGUID == 0)
        {
            Debug.LogError("[MailWriteUI][ShowWrite] cmd guid is null");
            return;
        }

        // Mail addressed to the local player is refused, and the window stays closed.
        if(cmd.mTargetGUID == Player.PlayerBase.muGUID)
        {
            Debug.LogError("[MailWriteUI][ShowWrite] cmd guid is self");
            return;
        }

        //打开当前界面
        gameObject.SetActive (true);

        mWirteCmd = cmd;

        // 刷新所有
        uiTitle.text = cmd.mDefalutTitle;
        uiContent.text = string.Empty;

        //非好友时显示陌生人提示
        if (!RelationMgr.IsFriend(cmd.mTargetGUID))
        {
            uiStranger.SetActive(true);

            // The notice text comes from the string table rather than from the prefab's label.
            string StrangerContent = Table<StrDicField>.GetField((int)STRDIC_TYPE.MailStranger).mStrContent;

            UILabel label = uiStranger.GetComponent<UILabel>();
            label.text = StrangerContent;
        }
        else
        {
            uiStranger.SetActive(false);
        }

        // The friend and blacklist buttons act on the recipient, not on the local player.
        ShowPlayerFriend(cmd.mTargetGUID);

        // The command hook runs after the window is active and filled.
        cmd.OpenMail();
	}
    
    /// <summary>
    /// 发送邮件
    /// </summary>
    public void SendMail()
    {
        // Only an exactly empty string is rejected, so whitespace-only text is still sent.
        if (uiContent.text == string.Empty) // 判定是否没有输入邮件
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MailIsEmpty).mStrContent);
            return;
        }
        
        // 替换敏感词
        string szFgString = SensitiveStrHelp.ReplaceSensitiveStr(uiContent.text); 
        
        CGMail proto = new CGMail();
        proto.mSendType = 0;
        // The recipient comes from the command stored by ShowWrite.
        proto.mMailWrite.mTargetGUID = mWirteCmd.mTargetGUID;
        proto.mMailWrite.mContent = szFgString;
        
        Player.SendMessage(proto);

        // The success tip and sound follow directly after the send call.
        CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.SendMailSuccess).mStrContent);
        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.smail_Send;
        PlayNormalSound.sui_AudioSource.audio.Play();

        // The command's Send runs before Close hides the prefab.
        mWirteCmd.Send();
        Close();
    }

    public void CancelMail()
    {	
        // 释放当前操控界面
        gameObject.SetActive(false);

        // Deactivating the object also triggers OnDisable, which restores input and calls Close.
        mWirteCmd.Cancel();
    }

    public void Back()
    {
        gameObject.SetActive(false);

        // Behaves the same as CancelMail.
        mWirteCmd.Cancel();
    }

    /// <summary>
    /// 清空邮件内容
    /// </summary>
    public void ClearMail()
    {
        uiContent.text = string.Empty;
    }

    /// <summary>
    /// 邮件换行
    /// </summary>
    public void AddReturn()
    {
        uiContent.text += "\n";
    }

    public void Close()
    {
        // Hides the window through UIMgr by prefab path. It is reached from SendMail, from the
        // close button and from OnDisable.
        UIMgr.GetInstence().HideUI(PathConfig.MailWritePrefab);
    }

    private void ShowPlayerFriend(uint nSenderGUID)
    {
        // Both objects must carry AddFriendBtnScript and AddBlackListBtnScript respectively, or
        // GetComponent returns null here.
        uiAddFriend.GetComponent<AddFriendBtnScript>().PlayerID = nSenderGUID;
        uiAddBlack.GetComponent<AddBlackListBtnScript>().PlayerID = nSenderGUID;
    }

    /************************************************************************/
    /* 生命周期                                                                      */
    /************************************************************************/
    void OnDisable()
    {                     
        // Releases the input hold taken in OnEnable, so the two calls stay paired.
        GameInputEx.RecoverListener();
        Close();
    }

    void OnEnable()
    {
        GameInputEx.HoldListener();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Start()
    {        
        // Argument 0 is whatever was passed when the prefab was shown. A null or invalid command
        // is only logged by ShowWrite.
        MailWriteCmd writeCmd = UIMgr.GetInstence().GetUIArg<MailWriteCmd>(PathConfig.MailWritePrefab, 0);
        ShowWrite(writeCmd);
    }
}
