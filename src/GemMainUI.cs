/*
 * Runs the gem hub window with four tabs: compose, inlay, remove and random compose. Start wires
 * the buttons, fills the currency labels and marks compose as the current tab. If TargetEquipGUID
 * is positive, Start switches to the inlay tab. OnTabBtnClick shows one page and disables only the
 * clicked button as the current marker. OnDestroy unregisters events, hides child windows and
 * resets TargetEquipGUID.
 */
using UnityEngine;

public class GemMainUI : MonoBehaviour 
{
    public GameObject GemComposeBtn;
    public GameObject EquipInlayBtn;
    public GameObject GemRemoveBtn;
    public GameObject GemRandomCompBtn;

    public GameObject GemComposePage;
    public EquipInlay EquipInlayPage;
    public GemRandomComp GemRandCompPage;

    public GameObject ExitBtn;
    
    public GemTypeSolt[] SlotList;

    public UILabel MoneyLabel;
    public UILabel OreLabel;
    public UILabel SenOreLable;
    public UILabel TokenLable;

    public GameObject ExplainBtn;
    public int ExplainID;

    /// <summary>
    /// Static, so a value set before the window starts is still there in Start. A positive value
    /// opens the inlay tab, and OnDestroy resets it to 0.
    /// </summary>
    public static long TargetEquipGUID = 0;

    void Start()
    {
        UIEventListener.Get(ExitBtn).onClick = OnExitBtnClick;
        UIEventListener.Get(GemComposeBtn).onClick = OnTabBtnClick;
        UIEventListener.Get(EquipInlayBtn).onClick = OnTabBtnClick;
        UIEventListener.Get(GemRemoveBtn).onClick = OnTabBtnClick;
        UIEventListener.Get(GemRandomCompBtn).onClick = OnTabBtnClick;
        UIEventListener.Get(ExplainBtn).onClick = OnExplainBtnClick;
        OnCurrencyChange(null);
        // A disabled tab button marks the current tab.
        GemComposeBtn.GetComponent<UIImageButton>().Enable(false);
        if (TargetEquipGUID > 0)
        {
            InitGemMainUI(TargetEquipGUID);
        }
    }

    private void InitGemMainUI(long equipGUID)
    {
        if (equipGUID <= 0)
        {
            return;
        }
        this.OnTabBtnClick(EquipInlayBtn);        
    }

    void OnEnable()
    {
        // HoldListener here is paired with RecoverListener in OnDisable.
        GameInputEx.HoldListener();
        EventMgr.RegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
        // Hides the windows opened from this hub so none outlive it.
        UIMgr.GetInstence().HideUI(PathConfig.GemComposeUI);
        UIMgr.GetInstence().HideUI(PathConfig.EquipToolTipDir);
        UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
        TargetEquipGUID = 0;
    }

    void OnExitBtnClick(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.GemMainUI);
    }

    void OnCurrencyChange(EventArgEx arg)
    {
        MoneyLabel.text = Player.PlayerBase.muMoney.ToString();
        OreLabel.text = Player.PlayerBase.muOre.ToString();
        SenOreLable.text = Player.PlayerBase.muSeniorOre.ToString();
        TokenLable.text = Player.PlayerBase.muToken.ToString();
    }

    /// <summary>
    /// Refreshes every gem type slot; GemCoposeUI calls this when its window closes.
    /// </summary>
    public void FlushListShow()
    {
        foreach (GemTypeSolt gm in SlotList)
        {
            gm.Flush();
        }
    }

    /// <summary>
    /// Re-enables all four tab buttons first, shows the matching page, and disables only the
    /// clicked button at the end.
    /// </summary>
    void OnTabBtnClick(GameObject go)
    {
        GemComposeBtn.GetComponent<UIImageButton>().Enable(true);
        EquipInlayBtn.GetComponent<UIImageButton>().Enable(true);
        GemRemoveBtn.GetComponent<UIImageButton>().Enable(true);
        GemRandomCompBtn.GetComponent<UIImageButton>().Enable(true);
        if (go == GemComposeBtn)
        {
            GemComposePage.SetActive(true);
            EquipInlayPage.gameObject.SetActive(false);
            GemRandCompPage.gameObject.SetActive(false);
        }
        else if (go == GemRandomCompBtn)
        {
            GemComposePage.SetActive(false);
            EquipInlayPage.gameObject.SetActive(false);
            GemRandCompPage.gameObject.SetActive(true);
            GemRandCompPage.Show();
        }
        else
        {
            GemComposePage.SetActive(false);
            EquipInlayPage.gameObject.SetActive(true);
            GemRandCompPage.gameObject.SetActive(false);
            if (go == EquipInlayBtn)
            {
                EquipInlayPage.Show(1);
            }
            else if (go == GemRemoveBtn)
            {
                EquipInlayPage.Show(2);
            }
        }
        go.GetComponent<UIImageButton>().Enable(false);
    }

    void OnExplainBtnClick(GameObject go)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ExplainUI, ExplainID);
    }
}
