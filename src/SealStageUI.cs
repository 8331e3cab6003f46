using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The stage list of a seal instance. It loads the stage configs of the first seal-type instance ID
/// and binds each one to an item script by position, with OnSel as the callback. It then selects
/// the first stage and shows the remaining challenge count. When a second UI argument exists, it is
/// a load callback that is invoked with this GameObject after setup.
/// </summary>
public class SealStageUI : MonoBehaviour
{
    public GameObject objExit;
    public SealStageUI_Item[] sealItemScript;
    public UILabel labelCount;
    public delegate void CallbackClk(int aiIdx);

    private List<FubenConfigField> mTabList = new List<FubenConfigField>();
    /// <summary>
    /// -1 means nothing is selected yet, so OnSel has no previous item to clear.
    /// </summary>
    private int miCurIdx = -1;
    void Start()
    {
        UIEventListener.Get(objExit).onClick += OnClkExit;

        InitData();
        RefreshUI();

        if (UIMgr.GetInstence().GetUIArgCount(PathConfig.SealStageUI) >= 2)
        {
            UIMgr.LoadOkCallBack uiFun = UIMgr.GetInstence().GetUIArg<UIMgr.LoadOkCallBack>(PathConfig.SealStageUI, 1);
            uiFun.Invoke(gameObject);
        }
    }

    private void InitData()
    {
        List<int> list = FubenMgr.GetFubenIDSetByFubenType(FubenType.FB_SEAL);
        // Only the first seal instance ID is used, and mTabList may hold no more entries than
        // sealItemScript.
        mTabList = FubenMgr.GetFubenCfgByFubenID(list[0]);
    }

    private void RefreshUI()
    {
        for (int i = 0; i < mTabList.Count; i++)
        {
            sealItemScript[i].SetFubenMapID(mTabList[i].ID, i, OnSel);
        }

        OnSel(0);

        // 剩余挑战次数
        int liTotalCount = 0;
        int liRestCount = 0;
        // Both counts use the first stage's instance ID.
        FubenMgr.GetLimitCountByFubenID(mTabList[0].miFubenID, out liTotalCount, out liRestCount);


        int liCurPassCount = 0;
        int liFirst = 0;
        FubenMgr.GetCurCountInfoByFubenID(mTabList[0].miFubenID, mTabList[0].miFubenStageID, out liCurPassCount, out liFirst);

        // Worked example: a total of 5 and a current pass count of 2 display "3".
        labelCount.text = string.Empty + (liTotalCount - liCurPassCount);
    }

    private void OnSel(int idx)
    {
        // Clears the previously selected item before selecting the new one, so only one entry
        // stays selected.
        if (miCurIdx >= 0)
        {
            sealItemScript[miCurIdx].SetSelect(false);
        }

        sealItemScript[idx].SetSelect( true );
        miCurIdx = idx;
    }

    private void OnClkExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.SealStageUI);
    }
   
}
