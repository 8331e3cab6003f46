/*
 * Ranking screen built from WorldBossLogic.GetTopList. Each time the screen is enabled, and each
 * time OnUpdateWorldBossToplist fires while it is enabled, the old rows are destroyed. A new row
 * is then cloned from the template for every cached entry. The Exit button switches back to the
 * main boss screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldBossTopUI : MonoBehaviour
{
	public GameObject objBtnExit;

	public GameObject panelObj;
	public GameObject paneltemplate;

	private List<GameObject> mDymList = new List<GameObject>();

	void Awake()
	{
		UIEventListener.Get(objBtnExit).onClick += OnClkBtnExit;
	}

	void OnClkBtnExit(GameObject obj)
	{
		UIMgr.GetInstence().ShowUI(PathConfig.WorldBossUI);
		UIMgr.GetInstence().HideUI(PathConfig.WorldBossTopUI);
	}

	void OnEnable()
	{
		RefreshUI(null);
		EventMgr.RegisterEvent(EventEnum.OnUpdateWorldBossToplist, RefreshUI);
	}

	void OnDisable()
	{
		EventMgr.UnRegisterEvent(EventEnum.OnUpdateWorldBossToplist, RefreshUI);
	}

	void RefreshUI(EventArgEx arg)
	{
		// Rows are fully rebuilt, so stale entries never remain.
		foreach(GameObject go in mDymList)
		{
			GameObject.Destroy(go);
		}
		mDymList.Clear();

		List<WorldBossDetailInfo> list = WorldBossLogic.GetTopList();
		// Null means the list has not arrived; GetTopList has already asked for it, and the event
		// will rebuild.
		if(list == null)
			return;
		foreach(WorldBossDetailInfo data in list)
		{
			GameObject go = NGUITools.AddChild(panelObj, paneltemplate);
			go.transform.localPosition = paneltemplate.transform.localPosition;
			go.GetComponent<WorldBossTopUI_Item>().SetData(data);
			go.SetActive(true);
			mDymList.Add(go);
		}
		// UITable lays out the new rows on its next update.
		panelObj.GetComponent<UITable>().repositionNow = true;
	}
}
