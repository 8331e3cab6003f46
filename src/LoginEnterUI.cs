/*
 * Drives the account panels of the login screen: a sign-in panel, a register panel and a
 * change-password panel, with one of them shown at a time. Enabling the component resets the
 * sign-in panel and wires its buttons, and the register and change-password buttons swap panels
 * and wire their own buttons at that moment. Each OK handler checks the inputs in a fixed order,
 * shows the first failing message through CommonTip and stops; otherwise it sends a request over
 * Player.BillingSession with the password hashed by MD5Password. Every close button hides this
 * whole object and brings back LoginGameState.LoginMainUI.
 */
using System.Text;
using UnityEngine;

public class LoginEnterUI : MonoBehaviour
{
    public GameObject EnterUI;
    public GameObject RegisterUIBtn;
    public GameObject ModifyPasswordUIBtn;
    public GameObject EnterClearBtn;
    public GameObject EnterOkBtn;
    public GameObject EnterCloseBtn;
    public UIInput EnterAccountInput;
    public UIInput EnterPasswordInput;

    public GameObject RegisterUI;
    public GameObject RegisterOkBtn;
    public GameObject RegisterCloseBtn;
    public UIInput RegisterAccountInput;
    public UIInput RegisterPasswordInput;
    public UIInput RegisterConfirmPasswordInput;
    public UIInput RegisterEmailInput;

    public GameObject ModifyPasswordUI;
    public GameObject ModifyPasswordOkBtn;
    public GameObject ModifyPasswordCloseBtn;
    public UIInput ModifyAccountInput;
    public UIInput ModifyOldPasswordInput;
    public UIInput ModifyNewPasswordInput;
    public UIInput ModifyConfirmPasswordInput;

    /// <summary>
    /// Runs each time the object is shown, so the panel always starts fresh: empty fields, the
    /// sign-in panel in front, and the OK button clickable again after an earlier send disabled it.
    /// </summary>
    void OnEnable()
    {
        EnterUI.SetActive(true);
        RegisterUI.SetActive(false);
        ModifyPasswordUI.SetActive(false);

        EnterAccountInput.text = string.Empty;
        EnterPasswordInput.text = string.Empty;
        EnterPasswordInput.label.password = false;
        EnterOkBtn.collider.enabled = true;

        // Assigning onClick replaces any earlier handler, so rewiring on every enable does not
        // stack calls.
        UIEventListener.Get(RegisterUIBtn).onClick = OnRegisterUIBtn;
        UIEventListener.Get(ModifyPasswordUIBtn).onClick = OnModifyPasswordUIBtn;
        UIEventListener.Get(EnterClearBtn).onClick = OnEnterClearBtn;
        UIEventListener.Get(EnterOkBtn).onClick = OnEnterOkBtn;
        UIEventListener.Get(EnterCloseBtn).onClick = OnEnterCloseBtn;
    }

    /// <summary>
    /// Swaps to the register panel and clears its four fields. Its OK button is re-enabled here
    /// because OnRegisterOkBtn disables it after sending.
    /// </summary>
    void OnRegisterUIBtn(GameObject obj)
    {
        EnterUI.SetActive(false);
        RegisterUI.SetActive(true);

        RegisterAccountInput.text = string.Empty;
        RegisterPasswordInput.text = string.Empty;
        RegisterPasswordInput.label.password = false;
        RegisterConfirmPasswordInput.text = string.Empty;
        RegisterConfirmPasswordInput.label.password = false;
        RegisterEmailInput.text = string.Empty;
        RegisterOkBtn.collider.enabled = true;

        UIEventListener.Get(RegisterOkBtn).onClick = OnRegisterOkBtn;
        UIEventListener.Get(RegisterCloseBtn).onClick = OnRegisterCloseBtn;
    }

