/*
 * Builds the bracket view for the knockout stages WORLDCUP_16, WORLDCUP_8, WORLDCUP_4 and
 * WORLDCUP_FINALS, and keeps a rank line, a time tip and a per-second countdown label up to date.
 * ShowFnals runs on enable and again whenever the 32-player data update event fires. It walks the
 * stages in order, because the fallback display for each later stage reads maps that the earlier
 * stages filled. Entrants in WORLDCUP_16 get slot numbers starting at 1, and those slots key the
 * battle flags carried forward to later stages that have no entrants yet. SetCountDown runs at the
 * end of ShowFnals and starts a self-rescheduling Invoke chain on ShowCountDown.
 */
using UnityEngine;
using System.Collections.Generic;


public class WorldCupFnalsUI : MonoBehaviour
{
    /// <summary>
    /// Bracket widgets for each stage, where widget i shows match i+1 of its stage: mList8 takes
    /// WORLDCUP_16 data, mList4 takes WORLDCUP_8, mList2 takes WORLDCUP_4 and mList1 takes the
    /// single final.
    /// </summary>
    public List<WorldCupFnalsGroupUI> mList8 = new List<WorldCupFnalsGroupUI>();
    public List<WorldCupFnalsGroupUI> mList4 = new List<WorldCupFnalsGroupUI>();
    public List<WorldCupFnalsGroupUI> mList2 = new List<WorldCupFnalsGroupUI>();
    public WorldCupFnalsGroupUI mList1;

    public List<string> mSpriteName = new List<string>();

    public GameObject mRuleBtn;
    public GameObject mVideoBtn;
    public GameObject objAward;
    public UILabel LeftTimeLb;
    public UILabel mRankLabel;
    public UILabel mCountDownName;
    public UILabel mCountDownTime;
    public int ExplainID;
    private WordlCupGameState mWorldCupState;

    /// <summary>
    /// Maps a WORLDCUP_16 player GUID to its slot number. Match i contributes slot 2i+1 for the
    /// left side and slot 2i+2 for the right, so i = 2 fills slots 5 and 6. Later stages use this
    /// map to turn a GUID back into its starting slot.
    /// </summary>
    Dictionary<uint, int> mGropuMap8 = new Dictionary<uint, int>();
    /// <summary>
    /// Maps a slot number to that player's WORLDCUP_16 battle flag; the quarterfinal fallback reads
    /// it.
    /// </summary>
    Dictionary<uint, int> mWinMap = new Dictionary<uint, int>();
    /// <summary>
    /// Maps a starting slot to that player's WORLDCUP_8 battle flag; the semifinal fallback reads
    /// it.
    /// </summary>
    Dictionary<uint, int> mWinMapEx = new Dictionary<uint, int>();

    /// <summary>
    /// Holds the starting slots (key equals value) whose WORLDCUP_4 flag is 1; the final widget
    /// receives it when the final has no entrants.
    /// </summary>
    Dictionary<int, int> mFnalsGroup = new Dictionary<int, int>();

    private void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so repeated enable cycles do not stack
        // duplicate click callbacks.
        UIEventListener.Get(objAward).onClick += OnClkAward;
        UIEventListener.Get(mVideoBtn).onClick += OnClkVideo;
        UIEventListener.Get(mRuleBtn).onClick += OnClkRule;
        ShowFnals();
        CheckTimeTip();
        ShowRank();

