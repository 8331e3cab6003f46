/*
 * Shows the player's profile panel: name, level, own GUID as invite number, saved account, a
 * gender sprite and an editable signature. When GoToDestination.mUIFlag is above zero, Start skips
 * Init, hides the user info and opens the top-level ranking panel straight away. Otherwise Init
 * fills the profile. Start holds the input listener, and OnExit releases it. OnNum opens a child
 * panel that shows the invite number. OnChangeTips validates a new signature and sends it as a
 * Type 1 CGInviteNum, throttled by the static mChangeCurTime.
 */
using System; 
using UnityEngine;

public class InviteNumUI : MonoBehaviour
{
    // 角色
    public UILabel mNameLabel;
    public UILabel mLevelLabel;
    public UILabel mMailLabel;
    public UILabel mNumLable;
    public UISprite mManRoleSprite;
    public UISprite mWoManRoleSprite;
    public GameObject mNumObj;
    public GameObject mExitObj;
    public GameObject mChildUIObj;
    public GameObject mChildOKObj;
    public GameObject mChildExitObj;
    public UILabel mChilcNumLabel;
    public UILabel mChildTips;
    public UILabel mLyTips;
    public UILabel mSysLyTips;
    public GameObject mInputBtn;

    /// <summary>
    /// Minimum gap between signature sends, in the units returned by Player.GetCurServerTime.
    /// </summary>
    public int mChangeTipsTime = 10;
    public GameObject mChangeTipsBtn;

    //  最高排行
    public GameObject TopLvBtn;
    public GameObject TolLvLabel;
    public GameObject TopLvUI;

    public GameObject uiUserInfo;

    /// <summary>
    /// Static, so the send cooldown survives closing and reopening the panel.
    /// </summary>
    static uint mChangeCurTime = 0;

	// Use this for initialization
	void Start () {

        UIEventListener.Get(mExitObj).onClick = OnExit;
        UIEventListener.Get(mNumObj).onClick = OnNum;
        UIEventListener.Get(mChildOKObj).onClick = OnChildExit;
        UIEventListener.Get(mChildExitObj).onClick = OnChildExit;

        UIEventListener.Get(mChangeTipsBtn).onClick = OnChangeTips;
        UIEventListener.Get(mInputBtn).onClick = OnClickInPut;

        UIEventListener.Get(TopLvBtn).onClick = OnTopLvBtn;
        UIEventListener.Get(mChildUIObj).onClick = OnChildExit;

        // On this path Init is never called, so the profile labels keep their prefab values.
        if ( GoToDestination.mUIFlag > 0 )
        {
            uiUserInfo.SetActive( false );
            OnTopLvBtn(null);
        }
        else
        {
            uiUserInfo.SetActive( true );
            Init();
        }

        //  注册监听
        GameInputEx.HoldListener();
	}

    //  排行
    void OnTopLvBtn ( GameObject go )
    {
        TopLvUI.SetActive(true);
    }

    void OnClickInPut(GameObject obj)
    {
        mSysLyTips.gameObject.SetActive(false);
        // The change button appears only after the input is clicked. A successful send hides it
        // again.
        mChangeTipsBtn.SetActive(true);
    }

    void OnChangeTips(GameObject obj)
    {
        // An unchanged signature sends nothing and shows no tip.
        if (Player.PlayerBase.mszInfoTips == mLyTips.text)
        {
            return;
        }
        // Texts of 45 characters or more are refused, so at most 44 are accepted.
        if (mLyTips.text.Length >= 45)
        {
            string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.StrLengthError).mStrContent;
            CommonTip.PushMsg(str);
                return;
            }

        if (!SensitiveStrHelp.CheckStr(mLyTips.text))
        {
            string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.SensitiveName).mStrContent;
            CommonTip.PushMsg(str);
            return;
        }

        uint addOpenSysTime = Player.GetCurServerTime();
        // The sum is widened to long so it cannot wrap as a uint would. For example, with the last
        // send at 1000 and a gap of 10, any time before 1010 is refused.
        if ((long)addOpenSysTime < (long)mChangeCurTime + (long)mChangeTipsTime )
        {
            string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.ApmHotHigt).mStrContent;
            CommonTip.PushMsg(str);
            return;
        }
        // The cooldown starts only after every check has passed.
        mChangeCurTime = addOpenSysTime ;
        // The local copy is updated before sending, so Init shows the new text the next time it
        // runs.
        Player.PlayerBase.mszInfoTips = mLyTips.text;
        Player.SendMessage(new CGInviteNum { Type = 1, Tips = mLyTips.text }, Player.GameSession);
        CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.ModifySignOK).mStrContent);
        mChangeTipsBtn.SetActive(false);
    }

    void OnExit(GameObject obj)
    {
        GameInputEx.RecoverListener();
        UIMgr.GetInstence().HideUI(PathConfig.InviteNumPath);
    }
    void OnNum(GameObject obj)
    {
        // The child panel's texts are filled only when it opens, not on repeated taps while it is
        // shown.
        if (!mChildUIObj.activeSelf)
        {
            mChildUIObj.SetActive(true);
            string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.InviteNum).mStrContent;
            str = string.Format(str, Player.PlayerBase.muGUID.ToString());
            mChilcNumLabel.text = str;
            str = Table<StrDicField>.GetField((int)STRDIC_TYPE.InviteNumTips).mStrContent;
            mChildTips.text = str;
        }
    }
    void OnChildExit(GameObject obj)
    {
        mChildUIObj.SetActive(false);
    }

    void Init()
    {
        mNameLabel.text = Player.PlayerBase.mszName;
        mLevelLabel.text = Player.PlayerBase.muLevel.ToString();
        mNumLable.text = Player.PlayerBase.muGUID.ToString();
        mLyTips.text = Player.PlayerBase.mszInfoTips;
        if (!string.IsNullOrEmpty(mLyTips.text))
        {
            mSysLyTips.gameObject.SetActive(false);
        }
        // A nonzero Visitor flag hides the saved account name.
        string str = PlayerPrefs.GetString("Account");
        if (PlayerPrefs.GetInt("Visitor") != 0)
        {
            str = string.Empty;
        }
        mMailLabel.text = str;

        // Head ID 1 shows the male sprite and any other value shows the female one. Neither sprite
        // is turned off here.
        if (Player.PlayerBase.mHeadID == 1)
        {
            mManRoleSprite.gameObject.SetActive(true);
        }
        else
        {
            mWoManRoleSprite.gameObject.SetActive(true);
        }

        bool serverIsCan = ServerActOpen.IsOpen(ServerActOpenType.SERVER_ACTOPEN_LVMAXFUN);
        int playerLv = Player.PlayerBase.muLevel;
        int minPlayerLv = (int)GameConfigField.GetValue(GameConfigKeys.ExpShopLevel);
        bool playerIsCan = playerLv >= minPlayerLv;
        // The ranking button and label need both the server feature switch and a level at or above
        // the ExpShopLevel config value.
        bool buttonIsCan = serverIsCan && playerIsCan;
        TopLvBtn.SetActive( buttonIsCan );
        TolLvLabel.SetActive(buttonIsCan);
    }
}