    /// <summary>
    /// Swaps to the change-password panel and clears its fields. Its OK button is never disabled,
    /// so nothing needs re-enabling here.
    /// </summary>
    void OnModifyPasswordUIBtn(GameObject obj)
    {
        EnterUI.SetActive(false);
        ModifyPasswordUI.SetActive(true);

        ModifyAccountInput.text = string.Empty;
        ModifyOldPasswordInput.text = string.Empty;
        ModifyOldPasswordInput.label.password = false;
        ModifyNewPasswordInput.text = string.Empty;
        ModifyNewPasswordInput.label.password = false;
        ModifyConfirmPasswordInput.text = string.Empty;
        ModifyConfirmPasswordInput.label.password = false;

        UIEventListener.Get(ModifyPasswordOkBtn).onClick = OnModifyPasswordOkBtn;
        UIEventListener.Get(ModifyPasswordCloseBtn).onClick = OnModifyPasswordCloseBtn;
    }

    /// <summary>
    /// Clears only the account field and leaves the password as typed.
    /// </summary>
    void OnEnterClearBtn(GameObject obj)
    {
        EnterAccountInput.text = string.Empty;
    }

    void OnEnterOkBtn(GameObject obj)
    {
        // Checks run in order: empty account, then a password under six characters. The first
        // failure shows its message and nothing is sent. Example: account "bob" with password
        // "abc12" stops at the length check.
        if (string.IsNullOrEmpty(EnterAccountInput.text))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AccountEmpty).mStrContent);
            return;
        }

        if (EnterPasswordInput.text.Length < 6)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.PasswordTooShort).mStrContent);
            return;
        }

        // Disabling the pressed button blocks a second send. It becomes clickable again only when
        // OnEnable runs.
        obj.collider.enabled = false;
        // Only the hash of the password is sent. The device ID goes along as UTF-8 bytes.
        Player.SendMessage(new CBReqAuth()
        {
            LoginType = CBReqAuth.ReqType.USER_AUTH_LOGIN,
            Account = EnterAccountInput.text,
            Password = MD5Password.Generate(EnterPasswordInput.text),
            Entry = 1,
            DeviceID = System.Text.Encoding.UTF8.GetBytes(Game.DeviceID)
        }, Player.BillingSession);
    }

    /// <summary>Keeps the account that has just signed in (from the sign-in or the register panel).</summary>
    public void SaveAccount()
    {
        // The visible panel decides the source. While RegisterUI is active the register fields are
        // stored; otherwise the sign-in fields are stored. Visitor is set to 0 alongside.
        bool register = RegisterUI.activeSelf;
        PlayerPrefs.SetString("Account", register ? RegisterAccountInput.text : EnterAccountInput.text);
        PlayerPrefs.SetString("Password", register ? RegisterPasswordInput.text : EnterPasswordInput.text);
        PlayerPrefs.SetInt("Visitor", 0);
    }

    void OnEnterCloseBtn(GameObject obj)
    {
        gameObject.SetActive(false);
        LoginGameState.LoginMainUI.SetActive(true);
    }

    void OnRegisterOkBtn(GameObject obj)
    {
        // Validation order: empty account, password under six characters, confirmation mismatch,
        // non-ASCII in account or password, then the e-mail format. The e-mail is checked only
        // when one was typed; an empty e-mail field is sent as it is.
        if (string.IsNullOrEmpty(RegisterAccountInput.text))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AccountEmpty).mStrContent);
            return;
        }

        if (RegisterPasswordInput.text.Length < 6)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.PasswordTooShort).mStrContent);
            return;
        }

        if (RegisterPasswordInput.text != RegisterConfirmPasswordInput.text)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.PasswordDiff).mStrContent);
            return;
        }

        if (!CheckAccPassFormat(RegisterAccountInput.text) || !CheckAccPassFormat(RegisterPasswordInput.text))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AccPassFormatError).mStrContent);
            return;
        }

        if (!string.IsNullOrEmpty(RegisterEmailInput.text))
        {
            if (!CheckEmailFormat(RegisterEmailInput.text))
            {
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.EmailFormatError).mStrContent);
                return;
            }
        }

        // Set before sending, as with the sign-in button, so repeated taps send a single
        // registration.
        obj.collider.enabled = false;
        Player.SendMessage(new CBRetAccountReg()
        {
            Account = RegisterAccountInput.text,
            Password = MD5Password.Generate(RegisterPasswordInput.text),
            Email = RegisterEmailInput.text
        }, Player.BillingSession);

        PlatformUtil.TrackEventWithLabel("Account", "Register");
    }

    void OnRegisterCloseBtn(GameObject obj)
    {
        gameObject.SetActive(false);
        LoginGameState.LoginMainUI.SetActive(true);
    }

    void OnModifyPasswordOkBtn(GameObject obj)
    {
        // Both old and new passwords need six or more characters. The new one must equal its
        // confirmation and differ from the old one, and all three fields must be ASCII. Example:
        // old "abc123" and new "abc123" pass the length and confirmation checks but stop at the
        // same-password check.
        if (string.IsNullOrEmpty(ModifyAccountInput.text))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AccountEmpty).mStrContent);
            return;
        }

        if (ModifyOldPasswordInput.text.Length < 6 || ModifyNewPasswordInput.text.Length < 6)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.PasswordTooShort).mStrContent);
            return;
        }

        if (ModifyNewPasswordInput.text != ModifyConfirmPasswordInput.text)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.PasswordDiff).mStrContent);
            return;
        }

        if (ModifyOldPasswordInput.text == ModifyNewPasswordInput.text)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.PassworkSame).mStrContent);
            return;
        }

        if (!CheckAccPassFormat(ModifyAccountInput.text) ||
            !CheckAccPassFormat(ModifyOldPasswordInput.text) ||
            !CheckAccPassFormat(ModifyNewPasswordInput.text))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AccPassFormatError).mStrContent);
            return;
        }

        // The account cannot change here: the same typed account goes into both NewAccount and
        // OldAccount, and both passwords are sent hashed.
        Player.SendMessage(new CBReqAccountModify()
        {
            Type = CBReqAccountModify.ReqType.REQ_PasswordModify,
            NewAccount = ModifyAccountInput.text,
            NewPassword = MD5Password.Generate(ModifyNewPasswordInput.text),
            OldAccount = ModifyAccountInput.text,
            OldPassword = MD5Password.Generate(ModifyOldPasswordInput.text)
        }, Player.BillingSession);

        PlatformUtil.TrackEventWithLabel("Account", "ModifyPass");
    }

    void OnModifyPasswordCloseBtn(GameObject obj)
    {
        gameObject.SetActive(false);
        LoginGameState.LoginMainUI.SetActive(true);
    }

    /// <summary>
    /// Accepts a string only when every char has a code of 127 or lower, that is, plain ASCII. An
    /// empty string passes. Example: "user1" returns true, while "usér" returns false at the 'é'.
    /// </summary>
    bool CheckAccPassFormat(string accpass)
    {
        for (int i = 0; i < accpass.Length; i++)
        {
            if (accpass[i] > 127)
            {
                return false;
            }
        }
        return true;
    }

    bool CheckEmailFormat(string email)
    {
        bool bound_first = false;
        bool bound_second = false;
        for (int i = 0; i < email.Length; i++)
        {
            if (email[i] > 127)
            {
                break;
            }
            if (email[i] == '@')
            {
                if (bound_first)
                {
                    break;
                }
                if (i == 0)
                {
                    break;
                }
                else
                {
                    bound_first = true;
                }
            }
            if (email[i] == '.')
            {
                if (bound_second)
                {
                    break;
                }
                if (!bound_first)
                {
                    break;
                }
                else if (email[i - 1] == '@')
                {
                    break;
                }
                else
                {
                    bound_second = true;
                }
            }
        }
        return bound_first && bound_second;
    }
}
