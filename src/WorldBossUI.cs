/*
 * Main world boss screen. Based on ActivityOpenLogic.IsOpen, it shows either the open panel with
 * the countdown to closing, or the closed panel with the countdown to the next start. It also
 * shows attempts, score, rank, reward, history and participant count. Update steps the countdown
 * once per second, and when it reaches zero RefreshInfo re-checks the open state and sets the next
 * countdown. Buttons start a battle, claim the reward or open the ranking, each first checking
 * whether the activity is running.
 */
using UnityEngine;

public class WorldBossUI : MonoBehaviour
{
	public GameObject objBtnExit;
	public GameObject objBtnAttack;
	public GameObject objBtnGetAward;
	public GameObject objBtnTopList;
	public GameObject objBtnLeave;

	public GameObject objStartPanel;
	public GameObject objClosePanel;

	public UILabel labelOpenTime;
	public UILabel labelCloseTime;
	public UILabel labelAttackTime;
	public UILabel[] labelAwards;

	public UILabel labelPlayerCountName;
	public UILabel labelPlayerCountValue;
	public UILabel labelCount;
	public UILabel labelAllScore;
	public UILabel labelRank;
	public UILabel labelMoney;
	public UILabel labelHistory;

	/// <summary>
	/// Remaining time to closing while open, or to opening while closed.
	/// </summary>
	long miTime;
	/// <summary>
	/// Last whole TickCount/1000 value at which the countdown was stepped.
	/// </summary>
	ulong mulTickCout;
	bool mbIsOpen;
	int miID = GameDefine.ACTIVITY_WORLD_BOSS_ID;

	void Awake()
	{
		UIEventListener.Get(objBtnExit).onClick += OnClkBtnExit;
		UIEventListener.Get(objBtnLeave).onClick += OnClkBtnExit;
		UIEventListener.Get(objBtnAttack).onClick += OnClkBtnAttack;
		UIEventListener.Get(objBtnGetAward).onClick += OnClkBtnGetAward;
		UIEventListener.Get(objBtnTopList).onClick += OnClkBtnTopList;

		// Requests the history early; the reply updates the label through
		// OnUpdateWorldBossHistory.
		WorldBossLogic.SendRqToSvr(CGWorldBoss.eRqType.eHistory);
	}

	void OnEnable()
	{
		RefreshUI();

		EventMgr.RegisterEvent(EventEnum.OnUpdateWorldBossHistory, RefreshHistory);
		EventMgr.RegisterEvent(EventEnum.OnWorldBossAllCount, RefreshCount);
	}

	void OnDisable()
	{
		EventMgr.UnRegisterEvent(EventEnum.OnUpdateWorldBossHistory, RefreshHistory);
		EventMgr.UnRegisterEvent(EventEnum.OnWorldBossAllCount, RefreshCount);
	}

	void OnClkBtnExit(GameObject obj)
	{
		UIMgr.GetInstence().HideUI(PathConfig.WorldBossUI);
	}