        //上传资格更新的
        EventMgr.RegisterEvent(EventEnum.OnWorldCup32DataUpdateSucc, OnWorldCup32DataUpdate);
    }

    private void OnDisable()
    {
        UIEventListener.Get(objAward).onClick -= OnClkAward;
        UIEventListener.Get(mVideoBtn).onClick -= OnClkVideo;
        UIEventListener.Get(mRuleBtn).onClick -= OnClkRule;
        //上传资格更新的
        EventMgr.UnRegisterEvent(EventEnum.OnWorldCup32DataUpdateSucc, OnWorldCup32DataUpdate);
    }

    void ShowFnals()
    {
        // The maps are rebuilt on every call. Without clearing them, the Add calls below would
        // throw on GUIDs or slots left over from the previous run.
        mGropuMap8.Clear();
        mWinMap.Clear();
        mWinMapEx.Clear();
        mFnalsGroup.Clear();
        // Running slot counter. It is incremented twice per WORLDCUP_16 match even when a side is
        // empty, so each slot number stays tied to a bracket position.
        int uIndext = 0;

        uint uPlayerGUID = 0;
        //冠亚军资格
        PvpWorldCupEnemyDataMsg rFData = new PvpWorldCupEnemyDataMsg();
        PvpWorldCupEnemyDataMsg rFRData = new PvpWorldCupEnemyDataMsg();
        // Final data is fetched first because the GUID chosen here is passed to every stage's
        // InitUI. The left side wins a tie: if both flags are 1, the left GUID is used, and if
        // neither flag is 1, uPlayerGUID stays 0.
        PvpWorldCupManager.GetFnalsData(WordlCupGameState.WORLDCUP_FINALS, 1, rFData, rFRData);
        if (rFData.m_uBatFlag == 1)
        {
            uPlayerGUID = rFData.m_uPlayerGUID;
        }
        else if (rFRData.m_uBatFlag == 1)
        {
            uPlayerGUID = rFRData.m_uPlayerGUID;
        }

        //8强的
        for (int i = 0; i < mList8.Count; i++)
        {
            PvpWorldCupEnemyDataMsg rLData = new PvpWorldCupEnemyDataMsg();
            PvpWorldCupEnemyDataMsg rRData = new PvpWorldCupEnemyDataMsg();
            // Fresh message objects are made for each match; after this call they are read as the
            // left and right entrants of match i+1.
            PvpWorldCupManager.GetFnalsData(WordlCupGameState.WORLDCUP_16, i + 1, rLData, rRData);
            // At this point mGropuMap8 holds only the slots from earlier matches, because this
            // match's entries are added below.
            mList8[i].InitUI(rLData, rRData, WordlCupGameState.WORLDCUP_16, i + 1, mSpriteName, mGropuMap8, uPlayerGUID);

            //左边的
            ++uIndext;
            if (rLData.m_uPlayerGUID != 0)
            {
                // Dictionary.Add throws ArgumentException if the same GUID appears in two
                // WORLDCUP_16 entries.
                mGropuMap8.Add(rLData.m_uPlayerGUID, uIndext);
                mWinMap.Add((uint)uIndext, (int)rLData.m_uBatFlag);
            }
            //右边的
            ++uIndext;
            if (rRData.m_uPlayerGUID != 0)
            {
                mWinMap.Add((uint)uIndext, (int)rRData.m_uBatFlag);
                mGropuMap8.Add(rRData.m_uPlayerGUID, uIndext);
            }
        }

        //4强的
        for (int i = 0; i < mList4.Count; i++)
        {
            PvpWorldCupEnemyDataMsg rLData = new PvpWorldCupEnemyDataMsg();
            PvpWorldCupEnemyDataMsg rRData = new PvpWorldCupEnemyDataMsg();
            PvpWorldCupManager.GetFnalsData(WordlCupGameState.WORLDCUP_8, i + 1, rLData, rRData);
            // When neither quarterfinal side is known yet, the widget is drawn from the
            // WORLDCUP_16 winners of its four feeding slots. Quarterfinal i covers slots 4i+1 to
            // 4i+4, so i = 1 covers slots 5 to 8.
            if (rLData.m_uPlayerGUID == 0 && rRData.m_uPlayerGUID == 0)
            {
                int nB = 0;
                int nE = 0;
                // Only i from 0 to 3 has a range. For a larger i, nB and nE stay 0, the loop
                // checks only slot 0, which is never added, and rIndex ends up empty.
                if (i == 0)
                {
                    nB = 1;
                    nE = 4;
                }
                else if (i == 1)
                {
                    nB = 5;
                    nE = 8;
                }
                else if (i == 2)
                {
                    nB = 9;
                    nE = 12;
                }
                else if (i == 3)
                {
                    nB = 13;
                    nE = 16;
                }
                List<int> rIndex = new List<int>();
                for (int j = nB; j <= nE; j++)
                {
                    // Slots missing from mWinMap (empty sides) and slots whose flag is not 1 are
                    // skipped.
                    if (mWinMap.ContainsKey((uint)j) && mWinMap[(uint)j] == 1)
                    {
                        rIndex.Add(j);
                    }
                }
                mList4[i].CalculateShow(rIndex, mSpriteName, WordlCupGameState.WORLDCUP_8, i + 1);
                continue;
            }

            mList4[i].InitUI(rLData, rRData, WordlCupGameState.WORLDCUP_8, i + 1, mSpriteName, mGropuMap8, uPlayerGUID);
            // Quarterfinal flags are stored under the player's starting slot rather than a new
            // index, so the semifinal fallback can reuse slot ranges. A GUID that is not in the
            // WORLDCUP_16 data is dropped.
            if (rLData.m_uPlayerGUID != 0 && mGropuMap8.ContainsKey(rLData.m_uPlayerGUID))
            {
                mWinMapEx.Add((uint)mGropuMap8[rLData.m_uPlayerGUID], (int)rLData.m_uBatFlag);
            }
            if (rRData.m_uPlayerGUID != 0 && mGropuMap8.ContainsKey(rRData.m_uPlayerGUID))
            {
                mWinMapEx.Add((uint)mGropuMap8[rRData.m_uPlayerGUID], (int)rRData.m_uBatFlag);
            }
        }

        //2强的
        for (int i = 0; i < mList2.Count; i++)
        {
            PvpWorldCupEnemyDataMsg rLData = new PvpWorldCupEnemyDataMsg();
            PvpWorldCupEnemyDataMsg rRData = new PvpWorldCupEnemyDataMsg();
            PvpWorldCupManager.GetFnalsData(WordlCupGameState.WORLDCUP_4, i + 1, rLData, rRData);
            // In the semifinal fallback, i = 0 takes quarterfinal winners from slots 1 to 8 and i
            // = 1 from slots 9 to 16. For example, if slot 6 has WORLDCUP_8 flag 1, rIndex for i =
            // 0 is [6]. Any i above 1 gets an empty list.
            if (rLData.m_uPlayerGUID == 0 && rRData.m_uPlayerGUID == 0)
            {
                int nB = 0;
                int nE = 0;
                if (i == 0)
                {
                    nB = 1;
                    nE = 8;
                }
                else if (i == 1)
                {
                    nB = 9;
                    nE = 16;
                }
                List<int> rIndex = new List<int>();
                for (int j = nB; j <= nE; j++)
                {
                    if (mWinMapEx.ContainsKey((uint)j) && mWinMapEx[(uint)j] == 1)
                    {
                        rIndex.Add(j);
                    }
                }
                mList2[i].CalculateShow(rIndex, mSpriteName, WordlCupGameState.WORLDCUP_4, i + 1);
                continue;
            }
            mList2[i].InitUI(rLData, rRData, WordlCupGameState.WORLDCUP_4, i + 1, mSpriteName, mGropuMap8, uPlayerGUID);
            // Semifinal players with flag 1 are recorded by their starting slot for the final's
            // fallback. The ContainsKey check keeps a slot from being added twice.
            if (rLData.m_uPlayerGUID != 0 && rLData.m_uBatFlag == 1)
            {
                if (mGropuMap8.ContainsKey(rLData.m_uPlayerGUID))
                {
                    int nKey = mGropuMap8[rLData.m_uPlayerGUID];
                    if (!mFnalsGroup.ContainsKey(nKey))
                    {
                        mFnalsGroup.Add(nKey, nKey);
                    }
                }
            }

            if (rRData.m_uPlayerGUID != 0 && rRData.m_uBatFlag == 1)
            {
                if (mGropuMap8.ContainsKey(rRData.m_uPlayerGUID))
                {
                    int nKey = mGropuMap8[rRData.m_uPlayerGUID];

                    if (!mFnalsGroup.ContainsKey(nKey))
                    {
                        mFnalsGroup.Add(nKey, nKey);
                    }
                }
            }
        }

        // The final uses the mFnalsGroup fallback only when both final sides are empty; if even
        // one side is known, the widget goes through InitUI.
        if (rFData.m_uPlayerGUID == 0 && rFRData.m_uPlayerGUID == 0)
        {
            mList1.CalculateShow(mFnalsGroup, mSpriteName);
        }
        else
        {
            mList1.InitUI(rFData, rFRData, WordlCupGameState.WORLDCUP_FINALS, 1, mSpriteName, mGropuMap8, uPlayerGUID);
        }

        UIMgr.GetInstence().GetUIObject(PathConfig.WorldCupRentUI).GetComponent<WorldCupRentUI>().LoadRes();

        // Restarts the countdown chain after each rebuild.
        SetCountDown();
    }

    /// <summary>
    /// Raised after a successful 32-player data update. The whole bracket is rebuilt so that every
    /// stage stays consistent with the freshly cleared maps.
    /// </summary>
    void OnWorldCup32DataUpdate(EventArgEx arg)
    {
        ShowFnals();
    }
    
    void SendUpdateMsg()
    {
        PvpWorldCupMsg.Sned32DataMsg();
    }

    void OnClkAward(GameObject obj)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.WorldCupRewardUI);
    }
    
    void OnClkVideo(GameObject obj)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.WorldCupVideoUI);
    }
    
    void OnClkRule(GameObject obj)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ExplainUI, ExplainID);
    }

    void CheckTimeTip()
    {
        if (IsNeedTimeTip())
        {
            //show
            UpdateTimeLabel();
            ShowTimeLabel();
            return;
        }
        
        //hide
        HideTimeLabel();
    }
    
    /// <summary>
    /// Returns true only outside the window that runs from the latest start of activity 15 to the
    /// latest end of activity 19, meaning before the window opens or once it has ended. An inverted
    /// window (start after end) returns false. With start 1000 and end 5000, a time of 900 or 5000
    /// gives true and 3000 gives false.
    /// </summary>
    bool IsNeedTimeTip()
    {
        uint uCurTime = ActivityOpenLogic.GetRecentlyStartTime(15);//8强时间
        uint uOverTime = ActivityOpenLogic.GetRecentlyEndTime(19); //决赛时间

        uint uCurServerTime = Player.GetCurServerTime();

        if (uCurTime > uOverTime)
        {
            return false;
        }
        if (uCurServerTime < uOverTime && uCurServerTime >= uCurTime)
        {
            return false;
        }

        return true;
    }
    
    void HideTimeLabel()
    {       
        if (LeftTimeLb != null)
        {
            LeftTimeLb.gameObject.SetActive(false);
        }
    }
    
    void ShowTimeLabel()
    {
        if (LeftTimeLb != null)
        {
            LeftTimeLb.gameObject.SetActive(true);
        }
    }
    
    void UpdateTimeLabel()
    {
        if(LeftTimeLb == null)
        {
            return;
        }

        int nDay = 0;
        int nHour = 0;
        int nMinute = 0;

        uint uCurTime = ActivityOpenLogic.GetRecentlyStartTime(15);//8强时间
        uint uOverTime = ActivityOpenLogic.GetRecentlyEndTime(19); //决赛时间

        uint uCurServerTime = Player.GetCurServerTime();

        // Once the start has passed, the uint difference wraps and the cast to int makes it
        // negative, which is then clamped to 0. With start 1000 and now 1200, the result is -200,
        // shown as 0 days, 0 hours, 0 minutes.
        int nSecond = (int)(uCurTime - uCurServerTime);
        int nSecondEnd = (int)(uOverTime - uCurServerTime);
        
        if(nSecond < 0)
        {
            nSecond = 0;
        }

        if(nSecondEnd < 0)
        {
            nSecondEnd = 0;
        }

        // Worked example for 90061 seconds: 90061 / 86400 floors to 1 day; 90061 % 86400 = 3661
        // floors to 1 hour; 90061 / 60 = 1501.02, and % 60 floors that to 1 minute.
        nDay = Mathf.FloorToInt(nSecond / 86400.0f);
        nHour = Mathf.FloorToInt(nSecond % 86400.0f / 3600.0f);
        nMinute = Mathf.FloorToInt(nSecond / 60.0f % 60);
        string str = string.Format(StrDicField.GetStr(STRDIC_TYPE.WorldCupTimeTip_1), nDay.ToString(), nHour.ToString(), nMinute.ToString());
        LeftTimeLb.text = str;
    }

    /// <summary>
    /// Builds the rank line. While the activity runs it uses this week's rank from
    /// PvpWorldCupManager.Data; otherwise it uses the locally stored rank. Ranks up to 16 get an
    /// award text appended, and higher ranks get the rank number appended.
    /// </summary>
    void ShowRank()
    {
        string strStr = string.Empty;
        ushort uRank = 0;
        int nAwardId = -1;

        if (PvpWorldCupManager.GetActivityTime())
        {
            strStr = Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupCurWeekRank).mStrContent;
            uRank = PvpWorldCupManager.Data.m_uRank;
            // The reward table is scanned in order and the first row that IsCanGetAward accepts is
            // taken. If no row is accepted, nAwardId stays -1 and no award text is added.
            if (uRank <= 16)
            {
                foreach (WorldCupRewardField rInfo in Table<WorldCupRewardField>.GetElemAt())
                {
                    if (PvpWorldCupManager.IsCanGetAward(rInfo.ID) == false) continue;

                    nAwardId = rInfo.ID;
                    break;
                }       
            }
        }
        else
        {
            strStr = Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupUpWeekRank).mStrContent;
            uRank = PvpWorldCupManager.GetLocalRank();
            nAwardId = PvpWorldCupManager.GetAwardIDByBattleRet();
        }

        // A rank of 0 also lands in this branch, so it shows an award text or nothing, never the
        // number itself.
        if(uRank <= 16)
        {
            int nAwardKey = -1;
            if (nAwardId > -1)
            {
                // Award IDs map to text keys by counting down from 951; for example, award ID 3
                // reads key 948.
                nAwardKey = 951 - nAwardId;
                strStr += Table<StrDicField>.GetField(nAwardKey).mStrContent;
            }
            
        }
        else
        {
            strStr += uRank.ToString();
        }
        
        mRankLabel.text = strStr;
        mRankLabel.gameObject.SetActive(true);
    }


    void Temp()
    {
        PvpWorldCup32DataMsg[] rArray = PvpWorldCupManager.Enemy32List;
        for (int i = 0; i < 16; i++)
        {
            if (rArray[i] == null)
            {
                rArray[i] = new PvpWorldCup32DataMsg();
            }
            rArray[i].m_uGUID = (uint)(i + 1);
            rArray[i].m_szName = rArray[i].m_uGUID.ToString();
            if (i % 2 == 0)
            {
                rArray[i].m_uEnemyGUID[0] = rArray[i].m_uGUID + 1;
            }
            else
            {
                rArray[i].m_uEnemyGUID[0] = rArray[i].m_uGUID - 1;
            }
            byte uGroup = 0;
            if (i >= 0 && i <= 1)
            {
                uGroup = 1;
            }
            else if (i >= 2 && i <= 3)
            {
                uGroup = 2;
            }
            else if (i >= 4 && i <= 5)
            {
                uGroup = 3;
            }
            else if (i >= 6 && i <= 7)
            {
                uGroup = 4;
            }
            else if (i >= 8 && i <= 9)
            {
                uGroup = 5;
            }
            else if (i >= 10 && i <= 11)
            {
                uGroup = 6;
            }
            else if (i >= 12 && i <= 13)
            {
                uGroup = 7;
            }
            else if (i >= 14 && i <= 15)
            {
                uGroup = 8;
            }
            for (int j = 0; j < 1; j++)
            {
                if (rArray[i].m_PvpWorldCupEnemyDataMsg[j] == null)
                {
                    rArray[i].m_PvpWorldCupEnemyDataMsg[j] = new PvpWorldCupEnemyDataMsg();
                }
                rArray[i].m_PvpWorldCupEnemyDataMsg[j].m_uBatFlag = 0;
                rArray[i].m_PvpWorldCupEnemyDataMsg[j].m_uGroup = uGroup;
                rArray[i].m_PvpWorldCupEnemyDataMsg[j].m_szName = rArray[i].m_szName;
                rArray[i].m_PvpWorldCupEnemyDataMsg[j].m_uPlayerGUID = rArray[i].m_uGUID;
            }
        }
    }

    void TempWin(int nIndex, int nState)
    {
        PvpWorldCup32DataMsg[] rArray = PvpWorldCupManager.Enemy32List;
        int i = nIndex;
        byte uGroup = 0;
        if (i >= 0 && i <= 1)
        {
            uGroup = 1;
        }
        else if (i >= 2 && i <= 3)
        {
            uGroup = 2;
        }
        else if (i >= 4 && i <= 5)
        {
            uGroup = 3;
        }
        else if (i >= 6 && i <= 7)
        {
            uGroup = 4;
        }
        else if (i >= 8 && i <= 9)
        {
            uGroup = 5;
        }
        else if (i >= 10 && i <= 11)
        {
            uGroup = 6;
        }
        else if (i >= 12 && i <= 13)
        {
            uGroup = 7;
        }
        else if (i >= 14 && i <= 15)
        {
            uGroup = 8;
        }

        if (nState == 1)
        {
            //8强
            if (i >= 0 && i <= 3)
            {
                uGroup = 1;
            }
            else if (i >= 4 && i <= 7)
            {
                uGroup = 2;
            }
            else if (i >= 8 && i <= 11)
            {
                uGroup = 3;
            }
            else if (i >= 12 && i <= 15)
            {
                uGroup = 4;
            }
        }
        else if (nState == 3 || nState == 2)
        {
            //冠亚军
            if (i >= 0 && i <= 7)
            {
                uGroup = 1;
            }
            else
            {
                uGroup = 2;
            }
        }
        if (rArray[nIndex].m_PvpWorldCupEnemyDataMsg[nState] == null)
        {
            rArray[nIndex].m_PvpWorldCupEnemyDataMsg[nState] = new PvpWorldCupEnemyDataMsg();
        }
        rArray[nIndex].m_PvpWorldCupEnemyDataMsg[nState].m_uBatFlag = 1;
        rArray[nIndex].m_PvpWorldCupEnemyDataMsg[nState].m_uGroup = uGroup;
        rArray[nIndex].m_PvpWorldCupEnemyDataMsg[nState].m_szName = rArray[nIndex].m_szName;
        rArray[nIndex].m_PvpWorldCupEnemyDataMsg[nState].m_uPlayerGUID = rArray[nIndex].m_uGUID;
    }
    
    /// <summary>
    /// CancelInvoke runs first so that a second call, such as one from the data update event, does
    /// not leave two one-second chains running. In WORLDCUP_PRIMARY no countdown starts, and
    /// mWorldCupState keeps its previous value.
    /// </summary>
    void SetCountDown()
    {
        CancelInvoke("ShowCountDown");
        WordlCupGameState rSate = PvpWorldCupManager.GetGameStateByActivity();
        if (rSate == WordlCupGameState.WORLDCUP_PRIMARY)
            return;

        mWorldCupState = rSate;
        ShowCountDown();
    }

    /// <summary>
    /// Each tick schedules the next one a second later, but only while three things hold: the stage
    /// still matches the one captured in SetCountDown, that stage's activity is open, and its end
    /// time has not passed. Otherwise the chain stops. Invoke finds this method by its name string,
    /// so renaming the method breaks the chain without any error.
    /// </summary>
    void ShowCountDown()
    {
        int nActivityId = -1;
        // If the stage has changed since SetCountDown, both labels are hidden and the chain ends.
        if (PvpWorldCupManager.GetGameStateByActivity() != mWorldCupState)
        {
            mCountDownName.gameObject.SetActive(false);
            mCountDownTime.gameObject.SetActive(false);
            return; 
        }
        //只判断淘汰赛 
        if ((int) mWorldCupState >= 2 && (int) mWorldCupState < 6)
        {
            // State values 2 through 5 become activity IDs 15 through 18, so value 3 gives 16. Any
            // other state returns here and leaves the labels as they were.
            nActivityId = (int) mWorldCupState + 13;
        }
        else
        {
            return;
        }

        // If the activity is closed, the method returns without rescheduling and without changing
        // the labels' visibility.
        if (ActivityOpenLogic.IsOpen(nActivityId))
        {
            uint uCurrTime = ActivityOpenLogic.GetRecentlyEndTime(nActivityId); //结束时间
            // Once the end time has passed, the wrapped uint difference turns negative after the
            // cast; both labels then hide and no further tick is scheduled.
            int nLaterTime = (int)(uCurrTime - Player.GetCurServerTime());
            if (nLaterTime < 0)
            {
                mCountDownName.gameObject.SetActive(false);
                mCountDownTime.gameObject.SetActive(false);
            }
            else
            {
                mCountDownName.gameObject.SetActive(true);
                mCountDownTime.gameObject.SetActive(true);
                string strName = string.Empty;
                if (mWorldCupState == WordlCupGameState.WORLDCUP_16)
                {
                    strName = StrDicField.GetStr(STRDIC_TYPE.WorldCup8CountDown);
                }
                else if (mWorldCupState == WordlCupGameState.WORLDCUP_8)
                {
                    strName = StrDicField.GetStr(STRDIC_TYPE.WorldCup4CountDown);
                }
                else if (mWorldCupState == WordlCupGameState.WORLDCUP_4)
                {
                    strName = StrDicField.GetStr(STRDIC_TYPE.WorldCup2CountDown);
                }
                else if (mWorldCupState == WordlCupGameState.WORLDCUP_FINALS)
                {
                    strName = StrDicField.GetStr(STRDIC_TYPE.WorldCup1CountDown);
                }

                mCountDownName.text = strName;
                mCountDownTime.text = GameTool.GetStrTimeBySecond(nLaterTime);
                Invoke("ShowCountDown", 1f);
            }
        }
    }
}
