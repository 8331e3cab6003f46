/*
 * Drives the mining-point detail dialog: it reads the point passed when the UI is opened, picks
 * the owner's gather panel or the visitor's capture panel, and shows the point's output currency,
 * remaining amount or refresh countdown. Update ticks the output or refresh countdown each frame.
 * When the output countdown restarts it credits the point, informs the manager and refreshes the
 * active sub-panel. The button handlers (capture, rob, gather, add protection) check cooldowns,
 * protection and limits with tips, then start a battle, send a server request or open the
 * item-amount dialog. Show must run before Update or the handlers, because it fills the sub-panel
 * references through Clear.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarCaptureDlg : MonoBehaviour
{
    public UILabel uiMiningPtName;
    public UILabel uiOutPerMin;
    public UISprite uiOutMoneyIcon;
    public UILabel uiNextOutDownTime;
    public GameObject uiCaptureState;
    public GameObject UIGatherState;
    public GameObject uiOutingState;
    public GameObject uiFreshState;
    public UISprite uiLeftMoneyIcon;
    public UILabel uiLeftMoneyCount;
    public UISprite uiFreshMoneyIcon;
    public UILabel uiFreshTime;
    public GameObject uiAddProtect;

    /// <summary>
    /// Sub-panel components, looked up once in Clear from the two state objects and reused on every
    /// later Show.
    /// </summary>
    StarCaptureDlgStateGather mGather = null;
    StarCaptureDlgStateCapture mCapture = null;

    /// <summary>
    /// Point shown by the dialog, set in OnEnable from the UI argument; it is null until the dialog
    /// is first enabled.
    /// </summary>
    MiningPoint mMiningPt = null;

    /// <summary>
    /// Last seen output countdown. Starting at int.MaxValue means the first frame can never count
    /// as a restart.
    /// </summary>
    int LastDownTime = int.MaxValue;

    void Awake()
    {
        UIEventListener.Get(uiAddProtect).onClick = AddProtectOnClick;
    }

	void Update () 
    {
        // Countdown display only applies to player-owned points; monster points leave the labels
        // as Show set them.
        if (null == mMiningPt || false == mMiningPt.IsPlayerState())
        {
            return;
        }

        if (mMiningPt.IsOutputState())
        {
            int nDownTime = (int)Singleton<MiningManager>.Instance().GetGatherDownTime();
            // A countdown that grows instead of shrinking means a new output cycle began. For
            // example, going from 2 to 600 credits the point once through AddBalance before the
            // labels are refreshed.
            if (nDownTime > LastDownTime)
            {
                if (null != mMiningPt)
                {
                    mMiningPt.AddBalance();
                    Singleton<MiningManager>.Instance().UpdateMinePoint(mMiningPt);
                }

                // Only the sub-panel that Show activated is refreshed: the gather panel for the
                // local player's own point, the capture panel otherwise.
                if (mMiningPt.mOwnerGUID == Player.PlayerBase.muGUID)
                {
                    mGather.Fresh(mMiningPt);
                }
                else
                {
                    mCapture.Fresh(mMiningPt);
                }
            }
            LastDownTime = nDownTime;

            uiNextOutDownTime.text = GameTool.GetStrTimeBySecond(nDownTime);
        }
        else
        {
            MiningPointOut outPt = GetFirstOutPut();
            uint passTime = Player.GetCurServerTime() - mMiningPt.mRestoreTime;
            uint downTime = 0;
            // Clamping keeps the unsigned subtraction from wrapping once the cooldown has passed.
            // With mFreshCD 600 and passTime 150 the label shows 450 seconds; with passTime 700 it
            // shows 0.
            if (passTime > outPt.mFreshCD)
            {
                downTime = 0;
            }
            else
            {
                downTime = outPt.mFreshCD - passTime;
            }
            uiFreshTime.text = GameTool.GetStrTimeBySecond((int)downTime);
        }
	}

    public void OnEnable()
    {
        // Paired with RecoverListener in OnDisable, so input is held only while the dialog is
        // open.
        GameInputEx.HoldListener();

        // Index 0 of the arguments given to ShowUI for this dialog holds the MiningPoint, for
        // example the one the floating tip passes on click.
        mMiningPt = UIMgr.GetInstence().GetUIArg<MiningPoint>(PathConfig.StarCaptureUIDir, 0);
        Show();
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }

    public void Show()
    {
        // Clear must come first: it hides both panels and resolves mGather and mCapture before
        // they are used just below.
        Clear();

        ShowCommon(mMiningPt);

        if (mMiningPt.mOwnerGUID == Player.PlayerBase.muGUID)
        {
            uiCaptureState.SetActive(false);
            UIGatherState.SetActive(true);

            mGather.Show(mMiningPt);
        }
        else
        {
            uiCaptureState.SetActive(true);
            UIGatherState.SetActive(false);

            mCapture.Show(mMiningPt);
        }

        MiningPointOut outPt = mMiningPt.GetFirstOutPut();
        CurrencyField curField = Table<CurrencyField>.GetField((int)outPt.mOutType);
        SetIcon(uiOutMoneyIcon, curField.mStrAtlas, curField.mStrSpriteName);

        // The remaining amount depends on the point's state. An untouched point shows its full
        // mAllOut. A producing point shows mAllOut minus mVolume, so 1000 and 300 display 700. Any
        // other state swaps to the refresh panel with a countdown.
        if (mMiningPt.IsOrgState())
        {
            uiOutingState.SetActive(true);
            uiFreshState.SetActive(false);

            SetIcon(uiLeftMoneyIcon, curField.mStrAtlas, curField.mStrSpriteName);
            uiLeftMoneyCount.text = "" + outPt.mAllOut;
        }
        else if (mMiningPt.IsOutputState())
        {
            uiOutingState.SetActive(true);
            uiFreshState.SetActive(false);

            SetIcon(uiLeftMoneyIcon, curField.mStrAtlas, curField.mStrSpriteName);
            uiLeftMoneyCount.text = "" + (outPt.mAllOut - mMiningPt.mVolume);
        }
        else
        {
            uiOutingState.SetActive(false);
            uiFreshState.SetActive(true);
            SetIcon(uiFreshMoneyIcon, curField.mStrAtlas, curField.mStrSpriteName);

            uint passTime = Player.GetCurServerTime() - mMiningPt.mRestoreTime;
            uint downTime = 0;
            if (passTime > outPt.mFreshCD)
            {
                downTime = 0;
            }
            else
            {
                downTime = outPt.mFreshCD - passTime;
            }
            uiFreshTime.text = GameTool.GetStrTimeBySecond((int)downTime);
        }

        // Added after every SetIcon call so the icon settings made above are already in place.
        BeginLoadIcon();
    }

    /// <summary>
    /// Repeats Show's state switch without rebuilding the sub-panels or icons, for state changes on
    /// a dialog that is already shown.
    /// </summary>
    public void UpdateState()
    {
        MiningPointOut outPt = mMiningPt.GetFirstOutPut();

        if (mMiningPt.IsOrgState())
        {
            uiOutingState.SetActive(true);
            uiFreshState.SetActive(false);
            uiLeftMoneyCount.text = "" + outPt.mAllOut;
        }
        else if (mMiningPt.IsOutputState())
        {
            uiOutingState.SetActive(true);
            uiFreshState.SetActive(false);
            uiLeftMoneyCount.text = "" + (outPt.mAllOut - mMiningPt.mVolume);
        }
        else
        {
            uiOutingState.SetActive(false);
            uiFreshState.SetActive(true);

            uint passTime = Player.GetCurServerTime() - mMiningPt.mRestoreTime;
            uint downTime = 0;
            if (passTime > outPt.mFreshCD)
            {
                downTime = 0;
            }
            else
            {
                downTime = outPt.mFreshCD - passTime;
            }
            uiFreshTime.text = GameTool.GetStrTimeBySecond((int)downTime);
        }
    }

    public void Close()
    {
        UIMgr.GetInstence().HideUI(PathConfig.StarCaptureUIDir);
    }


    void AddProtectOnClick(GameObject go)
    {
        uint nItemID = GameConfigField.GetValue(GameConfigKeys.CaptureAddProtectItemID);
        uint nLastProtectTime = mMiningPt.GetLastProtectTime();
        uint nCurServerTime = Player.GetCurServerTime();
        uint nMaxProtectTime = GameConfigField.GetValue(GameConfigKeys.CapturemMaxProtectTime);
        // The configured maximum is in hours; each item later adds 3600 seconds (one hour).
        uint nMaxProtectTimeSecond = nMaxProtectTime * 3600;

        uint nMaxProtectEndTime = nCurServerTime + nMaxProtectTimeSecond;
        //超过最大保护时间
        if (nLastProtectTime >= nMaxProtectEndTime)
        {
            string szMsg = Table<StrDicField>.GetField((int)STRDIC_TYPE.UseItemCaptureTimeFull).mStrContent;
            string szTip = string.Format(szMsg, nMaxProtectTime);
            CommonTip.PushMsg(szTip);
            return;
        }

        uint nItemNum = (uint)ItemOperate.GetItemNumByItemId(nItemID);
        //没有增加保护时间的道具
        if (nItemNum <= 0)
        {
            ItemField itemField = Table<ItemField>.GetField(nItemID);
            string szMsg = Table<StrDicField>.GetField((int)STRDIC_TYPE.UseItemCaptureProtectNoItem).mStrContent;
            string szTip = string.Format(szMsg, itemField.mItemName);
            CommonTip.PushMsg(szTip);
            return;
        }
        //离最大保护时间还有多久
        uint nBeginTime = nCurServerTime;
        if (nLastProtectTime > nBeginTime)
        {
            nBeginTime = nLastProtectTime;
        }

        // Items needed to reach the cap is the remaining seconds divided by 3600, rounded up. For
        // example, 48600 s gives 13 + 1 = 14 items, and 36000 s gives exactly 10.
        uint nChazhi = nMaxProtectEndTime - nBeginTime;
        uint nNeedItemNumMax = (nChazhi/3600) + 1;
        if (nChazhi % (3600) == 0)
        {
            nNeedItemNumMax = (nChazhi / 3600);
        }

        // The amount the player may choose is the smaller of the items needed and the items owned.
        uint nMaxUseNum = nNeedItemNumMax;
        if (nMaxUseNum > nItemNum)
        {
            nMaxUseNum = nItemNum;
        }

        // If the amount dialog is already loaded it is shown directly. Otherwise it is opened with
        // the arguments, and LoadOkCallBack attaches the use callback once it has loaded.
        GameObject obj = UIMgr.GetInstence().GetUIObject(PathConfig.AdjustUIPatch);
        if(null != obj)
        {
            obj.GetComponent<AdjustMain>().Show(nItemID, nMaxUseNum, UseAddProtectCallBack, AdjustMain.OpType.USE_ITEM_CAP_PROTECT);
        }
        else
        {
            UIMgr.GetInstence().ShowUI(PathConfig.AdjustUIPatch, LoadOkCallBack, new object[] { nItemID, nMaxUseNum, AdjustMain.OpType.USE_ITEM_CAP_PROTECT, nItemNum, nNeedItemNumMax});
            
        }
    }

    void LoadOkCallBack(GameObject obj)
    {
        obj.GetComponent<AdjustMain>().SetCallBack(UseAddProtectCallBack);
    }

    /// <summary>
    /// Runs after the player picks an amount. It consumes the items first and changes the
    /// protection only if UseItem reports success.
    /// </summary>
    void UseAddProtectCallBack(uint nItemID, uint nItemNum)
    {
        uint nCurTime = Player.GetCurServerTime();
        if (false == UseItemOpearte.UseItem(nItemID, (ushort)nItemNum))
        {
            return;
        }

        uint nOneItemSecTime = 3600;
        
        uint nLastProtectTime = mMiningPt.mProtectTime;
        uint totalTime = 0;
        // A protection time of 0 means none, so new time starts at now. An expired one is first
        // raised to now. For example, with protection at now-100, 2 items end it at now+7200.
        if (nLastProtectTime != 0)
        {
            if (mMiningPt.mProtectTime < nCurTime)
            {
                mMiningPt.mProtectTime = nCurTime;
            }
            totalTime = mMiningPt.mProtectTime + nItemNum * nOneItemSecTime;
        }
        else
        {
            totalTime = nCurTime + nItemNum * nOneItemSecTime;
        }

        uint nMaxProtectTime = GameConfigField.GetValue(GameConfigKeys.CapturemMaxProtectTime);
        uint nMaxProtectTimeSecond = nCurTime + nMaxProtectTime * 3600;
        // The result is clamped to now plus the configured hours, matching the limit
        // AddProtectOnClick used to size the item count.
        if (totalTime > nMaxProtectTimeSecond)
        {
            totalTime = nMaxProtectTimeSecond;
        }

        mMiningPt.mProtectTime = totalTime;

        Singleton<MiningManager>.Instance().UpdateProtectTime(mMiningPt.mID, totalTime);

        string szMsg = StrDicField.GetStr(STRDIC_TYPE.UseItemCaptureUseProtectCardOK);
        string szTip = string.Format(szMsg, nItemNum);
        CommonTip.PushMsg(szTip);
    }

    /// <summary>
    /// Player capture cooldown, configured in minutes and returned in seconds (for example, 30
    /// gives 1800).
    /// </summary>
    uint GetProtectTimeMining()
    {
        //保护时间，分
        uint nProtectTimeMining = GameConfigField.GetValue(GameConfigKeys.StarCapturePlayerCD);
        return nProtectTimeMining * 60;
    }

    public void Capture()
    {
        uint nSecTime = Player.GetCurServerTime();

        uint nCaptureTime = Player.PlayerBase.mCapture.GetLastCaptureTime();

        uint nProtectTime = GetProtectTimeMining();

        // A capture within the cooldown since the player's last capture is refused.
        if (nSecTime - nCaptureTime <= nProtectTime)
        {
            //抢夺保护中
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.CaptureCD).mStrContent);
            return;
        }

        if (mMiningPt.IsProtected())
        {
            //目标处于保护状态
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.CaptureProtect).mStrContent);
            return;
        }

        uint nMiningID = Player.PlayerBase.mCapture.GetCapturedMining();

        // uint.MaxValue means the player holds no captured point. If the held point is still
        // protected, capturing removes that protection, so the player must confirm first.
        if (uint.MaxValue != nMiningID)
        {
            MiningPoint pt = Singleton<MiningManager>.Instance().GetMiningPoint(nMiningID);

            if (pt.mProtectTime != 0 &&
                    pt.mProtectTime > nSecTime)
            {
                string szMsg = Table<StrDicField>.GetField((int)STRDIC_TYPE.CaptureUseLostPortect).mStrContent;
                AgainToVerify.ShowVerifyInfo(szMsg, CaptureEnsure);
                return;
            }
        }

        CaptureEnsure(null);
    }

    /// <summary>
    /// Reached directly with null or from the confirmation dialog. It clears protection on the
    /// player's held point, closes this dialog and starts a battle with capture type 0.
    /// </summary>
    public void CaptureEnsure(GameObject go)
    {
        AgainToVerify.CloseVerifyUI();

        uint nMiningID = Player.PlayerBase.mCapture.GetCapturedMining();

        if (uint.MaxValue != nMiningID)
        {
            MiningPoint pt = Singleton<MiningManager>.Instance().GetMiningPoint(nMiningID);
            pt.ClearProtect();
        }

        Close();
        StarCaptureBattleCmd cmd = new StarCaptureBattleCmd();

        cmd.mMiningID = mMiningPt.mID;
        cmd.mMingingPlayerName = mMiningPt.GetOwnerName();
        cmd.mCaptureType = 0;
        cmd.Condition = new StarCaptureBtCondition();

        BattleDelegate.BattleStart(cmd);
    }

    //抢夺
    public void Rob()
    {
        // Checks run in order and the first failure shows its tip: daily robs left, target is
        // player-owned, target unprotected, target's daily rob count under the configured cap,
        // target has stock.
        if (Player.PlayerBase.mCapture.GetRobLeaveTimesToday() <= 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.StarRobMaxTimes).mStrContent);
            return;
        }

        if (mMiningPt.IsPlayerState() == false)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.RobMonster).mStrContent);
            return;
        }

        if (mMiningPt.IsProtected())
        {
            //目标处于保护状态
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.CaptureProtect).mStrContent);
            return;
        }

        uint nTodayBeRobMax = GameConfigField.GetValue(GameConfigKeys.StarRobDayTimesMining);
        if (mMiningPt.mRobCount >= nTodayBeRobMax)
        {
            //该星球被抢夺次数达到上限
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.StarRobMaxTimesMine).mStrContent);
            return;
        }

        uint nStock = mMiningPt.mStock;
        if (nStock <= 0)
        {
            string szMsg = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.StarRobZeroRes).mStrContent, mMiningPt.GetOwnerName());
            CommonTip.PushMsg(szMsg);
            return;
        }

        uint nMiningID = Player.PlayerBase.mCapture.GetCapturedMining();

        if (uint.MaxValue != nMiningID)
        {
            MiningPoint pt = Singleton<MiningManager>.Instance().GetMiningPoint(nMiningID);

            // Unlike Capture, the warning here compares the held point's protection time with its
            // invade time rather than with the current time.
            if (pt.mProtectTime > pt.mInvadeTime)
            {
                string szMsg = Table<StrDicField>.GetField((int)STRDIC_TYPE.CaptureUseLostPortect).mStrContent;
                AgainToVerify.ShowVerifyInfo(szMsg, RobEnsure);
                return;
            }
        }

        RobEnsure(null);
    }

    /// <summary>
    /// Same path as CaptureEnsure, but starts the battle with capture type 1.
    /// </summary>
    public void RobEnsure(GameObject go)
    {
        AgainToVerify.CloseVerifyUI();

        uint nMiningID = Player.PlayerBase.mCapture.GetCapturedMining();

        if (uint.MaxValue != nMiningID)
        {
            MiningPoint pt = Singleton<MiningManager>.Instance().GetMiningPoint(nMiningID);
            pt.ClearProtect();
        }

        Close();

        BattleDelegate.BattleStart(new StarCaptureBattleCmd() { 
            mMiningID = mMiningPt.mID,
            mCaptureType = 1,
            mMingingPlayerName = mMiningPt.GetOwnerName(),
            Condition = new StarCaptureBtCondition()
        });
    }

    public void Gather()
    {
        // A point without output data returns silently, without a tip.
        MiningPointOut pt = mMiningPt.GetOut();
        if (null == pt)
        {
            return;
        }

        if (mMiningPt.mStock <= 0)
        {
            string szMsg = Table<StrDicField>.GetField((int)STRDIC_TYPE.CaptureGatherEmpty).mStrContent;
            CommonTip.PushMsg(szMsg);
            return;
        }

        CGStarCapture cg = new CGStarCapture();
        cg.mSendType = 1;
        cg.mMiningPointID = mMiningPt.mID;
        // Requests collection of the whole current stock. The dialog closes and a wait indicator
        // shows until the server replies.
        cg.mGatherCount = mMiningPt.mStock;
        Player.SendMessage(cg, Player.GameSession);

        Close();
        WaitUpdate.ShowWaitUpdate(Table<StrDicField>.GetField((int)STRDIC_TYPE.RequireData).mStrContent);
    }

    //显示公用
    void ShowCommon(MiningPoint pt)
    {
        MiningPointField field = Table<MiningPointField>.GetField(pt.mID);
        uiMiningPtName.text = ""+field.mName;
        uiOutPerMin.text = "" + pt.mOutputPercent;

        // A placeholder until Update writes the live countdown for producing points.
        uiNextOutDownTime.text = "-";
    }

    void Clear()
    {
        uiCaptureState.SetActive(false);
        UIGatherState.SetActive(false);

        if (null == mGather)
        {
            mGather = UIGatherState.GetComponent<StarCaptureDlgStateGather>();
        }

        if (null == mCapture)
        {
            mCapture = uiCaptureState.GetComponent<StarCaptureDlgStateCapture>();
        }
    }

    /// <summary>
    /// Walks every entry of the point's configured outputs and keeps the last value enumerated; it
    /// returns null when there are none.
    /// </summary>
    MiningPointOut GetFirstOutPut()
    {
        MiningPointField pointField = Table<MiningPointField>.GetField(mMiningPt.mID);
        MiningPointOut outpointFirst = null;
        foreach (KeyValuePair<uint, MiningPointOut> p in pointField.mOut)
        {
            outpointFirst = p.Value;
        }

        return outpointFirst;
    }

    //显示
    void SetIcon(UISprite icon, string atlasPath, string spritName)
    {
        icon.gameObject.AddComponent<SpriteLoader>();
        icon.gameObject.GetComponent<SpriteLoader>().atlasPath = atlasPath;
        icon.gameObject.GetComponent<SpriteLoader>().spriteName = spritName;
    }

    void BeginLoadIcon()
    {
        // Adds the PanelLoader only once, however often Show runs.
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
    } 
}
