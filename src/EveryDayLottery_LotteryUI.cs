/*
 * Runs a daily lottery wheel of twelve reward slots laid out around a square ring. The outcome is
 * rolled ahead of time in RandReward from the player's stored lottery seed. The winning row is
 * written into a random slot, and that slot's index goes to DialAnimUI as the stop position. A
 * click runs StartAnim, then, when the wheel finishes, EndAnim, BeginEff and EndEff through timed
 * Invoke calls; EndEff pays out through GetReward, plays the two-stage point popup and rolls the
 * next outcome. Init must run before any click so the slots exist and an outcome is ready.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EveryDayLottery_LotteryUI : MonoBehaviour
{
    public GameObject               mItem       = null;
    public GameObject               mRewardBtn  = null;
    public GameObject               mTipsBtn    = null;
    public UILabel                  mRewardCoubtLabel = null;
    public GameObject               mRecordUI   = null;
    public UILabel                  mCostTokenLabel = null;
    public UILabel                  mAllPointLable  = null;
    public UILabel                  mAddPointLable  = null;
    public GameObject               mRecordItem = null;
    public UILabel                  mTimeLable  = null;
    public GameObject               Effect      = null;
    /// <summary>
    /// Slot width, height and gap that Init uses to step the slots apart; the same gap is used
    /// horizontally and vertically.
    /// </summary>
    public float                    mItemW      = 0.0f;
    public float                    mItemH      = 0.0f;
    public float                    mDis        = 0.0f;
    /// <summary>
    /// Row size passed to GameTool.UITabReposition when the record list is laid out.
    /// </summary>
    public Vector2                  mRecordWH   = Vector2.zero;
    /// <summary>
    /// Seconds the win effect stays visible before EndEff runs.
    /// </summary>
    public float                    mAnimWaitTime = 3.0f;
    public int                      ExplainID   = 1;

    private List<GameObject>        mObjList    = new List<GameObject>();
    private List<GameObject>        mRecordObjList = new List<GameObject>();
    /// <summary>
    /// Table row ID of the pending outcome; it is -1 until RandReward finds a row, and GetReward
    /// refuses to pay while it is -1.
    /// </summary>
    private int                     mTabID      = -1;
    /// <summary>
    /// Slot index that holds the winning row; the wheel animation stops on this slot.
    /// </summary>
    private int                     mPos        = -1;

    /// <summary>
    /// Points for the pending outcome, rolled together with the row and possibly doubled in
    /// GetReward before the popup shows them.
    /// </summary>
    private uint                    mPoint      = 0;
    /// <summary>
    /// Server time of the last accepted reward-button click, used by the click throttle.
    /// </summary>
    private uint                    muClickLvBtnTime = 0;
    /// <summary>
    /// Time of the last paid reward. LotteryCount uses it once, so its day check compares against
    /// the reward's own time instead of a fresh server time.
    /// </summary>
    private uint                    mMsgTime    = 0;
    /// <summary>
    /// True from StartAnim until EndEff or RefreshwReward. It blocks new spins and tells OnDisable
    /// that a spin was interrupted.
    /// </summary>
    private bool                    bAnim       = false;
    
    /// <summary>
    /// Original z of the effect, reused whenever the effect is moved onto a slot so its depth
    /// offset is kept.
    /// </summary>
    private float                   mEffZ       = 0.0f;

    /// <summary>
    /// Tween endpoints captured in Start. The popup animation swaps the tween's from and to, so the
    /// originals would otherwise be lost.
    /// </summary>
    private Vector3 mAddPointFrom = Vector3.zero;
    private Vector3 mAddPointTo   = Vector3.zero;

    void Start()
    {
        UIEventListener.Get(mTipsBtn).onClick   = OnClickTipsBtn;        
        UIEventListener.Get(mRewardBtn).onClick = OnClickRewardBtn;
        mEffZ = Effect.transform.localPosition.z;

        TweenScale tweenScale = mAddPointLable.GetComponent<TweenScale>();
        mAddPointFrom = tweenScale.from;
        mAddPointTo   = tweenScale.to;
    }

    void OnEnable()
    {
        // Day-change events recount the remaining draws while the panel is shown; the matching
        // unregister is in OnDisable.
        EventMgr.RegisterEvent(EventEnum.OnCheckDay, OnCheckDay);
        
        UpdateTime();
        Effect.SetActive(false);
    }
    
    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnCheckDay, OnCheckDay);

        // A spin cut off by disabling is paid out at once. The slots are then destroyed, so the
        // next Init rebuilds them and rolls again from scratch.
        if(bAnim == true)
        {
            GetReward();
            foreach(GameObject obj in mObjList)
            {
                Destroy(obj);
            }
            mObjList.Clear();
        }
        bAnim = false;
        // After the branch above this loop runs over an empty list; otherwise it hides any
        // highlight left by an unfinished spin.
        foreach(GameObject obj in mObjList)
        {
            EveryDayLottery_LotteryItemUI item = obj.GetComponent<EveryDayLottery_LotteryItemUI>();
            item.mBackground.SetActive(false);
        }
        Effect.SetActive(false);

        // Hides the point popup in case it was mid-tween, and refreshes the total.
        End1AddPointAnimEnd2();
    }

    void OnClickTipsBtn(GameObject obj)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ExplainUI, ExplainID);
    }

    void OnClickRewardBtn(GameObject obj)
    {
        uint curTime = Player.GetCurServerTime();
        // Throttle: a click is refused unless at least one unit of server time has passed since
        // the last accepted click. For example, with the last click at 500, a click at 500 is
        // refused and one at 501 goes through. The timestamp is stored before the checks below, so
        // a click those checks refuse still starts a new window.
        if(curTime < muClickLvBtnTime+1)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.ApmHotHigt).mStrContent); 
            return;
        }
        muClickLvBtnTime = curTime;

        if(EDLMananger.IsOpen(FunOpenDateField.FunType.eEDLottery, curTime) == false)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ActivityEnd));
            return;
        }

        // A spin already in progress ignores the click without showing a message.
        if(bAnim == true)
        {
            return;
        }
        StartAnim();
    }

    void OnCheckDay(EventArgEx arg)
    {
        LotteryCount();
    }

    public void Init()
    {
        // The recount runs on every Init, but slot creation and the first roll happen only while
        // the slot list is empty.
        LotteryCount();
        if(mObjList.Count > 0)
        {
            return;
        }
        // Slot 0 sits at the template position. Slots 1-3 step right, 4-6 step down from slot 3,
        // 7-9 step left from slot 6, and 10-11 step up from slot 9, so the twelve slots circle the
        // edge of a 4x4 grid.
        for(int i=0;i<12;i++)
        {
            GameObject obj = Instantiate(mItem) as GameObject;
            Transform tr = obj.transform;
            tr.parent = gameObject.transform;
            tr.localPosition = Vector3.zero;
            tr.localScale = new Vector3(1,1,1);
            obj.SetActive(true);
            mObjList.Add(obj);
            Vector3 v3 = Vector3.zero;
            if(i == 0)
            {
                tr.localPosition = mItem.transform.localPosition;
            }
            else if(i>=1 && i<= 3)
            {
                v3 = mItem.transform.localPosition;
                // This works out to i*(template x + mItemW + mDis). With template x 0, mItemW 100
                // and mDis 10, the slots land at 110, 220 and 330.
                float x = v3.x+mItemW+mDis + (v3.x+mItemW+mDis) * (i-1);
                tr.localPosition = new Vector3(x, v3.y, v3.z);
            }
            else if(i>3 && i<= 6)
            {
                v3 = mObjList[3].transform.localPosition;
                // This equals slot 3's y minus (mItemH+mDis)*(i-3), so slots 4, 5 and 6 sit one,
                // two and three steps below slot 3.
                float y = v3.y-(mItemH+mDis) + (-(mItemH+mDis)) * (i-4);
                tr.localPosition = new Vector3(v3.x, y, v3.z);
            }
            else if(i>6 && i<= 9)
            {
                v3 = mObjList[6].transform.localPosition;
                // Slot 6's x minus (mItemW+mDis)*(i-6): one to three steps to the left.
                float x = v3.x+(-(mItemW+mDis)) + (-(mItemW+mDis)) * (i-7);
                tr.localPosition = new Vector3(x, v3.y, v3.z);
            }
            else
            {
                v3 = mObjList[9].transform.localPosition;
                // Slot 9's y plus (mItemH+mDis)*(i-9): one and two steps upward.
                float y = v3.y+(mItemH+mDis) + (mItemH+mDis) * (i-10);
                tr.localPosition = new Vector3(v3.x, y, v3.z);
            }
        }
        // Starts with the popup hidden and the total shown, then rolls the first outcome.
        End1AddPointAnimEnd2();
        RefreshwReward();
    }

    void StartAnim()
    {
        bAnim = true;
        // The wheel animates each slot's background in slot order, so list index i matches slot i
        // and mPos.
        List<GameObject> objList = new List<GameObject>();
        foreach(GameObject obj in mObjList)
        {
            EveryDayLottery_LotteryItemUI item = obj.GetComponent<EveryDayLottery_LotteryItemUI>();
            objList.Add(item.mBackground);
        }
        // The button stays disabled and grayed for the whole spin; EndEff restores it.
        mRewardBtn.GetComponent<BoxCollider>().enabled = false;
        GameTool.SetImgGray(mRewardBtn.GetComponent<UIImageButton>().target, true);
        DialAnimUI dialAnimUI = gameObject.GetComponent<DialAnimUI>();
        dialAnimUI.Play(objList, mPos);
        dialAnimUI.onFinished = EndAnim;
    }

    void EndAnim()
    {
        // A half-second pause between the wheel stopping and the effect appearing.
        Invoke("BeginEff", 0.5f);
    }

    void BeginEff()
    {
        foreach(var obj in mObjList)
        {
            EveryDayLottery_LotteryItemUI item = obj.GetComponent<EveryDayLottery_LotteryItemUI>();
            // The active background marks the slot the wheel stopped on. The effect is placed on
            // that slot.
            if(item.mBackground.activeSelf == true)
            {
                Effect.transform.parent = obj.transform;
                break;
            }
        }
        // Zeroing x and y while the effect is parented to the slot centres it on that slot.
        // Reparenting it to this panel afterwards keeps that spot, because assigning
        // transform.parent preserves world placement.
        Effect.transform.localPosition = new Vector3(0, 0, mEffZ);
        Effect.transform.parent = gameObject.transform;
        Effect.SetActive(true);
        Invoke("EndEff", mAnimWaitTime);
    }

    void EndEff()
    {
        // Order matters here. Highlights are cleared and the button restored first, then GetReward
        // pays using mTabID and mPoint, and only then does RefreshwReward roll the next outcome.
        bAnim = false;
        Effect.SetActive(false);
        Effect.transform.parent = null;
        foreach(var obj in mObjList)
        {
            EveryDayLottery_LotteryItemUI item = obj.GetComponent<EveryDayLottery_LotteryItemUI>();
            item.mBackground.SetActive(false);
        }

        mRewardBtn.GetComponent<BoxCollider>().enabled = true;
        GameTool.SetImgGray(mRewardBtn.GetComponent<UIImageButton>().target, false);

        // The popup plays only when GetReward actually paid; if the reward was refused, no points
        // are shown.
        if(GetReward() == true)
        {
            AddPointAnimBegin();
        }
        RefreshwReward();
    }

    void RefreshwReward()
    {
        // The spin flag is cleared here as well, because Init reaches this method without going
        // through EndEff.
        bAnim = false;
        RandReward();
        // Runs after the roll. If no draws remain, it disables the button that EndEff has just
        // re-enabled.
        LotteryCount();
        mCostTokenLabel.text = String.Format(StrDicField.GetStr(STRDIC_TYPE.CostToken),
            Player.PlayerBase.m_EverydayLotteryArchive.GetCostToken());

        ShowRecordUI();

        // Signals the parent panel. This object must be a direct child of an object carrying
        // EveryDayLotteryMainUI.
        gameObject.transform.parent.GetComponent<EveryDayLotteryMainUI>().AddPanelLoader();
    }

    void RandReward()
    {
        // If the roll is larger than the sum of all weights, mPoint stays 0 and mTabID keeps its
        // previous value.
        mPoint = 0;
        GenRand gRand = new GenRand();
        gRand.SRand(Player.PlayerBase.mRandSeeds[(uint)RandomSeedType.eRST_EVERYDAYLOTTERY]);
        int nRand = gRand.GetRand(1, 1000);
        int nSum = 0;
        // Weighted pick: rows are walked in table order, adding up m_nRand until the sum reaches
        // the roll. With weights 300, 500 and 200 and a roll of 650, the sum goes 300 then 800, so
        // the second row wins and its points are drawn between its min and max.
        foreach(EveryDayLotteryField tab in Table<EveryDayLotteryField>.GetElemAt())
        {
            nSum += tab.m_nRand;
            if(nSum >= nRand)
            {
                mTabID = tab.m_ID;
                mPoint = (uint)gRand.GetRand(tab.m_nMinPoint, tab.m_nMaxPoint);
                break;
            }
        }
        List<int> tabIDList = new List<int>();
        int nErrorCount = 0;
        // Decoy slots come from a second generator seeded with the same seed plus a constant, kept
        // separate from the winning draw above.
        gRand.SRand(Player.PlayerBase.mRandSeeds[(uint)RandomSeedType.eRST_EVERYDAYLOTTERY]+111);
        while(true)
        {
            nRand = gRand.GetRand(1, 1000);
            nSum = 0;
            foreach(EveryDayLotteryField tab in Table<EveryDayLotteryField>.GetElemAt())
            {
                nSum += tab.m_nRand;
                if(nSum >= nRand)
                {
                    byte bAdd = 1;
                    // Duplicate IDs are rejected, but nErrorCount becomes 1 after each accepted ID
                    // and rises with every rejection. After ten rejections in a row it passes 10
                    // and the next roll is accepted even if it repeats an ID, so the loop still
                    // ends when the table has fewer distinct rows than there are slots.
                    if(nErrorCount <=10)
                    {
                        foreach(int id in tabIDList)
                        {
                            if(tab.m_ID == id)
                            {
                                bAdd = 0;
                                break;
                            }
                        }
                    }

                    if(bAdd == 1)
                    {
                        tabIDList.Add(tab.m_ID);
                        nErrorCount = 0;
                    }
                    nErrorCount++;
                    break;
                }
            }

            // The loop stops once every slot has an ID, which is 12 entries for the ring built by
            // Init.
            if(tabIDList.Count >= mObjList.Count)
            {
                break;
            }
        }
        // One random slot is overwritten with the winning row, so the slot the wheel stops on
        // always shows what GetReward will pay; the other slots are decoys.
        mPos = gRand.GetRand(0, tabIDList.Count-1);
        tabIDList[mPos] = mTabID;
        for(int i=0;i<mObjList.Count;i++)
        {
            EveryDayLottery_LotteryItemUI item = mObjList[i].GetComponent<EveryDayLottery_LotteryItemUI>();
            item.Init(tabIDList[i]);
        }
    }

    void LotteryCount()
    {
        // Prefers mMsgTime, which GetReward sets, over a fresh server time. It is cleared right
        // after, so only one call uses it.
        uint curTime = mMsgTime;
        if(curTime == 0)
        {
            curTime = Player.GetCurServerTime();
        }
        
        uint nTimes = Player.PlayerBase.m_EverydayLotteryArchive.GetTime();
        // A stored time of 0 means no draw has been recorded, so there is nothing to reset.
        // Otherwise, if the last draw fell on a different day count than now, the daily data is
        // cleared before the remaining count is read.
        if(nTimes != 0)
        {
            int nDay0 = GameTool.GetDayCount(nTimes);
            int nDay1 = GameTool.GetDayCount(curTime);
            if(nDay0 != nDay1)
            {
                Player.ClearEveryDayLottData();
            }
        }
        mMsgTime = 0;
        
        int nSurCount = Player.GetEveryDayLottSurplusCount();
        // The button is clickable only while draws remain, and the label shows how many.
        mRewardBtn.GetComponent<BoxCollider>().enabled = (nSurCount > 0 ? true : false);
        GameTool.SetImgGray(mRewardBtn.GetComponent<UIImageButton>().target, (nSurCount > 0 ? false : true));
        mRewardCoubtLabel.text  = string.Format(StrDicField.GetStr(STRDIC_TYPE.EveryDayLotteryCount), nSurCount);
    }

    void UpdateTime()
    {
        int worldID = Player.PlayerBase.muWorldId;
        FunOpenDateField FunCore1st = FunOpenDateField.Get(worldID, FunOpenDateField.FunType.eEDLottery);

        int beginHour  = 0;
        int beginMin   = 0;
        int endHour    = 0;
        int endMin     = 0;

        // The hour and minute sit in the last four digits. For 930, %10000 gives 930, /100 gives
        // hour 9, and %100 gives minute 30.
        beginHour = FunCore1st.miBeginTime % 10000 / 100;
        beginMin  = FunCore1st.miBeginTime % 100;

        endHour = FunCore1st.miEndTime % 10000 / 100;
        endMin  = FunCore1st.miEndTime % 100;

        string timeStr = StrDicField.GetStr(STRDIC_TYPE.Sign_ActivityTime);
        // The arguments go minute first, then hour, for both begin and end; the placeholders in
        // the dictionary string decide the order shown.
        mTimeLable.text = string.Format(timeStr, beginMin, beginHour, endMin, endHour);
    }

    void ShowRecordUI()
    {
        mRecordUI.SetActive(true);
        // Local records are loaded on demand, the first time the list is found empty.
        if(EDLMananger.mEvDayLotteryLocalData.mData.Count <= 0)
        {
            EDLMananger.mEvDayLotteryLocalData.LoadData();
        }
        // Ten row objects are created once and reused. Records fill them newest first, because the
        // data is walked from its end.
        if(mRecordObjList.Count <= 0)
        {
            for(int i=0;i<10;i++)
            {
                GameObject obj = Instantiate(mRecordItem) as GameObject;
                Transform tr = obj.transform;
                tr.parent = mRecordUI.transform;
                tr.localPosition = Vector3.zero;
                tr.localScale = new Vector3(1,1,1);
                mRecordObjList.Add(obj);
            }
        }
        int recordIndex = 0;
        for(int i=EDLMananger.mEvDayLotteryLocalData.mData.Count-1;i>=0;i--)
        {
            mRecordObjList[recordIndex].SetActive(true);
            mRecordObjList[recordIndex].GetComponent<EveryDayLottery_RecordUI>().Init(EDLMananger.mEvDayLotteryLocalData.mData[i]);
            recordIndex++;
        }
        GameTool.UITabReposition(mRecordObjList, mRecordWH, Vector2.zero, 1);

            // With four or fewer records the drag scale is zeroed, so the list cannot scroll;
            // above that, only vertical dragging is allowed.
            if(EDLMananger.mEvDayLotteryLocalData.mData.Count <= 4)
            {
                mRecordUI.GetComponent<UIDraggablePanel>().scale = Vector3.zero;
            }else{
                mRecordUI.GetComponent<UIDraggablePanel>().scale = new Vector3(0, 1, 0);
            }
    }

    void RefreshPoint()
    {
        mAllPointLable.text = String.Format(StrDicField.GetStr(STRDIC_TYPE.AllPoint),
            Player.PlayerBase.m_EverydayLotteryArchive.GetAllPoint());
    }

    /// <summary>
    /// First stage of the popup: it shows the earned points and scales from the captured start
    /// value to the end value. When it finishes, the tween calls End1AddPointAnimEnd1 by name on
    /// this object.
    /// </summary>
    void AddPointAnimBegin()
    {
        mAddPointLable.text = "+"+mPoint;
        mAddPointLable.gameObject.SetActive(true);
        TweenScale tweenScale = mAddPointLable.GetComponent<TweenScale>();
        tweenScale.from = mAddPointFrom;
        tweenScale.to   = mAddPointTo;
        tweenScale.eventReceiver = gameObject;
        tweenScale.callWhenFinished = "End1AddPointAnimEnd1";
        // Reset before Play restarts the tween from the beginning even if it has already run.
        tweenScale.Reset();
        tweenScale.Play(true);
    }
    
    /// <summary>
    /// The second stage swaps the endpoints so the label shrinks back, then chains to
    /// End1AddPointAnimEnd2.
    /// </summary>
    void End1AddPointAnimEnd1()
    {
        TweenScale tweenScale = mAddPointLable.GetComponent<TweenScale>();
        tweenScale.from = mAddPointTo;
        tweenScale.to   = mAddPointFrom;
        tweenScale.eventReceiver = gameObject;
        tweenScale.callWhenFinished = "End1AddPointAnimEnd2";
        tweenScale.Reset();
        tweenScale.Play(true);        
    }

    /// <summary>
    /// Final stage, also called directly by OnDisable and Init. It hides the popup, restores its
    /// starting scale and refreshes the total, which GetReward has already raised.
    /// </summary>
    void End1AddPointAnimEnd2()
    {
        mAddPointLable.gameObject.SetActive(false);
        mAddPointLable.gameObject.transform.localScale = mAddPointFrom;
        RefreshPoint();
    }

    /// <summary>
    /// Pays the pending outcome and returns true only if something was paid. If no draws are left,
    /// no row has been rolled, or the activity is closed, it returns false without touching the
    /// archive.
    /// </summary>
    bool GetReward()
    {
        if(Player.GetEveryDayLottSurplusCount() <= 0)
        {
            return false;
        }
        if(mTabID == -1)
        {
            return false;
        }
        uint curTime = Player.GetCurServerTime();
        if(EDLMananger.IsOpen(FunOpenDateField.FunType.eEDLottery, curTime) == false)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ActivityEnd));
            return false;
        }

        EvDayLotteryRewardLocalData evDayLocalData = new EvDayLotteryRewardLocalData();
        EveryDayLotteryField field = Table<EveryDayLotteryField>.GetField(mTabID);
        // Only the first matching reward kind is granted, checked in the order currency, item,
        // equipment. The record's mParamType stores 0, 1 or 2 to match.
        if(field.m_nCurrencyType >=0 && field.m_nCurrencyCount >0)
        {
            Player.PlayerBase.AddCurrency((CurrencyType)field.m_nCurrencyType,(uint)field.m_nCurrencyCount);
            evDayLocalData.mParamType = 0;
            evDayLocalData.mParamCount = field.m_nCurrencyCount;
            evDayLocalData.mParamID = field.m_nCurrencyType;
        }
        else if(field.m_nItemID >0 && field.m_nItemCount >0)
        {
            // If the pack cannot take the items, a pack-full notice is shown instead of adding
            // them; the record is still written.
            if(ItemOperate.CanAddItem((uint)field.m_nItemID,(uint)field.m_nItemCount) == false)
            {
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.PackFullSendMail));
            }
            else
            {
                ItemOperate.AddNewItem((uint)field.m_nItemID,(uint)field.m_nItemCount);
            }
            evDayLocalData.mParamType = 1;
            evDayLocalData.mParamCount = field.m_nItemCount;
            evDayLocalData.mParamID = field.m_nItemID;
        }
        else if(field.m_nEquipID >0 && field.m_nEquipCount >0)
        {
            // Equipment is added one piece at a time, stopping at the first piece that does not
            // fit.
            for(int i=0;i<field.m_nEquipCount;i++)
            {
                if(ItemOperate.CanAddEquip((uint)field.m_nEquipID) == false)
                {
                    CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.PackFullSendMail));
                    break;
                }
                else
                {
                    ItemOperate.AddNewEquip((uint)field.m_nEquipID);
                }
            }

            {
                evDayLocalData.mParamType = 2;
                evDayLocalData.mParamCount = field.m_nEquipCount;
                evDayLocalData.mParamID = field.m_nEquipID;
            }
        }
        // Double points apply only when the row's date equals today's. mPoint then grows by mPoint
        // times m_nIsDoublePoint: 20 with a factor of 1 becomes 40, and with a factor of 2 it
        // becomes 60. Both the popup and the archive get the boosted value.
        if(field.m_nIsDoublePoint > 0 && field.m_nIsDoubleTime >0)
        {
            uint nCurTime = GameTool.GetCurDate(curTime);
            if(field.m_nIsDoubleTime == nCurTime)
            {
                mPoint =(uint)(mPoint + (mPoint * field.m_nIsDoublePoint));
            }
        }
        // Archive update: one draw is used, the points go into both the current and the all-time
        // totals, and the draw time is stored for LotteryCount's day check.
        Player.PlayerBase.m_EverydayLotteryArchive.AddCount(1);
        Player.PlayerBase.m_EverydayLotteryArchive.AddCurPoint(mPoint);
        Player.PlayerBase.m_EverydayLotteryArchive.AddAllPoint(mPoint);
        Player.PlayerBase.m_EverydayLotteryArchive.SetTime(curTime);

        // The results are discarded. These calls use the lottery seed type with the same two
        // ranges as RandReward's winning-row and point draws.
        RandomPro.GetRand((uint)RandomSeedType.eRST_EVERYDAYLOTTERY, 1, 1000);
        RandomPro.GetRand((uint)RandomSeedType.eRST_EVERYDAYLOTTERY, field.m_nMinPoint, field.m_nMaxPoint);

        evDayLocalData.mTime = curTime;
        EDLMananger.mEvDayLotteryLocalData.AddData(evDayLocalData);

        // Type 0 marks a lottery draw for the server, sent with the draw time and row ID.
        CGEveryDayLottery SignMessage = new CGEveryDayLottery();
        SignMessage.Type = 0;
        SignMessage.Times = curTime;
        SignMessage.TabID = mTabID;
        Player.SendMessage(SignMessage);

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_EVERYDAYLOGGERY);

        mMsgTime = curTime;
        return true;
    }
}
