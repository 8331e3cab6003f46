/*
 * Keeps the client-side copy of the mining points for the star being viewed and keeps their scene
 * objects and float tips in step with it. Server replies arrive in methods such as SetMiningData,
 * UpdateMiningPoint, RobOK, CaptureOK and OnGathered. These change the data and queue the changed
 * points in mUpdateList, and UpdateShow then pushes each queued point to its matching object and
 * tip and empties the queue. JumpPoint and ShowMiningArea rebuild the visible area from the prefab
 * templates held by MiningGameState, which must be loaded first. Page requests go out behind a
 * curtain as CGStarCapture messages carrying mCurPage.
 */
using UnityEngine;
using System.Collections.Generic;
public class MiningManager : Singleton<MiningManager> 
{
    /// <summary>
    /// Entry 0 of its point list is treated specially below: JumpPoint may skip it,
    /// DynamicMiningPtShowByLevel ignores it, and GetMaxPage reads entry 1 instead.
    /// </summary>
    public MiningData mMiningData = new MiningData();

    public uint mCurAreaID;
    public ushort mCurPage;
    /// <summary>
    /// Last point passed to JumpPoint; it starts as uint.MaxValue.
    /// </summary>
    public uint mJumpPoint = uint.MaxValue;
    /// <summary>
    /// Objects and tips of the area being shown; DestroyLastArea empties both lists.
    /// </summary>
    List<GameObject> mShowObjList = new List<GameObject>();
    List<GameObject> mShowTipList = new List<GameObject>();
    /// <summary>
    /// Points changed since the last UpdateShow; the same point may appear more than once.
    /// </summary>
    List<MiningPoint> mUpdateList = new List<MiningPoint>();
    /// <summary>
    /// Server time of the last page request, which CheckUpdateThisPage uses to space automatic
    /// refreshes.
    /// </summary>
    uint mLastRequestUpdateTime;

    public void OnStateLoad()
    {
        DynamicMiningPtShowByLevel();
        UpdateShow();
    }

    public void Clear()
    {
        ClearData();
        mCurPage = 0;
    }

    public void ClearData()
    {
        mMiningData.Clear();
        DestroyLastArea();
    }

    public void UpdateMinePoint(MiningPoint pt)
    {
        mUpdateList.Add(pt);
        UpdateShow();
    }

    /// <summary>
    /// Time left until the next gather tick, counting whole intervals from mBalanceTime. Example:
    /// interval 600, balance 1000 and now 2300 give 1300 % 600 = 100 elapsed, so 500 remain.
    /// Exactly on a tick it returns the full 600, never 0.
    /// </summary>
    public uint GetGatherDownTime()
    {
        uint tempBalanceTime = Singleton<MiningManager>.Instance().mMiningData.mBalanceTime;
        uint tempCurTime = Player.GetCurServerTime();

        tempCurTime = (tempCurTime - tempBalanceTime) % GetGatherSpaceConfig();
        return GetGatherSpaceConfig() - tempCurTime; 
    }

    /// <summary>
    /// With the same numbers, 1300 / 600 gives 2 completed intervals.
    /// </summary>
    public uint GetCanGatherTimes()
    {
        uint tempBalanceTime = Singleton<MiningManager>.Instance().mMiningData.mBalanceTime;
        uint tempCurTime = Player.GetCurServerTime();

        // Subtracts the balance time from now, as GetGatherDownTime does; unsigned subtraction
        // wraps if the balance time is later than now.
        return (tempCurTime - tempBalanceTime) / GetGatherSpaceConfig();
    }

    /// <summary>
    /// Linear scan that returns null when no point has the ID.
    /// </summary>
    public MiningPoint GetMiningPoint(uint nID)
    {
        MiningPoint pt = null;
        foreach (MiningPoint data in mMiningData.mMiningList)
        {
            if (nID == data.mID)
            {
                pt = data;
                break;
            }
        }
        return pt;
    }

    /// <summary>
    /// Only the first point with the ID is changed, and the refresh runs even when none matched.
    /// </summary>
    public void UpdateProtectTime(uint nID,uint nTime)
    {
        foreach (MiningPoint pt in mMiningData.mMiningList)
        {
            if (pt.mID == nID)
            {
                pt.mProtectTime = nTime;
                mUpdateList.Add(pt);
                break;
            }

        }
        UpdateShow();
    }

