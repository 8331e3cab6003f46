/*
 * Builds the activity list from a template row and swaps between that list and a detail panel.
 * After each change it asks the main ActivityUI to reload sprites, and it refuses to open details
 * while a load is running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ActivityUI_Activity : MonoBehaviour
{
	public GameObject panelList;

	public GameObject panelTemplate;

	public GameObject panelDetail;

	public int maxrow = 3;

	/// <summary>
	/// Rows are keyed by activity ID, so a rebuild adds only activities not already listed.
	/// </summary>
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
		int rowCount = 0;
		foreach (ActivityField activity in ActivityMgr.GetActivity())
		{
			if (!this.mDymMap.ContainsKey(activity.ID))
			{
				if (ActivityMgr.Activity_IsCanShow(activity))
				{
					GameObject row = NGUITools.AddChild(this.panelList, this.panelTemplate);
					row.transform.localPosition = this.panelTemplate.transform.localPosition;
					this.mDymMap.Add(activity.ID, row);
					row.SetActive(true);
					row.GetComponent<ActivityUI_ActivityItem>().SetInfo(activity, new ActivityUI_ActivityItem.OnClk(this.ViewDetail));
					rowCount++;
				}
			}
		}
		// Dragging is enabled only when more rows were added than fit; for example, maxrow 3 with
		// 4 new rows enables it. Rows kept from earlier calls are not counted.
		this.panelList.GetComponent<UIDraggablePanel>().enabled = (this.maxrow < rowCount);
		this.panelList.GetComponent<UITable>().repositionNow = true;
		this.LoadRes();
	}

	/// <summary>
	/// Returns false while sprites are loading, so the clicked row leaves its new-flag alone;
	/// returns true once the detail panel is shown.
	/// </summary>
	private bool ViewDetail(ActivityField aField)
	{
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
		UIMgr.GetInstence().GetUIObject(PathConfig.ActivityUI).GetComponent<ActivityUI>().LoadRes();
	}

	private bool IsLoadResOk()
	{
		ActivityUI activityUI = UIMgr.GetInstence().GetUIObject(PathConfig.ActivityUI).GetComponent<ActivityUI>();
		return !(activityUI == null) && activityUI.IsLoadResOk();
	}

	private void ReturnActivityList()
	{
		this.panelDetail.SetActive(false);
		this.panelList.SetActive(true);
	}
}
