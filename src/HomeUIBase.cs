/*
 * Base class and static registry for home-base screens; each instance is stored under the
 * HomeUIType it returns. Static helpers show, hide, refresh or look up screens through that table.
 * The class also holds state shared by other screens: the selected building's GUID and position,
 * and the load path and position lists handed in by HomeUI. ResetStaticData destroys every
 * registered screen and returns all of this state to its start values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HomeUIBase : MonoBehaviour
{
    public delegate void LoadFinishCall();

    // 加载页面资源路径
    static private List<string> mPathList = new List<string>();

	// 加载资源位置
	static private List<Vector3> mPosList = new List<Vector3>();

    // 界面哈希表
    static private Dictionary<HomeUIType, HomeUIBase> mUIHash = new Dictionary<HomeUIType, HomeUIBase>();

    static private LoadFinishCall loadCallBack = null;
    public static bool bExempt = false;

	public virtual HomeUIType GetUIType()
    {
        return HomeUIType.ERROR;
    }

	public virtual void SetActive(bool active)
    {

    }

	public virtual void RefreshUI()
    {

    }

    public virtual bool Active()
    {
        return false;
    }

    #region 界面管理
    public static void SetActiveHomeUI(HomeUIType Type, bool bActive)
    {
        // Calls SetActive(false) on every registered screen, then SetActive(bActive) on the
        // requested type only; an unregistered type leaves only the hide calls made.
        for (int i = 0; i < mUIHash.Count; i++)
        {
            mUIHash.ElementAt(i).Value.SetActive(false);
        }

        if (mUIHash.ContainsKey(Type))
        {
            mUIHash[Type].SetActive(bActive);
        }
    }

    public static void Register(HomeUIBase uiBase)
    {
        // A second screen with the same type is logged as an error and neither hidden nor stored;
        // a new screen is hidden before it is stored.
        if (mUIHash.ContainsKey(uiBase.GetUIType()))
        {
            Debug.LogError("[ERROR]{HomeUIBase.Register} ERROR !! :" + uiBase.GetUIType());
            return;
        }
        uiBase.SetActive(false);
        mUIHash.Add(uiBase.GetUIType(), uiBase);
    }

    public static void Remove(HomeUIType uiType)
    {
        if (mUIHash.ContainsKey(uiType))
        {
            mUIHash.Remove(uiType);
        }
    }

	public static void InitPathOrPos(List<string> path,List<Vector3> pos)
	{
		mPathList = path;
		mPosList = pos;
	}

    /// <summary>
    /// 改变状态，用于退出操作界面时显示主界面
    /// </summary>
    public static void ChangeStateShowHomeUI()
    {
        if (HomeDataSource.IsInSelfHome())
        {
            if (GetHomeUIBase(HomeUIType.ERROR) != null)
            {
                // The main screen is found under the ERROR key, which is the type HomeMainUI
                // returns.
                GetHomeUIBase(HomeUIType.ERROR).SetActive(true);
            }
        }
        else
        {
            UIMgr.GetInstence().ShowUI(PathConfig.FriendMainUI);
        }
    }

    static public HomeUIBase GetHomeUIBase(HomeUIType Type)
    {
        if (!mUIHash.ContainsKey(Type))
        {
            return null;
        }
        return mUIHash[Type];
    }

    static public void Update(HomeUIType Type)
    {
        if (GetHomeUIBase(Type) != null)
        {
            GetHomeUIBase(Type).RefreshUI();
        }
    }

    static public void HideHomeUI(string strUI)
    {
        // bExempt skips exactly one call and then resets itself.
        if (bExempt)
        {
            bExempt = false;
            return;
        }

        //聊天界面打开时,不隐藏功能按钮列表
        if (strUI == PathConfig.PublicChatUI)
        {
            return;
        }

        // For any other screen being opened, the function button list is hidden if it is
        // registered.
        HomeUIBase pFunBtnList = GetHomeUIBase(HomeUIType.FunBtnList);
        if (pFunBtnList != null)
        {
            pFunBtnList.SetActive(false);
        }
    }

	public static void ResetStaticData()
	{
        for (int i = 0; i < mUIHash.Count; ++i)
		{
			// Destroys the registered screens' objects before clearing the table, then resets the
			// GUID to 0 and the position to -1 and empties the lists shared with HomeUI.
			Destroy(mUIHash.ElementAt(i).Value.gameObject);
		} 
		mUIHash.Clear();
        SetInfo(0, -1);
		mPathList.Clear();
		mPosList.Clear();
	}

	public static void SetLoadFinishCall(LoadFinishCall callback)
	{
		loadCallBack = callback;
	}

	public static void RunCallBack()
	{
		// The callback runs at most once for each SetLoadFinishCall.
		if (loadCallBack != null)
		{
			loadCallBack();
			loadCallBack = null;
		}
	}
	#endregion

	#region 功能函数
    /// <summary>
    /// 建筑ID
    /// </summary>
    /// <value>The building I.</value>
    static public ulong BuildGUID
    {
        set { mBuildGUID = value; }
        get { return mBuildGUID; }
    }

    /// <summary>
    /// 建筑坐标
    /// </summary>
    /// <value>The building pos.</value>
    static public short BuildPos
    {
        set { mBuildPos = value; }
        get { return mBuildPos; }
    }    

    /// <summary>
    /// 加载路径
    /// </summary>
    static public List<string> PathList
    {
        get { return mPathList; }
    }

	/// <summary>
	/// 加载位置
	/// </summary>
	static public List<Vector3> PosList
	{
		get { return mPosList; }
	}

	public static void SetInfo(UInt64 GUID,short nPos)
	{
		BuildGUID = GUID;
		BuildPos = nPos;
	}

	public void SetBuildGUID (UInt64 GUID)
	{
		// An instance method, but it writes the static BuildGUID shared by every screen.
		BuildGUID = GUID;
	}
	#endregion

    /// <summary>
    /// Shared by all screens; HomeMainTroopBtn stores the tech center's GUID here before opening
    /// the technology screen.
    /// </summary>
    static private ulong mBuildGUID = 0;
    static private short mBuildPos = -1;

}
