/*
 * Downloads a server notice list, per-server notice and activity files, and a server-close notice
 * over HTTP. It loads them into static tables, decides when to open the activity and notice UIs,
 * and computes activity time windows, view flags and sign-in award grants. Each download starts
 * from a Try* method whose response callback runs off the main thread and then retries, gives up,
 * or stores the raw text in a static string; Update later hands that text to the matching Load*
 * method. The URL list must load and a server id must be chosen before the notice and activity
 * files are requested, since their URLs come from the list's row for that server. All state is
 * static and shared by every caller. The award half checks an ActivityOpenField's calendar and
 * time segment, grants items and currency, records the claimed segment and tells the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine; 
public class ActivityMgr : MonoBehaviour
{ 
    /// <summary>
    /// Notices grouped by mTypeID. FillNoticeField creates a list only when adding to it, so every
    /// list in the map has at least one entry, which GetNewNoticeNum relies on.
    /// </summary>
    private static Dictionary<int, List<NoticeField>> mNoticeMap = new Dictionary<int, List<NoticeField>>();
    /// <summary>
    /// Activities in load order, sorted by miSortID after each changed reload in LoadActivityInfo.
    /// </summary>
    private static List<ActivityField> mActivityList = new List<ActivityField>();

    /// <summary>
    /// Set once the matching content has been loaded, and cleared at the start of each RefreshInfo
    /// round.
    /// </summary>
    private static bool mbLoadNotice = false;
    private static bool mbLoadActivity = false;
    private static bool mbLoadUrlList = false;
    /// <summary>
    /// Remaining attempts per download: each Try* call spends one and gives up at zero, so a
    /// refresh makes at most three requests per file. RefreshInfo and RefreshServerCloseInfo reset
    /// them to 3.
    /// </summary>
    private static int miNoticeRetryMaxTime = 3;
    private static int miActivityRetryMaxTime = 3;
    private static int miUrlListRetryMaxTime = 3;
    private static int miServerCloseRetryMaxTime = 3; 
    /// <summary>
    /// Set while a download round for that file is in flight; RefreshInfo and
    /// RefreshServerCloseInfo return early while they are set.
    /// </summary>
    private static bool mbNoticeDownloading = false;
    private static bool mbActivityDownlaoding = false;
    private static bool mbUrlListDownLoading = false;
    private static bool mbServerCloseloading = false;
    /// <summary>
    /// Hashes of the last notice and activity content loaded; a download with the same hash is not
    /// reparsed.
    /// </summary>
    private static string mstrNoticeMD5 = string.Empty;
    private static string mstrActivityMD5 = string.Empty;
    /// <summary>
    /// Set when a reload changed notice or activity data, and consumed by ShowActivityUIOnEnterGame
    /// so the UI opens once per change.
    /// </summary>
    private static bool mbHasNewInfo = false;
    /// <summary>
    /// True only while the game state is one of the in-game states listed in OnUIRootIsReady.
    /// </summary>
    private static bool mbUIRootIsOk = false;
    /// <summary>
    /// When set, the next ShowActivityUIOnEnterGame that would schedule the UI skips it and clears
    /// this flag.
    /// </summary>
    private static bool mbFroceHideUI = false;
    /// <summary>
    /// TimeUtil.TickCount value at which the activity UI was scheduled; 0 means nothing is pending.
    /// Update opens the UI once 1500 ticks have passed.
    /// </summary>
    private static ulong mTime = 0;
    /// <summary>
    /// Selected server id, or -1 when none; it indexes Table&lt;NoticeUrlListField&gt; for the
    /// notice and activity URLs.
    /// </summary>
    private static int miServerId = -1;
    /// <summary>
    /// Set by the server-close callback when content arrived; Update shows it on the Login screen
    /// and then clears both this flag and the content.
    /// </summary>
    private static bool mbShowServerClose = false;
    private static string mStrServerCloseContent = string.Empty;
    /// <summary>
    /// True only when the UI root became ready in the Login state.
    /// </summary>
    private static bool mbServerCloseRootOk = false;
    /// <summary>
    /// Whether NoticeField.CheckNewFlag has run since the last Reset; see GetNewNoticeNum.
    /// </summary>
    private static bool mbCheckVer = false;
    // Downloaded on the response threads and loaded in Update, on the main thread that reads the lists.
    private static string mStrUrlListContent = null;
    private static string mStrNoticeContent = null;
    private static string mStrActivityContent = null;
    /// <summary>
    /// Clears the new-flag check so GetNewNoticeNum reruns it, and subscribes OnUIRootIsReady so UI
    /// root changes update mbUIRootIsOk and mbServerCloseRootOk.
    /// </summary>
    public static void Reset()
    {
        mbCheckVer = false; 
        EventMgr.RegisterEvent(EventEnum.OnUIRootIsReady, OnUIRootIsReady);
    }

    /// <summary>
    /// Suppresses the next automatic opening of the activity UI; see ShowActivityUIOnEnterGame.
    /// </summary>
    public static void SetForceHideActivity()
    {
        mbFroceHideUI = true;
    }

    public static int GetServerID()
    {
        return miServerId;
    }

    /// <summary>
    /// Records whether the server-close notice may be shown (Login state only) and whether the
    /// activity UI may open (Home, Navigate, Mining or Story). Entering one of those in-game states
    /// also tries to schedule the activity UI, which succeeds only if new data is already loaded.
    /// </summary>
    public static void OnUIRootIsReady(EventArgEx arg)
    {
        string strGameStateName = GameState.Current.GetName();

        if (strGameStateName == "Login")
            mbServerCloseRootOk = true;
        else
            mbServerCloseRootOk = false;

        if (strGameStateName != "Home" && strGameStateName != "Navigate" && strGameStateName != "Mining" && strGameStateName != "Story")
        {
            mbUIRootIsOk = false;
            return;
        }

        mbUIRootIsOk = true;
        ShowActivityUIOnEnterGame();
        
    }

    /// <summary>
    /// The server-close notice always gets its own check. Unless a round is still in flight, the
    /// three load flags and retry budgets are then reset and the URL list download begins.
    /// miServerId returns to -1, so the notice and activity files wait until OnSelectServerId
    /// supplies a server.
    /// </summary>
    public static void RefreshInfo()
    {
        RefreshServerCloseInfo();

        // The three downloading flags are cleared only by their own callbacks, by Update once it has
        // loaded their content, or by retry exhaustion.
        // If a round stalls, for example a non-WebException in a callback, later refreshes are
        // skipped.
        if (mbNoticeDownloading || mbActivityDownlaoding || mbUrlListDownLoading)
            return;

        mbNoticeDownloading = true;
        mbActivityDownlaoding = true;
        mbUrlListDownLoading = true;

        mbLoadNotice = false;
        mbLoadActivity = false;
        mbLoadUrlList = false;

        miNoticeRetryMaxTime = 3;
        miActivityRetryMaxTime = 3;
        miUrlListRetryMaxTime = 3;

        miServerId = -1;
        TryDownLoadUrlList();
    }

    /// <summary>
    /// Runs independently of the other downloads. Clearing mbShowServerClose and the content first
    /// keeps an earlier notice from showing while the new one is fetched.
    /// </summary>
    static private void RefreshServerCloseInfo()
    {
        if (mbServerCloseloading)
            return;

        mbServerCloseloading = true;

        miServerCloseRetryMaxTime = 3;

        mbShowServerClose = false;
        mStrServerCloseContent = string.Empty;

        TryDownloadServerCloseNotice();
    }

    /// <summary>
    /// Whichever of this call and LoadUrlListInfo happens second starts the notice and activity
    /// downloads, since TryLoadNoticeAndActivityInfo needs both a server id and a loaded URL list.
    /// </summary>
    public static void OnSelectServerId(int aiServerId)
    {
        miServerId = aiServerId;
        TryLoadNoticeAndActivityInfo();
    }

    /// <summary>
    /// Appends to the list for the field's mTypeID, creating the list on first use, so notices of
    /// the same type keep their insertion order.
    /// </summary>
    public static void FillNoticeField(NoticeField aField)
    {
        if (!mNoticeMap.ContainsKey(aField.mTypeID))
            mNoticeMap.Add(aField.mTypeID, new List<NoticeField>());
        mNoticeMap[aField.mTypeID].Add(aField);
    }

    public static void FillActivityField(ActivityField aField)
    {
        mActivityList.Add(aField);
    }

    /// <summary>
    /// Returns the live map, not a copy, so callers see later reloads and clears.
    /// </summary>
    public static Dictionary<int, List<NoticeField>> GetNotice()
    {
        return mNoticeMap;
    }
    /// <summary>
    /// Counts notice types whose first entry is flagged new. NoticeField.CheckNewFlag runs once
    /// after notices load, and runs again only after Reset clears mbCheckVer. Example: types 1 and
    /// 3 with new first entries and type 2 without give 2.
    /// </summary>
    public static int GetNewNoticeNum()
    {
        if (mbLoadNotice && !mbCheckVer)
        {
            NoticeField.CheckNewFlag();
            mbCheckVer = true;
        }
            
        int count = 0;
        foreach (KeyValuePair<int, List<NoticeField>> pair in mNoticeMap)
        {
           
            if (pair.Value[0].mbNew)
                count = count + 1;
        }
        return count;
    }

    public static List<ActivityField> GetActivity()
    {
        return mActivityList;
    }

    /// <summary>
    /// An activity is showable while the packed current time is before its packed over time.
    /// Activity_GetOverTime returns 0 for a weekly activity that is not running today or has no
    /// segment still ahead, so such an activity is hidden.
    /// </summary>
    public static bool Activity_IsCanShow(ActivityField aField)
    {
        if (Activity_GetCurTime() < Activity_GetOverTime(aField))
            return true;
        return false;
    }

    /// <summary>
    /// Builds a colored description in up to three parts: for special activities the date range,
    /// then the weekdays in parentheses, then a time range in parentheses. Bit n of mbyWeekFlag
    /// stands for DayOfWeek n, with Sunday as bit 0, so 255 means every day. Example: a non-special
    /// activity with flag 0b0000110 and one segment starting at 600 for 120 minutes shows the
    /// Monday and Tuesday names, then 10:00 - 12:00.
    /// </summary>
    public static string Activity_FormatTime(ActivityField aField)
    {
        string strResult = string.Empty;
        string strDate = string.Empty;
        strDate = string.Empty;
        // Special activities show their start and end dates, each formatted as year.MM.dd.
        if (aField.mType == ActivityField.ActivityType.eSpecil)
        {
            strDate += "[FF8000]";
            strDate += FormatDate(aField.marrStartData[0], aField.marrStartData[1], aField.marrStartData[2]);
            strDate += " - ";
            strDate += string.Empty + FormatDate(aField.marrEndData[0], aField.marrEndData[1], aField.marrEndData[2]);
            strDate += " ";
        }

        strResult += strDate;
        strDate = string.Empty;

        // With all bits set, special activities show no weekday part and other activities show the
        // all-week string.
        if (aField.mbyWeekFlag == 255)
        {
            if (aField.mType != ActivityField.ActivityType.eSpecil)
                strDate += Table<StrDicField>.GetField((int)STRDIC_TYPE.AllWeek).mStrContent;
        }
        else
        {
            // Lists Monday to Saturday from bits 1 to 6 using string ids 227 + i, then Sunday from
            // bit 0 last, so the text reads Monday first. The trailing comma is trimmed below.
            for (int i = 1; i < 7; i++)
            {
                if ((aField.mbyWeekFlag & 1 << i) > 0)
                    strDate += Table<StrDicField>.GetField(227 + i).mStrContent + ",";
            }
            if ((aField.mbyWeekFlag & 1) > 0)
                strDate += Table<StrDicField>.GetField((int)STRDIC_TYPE.Sunday).mStrContent;
        }
        strDate = strDate.TrimEnd(",".ToCharArray());

        if (strDate.Length > 0)
        {
            strResult += "[00FF00]";
            if (strResult.Length > 0)
            {
                strResult = strResult + "(" + strDate + ")";
            }
            else
            {
                strResult += strDate;
            }
        }

        strDate = string.Empty;
        // A first segment lasting 1440 minutes is shown as all day; otherwise one segment is
        // chosen for display.
        if (aField.marrContinueTime[0] != 1440)
        {
            System.DateTime nowTime = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());
            int iSelectTime = 0;
            int iSelectCon = 0;
            // When today is not in the weekly mask, shows the segment with the earliest end (start
            // plus duration) among all segments.
            if ((aField.mbyWeekFlag & 1 << (int)nowTime.DayOfWeek) == 0)
            {
                iSelectTime = 268435455;
                for (int i =0;i< aField.marrStartTime.Length;i++)
                {
                    int iDelTime = aField.marrStartTime[i] + aField.marrContinueTime[i];
                    if (iSelectTime > iDelTime)
                    {
                        iSelectTime = iDelTime;
                        iSelectCon = aField.marrContinueTime[i];
                    }
                }
            }
            else
            {
                // When today is active, picks the segment that ends first among those ending after
                // the current minute. Example at 13:00 (780) with segments 600+120 and 1080+60:
                // the first ended at 720 and is skipped, the second ends at 1140, giving 18:00 -
                // 19:00. If no segment ends later, iSelectTime stays at iMin and iSelectCon at 0,
                // so the range shows the current minute twice.
                int iMin = nowTime.Hour * 60 + nowTime.Minute;
                iSelectTime = iMin;
                for (int i = 0; i < aField.marrStartTime.Length; i++)
                {
                    int iDelTime = aField.marrStartTime[i] + aField.marrContinueTime[i];
                    if (iMin < iDelTime)
                    {
                        if (iSelectTime == iMin)
                        {
                            iSelectTime = iDelTime;
                            iSelectCon = aField.marrContinueTime[i];
                        }

                        if (iSelectTime > iDelTime)
                        {
                            iSelectTime = iDelTime;
                            iSelectCon = aField.marrContinueTime[i];
                        }
                    }
                }
            }
            // The start is recovered as end minus duration, and FormatTime renders minutes of the
            // day as HH:mm.
            strDate += string.Empty + FormatTime(iSelectTime - iSelectCon);
            strDate += " - ";
            strDate += string.Empty + FormatTime(iSelectTime);
        }
        else
        {
            strDate = StrDicField.GetStr(STRDIC_TYPE.AllDayTime);
        }

        if (strDate.Length > 0)
        {
            strResult += "[FFFF00]";
            if (strResult.Length > 0)
            {
                strResult = strResult + "(" + strDate + ")";
            }
            else
            {
                strResult += strDate;
            }
        }
        return strResult;
    }

    /// <summary>
    /// Stores the activity's current over time and a flag whose tens digit 1 means viewed and whose
    /// units digit is 1 if the activity is open now, giving 11 or 10. Keys are built from
    /// miSaveIdx, so activities sharing that index share view state. Listeners of OnActivityViewChg
    /// are notified.
    /// </summary>
    public static void Activity_SetViewFlag(ActivityField aField)
    {
        string keyName = "ActivityID" + aField.miSaveIdx;
        PlayerPrefs.SetInt(keyName, Activity_GetOverTime(aField));



        bool bOpen = Activity_IsInOpenTime(aField);
        int iFlag = 0;
        if (bOpen)
            iFlag = 1;
        iFlag = 10 + iFlag;

        keyName = "ActivityIDFlag" + aField.miSaveIdx;
        PlayerPrefs.SetInt(keyName, iFlag);
        EventMgr.FireEvent(EventEnum.OnActivityViewChg);
    }

    /// <summary>
    /// Not viewed when either key is missing, when the stored over time is later than the current
    /// one, or when the flag's tens digit is 0. A tens digit of 0 is how Activity_CheckViewState
    /// marks an activity that has just opened. Example: flag 1 gives 1/10 = 0, so true; flag 11
    /// gives 1, so false unless the time check returned first.
    /// </summary>
    public static bool Activity_IsNotView(ActivityField aField)
    {
        string keyName = "ActivityID" + aField.miSaveIdx;
        if (!PlayerPrefs.HasKey(keyName))
            return true;
        int aiTime = PlayerPrefs.GetInt(keyName);
        int iCurTime = Activity_GetOverTime(aField);
        if (aiTime > iCurTime)
            return true;
        keyName = "ActivityIDFlag" + aField.miSaveIdx;
        if (!PlayerPrefs.HasKey(keyName))
            return true;
        int iFlag = PlayerPrefs.GetInt(keyName);
        if (iFlag / 10 == 0)
            return true;
        return false;
    }

    /// <summary>
    /// Tracks open transitions for every showable activity, and a missing flag starts at 10
    /// (viewed, closed). While an activity is closed its flag is reset to 10; once it is open and
    /// the stored units digit is 0, the flag becomes 1, which Activity_IsNotView reads as not
    /// viewed. Example: 10 while closed, 1 once it opens, 11 after Activity_SetViewFlag, 10 again
    /// when it closes. The event fires only when some activity switched to 1.
    /// </summary>
    public static void Activity_CheckViewState()
    {
        bool bDirty = false;
        foreach (ActivityField field in GetActivity())
        {
            if (!Activity_IsCanShow(field))
                continue;

            string keyName = "ActivityIDFlag" + field.miSaveIdx;
            int iFlag = 10;
            if (PlayerPrefs.HasKey(keyName))
                iFlag = PlayerPrefs.GetInt(keyName);
            else
                PlayerPrefs.SetInt(keyName, iFlag);
            bool bOpen = Activity_IsInOpenTime(field);
            int iNowFlag = 0;
            if (bOpen)
                iNowFlag = 1;
            if (iNowFlag == 0)
            {
                if (iFlag != 10)
                    PlayerPrefs.SetInt(keyName, 10);
            }
            else
            {
                if (iFlag % 10 != iNowFlag)
                {
                    PlayerPrefs.SetInt(keyName, 1);
                    bDirty = true;
                }
            }
        }
        if (bDirty)
            EventMgr.FireEvent(EventEnum.OnActivityViewChg);

    }

    /// <summary>
    /// Fills three parallel arrays of length Count in order: currencies, then items, then
    /// equipment. An entry is used when its type is non-negative and, for currencies and items, its
    /// count is positive; equipment gets an empty count. Entries beyond Count are dropped and
    /// unused slots stay null.
    /// </summary>
    public static void Activity_GetAward(ActivityField aField, out string[] ImgSets, out string[] Imgs, out string[] Nums, int Count)
    {
        int iIdx = 0;

        ImgSets = new string[Count];
        Imgs = new string[Count];
        Nums = new string[Count];

        for (int i = 0; i < aField.marrMoneyType.Length; i++)
        {
            if (aField.marrMoneyType[i] >= 0 && aField.marrMoneyNum[i] > 0)
            {
                if (iIdx >= ImgSets.Length)
                    continue;
                ImgSets[iIdx] = CurrencyField.GetMoneyIconAssetPath(false, aField.marrMoneyType[i]);
                Imgs[iIdx] = CurrencyField.GetMoneyIconImgName(false, aField.marrMoneyType[i]);
                Nums[iIdx] = GameTool.FormatMoney(aField.marrMoneyNum[i]);
                iIdx = iIdx + 1;
            }
        }
        for (int i = 0; i < aField.marrItemType.Length; i++)
        {
            if (aField.marrItemType[i] >= 0 && aField.marrItemNum[i] > 0)
            {
                if (iIdx >= ImgSets.Length)
                    continue;
                ItemField field = Table<ItemField>.GetField(aField.marrItemType[i]);
                ImgSets[iIdx] = field.mItemAltasName;
                Imgs[iIdx] = field.mImageName;
                Nums[iIdx] = string.Empty + aField.marrItemNum[i];
                iIdx = iIdx + 1;
            }
        }

        for (int i = 0; i < aField.marrEquipType.Length; i++)
        {
            if (aField.marrEquipType[i] >= 0)
            {
                if (iIdx >= ImgSets.Length)
                    continue;
                EquipField field = Table<EquipField>.GetField(aField.marrEquipType[i]);
                ImgSets[iIdx] = field.mEquipAltasName;
                Imgs[iIdx] = field.mImageName;
                Nums[iIdx] = string.Empty;
                iIdx = iIdx + 1;
            }
        }
    }

    /// <summary>
    /// Runs the main-thread half of the downloads and the delayed UI openings. Each content string
    /// is taken and set back to null before loading. The downloading flag is cleared only after the
    /// load completes.
    /// </summary>
    public static void Update()
    {
        if (mStrUrlListContent != null)
        {
            string content = mStrUrlListContent;
            mStrUrlListContent = null;
            LoadUrlListInfo(content);
            mbUrlListDownLoading = false;
        }
        if (mStrNoticeContent != null)
        {
            string content = mStrNoticeContent;
            mStrNoticeContent = null;
            LoadNoticeInfo(content);
            mbNoticeDownloading = false;
        }
        if (mStrActivityContent != null)
        {
            string content = mStrActivityContent;
            mStrActivityContent = null;
            LoadActivityInfo(content);
            mbActivityDownlaoding = false;
        }

        // Opens the activity UI once 1500 TickCount units have passed since it was scheduled. In
        // the Update, CreateRole and Login states the pending opening is dropped. When award data
        // is not ready or the map has no config, it stays pending and is tried again on the next
        // call. These early returns also skip the server-close check below for this call.
        if (mTime > 0)
        {
            ulong ulTime = (ulong)TimeUtil.TickCount;
            if (mTime + 1500 < ulTime)
            {
                string strGameStateName = GameState.Current.GetName();
                if (strGameStateName == "Update"
                    || strGameStateName == "CreateRole"
                    || strGameStateName == "Login")
                {
                    mTime = 0;
                    return;
                }

                if (!Singleton<ActivityUI_AwardsLogic>.Instance().IsDataReady())
                    return;
                if (!Table<MapConfigField>.IsHaveField(Player.MapID))
                {
                    Debug.LogError("Table<MapConfigField>.IsHaveField(Player.MapID) == false MapID = " + Player.MapID);
                    return;
                }
                UIMgr.GetInstence().ShowUI(PathConfig.ActivityUI);
                mTime = 0;
            }
        }

        // The server-close notice waits while the root is not ready or the state is Update. It is
        // shown only in Login; in any other state the content is discarded.
        if(mbShowServerClose)
        {
            if (!mbServerCloseRootOk)
                return;

            string strGameStateName = GameState.Current.GetName();
            if (strGameStateName == "Update")
                return;
            
            if (strGameStateName == "Login")
                UIMgr.GetInstence().ShowUI(PathConfig.NoticeUI, mStrServerCloseContent);

            mStrServerCloseContent = string.Empty;
            mbShowServerClose = false;
        }
    }

    /// <summary>
    /// Starts the activity's lead only during its open time; otherwise it shows the not-open tip
    /// and returns false.
    /// </summary>
    public static bool ProcessGoLead(ActivityField ltab)
    {
        if (!Activity_IsInOpenTime(ltab))
        {
            CommonTip.PushMsg(STRDIC_TYPE.ActivityNotOpen);
            return false;
        }
        return Singleton<LeadLogic>.Instance().ProcessLead(ltab.mLeadInfo);
    }

    #region 文件加载
    /// <summary>
    /// Needs a selected server and a loaded URL list. It is called from both OnSelectServerId and
    /// LoadUrlListInfo so that the later of the two starts the downloads.
    /// </summary>
    private static  void TryLoadNoticeAndActivityInfo()
    {
        if (miServerId == -1)
            return;

        if (!mbLoadUrlList)
            return;

        TryDownloadNotice();
        TryDownloadActivity();
        
    }

    /// <summary>
    /// Loads the server URL table from the downloaded text, then tries to start the per-server
    /// downloads.
    /// </summary>
    private static void LoadUrlListInfo(string aStr)
    {
       Table<NoticeUrlListField>.LoadFormContent(aStr, GameConfig.VersionURL + "ServerNoticeList.txt");
       mbLoadUrlList = true;
       TryLoadNoticeAndActivityInfo();
    }

    /// <summary>
    /// Reparses only when the MD5 of the text differs from the last load. An unchanged download
    /// keeps the current map and does not set mbHasNewInfo. Either way mbLoadNotice is set and the
    /// UI check runs, so an unchanged reload still counts toward both files being loaded.
    /// </summary>
    private static void LoadNoticeInfo(string aStr)
    {
        string strMd5 = GameTool.GetMd5Hash(aStr);
        if(strMd5 != mstrNoticeMD5)
        {
            mNoticeMap.Clear();
            mbHasNewInfo = true;
            mstrNoticeMD5 = strMd5;

            string strUrl = Table<NoticeUrlListField>.GetField(miServerId).mstrNoticeUrl;
            Table<NoticeField>.LoadFormContent(aStr, strUrl);
        }
        mbLoadNotice = true;
        ShowActivityUIOnEnterGame();
    }

    /// <summary>
    /// Uses the same hash check as LoadNoticeInfo, and after a changed load sorts the list by
    /// miSortID ascending. List.Sort is not stable, so activities with equal miSortID may not keep
    /// their load order.
    /// </summary>
    private static void LoadActivityInfo(string aStr)
    {
        string strMd5 = GameTool.GetMd5Hash(aStr);
        if (strMd5 != mstrActivityMD5)
        {
            mActivityList.Clear();

            string strUrl = Table<NoticeUrlListField>.GetField(miServerId).mstrActivityUrl;
            Table<ActivityField>.LoadFormContent(aStr, strUrl);
            mActivityList.Sort(SortActivity);
            mbHasNewInfo = true;
            mstrActivityMD5 = strMd5;
        }
		
        mbLoadActivity = true;
        ShowActivityUIOnEnterGame();
    }

    private static int SortActivity(ActivityField a, ActivityField b)
    {
        if (a.miSortID < b.miSortID)
            return -1;
        else if (a.miSortID > b.miSortID)
            return 1;

        return 0;
    }
	
    /// <summary>
    /// Uses server time in the server's time zone, as every activity time check in this class does.
    /// </summary>
    private static int Activity_GetCurTime()
    {
        int iYear, iMonth, iDay, iMin;
        System.DateTime nowtime = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());
        iYear = nowtime.Year;
        iMonth = nowtime.Month;
        iDay = nowtime.Day;

        iMin = nowtime.Hour * 60 + nowtime.Minute;
        // Packs the server-local date and minute-of-day into one comparable int, YYMMDD times 1441
        // plus the minute: 14:30 on 2024-03-05 gives 240305 * 1441 + 870 = 346280375. 1441 is one
        // more than the largest minute used (1440, the end of a special event's last day), so
        // ordering by this int matches ordering by time, and the result fits in an int.
        int iTimeValue = ((((iYear % 100) * 100 + iMonth) * 100) + iDay) * 1441 + iMin;
        return iTimeValue;
    }
    #endregion

    /// <summary>
    /// Returns the packed time (see Activity_GetCurTime) until which the activity counts as
    /// showable. Special activities end at minute 1440 of their end date, after every minute of
    /// that day, with the year reduced modulo 100. Weekly activities use today's date with the end
    /// of the earliest segment still ahead, or 0 if today is not in the mask or no segment ends
    /// after now. Example at 09:00 (540) with segments ending at 600 and 1200: iBigTime first jumps
    /// to 600, then 1200 is not smaller, so the result uses minute 600.
    /// </summary>
    static private int Activity_GetOverTime(ActivityField aField)
    {
        int iDay = 0;
        int iYear, iMonth, iDate, iMin;
        iDay = iYear = iMonth = iDate = iMin = iDay;
        if (aField.mType == ActivityField.ActivityType.eSpecil)
        {
            
            iYear = aField.marrEndData[0];
            iMonth = aField.marrEndData[1];
            iDate = aField.marrEndData[2];

            iMin = 1440;
        }
        else
        {
            System.DateTime nowtime = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());
            if ((aField.mbyWeekFlag & 1 << (int)nowtime.DayOfWeek) == 0)
                return 0;

            iYear = nowtime.Year;
            iMonth = nowtime.Month;
            iDate = nowtime.Day;
            iMin = nowtime.Hour * 60 + nowtime.Minute;
            int iBigTime = iMin;
            for (int i = 0; i < aField.marrStartTime.Length; i++)
            {
                int iDelTime = aField.marrStartTime[i] + aField.marrContinueTime[i];
                if (iMin < iDelTime)
                {
                    if (iBigTime == iMin)
                    {
                        iBigTime = iDelTime;
                    }

                    if (iBigTime > iDelTime)
                    {
                        iBigTime = iDelTime;
                    }
                }
            }
            if (iBigTime == iMin)
                return 0;
            iMin = iBigTime;
        }
        int iTimeValue = ((((iYear % 100) * 100 + iMonth) * 100) + iDate) * 1441 + iMin;
        return iTimeValue;
    }

    /// <summary>
    /// Special activities compare year*10000 + month*100 + day for today against the start and end
    /// dates inclusively; for example 2024-03-05 gives 20240305. This uses the full year, unlike
    /// the packed values. Weekly activities need today's bit and a segment with start &lt;= minute
    /// &lt; start + duration.
    /// </summary>
    private static bool Activity_IsInOpenTime(ActivityField aField)
    {
        int iDay = 0;
        int iYear, iMonth, iDate, iMin;
        iDay = iYear = iMonth = iDate = iMin = iDay;
        if (aField.mType == ActivityField.ActivityType.eSpecil)
        {
            System.DateTime nowtime = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());

            int iNowYear = nowtime.Year;
            int iNowMonth = nowtime.Month;
            int iNowDate = nowtime.Day;
            iYear = aField.marrEndData[0];
            iMonth = aField.marrEndData[1];
            iDate = aField.marrEndData[2];
            int iNowValue = (iNowYear * 100 + iNowMonth) * 100 + iNowDate;
            int iStartValue = (aField.marrStartData[0] * 100 + aField.marrStartData[1]) * 100 + aField.marrStartData[2];
            if (iNowValue >= iStartValue && iNowValue <= (iYear * 100 + iMonth) * 100 + iDate)
                return true;
            return false;
		}
        else
        {
            System.DateTime nowtime = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());
            if ((aField.mbyWeekFlag & 1 << (int)nowtime.DayOfWeek) == 0)
                return false;
            iYear = nowtime.Year;
            iMonth = nowtime.Month;
            iDate = nowtime.Day;
            iMin = nowtime.Hour * 60 + nowtime.Minute;

            for (int i = 0; i < aField.marrStartTime.Length; i++)
            {
                int iDelTime = aField.marrStartTime[i] + aField.marrContinueTime[i];
                if (iMin < iDelTime && iMin >= aField.marrStartTime[i])
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Formats minutes of the day as zero-padded HH:mm; for example 1140 gives 19:00 and 65 gives
    /// 01:05.
    /// </summary>
    private static string FormatTime(int aiTime)
    {
        string strResult = string.Empty;

        int iValue = aiTime / 60;
        if (iValue < 10)
            strResult += "0";
        strResult += iValue;

        strResult += ":";

        iValue = aiTime % 60;
        if (iValue < 10)
            strResult += "0";
        strResult += iValue;

        return strResult;
    }

    /// <summary>
    /// Formats as year.MM.dd with the month and day zero-padded, printing the year as given; for
    /// example 2024, 3, 5 gives 2024.03.05.
    /// </summary>
    private static string FormatDate(int year, int month, int day)
    {
        string strResult = string.Empty;

        strResult += year;
        strResult += ".";
        if (month < 10)
            strResult += "0";
        strResult += month;
        strResult += ".";
        if (day < 10)
            strResult += "0";
        strResult += day;

        return strResult;
    }

    /// <summary>
    /// Schedules the activity UI only when both files are loaded, something changed and an in-game
    /// UI root is ready. It is called from each of those events, so the last one to happen triggers
    /// it. mbHasNewInfo and mbFroceHideUI are consumed even when hiding is forced.
    /// </summary>
    private static void ShowActivityUIOnEnterGame()
    {
        if (mbHasNewInfo && mbUIRootIsOk && mbLoadNotice && mbLoadActivity)
        {
            if(!mbFroceHideUI)
                mTime = (ulong)TimeUtil.TickCount;
            mbHasNewInfo = false;
            mbFroceHideUI = false;
        }
    }

    #region WEB
    /// <summary>
    /// At zero retries the whole round is abandoned, and the notice and activity flags are cleared
    /// too, since their downloads depend on the list. An exception while starting the request is
    /// logged and no retry follows.
    /// </summary>
    private static void TryDownLoadUrlList()
    {
        if (miUrlListRetryMaxTime <= 0)
        {
            mbLoadUrlList = false;
            mbUrlListDownLoading = false;
            mbNoticeDownloading = false;
            mbActivityDownlaoding = false;
            return;
        }
        miUrlListRetryMaxTime--;
        try
        {
            HttpWebRequest webRequest = (HttpWebRequest)System.Net.WebRequest.Create(GameConfig.VersionURL + "ServerNoticeList.txt");
            webRequest.BeginGetResponse(new AsyncCallback(DownNoticeUrlListCallBack), webRequest);
        }
        catch(Exception e)
        {
            Debug.LogError("TryDownLoadUrlList" + e);
        }
    }

    /// <summary>
    /// Spends one retry and requests the selected server's notice URL; at zero retries only the
    /// notice flag is cleared.
    /// </summary>
    private static void TryDownloadNotice()
    {
        if (miNoticeRetryMaxTime <= 0)
        {
            mbNoticeDownloading = false;
            return;
        }
        miNoticeRetryMaxTime--;
        try
        {
            string strUrl = Table<NoticeUrlListField>.GetField(miServerId).mstrNoticeUrl;
            HttpWebRequest webRequest = (HttpWebRequest)System.Net.WebRequest.Create(strUrl);
            webRequest.BeginGetResponse(new AsyncCallback(DownNoticeCallBack), webRequest);
        }
        catch (Exception e)
        {
            Debug.LogError("TryDownloadNotice" + e);
        }
    }

    /// <summary>
    /// Server-close text comes from a fixed file next to the version URL and does not depend on the
    /// server list.
    /// </summary>
    private static void TryDownloadServerCloseNotice()
    {
        if (miServerCloseRetryMaxTime <= 0)
        {
            mbServerCloseloading = false;
            return;
        }
        miServerCloseRetryMaxTime--;
        try
        {
            string strUrl = GameConfig.VersionURL + "ServerCloseNotice.txt";
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(strUrl);
            webRequest.BeginGetResponse(new AsyncCallback(DownServerCloseCallBack), webRequest);
        }
        catch (Exception e)
        {
            Debug.LogError("TryDownloadServerCloseNotice" + e);
        }
    }

    /// <summary>
    /// Works like TryDownloadNotice, but for the selected server's activity URL.
    /// </summary>
    private static void TryDownloadActivity()
    {
        if (miActivityRetryMaxTime <= 0)
        {
            mbActivityDownlaoding = false;
            return;
        }
        miActivityRetryMaxTime--;
        try
        {
            string strUrl = Table<NoticeUrlListField>.GetField(miServerId).mstrActivityUrl;
            HttpWebRequest webRequest = (HttpWebRequest)System.Net.WebRequest.Create(strUrl);
            webRequest.BeginGetResponse(new AsyncCallback(DownActivityCallBack), webRequest);
        }
        catch (Exception e)
        {
            Debug.LogError("TryDownloadActivity" + e);
        }
    }

    /// <summary>
    /// Runs on the response thread. An HTML page triggers a retry through TryDownLoadUrlList;
    /// otherwise the text is handed to Update through mStrUrlListContent. Connection failures and
    /// protocol errors, which include non-success HTTP status, also retry. Other web errors clear
    /// the list's downloading flag without a retry.
    /// </summary>
    private static void DownNoticeUrlListCallBack(System.IAsyncResult ar)
    {
        try
        {
            HttpWebRequest webRequest = (HttpWebRequest)ar.AsyncState;
            HttpWebResponse response = (HttpWebResponse)webRequest.EndGetResponse(ar);
            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                Stream stream = response.GetResponseStream();
                StreamReader reader = new StreamReader(stream);
                string content = reader.ReadToEnd();
                if (IsHtmlFormat(content, "UrlList"))
                {
                    reader.Close();
                    stream.Close();
                    response.Close();
                    TryDownLoadUrlList();
                    return;
                }

                mStrUrlListContent = content;

                reader.Close();
                stream.Close();
                response.Close();
            }

        }
        catch (WebException e)
        {
            if (e.Status != WebExceptionStatus.ConnectFailure && e.Status != WebExceptionStatus.ProtocolError)
            {
                Debug.Log("DownNoticeUrlListCallBack" + e);
                mbUrlListDownLoading = false;
            }
            else
            {
                Debug.Log("{ActivityMgr.ActivityMgr}连接失败");
                TryDownLoadUrlList();
            }
        }
    }

    /// <summary>
    /// Follows the same flow as the URL list callback for the notice file, retrying through
    /// TryDownloadNotice and passing the text to Update through mStrNoticeContent.
    /// </summary>
    private static void DownNoticeCallBack(System.IAsyncResult ar)
    {
        try
        {
            HttpWebRequest webRequest = (HttpWebRequest)ar.AsyncState;
            HttpWebResponse response = (HttpWebResponse)webRequest.EndGetResponse(ar);
            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                Stream stream = response.GetResponseStream();
                StreamReader reader = new StreamReader(stream);
                string content = reader.ReadToEnd();
                if (IsHtmlFormat(content, "Notice"))
                {
                    reader.Close();
                    stream.Close();
                    response.Close();
                    TryDownloadNotice();
                    return;
                }
                mStrNoticeContent = content;

                reader.Close();
                stream.Close();
                response.Close();
            }

        }
        catch (WebException e)
        {
            if (e.Status != WebExceptionStatus.ConnectFailure && e.Status != WebExceptionStatus.ProtocolError)
            {
                Debug.Log("DownNoticeCallBack" + e);
                mbNoticeDownloading = false;
            }
            else
            {
                Debug.Log("{ActivityMgr.ActivityMgr}连接失败");
                TryDownloadNotice();
            }
        }
    }

    /// <summary>
    /// Treats the text as an HTML page when the lowercased text contains all four substrings html,
    /// head, title and body anywhere, not necessarily as tags. A match is logged as an error with
    /// strTag. Example:
    /// &lt;html&gt;&lt;head&gt;&lt;title&gt;404&lt;/title&gt;&lt;/head&gt;&lt;body&gt;&lt;/body&gt;&lt;/html&gt;
    /// matches, while plain table text without title does not.
    /// </summary>
    private static bool IsHtmlFormat(string astr, string strTag)
    {
        string str = astr;
        str = str.ToLower();
        List<string> list = new List<string>();
        list.Add("html");
        list.Add("head");
        list.Add("title");
        list.Add("body");
        foreach (string tag in list)
        {
            if (!str.Contains(tag))
                return false;
        }
        string strDebug = strTag + " = " + astr;
        Debug.LogError(strDebug);
        return true;
    }

    /// <summary>
    /// Unlike the other callbacks, stores the text straight into mStrServerCloseContent and sets
    /// mbShowServerClose, which Update reads. The loading flag is cleared here on success rather
    /// than in Update. An HTML page clears the content and retries.
    /// </summary>
    private static void DownServerCloseCallBack(System.IAsyncResult ar)
    {
        try
        {
            HttpWebRequest webRequest = (HttpWebRequest)ar.AsyncState;
            HttpWebResponse response = (HttpWebResponse)webRequest.EndGetResponse(ar);
            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                Stream stream = response.GetResponseStream();
                StreamReader reader = new StreamReader(stream);
                mStrServerCloseContent = reader.ReadToEnd();
                if (IsHtmlFormat(mStrServerCloseContent, "ServerClose"))
                {
                    mStrServerCloseContent = string.Empty;
                    reader.Close();
                    stream.Close();
                    response.Close();
                    TryDownloadServerCloseNotice();
                    return;
                }
                mbShowServerClose = true;
                reader.Close();
                stream.Close();
                response.Close();
                mbServerCloseloading = false;
            }

        }
        catch (WebException e)
        {
            if (e.Status != WebExceptionStatus.ConnectFailure && e.Status != WebExceptionStatus.ProtocolError)
            {
                mbServerCloseloading = false;
            }
            else
            {
                TryDownloadServerCloseNotice();
            }
        }
    }

    /// <summary>
    /// Follows the same flow as the notice callback for the activity file, passing the text through
    /// mStrActivityContent.
    /// </summary>
    private static void DownActivityCallBack(System.IAsyncResult ar)
    {
        try
        {
            HttpWebRequest webRequest = (HttpWebRequest)ar.AsyncState;
            HttpWebResponse response = (HttpWebResponse)webRequest.EndGetResponse(ar);
            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                Stream stream = response.GetResponseStream();
                StreamReader reader = new StreamReader(stream);
                string content = reader.ReadToEnd();
                if (IsHtmlFormat(content, "Activity"))
                {
                    reader.Close();
                    stream.Close();
                    response.Close();
                    TryDownloadActivity();
                    return;
                }
                mStrActivityContent = content;

                reader.Close();
                stream.Close();
                response.Close();
            }

        }
        catch (WebException e)
        {
            if (e.Status != WebExceptionStatus.ConnectFailure && e.Status != WebExceptionStatus.ProtocolError)
            {
                Debug.Log("DownActivityCallBack" + e);
                mbActivityDownlaoding = false;
            }
            else
            {
				Debug.Log("{ActivityMgr.DownActivityCallBack}连接失败");
                TryDownloadActivity();
            }
        }
    }
#endregion

    #region 签到领取奖励
    /// <summary>
    /// The checks run in this order: calendar gate by type, time segment, then the award is
    /// granted and only then is the segment stored. If the bag check inside ActivityAddAward
    /// fails, the segment stays unclaimed and no message is sent to the server.
    /// </summary>
    public static void GetActivityAward(int nActivityID)
    {
        uint dwCurTime = Player.GetCurServerTime();
        ActivityOpenField pField = Table<ActivityOpenField>.GetField(nActivityID);
        ActivityOpenField.ActivityType actType = (ActivityOpenField.ActivityType)pField.mActivityType;

        // ACT_DAY has no calendar gate, and types not matched here also go straight to the time
        // segment check.
        if (actType == ActivityOpenField.ActivityType.ACT_DAY)
        {
        }
        else if (actType == ActivityOpenField.ActivityType.ACT_WEEK)
        {
            if (!ActivityCheckWeek(nActivityID, dwCurTime))
            {
                Debug.LogError("{ActivityMgr}.{GetActivityAward} 周任务检查未通过 ActivityID：" + nActivityID);
                return;
            }
        }
        else if (actType == ActivityOpenField.ActivityType.ACT_MON)
        {
            // ACT_MON checks the day-of-month bit, not the month bit.
            if (!ActivityCheckDay(nActivityID, dwCurTime))
            {
                Debug.LogError("{ActivityMgr}.{GetActivityAward} 月检查未通过 ActivityID：" + nActivityID);
                return;
            }
        }
        else if (actType == ActivityOpenField.ActivityType.ACT_MON_WEEK)
        {
            if (!ActivityCheckMonth(nActivityID, dwCurTime))
            {
                Debug.LogError("{ActivityMgr}.{GetActivityAward} 月检查未通过 ActivityID：" + nActivityID);
                return;
            }

            if (!ActivityCheckWeek(nActivityID, dwCurTime))
            {
                Debug.LogError("{ActivityMgr}.{GetActivityAward} 周检查未通过 ActivityID：" + nActivityID);
                return;
            }
        }
        else if (actType == ActivityOpenField.ActivityType.ACT_MON_DAY)
        {
            if (!ActivityCheckMonth(nActivityID, dwCurTime))
            {
                Debug.LogError("{ActivityMgr}.{GetActivityAward} 月检查未通过 ActivityID：" + nActivityID);
                return;
            }

            if (!ActivityCheckDay(nActivityID, dwCurTime))
            {
                Debug.LogError("{ActivityMgr}.{GetActivityAward} 日检查未通过 ActivityID：" + nActivityID);
                return;
            }
        }

        if (!ActivityCheckTimeSeg(nActivityID, dwCurTime))
        {
            Debug.LogError("{ActivityMgr}.{GetActivityAward} 时间段检查未通过 ActivityID：" + nActivityID);
            return;
        }

        //发送奖励
        bool bRet = ActivityAddAward(nActivityID, dwCurTime);
        if (!bRet)
            return;

        //Save timeseg
        UpdateTimeSeg(nActivityID, dwCurTime);

        //发送领取成功
        Player.SendMessage(new CGActivityAward
        {
            ActivityID = (uint)nActivityID,
            ClientTime = dwCurTime
        });

        // Physical stamina in the award picks a different logic message and skips the success tip.
        bool bIsPhy = false;
        foreach (int itype in pField.mCurrencyTypes)
        {
            if (itype == ((int)CurrencyType.PHYSICAL))
                bIsPhy = true;
        }
        if (bIsPhy)
        {
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ACTIVITY_AWARD_PHY);     //开放体力，领取成功弹框感谢
        }
        else
        {
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ACTIVITY_AWARD);
            CommonTip.PushMsg(STRDIC_TYPE.VitalityAwardGetSucess);
        }
        
        EventMgr.FireEvent(EventEnum.UpdateWonderfulAward);
    }

    /// <summary>
    /// Tests bit Day (1 to 31) of mDayFlag for today in server time.
    /// </summary>
    static bool ActivityCheckDay(int nActivityID, uint curTime)
    {
        System.DateTime now = GameTool.ConvertTime(curTime, Player.GetCurServerTimeZone());
        ActivityOpenField pField = Table<ActivityOpenField>.GetField(nActivityID);

        return pField.mDayFlag.IsSetBit(now.Day);
    }

    static bool ActivityCheckWeek(int nActivityID, uint curTime)
    {
        System.DateTime now = GameTool.ConvertTime(curTime, Player.GetCurServerTimeZone());
        return ActivityOpenLogic.IsOpenWeek(nActivityID, (int)now.DayOfWeek);
    }

    /// <summary>
    /// Tests bit Month (1 to 12) of mMonFlag for today in server time.
    /// </summary>
    static bool ActivityCheckMonth(int nActivityID, uint curTime)
    {
        System.DateTime now = GameTool.ConvertTime(curTime, Player.GetCurServerTimeZone());
        ActivityOpenField pField = Table<ActivityOpenField>.GetField(nActivityID);

        return pField.mMonFlag.IsSetBit(now.Month);
    }

   /// <summary>
   /// Claimable when now lies in a segment [start, end) of minutes on today's line and the player's
   /// stored claim time is not inside that same segment. Times are minutes counted from the start
   /// of day 1 of GameTool.GetDayCount. Example: day 10 at 08:30 is 9*1440 + 510 = 13470, and
   /// segment 480 to 600 spans 13440 to 13560. A stored 13450 means already claimed; a stored 12010
   /// from the day before does not. No matching segment or no mMD record returns false.
   /// </summary>
   public static bool ActivityCheckTimeSeg(int nActivityID, uint curTime)
    {
        ActivityOpenField field = Table<ActivityOpenField>.GetField(nActivityID);
        System.DateTime now = GameTool.ConvertTime(curTime, Player.GetCurServerTimeZone());
        int curDayCount = GameTool.GetDayCount(curTime);


        int curMin = (curDayCount - 1) * 24 * 60 + now.Hour * 60 + now.Minute;

        for (int i = 0; i < field.marrStartTime.Length; i++)
        {
            int startMin = (curDayCount - 1) * 24 * 60 + field.marrStartTime[i];
            int endMin = (curDayCount - 1) * 24 * 60 + field.marrEndTime[i];

            if (curMin >= startMin && curMin < endMin)
            {
                MDInfo pInfo = field.mMD;
                if (pInfo == null)
                    return false;


                int time = Player.PlayerBase.GetPlayerMD(pInfo);
                if (time >= startMin && time < endMin)
                {
                    // timeseg has been received;
                    return false;
                }
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Stores the claim time in the same minute scale that ActivityCheckTimeSeg compares against;
    /// without an mMD record nothing is stored.
    /// </summary>
    static void UpdateTimeSeg(int nActivityID, uint curTime)
    {
        ActivityOpenField field = Table<ActivityOpenField>.GetField(nActivityID);
        int curMin = CalcCurTime(curTime);
        if (field.mMD != null)
        {
            Player.PlayerBase.SetPlayerMD(field.mMD, curMin);
        }
    }

    /// <summary>
    /// Minutes since the start of day 1 of GetDayCount: day 3 at 01:05 gives 2*1440 + 65 = 2945.
    /// </summary>
    public static int CalcCurTime(uint curTime)
    {
        System.DateTime now = GameTool.ConvertTime(curTime, Player.GetCurServerTimeZone());
        int curDayCount = GameTool.GetDayCount(curTime);

        int curMin = (curDayCount - 1) * 24 * 60 + now.Hour * 60 + now.Minute;

        return curMin;
    }

    /// <summary>
    /// Checks bag space first and grants nothing if either check fails. Items with positive type
    /// and count must fit together, and each positive equipment type needs one free equipment slot.
    /// Then currencies, items and equipment are added and collected into a tip list, which is shown
    /// only for the activity ids listed below.
    /// </summary>
    static bool ActivityAddAward(int nActivityID, uint curTime)
    {
        ActivityOpenField pField = Table<ActivityOpenField>.GetField(nActivityID);
        if (pField == null)
            return false;

        //检查空间是否足够
        List<ItemArchive> listItemArchive = new List<ItemArchive>();
        for (int itr = 0; itr < pField.mItemTypes.Length; itr++)
        {
            if (pField.mItemTypes[itr] <= 0 || pField.mItemNums[itr] <= 0)
            {
                continue;
            }
            //物品
            ItemArchive tmpItemArchive = new ItemArchive();
            tmpItemArchive.mItemId = (uint)pField.mItemTypes[itr];
            tmpItemArchive.mItemNum = (uint)pField.mItemNums[itr];
            listItemArchive.Add(tmpItemArchive);
        }
        if (listItemArchive.Count > 0
            && (!ItemOperate.CanAddItem(listItemArchive)))
        {
            //背包空间不够
            CommonTip.PushMsg(STRDIC_TYPE.BagSpaceLess);
            return false;
        }
        int addEquipCount = ItemOperate.GetCanAddEquipCount();
        int getEquipCount = 0;
        for (int itr = 0; itr < pField.mEquipTypes.Length; ++itr)
        {
            if (pField.mEquipTypes[itr] <= 0)
                continue;
            ++getEquipCount;
        }
        if (getEquipCount > 0 && addEquipCount < getEquipCount)
        {
			//背包空间不够
            CommonTip.PushMsg(STRDIC_TYPE.BagSpaceLess);
            return false;
        }
        //发送物品
        CostAndGetTipDataList GetList = new CostAndGetTipDataList();
        GetList.Clear();
        for (int itr = 0; itr < pField.mCurrencyTypes.Length; itr++)
        {
            if (pField.mCurrencyTypes[itr] >= 0 && pField.mCurrencyNums[itr] > 0)
            {
                ActivityAddMoney(pField.mCurrencyTypes[itr], pField.mCurrencyNums[itr]);
                GetList.AddMoney((CurrencyType)pField.mCurrencyTypes[itr], (uint)pField.mCurrencyNums[itr]);
            }
        }

        for (int itr = 0; itr < pField.mItemTypes.Length; itr++)
        {
            if (pField.mItemNums[itr] > 0 && pField.mItemTypes[itr] > 0)
            {
                ItemOperate.AddNewItem((uint)pField.mItemTypes[itr], (uint)pField.mItemNums[itr]);
                GetList.AddItem(pField.mItemTypes[itr], (uint)pField.mItemNums[itr]);
            }
        }

        for (int itr = 0; itr < pField.mEquipTypes.Length; itr++)
        {
            if (pField.mEquipTypes[itr] > 0)
            {
                ItemOperate.AddNewEquip((uint)pField.mEquipTypes[itr]);
                GetList.AddEquip(pField.mEquipTypes[itr], 1);
            }
        }
        // Activity 2 uses the daily tip style and activities 5, 6 and 11 the holiday style; other
        // ids show no floating tip.
        if (nActivityID == 2)
        {
            //本地统一飘字
            CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Daily, GetList);
        }
        else if (nActivityID == 5 || nActivityID == 6 || nActivityID == 6 || nActivityID == 6 || nActivityID == 6 || nActivityID == 6 || nActivityID == 11)
        {
            //本地统一飘字
            CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Holiday, GetList);
        }
        return true;
    }
    /// <summary>
    /// Physical stamina goes through PhysicalInterface; other currencies are added to the player
    /// with the amount cast to uint.
    /// </summary>
    static void ActivityAddMoney(int mCurrencyType, int mCurrencyNum)
    {
        if(mCurrencyType == (int)CurrencyType.PHYSICAL)
        {
            PhysicalInterface.AddPhy(mCurrencyNum);
        }
        else
            Player.PlayerBase.AddCurrency((CurrencyType)mCurrencyType, (uint)mCurrencyNum);
        
    }

    /// <summary>
    /// Applies the same gates as GetActivityAward, calendar then time segment, without logging,
    /// granting or sending anything.
    /// </summary>
    public static bool CheckActivityEnable(int nActivityID, uint curTime)
    {
        if (!IsInOpenTime(nActivityID, curTime))
        {
            return false;
        }

        if (!ActivityCheckTimeSeg(nActivityID, curTime))
        {
            return false;
        }

        return true;
    }

   /// <summary>
   /// Mirrors the calendar switch in GetActivityAward; ACT_DAY and unmatched types always pass.
   /// </summary>
   public static bool IsInOpenTime(int nActivityID, uint curTime)
    {
        ActivityOpenField pField = Table<ActivityOpenField>.GetField(nActivityID);
        ActivityOpenField.ActivityType actType = (ActivityOpenField.ActivityType)pField.mActivityType;

        if (actType == ActivityOpenField.ActivityType.ACT_DAY)
        {
        }
        else if (actType == ActivityOpenField.ActivityType.ACT_WEEK)
        {
            if (!ActivityCheckWeek(nActivityID, curTime))
            {
                return false;
            }
        }
        else if (actType == ActivityOpenField.ActivityType.ACT_MON)
        {
            if (!ActivityCheckDay(nActivityID, curTime))
            {
                return false;
            }
        }
        else if (actType == ActivityOpenField.ActivityType.ACT_MON_WEEK)
        {
            if (!ActivityCheckMonth(nActivityID, curTime))
            {
                return false;
            }

            if (!ActivityCheckWeek(nActivityID, curTime))
            {
                return false;
            }
        }
        else if (actType == ActivityOpenField.ActivityType.ACT_MON_DAY)
        {
            if (!ActivityCheckMonth(nActivityID, curTime))
            {
                return false;
            }

            if (!ActivityCheckDay(nActivityID, curTime))
            {
                return false;
            }
        }

        return true;
    }

    #endregion
}
