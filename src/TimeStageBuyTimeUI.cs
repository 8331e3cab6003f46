/*
 * Shows the buy-time panel of the timed stage in one of two layouts and routes its buttons to
 * PvpFubenMgr. Start hooks up the buttons, chooses the extended layout only when the panel was
 * opened with exactly one argument equal to 1, then fills the labels from config and the remaining
 * purchase count.
 */
using UnityEngine;

public class TimeStageBuyTimeUI : MonoBehaviour {

    public GameObject objBuyBtn;
    public GameObject objBuyBtnExt;
    public GameObject objCannelBtn;
    public GameObject objCloseBtn;

    public UILabel labelDes;
    public UILabel labelDesEx;
    public UILabel labelcount;
    /// <summary>
    /// When true, only the extended buy button and description are shown, and the cancel button is
    /// hidden.
    /// </summary>
    bool mbExt = false;

	// Use this for initialization
	void Start () {
        UIEventListener.Get(objBuyBtn).onClick += OnClkBuy;
        UIEventListener.Get(objBuyBtnExt).onClick += OnClkBuy;
        UIEventListener.Get(objCannelBtn).onClick += OnClkCannel;
        UIEventListener.Get(objCloseBtn).onClick += OnClkClose;

        if ((UIMgr.GetInstence().GetUIArgCount(PathConfig.TimeStageBuyTimeUI) == 1)
            && (UIMgr.GetInstence().GetUIArg<int>(PathConfig.TimeStageBuyTimeUI, 0) == 1))
        {
            mbExt = true;
        }

        RefreshUI();
	}
    void RefreshUI()
    {
        objCannelBtn.SetActive(!mbExt);
        objBuyBtn.SetActive(!mbExt);
        labelDes.gameObject.SetActive(!mbExt);

        objBuyBtnExt.SetActive(mbExt);
        labelDesEx.gameObject.SetActive(mbExt);

        int liAddTime = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendBuyTime);
        int liCostToken = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendBuyTimeCost);
        int liLeftCount = Singleton<PvpFubenMgr>.Instance().GetLeftBuyTimeCount();
        string lstrType = StrDicField.GetStr(STRDIC_TYPE.buytime_cost1);
        // Both descriptions get the same three values in order: token cost, added time and
        // remaining purchases.
        lstrType = string.Format(lstrType, liCostToken, liAddTime, liLeftCount);
        labelDes.text = lstrType;

        lstrType = StrDicField.GetStr(STRDIC_TYPE.buytime_cost2);
        lstrType = string.Format(lstrType, liCostToken, liAddTime, liLeftCount);
        labelDesEx.text = lstrType;


        lstrType = StrDicField.GetStr(STRDIC_TYPE.buytime_count);
        lstrType = string.Format(lstrType, liLeftCount);
        labelcount.text = lstrType;
    }
    void OnClkBuy(GameObject obj)
    {
        // The panel stays open when BuyTime returns false, leaving the tip it pushed in view.
        if (Singleton<PvpFubenMgr>.Instance().BuyTime())
        {
            OnClkClose(obj);
        }
    }
    void OnClkCannel(GameObject obj)
    {
        // Cancel leads to the end screen rather than leaving the stage directly.
        UIMgr.GetInstence().ShowUI(PathConfig.TimeStageEndUI);
        OnClkClose(obj);
    }
    void OnClkClose(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.TimeStageBuyTimeUI);
    }
}
