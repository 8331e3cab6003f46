/*
 * Loads, shows, hides and destroys UI screens by resource path, keyed everywhere by the path's
 * last segment, through one shared instance set by the first Awake. Screens loaded under the
 * current state root go into the per-state map and are destroyed by StateClear. Global screens,
 * the three loaded at startup plus anything loaded under the manager's own object, sit in a static
 * map, and those in mNoUnloadUIPath are only deactivated on hide. ShowUI either reactivates an
 * existing screen or hides conflicting screens by mutex flags and loads it in a coroutine; both
 * routes raise a blocker counter that DealLoadOkCallBack lowers. Per-screen arguments and an open
 * callback live in mUserDataMap, and an open-screen count calls GameInputEx.RecoverListener when
 * the last counted screen hides.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class UIMgr : MonoBehaviour
{
    #region 管理类自己的内容
    /// <summary>
    /// The first instance to wake becomes the shared one; later instances leave it in place.
    /// </summary>
    static UIMgr mInstance = null;
    static public UIMgr GetInstence()
    {
        return mInstance;
    }


    //状态相关UI
    public GameObject mStateUIRoot;
    /// <summary>
    /// State screens by name, destroyed as a group by StateClear.
    /// </summary>
    private Dictionary<string, GameObject> mSateUIMap = new Dictionary<string, GameObject>();
    private HashSet<string> mUICacheSet = new HashSet<string>();
    //整个游戏唯一UI
    static private Dictionary<string, GameObject> mGlobalUIMap = new Dictionary<string, GameObject>();
    static bool mbIsLoadGlobalUI = false;
    

    static public void ChangeGameState(string statename)
    {
        mInstance.StateClear();
    }

    public bool IsStageRootCanUse()
    {
        if ((null != mStateUIRoot) && NGUITools.GetActive(mStateUIRoot))
        {
            return true;
        }
        return false;
    }

    //加载全局UI
    void TryToLoadGlobalUI()
    {
        if (mbIsLoadGlobalUI)
        {
            return;
        }
        // Set before loading, so a failing load is not tried again.
        mbIsLoadGlobalUI = true;
        try
        {
            AddPublicUI(PathConfig.PublicinfoUI);
            AddPublicUI(PathConfig.WaitUpdateUIDir);
            AddPublicUI(PathConfig.StateWaitUpdateUIDir);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    void AddPublicUI(string pathConfigUIDir)
    {        
        try
        {
            UnityEngine.Object go = Resources.Load(pathConfigUIDir, typeof(GameObject));
            if (go == null)
            {
                Debug.LogError("ERROR UIMgr.TryToLoadGlobalUI obj == null Load " + pathConfigUIDir);
            }

            Vector3 tmpOffset = new Vector3();

            tmpOffset = ((GameObject)go).transform.localPosition;
            // AddChild puts the copy at the parent's origin, so the prefab's own offset is
            // restored afterwards.
            GameObject obj = NGUITools.AddChild(this.gameObject, (GameObject)go);
            obj.transform.localPosition = tmpOffset;

            mGlobalUIMap.Add(GetNameByPath(pathConfigUIDir), obj);
            // Marks the screen as kept: HideUI only deactivates it.
            mNoUnloadUIPath.Add(GetNameByPath(pathConfigUIDir));
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }


    void Awake()
    {
        if (mInstance != null)
        {
            return;
        }
        mInstance = this;

        TryToLoadGlobalUI();
    }

    void OnDestroy()
    {
        StateClear();
    }

    void Update()
    {

        if ((null != mStateUIRoot) && NGUITools.GetActive(mStateUIRoot)
            && (mUICacheSet.Count > 0))
        {
            foreach (string strPath in mUICacheSet)
            {
                ShowUI(strPath);
            }
            mUICacheSet.Clear();
        }
    }

    void StateClear()
    {
        // Destroys every state screen, drops its user data, then forgets the root and resets the
        // open-screen count to zero.
        Dictionary<string, GameObject> tmpDic = new Dictionary<string, GameObject>();
        foreach (KeyValuePair<string, GameObject> tmpPair in mSateUIMap)
        {
            tmpDic.Add(tmpPair.Key, tmpPair.Value);
        }

        foreach (KeyValuePair<string, GameObject> tmpPair in tmpDic)
        {
            if (tmpPair.Value != null)
            {
                Destroy(tmpPair.Value);
            }
            mUserDataMap.Remove(tmpPair.Key);
            
        }

        mSateUIMap.Clear();

        mStateUIRoot = null;
        mOpenUICount = 0;
    }

    private IEnumerator LoadUI(string strPath, GameObject objParent)
    {
        string strName = GetNameByPath(strPath);
        // A screen already known under this name is not loaded twice; the callback runs with the
        // existing object.
        if (mSateUIMap.ContainsKey(strName) || mGlobalUIMap.ContainsKey(strName))
        {
            Debug.LogError(strPath + " Already Load...");
            if (mSateUIMap.ContainsKey(strName))
            {
                DealLoadOkCallBack(strPath, mSateUIMap[strName]);
            }
            if (mGlobalUIMap.ContainsKey(strName))
            {
                DealLoadOkCallBack(strPath, mGlobalUIMap[strName]);
            }

            yield break;
        }

        AssetLoader al = new AssetLoader();
        // Loads asynchronously; the failure paths below call DealLoadOkCallBack with null so the
        // blocker count raised by the show call is still released.
        yield return StartCoroutine(al.Load(strPath));
        if (al.obj == null)
        {
            Debug.LogError("Load UI Err path=" + strPath);
            DealLoadOkCallBack(strPath, null);
            yield break;
        }

        GameObject obj = null;
        try
        {
            obj = Instantiate(al.obj) as GameObject;
        }
        catch (Exception exp)
        {
            Debug.LogError(exp);
            DealLoadOkCallBack(strPath, null);
            yield break;
        }

        Vector3 localPos = new Vector3();
		// Setting the parent keeps the world position and changes the local one, so the prefab's
		// local position is saved here and reapplied after parenting.
		localPos = obj.transform.localPosition;
		
        if (objParent == null)
        {
            Destroy(obj);
            DealLoadOkCallBack(strPath, null);
            yield break;
        }
		
        obj.transform.parent = objParent.transform;
        obj.transform.localPosition = localPos;
        obj.transform.localScale = new Vector3(1, 1, 1);

        // Another load of the same screen registered first; this copy is discarded and no callback
        // runs for it.
        if (GetUIObject(strPath) != null)
        {
            Destroy(obj);
            yield break;
        }

        string lstrName = GetNameByPath(strPath);
        // Anything loaded under the manager's own object counts as global and survives StateClear.
        if (objParent.transform != this.gameObject.transform)
        {
            mSateUIMap.Add(lstrName, obj);
        }
        else
        {
            mGlobalUIMap.Add(lstrName, obj);
        }
    }


    private bool DoMutex(string strName)
    {
        //检验互斥组
        UIConfigField tmpT1 = GetUIConfig(strName);
        // A screen without a config entry hides nothing, not even the home UI.
        if (tmpT1 == null)
        {
            return false;
        }
        HomeUIBase.HideHomeUI(strName);
        UIConfigField tmpT2 = null;

        List<string> deleteList = new List<string>();
        // Keys are copied first because HideUI removes entries from mSateUIMap, and changing a
        // dictionary while enumerating it throws.
        foreach (KeyValuePair<string, GameObject> tmpPair in mSateUIMap)
        {
            deleteList.Add(tmpPair.Key);
        }

        Boolean IsCancel = false;
        foreach (string strUi in deleteList)
        {
            tmpT2 = GetUIConfig(strUi);
            if (tmpT1 == tmpT2)
            {
                continue;
            }
            if (tmpT2 == null)
            {
                continue;
            }

            //需要进行互斥则 关闭所有界面
            if ((tmpT1.miMutexFlag & tmpT2.miMutexFlag) > 0)
            {
                // Screens conflict when their mutex flags share a bit: flags 3 and 2 give 2, so
                // the other screen is hidden; flags 4 and 2 give 0, so it stays.
                HideUI(strUi);
                IsCancel = false;
            }
        }

        return IsCancel;
    }


    
    #endregion

    #region UI cfg tab
    static Dictionary<string, UIConfigField> mUICfgMag = new Dictionary<string, UIConfigField>();
    static public void FillUIConfigData(UIConfigField aUICfgTab)
    {
        // The first config registered for a file name wins; later duplicates are logged and
        // ignored.
        if (mUICfgMag.ContainsKey(aUICfgTab.mstrUIFileName))
        {
            Debug.LogError("UIConfig conflict UIName = " + aUICfgTab.mstrUIFileName);
            return;
        }
        mUICfgMag.Add(aUICfgTab.mstrUIFileName, aUICfgTab);
    }
    #endregion

    #region extra ui
    static HashSet<string> mNoUnloadUIPath = new HashSet<string>();
    #endregion

    #region caculate full collide active
    [SerializeField]
    public GameObject objFullCollideUI = null;
    public bool GetFullCollideActive()
    {
        return objFullCollideUI.activeSelf;
    }
    /// <summary>
    /// Shows still waiting for DealLoadOkCallBack; the full-screen blocker stays up while this is
    /// above zero.
    /// </summary>
    static int mFullCollideUICount = 0;
    static float mInvokeHideFullCollideUITime = 0.3f;
    void ShowFullCollideUI()
    {
        ++mFullCollideUICount;
        objFullCollideUI.SetActive(true);
    }
    void HideFullCollideUI(bool abForceHide)
    {
        if (abForceHide)
        {
            mFullCollideUICount = 0;
        }
        else
        {
            --mFullCollideUICount;
        }

        // With two pending shows, the first completion leaves 1 and the blocker stays; the second
        // reaches 0 and schedules the hide.
        if (mFullCollideUICount > 0)
        {
            return;
        }
        // Clamps a negative count back to zero.
        mFullCollideUICount = 0;

        Invoke("HideFullCollideUICallback", mInvokeHideFullCollideUITime); //中间可能会传入新的UI。要延迟一帧关闭背景遮罩
    }
    private void HideFullCollideUICallback()
    {
        // A show started during the delay raised the count again, so the blocker stays up.
        if (mFullCollideUICount > 0)
        {
            return;
        }

        if (objFullCollideUI != null)
        {
            objFullCollideUI.SetActive(false);
        }
    }
    #endregion

    #region UI extrainfo
    public delegate void LoadOkCallBack(GameObject obj);

    public class UserData
    {
        /// <summary>
        /// Holds at most five arguments per screen.
        /// </summary>
        private const int miElmNum = 5;
        private object[] mData;
        private int miCurIdx;
        
        public UserData()
        {
            mData = new object[miElmNum];
            miCurIdx = 0;
        }
        public LoadOkCallBack CallBack { get; set; }

        public void Add(object obj)
        {
            // Arguments beyond the fifth are logged and dropped.
            if (miCurIdx >= miElmNum)
            {
                Debug.LogError("UserData is full...");
                return;
            }
            mData[miCurIdx] = obj;
            ++miCurIdx;
        }

        public int GetCount()
        {
            return miCurIdx;
        }

        public T Get<T>(int idx)
        {
            // An index past the stored count logs an error and yields default(T); a stored value
            // of another type makes the cast throw.
            if (idx >= miCurIdx)
            {
                Debug.LogError("UserData idx is Err...");
                return default(T);
            }
            object obj = mData[idx];
            return (T)obj;
        }
    }

    #endregion

    #region Call By
    public GameObject GetUIObject(string str)
    {
        str = GetNameByPath(str);
        if (mSateUIMap.ContainsKey(str))
        {
            return mSateUIMap[str];
        }

        if (mGlobalUIMap.ContainsKey(str))
        {
            return mGlobalUIMap[str];
        }
        return null;
    }

    public void ShowUI(string str)
    {
        ShowUI(str, true);
    }

    public void ShowUI(string str, bool IsActive)
    {
        HomeUIBase.HideHomeUI(str);
        ShowFullCollideUI();
        GameObject tmpObj = GetUIObject(str);
        if (tmpObj != null)
        {
            // Passing the previous active state keeps DealLoadOkCallBack from counting an already
            // open screen a second time.
            bool lbWasActive = tmpObj.activeSelf;
            tmpObj.SetActive(IsActive);
            DealLoadOkCallBack(str, tmpObj, lbWasActive);
            EventMgr.FireEvent(EventEnum.OnUIOpen, new object[] { str });
            return;
        }

        // Mutex hiding runs only when opening, and again after loading in LoadAndShowStateUI.
        if (IsActive)
        {
            DoMutex(str);
        }
        StartCoroutine(LoadAndShowStateUI(str, IsActive, null));
        // OnUIOpen fires now, before the coroutine has loaded the screen.
        EventMgr.FireEvent(EventEnum.OnUIOpen, new object[] { str });
    }
    public void ShowUIEx(string str, GameObject parentobj, object arg1 = null)
    {
        ShowFullCollideUI();
        string lstrName = GetNameByPath(str);
        // A single argument replaces any earlier user data for this screen, stored callback
        // included; with no argument the old data is kept.
        if (arg1 != null)
        {
            UserData userdata = new UserData();
            userdata.Add(arg1);
            if (mUserDataMap.ContainsKey(lstrName))
            {
                mUserDataMap.Remove(lstrName);
            }

            mUserDataMap.Add(lstrName, userdata);
        }
        GameObject tmpObj = GetUIObject(str);
        if (tmpObj != null)
        {
            bool lbWasActive = tmpObj.activeSelf;
            tmpObj.SetActive(true);
            DealLoadOkCallBack(str, tmpObj, lbWasActive);
            EventMgr.FireEvent(EventEnum.OnUIOpen, new object[] { str });
            return;
        }

        
        // Loads under the given parent without the mutex step; a parent equal to the manager's own
        // object makes the screen global.
        StartCoroutine(LoadAndShowStateUI(str, true, parentobj));
        EventMgr.FireEvent(EventEnum.OnUIOpen, new object[] { str });
    }
    public void ShowUI(string str, params object[] param)
    {
        ShowUI(str, null, param);
    }
    public void ShowUI(string str, LoadOkCallBack callback, params object[] param)
    {
        string lstrName = GetNameByPath(str);
        UserData userdata = new UserData();
        userdata.CallBack = callback;
		
        // Fresh user data replaces any earlier set; more than five arguments are logged and
        // dropped.
        for (int i = 0; i < param.Length; ++i)
        {
            userdata.Add(param[i]);
        }
        if (mUserDataMap.ContainsKey(lstrName))
        {
            mUserDataMap.Remove(lstrName);
        }
        mUserDataMap.Add(lstrName, userdata);
        ShowUI(str);
    }
    public void HideUI(string str)
    {
        str = GetNameByPath(str);
        GameObject tmpObj = GetUIObject(str);
        if (tmpObj != null)
        {
            //还原监听
            if (tmpObj.activeSelf)
            {
                // Only an active screen is uncounted, mirroring HoldListener, which counts only
                // active screens.
                RecoverListener(str);
            }

            tmpObj.SetActive(false);
        }

        // State screens are destroyed along with their user data, so the next show loads them
        // again.
        if (mSateUIMap.ContainsKey(str))
        {
            Destroy(mSateUIMap[str]);
            mSateUIMap.Remove(str);
            mUserDataMap.Remove(str);
        }

        if (mGlobalUIMap.ContainsKey(str))
        {
            // Global screens loaded at startup are only deactivated and kept.
            if (mNoUnloadUIPath.Contains(str))
            {
                return;
            }
            
            Destroy(mGlobalUIMap[str]);
            mGlobalUIMap.Remove(str);
        }
    }
    public T GetUIArg<T>(string str, int idx = 0)
    {
        str = GetNameByPath(str);
        if (!mUserDataMap.ContainsKey(str))
        {
            // Missing user data yields default(T), such as null or 0.
            return default(T);
        }
        return mUserDataMap[str].Get<T>(idx);
    }
    public int GetUIArgCount(string str)
    {
        str = GetNameByPath(str);
        if (!mUserDataMap.ContainsKey(str))
        {
            return 0;
        }
        return mUserDataMap[str].GetCount();
    }	

    
    public void SetStateUIRoot(GameObject rootobj)
    {
        
        mStateUIRoot = rootobj;
        EventMgr.FireEvent(EventEnum.OnUIRootIsReady);
    }
    public void SetUIRootActive(bool bActive)
    {
        mStateUIRoot.SetActive(bActive);
    }
    #endregion

    #region Tool

    private IEnumerator LoadAndShowStateUI(string strPath, bool IsActive, GameObject parentobj)
    {
        // Without an explicit parent, a missing or inactive state root ends the show; the null
        // callback still releases the blocker count.
        if ((null == mStateUIRoot || !mStateUIRoot.activeSelf))
        {
            if (null == parentobj)
            {
                DealLoadOkCallBack(strPath, null);
                yield break;
            }
        }

        if (null == parentobj)
        {
            yield return StartCoroutine(LoadUI(strPath, mStateUIRoot));
        }
        else
        {
            yield return StartCoroutine(LoadUI(strPath, parentobj));
        }

        GameObject tmpObj = GetUIObject(strPath);
        if (tmpObj != null)
        {
            if (IsActive)
            {
	            if (DoMutex(strPath))
	            {
	                tmpObj.SetActive(false);
	            }
            }
            tmpObj.SetActive(IsActive);

            // The default wasActive of false lets DealLoadOkCallBack count the newly shown screen.
            DealLoadOkCallBack(strPath, tmpObj);
        }

    }

    static string GetNameByPath(string str)
    {
        // Keeps the text after the last '/': "a/b/c" gives "c", and a string without '/' comes
        // back unchanged.
        string[] tmpStr = str.Split('/');
        return tmpStr[tmpStr.Length - 1];
    }
    UIConfigField GetUIConfig(string str)
    {
        string lstrName = GetNameByPath(str);
        if (mUICfgMag.ContainsKey(lstrName))
        {
            return mUICfgMag[lstrName];
        }

        return null;
    }

    /// <summary>
    /// Every show path ends here: it counts the screen for input locking unless it was already
    /// visible, releases one blocker count, then runs the caller's callback.
    /// </summary>
    void DealLoadOkCallBack(string str, GameObject obj, bool abWasActive = false)
    {
        //打开界面
        if (!abWasActive)
        {
            HoldListener(str, obj);
        }
        HideFullCollideUI(false);

        //调用打开界面回调
        str = GetNameByPath(str);
        // Runs the callback stored with the screen's user data, passing null when loading failed.
        if (mUserDataMap.ContainsKey(str))
        {
            if (mUserDataMap[str].CallBack != null)
            {
                mUserDataMap[str].CallBack(obj);
            }
        }
    }


    #endregion

    #region outside 互斥关系 

    Dictionary<string, UserData> mUserDataMap = new Dictionary<string, UserData>();

    #endregion

    #region Listener


    void HoldListener(string strUI, GameObject obj)
    {
        if (null == obj)
        {
            return;
        }

        // Hidden screens are not counted, matching HideUI, which uncounts only active ones.
        if (!obj.activeSelf)
        {
            return;
        }

        //道具显示界面
        if (PathConfig.ItemToolTipDir == strUI
            || PathConfig.EquipToolTipDir == strUI
            || PathConfig.HaloEffectInfoPanel == strUI
            || PathConfig.AdjustUIPatch == strUI)
        {
            // The listed screens are never counted; RecoverListener skips the same set.
            return;
        }

        mOpenUICount++;
    }

    void RecoverListener(string strUI)
    {
        if (GetNameByPath(PathConfig.ItemToolTipDir) == strUI
            || GetNameByPath(PathConfig.EquipToolTipDir) == strUI
            || GetNameByPath(PathConfig.HaloEffectInfoPanel) == strUI
            || GetNameByPath(PathConfig.AdjustUIPatch) == strUI)
        {
            return;
        }

        mOpenUICount--;

        // When the last counted screen hides, the count is clamped at zero and
        // GameInputEx.RecoverListener is called.
        if (mOpenUICount <= 0)
        {
            mOpenUICount = 0;
            GameInputEx.RecoverListener();
        }
    }

    /// <summary>
    /// Number of counted open screens; StateClear resets it to zero.
    /// </summary>
    short mOpenUICount = 0;
    #endregion
}
