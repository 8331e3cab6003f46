/*
 * Hosts a two-tab rewards window: daily sign-in and new-server awards. It picks the first tab from
 * the UI argument and switches panels when a tab is clicked. Opening the sign-in tab for the first
 * time fills the sign-in grid and starts a sprite load, and tab clicks are ignored until that load
 * reports back. It holds the game input listener while shown, unless it was opened over another
 * screen.
 */
using UnityEngine;

public class SigninMain : MonoBehaviour
{
    public SigninUI signinui;

    public GameObject ExitBtn;

    public GameObject ExitBtn1;

    public GameObject[] objTabBtn;

    public GameObject[] objTabPanel;

    public GameObject[] objFlags;

    /// <summary>
    /// Enum values double as indexes into objTabBtn and objTabPanel.
    /// </summary>
    private TabType mCurType;

    /// <summary>
    /// Set after the first fill of the sign-in tab, so Flush fills the grid and loads sprites only
    /// once per instance.
    /// </summary>
    private bool mbSignLoad;

    private bool mbLowLayer;

    /// <summary>
    /// False between LoadRes and its callback; OnClkTabBtn ignores clicks during that time.
    /// </summary>
    private bool mbLoadOk = true;

    public static bool bFirstEnter = false;

    private void Start()
    {
        UIEventListener.Get(this.ExitBtn).onClick = new UIEventListener.VoidDelegate(this.OnExitBtnClick);
        UIEventListener.Get(this.ExitBtn1).onClick = new UIEventListener.VoidDelegate(this.OnExitBtnClick);
        PresentType presentType = (PresentType)UIMgr.GetInstence().GetUIArg<int>(PathConfig.SigninUIPath, 0);
        // Any other present type keeps the default eSign tab.
        switch (presentType)
        {
            case PresentType.NewServer:
                this.mCurType = TabType.eNewServer;
                break;
            case PresentType.LoginSing:
                this.mCurType = TabType.eSign;
                break;
        }
        this.OnClkTabBtn(this.objTabBtn[(int)this.mCurType]);
    }

    private void OnDestroy()
    {
        UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
        UIMgr.GetInstence().HideUI(PathConfig.EquipToolTipDir);
    }

    public void OnEnable()
    {
        // Set when this screen opens over another one, so that the input listener is left for the
        // lower screen to hold and restore.
        this.mbLowLayer = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.SigninUIPath, 1);
        if (!this.mbLowLayer)
        {
            GameInputEx.HoldListener();
        }
    }

    private void OnDisable()
    {
        if (!this.mbLowLayer)
        {
            GameInputEx.RecoverListener();
        }
    }

    private void RefreshTabBtnState()
    {
        this.objTabBtn[(int)TabType.eNewServer].SetActive(!Singleton<NewServerAwardLogic>.Instance().IsClose());
    }

    private void OnClkTabBtn(GameObject obj)
    {
        if (!this.mbLoadOk)
        {
            return;
        }
        int i;
        // If obj is not found, i ends at Length, every panel is hidden and mCurType stays
        // unchanged.
        for (i = 0; i < this.objTabBtn.Length; i++)
        {
            if (this.objTabBtn[i] == obj)
            {
                this.mCurType = (TabType)i;
                break;
            }
        }
        // The bound comes from objTabBtn but indexes objTabPanel, so there must be at least as
        // many panels as buttons.
        for (int j = 0; j < this.objTabBtn.Length; j++)
        {
            this.objTabPanel[j].SetActive(j == i);
        }
        if (this.mCurType == TabType.eSign)
        {
            this.Flush();
        }
    }

    public void RefreshFlag()
    {
        MDInfo signinDate = GameMD.MD_SIGNIN_DATE;
        int dayCount = GameTool.GetDayCount(Player.GetCurServerTime());
        int lastSignDay = Player.PlayerBase.GetPlayerParam(signinDate.mIndex, signinDate.mStart, signinDate.mLen);
        int vipReward = Player.PlayerBase.GetPlayerParam(GameMD.MD_VIP_REWARD);
        // Sign-in is pending when the last signed day is before today or the VIP bonus flag is 1.
        // Sign-in wins over new-server awards, and if neither applies mCurType is left as it was.
        // Only the field is set; no panel is switched.
        bool signPending = lastSignDay < dayCount || vipReward == 1;
        bool newServerAwardReady = Singleton<NewServerAwardLogic>.Instance().GetAwardNumByType(NewServerAwardLogic.AwardState.eCanGet) > 0;
        if (signPending)
        {
            this.mCurType = TabType.eSign;
            return;
        }
        if (newServerAwardReady)
        {
            this.mCurType = TabType.eNewServer;
            return;
        }
    }

    private void OnExitBtnClick(GameObject go)
    {
        // Listeners are told to update before the window hides.
        EventMgr.FireEvent(EventEnum.OnPresentUpdate, new object[0]);
        UIMgr.GetInstence().HideUI(PathConfig.SigninUIPath);
    }

    public void Flush()
    {
        if (!this.mbSignLoad)
        {
            this.signinui.Flush();
            this.LoadRes();
            this.mbSignLoad = true;
        }
    }

    public void LoadRes()
    {
        UIResHelper.LoadSpriteRes(PathConfig.SigninUIPath, new PanelLoader.OnCallback(this.OnLoadResOk));
        this.mbLoadOk = false;
    }

    private void OnLoadResOk()
    {
        this.mbLoadOk = true;
    }

    public void FlushInfo()
    {
        // Called by a slot after a claim.
        this.RefreshFlag();
        this.signinui.FlushTimes();
    }

    private enum TabType
    {
        eSign = 0,
        eNewServer = 1
    }
}
