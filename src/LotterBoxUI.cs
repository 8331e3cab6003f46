/*
 * Shows on a badge how many free draws are ready now across the two lottery types, and opens the
 * draw screen when clicked. The count is recomputed on enable, every 30 seconds of Time.time in
 * Update, and when the OnFreeLotterOpen or OnLevelUp event fires. An event-driven recount also
 * resets the timer. Below the configured open level the badge stays hidden, and clicking shows a
 * level-limit tip instead of the screen. The two data interfaces are created on the first check
 * that passes the level gate and are kept after that.
 */
using UnityEngine;


public class LotterBoxUI : MonoBehaviour
{
    public UILabel uiCanOpenNum;
    public GameObject uiNumObj;

    /// <summary>
    /// Time.time of the last recount. Update recounts once mCheckGapTime (30 seconds) has passed
    /// since this value.
    /// </summary>
    private float mLastCheckTime;
    private float mCheckGapTime = 30.0f;

    //穷丑
    LotteryDrawPoorUglyInterface mPoorInterface;
    //富帅
    LotteryDrawRichHandsomeInterface mRichInterface;

    /// <summary>
    /// Both events are bound to the same handler, so both must be unregistered to match OnEnable.
    /// </summary>
    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnFreeLotterOpen, OnFreeLotterOpen);
        EventMgr.UnRegisterEvent(EventEnum.OnLevelUp, OnFreeLotterOpen);
    }

	void OnEnable () 
    {
        EventMgr.RegisterEvent(EventEnum.OnFreeLotterOpen,OnFreeLotterOpen);
		EventMgr.RegisterEvent(EventEnum.OnLevelUp, OnFreeLotterOpen);
	    // Starts hidden. CheckBoxOpen returns early below the open level, so the badge only
	    // appears once the level gate is passed.
	    uiNumObj.SetActive(false);
        CheckBoxOpen();
    }


    void Update()
    {
        float cTime = Time.time;
        if (cTime - mLastCheckTime < mCheckGapTime)
        {
            return;
        }
        CheckBoxOpen();
        mLastCheckTime = cTime;
    }

    /// <summary>
    /// Uses the same level gate as CheckBoxOpen. The localized limit text receives openLevel as its
    /// first format argument.
    /// </summary>
    void OnClick()
    {
        uint openLevel = GameConfigField.GetValue(GameConfigKeys.LotterOpenLevel);
        uint mLevel = Player.PlayerBase.muLevel;
        if (mLevel < openLevel)
        {
            string showStr = string.Format(StrDicField.GetStr(STRDIC_TYPE.LotterOpenLvLimit),openLevel);
            CommonTip.PushMsg(showStr);
            return;
        }
        UIMgr.GetInstence().ShowUI(PathConfig.LotteryDrawUI);
    }

    /// <summary>
    /// Setting mLastCheckTime here keeps Update from repeating the same recount within the next 30
    /// seconds.
    /// </summary>
    void OnFreeLotterOpen(EventArgEx arg)
    {
        CheckBoxOpen();
        mLastCheckTime = Time.time;
    }

    /// <summary>
    /// Counts 0, 1 or 2 ready free draws, at most one per lottery type.
    /// </summary>
    void CheckBoxOpen()
    {
        uint mLevel = Player.PlayerBase.muLevel;
        uint openLevel = GameConfigField.GetValue(GameConfigKeys.LotterOpenLevel);
        if (mLevel < openLevel)
        {
            return;
        }

        // The interfaces hold only the type row, and draw state is read from player MD on each
        // call, so creating them once is enough.
        if (mPoorInterface == null)
        {
            mPoorInterface = new LotteryDrawPoorUglyInterface();
            LotterTypeField outFd = Table<LotterTypeField>.GetField((int)LotterType.ELT_POOR_UGLY);
            mPoorInterface.SetLotterField(outFd);
        }

        if (mRichInterface == null)
        {
            mRichInterface = new LotteryDrawRichHandsomeInterface();
            LotterTypeField outFd = Table<LotterTypeField>.GetField((int)LotterType.ELT_RICH_HANDSOME);
            mRichInterface.SetLotterField(outFd);
        }
        int canoepNum = 0;
        uint nCurTime = Player.GetCurServerTime();
        int todyCount = mPoorInterface.GetTodayCount();

        // For the daily-capped type, a draw counts only while free draws remain today. For
        // example, mMaxDayFreeCount 5 and todyCount 5 give leaveCount 0, so it is not counted even
        // if its cooldown is over. GetTodayCount may also clear the stored daily counter.
        int leaveCount = mPoorInterface.GetLotterField().mMaxDayFreeCount - todyCount;
        if (leaveCount > 0)
        {
            FreeLotter poorFreeLotter = mPoorInterface.GetFreeLotterRound();
            int freeLeaveTime = mPoorInterface.GetNextLeaveTime(nCurTime, poorFreeLotter);
            if (freeLeaveTime <= 0)
            {
                canoepNum++;
            }
        }

        // This type has no daily cap check, so only its cooldown decides.
        FreeLotter richFreeLotter = mRichInterface.GetFreeLotterRound();
        int richLeaveTime = mRichInterface.GetNextLeaveTime(nCurTime, richFreeLotter);
        if (richLeaveTime <= 0)
        {
            canoepNum++;
        }

        // Zero hides the badge. Otherwise the number is shown, for example "2" when both types are
        // ready.
        if (canoepNum <= 0)
        {
            uiNumObj.gameObject.SetActive(false);
        }
        else
        {
            uiNumObj.gameObject.SetActive(true);
            uiCanOpenNum.text = canoepNum.ToString();
        }
        
    }

    void Check()
    {
        
    }

}
