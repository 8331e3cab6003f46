/*
 * Lets the player enter and submit the number of the player who invited them, at most once. Start
 * wires the three buttons, holds the input listener and calls Init, which disables the OK button
 * when the invite parameter is already set. OnOk validates the entry, shows a waiting indicator
 * and sends a Type 0 CGInviteNum. bOnClickOk then blocks further sends until SetOnClickOk clears
 * it. The static mOpenType decides whether Return reopens the settings UI, and both exit paths
 * reset it to 0.
 */
using UnityEngine;

public class InviteNumExUI : MonoBehaviour
{


    //  邀请码
    public UILabel      mTipsLabel       = null;                    //  标签
    public UIInput      mNumInput        = null;                    //  邀请码
    public GameObject   mExitBtn         = null;                    //  退出
    public GameObject   mOKBtn           = null;                    //  OK
    /// <summary>
    /// Set once a request is sent, so repeated OK taps send nothing until SetOnClickOk(false)
    /// clears it.
    /// </summary>
    bool                bOnClickOk       = false;

    /// <summary>
    /// Static, so it outlives the panel. Zero means the Return button reopens SetUI on close.
    /// </summary>
    public static byte mOpenType = 0;

    public GameObject objBtnReturn;
    void Start()
    {
        UIEventListener.Get(mExitBtn).onClick = OnExit;
        UIEventListener.Get(mOKBtn).onClick = OnOk;
        UIEventListener.Get(objBtnReturn).onClick += OnClkReturn;
        // Held here and released on both exit paths, OnExit and OnClkReturn.
        GameInputEx.HoldListener();
        Init();
    }
    void OnExit(GameObject obj)
    {
        mOpenType = 0;
        GameInputEx.RecoverListener();
        UIMgr.GetInstence().HideUI(PathConfig.InviteNumExPath);
    }
    private void OnClkReturn(GameObject obj)
    {
        if (mOpenType == 0)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.SetUI);
        }
        GameInputEx.RecoverListener();
        UIMgr.GetInstence().HideUI(PathConfig.InviteNumExPath);
        mOpenType = 0;
    }

    //  点击OK
    void OnOk(GameObject obj) 
    {
        if (bOnClickOk || string.IsNullOrEmpty(mNumInput.text))
        {
            return;
        }

        // A nonzero stored invite number means one is already bound, so a second submit is refused
        // with a tip.
        if (Player.PlayerBase.GetPlayerParam(GameMD.MD_INVITE_NUM.mIndex, GameMD.MD_INVITE_NUM.mStart, GameMD.MD_INVITE_NUM.mLen) != 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.InviteActive).mStrContent);
            return;
        }


        int    nNum = 0;
        try
        {
            // int.Parse throws on non-digits or on values beyond int range, and the catch turns
            // that into -1. For example, "12a" becomes -1 and is rejected below.
            nNum = int.Parse(mNumInput.text);
        }
        catch (System.Exception)
        {
            nNum = -1;
        }

        // Negative numbers and the player's own GUID are refused.
        if (nNum < 0 || Player.PlayerBase.muGUID == nNum)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.InviteNumError).mStrContent);
            return;
        }
        bOnClickOk = true;
        WaitUpdate.ShowWaitUpdate(Table<StrDicField>.GetField((int)STRDIC_TYPE.RequireData).mStrContent, 0, false, WaitUpdateType.Normal);
        // nNum is at least 0 here, so the uint cast keeps its value.
        Player.SendMessage(new CGInviteNum { Type = 0, GUID = (uint)nNum }, Player.GameSession); 

    }

    public void Init()
    {
        string str = string.Empty;
        uint inviteNum = (uint)Player.PlayerBase.GetPlayerParam(GameMD.MD_INVITE_NUM.mIndex, GameMD.MD_INVITE_NUM.mStart, GameMD.MD_INVITE_NUM.mLen);
        
        if (inviteNum != 0)
        {
            mOKBtn.collider.enabled = false;
            UISprite[] uiSprs = mOKBtn.GetComponentsInChildren<UISprite>();
            foreach (UISprite uiSpr in uiSprs)
            {
                // Zeroes only the red channel of each child sprite and keeps green, blue and
                // alpha.
                uiSpr.color = new Color(0, uiSpr.color.g, uiSpr.color.b, uiSpr.color.a);
            }
            str = Table<StrDicField>.GetField((int)STRDIC_TYPE.HaveInviteNumTips).mStrContent;
            // The stored number fills the tip string's format placeholder.
            str = string.Format(str, inviteNum.ToString());
        }
        else
        {
            str = Table<StrDicField>.GetField((int)STRDIC_TYPE.NotInviteNumTips).mStrContent;
        }
        
        mTipsLabel.text = str;
    }

    public void SetOnClickOk(bool bClick)
    {
        bOnClickOk = bClick;
    }
}
