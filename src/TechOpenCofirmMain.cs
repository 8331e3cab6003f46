/*
 * Shows the confirmation for unlocking a tech center tech: it names the troop the tech maps to
 * and, on confirm, asks TechCenterDelegate to open the tech for the building, then closes.
 * Building, tech and level come from the delegate on each enable, as in the level-up panel.
 */
using UnityEngine;

public class TechOpenCofirmMain : TechCenterTmplPanel
{
    #region comoponent
    /// <summary>
    /// 信息文本
    /// </summary>
    public UILabel infoLabel;
    #endregion

    bool mbInit = false;

    private void init()
    {
        if (!mbInit)
        {
            mbInit = true;
            RegisterUIEvent();
        }
    }

    void OnEnable()
    {
        init();
        ulong mbuildguid;
        int TechID;
        int TechLv;  //现在等级
        TechCenterDelegate.ReadData(out mbuildguid, out TechID, out TechLv);
        SetInfo(mbuildguid, TechID, TechLv);
    }

    #region implement base
    protected override void RegisterUIEvent()
    {
        // Each key must equal a button's MsgKey plus "_OnClk" for its click to reach the handler.
        RegEvent("Confirm_OnClk", OnClickConfirm);
        RegEvent("Close_OnClk", OnClickClose);
    }

    protected override void OnShow()
    {
        SetDesInfo();
    }

    void SetDesInfo()
    {
        SetLabelText(infoLabel, GetDes());
    }

    string GetDes()
    {
        TechTroopsMapField troopTechTab = Table<TechTroopsMapField>.GetField(mTechID);
        int troopID = troopTechTab.TroopsID;
        // Reads the troop's level-1 row, troopID * 100 + 1, e.g. 1201 for troop 12.
        ChildShipField troopTab = Table<ChildShipField>.GetField(troopID * 100 + 1);

        string des = string.Format(GetStrDicContent(STRDIC_TYPE.TechOpenConfirmTip),
                troopTab.mName
                );
        return des;
    }
    #endregion

    void OnClickConfirm(params object[] arg)
    {
        TechCenterDelegate.DealTechOpen(mBuildGuid, mTechID);
        UIMgr.GetInstence().HideUI(PathConfig.TechOpenConfirmUI);
    }

    void OnClickClose(params object[] arg)
    {
        UIMgr.GetInstence().HideUI(PathConfig.TechOpenConfirmUI);
    }
}
