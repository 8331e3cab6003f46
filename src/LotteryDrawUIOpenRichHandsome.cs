/*
 * Drives the premium box draw screen for both single and multi draws. A draw starts in
 * ShowByeOneUI or ShowBuyMutiUI and passes a bag and mail space check. It then runs free (single
 * only, once the time gap has passed) or pays through CurrencyExProxy. The open callback rolls
 * awards locally with PlayerInterface.AddAwardPool, updates player counters and sends CGLotter.
 * The reveal is a chain of Invoke timers and tween callbacks that ends with the buy-again and
 * confirm buttons. Commander awards hand off to LotteryDrawUIShowAdvance, which calls
 * OnAdvanceClose to resume.
 */
using System.Collections.Generic;
using UnityEngine;
//高级抽奖开箱子

public class LotteryDrawUIOpenRichHandsome : MonoBehaviour
{
    public GameObject uiUnOpen;     //未开前
    public GameObject uiOpen;       //开后
    public GameObject uiOnceResObj; //单次结果根结点

    public List<UISprite> uiMutiResIconList = new List<UISprite>();  //多次结果列表
    public List<UILabel> uiMutiResLabelList = new List<UILabel>();
    public List<GameObject> uiMutiResObjList = new List<GameObject>();
    public GameObject uiMutiResobj;     //多次结果根列表
	
    public UISprite uiOnecResIcon;  //单次显示结果的
    public UILabel uiOnceResNum;
    public UILabel uiName;          //两次结果共用name
    public Animation uiAnimation;   //宝箱开动画
    public GameObject uiAgainBuyOne;    //单次，再次购买
    public GameObject uiInfoObj;        //gameobject总
    public UILabel uiExTips;            //展示武将时要展示的文字

    public LotteryDrawUIShowAdvance uiAdvance;//详细展示物品界面
    public UISprite uiNeedMoneyIcon;
    public UILabel uiNeedMoneyNum;

    public GameObject uiAgainBuyMuti;//多次，再次购买
    public GameObject uiEnsure;      //确定离开结点

    /// <summary>
    /// Chooses the single or multi branch in OnOpenOver and OnItemShowOver; it is set by
    /// ShowByeOneUI or ShowBuyMutiUI before anything else runs.
    /// </summary>
    private bool mbMuti;            //是否十连抽
    /// <summary>
    /// Delays in seconds for Invoke: OnUnopenOver fires 0.5 after sprites load and OnOpenOver 1.2
    /// after that. The reveal follows 0.1 later. The name appears 0.4 and the buttons 0.9 after the
    /// reveal.
    /// </summary>
    private float uiUnOpenTime = 0.5f;              //开动画时间
    private float uiOpenTime = 1.2f;                //开前开动画时间
    private float uiItemOverTime = 0.9f;            //开箱子后多久显示出来
    private float uiNameShowTime = 0.4f;            //物体来了多久后开始显示名字
    private float uiSingleDropTime = 0.1f;          //选中开启箱子后退出时间

    private LotteryDrawRichHandsomeInterface mInterface;

    #region 逻辑
    /// <summary>
    /// Index of the next multi slot to reveal. It is reset to 0 in OnMutiPlayerOver and advanced
    /// once per CheckMutiRecShow, so it carries the position across tween and advance-view
    /// callbacks.
    /// </summary>
    private int mMutiRecIndex;                      //记录动态显示多次物品的位置
    /// <summary>
    /// Awards of the current draw; a single draw uses only element 0. Each AddAwardPool call
    /// assigns a new list.
    /// </summary>
    public AddAwardResultList mMutiAwardList = new AddAwardResultList();
    /// <summary>
    /// Fetched from mInterface.GetLotterCfg on the first draw and reused afterwards.
    /// </summary>
    private LotterConfigField mLotterCfgField;      //抽奖配置
    /// <summary>
    /// True only when the open callback got a null command, which is how OnCheckOnceOver marks a
    /// free single draw. PreOpenOnce then stores the time and advances the free counter.
    /// </summary>
    private bool mbFreeLotter;                      //是否属于免费抽奖
    #endregion

    #region 逻辑显示优化

