/*
 * Level-up panel holding one TopLevelBar per track, with tracks 0, 1 and 2 taken from array order.
 * Enabling it subscribes to experience, currency and level events and refreshes every bar, and
 * disabling it unsubscribes. A PanelLoader callback clears bLoading, and both refreshes and
 * closing are refused while bLoading is set.
 */
using UnityEngine;

public class TopLevelUI : MonoBehaviour {

    public TopLevelBar[] TopLevelBars;
    public GameObject CloseBtn;

    public UILabel ExpBar;
    public UILabel Currency;
    private bool bLoading=false;
	// Use this for initialization
	void Start () {
        UIEventListener.Get(CloseBtn).onClick = OnCloseBtn;
	}

    void OnCloseBtn(GameObject go)
    {
        if (bLoading == true)
        {
            return;
        }
        // When the panel was opened through GoToDestination, closing restores input, hides the
        // invite UI and resets the flag instead of deactivating this panel.
        if (GoToDestination.mUIFlag > 0)
        {
            GameInputEx.RecoverListener();
            UIMgr.GetInstence().HideUI(PathConfig.InviteNumPath);
            GoToDestination.mUIFlag = 0;
        }
        else
            gameObject.SetActive(false);
    }

    void OnEnable()
    {
        gameObject.SetActive(true);
        RegEvents();
        UpdateWidgets();
    }

    void OnDisable()
    {
        UnRegEvents();
        gameObject.SetActive(false);
    }

    void RegEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnExpChg, OnExpChg);
        EventMgr.RegisterEvent(EventEnum.OnTopLvChange, OnTopLvChange);
        EventMgr.RegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
    }

    void UnRegEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnExpChg, OnExpChg);
        EventMgr.UnRegisterEvent(EventEnum.OnTopLvChange, OnTopLvChange);
        EventMgr.UnRegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
    }

    void OnTopLvChange(EventArgEx arg)
    {
        UpdateWidgets();
    }

    /// <summary>
    /// Experience and currency changes only update their labels; a level change rebuilds every bar.
    /// </summary>
    void OnExpChg(EventArgEx arg)
    {
        ExpBar.text = Player.PlayerBase.muExp.ToString();
    }
    void OnCurrencyChange(EventArgEx arg)
    {
        Currency.text = Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN).ToString();
    }

    void UpdateWidgets()
    {
        if (bLoading == true)
        {
            return;
        }
        bLoading = true;
        int iType = 0;
        foreach (TopLevelBar bar in TopLevelBars)
        {
            bar.SetUpdateLvInfo(iType++);
        }

        ExpBar.text = Player.PlayerBase.muExp.ToString();
        Currency.text = Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN).ToString();
        // bLoading stays set until the PanelLoader calls OnPanelLoadDone.
        if (GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>().onCallback = OnPanelLoadDone;
        }
    }
    void OnPanelLoadDone()
    {
        bLoading = false;
    }
}
