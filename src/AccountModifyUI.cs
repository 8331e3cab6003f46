/*
 * Validates the account-binding form and, if every check passes, sends an account-bind request
 * over the billing session. Start wires the three buttons. OnOK runs its checks in a fixed order,
 * stops at the first failure and shows the matching tip text. The old credentials come from the
 * PlayerPrefs keys "Account" and "Password", and both passwords are sent as MD5Password output
 * rather than as typed. OnEnable and OnDisable wrap the screen's active lifetime with the paired
 * GameInputEx calls.
 */
using System;
using System.Text;

public class AccountModifyUI : UnityEngine.MonoBehaviour 
{
    public UnityEngine.GameObject BackBtn;
    public UnityEngine.GameObject OKBtn;

    public UIInput AccountInput;
    public UIInput PasswordInput;
    public UIInput AgainPasswordInput;
    public UIInput EmailInput;
    public UnityEngine.GameObject btnReturnSetUI;
	
	void Start () 
	{
        UIEventListener.Get(BackBtn).onClick = OnBack;
        UIEventListener.Get(OKBtn).onClick = OnOK;
        UIEventListener.Get(btnReturnSetUI).onClick = OnClkBtnReturnSetUI;
	}
    //返回
    void OnBack(UnityEngine.GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.AccountModifyUI);
    }
    //设置页返回按钮
    void OnClkBtnReturnSetUI(UnityEngine.GameObject obj)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.SetUI);
        UIMgr.GetInstence().HideUI(PathConfig.AccountModifyUI);
    }

    //账号邦定
    void OnOK(UnityEngine.GameObject obj)
    {
        if (string.IsNullOrEmpty(AccountInput.text))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AccountEmpty).mStrContent);
            return;
        }
        // Both entries must reach six characters before they are compared, so a short mismatched
        // pair shows the length tip, not the mismatch tip.
        if (PasswordInput.text.Length < 6 || AgainPasswordInput.text.Length < 6)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.PasswordTooShort).mStrContent);
            return;
        }
        if (PasswordInput.text != AgainPasswordInput.text)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.PasswordDiff).mStrContent);
            return;
        }
        // This runs after the length and match checks, so only a password of six or more matching
        // characters that contains non-ASCII characters reaches this branch.
        if (!CheckAccPassFormat(AccountInput.text) || !CheckAccPassFormat(PasswordInput.text))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AccPassFormatError).mStrContent);//非法格式
            return;
        }

        // Email is optional. An empty field skips the format check and is sent as an empty string.
        if (!string.IsNullOrEmpty(EmailInput.text))
        {
            if (!CheckEmailFormat(EmailInput.text))
            {//邮箱格式错误
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.EmailFormatError).mStrContent);//邮箱格式错误
                return;
            }
        }

        // Disabling the clicked button's collider stops further taps from sending duplicate
        // requests. This class never turns it back on.
        obj.collider.enabled = false;
        CBReqAccountModify msg = new CBReqAccountModify();
        msg.Type = CBReqAccountModify.ReqType.REQ_AccountBind;
        msg.NewAccount = AccountInput.text;
        msg.NewPassword = MD5Password.Generate(PasswordInput.text);
        msg.OldAccount = UnityEngine.PlayerPrefs.GetString("Account");
        msg.OldPassword = MD5Password.Generate(UnityEngine.PlayerPrefs.GetString("Password"));
        msg.Email = EmailInput.text;   
     
        Player.SendMessage(msg, Player.BillingSession);

        PlatformUtil.TrackEventWithLabel("Account", "GameBind");
    }

    private void OnEnable()
    {
        GameInputEx.HoldListener();
    }

    private void OnDisable()
    {
        GameInputEx.RecoverListener();
    }

    /// <summary>
    /// Accepts only characters with codes 0 to 127. An empty string passes.
    /// </summary>
    private bool CheckAccPassFormat(string accpass)
    {
        for(int i = 0; i < accpass.Length; i ++)
        {
            if(accpass[i] > 127)
            {
                return false;
            }
        }
        return true;
    }

    private bool CheckEmailFormat(string email)
    {
        bool have_at = false;
        bool have_dot = false;
        for (int i = 0; i < email.Length; i++)
        {
            if (email[i] > 127)
            {
                break;
            }
            if (email[i] == '@')
            {
                if (have_at)
                {
                    break;
                }
                if (i == 0)
                {
                    break;
                }
                have_at = true;
            }
            if (email[i] == '.')
            {
                if(have_dot)
                {
                    break;
                }
                if (!have_at)
                {
                    break;
                }
                if (email[i - 1] == '@')
                {
                    break;
                }
                have_dot = true;
            }
        }

        return have_at && have_dot;
    }
}
