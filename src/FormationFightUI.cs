/*
 * Runs the alliance battle panel for one target star. It shows the star, alliance info, attack
 * counts, a countdown and point totals, plus either a list of enemy teams (PvP) or a grid of
 * monsters (PvE). Start picks the first view, and the PvP and PvE buttons switch between the two
 * views later. Server replies arrive as EventMgr events, which are registered in Start and removed
 * in OnDestroy. Handlers set ready flags or bUpdateEnemyInfo, and the TryUpdate methods or Update
 * act only once the PanelLoader callback has also marked the resources ready. Update also drives
 * the countdown and re-requests the alliance points on timers.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FormationFightUI : MonoBehaviour {
    //当前打开界面的星球ID
    public int mCUrrentGUID = 0;

    public FormationFightAllianceInfo MyAllianceInfo;
    public FormationFightTeamWidget[] ETeamInfos; //最左边的散布式Team显示
    public UILabel StarName;  //当前显示的攻防目标的名字
    public UILabel BuffText;
    public UISprite StarSprite;  //图片选择 通过star表的数据表对应得到图片信息
    public GameObject CloseBtn;
    public GameObject SearchingEnemy; //当前是否可以搜寻敌人的显示UI
    public GameObject TeamRoot;
	public GameObject PointInfoBtn;

    
    /// <summary>
    /// Readiness flags. onPanelDone sets the resource flag, and events or Start set the message
    /// flags. TryUpdateAllianceInfo needs resources plus the alliance flag, and TryUpdateButton
    /// needs resources plus the team flag.
    /// </summary>
    private bool m_bResReady = false;
    private bool m_bAlnMsgReady = false;
    private bool m_bTeamMsgReady = false;

    private int mCurrentStarID = 0;
    /// <summary>
    /// Both the enemy-team and NPC ready events set this flag, and the next Update consumes it. So
    /// several events in one frame start only one rebuild coroutine.
    /// </summary>
    private bool bUpdateEnemyInfo = false;
    public float SearchRepeatRate = 15.0f;
    public float ReqPointRate = 5.0f;
    /// <summary>
    /// Seconds between countdown refreshes. m_TimeCounter adds up frame time against it and resets
    /// to zero when it fires, so any overshoot is dropped; at 60 fps a 1.0 rate fires after about
    /// 1.017 s.
    /// </summary>
    private float m_CountDownRate = 1.0f;
    private float m_TimeCounter = 0;
    private float m_TimeCounter_2 = 0;

    /// <summary>
    /// Filled in the Inspector. Start inverts it into Pos2Idx, which maps each position value back
    /// to its array index.
    /// </summary>
    public int[] Index2Pos;
    private Dictionary<int, int> Pos2Idx = new Dictionary<int, int>();
    
    public FormationFightEnemyInfo EnemyInfo;
    public UILabel AttackCount;
    public UILabel MyTeamForce;
    public UILabel AllianceBattleTime;
    public UILabel CurrentPointText;
    public GameObject mPvpBtn;
    public GameObject mPveBtn;
    public GameObject mMonsterRoot;
    public FormationFightTeamWidget[] mMonster;
    public UILabel mShipBattleEf;

    void Start()
    {
        CleanUI();
        RegisterEvents();

        // Dictionary.Add throws if Index2Pos holds the same position twice.
        for( int i = 0; i < Index2Pos.Length; ++i )
            Pos2Idx.Add(Index2Pos[i], i );


        // onPanelDone is hooked only when this object has no PanelLoader yet; an existing loader
        // keeps whatever callback it already has.
        if (GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>().onCallback = onPanelDone;
        }
        mMonsterRoot.SetActive(false);
        mPveBtn.SetActive(true);
        mPvpBtn.SetActive(false);
        UIEventListener.Get(mPvpBtn).onClick = ClickPvp;
        UIEventListener.Get(mPveBtn).onClick = ClickPve;
        UIEventListener.Get(PointInfoBtn).onClick = PointInfoBtnClick;

        mCurrentStarID = Player.TargetID;

        // Without a target star, only the close button is wired and no star, enemy or alliance
        // data is loaded.
        if (mCurrentStarID <= 0)
        {
            UIEventListener.Get(CloseBtn).onClick = CloseBtnClick;
            return;
        }

        UpdateStarWidget();

        // Any UI argument passed with this panel opens it in monster mode. Otherwise the player's
        // team membership decides: team members see enemy teams, and everyone else sees monsters.
        if (UIMgr.GetInstence().GetUIArgCount(PathConfig.FormationFightUI) > 0)
        {
            InitMonsterInfos();
        }
        else
        {
            if (AllianceBattleMgr.Instance.IsMeInTeam())
            {
                InitEnemyInfos();
            }
            else
            {
                InitMonsterInfos();
            }
        }

        AlnBatAllBaseMsg info = AllianceBattleDataBase.Instance.GetAllianceBaseInfo();
        MyAllianceInfo.SetTeamInfo(info.m_szDefAllName, info.m_uTeamCount, info.m_uDefBatEff);
        
        UIEventListener.Get(CloseBtn).onClick = CloseBtnClick;

        // The base info was just applied, so the alliance message counts as ready; the force label
        // still waits for m_bResReady.
        m_bAlnMsgReady = true;
        TryUpdateAllianceInfo();

        UpdateAllianceBattleCountDown();
    }




    /// <summary>
    /// Rebuilds the PvP view for the current target star when switching back from monster mode. It
    /// follows Start's path but skips event registration, Pos2Idx, the mode buttons and the
    /// argument check, and it always goes to InitEnemyInfos.
    /// </summary>
    private void BeingInit()
    {
        
        CleanUI();
        if (GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>().onCallback = onPanelDone;
        }
        mCurrentStarID = Player.TargetID;

        if (mCurrentStarID <= 0)
        {
            UIEventListener.Get(CloseBtn).onClick = CloseBtnClick;
            return;
        }

        UpdateStarWidget();
        InitEnemyInfos();

        UIEventListener.Get(CloseBtn).onClick = CloseBtnClick;

        m_bAlnMsgReady = true;
        TryUpdateAllianceInfo();

        UpdateAllianceBattleCountDown();

    }


    void OnDestroy()
    {
        UnRegisterEvents();
    }

	void PointInfoBtnClick(GameObject go)
	{
        AllianceBattleMgr.Instance.ReqAlliancePointInfo();
    }

    /// <summary>
    /// Works out the time left from server time in the server's zone, reduced to seconds since
    /// midnight. marrEndTime[0] is treated as minutes of the day. Example: end 1230 and a current
    /// time of 20:05:10 (72310 s) gives 73800 - 72310 = 1490 s, shown as 24 and 50.
    /// </summary>
    void UpdateAllianceBattleCountDown()
    {
        if (AllianceBattleMgr.Instance.CheckIsFighting())
        {
            uint serverTime = Player.GetCurServerTime();
            DateTime curTime = GameTool.ConvertTime(serverTime, Player.GetCurServerTimeZone());
            int curSecond = curTime.Hour * 3600 + curTime.Minute * 60 + curTime.Second;
            
            ActivityOpenField fd = Table<ActivityOpenField>.GetField((int)ActivityType.ACTIVITY_ALLBTA);
            uint leftSecond = (uint)(fd.marrEndTime[0] * 60 - curSecond);
            
            AllianceBattleTime.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.AlnBat_TimeLeft), 
                (leftSecond / 60).ToString("D2"), (leftSecond % 60).ToString("D2"));
        }
        else
        {
            AllianceBattleTime.text = string.Empty;
        }

    }

    /// <summary>
    /// Each registration here has a matching removal in UnRegisterEvents. The enemy-team and NPC
    /// ready events share one handler.
    /// </summary>
    private void RegisterEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_ALNStarInfoReady, OnAllianceReady);
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_TeamMatesReady, OnAllianceTeamReady);

        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_EnemyTeamReady, OnTeamInfoReady);
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_NpcMsgReady, OnTeamInfoReady);

        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_BattleMsg, OnBattleMsg);

        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_TARGETNOTTEAM, OnTeamFightEnd);
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_TEAMBATCOUNT, OnTeamCountEnd);
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_AlnBatEnd, OnAlnBatEnd);

        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_FightFinished, OnFightFinished);

        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_MyAlnPointReady, OnMyAlnPointReady);

        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_PveData, OnAllianceBattlePveData);
    }
    private void UnRegisterEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_ALNStarInfoReady, OnAllianceReady);
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_TeamMatesReady, OnAllianceTeamReady);

        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_EnemyTeamReady, OnTeamInfoReady);
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_NpcMsgReady, OnTeamInfoReady);

        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_BattleMsg, OnBattleMsg);

        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_TARGETNOTTEAM, OnTeamFightEnd);
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_TEAMBATCOUNT, OnTeamCountEnd);
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_AlnBatEnd, OnAlnBatEnd);

        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_FightFinished, OnFightFinished);

        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_MyAlnPointReady, OnMyAlnPointReady);

        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_PveData, OnAllianceBattlePveData);
    }

    /// <summary>
    /// Hiding keeps the object and its event handlers alive, so OnFightFinished can show the panel
    /// again later.
    /// </summary>
    private void OnAlnBatEnd(EventArgEx arg)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Brings the panel back after a battle (OnBattleMsg hid it) and refreshes the attacked marks
    /// and the attack count.
    /// </summary>
    private void OnFightFinished(EventArgEx arg)
    {
        gameObject.SetActive(true);
        UpdateFightSigns();
    }

    /// <summary>
    /// Walks the enemy teams in the same order used to fill the widgets, and null entries do not
    /// advance idx. This keeps each captain GUID on the widget that shows that team.
    /// </summary>
    private void UpdateFightSigns()
    {
        IEnumerator<AlnBatEnemy> iter = AllianceBattleDataBase.Instance.GetEnemyAllTeamEnum();
        int idx = 0;
        while (iter.MoveNext())
        {
            AlnBatEnemy teamInfo = iter.Current;
            if (teamInfo == null)
            {
                continue;
            }

            ETeamInfos[idx].CheckAttacked(teamInfo.m_ALNAllTeamData.m_uCaptainGUID);
            idx++;
        }

        AttackCount.text = AllianceBattleDataBase.Instance.GetLeftAttackCount() + "/" + AllianceBattleDataBase.Instance.GetMaxAttackCount();
    }

    private void OnTeamCountEnd(EventArgEx arg)
    {
        string comStr = StrDicField.GetStr(STRDIC_TYPE.AlnBat_AttackCountEnd);
        CommonTip.PushMsg(comStr);
    }

    private void OnTeamFightEnd(EventArgEx arg)
    {
    }


    private void OnAllianceTeamReady(EventArgEx arg)
    {
        m_bTeamMsgReady = true;
        TryUpdateButton();
    }

    private void OnAllianceReady(EventArgEx arg)
    {
        m_bAlnMsgReady = true;
        TryUpdateAllianceInfo();
    }

    private void OnBattleMsg(EventArgEx arg)
    {
        gameObject.SetActive(false);
    }

    private void SearchEnemyBtnClick(GameObject go)
    {
        AllianceBattleMgr.Instance.RequestNewEnemy(mCurrentStarID);
    }

    private void ViewMyTeamBtnClick(GameObject go)
    {
        // open team ui
        UIMgr.GetInstence().ShowUI(PathConfig.TroopsUI, AllianceBattleDataBase.Instance.GetCurLeaderGUID(), true);
    }

    private void CloseBtnClick(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.FormationFightUI);
    }

    private void OnTeamInfoReady(EventArgEx arg)
    {
        bUpdateEnemyInfo = true;
    }

    /// <summary>
    /// PanelLoader callback. Team readiness is read from the database, not only from the event, so
    /// data that arrived before loading finished still counts. The point request is answered
    /// through OnMyAlnPointReady.
    /// </summary>
    void onPanelDone()
    {
        m_bResReady = true;
        m_bTeamMsgReady = AllianceBattleDataBase.Instance.IsMyTeamReady;

        TryUpdateAllianceInfo();
        TryUpdateButton();

        AllianceBattleMgr.Instance.ReqMyAlliancePointInfo();
    }

    void TryUpdateAllianceInfo()
    {
        if (m_bResReady && m_bAlnMsgReady)
        {

            //更新我军的实力
            MyTeamForce.text = AllianceBattleMgr.Instance.GetMyTeamBattleForce().ToString();
        }
    }

    void TryUpdateButton()
    {
        if (m_bResReady && m_bTeamMsgReady)
        {
            UpdateBtns();
        }
    }

    /// <summary>
    /// Resets the star, force, alliance and enemy widgets and hides the searching view; both Start
    /// and BeingInit call it before refilling.
    /// </summary>
    void CleanUI()
    {
        StarName.text = null;

        StarSprite.atlas = null;
        StarSprite.spriteName = string.Empty;
        MyTeamForce.text = string.Empty;

        MyAllianceInfo.Clear();
        CleanEnemyWidgets();
        HideAllBtns();
    }

    void HideAllBtns()
    {

        SearchingEnemy.SetActive(false);
    }

    void UpdateBtns()
    {
    }

    void CleanEnemyWidgets()
    {
        foreach (var obj in ETeamInfos)
        {
            obj.Clear();
        }
    }

    /// <summary>
    /// Uses the same star ID as the key for three tables: MapDeployField gives the name and buff
    /// ID, BuffField gives the tip, and AllianceBattleField gives the atlas and sprite. A
    /// SpriteLoader added at the end fetches the picture.
    /// </summary>
    void UpdateStarWidget()
    {
        uint starID = (uint)mCurrentStarID;

        MapDeployField mdf = Table<MapDeployField>.GetField((int)starID);
        StarName.text = mdf.DeployName;

        if( mdf.mBuffID > 0 )
        {
            BuffField bf = Table<BuffField>.GetField(mdf.mBuffID);

            BuffText.text = bf.mBuffTip;
        }
        else
        {
            BuffText.text = string.Empty;
        }

        AllianceBattleField adf = Table<AllianceBattleField>.GetField((int)starID);


        SpriteLoader sLoader = StarSprite.gameObject.AddComponent<SpriteLoader>();
        sLoader.atlasPath = adf.AtlasDir;
        sLoader.spriteName = adf.SpriteName;
    }

    // Update is called once per frame
    void Update()
    {
        // The flag is cleared before the coroutine starts, so an event that arrives while it runs
        // queues one more rebuild.
        if (bUpdateEnemyInfo)
        {
            bUpdateEnemyInfo = false;
            EnemyMsgReady();
        }

        m_TimeCounter += Time.deltaTime;
        if (m_TimeCounter > m_CountDownRate)
        {
            m_TimeCounter = 0;
            UpdateAllianceBattleCountDown();
        }

        m_TimeCounter_2 += Time.deltaTime;
        if (m_TimeCounter_2 > ReqPointRate)
        {
            m_TimeCounter_2 = 0;
            AllianceBattleMgr.Instance.ReqMyAlliancePointInfo();
        }
    }

	/// <summary>
	/// Makes two passes over the enemy teams. The first collects an "atlas:sprite" string for each
	/// commander head and waits for AtlasLoader to load them all. The second fills the widgets
	/// using the loaded atlases, then reapplies the team and search visibility.
	/// </summary>
	IEnumerator UpdateEnemyInfos()
	{
		CleanEnemyWidgets ();
		List<string> strList = new List<string>();
		IEnumerator<AlnBatEnemy> iter = AllianceBattleDataBase.Instance.GetEnemyAllTeamEnum();
		while( iter.MoveNext() )
		{
			AlnBatEnemy teamInfo = iter.Current;
			if( teamInfo == null )
			{
				continue;
			}
			uint CommanderID = teamInfo.m_ALNAllTeamData.m_CommanderArchive.muCommanderType;
			CommanderField cf = Table<CommanderField>.GetField(CommanderID);
			string str = cf.mBigHeadAltas +":"+cf.mBigHeadImageName;
			strList.Add(str);
		}
		AtlasLoader al = new AtlasLoader();
		yield return StartCoroutine(al.Load(strList.ToArray()));
		iter.Dispose();
		// The first enumerator is exhausted, so a fresh one is fetched for the second pass.
		iter = AllianceBattleDataBase.Instance.GetEnemyAllTeamEnum();
		int idx = 0;
		while (iter.MoveNext()) {
			AlnBatEnemy teamInfo = iter.Current;
			if( teamInfo == null )
			{
				continue;
			}
			
			uint CommanderID = teamInfo.m_ALNAllTeamData.m_CommanderArchive.muCommanderType;
			CommanderField lsf = Table<CommanderField>.GetField(CommanderID);
			ETeamInfos [idx].SetInfo (AllianceBattleMgr.Instance.GetENameByGUID(teamInfo.m_ALNAllTeamData.m_uCaptainGUID), 
                                      al.GetSprite(lsf.mBigHeadAltas), lsf.mBigHeadImageName, teamInfo.m_ALNAllTeamData.m_uCaptainGUID, 
                                      AttackEmyBtnClick, ShowEnemyInfo);
			idx++;
		}
		CheckCurrentBattleState();
	}
    void EnemyMsgReady()
    {
        StartCoroutine(UpdateEnemyInfos());
    }

    /// <summary>
    /// Immediate version of the enemy list. Widgets start with no atlas or sprite, and a
    /// SpriteLoader on each head fetches its own image. It then sets the attack count and alliance
    /// info.
    /// </summary>
    void InitEnemyInfos()
    {
        CleanEnemyWidgets();

        IEnumerator<AlnBatEnemy> iter = AllianceBattleDataBase.Instance.GetEnemyAllTeamEnum();
        int idx = 0;
        while (iter.MoveNext())
        {
            AlnBatEnemy teamInfo = iter.Current;
            if (teamInfo == null)
            {
                continue;
            }

            uint CommanderID = teamInfo.m_ALNAllTeamData.m_CommanderArchive.muCommanderType;
            CommanderField cf = Table<CommanderField>.GetField(CommanderID);
            ETeamInfos[idx].SetInfo(AllianceBattleMgr.Instance.GetENameByGUID(teamInfo.m_ALNAllTeamData.m_uCaptainGUID), null, string.Empty, 
                teamInfo.m_ALNAllTeamData.m_uCaptainGUID, AttackEmyBtnClick, ShowEnemyInfo);

            SpriteLoader sLoader = ETeamInfos[idx].ComHead.gameObject.AddComponent<SpriteLoader>();
            sLoader.atlasPath = cf.mBigHeadAltas;
            sLoader.spriteName = cf.mBigHeadImageName;

            idx++;
        }

        // A battle flag of 17 shows the VIP-based count from GetBatPveAttCount; any other value
        // shows the database's left/max counts.
        if (AllianceManager.GetAllianceData().mSelfMember.m_uBatFlag == 17)
        {
            AttackCount.text = GetBatPveAttCount();
        }
        else
        {
            AttackCount.text = AllianceBattleDataBase.Instance.GetLeftAttackCount() + "/" + AllianceBattleDataBase.Instance.GetMaxAttackCount();
        }

        AlnBatAllBaseMsg info = AllianceBattleDataBase.Instance.GetAllianceBaseInfo();
        MyAllianceInfo.SetTeamInfo(info.m_szDefAllName, info.m_uTeamCount, info.m_uDefBatEff);

        CheckCurrentBattleState();
    }

    /// <summary>
    /// Turns the last enemy result into visibility. Attack-count-end and occupy results hide the
    /// team list. No-enemy-team and no-attack-team results hide it and show the searching view. Any
    /// other result shows the teams.
    /// </summary>
    void CheckCurrentBattleState()
    {

        bool bShowTeam = true;
        bool bShowSearch = false;

        AllianceBattleMsgType result = AllianceBattleMgr.Instance.AllianceEnemyResult;
        switch (result)
        {
            case AllianceBattleMsgType.GC_BAT_TEAMBATCOUNT:
                {
                    bShowTeam = false;
                    break;
                }
            case AllianceBattleMsgType.GC_BAT_OCCUPY:
                {
                    bShowTeam = false;
                    break;
                }
            case AllianceBattleMsgType.GC_BAT_NOTENEMYTEAM:
                {
                    bShowTeam = false;
                    bShowSearch = true;
                    break;
                }
            case AllianceBattleMsgType.GC_BAT_NOTATTTEAM:
                {
                    bShowTeam = false;
                    bShowSearch = true;
                    break;
                }
        }

        TeamRoot.SetActive(bShowTeam);
        SearchingEnemy.SetActive(bShowSearch);

        TryUpdateButton();
    }

    void RequestEnemyTeam()
    {
        AllianceBattleMgr.Instance.RequestNewEnemy(mCurrentStarID);
    }

    uint tempGUID;
    /// <summary>
    /// Stops with a tip when no attacks are left. Otherwise it sums every teammate's main-ship
    /// battle effect, recomputed with the current team commander and the local player's star,
    /// alliance prop exp and top level. That total, the enemy team's battle effect and the enemy
    /// captain's name go to BattleManager before the attack request is sent.
    /// </summary>
    void AttackEmyBtnClick(uint uLeaderGUID)
    {
        if (AllianceBattleDataBase.Instance.GetLeftAttackCount() <= 0)
        {
            string comStr = StrDicField.GetStr(STRDIC_TYPE.AlnBat_AttackCountEnd);
            CommonTip.PushMsg(comStr);
            return;
        }

        Dictionary<uint, ALNTeamMateData>.Enumerator iter = AllianceBattleDataBase.Instance.GetTeamMateEnum();
        int myEnergy = 0;
        while (iter.MoveNext())
        {
            var info = iter.Current;
            ALNTeamMateData get = info.Value;

            CommanderArchive c = AllianceBattleDataBase.Instance.GetCurTeamCommander();
            ShipMemory ship = ShipOperate.CalcAlnShipMemory(get.m_ShipMemory.m_ShipMemory, get.m_uPos, Player.PlayerBase.mStarID,
                                                            Player.PlayerBase.m_AlliancePropExp, c, get.m_ShipMemory.m_TalentArchive, Player.PlayerBase.mTopLv);
			uint eff = ShipOperate.GetMainShipBattleEffect(ship,get.m_uPos);
            myEnergy += (int)eff;
        }

        BattleManager.AllianceMyPower = myEnergy;
        AlnBatEnemy enemyTeam = AllianceBattleDataBase.Instance.GetEnemyTeamByGUID(uLeaderGUID);
        BattleManager.AllianceEnemyPower = (int)enemyTeam.m_ALNAllTeamData.m_uBattleEff;

        foreach (var info in enemyTeam.m_ALNAllTeamData.m_ALNTeamMateData)
        {
            if (info == null)
            {
                continue;
            }

            // The name comes from the teammate whose GUID equals the clicked leader GUID; if none
            // matches, AllianceEnemyName keeps its previous value.
            if (info.m_ALNTeamBaseData.m_uGUID == uLeaderGUID)
            {
                BattleManager.AllianceEnemyName = info.m_ALNTeamBaseData.m_szName;
            }
        }

        tempGUID = uLeaderGUID;
        AllianceBattleMgr.Instance.Attack(mCurrentStarID, tempGUID);
    }

    void ShowEnemyInfo(uint uLeaderGUID)
    {
        EnemyInfo.Show(uLeaderGUID);
    }

    void OnMyAlnPointReady(EventArgEx arg)
    {
        CurrentPointText.text = AllianceBattleDataBase.Instance.GetMyAlliancePoint().ToString();
    }

    /// <summary>
    /// Ignored until resources are ready. The ready flag is cleared before BeingInit, so the
    /// TryUpdate methods wait for the next onPanelDone.
    /// </summary>
    void ClickPvp(GameObject go)
    {
        if(!m_bResReady)
        {
            return;
        }
        m_bResReady = false;
        BeingInit();
        go.SetActive(false);
        mPveBtn.SetActive(true);
        mMonsterRoot.SetActive(false);
    }

    /// <summary>
    /// Only sends the request; the view switches in OnAllianceBattlePveData when the reply event
    /// arrives.
    /// </summary>
    void ClickPve(GameObject go)
    {
        if (!m_bResReady)
        {
            return;
        }
        AllianceBattleMgr.RequestBatPveDataMsg();
    }

    /// <summary>
    /// Switches to monster mode. The player's battle level is floored to a multiple of ten (for
    /// example 37 becomes 30), and each monster row at that level goes into the slot given by its
    /// mArrIndex. Players outside a team get neither mode button.
    /// </summary>
    void InitMonsterInfos()
    {
        TeamRoot.SetActive(false);
        mPveBtn.SetActive(false);
        mMonsterRoot.SetActive(true);
        mPvpBtn.SetActive(true);
        CleanEnemyWidgets();

        SearchingEnemy.SetActive(false);
        // Resource readiness is reset here, and a PanelLoader's onPanelDone call sets it again.
        m_bResReady = false;

        bool IsInTeam = AllianceBattleMgr.Instance.IsMeInTeam();
        if(!IsInTeam)
        {
            mPveBtn.SetActive(false);
            mPvpBtn.SetActive(false);
        }

        foreach (var item in mMonster)
        {
            item.Clear();
        }

        int AlnLv = ((int)AllianceManager.GetAllianceData().mSelfMember.m_uBatPlayerLv/10)*10;
        foreach(var mon in Table<AllianceBatMonsterField>.GetElemAt())
        {
            if(AlnLv == mon.mLevel)
            {
                mMonster[mon.mArrIndex].SetMonsterInfo(mon);
            }
        }

        // Flag 17 and any value other than 7 show the VIP-based count; only 7 shows the database's
        // left/max.
        if( AllianceManager.GetAllianceData().mSelfMember.m_uBatFlag == 17 )
        {
            AttackCount.text = GetBatPveAttCount();
        }
        else if (AllianceManager.GetAllianceData().mSelfMember.m_uBatFlag == 7)
        {
            AttackCount.text = AllianceBattleDataBase.Instance.GetLeftAttackCount() + "/" + AllianceBattleDataBase.Instance.GetMaxAttackCount();
        }
        else
        {
            AttackCount.text = GetBatPveAttCount();
        }

        AlnBatAllBaseMsg info = AllianceBattleDataBase.Instance.GetAllianceBaseInfo();
        MyAllianceInfo.SetTeamInfo(info.m_szDefAllName, info.m_uTeamCount, info.m_uDefBatEff);

        mShipBattleEf.text = ShipOperate.GetTeamForce(Player.Team.Troop,Player.MainShipIndex).ToString();
    }

    /// <summary>
    /// The PanelLoader on the monster root is added only once, so onPanelDone runs after the
    /// monster view's resources load.
    /// </summary>
    void OnAllianceBattlePveData(EventArgEx arg)
    {
        InitMonsterInfos();
        if (mMonsterRoot.GetComponent<PanelLoader>() == null)
        {
            mMonsterRoot.AddComponent<PanelLoader>().onCallback = onPanelDone;
        }
    }

    /// <summary>
    /// The VIP level's allowance minus the attacks already used, floored at zero. An allowance of 5
    /// with 2 used gives "3/5"; with 7 used it gives "0/5".
    /// </summary>
    string GetBatPveAttCount()
    {
        int VipAttCount = Table<VipInfoField>.GetField((int)Player.GetVIPLevel()).mAlnBatAttCount;

        int AttCount = (int)VipAttCount - (int)AllianceManager.GetAllianceData().mSelfMember.m_uBatCount;

        if (AttCount < 0)
            AttCount = 0;

        return AttCount.ToString() +"/"+VipAttCount.ToString();
    }
}