	void OnClkBtnAttack(GameObject obj)
	{
		if(mbIsOpen == true)
		{
			// An expired score window means the old attempt count no longer limits attacks.
			if(WorldBossLogic.IsScoreOverTime() == false && WorldBossLogic.GetCount() >= WorldBossLogic.GetMaxCount())
			{
				CommonTip.PushMsg( Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldBossAttCountIsMax).mStrContent );
				return;
			}

			NavigateBattleCondition cond = new NavigateBattleCondition();
			BattleDelegate.BattleStart(new WorldBossBattleCmd { Condition = cond });

			UIMgr.GetInstence().HideUI(PathConfig.WorldBossUI);
		}
		else
		{
			CommonTip.PushMsg( Table<StrDicField>.GetField((int)STRDIC_TYPE.ActivityNotOpen).mStrContent );
		}

	}

	void OnClkBtnGetAward(GameObject obj)
	{
		if(mbIsOpen == true)
		{
			// Rewards cannot be claimed while the activity is running.
			CommonTip.PushMsg( Table<StrDicField>.GetField((int)STRDIC_TYPE.Activity_Ing_Wait).mStrContent );
		}
		else if( WorldBossLogic.GetAwardIdx() > 0 )
		{
			if( WorldBossLogic.GetAwardFlag() == 0 )
			{
				string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.HadGetAward).mStrContent;
				CommonTip.PushMsg( str );
			}
			else if( WorldBossLogic.IsAwardOverTime() == true )			//领取时间过期
			{
				string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.IsOverTime).mStrContent;
				CommonTip.PushMsg( str );
			}
			else if( WorldBossLogic.IsCanGetAward() == true )
			{
				WorldBossLogic.ProcessGetAward();
			}
		}
		else
		{
			string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.NoAward).mStrContent;
			CommonTip.PushMsg( str );
		}
	}

	void OnClkBtnTopList(GameObject obj)
	{
		if(mbIsOpen == true)
		{
			CommonTip.PushMsg( Table<StrDicField>.GetField((int)STRDIC_TYPE.Activity_Ing_Wait).mStrContent );
		}
		else
		{
			// The reply rebuilds the ranking screen through OnUpdateWorldBossToplist.
			WorldBossLogic.SendRqToSvr(CGWorldBoss.eRqType.eTopList);

			UIMgr.GetInstence().HideUI(PathConfig.WorldBossUI);
			UIMgr.GetInstence().ShowUI(PathConfig.WorldBossTopUI);
		}
	}

	void RefreshUI()
	{
		RefreshInfo();
		RefreshAward();
		RefreshTime();
	}

	void RefreshInfo()
	{
		mbIsOpen = ActivityOpenLogic.IsOpen(miID);
		if(mbIsOpen == true)
		{
			miTime = ActivityOpenLogic.GetRecentlyEndTime(miID);
			if(WorldBossLogic.IsScoreOverTime())
			{
				// An expired score window is shown as zero attempts used.
				labelCount.text = "0" + "/" + WorldBossLogic.GetMaxCount();
				labelAllScore.text = string.Empty;
			}
			else
			{
				labelCount.text = string.Empty + WorldBossLogic.GetCount() + "/" + WorldBossLogic.GetMaxCount();
				labelAllScore.text = string.Empty + WorldBossLogic.GetScore();
			}

			// While running, rank and reward show the same placeholder text.
			string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.Calcing).mStrContent;
			labelRank.text = str;
			labelMoney.text = str;
		}
		else
		{
			miTime = ActivityOpenLogic.GetRecentlyStartTime(miID);
			if(WorldBossLogic.IsAwardOverTime())
			{
				labelAllScore.text = string.Empty;
				labelRank.text = string.Empty;
				labelMoney.text = string.Empty;
			}
			else
			{
				labelAllScore.text = string.Empty + WorldBossLogic.GetScore();
				labelRank.text = string.Empty + WorldBossLogic.GetRank();
				labelMoney.text = string.Empty + WorldBossLogic.GetAwardMoney(WorldBossLogic.GetAwardIdx());
			}
		}
		// Turns the absolute end or start time into a remainder; an end of 1000 with server time
		// 940 leaves 60.
		miTime -= Player.GetCurServerTime();
		mulTickCout = (ulong)(TimeUtil.TickCount / 1000);

		objStartPanel.SetActive(mbIsOpen);
		objClosePanel.SetActive(!mbIsOpen);
		labelPlayerCountName.gameObject.SetActive(mbIsOpen);
		labelPlayerCountValue.gameObject.SetActive(mbIsOpen);

		//UI刷新
		RefreshCount(null);
		RefreshHistory(null);
	}

	void RefreshHistory(EventArgEx arg)
	{
		labelHistory.text = WorldBossLogic.GetHistoryInfo();
	}

	void RefreshCount(EventArgEx arg)
	{
		labelPlayerCountValue.text = string.Empty + WorldBossLogic.GetPlayerCount();
	}

	void RefreshAward()
	{
		int i = 0;
		// One label per valid money entry across all table rows in order, so labelAwards needs at
		// least that many elements.
		foreach (WorldBossAwardField res in Table<WorldBossAwardField>.GetElemAt())
		{
			for (int j = 0; j < res.marrMoneyType.Length; j++)
			{
				if (res.marrMoneyType[j] >= 0 && res.marrMoneyNum[j] > 0)
				{
					labelAwards[i++].text = string.Empty + res.marrMoneyNum[j];
				}
			}
		}
	}

	void RefreshTime()
	{
		string str = GameTool.GetStrTimeBySecond((int)miTime);
		if(mbIsOpen == true)
		{
			labelCloseTime.text = str;
		}
		else
		{
			labelOpenTime.text = str;
		}
	}

	void Update()
	{		
		ulong uiTimer = (ulong)(TimeUtil.TickCount / 1000);
		// Acts only when the counter has moved; if it advanced by 2, the countdown drops by 2.
		if(uiTimer > mulTickCout)
		{
			miTime -= (long)(uiTimer - mulTickCout);
			mulTickCout = uiTimer;

			if(miTime <= 0)
			{
				// At zero the open state is re-read, which switches panels and sets the next
				// countdown.
				RefreshInfo();
			}
			else
			{
				RefreshTime();
			}
		}
	}
}