    /// <summary>
    /// Positions saved by MoveHideUI, MoveHideMuti and MoveHideSingle and restored by the matching
    /// Move*Show. Each hide must run before its show.
    /// </summary>
    private Vector3 mLastPos;           //位置信息
    private Vector3 mLastMutiItemPos;
    private Vector3 mLastSingItemPos;

    #endregion

    void Start()
    {
        UIEventListener.Get(uiAgainBuyOne).onClick = AgainBuyOne;
        UIEventListener.Get(uiAgainBuyMuti).onClick = AgainBuyMuti;
        UIEventListener.Get(uiEnsure).onClick = Ensure;
    }

    public void Init(LotteryDrawRichHandsomeInterface inface)
    {
        mInterface = inface;
    }

    #region 客户端开箱子逻辑处理

    //单次购买界面
    public void ShowByeOneUI()
    {
        mbMuti = false;

        //首先预先隐藏部分结点
        HideGameObj();

        CheckOpenOnce();
    }

    //多次购买界面
    public void ShowBuyMutiUI()
    {
        mbMuti = true;

        //首先预先隐藏部分结点
        HideGameObj();

        CheckOpenMuti();
    }

    /// <summary>
    /// Resume point after LotteryDrawUIShowAdvance closes. Puts the panel back where MoveHideUI
    /// found it, and for a multi draw continues the reveal that CheckMutiRecShow paused on a
    /// commander.
    /// </summary>
    public void OnAdvanceClose()
    {
        MoveShowUI();
        if (mbMuti)
        {
            OnMutiShowFinished(null);
        }
        else
        {
        }
    }

    //未开前过了过场时间，将开前的显示
    void OnUnopenOver()
    {
        // Swaps the closed box for the open one, replays the box animation and schedules
        // OnOpenOver after uiOpenTime.
        uiOpen.SetActive(true);
        uiUnOpen.SetActive(false);
        uiAnimation.Stop();
        uiAnimation.Play();     //播放开箱子动画
        Invoke("OnOpenOver", uiOpenTime);
    }

    //开了且显示过对应物体
    void OnOpenOver()
    {
        uiOpen.SetActive(true);
        uiUnOpen.SetActive(false);

        // Multi draws continue in OnMutiPlayerOver, which reveals slots one at a time. Single
        // draws activate the result root and reveal it in OnOpenOnce.
        if (mbMuti)
        {
            Invoke("OnMutiPlayerOver", uiSingleDropTime);
        }
        else
        {
            uiOnceResObj.SetActive(true);
            Invoke("OnOpenOnce", uiSingleDropTime);
        }
    }

    #endregion


    #region 开奖逻辑

    //单次获得结束
    void LoadOnceEnd()
    {
        // Runs when UIResHelper.LoadSpriteRes has loaded the sprites. It restores the result root
        // position, resets to the closed box with info and count hidden, plays the box-open sound
        // and schedules OnUnopenOver.
        MoveShowSingle();

        uiUnOpen.SetActive(true);
        uiOpen.SetActive(false);
        uiInfoObj.SetActive(false);
        uiOnceResNum.gameObject.SetActive(false);
        uiAnimation.Stop();
        uiAnimation.Play();     //播放开前动画

        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.slottery_boxopen;
        PlayNormalSound.sui_AudioSource.audio.Play();

        Invoke("OnUnopenOver", uiUnOpenTime);   //一定时间后身播放开动画
    }

    //结果列表获取出来了
    void LoadMutiEnd()
    {
        // MutiOpenCallBack already set the closed-box state. The slots stay moved aside until
        // OnMutiPlayerOver calls MoveShowMuti.
        uiAnimation.Stop();
        uiAnimation.Play();     //播放开前动画

        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.slottery_boxopen;
        PlayNormalSound.sui_AudioSource.audio.Play();

        Invoke("OnUnopenOver", uiUnOpenTime);   //一定时间后身播放开动画
    }

