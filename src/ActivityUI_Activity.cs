using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// List of activity entries, built once per activity ID. It swaps between the list and one shared
/// detail panel.
/// </summary>
public class ActivityUI_Activity : MonoBehaviour
{
	public GameObject panelList;

	public GameObject panelTemplate;

	public GameObject panelDetail;

	public int maxrow = 3;

	private Dictionary<int, GameObject> mDymMap = new Dictionary<int, GameObject>();

	private void Start()
	{
		this.RefreshUI();
	}

	private void ClearDym()
	{
		using (Dictionary<int, GameObject>.Enumerator enumerator = this.mDymMap.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, GameObject> current = enumerator.Current;
				UnityEngine.Object.Destroy(current.Value);
			}
		}
		this.mDymMap.Clear();
	}

	private void RefreshUI()
	{
		int num = 0;
		foreach (ActivityField current in ActivityMgr.GetActivity())
		{
			// The ID map keeps a repeated refresh from adding duplicate rows.
			if (!this.mDymMap.ContainsKey(current.ID))
			{
				if (ActivityMgr.Activity_IsCanShow(current))
				{
					GameObject gameObject = NGUITools.AddChild(this.panelList, this.panelTemplate);
					gameObject.transform.localPosition = this.panelTemplate.transform.localPosition;
					this.mDymMap.Add(current.ID, gameObject);
					gameObject.SetActive(true);
					gameObject.GetComponent<ActivityUI_ActivityItem>().SetInfo(current, new ActivityUI_ActivityItem.OnClk(this.ViewDetail));
					num++;
				}
			}
		}
		// Dragging is enabled only when rows exceed maxrow. With the default 3, four events make
		// the list scrollable.
		this.panelList.GetComponent<UIDraggablePanel>().enabled = (this.maxrow < num);
		this.panelList.GetComponent<UITable>().repositionNow = true;
		this.LoadRes();
	}

	private bool ViewDetail(ActivityField aField)
	{
		// Returning false tells the clicked item the detail did not open, so its new flag stays
		// set.
		if (!this.IsLoadResOk())
		{
			return false;
		}
		this.panelDetail.SetActive(true);
		this.panelList.SetActive(false);
		this.panelDetail.GetComponent<ActivityUI_ActivityDetail>().SetInfo(aField, new ActivityUI_ActivityDetail.OnClk(this.ReturnActivityList));
		this.LoadRes();
		return true;
	}

	private void LoadRes()
	{
		ActivityUI component = UIMgr.GetInstence().GetUIObject(PathConfig.ActivityUI).GetComponent<ActivityUI>();
		component.LoadRes();
	}

	private bool IsLoadResOk()
	{
		ActivityUI component = UIMgr.GetInstence().GetUIObject(PathConfig.ActivityUI).GetComponent<ActivityUI>();
		return !(component == null) && component.IsLoadResOk();
	}

	private void ReturnActivityList()
	{
		this.panelDetail.SetActive(false);
		this.panelList.SetActive(true);
	}
}
