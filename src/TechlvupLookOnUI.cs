/*
 * Shows what the tech center is producing right now: the troop tied to the running tech upgrade or
 * unlock, a tip naming it, and a countdown of the remaining time. While enabled the panel holds
 * game input, and it releases it on disable.
 */
using UnityEngine;

public class TechlvupLookOnUI : MonoBehaviour {

    /// <summary>
    /// 退出按钮
    /// </summary>
    public GameObject objBtnExit;

    public UISprite spritetroop;
    public UILabel labelName;
    public UILabel labelTip;
    public TimeLabel labelTime;
    void Start()
    {
        UIEventListener.Get(objBtnExit).onClick += OnClkExit;

        // RefreshUI runs only from Start, so re-enabling the panel later keeps the content from
        // its first start.
        RefreshUI();
        UIResHelper.LoadSpriteRes(gameObject);
    }

    public void OnEnable()
    {
        GameInputEx.HoldListener();
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }
    void OnClkExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.TechlvupLookOnUI);

    }
    void RefreshUI()
    {
        
        BuildingArchive buildpro = HomeData.GetBuildByType(BuildType.TechCenter);
        // Returns quietly, leaving the widgets as they were, when there is no tech center or it
        // has no production record.
        if (null == buildpro)
        {
            return;
        }
        BuildingProduceArchive buildingData = HomeData.GetBuildProduce(buildpro.m_uBuildGUID, false);
        if (null == buildingData)
        {
            return;
        }
        int ntype = 0;
        int nid = 0;
        string strlabel = string.Empty;   
        // Any other control type leaves the format string empty, so the tip text ends up empty.
        if (buildingData.GetCtrlType() == BuildFunCtrlEnum.TechLvUp)
        {
            strlabel = StrDicField.GetStr(STRDIC_TYPE.TechLvUpLookTip);
        }
        else if (buildingData.GetCtrlType() == BuildFunCtrlEnum.TechOpen)
        {
            strlabel = StrDicField.GetStr(STRDIC_TYPE.TechOpenLookTip);
        }                
        ntype = (int)buildingData.mCommonData.mDataType;
        nid = (int)buildingData.mCommonData.mData;
        strlabel = string.Format(strlabel, nid);
        labelTip.text = strlabel;
        // The record's data type and value pick the troop; the value also fills the tip.
        ChildShipField troopdata = TechCenterDelegate.GetTroopsByTech(ntype, nid);
        UIResHelper.SetSpriteImg(spritetroop, troopdata.AtlasDir, troopdata.spriteName);
        labelName.text = troopdata.mName;
        ulong lefttime = TechCenterDelegate.GetTechCenterProduceRemainTime(buildpro, Player.GetCurServerTime());
        labelTime.SetTimer((long)lefttime);
    }
    
}
