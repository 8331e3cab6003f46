/*
 * The failure popup for a seal instance. It shows the cost from its first UI argument, formatted
 * with the name of currency type 0. It offers close, continue (FubenMgr.BuyDieCount) and leave
 * buttons, and continue and leave also close the popup after acting.
 */
using UnityEngine;

public class SealFailUI : MonoBehaviour
{
    public GameObject objExit;
    public GameObject objContinue;
    public GameObject objExitFuben;

    public UILabel labelCost;

    /// <summary>
    /// Static, so it is shared by every popup; it must be assigned before the leave-instance button
    /// is clicked, since it is invoked without a null check.
    /// </summary>
    public static UIEventListener.VoidDelegate mCallBackExit = null;
    void Start()
    {
        int cost = UIMgr.GetInstence().GetUIArg<int>(PathConfig.SealFailUI, 0);
        labelCost.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.SealFailContent), cost, CurrencyField.GetMoneyNameByMoneyType(0));        


        UIEventListener.Get(objExit).onClick += OnClkExit;
        UIEventListener.Get(objExitFuben).onClick += OnClkExitFuben;
        UIEventListener.Get(objContinue).onClick += OnClkContinue;
    }

    private void OnClkExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.SealFailUI);
    }

    private void OnClkContinue(GameObject obj)
    {
        FubenMgr.BuyDieCount();
        OnClkExit(obj);
    }

    private void OnClkExitFuben(GameObject obj)
    {
        mCallBackExit(obj);
        OnClkExit(obj);
    }
}
