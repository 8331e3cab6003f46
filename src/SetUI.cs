/*
 * Settings window that switches between a main, a push and an about panel, keeps the sound and
 * quality checkbox pairs in step with SettingMgr, and offers relogin, web and invite actions.
 * Handlers are attached once in Awake. Each enable holds input and shows the main panel, and each
 * disable sends the push toggles to the server and restores input. Push toggles are also sent when
 * the push panel is left through a back button.
 */
using UnityEngine;

public class SetUI : MonoBehaviour {

    /// <summary>
    /// 主面板
    /// ass ：btnExit,btnAccountBind,btnPush,btnAbout,btnRelogin,btnBBS
    /// </summary>
    public GameObject objBtnExit;
    public GameObject objBtnAccountBind;
    public GameObject objBtnSelSvr;
    public GameObject objBtnRelogin;
    public GameObject objBtnPush;
    public GameObject objBtnAbout;
    public GameObject objPanelMain;

    public GameObject objPanelAbout;

    /// <summary>
    /// 设置面板
    /// </summary>
    public GameObject objPanelPush;
  
    /// <summary>
    /// 关于面板
    /// </summary>
    public GameObject objBtnBBS;

    //普通设置面板
    public UICheckbox chkbtnBGSoundOpen;
    public UICheckbox chkbtnBgSoundClose;
    public UICheckbox chkbtnEffSoundOpen;
    public UICheckbox chkbtnEffSoundClose;

    //画质设置面板
    public UICheckbox chkbtnQualityHigh;
    public UICheckbox chkbtnQualityLow;

    //消息面板
    public GameObject objBtnRetMainPanel1;
    public GameObject objBtnRetMainPanel2;

    public GameObject mInviteBtn;

    public Texture2D mTexture;
    //官网
    public string httpUrl = "http://127.0.0.1";
	// Use this for initialization
	void Awake () {

        // Awake runs once per instance, so each handler is attached exactly once despite the +=.
        UIEventListener.Get(objBtnExit).onClick += OnClkBtnExit;

        UIEventListener.Get(objBtnAccountBind).onClick += OnClkAccountBind;
        UIEventListener.Get(objBtnRelogin).onClick += OnClkRelogin;
        // Server selection and relogin share one handler, and both return to the update state.
        UIEventListener.Get(objBtnSelSvr).onClick += OnClkRelogin;

        UIEventListener.Get(objBtnPush).onClick += OnClkBtnPush;
        UIEventListener.Get(objBtnAbout).onClick += OnClkBtnAbout;

        UIEventListener.Get(objBtnBBS).onClick += OnClkBBS;

        chkbtnBgSoundClose.onStateChange += OnChkBoxBgSoundClose;
        chkbtnBGSoundOpen.onStateChange += OnChkBoxBgSoundOpen;

        chkbtnEffSoundClose.onStateChange += OnChkBoxEffSoundClose;
        chkbtnEffSoundOpen.onStateChange += OnChkBoxEffSoundOpen;

        chkbtnQualityLow.onStateChange += OnChkBoxQualityLow;
        chkbtnQualityHigh.onStateChange += OnChkBoxQualityHigh;

        UIEventListener.Get(objBtnRetMainPanel1).onClick += OnClkRetMainPanel;
        UIEventListener.Get(objBtnRetMainPanel2).onClick += OnClkRetMainPanel;

        UIEventListener.Get(mInviteBtn).onClick += OnClickInvite;
    }

    void OnEnable()
    {
        // HoldListener here is paired with RecoverListener in OnDisable.
        GameInputEx.HoldListener();
        RefreshPanel(PanelType.eMainPanel);
    }

    void OnDisable()
    {
        // Push toggles are sent before input is restored, every time the window is disabled.
        SendToSvrSvrToggles();
        GameInputEx.RecoverListener();
    }

