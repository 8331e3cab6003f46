/*
 * Runs the activity window's notice, activity and award tabs and its badge counts. Awake wires the
 * exit and tab buttons, Start picks the first tab and fills the badges, and while enabled the
 * window redraws badges on activity-view, award-info and notice events. Switching tabs shows one
 * panel and disables that tab's button. Opening the notice tab, or a child panel calling LoadRes,
 * starts a sprite load that clears mbLoadOk until its callback runs, and tab clicks are ignored
 * until then.
 */
using UnityEngine;


public class ActivityUI : MonoBehaviour
{
	private enum TabType
	{
		eActivity,
		eNotice,
		eAward
	}

	public GameObject objBtnExit;

	public GameObject objNoticePanel;

	public GameObject objActivityPanel;

	public GameObject objAwardPanel;

	public UIImageButton imgbtnTabNotice;

	public UIImageButton imgbtnTabActivity;

	public UIImageButton imgbtnTabAward;

	public GameObject objNewFlag;

	public GameObject objNewFlagEx;

	public GameObject objTitleImg;

	public GameObject objNoticeNewFlag;

	public UILabel objNoticeNewNum;

	private ActivityUI.TabType mCurTabType = ActivityUI.TabType.eNotice;

	/// <summary>
	/// Starts true so the first tab switch made in Start is accepted; LoadRes clears it and
	/// OnLoadResOk sets it back.
	/// </summary>
	private bool mbLoadOk = true;

	private UILabel mNewLabel;

	private UILabel mNewLabelEx;

	private void Awake()
	{
		UIEventListener.Get(this.objBtnExit).onClick += new UIEventListener.VoidDelegate(this.OnClkBtnExit);
		UIEventListener.Get(this.imgbtnTabNotice.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClkTabBtnNotice);
		UIEventListener.Get(this.imgbtnTabActivity.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClkTabBtnActivity);
		// The award tab and its panel are optional, so each use of them is null-checked.
		if (this.imgbtnTabAward != null)
		{
			UIEventListener.Get(this.imgbtnTabAward.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClkTabBtnAward);
		}
	}

	private void Start()
	{
		this.mNewLabel = this.objNewFlag.GetComponentInChildren<UILabel>();
		this.mNewLabelEx = this.objNewFlagEx.GetComponentInChildren<UILabel>();
		this.RefreshNoticeNewFlag(null);
		// Arguments passed when the window was opened send it straight to the activity tab; with
		// none it opens on notices.
		if (UIMgr.GetInstence().GetUIArgCount(PathConfig.ActivityUI) > 0)
		{
			this.OnClkTabBtnActivity(null);
		}
		else
		{
			this.OnClkTabBtnNotice(null);
		}
		this.RefreshNewFlag(null);
	}

	private void RefreshNoticeNewFlag(EventArgEx arg)
	{
		int newNoticeNum = ActivityMgr.GetNewNoticeNum();
		this.objNoticeNewFlag.SetActive(newNoticeNum > 0);
		this.objNoticeNewNum.gameObject.SetActive(newNoticeNum > 0);
		this.objNoticeNewNum.text = newNoticeNum.ToString();
	}

	/// <summary>
	/// The first badge counts activities that are both showable and not yet viewed; for example,
	/// three showable with one viewed gives 2. The second badge shows how many awards can be
	/// claimed. Each badge hides at zero, but its label text is still set.
	/// </summary>
	private void RefreshNewFlag(EventArgEx arg)
	{
		int newNum = 0;
		foreach (ActivityField activity in ActivityMgr.GetActivity())
		{
			if (ActivityMgr.Activity_IsCanShow(activity))
			{
				if (ActivityMgr.Activity_IsNotView(activity))
				{
					newNum++;
				}
			}
		}
		this.objNewFlag.SetActive(newNum > 0);
		this.mNewLabel.text = newNum.ToString();
		newNum = Singleton<ActivityUI_AwardsLogic>.Instance().GetCanGetAwardNum();
		this.objNewFlagEx.SetActive(newNum > 0);
		this.mNewLabelEx.text = newNum.ToString();
	}