    /// <summary>
    /// The point is only queued here, not redrawn; it is shown on the next UpdateShow. The rob
    /// event fires even when no ID matched.
    /// </summary>
    public void RobOK(uint nRobID,uint mRobCount)
    {
        foreach (MiningPoint pt in mMiningData.mMiningList)
        {
            if (pt.mID == nRobID)
            {
                // Clamps so the unsigned stock cannot wrap: a stock of 5 robbed of 8 becomes 0,
                // and robbed of 3 it becomes 2.
                if (mRobCount > pt.mStock)
                {
                    pt.mStock = 0;
                }
                else
                {
                    pt.mStock -= mRobCount;
                }
                mUpdateList.Add(pt);
                break;
            }
        }
        this.OnRobed();
        Player.PlayerEvent(PLAYER_EVENT.EVENT_MINING_ROB, 25, 1, 1);
    }

    public void OnRobed()
    {
        Player.PlayerBase.mCapture.OnRobMining();
    }

    /// <summary>
    /// uint.MaxValue means nothing is captured. The previously captured point has its capture data
    /// cleared and is queued before the new ID is recorded, so the old point is redrawn as free on
    /// the next refresh.
    /// </summary>
    public void CaptureOK(uint nID)
    {
        Player.PlayerEvent(PLAYER_EVENT.EVENT_MINING_CAPTURE, 17, 1, 1);
        uint nCaptruedID = Player.PlayerBase.mCapture.GetCapturedMining();
        if (nCaptruedID != uint.MaxValue)
        {
            MiningPoint mp = mMiningData.GetMiningPoint(nCaptruedID);
            mp.ClearCaptureData();
            mUpdateList.Add(mp);
        }

        Player.PlayerBase.mCapture.CaptureMining(nID);

        StarCaptureMainUI mainUI = MiningGameState.mUI.GetComponentInChildren<StarCaptureMainUI>();
        mainUI.Show();
    }

    public void CaptureFail()
    {
        StarCaptureMainUI mainUI = MiningGameState.mUI.GetComponentInChildren<StarCaptureMainUI>();
        mainUI.Show();
    }

