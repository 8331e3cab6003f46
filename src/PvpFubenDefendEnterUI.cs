/*
 * Drives the entry screen of the defend PVP dungeon, showing the enter count, an award preview and
 * two ranking rows. Start subscribes to the rank-update event, wires the buttons and asks the
 * server for rank data. It then draws at once from whatever PvpFubenMgr already holds. The event
 * repaints the ranking when data arrives or an award is claimed, and OnDestroy removes the
 * subscription and any open tooltip.
 */
using UnityEngine;

public class PvpFubenDefendEnterUI : MonoBehaviour
{
    public GameObject objBtnEnter;
    public GameObject objBtnExit;

    public UILabel labelCount;

    public UILabel labelName;
    public UILabel labelCostTime; 
    public UILabel labelStep;

    public UILabel labelCurName;
    public UILabel labelCurStep;

    public UILabel[] labelAwards;
    public UISprite[] imgAwards;
    public GameObject objAward;

    void Start()
    {
        EventMgr.RegisterEvent(EventEnum.UpatePvpDefendRankInfo, ReFreshRankInfo);
        UIEventListener.Get(objBtnEnter).onClick += OnClkBtnEnter;
        UIEventListener.Get(objBtnExit).onClick += OnClkBtnExit;
        // The award images are used by index: element 0 is the item award and element 1 the
        // currency award, so both arrays need at least two entries.
        UIEventListener.Get(imgAwards[0].gameObject).onClick += OnClkItem;
        UIEventListener.Get(imgAwards[1].gameObject).onClick += OnClkCurrency;

        UIEventListener.Get(objAward).onClick += OnClkGetAward;
        Singleton<PvpFubenMgr>.Instance().RqPvpDefendRankInfo();

        RefreshUI();
   }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.UpatePvpDefendRankInfo, ReFreshRankInfo);
        ItemToolTip.HideToolTip();
    }

     void OnClkItem(GameObject obj)
     {
         int iItemID = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendAwardItemType);
         ItemToolTip.ShowToolTip(iItemID);
     }

    void OnClkGetAward(GameObject obj)
    {
        Singleton<PvpFubenMgr>.Instance().GetRankAward();
    }

    /// <summary>
    /// The argument is never read, which lets RefreshUI call this method with null.
    /// </summary>
    void ReFreshRankInfo(EventArgEx arg)
    {
        PvpFubenDefendRankInfo lInfo = Singleton<PvpFubenMgr>.Instance().GetPvpDefendRankInfo();
        uint auTime = Player.GetCurServerTime(); 
        int iDay = Singleton<PvpFubenMgr>.Instance().GetPvpDefendRankCalcDayCount(auTime);
        // The top row shows the record only when it exists, has a nonzero owner and belongs to the
        // day just before the current ranking day. Otherwise it shows the no-record text and a
        // greyed, disabled claim button.
        if (lInfo == null || lInfo.muGuid == 0 || (iDay - 1) != lInfo.GetDayTime())
        {
            labelName.text = StrDicField.GetStr(STRDIC_TYPE.Norecord);
            labelCostTime.text = "0s";
            labelStep.text = "0";
			objAward.GetComponent<UIImageButton>().Enable(false);
			GameTool.SetImgGray(objAward.GetComponent<UIImageButton>().target, true);
        }
        else
        {
            labelName.text = lInfo.mstrName;
            labelCostTime.text = "" + lInfo.muCostTime + "s";
            labelStep.text = "" + lInfo.GetStep();
            // The claim button ends up enabled only when the award is unclaimed and the record
            // holder is the local player; the owner check runs last and overrides the claim state.
            if (lInfo.IsGetAward())
            {
                objAward.GetComponent<UIImageButton>().Enable(false);
                GameTool.SetImgGray(objAward.GetComponent<UIImageButton>().target, true);			    
			}
            else
            {			    
                objAward.GetComponent<UIImageButton>().Enable(true);			    
                GameTool.SetImgGray(objAward.GetComponent<UIImageButton>().target, false);			
			}

			if (lInfo.muGuid != Player.PlayerBase.muGUID)
			{
				objAward.GetComponent<UIImageButton>().Enable(false);
				GameTool.SetImgGray(objAward.GetComponent<UIImageButton>().target, true);
			}
		}
		// The second row shows the current ranking holder and has no claim button.
		lInfo = Singleton<PvpFubenMgr>.Instance().GetPvpDefendCurRankInfo();
        if (lInfo == null || lInfo.muGuid == 0)
        {
            labelCurName.text = StrDicField.GetStr(STRDIC_TYPE.Norecord);
            labelCurStep.text = "0";
        }
        else
        {
            labelCurName.text = lInfo.mstrName;
            labelCurStep.text = "" + lInfo.GetStep();
        }
    }

    void RefreshUI()
    {
        int iCount = Singleton<PvpFubenMgr>.Instance().GetPvpDefendShowEnterCount();
        labelCount.text = "" + iCount;

        ReFreshRankInfo(null);

        // The award preview comes from game config: the item icon from the item table, the
        // currency icon from its asset path and name, and the counts prefixed with "x", so 10
        // shows as "x10".
        int iAwardItemType = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendAwardItemType);
        int iAwardItemNum = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendAwardItemNum);
        int iAwardMoneyType = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendAwardMoneyType);
        int iAwardMoneyNum = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendAwardMoneyNum);
        ItemField lItemInfo = Table<ItemField>.GetField(iAwardItemType);
        UIResHelper.SetSpriteImg(imgAwards[0], lItemInfo.mItemAltasName, lItemInfo.mImageName);

        string strImgpath = CurrencyField.GetMoneyIconAssetPath(false, iAwardMoneyType);
        string strImgName = CurrencyField.GetMoneyIconImgName(false, iAwardMoneyType);
        UIResHelper.SetSpriteImg(imgAwards[1], strImgpath, strImgName);

        labelAwards[0].text = "x" + iAwardItemNum;
        labelAwards[1].text = "x" + iAwardMoneyNum;

        UIResHelper.LoadSpriteRes(PathConfig.TimeStageUI);
    }

    void OnClkBtnEnter(GameObject obj)
    {
        // CheckCanEnter decides whether entry is allowed, and the stage buff UI opens only when it
        // succeeds.
        bool bCan = Singleton<PvpFubenMgr>.Instance().CheckCanEnter(PVP_FUBEN_WANFA_TYPE.ePvpFuben_WanFa_Defend);
        if (bCan == false)
        {
            return;
        }
        UIMgr.GetInstence().ShowUI(PathConfig.StageBuffUI, -2);
    }

    void OnClkBtnExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.TimeStageUI);
    }

     void OnClkCurrency(GameObject go)
     {
         int iType = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendAwardMoneyType);
         int iNum = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendAwardMoneyNum);
         ItemToolTip.ShowCurrencyTip(iType, iNum);
     }
}
