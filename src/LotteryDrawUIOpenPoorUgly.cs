/*
 * Runs a lottery draw panel for single and multi draws, from the space and payment checks through
 * to the staged reveal of the results. Each draw goes check, then pay or use a free draw, then a
 * Pre-open step that picks award pools, grants awards, updates player counters and sends a
 * CGLotter message. After the sprites load, timed Invoke callbacks play the box animation and
 * reveal the awards. mbMuti selects the branch at each shared step. mMutiAwardList holds the
 * results for both modes, and the single draw uses element 0. A commander award hands control to
 * uiAdvance until OnAdvanceClose is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LotteryDrawUIOpenPoorUgly : MonoBehaviour
{
    /// <summary>
    /// The closed-box view; it is swapped with uiOpen during the opening animation.
    /// </summary>
    public GameObject uiUnOpen; // unopen
    public GameObject uiOpen;
    public GameObject uiOnceResObj;
    public List<UISprite> uiMutiResIconList = new List<UISprite>();
    public List<UILabel> uiMutiResLabelList = new List<UILabel>();
    public List<GameObject> uiMutiResObjList = new List<GameObject>();
    public GameObject uiMutiResobj;

    public GameObject uiInfoObj;    
    public UISprite uiOnecResIcon;
    public UILabel uiOnceResNum;
    public Animation uiAnimation;
    public GameObject uiAgainBuyOne;
    public LotteryDrawUIShowAdvance uiAdvance;

    public UISprite uiNeedMoneyIcon;    // 花费
    public UILabel uiNeedMoneyNum;      // 花费
    public GameObject uiAgainBuyMuti;   // 重刷10M
    public GameObject uiEnsure;     // 确认
    public UILabel uiName;          // 名字
    public UILabel uiExTips;

    // value
    private bool mbMuti = false;
    private LotteryDrawPoorUglyInterface mInterface;
    /// <summary>
    /// Results of the current draw. A single draw stores one entry at index 0, and a multi draw
    /// stores one entry per slot in the uiMutiRes lists.
    /// </summary>
    public AddAwardResultList mMutiAwardList = new AddAwardResultList();
    /// <summary>
    /// Index of the next multi result to reveal; it is reset to 0 before each reveal sequence.
    /// </summary>
    private int mMutiRecIndex = 0;
    /// <summary>
    /// Delays in seconds passed to Invoke. Closed box 0.5, then open animation 1.2, then drop 0.1;
    /// after that the name appears at 0.4 and the info panel at 0.9, both counted from the reveal.
    /// </summary>
    private float uiUnOpenTime = 0.5f;
    private float uiOpenTime = 1.2f;
    private float uiItemOverTime = 0.9f;
    private float uiNameShowTime = 0.4f;
    private float uiSingleDropTime = 0.1f;

    /// <summary>
    /// Loaded on first use in either Pre-open method and reused after that.
    /// </summary>
    private LotterConfigField mLotterCfgField;
    /// <summary>
    /// True when the current draw was not paid for, because the pay callback received a null
    /// command.
    /// </summary>
    private bool mbFreeLotter = false;

    private void Start()
    {
        // Both retry buttons and the confirm button are bound once here, so Init must have
        // supplied mInterface before any of them is clicked.
        UIEventListener.Get(uiAgainBuyOne).onClick = AgainBuyOne;
        UIEventListener.Get(uiAgainBuyMuti).onClick = AgainBuyMuti;

        UIEventListener.Get(uiEnsure).onClick = Ensure;
    }

    public void Init(LotteryDrawPoorUglyInterface inface)
    {
        mInterface = inface;
    }

    // 显示购买一次
    public void ShowByeOneUI()
    {
        mbMuti = false;

        HideGameObj();

        CheckOpenOnce();
    }

    // 显示购买10次
    public void ShowBuyMutiUI()
    {
        mbMuti = true;

        HideGameObj();

        CheckOpenMuti();
    }

    // 部分特殊奖励展示完毕之后回调    
    public void OnAdvanceClose()
    {
        // Puts the panel back at mLastPos, which MoveHideUI saved before the commander view
        // opened.
        MoveShowUI();

        if (mbMuti == true)
        {
            // During a multi reveal, a commander slot leaves its tween without a finish callback,
            // so this call continues the sequence with the next slot.
            OnMutiShowFinished(null);
        }
    }

    void OnUnopenOver()
    {       
        uiOpen.SetActive(true);
        uiUnOpen.SetActive(false);
        uiAnimation.Stop();
        uiAnimation.Play();
        // Invoke looks up the method by its string name, so renaming any timed callback breaks the
        // chain without a compile error.
        Invoke("OnOpenOver", uiOpenTime);
    }

    void OnOpenOver()
    {
        uiOpen.SetActive(true);
        uiUnOpen.SetActive(false);
        if (mbMuti == true)
        {
            Invoke("OnMutiPlayerOver", uiSingleDropTime);
        }
        else
        {
            uiOnceResObj.SetActive(true);
            Invoke("OnOpenOnce", uiSingleDropTime);
        }
    }

    private void LoadOnceEnd()
    {
        // Brings the single result slot back from the offset that MoveHideSingle set in
        // PreOpenOnce.
        MoveShowSingle();

        uiUnOpen.SetActive(true);
        uiOpen.SetActive(false);
        uiInfoObj.SetActive(false);
        uiOnceResNum.gameObject.SetActive(false);
        uiAnimation.Stop();
        uiAnimation.Play();

        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.slottery_boxopen;
        PlayNormalSound.sui_AudioSource.audio.Play();

        Invoke("OnUnopenOver", uiUnOpenTime);
    }

    private void LoadMutiEnd()
    {
        uiAnimation.Stop();
        uiAnimation.Play();

        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.slottery_boxopen;
        PlayNormalSound.sui_AudioSource.audio.Play();

        Invoke("OnUnopenOver", uiUnOpenTime);
    }    

    private void PreOpenOnce()
    {
        // Must be paired with MoveShowSingle. Calling it twice without a show in between would
        // overwrite the saved position with the shifted one.
        MoveHideSingle();

        // One server time is read here and used both as the message client time and as the stored
        // last-draw time.
        uint lastTime = Player.GetCurServerTime();

        if (mLotterCfgField == null)
        {
            mLotterCfgField = mInterface.GetLotterCfg();
        }
        gameObject.SetActive(true);
        uiOnceResObj.SetActive(true);
        uint awardPool = 0;


        int nFreeIndex = mInterface.GetFreeIndex();
        int nMutiNum = Player.PlayerBase.GetPlayerMD(GameMD.MD_LOTTER_POOR_TOGATHER);
        LotterOnceType contentType = LotterOnceType.LotterRandom;
        uint lastAwardTime = mInterface.GetLastAwardTime();
        // case 1
        if (nFreeIndex == 0 && lastAwardTime == 0)
        {
            awardPool = mLotterCfgField.mFirstAwardPool;
        }

        if (awardPool != 0 && awardPool != uint.MaxValue)
        {
            contentType = LotterOnceType.LotterFirst;
        }
        else
        {
            // case 2
            if (nMutiNum >= mLotterCfgField.mFixAwardNum - 1)
            {
                awardPool = mLotterCfgField.mFixAwardPool;
            }

            if (awardPool != 0 && awardPool != uint.MaxValue)
            {
                contentType = LotterOnceType.LotterGather;
            }
            else
            {
                // Random pool for the single draw. The 3 here and the 3u passed to AddAwardPool
                // match, and the multi draw uses 4 for both.
                awardPool = mLotterCfgField.GetAwardRandomPool(3);
                if (awardPool == 0 || awardPool == uint.MaxValue)
                {
                    Debug.LogError("OnOpenOnce Get Random AwardPool Error");
                }

                contentType = LotterOnceType.LotterRandom;
            }
        }

        List<uint> awardPoolList = new List<uint>();
        awardPoolList.Add(awardPool);

        CostAndGetTipDataList getTipData = new CostAndGetTipDataList();
        getTipData.Clear();
        mMutiAwardList = PlayerInterface.AddAwardPool(awardPoolList, 1, 3u, getTipData);
        // If no award was granted, the method stops before the tip, the counters, the server
        // message and the animation.
        if (mMutiAwardList.Count <= 0)
        {
            return;
        }

        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_LotterNormal, getTipData);

        LotterDrawUIItemBox box = uiOnceResObj.GetComponent<LotterDrawUIItemBox>();
        PreLoadAward(uiOnecResIcon, uiOnceResNum, box, mMutiAwardList[0]);
        // set free index
        if (mbFreeLotter == true)
        {
            int nDayTimes = mInterface.GetTodayCount();
            ++nDayTimes;
            Player.PlayerBase.SetPlayerMD(GameMD.MD_LOTTER_POOR_TODAY_TIMES, nDayTimes);
            Player.PlayerBase.SetPlayerMD(GameMD.MD_LOTTER_POOR_LAST_TIME, lastTime);

            if (nFreeIndex <= mLotterCfgField.mMutiNum)
            {
                ++nFreeIndex;
                Player.PlayerBase.SetPlayerMD(GameMD.MD_LOTTER_POOR_FREE_SECT, nFreeIndex);
            }
        }


        if (contentType == LotterOnceType.LotterGather)
        {
            Player.PlayerBase.SetPlayerMD(GameMD.MD_LOTTER_POOR_TOGATHER, 0);
        }
        else
        {
            ++nMutiNum;
            Player.PlayerBase.SetPlayerMD(GameMD.MD_LOTTER_POOR_TOGATHER, nMutiNum);
        }

        // send son-service msg
        CGLotter msglot = new CGLotter();
        msglot.SetLotterType(LotterMsgType.LotterPoorOnce);
        msglot.ClientTime = lastTime;
        Player.SendMessage(msglot);


        // The open sequence starts only after the sprite resources on this object have loaded,
        // through the LoadOnceEnd callback.
        UIResHelper.LoadSpriteRes(gameObject, LoadOnceEnd);

        EventMgr.FireEvent(EventEnum.OnFreeLotterOpen);
    }   
   
    void OnOpenOnce()
    {
        // 展示给玩家
        ShowAward(uiOnecResIcon, uiOnceResNum, mMutiAwardList[0]);
        // Commander awards skip the item sound here and get their own display through ShowAward.
        if (!mMutiAwardList[0].mbCommander)
        {
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.slottery_boxitem;
            PlayNormalSound.sui_AudioSource.audio.Play();
        }
        Invoke("ShowSingleName", uiNameShowTime);
        Invoke("OnItemShowOver", uiItemOverTime);
    }

    void ShowSingleName()
    {
        uiName.gameObject.SetActive(true);
    }

    void OnItemShowOver()
    {
        uiInfoObj.SetActive(true);
        if (mbMuti == true)
        {
            uiAgainBuyOne.SetActive(false);
            uiAgainBuyMuti.SetActive(true);
            // The retry cost comes from the multi cost in multi mode and from the current
            // free-round cost otherwise.
            uiNeedMoneyNum.text = mInterface.GetLotterField().mMutiCostNum.ToString();
        }
        else
        {
            uiAgainBuyOne.SetActive(true);
            uiAgainBuyMuti.SetActive(false);
            uiOnceResNum.gameObject.SetActive(true);
            FreeLotter roundField = mInterface.GetFreeLotterRound();
            uiNeedMoneyNum.text = roundField.mCostNum.ToString();
        }
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_LOTTER);
    }

    // 再来一次
    void AgainBuyOne(GameObject go)
    {
		ItemToolTip.HideToolTip();
		EquipToolTip.HideToolTip();
        ShowByeOneUI();
    }

    // 再买10次
    void AgainBuyMuti(GameObject go)
    {
		ItemToolTip.HideToolTip();
		EquipToolTip.HideToolTip();
        ShowBuyMutiUI();
    }

    // 确认
    void Ensure(GameObject go)
    {
		ItemToolTip.HideToolTip();
		EquipToolTip.HideToolTip();
        gameObject.SetActive(false);
    }

    void HideGameObj()
    {
        uiExTips.gameObject.SetActive(false);
        uiName.gameObject.SetActive(false);
    }   

    void CheckOpenOnce()
    {
        // 检查包裹空格子
        if (ItemOperate.GetPackageSpace((int)UISlotPanel.BagType.Bag_CommonItem) <= 0
            || ItemOperate.GetPackageSpace((int)UISlotPanel.BagType.Bag_Equip) <= 0)
        {
            //  判断奖励
            if (Player.Mail.mSysPlayerMail.Count >= 50)
            {
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.LotterMailFull));
                return;
            }

            string msg = StrDicField.GetStr(STRDIC_TYPE.LotterOnlyBagFull);
            // The confirm dialog calls OnCheckOnceOver with a non-null button object, and the
            // direct path passes null.
            AgainToVerify.ShowVerifyInfo(msg, OnCheckOnceOver, SettingMgr.PlayFlag.Play_Lottery);
        }
        else
        {            
            OnCheckOnceOver(null);
        }
    }

    public void OnCheckOnceOver(GameObject go)
    {
        // A non-null go means the call came from the confirm dialog, which then has to be closed.
        if (null != go)
        {
            AgainToVerify.CloseVerifyUI();
        }

        uint clientTime = Player.GetCurServerTime();
        bool bFree = IsFreeLotter(clientTime);
        if (bFree == true)
        {
            // Passing a null command is how OnceOpenCallBack marks the draw as free.
            OnceOpenCallBack(null);
        }
        else
        {
            FreeLotter roundField = mInterface.GetFreeLotterRound();
            // With no free-round config the draw is dropped without charging anything.
            if (roundField == null)
            {
                return;
            }
            CommonCurrencyCmd cmd = new CommonCurrencyCmd();
            cmd.SetType(CurrencyLogicType.CULOGIC_LOTTER);
            cmd.SetArgs(OnceOpenCallBack, null);
            int costType = roundField.mCostType;
            uint costNum = (uint)roundField.mCostNum;
            cmd.AddCost((CurrencyType)costType, costNum);
            CurrencyExProxy.UseCurrency(cmd);
        }       
    }

    void CheckOpenMuti()
    {
        if (ItemOperate.GetPackageSpace((int)UISlotPanel.BagType.Bag_CommonItem) <= 0
            || ItemOperate.GetPackageSpace((int)UISlotPanel.BagType.Bag_Equip) <= 0)
        {
            // 判断邮件奖励
            if (Player.Mail.mSysPlayerMail.Count >= 50)
            {
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.LotterMailFull));
                return;
            }

            string msg = StrDicField.GetStr(STRDIC_TYPE.LotterOnlyBagFull);
            AgainToVerify.ShowVerifyInfo(msg, OnCheckMutiOver, SettingMgr.PlayFlag.Play_Lottery);
        }
        else
        {
            OnCheckMutiOver(null);
        }       
    }

    void OnCheckMutiOver(GameObject go)
    {
        if (null != go)
        {
            AgainToVerify.CloseVerifyUI();
        }

        // Multi draws are always charged; no free check happens on this path.
        CommonCurrencyCmd cmd = new CommonCurrencyCmd();
        cmd.SetType(CurrencyLogicType.CULOGIC_LOTTER);
        cmd.SetArgs(MutiOpenCallBack, null);
        int costType = mInterface.GetLotterField().mMutiCostType;
        uint costNum = (uint)mInterface.GetLotterField().mMutiCostNum;
        cmd.AddCost((CurrencyType)costType, costNum);
        CurrencyExProxy.UseCurrency(cmd);
    }

    bool IsFreeLotter(uint nCurTime)
    {       
        // over default day free count
        int nTodayCount = mInterface.GetTodayCount();       
        // A draw is free only if all four conditions hold: today's count is below
        // mMaxDayFreeCount, the last award time is not after now, a round config exists, and the
        // time gap has passed.
        if (nTodayCount >= mInterface.GetLotterField().mMaxDayFreeCount)
        {
            return false;
        }
        uint lastAwardTime = mInterface.GetLastAwardTime();
        // This check keeps the unsigned subtraction below from wrapping around.
        if ((lastAwardTime > nCurTime))
        {
            return false;
        }
        FreeLotter roundField = mInterface.GetFreeLotterRound();
        if (roundField == null)
        {
            return false;
        }
        int nTimeGap = roundField.mTimeGap;       
        // Example: last award at 1000, now 1500, gap 600. Then 500 < 600, so the draw is not free
        // yet. At 1600 it becomes free.
        if ((nCurTime - lastAwardTime) < nTimeGap)
        {
            return false;
        }
        return true;
    }

    void OnceOpenCallBack(CommonCurrencyCmd cmd)
    {
        if (cmd == null)
        {
            mbFreeLotter = true;
        }
        else
        {
            mbFreeLotter = false;
        }
        uiOnceResNum.text = string.Empty;

        gameObject.SetActive(true);
        uiMutiResobj.SetActive(false);
        // Hides the multi-result slots so that only the single result shows.
        foreach (GameObject item in uiMutiResObjList)
        {
            item.SetActive(false);
        }
        PreOpenOnce();
    }


    void MutiOpenCallBack(CommonCurrencyCmd cmd)
    {

        if (cmd == null)
        {
            mbFreeLotter = true;
        }
        else
        {
            mbFreeLotter = false;
        }

        gameObject.SetActive(true);
        uiOnceResObj.SetActive(false);
        // Starts in the closed-box state with the info panel hidden. LoadMutiEnd then runs the
        // same timed open chain as the single draw.
        uiUnOpen.SetActive(true);
        uiOpen.SetActive(false);
        uiInfoObj.SetActive(false);

        PreOpenMuti();        
    }

    void PreOpenMuti()
    {        
        // Turns every multi slot on and shifts the whole group 2048 units along x. MoveShowMuti
        // restores the saved position, so the two calls must alternate.
        MoveHideMuti();

        mMutiAwardList.Clear();
        uint lastTime = Player.GetCurServerTime();

        if (mLotterCfgField == null)
        {
            mLotterCfgField = mInterface.GetLotterCfg();
        }
        gameObject.SetActive(true);
        List<uint> awardPoolList = new List<uint>();
        int nStart = 0;
        // When mMutiFixPool is above 1, it fills the first slot. Example: mMutiNum 10 with a fixed
        // pool gives 1 fixed and 9 random pools; without one it gives 10 random pools.
        if (mLotterCfgField.mMutiFixPool > 1)
        {
            uint awardPoolFix = (uint)mLotterCfgField.mMutiFixPool;
            awardPoolList.Add(awardPoolFix);
            ++nStart;
        }

        for (int i = nStart; i < mLotterCfgField.mMutiNum; ++i)
        {
            uint awardPool = mLotterCfgField.GetAwardRandomPool(4);
            awardPoolList.Add(awardPool);
        }
        CostAndGetTipDataList getTipData = new CostAndGetTipDataList();
        getTipData.Clear();
        // mMaxCommanderNum is passed as the limit for this batch.
        mMutiAwardList = PlayerInterface.AddAwardPool(awardPoolList, mLotterCfgField.mMaxCommanderNum, 4u, getTipData);
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_LotterNormal10, getTipData);

        // The slot lists are indexed by result position, so each of the three uiMutiRes lists
        // needs at least as many entries as mMutiAwardList has.
        for (int i = 0; i < mMutiAwardList.Count; ++i)
        {
            AddAwardResult item = mMutiAwardList[i];
            LotterDrawUIItemBox box = uiMutiResObjList[i].GetComponent<LotterDrawUIItemBox>();
            PreLoadAward(uiMutiResIconList[i], uiMutiResLabelList[i], box, item);
        }

        UIResHelper.LoadSpriteRes(gameObject, LoadMutiEnd);


        // send son-service msg
        CGLotter msglot = new CGLotter();
        msglot.SetLotterType(LotterMsgType.LotterPoorMuti);
        msglot.ClientTime = lastTime;
        Player.SendMessage(msglot);
    }

    void OnMutiPlayerOver()
    {
        // Restores the group position and hides every slot, so CheckMutiRecShow can reveal the
        // slots one at a time.
        MoveShowMuti();
        mMutiRecIndex = 0;
        CheckMutiRecShow();
    }

    void OnMutiShowFinished(UITweener tween)
    {
        // The sequence ends after mMutiNum reveals. CheckMutiRecShow also ends it when the results
        // run out first.
        if (mMutiRecIndex >= mLotterCfgField.mMutiNum)
        {
            OnItemShowOver();
            return;
        }

        CheckMutiRecShow();
    }      

    void CheckMutiRecShow()
    {
        // The slot is shown before the end check, so the last valid index is revealed and nothing
        // past the list is touched.
        if (mMutiRecIndex < mMutiAwardList.Count)
        {
            uiMutiResObjList[mMutiRecIndex].SetActive(true);
        }

        if (mMutiRecIndex >= mMutiAwardList.Count)
        {
            OnItemShowOver();
            return;
        }
        AddAwardResult mixRet = mMutiAwardList[mMutiRecIndex];
        ShowAward(uiMutiResIconList[mMutiRecIndex], uiMutiResLabelList[mMutiRecIndex], mixRet);
        if (!mixRet.mbCommander)
        {
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.slottery_boxitem;
            PlayNormalSound.sui_AudioSource.audio.Play();
        }
        
        TweenAlpha tween = uiMutiResObjList[mMutiRecIndex].GetComponent<TweenAlpha>();
        // The index advances before the tween plays, so the next callback handles the following
        // slot.
        ++mMutiRecIndex;

        bool bNeedWait = false;
        // A commander result pauses the chain: its tween gets no finish callback, and
        // OnAdvanceClose resumes the reveal.
        if (mixRet.mbCommander)
        {
            bNeedWait = true;
        }
        if (null != tween)
        {
            tween.Reset();
            if (bNeedWait == false)
            {
                tween.onFinished = OnMutiShowFinished;
            }
            else
            {
                tween.onFinished = null;
            }
            tween.Play(true);
        }
        else
        {
            // A slot without a TweenAlpha moves straight on, so the remaining slots are processed
            // recursively in one frame.
            OnMutiShowFinished(null);
        }
    }

    void PreLoadAward(UISprite icon, UILabel uiNum, LotterDrawUIItemBox box, AddAwardResult awdRet)
    {
        // Fills a slot's icon and count and the shared uiName label before the reveal. In multi
        // mode uiName ends up holding the name of the last result preloaded.
        AwardInfoField awardInfo = awdRet.mAwdField;
        if (null != box)
        {
            box.SetField(awardInfo);
        }
        // Money awards leave the icon, count and name unchanged.
        if (awardInfo.miAwardType == (int)AwardInfoField.AwardType.eMoney)
        {
        }
        else if (awardInfo.miAwardType == (int)AwardInfoField.AwardType.eEquip)
        {
            EquipField equip = Table<EquipField>.GetField(awardInfo.miType);
            UIResHelper.SetSpriteImg(icon, equip.mEquipAltasName, equip.mImageName);
            uiName.text = equip.mEquipName;
            uiNum.text = string.Empty;
        }
        else if (awardInfo.miAwardType == (int)AwardInfoField.AwardType.eItem)
        {
            bool bSpecAward = false;
            ItemField item = Table<ItemField>.GetField(awardInfo.miType);
           
            // A granted commander shows the commander's large head and name with no count. The box
            // field is cleared, so the box holds no item data.
            if (awdRet.mbCommander == true)
            {
                uiNum.text = string.Empty;
                CommanderField cmdField = Table<CommanderField>.GetField(awdRet.mCmdArchive.muCommanderType);
                uiName.text = cmdField.mCommanderName;
                
                UIResHelper.SetSpriteImg(icon, cmdField.mBigHeadAltas, cmdField.mBigHeadImageName);
                bSpecAward = true;
                if (null != box)
                {
                    box.SetField(null);
                }
            }
            else
            {
                uiNum.text = string.Empty;
                // un-lost commander
                uint commanderID = PlayerInterface.GetCommanderAward(awdRet.mAwdField);
                if (commanderID != 0 && commanderID != uint.MaxValue)
                {
                    CommanderField cmdField = Table<CommanderField>.GetField(commanderID);              
                    uiName.text = cmdField.mCommanderName;
                    UIResHelper.SetSpriteImg(icon, item.mItemAltasName, item.mImageName);
                    bSpecAward = true;
                }
            }

            if (!bSpecAward)
            {
                UIResHelper.SetSpriteImg(icon, item.mItemAltasName, item.mImageName);
                uiName.text = item.mItemName;
                // A count is shown only when it is positive; otherwise the label stays empty from
                // the earlier reset.
                if (awardInfo.miNum > 0)
                {
                    uiNum.text = awardInfo.miNum.ToString();
                }
            }
        }
    }       

    /// <summary>
    /// Runs at reveal time, after PreLoadAward. Only item awards have effects here: a tip line,
    /// plus the commander view for commander results.
    /// </summary>
    void ShowAward(UISprite icon, UILabel uiNum, AddAwardResult awdRet)
    {
        AwardInfoField awardInfo = awdRet.mAwdField;
        if (awardInfo.miAwardType == (int)AwardInfoField.AwardType.eMoney)
        {
        }
        else if (awardInfo.miAwardType == (int)AwardInfoField.AwardType.eEquip)
        {        
         
        }
        else if (awardInfo.miAwardType == (int)AwardInfoField.AwardType.eItem)
        {          
            if (awdRet.mbCommander == true)
            {
                CommanderField cmdField = Table<CommanderField>.GetField(awdRet.mCmdArchive.muCommanderType);
                string msg = StrDicField.GetStr(STRDIC_TYPE.CommanderHaveAdd);
                msg = string.Format(msg, cmdField.mCommanderName);
                uiExTips.gameObject.SetActive(true);
                uiExTips.text = msg;

                // The panel is shifted aside while uiAdvance shows the commander, and
                // OnAdvanceClose moves it back.
                MoveHideUI();
                uiAdvance.ShowPoorUI(awdRet.mCmdArchive, this);
            }
            else
            {
                // A nonzero ID other than uint.MaxValue means the award became an item tied to a
                // commander, so only a tip is shown.
                uint mGetID = PlayerInterface.GetCommanderAward(awdRet.mAwdField);
                if (mGetID != 0 && mGetID != uint.MaxValue)
                {
                    uiExTips.gameObject.SetActive(true);
                    uiExTips.text = StrDicField.GetStr(STRDIC_TYPE.LotterGetCommanderAsItem);
                }
            }

        }       
    }

    private Vector3 mLastPos = new Vector3();
    private Vector3 mLastMutiItemPos = new Vector3();
    private Vector3 mLastSingItemPos = new Vector3();
    /// <summary>
    /// Saves the current position and shifts the panel 4096 units along x. A second call before
    /// MoveShowUI would lose the original position.
    /// </summary>
    void MoveHideUI()
    {
        mLastPos = gameObject.transform.localPosition;
        gameObject.transform.localPosition = new Vector3(mLastPos.x + 4096, mLastPos.y, mLastPos.z);
    }

    void MoveShowUI()
    {
        gameObject.transform.localPosition = mLastPos;
    }

    void MoveHideMuti()
    {
        uiMutiResobj.SetActive(true);
        foreach (GameObject item in uiMutiResObjList)
        {
            item.SetActive(true);
        }
        foreach (UISprite item in uiMutiResIconList)
        {
            item.gameObject.SetActive(true);
        }

        foreach (UILabel item in uiMutiResLabelList)
        {
            item.gameObject.SetActive(true);
        }

        mLastMutiItemPos = uiMutiResobj.transform.localPosition;
        uiMutiResobj.transform.localPosition = new Vector3(mLastMutiItemPos.x + 2048, mLastMutiItemPos.y, mLastMutiItemPos.z);       
    }

    void MoveShowMuti()
    {       
        uiMutiResobj.transform.localPosition = mLastMutiItemPos;
        foreach (GameObject item in uiMutiResObjList)
        {
            item.SetActive(false);
        }
        // Slots are hidden, but their icons and labels are kept active for the reveal.
        foreach (UISprite item in uiMutiResIconList)
        {
            item.gameObject.SetActive(true);
        }

        foreach (UILabel item in uiMutiResLabelList)
        {
            item.gameObject.SetActive(true);
        }
    }
    void MoveHideSingle()
    {
        mLastSingItemPos = uiOnceResObj.transform.localPosition;
        uiOnceResObj.transform.localPosition = new Vector3(mLastSingItemPos.x + 4096, mLastSingItemPos.y, mLastSingItemPos.z);
        uiOnceResObj.SetActive(true);
        uiOnecResIcon.gameObject.SetActive(true);
    }

    void MoveShowSingle()
    {
        uiOnceResObj.transform.localPosition = mLastSingItemPos;
    }
}

// 抽奖返回结果
public class AddAwardResult
{
    /// <summary>
    /// True when the award granted a commander. mCmdArchive is then read for the commander type and
    /// passed to uiAdvance.
    /// </summary>
    public bool mbCommander;            // 是否指挥官
    public CommanderArchive mCmdArchive;    // 指挥官档案
    public AwardInfoField mAwdField;     // 奖励内容    
}

/// <summary>
/// Named list of draw results as returned by PlayerInterface.AddAwardPool.
/// </summary>
public class AddAwardResultList : List<AddAwardResult>
{

}
