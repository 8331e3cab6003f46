/*
 * Two-tab window showing the daily vitality (activity score) page and the achievement page. Start
 * wires the buttons and picks the opening tab: a UI argument forces the achievement tab with a
 * chosen sub-page; otherwise pending achievement rewards win, then pending vitality awards, and
 * otherwise the achievement tab. RefreshUI rebuilds the vitality rows from the VitalityField
 * table, updates the stage award buttons and sets the progress bar, while RefreshCircle only
 * updates the red-dot counts. mTweenScale runs parallel to imgbtnAward, and each tween's enabled
 * flag doubles as the claimable state for that stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class VitalityUI : MonoBehaviour
{
	public GameObject objExitBtn;//关闭按钮
	
	public UIImageButton[] imgbtnAward;//领奖按钮
	
	public UILabel[] labelStepScore;//阶段活跃数
	
	public GameObject objFather;
	public GameObject objTemplate;
	
	public GameObject objAwardPanel;
	public UISlider progressbar;
	public UILabel labelScore;
	
	#region 成就
	public GameObject VitalityBtn;
	public GameObject AchievementBtn;
	public AchievementMain AchievementMainUI;
	public GameObject VitalityObj;
	public GameObject CountLabel;//红点
	public UILabel AchievementCountNum;//可领奖的数量
	
	public GameObject CountVitality;//红点
	public UILabel VitalityCountNum;//可领奖的数量
	public GameObject TitleVitality;
	public GameObject TitleAchievement;
	/// <summary>
	/// One tween per award button at the same index; enabled means the stage is reached and still
	/// unclaimed.
	/// </summary>
	TweenScale[] mTweenScale;

	#endregion
	
	/// <summary>
	/// Row objects created by RefreshUI, destroyed and recreated on every refresh.
	/// </summary>
	List<GameObject> mDymList = new List<GameObject>();
	/// <summary>
	/// Selects the achievement sub-page in OnTabClick: 0 opens personal achievements, any other
	/// value opens server achievements.
	/// </summary>
	int mAchievementType = 0;
    //初始化
	void Start()
	{
		//监听按钮
		UIEventListener.Get (objExitBtn).onClick += OnClkBtnExit;
		// The tabs use plain assignment, which replaces any existing handler, while the exit and
		// award buttons use +=.
		UIEventListener.Get(VitalityBtn).onClick = OnTabClick;
		UIEventListener.Get(AchievementBtn).onClick = OnTabClick;
		// Built before any tab is selected, because choosing the vitality tab runs RefreshAward,
		// which indexes this array.
		mTweenScale = new TweenScale[imgbtnAward.Length];
		for (int i = 0; i < imgbtnAward.Length; ++i) 
		{
			UIEventListener.Get(imgbtnAward[i].gameObject).onClick += OnClkBtnAward;
			mTweenScale[i] = imgbtnAward[i].target.GetComponent<TweenScale>();
		}
		// CheckData runs before the count is read, so the count is based on updated data.
		VitalityMgr.CheckData();
		int VitalityCount = VitalityMgr.GetCanGetAwardCount();
		// Any UI argument makes argument index 1 the achievement sub-page and skips the automatic
		// tab choice.
		if (UIMgr.GetInstence().GetUIArgCount(PathConfig.VitalityUI) > 0)
		{
			mAchievementType = UIMgr.GetInstence().GetUIArg<int>(PathConfig.VitalityUI, 1);
			OnTabClick(AchievementBtn);
		}
		else
		{
			int achCount = AchievementMgr.GetAwardCount() + AchievementMgr.GetServerAwardCount();
			if (achCount <= 0)
			{
				if (VitalityCount > 0)
				{
					OnTabClick(VitalityBtn);
				}
				else
				{
					OnTabClick(AchievementBtn);
				}
			}
			else
			{
				// When both kinds of reward are pending, personal achievements take priority over
				// server ones.
				if (AchievementMgr.GetAwardCount() > 0)
				{
					mAchievementType = 0;
				}
				else if (AchievementMgr.GetServerAwardCount() > 0)
				{
					mAchievementType = 1;
				}
				OnTabClick(AchievementBtn);
			}
		}
		// The event argument is not used, so null is passed for the initial refresh.
		RefreshCircle(null);
	}
	void RefreshCircle(EventArgEx arg)
	{
		int VitalityCount = VitalityMgr.GetCanGetAwardCount();
		int achCount = AchievementMgr.GetAwardCount() + AchievementMgr.GetServerAwardCount();
		CountLabel.SetActive(achCount > 0);
		AchievementCountNum.text = achCount.ToString();

		CountVitality.SetActive(VitalityCount > 0);
		VitalityCountNum.text = VitalityCount.ToString();
	}
	
	void OnEnable()
	{
		// HoldListener here is paired with RecoverListener in OnDisable; the three event
		// registrations are likewise paired.
		GameInputEx.HoldListener();
		// Only OnRefreshVitality rebuilds the list; the vitality and achievement events only
		// refresh the counts.
		EventMgr.RegisterEvent(EventEnum.OnRefreshVitality, RefreshUI);
		EventMgr.RegisterEvent(EventEnum.OnVitalityChg, RefreshCircle);
		EventMgr.RegisterEvent(EventEnum.OnAchievementFinish, RefreshCircle);
	}


	void OnDisable()
	{
		GameInputEx.RecoverListener();
		EventMgr.UnRegisterEvent(EventEnum.OnRefreshVitality, RefreshUI);
		EventMgr.UnRegisterEvent(EventEnum.OnVitalityChg, RefreshCircle);
		EventMgr.UnRegisterEvent(EventEnum.OnAchievementFinish, RefreshCircle);
	}
	
	//领奖
	void OnClkBtnAward(GameObject obj)
	{
		for (int i = 0; i < imgbtnAward.Length; ++i)
		{
			if (imgbtnAward[i].gameObject == obj)
			{
				objAwardPanel.SetActive(true);
				// The tween state set by RefreshAward tells the award panel whether this stage can
				// be claimed now.
				bool ok = mTweenScale [i].enabled;
				objAwardPanel.GetComponent<VitalityAward>().SetAwardID(i, ok);
				break;
			}
		}
		
	}
	void OnClkBtnExit(GameObject obj)
	{
		UIMgr.GetInstence().HideUI(PathConfig.VitalityUI);
	}
	
	
	//刷新活跃UI
	void RefreshUI(EventArgEx arg)
	{
		foreach (GameObject go in mDymList)
		{
			Destroy(go);

		}
		mDymList.Clear();
		
		RefreshAward();
		
		// maxScore is the sum of every VitalityField score. For scores 10, 20 and 30 the total is
		// 60, so a current score of 45 gives a slider value of 0.75 and the label "45/60".
		int maxScore = 0;
		foreach(VitalityField field in Table<VitalityField>.GetElemAt())
		{
			maxScore += field.miScore;
			GameObject go = NGUITools.AddChild(objFather, objTemplate);
			go.transform.localPosition = objTemplate.transform.localPosition;
			go.GetComponent<VitalityItem>().SetInfo(field.ID);
			go.SetActive(true);
			mDymList.Add(go);
		}
		// Asks the UITable to lay out the newly added children.
		objFather.GetComponent<UITable>().repositionNow = true;
		progressbar.sliderValue = VitalityMgr.GetCurScore() * 1.0f / maxScore;
		labelScore.text = string.Empty + VitalityMgr.GetCurScore() + "/" + maxScore;
		
	}
	
	
	void RefreshAward()
	{
		int curScore = VitalityMgr.GetCurScore();
		VitalityAwardField field = null;
		
		for (int i = 0; i < imgbtnAward.Length; ++i)
		{
			// Award rows are looked up by ID i, so VitalityAwardField needs an entry for every
			// button index, and labelStepScore must be at least as long as imgbtnAward.
			field = Table<VitalityAwardField>.GetField(i);
			
			UILabel score = labelStepScore[i];
			
			// A missing label slot is skipped through Unity's object-to-bool check.
			if (score)
			{
				score.text = string.Empty + field.miScore;
			}
			
			// There are three states. Reached and claimed: disabled, gray, no tween. Reached and
			// unclaimed: enabled, colored, pulsing. Not reached: still clickable but gray, so the
			// panel opens with ok set to false.
			if (curScore >= field.miScore)
			{
				if (VitalityMgr.IsGetedAward(i))
				{
					imgbtnAward[i].Enable(false);
					imgbtnAward[i].GetComponent<BoxCollider>().enabled = false;
					GameTool.SetImgGray(imgbtnAward[i].target, true);
					mTweenScale[i].enabled = false;
					// Resets the scale to the tween start so a stopped tween does not leave the
					// icon stuck mid-animation.
					imgbtnAward[i].target.transform.localScale = mTweenScale[i].from;
				}
				else
				{
					imgbtnAward[i].Enable(true);
					imgbtnAward[i].GetComponent<BoxCollider>().enabled = true;
					GameTool.SetImgGray(imgbtnAward[i].target, false);
					mTweenScale[i].enabled = true;
				}
			}
			else
			{
				imgbtnAward[i].Enable(true);
				imgbtnAward[i].GetComponent<BoxCollider>().enabled = true;
				GameTool.SetImgGray(imgbtnAward[i].target, true);
				
				mTweenScale[i].enabled = false;
				imgbtnAward[i].target.transform.localScale = mTweenScale[i].from;
			}
		}
	}

	void OnTabClick(GameObject go)
	{
		// Both tabs are enabled first and the chosen one is disabled at the end, so only the
		// active tab appears pressed.
		VitalityBtn.GetComponent<UIImageButton>().Enable(true);
		AchievementBtn.GetComponent<UIImageButton>().Enable(true);
		if (go == VitalityBtn)
		{
			TitleVitality.SetActive(true);
			TitleAchievement.SetActive(false);
			VitalityObj.SetActive(true);
			AchievementMainUI.gameObject.SetActive(false);
			// The vitality list is rebuilt every time that tab is shown.
			RefreshUI(null);
			objFather.GetComponent<UIPanel>().enabled = true;
		}
		else if (go == AchievementBtn)
		{
			TitleVitality.SetActive(false);
			TitleAchievement.SetActive(true);
			VitalityObj.SetActive(false);
			AchievementMainUI.gameObject.SetActive(true);
			if (mAchievementType == 0)
			{
				AchievementMainUI.OnPersionAchievementClick(null);
			}
			else
			{
				AchievementMainUI.OnServerAchievementClick(null);
			}

		}
		go.GetComponent<UIImageButton>().Enable(false);
	}
}