    void OnClkBtnExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.SetUI);
    }

    #region 账号绑定
    void OnClkAccountBind(GameObject obj)
    {
        //官网
        Application.OpenURL("http://www.studio.example/");
    }
    #endregion
    #region 重新登陆
    void OnClkRelogin(GameObject obj)
    {
        GameState.ChangeState("Update");
        PlatformUtil.TrackEventWithLabel("ServerRetutn", "Count");
    }
    #endregion

    #region 退回主面板
    void OnClkRetMainPanel(GameObject obj)
    {
        // Checked before RefreshPanel hides the push panel, so toggles are sent only when leaving
        // that panel.
        if (NGUITools.GetActive(objPanelPush))
        {
            SendToSvrSvrToggles();
        }
        RefreshPanel(PanelType.eMainPanel);
    }
    #endregion

    #region 设置面板

    void OnClkBtnPush(GameObject obj)
    {
        RefreshPanel(PanelType.ePush);
    }
    #endregion

    #region 关于面板
    void OnClkBtnAbout(GameObject obj)
    {
        RefreshPanel(PanelType.eAbout);
    }

    void OnClkBBS(GameObject obj)
    {
        Application.OpenURL(httpUrl);
    }
    #endregion
    #region 刷新面板
    void RefreshPanel(PanelType aeType)
    {
        // Exactly one of the three panels is active after this call.
        objPanelMain.SetActive(aeType == PanelType.eMainPanel);
        objPanelAbout.SetActive(aeType == PanelType.eAbout);
        objPanelPush.SetActive(aeType == PanelType.ePush);
        if (aeType == PanelType.eMainPanel)
        {
            RefreshMainPanel();
        }
        else if (aeType == PanelType.ePush)
        {
            RefreshPushPanel();
        }
        else if (aeType == PanelType.eAbout)
        {
            RefreshAboutPanel();
        }
    }
    #endregion

    #region 主面板刷新

    void RefreshMainPanel()
    {
        chkbtnBGSoundOpen.isChecked = SettingMgr.IsPlayBackGroudSound;
        chkbtnBgSoundClose.isChecked = !SettingMgr.IsPlayBackGroudSound;

        chkbtnEffSoundOpen.isChecked = SettingMgr.IsPlayEffectSound;
        chkbtnEffSoundClose.isChecked = !SettingMgr.IsPlayEffectSound;

        // Quality level 0 checks the low box and level 1 the high box; any other level leaves both
        // unchecked.
        chkbtnQualityLow.isChecked = QualitySettings.GetQualityLevel() == 0;
        chkbtnQualityHigh.isChecked = QualitySettings.GetQualityLevel() == 1;

    }
    #endregion
    #region Push SWITCH

    /// <summary>
    /// 刷新推送面板
    /// </summary>
    void RefreshPushPanel()
    {
    }

    /// <summary>
    /// 刷新关于面板
    /// </summary>
    void RefreshAboutPanel()
    {

    }
    #endregion
    #region 普通设置SWITCH

    /// <summary>
    /// Each option is a pair of checkboxes, and only the box that becomes checked acts, so the
    /// uncheck event of its partner changes nothing.
    /// </summary>
    void OnChkBoxBgSoundOpen(bool abCheck)
    {
        if (!abCheck)
            return;

        SettingMgr.IsPlayBackGroudSound = true;
    }

    void OnChkBoxBgSoundClose(bool abCheck)
    {
        if (!abCheck)
            return;

        SettingMgr.IsPlayBackGroudSound = false;
    }

    void OnChkBoxEffSoundClose(bool abCheck)
    {
        if (!abCheck)
            return;

        SettingMgr.IsPlayEffectSound = false;
    }

    void OnChkBoxEffSoundOpen(bool abCheck)
    {
        if (!abCheck)
            return;

        SettingMgr.IsPlayEffectSound = true;
    }
    #endregion

    #region 画质设置SWITCH
    void OnChkBoxQualityLow(bool abCheck)
    {
        if (!abCheck)
            return;

        // Sets only the SettingMgr flag; RefreshMainPanel reads the actual level back from
        // QualitySettings.
        SettingMgr.IsLowQuality = true;
    }

    void OnChkBoxQualityHigh(bool abCheck)
    {
        if (!abCheck)
            return;

        SettingMgr.IsLowQuality = false;
    }
    #endregion

    void SendToSvrSvrToggles()
    {
        SettingMgr.SendPushToggles();
    }

    #region SetUI推广
    void OnClickInvite(GameObject obj)
    {
        // Opens the invite window before hiding this one.
        UIMgr.GetInstence().ShowUI(PathConfig.InviteNumExPath);
        UIMgr.GetInstence().HideUI(PathConfig.SetUI);
    }
    #endregion

    /// <summary>
    /// The values 0–2 select which panel RefreshPanel activates.
    /// </summary>
    private enum PanelType
	{
		eMainPanel = 0,
		ePush,
		eAbout,
		
	}
}