    /// <summary>
    /// Credits only the first point the player owns, because of the break. If no point is owned, an
    /// empty tip list is still pushed. The player receives the full nGatherCount even when the
    /// stock clamp takes less from the point.
    /// </summary>
    public void OnGathered(uint nGatherCount)
    {
        CostAndGetTipDataList tiplist = new CostAndGetTipDataList();
        tiplist.Clear();
        foreach (MiningPoint pt in mMiningData.mMiningList)
        {
            if (pt.GetOwnerGUID() == Player.PlayerBase.muGUID)
            {
                mUpdateList.Add(pt);

                string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.CaptureGathered).mStrContent;
                MiningPointOut output = pt.GetFirstOutPut();
                CurrencyField tableGet = Table<CurrencyField>.GetField((int)output.mOutType);
                string strMsg = string.Format(str, tableGet.mMoneyName, nGatherCount);
                CommonTip.PushMsg(strMsg);

                if (nGatherCount > pt.mStock)
                {
                    pt.mStock = 0;
                }
                else
                {
                    pt.mStock -= nGatherCount;
                }

                CurrencyType type = (CurrencyType)output.mOutType;
                Player.PlayerBase.AddCurrency(type, nGatherCount);
                tiplist.AddMoney(type, nGatherCount);
                break;
            }
        }

        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_MiningGather, tiplist);

        UpdateShow();

    }

    /// <summary>
    /// Uses the first queued point, so a caller such as UpdateMiningPoint must have queued one;
    /// nothing happens when the queue is empty. The dialog opens only when bShowDlg is set, but the
    /// queue is flushed either way.
    /// </summary>
    public void OnReqPoint(bool bShowDlg)
    {
        if (mUpdateList.Count > 0)
        {
            MiningPoint pt = mUpdateList[0];
            if (pt != null)
            {
                if (bShowDlg)
                {
                    UIMgr.GetInstence().ShowUI(PathConfig.StarCaptureUIDir, pt);
                }
            }
            UpdateShow();
        }
    }

    /// <summary>
    /// Copies into the existing instance instead of replacing it, so references to mMiningData stay
    /// valid.
    /// </summary>
    public void SetMiningData(MiningData data)
    {
        data.CopyTo(mMiningData);
    }

    /// <summary>
    /// Stamps the incoming point with the current server time before copying it, so the stored
    /// point carries that time; MiningPointObj.OnClick reads it to decide whether to ask the server
    /// again. The point is queued here but not redrawn.
    /// </summary>
    public void UpdateMiningPoint(MiningPoint updatePoint)
    {
        foreach (MiningPoint point in mMiningData.mMiningList)
        {
            if (point.mID == updatePoint.mID)
            {
                updatePoint.mLastUpdateTime = Player.GetCurServerTime();
                updatePoint.CopyTo(point);
                mUpdateList.Add(point);
                break;
            }
        }
    }

    /// <summary>
    /// Each queued point updates its float tip at most once per pass, because List records the IDs
    /// already shown. So a point queued three times redraws its tip once but its scene object three
    /// times. The queue is cleared afterwards, and the main UI receives a one-based page number.
    /// </summary>
    public void UpdateShow()
    {
        System.Collections.Generic.List<uint> List = new System.Collections.Generic.List<uint>();
        foreach (MiningPoint pt in mUpdateList)
        {
            foreach (GameObject tip in mShowTipList)
            {
                StarCaptureFloatTipUI tipUI = tip.GetComponent<StarCaptureFloatTipUI>();
                if (null == tipUI)
                {
                    continue;
                }

                if (tipUI.GetPtID() == pt.mID)
                {

                    bool bFind = false;
                    foreach (uint uid in List)
                    {
                        if (uid == pt.mID)
                        {
                            bFind = true;
                            break;
                        }
                    }
                    if (!bFind)
                    {
                        tipUI.Show(pt);
                    }
                    List.Add(pt.mID);
                    break;
                }
            }

            foreach (GameObject obj in mShowObjList)
            {
                MiningPointObj ptObj = obj.GetComponent<MiningPointObj>();
                if (null == ptObj)
                {
                    continue;
                }

                if (ptObj.GetPtID() == pt.mID)
                {
                    ptObj.Show(pt);
                    break;
                }
            }
        }

        mUpdateList.Clear();

        if (null != MiningGameState.mUI) 
        {
            StarCaptureMainUI mainUI = MiningGameState.mUI.GetComponentInChildren<StarCaptureMainUI>();
            if (null != mainUI)
            {
                mainUI.Show();
                mainUI.UpdatePate(mCurPage + 1);
            }
        }
    }

    /// <summary>
    /// Opens on the page holding the player's captured point. The enter request is sent with type
    /// 0; later page requests use type 3.
    /// </summary>
    public void SendEnterMapMsg()
    {
        mCurPage = GetSelfPage();

        CGStarCapture msg = new CGStarCapture();
        msg.mSendType = 0;
        msg.mStarID = Player.TargetID;
        msg.mSectionIndex = mCurPage;

        Player.SendMessage(msg);

        WaitUpdate.ShowWaitUpdate(Table<StrDicField>.GetField((int)STRDIC_TYPE.RequireData).mStrContent);
    }

    /// <summary>
    /// Wraps to page 0 after the last page, with at most 9 pages. Example: with GetMaxPage at 4,
    /// moving on from page 3 gives 4, which reaches the cap and becomes 0.
    /// </summary>
    public void ReqNextPage()
    {
        mCurPage += 1;
        int maxPage = 9;
        uint maxIndex = GetMaxPage();
        if (maxPage > maxIndex)
        {
            maxPage = (int)maxIndex;
        }

        if (mCurPage >= maxPage)
        {
            mCurPage = 0;
        }

        Curtain.ShowCurtain(CurtainCallBackForPage);
    }

    /// <summary>
    /// Refreshes the current page directly, without a curtain, once more than the configured gap
    /// has passed since the last request.
    /// </summary>
    public void CheckUpdateThisPage(uint nCurTime)
    {
        uint nInterval = GameConfigField.GetValue(GameConfigKeys.CaptureAutoUpdateGapTime);
        if (nCurTime - mLastRequestUpdateTime > nInterval)
        {
            CurtainCallBackForPage();
            mLastRequestUpdateTime = nCurTime;
        }
    }

    /// <summary>
    /// From page 0 it wraps to the highest page. Example: GetMaxPage 4 gives maxPage 3, so page 0
    /// goes to 3 and page 2 goes to 1.
    /// </summary>
    public void ReqPrePage()
    {
        int maxPage = 9;
        uint maxIndex = GetMaxPage();
        if (maxPage >= maxIndex)
        {
            maxPage = (int)maxIndex-1;
        }
        
        if (mCurPage == 0)
        {
            mCurPage = (ushort)maxPage;
        }
        else
        {
            mCurPage -= 1;
        }

        Curtain.ShowCurtain(CurtainCallBackForPage);
    }

    void CurtainCallBackForPage()
    {
        SendSecReqMsg(mCurPage);
    }

    void SendSecReqMsg(ushort nSection)
    {
        CGStarCapture msg = new CGStarCapture();
        msg.mSendType = 3;
        msg.mStarID = Player.TargetID;
        msg.mSectionIndex = nSection;

        Player.SendMessage(msg);

        WaitUpdate.ShowWaitUpdate(Table<StrDicField>.GetField((int)STRDIC_TYPE.RequireData).mStrContent);
    }

    /// <summary>
    /// Switches to the state named "Mining", which MiningGameState.GetName returns, and starts the
    /// refresh timer.
    /// </summary>
    public void OneMapEnter()
    {
       GameState.ChangeState("Mining");
       StarCaptureMainUI.ShowRoot();
       mLastRequestUpdateTime = Player.GetCurServerTime();
    }

    /// <summary>
    /// Runs after the server answers an enter or page request. It positions the view by level,
    /// lowers the curtain raised by the page methods, updates the page label and refreshes any open
    /// detail dialog.
    /// </summary>
    public void OnEnterReqed()
    {
        DynamicMiningPtShowByLevel();


        Curtain.HideCurtain();
        StarCaptureMainUI.ShowRoot();
        UpdatePageShow();
        GameObject dlg = UIMgr.GetInstence().GetUIObject(PathConfig.StarCaptureUIDir);
        if (dlg != null)
        {
            StarCaptureDlg compDlg = dlg.GetComponent<StarCaptureDlg>();
            compDlg.UpdateState();
        }

        mLastRequestUpdateTime = Player.GetCurServerTime();
    }

    /// <summary>
    /// Picks where to look. First choice is the captured point, if any. Otherwise it takes the
    /// first listed point whose jump-level range holds the player's level, with the minimum
    /// inclusive and the maximum exclusive: level 30 matches min 20 and max 31, but not max 30.
    /// Failing both, it takes the first table point of the star's core area.
    /// </summary>
    public void DynamicMiningPtShow()
    {
        uint nCaptureID = Player.PlayerBase.mCapture.GetCapturedMining();
        if (nCaptureID != uint.MaxValue)
        {
            MiningPointField tableGet = Table<MiningPointField>.GetField(nCaptureID);
            JumpPoint(tableGet.mMiningAreaID, nCaptureID);
        }
        else
        {
            uint nLevel = Player.PlayerBase.muLevel;
            bool bFind = false;
            foreach (MiningPoint mp in mMiningData.mMiningList)
            {
                uint mID = mp.mID;
                MiningPointField tableGet = Table<MiningPointField>.GetField(mID);

                if (nLevel >= tableGet.mArearJumpLevelMin && nLevel < tableGet.mArearJumpLevelMax)
                {
                    JumpPoint(tableGet.mMiningAreaID, mID);
                    bFind = true;
                    break;
                }
            }

            if (!bFind)
            {
                uint nAreaID = GetCoreAreaID((uint)Player.TargetID);
                if (nAreaID != uint.MaxValue)
                {
                    JumpPoint(nAreaID, GetFirstPtOfArea(nAreaID));
                }
            }
        }
    }

    /// <summary>
    /// Uses the same level match as DynamicMiningPtShow but skips list entry 0 and has no fallback,
    /// so the view stays put when no other entry matches.
    /// </summary>
    public void DynamicMiningPtShowByLevel()
    {
        uint nLevel = Player.PlayerBase.muLevel;
        int index = 0;
        foreach (MiningPoint mp in mMiningData.mMiningList)
        {
            if (index++ == 0)
            {
                continue;
            }

            uint mID = mp.mID;
            MiningPointField tableGet = Table<MiningPointField>.GetField(mID);

            if (nLevel >= tableGet.mArearJumpLevelMin && nLevel < tableGet.mArearJumpLevelMax)
            {
                JumpPoint(tableGet.mMiningAreaID, mID);
                break;
            }
        }
    }

    /// <summary>
    /// Builds the points of the area without moving the camera, and returns at once when the area
    /// is already current.
    /// </summary>
    public void ShowMiningArea(uint nAreaID)
    {
        if (nAreaID == mCurAreaID)
        {
            return;
        }

        DestroyLastArea();

        foreach (MiningPoint mp in mMiningData.mMiningList)
        {
            uint mID = mp.mID;
            MiningPointField tableGet = Table<MiningPointField>.GetField(mID);
            if (tableGet.mMiningAreaID != nAreaID)
            {
                continue;
            }

            Object obj = (Object)MiningGameState.mMiningModelTempleteList[tableGet.mPrefab];
            if (null == obj)
            {
                continue;
            }

            GameObject tempobj = (GameObject)GameObject.Instantiate(obj);

            tempobj.AddComponent<MiningPointObj>();
            tempobj.transform.parent = MiningGameState.mMap.transform;
            tempobj.transform.localScale = Vector3.one;
            tempobj.transform.localPosition = tableGet.mPos;
            tempobj.SetActive(true);

            tempobj.GetComponent<MiningPointObj>().Show(mp);
            mShowObjList.Add(tempobj);

            GameObject uiParent = MiningGameState.mUI.GetComponentInChildren<StarCaptureMainUI>().gameObject;

            GameObject floatObj = NGUITools.AddChild(uiParent, (GameObject)MiningGameState.mFloatTip);
            floatObj.transform.parent = MiningGameState.mUI.transform;
            floatObj.SetActive(true);
            floatObj.GetComponent<StarCaptureFloatTipUI>().Show(mp);
            mShowTipList.Add(floatObj);
        }
    }

    /// <summary>
    /// Returns the first table entry of the area in table order, or uint.MaxValue when the area has
    /// none.
    /// </summary>
    public uint GetFirstPtOfArea(uint nArea)
    {
        uint nRes = uint.MaxValue;

        foreach(MiningPointField mpf in Table<MiningPointField>.GetElemAt())
        {
            if (mpf.mMiningAreaID != nArea)
            {
                continue;
            }

            nRes = (uint)mpf.mID;
            break;
        }

        return nRes;
    }

    /// <summary>
    /// Records nJumpPt. When the area differs from mCurAreaID, it destroys the old area and builds
    /// a scene object and a float tip for each listed point of the area whose prefab was preloaded.
    /// The camera moves only if the jump point was among the points just built, so for the current
    /// area it stays put. It reads list entry 0, so the list must not be empty.
    /// </summary>
    public void JumpPoint(uint nAreaID, uint nJumpPt)
    {
        mJumpPoint = nJumpPt;
        MiningPointField target = null;

        uint nLocalCapturedID = mMiningData.mMiningList[0].mID;

        if (nAreaID != mCurAreaID)
        {
            DestroyLastArea();

            int index = 0;

            foreach (MiningPoint mp in mMiningData.mMiningList)
            {
                int curIndex = index++;
                uint mID = mp.mID;
                MiningPointField tableGet = Table<MiningPointField>.GetField(mID);
                if (tableGet.mMiningAreaID != nAreaID)
                {
                    continue;
                }

                if (!MiningGameState.mMiningModelTempleteList.ContainsKey(tableGet.mPrefab))
                {
                    continue;
                }

                // Leaves out entry 0 when it is the point the player has captured.
                if (curIndex == 0 && nLocalCapturedID == mp.mID && nLocalCapturedID == Player.PlayerBase.mCapture.GetCapturedMining())
                {
                    continue;
                }

                Object obj = (Object)MiningGameState.mMiningModelTempleteList[tableGet.mPrefab];
                GameObject tempobj = (GameObject)GameObject.Instantiate(obj);

                tempobj.AddComponent<MiningPointObj>();
                tempobj.transform.parent = MiningGameState.mMap.transform;
                tempobj.transform.localScale = Vector3.one;
                tempobj.transform.localPosition = tableGet.mPos;
                tempobj.SetActive(true);

                tempobj.GetComponent<MiningPointObj>().Show(mp);
                mShowObjList.Add(tempobj);


                GameObject uiParent = MiningGameState.mUI.GetComponentInChildren<StarCaptureMainUI>().gameObject;

                GameObject floatObj = NGUITools.AddChild(uiParent, (GameObject)MiningGameState.mFloatTip);
                floatObj.SetActive(true);
                floatObj.GetComponent<StarCaptureFloatTipUI>().Show(mp) ;
                mShowTipList.Add(floatObj);

                if (nJumpPt == mID)
                {
                    target = tableGet;
                }
            }
        }

        if (target == null)
        {
            return;
        }

        MiningCamera miningCamera = MiningGameState.mCamera.GetComponentInChildren<MiningCamera>();
        miningCamera.SetLookPos(target.mPos);
    }

    /// <summary>
    /// Returns one MiningArea per distinct area ID of the star; the first table entry of each area
    /// supplies its name.
    /// </summary>
    public Dictionary<uint, MiningArea> GetStarAreaList(uint nStarID)
    {
        Dictionary<uint, MiningArea> res = new Dictionary<uint, MiningArea>();

        foreach (MiningPointField mpf in Table<MiningPointField>.GetElemAt())
        {
            if (mpf.mMiningStarID != nStarID)
            {
                continue;
            }

            if (res.ContainsKey(mpf.mMiningAreaID))
            {
                continue;
            }

            MiningArea area = new MiningArea();
            area.mAreaID = mpf.mMiningAreaID;
            area.mAreaName = mpf.mMiningAreaName;
            area.mBelongStar = nStarID;

            res.Add(area.mAreaID,area);

        }

        return res;
    }

    public uint GetCoreAreaID(uint nStarID)
    {
        MapDeployField field = Table<MapDeployField>.GetField(nStarID);
        return field.CoreMiningArea;
    }    
    
    /// <summary>
    /// Clearing both lists after destroying their objects keeps UpdateShow from reaching destroyed
    /// objects.
    /// </summary>
    public void DestroyLastArea()
    {
        foreach (GameObject obj in mShowObjList)
        {
            GameObject.Destroy(obj);
        }
        mShowObjList.Clear();

        foreach (GameObject tip in mShowTipList)
        {
            GameObject.Destroy(tip);
        }
        mShowTipList.Clear();
    }

    uint GetGatherSpaceConfig()
    {
        return GameConfigField.GetValue(GameConfigKeys.StarCaptureGatherSpace);
    }

    void UpdatePageShow()
    {
        if (null == MiningGameState.mUI)
        {
            return;
        }

        StarCaptureMainUI mainUI = MiningGameState.mUI.GetComponentInChildren<StarCaptureMainUI>();
        if (null != mainUI)
        {
            mainUI.UpdatePate(mCurPage+1);
        }
    }

    /// <summary>
    /// The page count comes from the table entry of list entry 1; a list with fewer than two
    /// entries gives 0.
    /// </summary>
    uint GetMaxPage()
    {
        if (mMiningData.mMiningList.Count > 1)
        {
            uint pointID = mMiningData.mMiningList[1].mID;
            MiningPointField tableGo = Table<MiningPointField>.GetField(pointID);

            return tableGo.mLevelOpenPage;
        }

        return 0;
    }

    /// <summary>
    /// Counts, in table order, the target star's table entries whose jump-level range holds the
    /// player's level, up to the captured point, and places nine per page. Example: if the captured
    /// point is the 10th match, (10 - 1) / 9 gives page 1, while the 9th gives page 0. An ID of 0
    /// or uint.MaxValue, or a point that is not found, gives page 0.
    /// </summary>
    ushort GetSelfPage()
    {
        uint nSelfLevel = Player.PlayerBase.muLevel;
        uint nCaptureID = Player.PlayerBase.mCapture.GetCapturedMining();

        ushort nCaptruedIndex = 0;
        ushort nOpenPage = 0;
        bool bFind = false;

        if (nCaptureID != 0 && nCaptureID != uint.MaxValue)
        {
            foreach (MiningPointField mpf in Table<MiningPointField>.GetElemAt())
            {
                if (mpf.mMiningStarID != Player.TargetID)
                {
                    continue;
                }

                if (nSelfLevel < mpf.mArearJumpLevelMin || nSelfLevel >= mpf.mArearJumpLevelMax)
                {
                    continue;
                }

                ++nCaptruedIndex;

                if (nCaptureID == mpf.mID)
                {
                    bFind = true;
                    break;
                }

                
            }

            if (bFind)
            {
                nOpenPage = (ushort)((nCaptruedIndex -1) / 9);
            }
        }

        return nOpenPage;
    }
}