	public void OnEnable()
	{
		// The input hold and the event registrations made here are undone one for one in
		// OnDisable.
		GameInputEx.HoldListener();
		EventMgr.RegisterEvent(EventEnum.OnActivityViewChg, new EventMgr.Fun(this.RefreshNewFlag));
		EventMgr.RegisterEvent(EventEnum.OnActivityAwardInfoChg, new EventMgr.Fun(this.RefreshNewFlag));
		EventMgr.RegisterEvent(EventEnum.OnNoticeNewFlagChg, new EventMgr.Fun(this.RefreshNoticeNewFlag));
	}

	private void OnDisable()
	{
		GameInputEx.RecoverListener();
		EventMgr.UnRegisterEvent(EventEnum.OnActivityViewChg, new EventMgr.Fun(this.RefreshNewFlag));
		EventMgr.UnRegisterEvent(EventEnum.OnActivityAwardInfoChg, new EventMgr.Fun(this.RefreshNewFlag));
		EventMgr.UnRegisterEvent(EventEnum.OnNoticeNewFlagChg, new EventMgr.Fun(this.RefreshNoticeNewFlag));
	}

	private void OnClkBtnExit(GameObject obj)
	{
		UIMgr.GetInstence().HideUI(PathConfig.ActivityUI);
	}

	private void OnClkTabBtnNotice(GameObject obj)
	{
		if (!this.mbLoadOk)
		{
			return;
		}
		this.RefreshUI(ActivityUI.TabType.eNotice);
		this.LoadRes();
	}

	private void OnClkTabBtnActivity(GameObject obj)
	{
		if (!this.mbLoadOk)
		{
			return;
		}
		this.RefreshUI(ActivityUI.TabType.eActivity);
	}

	private void OnClkTabBtnAward(GameObject obj)
	{
		if (!this.mbLoadOk)
		{
			return;
		}
		this.RefreshUI(ActivityUI.TabType.eAward);
	}

	/// <summary>
	/// Passes false to Enable for the selected tab's button and true for the others, shows only the
	/// matching panel, and hides the title image only on the award tab.
	/// </summary>
	private void RefreshUI(ActivityUI.TabType aType)
	{
		this.mCurTabType = aType;
		this.imgbtnTabNotice.Enable(this.mCurTabType != ActivityUI.TabType.eNotice);
		this.imgbtnTabActivity.Enable(this.mCurTabType != ActivityUI.TabType.eActivity);
		if (this.imgbtnTabAward != null)
		{
			this.imgbtnTabAward.Enable(this.mCurTabType != ActivityUI.TabType.eAward);
		}
		this.objNoticePanel.SetActive(this.mCurTabType == ActivityUI.TabType.eNotice);
		this.objActivityPanel.SetActive(this.mCurTabType == ActivityUI.TabType.eActivity);
		if (this.objAwardPanel != null)
		{
			this.objAwardPanel.SetActive(this.mCurTabType == ActivityUI.TabType.eAward);
		}
		if (this.objTitleImg != null)
		{
			this.objTitleImg.SetActive(this.mCurTabType != ActivityUI.TabType.eAward);
		}
	}

	/// <summary>
	/// Tab clicks, ActivityUI_Activity.ViewDetail and ActivityUI_Awards all read the flag set here
	/// through IsLoadResOk.
	/// </summary>
	public void LoadRes()
	{
		UIResHelper.LoadSpriteRes(PathConfig.ActivityUI, new PanelLoader.OnCallback(this.OnLoadResOk));
		this.mbLoadOk = false;
	}

	private void OnLoadResOk()
	{
		this.mbLoadOk = true;
	}

	public bool IsLoadResOk()
	{
		return this.mbLoadOk;
	}
}