    /// <summary>
    /// Rolls and records one award. It runs only after the space check and either a free draw or a
    /// paid currency command. It then preloads the result, updates counters, sends CGLotter and
    /// loads sprites, which starts the reveal in LoadOnceEnd.
    /// </summary>
    void PreOpenOnce()
    {
        // Moves the result root aside while its sprites are set; LoadOnceEnd moves it back.
        MoveHideSingle();

        uint nCurTime = Player.GetCurServerTime();

        if (mLotterCfgField == null)
        {
            mLotterCfgField = mInterface.GetLotterCfg();
        }

        gameObject.SetActive(true);
        uiOnceResObj.SetActive(true);

        uint nPoolID = 0;            //使用抽奖池，也就是awardfield的ID
        int nFreeIndex = mInterface.GetFreeIndex();
        //功能点击函数
        int nTotherNum = (int)Player.PlayerBase.GetPlayerMD(GameMD.MD_LOTTER_RICH_TOGATHER);  //第几次了

        LotterOnceType eOnceType = LotterOnceType.LotterRandom;
        uint nLastTime = mInterface.GetLastAwardTime();
        // The first-draw pool applies only when no free draw has been counted and no award time is
        // recorded.
        if (nFreeIndex == 0 && nLastTime == 0)  //说明单次必出自定义对应奖池，初始化OK
        {
            nPoolID = mLotterCfgField.mFirstAwardPool;
        }

        // Both 0 and uint.MaxValue mean no pool; any other id from the first-draw check makes this
        // a LotterFirst draw.
        if (nPoolID != 0 && nPoolID != uint.MaxValue)   //表示已设置长度
        {
            eOnceType = LotterOnceType.LotterFirst;   //单次抽奖必出奖池
        }
        else
        {
            // Example: with mFixAwardNum 10 the counter reads 9 on the tenth draw, so 9 >= 9
            // selects mFixAwardPool; LotterGather then resets the counter to 0 below.
            if (nTotherNum >= mLotterCfgField.mFixAwardNum - 1)  //表示抽到了?次后出现对应的奖池
            {
                nPoolID = mLotterCfgField.mFixAwardPool;
            }

            if (nPoolID != 0 && nPoolID != uint.MaxValue)   //表示已设置长度
            {
                eOnceType = LotterOnceType.LotterGather;
            }
            else
            {
                // Falls back to a random pool. An invalid id is only logged, and the draw
                // continues with it.
                nPoolID = mLotterCfgField.GetAwardRandomPool((uint)RandomSeedType.eRST_TOKEN_LOTTER_ONCE);
                if (nPoolID == 0 || nPoolID == uint.MaxValue)
                {
                    Debug.LogError("OnOpenOnce Get Random AwardPool Error");
                }

                eOnceType = LotterOnceType.LotterRandom;
            }
        }

        //消息，开始随机开箱子道具
        List<uint> vRandomPoolList = new List<uint>();
        vRandomPoolList.Add(nPoolID);

        CostAndGetTipDataList mAwardList = new CostAndGetTipDataList();
        mAwardList.Clear();
        // One award is rolled on the client; mAwardList collects the tip data that PushCommonTip
        // shows.
        mMutiAwardList = PlayerInterface.AddAwardPool(vRandomPoolList, 1, (uint)RandomSeedType.eRST_TOKEN_LOTTER_ONCE, mAwardList, false);
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_LottlerRich, mAwardList); 

        // With no award nothing below runs: no counter changes, no CGLotter message and no reveal.
        if (mMutiAwardList.Count <= 0)
            return;

        LotterDrawUIItemBox lotterBox = uiOnceResObj.GetComponent<LotterDrawUIItemBox>();

        PreLoadAward(uiOnecResIcon, uiOnceResNum, lotterBox, mMutiAwardList[0]);
        // A free draw stores the current server time in MD_LOTTER_RICH_LAST_TIME. It also raises
        // the free counter while it is at most mMutiNum; for example, 2 becomes 3 with mMutiNum
        // 10.
        if (mbFreeLotter) //如果是免费的，则说明已经抽过一次了，下次抽一定走收费
        {
            Player.PlayerBase.SetPlayerMD(GameMD.MD_LOTTER_RICH_LAST_TIME, nCurTime);

            //增加免费次数
            if (nFreeIndex <= mLotterCfgField.mMutiNum)
            {
                ++nFreeIndex;

                Player.PlayerBase.SetPlayerMD(GameMD.MD_LOTTER_RICH_FREE_SECT, nFreeIndex);
            }
        }

