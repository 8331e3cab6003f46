/*
 * Loads the home-base UI prefabs listed in mLoadPath and places each one under this object at the
 * matching entry of mHomeChildPos. Any HomeUIBase among them is registered, and completion is
 * reported once through the static callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 在主基地的申请UI列表
/// </summary>
public class HomeUI : MonoBehaviour {

	/// <summary>
	/// 加载完成回掉函数
	/// </summary>
	public delegate void LoadCallBack(HomeGameState.PreType type);

    public static GameObject HomeUIRoot = null;
	public List<string> mLoadPath = new List<string>();
	public List<Vector3> mHomeChildPos = new List<Vector3>();
	public string mPubilcPath = Game.LanguageText + "/" + "UI/Component/HomeUI/";

	private static LoadCallBack loadCallBack;

	/// <summary>
	/// 开始
	/// </summary>
	void Start ()
    {
        InitLoad();
    }

    private void Awake()
    {
    }

    private void OnEnable()
    {
        // Static handle to the live root, set only while this object is enabled.
        HomeUIRoot = gameObject;
    }

    private void OnDisable()
    {
        HomeUIRoot = null;
    }

	/// <summary>
	/// 协程
	/// </summary>
	/// <returns> IEnumerator</returns>
	IEnumerator LoadHomeUIPre()
	{
		AssetLoader loder = new AssetLoader();
		for (int i = 0; i < mLoadPath.Count; ++i)
		{
            // Outside the player's own home, the first path is not loaded and the friend main
            // screen is shown in its place.
            if (!HomeDataSource.IsInSelfHome() && i == 0)
            {
                UIMgr.GetInstence().ShowUI(PathConfig.FriendMainUI);
                continue;
            }

			yield return StartCoroutine(loder.Load(Game.LanguageText+"/"+mLoadPath[i]));
			if (null != loder.obj)
			{
				GameObject obj = Instantiate(loder.obj) as GameObject;
				obj.transform.parent = gameObject.transform;
				// mHomeChildPos must have an entry for each index of mLoadPath.
				obj.transform.localPosition = mHomeChildPos[i];
				obj.transform.localScale = new Vector3(1,1,1);
				HomeUIBase uiBase = obj.GetComponent<HomeUIBase>();
				if (uiBase)
				{
					HomeUIBase.Register(uiBase);
				}
			}
		}

		// The callback must be set through SetCallBack before loading ends; it is called once and
		// then cleared.
		loadCallBack(HomeGameState.PreType.HomeUI);
		loadCallBack = null;
	}

	public void InitLoad()
	{
		StartCoroutine(LoadHomeUIPre());
        HaloBuildHelper.Load();
		// Hands over the same list objects, so when HomeUIBase.ResetStaticData clears its lists,
		// these are emptied too.
		HomeUIBase.InitPathOrPos(mLoadPath,mHomeChildPos);
	}

    public static void ResetStaticData()
    {
        HomeUIBase.ResetStaticData();
        BuildFinishUI_List.ResetStaticData();
    }

	public static void SetCallBack(LoadCallBack callback)
	{
		loadCallBack = callback;
	}
}
