/*
 * Lists one reward row per award type and keeps the rows current on award-info events. Start
 * clones the template for each type below eMax and fills the rows. Each refresh asks the main
 * ActivityUI to reload sprites; that request is postponed while a load is running or this panel is
 * inactive, and Update retries it.
 */
using System.Collections.Generic;
using UnityEngine;


public class ActivityUI_Awards : MonoBehaviour
{
	public GameObject objTemplate;

	public GameObject objFather;

	private bool mbNeedLoadRes;

	private ActivityUI mMainUIScript;

	private Dictionary<ActivityUI_AwardsLogic.AwardTypeEnum, ActivityUI_AwardsItem> mDicObj = new Dictionary<ActivityUI_AwardsLogic.AwardTypeEnum, ActivityUI_AwardsItem>();

	private void Start()
	{
		this.mMainUIScript = UIMgr.GetInstence().GetUIObject(PathConfig.ActivityUI).GetComponent<ActivityUI>();
		this.InitDymObj();
		this.RefreshUI();
	}

	private void InitDymObj()
	{
		for (int i = 0; i < (int)ActivityUI_AwardsLogic.AwardTypeEnum.eMax; i++)
		{
			GameObject row = NGUITools.AddChild(this.objFather, this.objTemplate);
			row.transform.localPosition = this.objTemplate.transform.localPosition;
			this.mDicObj.Add((ActivityUI_AwardsLogic.AwardTypeEnum)i, row.GetComponent<ActivityUI_AwardsItem>());
		}
	}

	private void OnEnable()
	{
		this.RefreshUI();
		EventMgr.RegisterEvent(EventEnum.OnActivityAwardInfoChg, new EventMgr.Fun(this.RefreshUI));
	}

	private void OnDisable()
	{
		EventMgr.UnRegisterEvent(EventEnum.OnActivityAwardInfoChg, new EventMgr.Fun(this.RefreshUI));
	}

	private void RefreshUI(EventArgEx arg)
	{
		this.RefreshUI();
	}

	private void RefreshUI()
	{
		// OnEnable runs before Start on first activation, when no rows exist yet, so this returns
		// early until InitDymObj has run.
		if (this.mDicObj.Count == 0)
		{
			return;
		}
		using (Dictionary<ActivityUI_AwardsLogic.AwardTypeEnum, ActivityUI_AwardsItem>.Enumerator enumerator = this.mDicObj.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<ActivityUI_AwardsLogic.AwardTypeEnum, ActivityUI_AwardsItem> current = enumerator.Current;
				current.Value.UpdateAward(current.Key);
			}
		}
		this.objFather.GetComponent<UITable>().repositionNow = true;
		this.LoadRes();
	}

	private void LoadRes()
	{
		// Sets mbNeedLoadRes instead of starting a second load while one is pending; Update sends
		// the request once the main window reports its load is done.
		if (!this.IsLoadResOk() || !NGUITools.GetActive(base.gameObject))
		{
			this.mbNeedLoadRes = true;
			return;
		}
		this.mbNeedLoadRes = false;
		this.mMainUIScript.LoadRes();
	}

	private void Update()
	{
		if (this.mbNeedLoadRes && this.IsLoadResOk())
		{
			this.LoadRes();
		}
	}

	private bool IsLoadResOk()
	{
		return !(this.mMainUIScript == null) && this.mMainUIScript.IsLoadResOk();
	}
}