        if (eOnceType == LotterOnceType.LotterFirst)  //第一次只有一次
        {

        }

        // The gather counter restarts at 0 after a fixed-pool draw and otherwise grows by one, so
        // first-draw and random draws both count toward the fixed pool.
        if (eOnceType == LotterOnceType.LotterGather)     //消息设置逻辑区
        {
            Player.PlayerBase.SetPlayerMD(GameMD.MD_LOTTER_RICH_TOGATHER, 0);
        }
        else
        {
            ++nTotherNum;

            Player.PlayerBase.SetPlayerMD(GameMD.MD_LOTTER_RICH_TOGATHER, nTotherNum);
        }

        if (eOnceType == LotterOnceType.LotterRandom) //目前数据层面这里什么都没做
        {

        }

        {
            // The server is told of the draw with the current server time; the award shown is the
            // one rolled locally above.
            CGLotter msg = new CGLotter();
            msg.SetLotterType(LotterMsgType.LotterRichOnce);
            msg.ClientTime = nCurTime;
            Player.SendMessage(msg);
        }

        UIResHelper.LoadSpriteRes(gameObject ,LoadOnceEnd);

		EventMgr.FireEvent(EventEnum.OnFreeLotterOpen);
    }

    //单次开始开箱子
    void OnOpenOnce()
    {
        ShowAward(uiOnecResIcon, uiOnceResNum, mMutiAwardList[0]);

        if (!mMutiAwardList[0].mbCommander)       //如果不出武将才播放出现物体的音效，出武将有单独的总音效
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
        // Final step of both flows. Shows the buy-again button for the mode just played with its
        // cost: mMutiCostNum for multi, or the current FreeLotter round's mCostNum for single. It
        // then sends LOGIC_LOTTER through CRCOperator.
        uiInfoObj.SetActive(true);

        if (mbMuti)
        {
            uiAgainBuyOne.SetActive(false);
            uiAgainBuyMuti.SetActive(true);

            uiNeedMoneyNum.text = mInterface.GetLotterField().mMutiCostNum.ToString();
        }
        else
        {
            uiAgainBuyOne.SetActive(true);
            uiAgainBuyMuti.SetActive(false);
            uiOnceResNum.gameObject.SetActive(true);

            FreeLotter freeLottRound = mInterface.GetFreeLotterRound();
            uiNeedMoneyNum.text = freeLottRound.mCostNum.ToString();
        }
		CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_LOTTER);
    }

    //再次单抽
    void AgainBuyOne(GameObject go)
    {
		ItemToolTip.HideToolTip();
		EquipToolTip.HideToolTip();
		// Restarts the full single flow, including the space check and the free or paid choice.
		ShowByeOneUI();
    }

    void AgainBuyMuti(GameObject go)
    {
        ItemToolTip.HideToolTip();
        EquipToolTip.HideToolTip();
        ShowBuyMutiUI();
    }

    void Ensure(GameObject go)
    {
        ItemToolTip.HideToolTip();
        EquipToolTip.HideToolTip();
        // Only hides the panel; awards and counters were already handled when the draw was made.
        gameObject.SetActive(false);

    }

    //开启前隐藏某些
    void HideGameObj()
    {

        // Clears the tip and name left by a previous result before a new draw.
        uiExTips.gameObject.SetActive(false);
        uiName.gameObject.SetActive(false);
    }

    #endregion

    #region 点击后打开检查包裹是否够

    //单次点击抽奖
    private void CheckOpenOnce()
    {
        //检测包裹是否够大 用加宽的包裹来检查
		if (ItemOperate.GetPackageSpace((int)UISlotPanel.BagType.Bag_Equip) <= 0
			|| ItemOperate.GetPackageSpace((int)UISlotPanel.BagType.Bag_CommonItem) <= 0)
        {
            //邮箱也满了
            if (Player.Mail.mSysPlayerMail.Count >= 50)
            {
                // Reached when either the equipment bag or the common bag has no space; with 50 or
                // more system mails the draw is refused outright.
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.LotterMailFull));
            }
            else
            {
                string tipStr = StrDicField.GetStr(STRDIC_TYPE.LotterOnlyBagFull);
                // With mail room left the player may confirm; confirming calls OnCheckOnceOver
                // with the button object, which closes the prompt.
                AgainToVerify.ShowVerifyInfo(tipStr, OnCheckOnceOver, SettingMgr.PlayFlag.Play_Lottery);
            }
        }
        else
        {
            // Null marks a direct call, so no confirm window is closed.
            OnCheckOnceOver(null);
        }
    }

    public void OnCheckOnceOver(GameObject go)
    {
        if (null != go)
        {
            AgainToVerify.CloseVerifyUI();
        }

        uint nCurTime = Player.GetCurServerTime();
        // A free single draw skips payment and calls OnceOpenCallBack with null. Otherwise the
        // current round's cost type and amount are submitted, with the same callback.
        bool bIsFreeLotter = IsFreeLotter(nCurTime);

        if (bIsFreeLotter)
        {
            OnceOpenCallBack(null);
        }
        else
        {
            FreeLotter freeLottRound = mInterface.GetFreeLotterRound();
            // Without a FreeLotter round no cost is known, so the draw stops here.
            if (freeLottRound == null)
                return;

            CommonCurrencyCmd cmd = new CommonCurrencyCmd();
            cmd.SetType(CurrencyLogicType.CULOGIC_LOTTER);
            cmd.SetArgs(OnceOpenCallBack, null);

            {
                CurrencyType eCurType = (CurrencyType)freeLottRound.mCostType;
                uint nNum = freeLottRound.mCostNum;
                cmd.AddCost(eCurType, nNum);
            }

            CurrencyExProxy.UseCurrency(cmd);
        }
    }

    //多次点击抽奖
    private void CheckOpenMuti()
    {
        //检测包裹是否够大,用拓宽的包裹来检查包裹是否够
		if (ItemOperate.GetPackageSpace((int)UISlotPanel.BagType.Bag_Equip) <= 0
			|| ItemOperate.GetPackageSpace((int)UISlotPanel.BagType.Bag_CommonItem) <= 0)
        {
            //邮箱也满了
            if (Player.Mail.mSysPlayerMail.Count >= 50)
            {
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.LotterMailFull));
            }
            else
            {
                string tipStr = StrDicField.GetStr(STRDIC_TYPE.LotterOnlyBagFull);
                // Same space rule as the single draw; confirming continues in OnCheckMutiOver.
                AgainToVerify.ShowVerifyInfo(tipStr, OnCheckMutiOver, SettingMgr.PlayFlag.Play_Lottery);
            }
        }
        else
        {
            OnCheckMutiOver(null);
        }
    }

    private void OnCheckMutiOver(GameObject go)
    {
        if (null != go)
        {
            AgainToVerify.CloseVerifyUI();
        }

        // Multi draws have no free path: the multi cost from GetLotterField is always submitted
        // before MutiOpenCallBack.
        CommonCurrencyCmd cmd = new CommonCurrencyCmd();
        cmd.SetType(CurrencyLogicType.CULOGIC_LOTTER);
        cmd.SetArgs(MutiOpenCallBack, null);

        {
            CurrencyType eCurType = (CurrencyType)mInterface.GetLotterField().mMutiCostType;
            uint nNum = (uint)mInterface.GetLotterField().mMutiCostNum;
            cmd.AddCost(eCurType, nNum);
        }

        CurrencyExProxy.UseCurrency(cmd);
    }

    /// <summary>
    /// Free when a FreeLotter round exists and at least mTimeGap has passed since the last award
    /// time. Example: last 1000, now 1500, gap 3600 gives 500 &lt; 3600, not free; at 4600 it is
    /// free. The early return keeps the unsigned subtraction from wrapping.
    /// </summary>
    bool IsFreeLotter(uint nCurTime)
    {
        uint nLastTime = mInterface.GetLastAwardTime();            //lasttime
        if (nLastTime > nCurTime)
        {
            return false;   //编辑器用老时间会有问题
        }
        FreeLotter freeLottRound = mInterface.GetFreeLotterRound();
        if (freeLottRound == null)
            return false;

        int nOneGap = freeLottRound.mTimeGap;

        if ((nCurTime - nLastTime) < nOneGap)    //nowtime
        {
            return false;
        }
        return true;
    }

    #endregion

    private void OnceOpenCallBack(CommonCurrencyCmd cmd)
    {
        // OnCheckOnceOver passes null only on the free path.
        if (cmd == null)
        {
            mbFreeLotter = true;
        }
        else
        {
            mbFreeLotter = false;
        }

        // Clears the single count and hides every multi slot before rolling.
        uiOnceResNum.text = string.Empty;

        gameObject.SetActive(true);
        uiMutiResobj.SetActive(false);
        foreach (GameObject currGo in uiMutiResObjList)
        {
            currGo.SetActive(false);
        }

        PreOpenOnce();
    }

    private void MutiOpenCallBack(CommonCurrencyCmd cmd)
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

        // Sets the closed-box state here, since LoadMutiEnd, unlike LoadOnceEnd, does not.
        uiUnOpen.SetActive(true);
        uiOpen.SetActive(false);
        uiInfoObj.SetActive(false);

        PreOpenMuti();
    }

    void PreOpenMuti()
    {
        // Activates all slots and moves their root aside for loading; MoveShowMuti restores it.
        MoveHideMuti();

        uint nCurTime = Player.GetCurServerTime();

        if (mLotterCfgField == null)
        {
            mLotterCfgField = mInterface.GetLotterCfg();
        }

        gameObject.SetActive(true);

        mMutiAwardList.Clear();
        List<uint> vRandomPoolList = new List<uint>();
        int nIndex = 0;

        // A fixed pool above 1 fills the first slot and random pools fill the rest up to mMutiNum.
        // Example: mMutiNum 10 with a fixed pool gives 1 fixed and 9 random ids; without one, 10
        // random ids.
        if (mLotterCfgField.mMutiFixPool > 1)
        {
            uint nPoolID = (uint)mLotterCfgField.mMutiFixPool;
            vRandomPoolList.Add(nPoolID);
            ++nIndex;
        }

        for (int i = nIndex; i < mLotterCfgField.mMutiNum; ++i)
        {
            uint nPoolID = mLotterCfgField.GetAwardRandomPool((uint)RandomSeedType.eRST_TOKEN_LOTTER_MUTI);
            vRandomPoolList.Add(nPoolID);
        }

        CostAndGetTipDataList mAwardList = new CostAndGetTipDataList();
        mAwardList.Clear();
        mMutiAwardList = PlayerInterface.AddAwardPool(vRandomPoolList, mLotterCfgField.mMaxCommanderNum, (uint)RandomSeedType.eRST_TOKEN_LOTTER_MUTI, mAwardList, false);
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_LottlerRich10, mAwardList); 

        // Award i binds to slot i of the three UI lists, which must hold at least as many entries
        // as awards returned. The shared uiName keeps the last award's name.
        for (int i = 0; i < mMutiAwardList.Count; ++i)
        {
           AddAwardResult result = mMutiAwardList[i];

            LotterDrawUIItemBox lotterBox = uiMutiResObjList[i].GetComponent<LotterDrawUIItemBox>();

            PreLoadAward(uiMutiResIconList[i], uiMutiResLabelList[i], lotterBox, result);
        }
        // Unlike PreOpenOnce, no player counters change for a multi draw.
        UIResHelper.LoadSpriteRes(gameObject, LoadMutiEnd);

        {
            CGLotter msg = new CGLotter();
            msg.SetLotterType(LotterMsgType.LotterRichMuti);
            msg.ClientTime = nCurTime;
            Player.SendMessage(msg);
        }
    }

    void OnMutiPlayerOver()
    {
        // Restores the slot root with every slot hidden, then reveals from index 0.
        MoveShowMuti();
        mMutiRecIndex = 0;
        CheckMutiRecShow();
    }

    void OnMutiShowFinished(UITweener tween)
    {
        // The reveal ends when the index reaches mMutiNum here, or passes the award count in
        // CheckMutiRecShow.
        if (mMutiRecIndex >= mLotterCfgField.mMutiNum)
        {
            OnItemShowOver();
            return;
        }

        CheckMutiRecShow();
    }

    void CheckMutiRecShow()
    {
        // The slot is activated before the end check. Once the index reaches the award count, the
        // buttons are shown instead.
        if (mMutiRecIndex < mMutiAwardList.Count)
        {
            uiMutiResObjList[mMutiRecIndex].SetActive(true);
        }

        if (mMutiRecIndex >= mMutiAwardList.Count)
        {
            OnItemShowOver();
            return;
        }

        AddAwardResult awdRet = mMutiAwardList[mMutiRecIndex];
        ShowAward(uiMutiResIconList[mMutiRecIndex], uiMutiResLabelList[mMutiRecIndex], awdRet);

        if (!awdRet.mbCommander)       //如果不出武将才播放出现物体的音效，出武将有单独的总音效
        {
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.slottery_boxitem;
            PlayNormalSound.sui_AudioSource.audio.Play();
        }

        TweenAlpha alphaTween = uiMutiResObjList[mMutiRecIndex].GetComponent<TweenAlpha>();
        // Advanced before the tween starts, so the next callback reveals the following slot.
        ++mMutiRecIndex;

        bool bSpecial = false;
        if (awdRet.mbCommander)
        {
            bSpecial = true;
        }

        // A normal award chains to the next slot when its fade ends. A commander clears onFinished
        // because ShowAward opened the advance view, and OnAdvanceClose resumes the chain. Without
        // a TweenAlpha the next slot is revealed at once, recursively.
        if (null != alphaTween)
        {
            alphaTween.Reset();
            if (!bSpecial)
            {
                alphaTween.onFinished = OnMutiShowFinished;
            }
            else
            {
                alphaTween.onFinished = null;
            }
            alphaTween.Play(true);
        }
        else
        {
            OnMutiShowFinished(null);
        }
    }

    //预加载道具资料
    void PreLoadAward(UISprite icon, UILabel uiNum, LotterDrawUIItemBox box, AddAwardResult awdRet)
    {
        // Fills icon, count, the shared name and the item box before the reveal. A commander
        // archive shows its big head and name and clears the box. An item GetCommanderAward maps
        // to a commander shows that name with the item icon. Other items show icon, name and count
        // when above 0.
        AwardInfoField itemAward = awdRet.mAwdField;

        if (null != box)
        {
            box.SetField(itemAward);
        }

        if (itemAward.miAwardType == (int)AwardInfoField.AwardType.eMoney)
        {

        }
        else if (itemAward.miAwardType == (int)AwardInfoField.AwardType.eEquip)
        {
            EquipField fieldEquip = Table<EquipField>.GetField(itemAward.miType);
            UIResHelper.SetSpriteImg(icon, fieldEquip.mEquipAltasName, fieldEquip.mImageName);
            uiName.text = fieldEquip.mEquipName;
            uiNum.text = string.Empty;
        }
        else if (itemAward.miAwardType == (int)AwardInfoField.AwardType.eItem)
        {
            bool bCommander = false;
            ItemField fieldItem = Table<ItemField>.GetField(itemAward.miType);
            if (awdRet.mbCommander)
            {
                uiNum.text = string.Empty;
                CommanderField fieldCmd = Table<CommanderField>.GetField(awdRet.mCmdArchive.muCommanderType);
                uiName.text = fieldCmd.mCommanderName;
                UIResHelper.SetSpriteImg(icon, fieldCmd.mBigHeadAltas, fieldCmd.mBigHeadImageName);
                bCommander = true;
                if (null != box)
                {
                    box.SetField(null);
                }
            }
            else
            {
                uiNum.text = string.Empty;

                //存档是：1.武将 2.道具表这里的武将是：道具 道具类型上读武将
                //武将加为道具了
                uint nUdType = PlayerInterface.GetCommanderAward(awdRet.mAwdField);
                if (nUdType != 0 && nUdType != uint.MaxValue)
                {
                    CommanderField fieldCmd = Table<CommanderField>.GetField(nUdType);
                    uiName.text = fieldCmd.mCommanderName;
                    UIResHelper.SetSpriteImg(icon, fieldItem.mItemAltasName, fieldItem.mImageName);

                    bCommander = true;
                }
            }

            if (!bCommander)
            {
                UIResHelper.SetSpriteImg(icon, fieldItem.mItemAltasName, fieldItem.mImageName);
                uiName.text = fieldItem.mItemName;
                if (itemAward.miNum > 0)
                {
                    uiNum.text = itemAward.miNum.ToString();
                }
            }
        }
    }

    //开始显示道具信息
    void ShowAward(UISprite icon, UILabel uiNum, AddAwardResult awdRet)
    {
        // Adds extras at reveal time, for items only. A commander archive formats its name into
        // the tip, moves this panel aside and opens the advance view. An item mapped to a
        // commander only shows its tip.
        AwardInfoField itemAward = awdRet.mAwdField;

        if (itemAward.miAwardType == (int)AwardInfoField.AwardType.eMoney)
        {

        }
        else if (itemAward.miAwardType == (int)AwardInfoField.AwardType.eEquip)
        {
            
        }
        else if (itemAward.miAwardType == (int)AwardInfoField.AwardType.eItem)
        {
            if (awdRet.mbCommander)
            {
                CommanderField fieldCmd = Table<CommanderField>.GetField(awdRet.mCmdArchive.muCommanderType);

                string strTips = StrDicField.GetStr(STRDIC_TYPE.CommanderHaveAdd); //  "恭喜你获取到武将"
                strTips = string.Format(strTips, fieldCmd.mCommanderName);

                {
                    uiExTips.gameObject.SetActive(true);
                    uiExTips.text = strTips;
                }

                MoveHideUI();
                uiAdvance.ShowRichUI(awdRet.mCmdArchive, this);
            }
            else
            {
                //武将加为道具了
                uint nUdType = PlayerInterface.GetCommanderAward(awdRet.mAwdField);
                if (nUdType != 0 && nUdType != uint.MaxValue)
                {
                    {
                        uiExTips.gameObject.SetActive(true);
                        uiExTips.text = StrDicField.GetStr(STRDIC_TYPE.LotterGetCommanderAsItem);
                    }
                }
            }
        }
    }


    void MoveHideUI()
    {
        mLastPos = gameObject.transform.localPosition;
        // Offsets the whole panel 4096 on x after saving the old position, which MoveShowUI
        // restores.
        gameObject.transform.localPosition = new Vector3(mLastPos.x + 4096, mLastPos.y, mLastPos.z);
    }

    void MoveShowUI()
    {
        gameObject.transform.localPosition = mLastPos;
    }

    //以预先移动的方式来加载，过过场的
    void MoveHideMuti()
    {
        uiMutiResobj.SetActive(true);
        foreach (GameObject currGo in uiMutiResObjList)
        {
            currGo.SetActive(true);
        }

        foreach (UISprite currGo in uiMutiResIconList)
        {
            currGo.gameObject.SetActive(true);
        }

        foreach (UILabel currGo in uiMutiResLabelList)
        {
            currGo.gameObject.SetActive(true);
        }

        mLastMutiItemPos = uiMutiResobj.transform.localPosition;
        // Offset 2048 on x; the position before the move is kept for MoveShowMuti.
        uiMutiResobj.transform.localPosition = new Vector3(mLastMutiItemPos.x + 2048, mLastMutiItemPos.y, mLastMutiItemPos.z);
    }

    void MoveShowMuti()
    {
        uiMutiResobj.transform.localPosition = mLastMutiItemPos;
        // Slots are hidden again so CheckMutiRecShow can activate them one at a time, with their
        // icons and labels already active.
        foreach (GameObject currGo in uiMutiResObjList)
        {
            currGo.SetActive(false);
        }

        foreach (UISprite currGo in uiMutiResIconList)
        {
            currGo.gameObject.SetActive(true);
        }

        foreach (UILabel currGo in uiMutiResLabelList)
        {
            currGo.gameObject.SetActive(true);
        }
    }

    void MoveHideSingle()
    {
        // Saved before the 4096 offset so MoveShowSingle in LoadOnceEnd restores it; the root and
        // icon are forced active for loading.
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
