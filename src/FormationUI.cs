/*
 * Shows the alliance battle team list, the current star panel and the award and alliance point
 * buttons. Init shows a wait overlay, wires the buttons, requests all team data and registers
 * event handlers. OnEnable reruns Init after OnDisable has cleaned up. The team list is rebuilt
 * only when both the panel loader callback and the teams-ready event have arrived, in either
 * order, through TryUpdateTeam. After teams are ready, a repeating heartbeat re-requests team data
 * every heartBeatRate seconds until the object is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class FormationUI:MonoBehaviour
{
    public GameObject TeamInfoPrefab;
    /// <summary>
    /// With fewer team rows than this, the list's drag panel is disabled in UpdateAllianceTeams;
    /// for example, 5 with 3 teams leaves the list fixed.
    /// </summary>
    public int SlideCount = 5;
    public GameObject ListRoot;

    /// <summary>
    /// Seconds before the first heartbeat and between heartbeats, applied each time the teams-ready
    /// event arrives.
    /// </summary>
    public float heartBeatRate = 20.0f;
    public GameObject InfoBtn;
    public GameObject RecordBtn;
    public GameObject AwardBtn;
    public GameObject AlnPointBtn;
    public FormationStarInfoWidget[] StarInfos;
    public SimpleBlinkBtn awardBlinkBtn;
    public GameObject mGotoBtn;
    public GameObject AllPointObj;
    public UILabel AllPointLabel;

    /// <summary>
    /// Passed to the explain UI when the info button is clicked.
    /// </summary>
    public int ExplainID;

    /// <summary>
    /// Team rows created by the last rebuild; they are destroyed and the list is emptied before the
    /// next rebuild.
    /// </summary>
    List<GameObject> mTInfoList = new List<GameObject>();

    /// <summary>
    /// Both gate flags must be true before TryUpdateTeam starts a rebuild; CleanUI resets both on
    /// disable.
    /// </summary>
    bool mPanelDone = false;
    bool mTeamInfoDone = false;
    public void Init()
    {
        string mTip = StrDicField.GetStr(STRDIC_TYPE.LoadAllianceData);
        WaitUpdate.ShowWaitUpdate(mTip, 0.0f, false, WaitUpdateType.Normal);
        UIEventListener.Get(InfoBtn).onClick = InfoBtnClick;
        UIEventListener.Get(RecordBtn).onClick = RecordClick;
        UIEventListener.Get(AwardBtn).onClick = AwardClick;
        UIEventListener.Get(AlnPointBtn).onClick = AlnPointClick;
        
        UIEventListener.Get(mGotoBtn).onClick = OnClickGoto;
        
        // A loader is added only if none exists, so an already attached PanelLoader keeps whatever
        // callback it had and is not given PanelLoadCallBack.
        if (this.GetComponent<PanelLoader>() == null)
        {
            this.gameObject.AddComponent<PanelLoader>().onCallback = PanelLoadCallBack;
        }

        AllianceBattleMgr.Instance.RequestAllTeamData();

        AllPointObj.SetActive(false);
        AllPointLabel.text = string.Empty;
        RegisterEvents();
        UpdateAllianceAwardBtn();
        m_bInit = true;
    }
    /// <summary>
    /// Set by Init and cleared by OnDisable, so OnEnable initialises on the first enable and again
    /// after every disable.
    /// </summary>
    bool m_bInit = false;

    /// <summary>
    /// Stops the heartbeat, drops handlers and greys the award button, so a later enable starts
    /// from a fresh load.
    /// </summary>
    void OnDisable()
    {
        UnRegisterEvents();
        base.CancelInvoke();
        CleanUI();
        m_bInit = false;
    }

    void OnEnable()
    {
        if (m_bInit == false)
        {
            Init();
        }
    }
    void OnDestroy()
    {
        // Handlers are also dropped here for a destroy that happens without a preceding disable.
        UnRegisterEvents();
    }
    void RegisterEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_TeamsReady, OnAllianceBattle_TeamsReady);
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_TeamMatesReady, OnAllianceBattle_TeamMatesReady);
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_AlnBatEnd, OnAllianceBattle_AlnBatEnd);
        EventMgr.RegisterEvent(EventEnum.OnAlliance_GC_Event_Appoint, OnAllianceImportantEvent);
        EventMgr.RegisterEvent(EventEnum.OnAlliance_GC_Event_Recall, OnAllianceImportantEvent);
        EventMgr.RegisterEvent(EventEnum.OnAlliance_GC_Alliance_Appoint_Succ, OnAllianceImportantEvent);
        EventMgr.RegisterEvent(EventEnum.OnAlliance_GC_Alliance_Recall_Succ, OnAllianceImportantEvent);
        EventMgr.RegisterEvent(EventEnum.OnAllianceImportantEvent, OnAllianceImportantEvent);
        
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_AwardSucess, OnAwardSucess);
        EventMgr.RegisterEvent(EventEnum.OnAllianceBattle_MyAlnPointReady ,OnMyAlnPointReady);
    }

    public void UnRegisterEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_TeamsReady, OnAllianceBattle_TeamsReady);
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_TeamMatesReady, OnAllianceBattle_TeamMatesReady);
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_AlnBatEnd, OnAllianceBattle_AlnBatEnd);
        EventMgr.UnRegisterEvent(EventEnum.OnAlliance_GC_Event_Appoint, OnAllianceImportantEvent);
        EventMgr.UnRegisterEvent(EventEnum.OnAlliance_GC_Event_Recall, OnAllianceImportantEvent);
        EventMgr.UnRegisterEvent(EventEnum.OnAlliance_GC_Alliance_Appoint_Succ, OnAllianceImportantEvent);
        EventMgr.UnRegisterEvent(EventEnum.OnAlliance_GC_Alliance_Recall_Succ, OnAllianceImportantEvent);
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceImportantEvent, OnAllianceImportantEvent);
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_AwardSucess, OnAwardSucess);
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceBattle_MyAlnPointReady, OnMyAlnPointReady);
    }

    /// <summary>
    /// uint.MaxValue from GetMyAlliancePoint is treated as no value and hides the point display.
    /// </summary>
    void OnMyAlnPointReady(EventArgEx arg)
    {
        uint alnPoint = AllianceBattleDataBase.Instance.GetMyAlliancePoint();
        if (alnPoint != uint.MaxValue)
        {
            AllPointObj.SetActive(true);
            AllPointLabel.text = alnPoint.ToString();
        }
        else
        {
            AllPointObj.SetActive(false);
        }
    }

    /// <summary>
    /// Appointment, recall and important alliance events all just re-request team data so the list
    /// can be refreshed.
    /// </summary>
    void OnAllianceImportantEvent(EventArgEx arg)
    {
        AllianceBattleMgr.Instance.RequestAllTeamData();
    }

    void OnAllianceBattle_AlnBatEnd(EventArgEx arg)
    {
        UpdateAwardBtn();
        ShowCurrentCapture();
    }

    void RecordClick(GameObject go)
    {
        AllianceBattleMgr.Instance.RequestRecList(0, true);
    }

    /// <summary>
    /// Does nothing when no star is being attacked (id 0 or less); the alliance UI is hidden only
    /// when the lead logic accepts the target.
    /// </summary>
    void OnClickGoto(GameObject go)
    {
        int starid = AllianceBattleMgr.Instance.GetAttackingStar();
        if (starid <= 0)
        {
            return;
        }
        Lead_GoTarget gotarget = new Lead_GoTarget();
        gotarget.Init(starid, -1);
        if (Singleton<LeadLogic>.Instance().ProcessLead(gotarget) == true)
        {
            UIMgr.GetInstence().HideUI(PathConfig.AllianceUIPath);
        }
    }

    /// <summary>
    /// Marks team data as received, rebuilds the list if the panel has loaded, and refreshes the
    /// award and star panels. CancelInvoke runs first so repeated events do not stack several
    /// heartbeats.
    /// </summary>
    void OnAllianceBattle_TeamsReady(EventArgEx arg)
    {
        gameObject.SetActive(true);
        TeamInfoRec();
        TryUpdateTeam();
        UpdateAwardBtn();
        ShowCurrentCapture();
        base.CancelInvoke();
        // The heartbeat is invoked by method name, so renaming FormationUIHeartBeat stops it
        // without a compile error.
        base.InvokeRepeating("FormationUIHeartBeat", heartBeatRate, heartBeatRate);
        // The player's alliance point is requested only while fighting with an attacking star; the
        // reply is shown by OnMyAlnPointReady.
        if (AllianceBattleMgr.Instance.CheckIsFighting() && AllianceBattleMgr.Instance.GetAttackingStar() > 0)
        {
            AllianceBattleMgr.Instance.ReqMyAlliancePoint();
        }
    }

    void OnAllianceBattle_TeamMatesReady(EventArgEx arg)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.TroopsUI, AllianceBattleDataBase.Instance.GetCurLeaderGUID());
    }

    void UpdateAllianceAwardBtn()
    {
        if (AllianceBattleMgr.Instance.CheckCanReward())
        {
            awardBlinkBtn.toggle = true;
        }
        else
        {
            awardBlinkBtn.toggle = false;
        }
    }

    /// <summary>
    /// Runs once the panel has loaded; it tries the rebuild before announcing that the child UI
    /// loaded.
    /// </summary>
    void PanelLoadCallBack()
    {
        mPanelDone = true;
        TryUpdateTeam();
        EventMgr.FireEvent(EventEnum.AllianceChildUILoadSucc);
    }

    void TryUpdateTeam()
    {
        if(mPanelDone && mTeamInfoDone)
        {
            StartCoroutine(UpdateAllianceTeams());
        }
    }

    /// <summary>
    /// Resets both gate flags and greys the award button and disables its collider until
    /// UpdateAwardBtn re-enables it.
    /// </summary>
    void CleanUI()
    {
        mPanelDone = false;
        mTeamInfoDone = false;
        UIImageButton mAwardBtn = AwardBtn.GetComponent<UIImageButton>();
        GameTool.SetImgGray(mAwardBtn.target, true);
        mAwardBtn.collider.enabled = false;
    }

    void TeamInfoRec()
    {
        mTeamInfoDone = true;
    }
    void FormationUIHeartBeat()
    {
        AllianceBattleMgr.Instance.RequestAllTeamData();
    }
    /// <summary>
    /// Picks the star to show. It takes the last positive entry of the player's star ids; while
    /// fighting that id is kept and the attacking star is only a fallback, otherwise a positive
    /// attacking star wins. Example: ids {0,12,7} give 7; not fighting with attacking star 30 gives
    /// 30; fighting gives 7.
    /// </summary>
    void ShowCurrentCapture()
    {
        bool isFighting = AllianceBattleMgr.Instance.CheckIsFighting();
        int[] playStarID = Player.PlayerBase.mStarID;
        int starID = 0;
        for (int i = 0; i < playStarID.Length;++i )
        {
            if(playStarID[i] > 0)
                starID = playStarID[i];
        }
        // The go-to button is shown only while fighting with a positive attacking star.
        mGotoBtn.SetActive(false);
        if (isFighting)
        {
            if (starID <= 0)
                starID = AllianceBattleMgr.Instance.GetAttackingStar();
            if (AllianceBattleMgr.Instance.GetAttackingStar() > 0)
            {
                mGotoBtn.SetActive(true);
            }
        }   
        else
        {
            int attackStar = AllianceBattleMgr.Instance.GetAttackingStar();
            starID = attackStar > 0 ? attackStar : starID;
        }

        // With a star, the first widget is filled and every other widget is hidden; with none,
        // only the first widget is blanked and the rest keep their state.
        if (starID > 0)
        {
            AllianceBattleField abf = Table<AllianceBattleField>.GetField(starID);
            string imgAtlas = abf.AtlasDir;
            string spriteName = abf.SpriteName;
            string mBuffStr = string.Empty;
            MapDeployField md = Table<MapDeployField>.GetField(starID);
            // A buff tip is shown only when the star's deploy entry has a positive buff id.
            if(md.mBuffID > 0)
            {
                BuffField bf = Table<BuffField>.GetField(md.mBuffID);
                mBuffStr = bf.mBuffTip;
            }
            int count = 0;
            bool isAttacking = AllianceBattleMgr.Instance.IsAttackingStar(starID);
            bool isDefence = AllianceBattleMgr.Instance.IsDefenceStar(starID);
            bool isOccupying = AllianceBattleMgr.Instance.IsOccupyingStar(starID);
            StarInfos[count++].SetStarInfo(imgAtlas, spriteName, md.DeployName, mBuffStr, isAttacking, isDefence, isOccupying);
            for (; count < StarInfos.Length; ++count )
            {
                StarInfos[count].gameObject.SetActive(false);
            }
        }
        else
        {
            int count = 0;
            StarInfos[count++].SetStarInfo(
                string.Empty,
                string.Empty,
                string.Empty, 
                string.Empty, 
                false,
                false,
                false);
        }
    }

    /// <summary>
    /// Walks the team dictionary twice. The first pass collects an "atlas:image" string per
    /// commander head and waits for AtlasLoader to load them. The second pass, on a fresh
    /// enumerator, clears the old rows and adds one row per team using the loaded atlases.
    /// </summary>
    IEnumerator UpdateAllianceTeams()
    {
        var teamIter = AllianceBattleDataBase.Instance.GetTeamDicEmnumrator();
        var mStrList = new List<string>();
        while(teamIter.MoveNext())
        {
            var curPair = teamIter.Current;
            var teamData = curPair.Value;
            string infoStr = string.Empty;
            CommanderField cf = Table<CommanderField>.GetField(teamData.m_CommHeadID);
            infoStr = cf.mBigHeadAltas + ":" + cf.mBigHeadImageName;
            mStrList.Add(infoStr);
        }
        AtlasLoader al = new AtlasLoader();
        yield return StartCoroutine(al.Load(mStrList.ToArray()));

        UITable table = ListRoot.GetComponent<UITable>();
        if(mTInfoList.Count > 0)
        {
            ClearTeamList();
        }

        // The first enumerator is already exhausted, so it is disposed and a new one is taken for
        // the second pass.
        teamIter.Dispose();
        teamIter = AllianceBattleDataBase.Instance.GetTeamDicEmnumrator();
        while (teamIter.MoveNext())
        {
            var curPair = teamIter.Current;
            var teamData = curPair.Value;
            GameObject newObj = NGUITools.AddChild(ListRoot, TeamInfoPrefab);
            FormationTeamInfoWidget teamWidget = newObj.GetComponent<FormationTeamInfoWidget>();
            CommanderField cf = Table<CommanderField>.GetField(teamData.m_CommHeadID);
            teamWidget.SetTeamInfo(al.GetSprite(cf.mBigHeadAltas), cf.mBigHeadImageName,
                teamData.m_uMemCount, teamData.m_uBattleEff,
                teamData.m_BaseData.m_szName, teamData.m_BaseData.m_uGUID, OnTeamInfoClick,
                AllianceBattleMgr.Instance.IsMyTeam(teamData.m_BaseData.m_uGUID));
            mTInfoList.Add(newObj);
        }

        table.children.Clear();
        table.Reposition();
        UIDraggablePanel panel = ListRoot.GetComponent<UIDraggablePanel>();
        panel.ResetPosition();
        // Example: SlideCount 5 with 3 rows disables dragging; 5 or more rows enable it.
        if (mTInfoList.Count <SlideCount)
        {
            panel.enabled = false;
        }
        else
        {
            panel.enabled = true;
        }
    }

    void ClearTeamList()
    {
        foreach(var listItem in mTInfoList)
        {
            // Each row is detached before Destroy because Unity destroys objects only at the end
            // of the frame, and without this the row would stay under ListRoot until then.
            listItem.transform.parent = null;
            GameObject.Destroy(listItem);
        }
        mTInfoList.Clear();
    }

    void OnTeamInfoClick(uint guid)
    {
        AllianceBattleMgr.Instance.RequestOpenTroopUI(guid);
    }

    void CloseBtnClick(GameObject go)
    {
    }

    void InfoBtnClick(GameObject go)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ExplainUI, ExplainID);
    }

    /// <summary>
    /// Allowed when not fighting or when a reward can be claimed, and a positive alliance star id
    /// is also required, otherwise a tip is shown. After the request, the button is greyed and its
    /// collider disabled at once so it cannot be clicked twice; OnAwardSucess re-evaluates it.
    /// </summary>
    void AwardClick(GameObject go)
    {
        if (AllianceBattleMgr.Instance.CheckIsFighting() == false || AllianceBattleMgr.Instance.CheckCanReward())
        {
            int attStar = AllianceBattleDataBase.Instance.CurrentAllianceStarID();
            if (attStar > 0)
            {
                AllianceBattleMgr.Instance.RequestAward();

                UIImageButton mAwardBtn = AwardBtn.GetComponent<UIImageButton>();
                GameTool.SetImgGray(mAwardBtn.target, true);
                mAwardBtn.collider.enabled = false;

                PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sany_Reward;
                PlayNormalSound.sui_AudioSource.audio.Play();
            }
            else
            {
                string mTip = StrDicField.GetStr(STRDIC_TYPE.AlnBat_AllianceBattleNotWin);
                CommonTip.PushMsg(mTip);
            }
        }
        else
        {
            string mTip = StrDicField.GetStr(STRDIC_TYPE.AlnBat_GC_BAT_NOTOPER);
            CommonTip.PushMsg(mTip);
        }
    }

    /// <summary>
    /// Alliance point info can be requested only outside a battle; during one a tip is shown
    /// instead.
    /// </summary>
    void AlnPointClick(GameObject go)
    {
        if (AllianceBattleMgr.Instance.CheckIsFighting())
        {
            string mTip = StrDicField.GetStr(STRDIC_TYPE.AllianceBating);
            CommonTip.PushMsg(mTip);
        }
        else
        {
            AllianceBattleMgr.Instance.ReqAlliancePointInfo();
        }
    }
    /// <summary>
    /// isNoReward is true when m_uCanReward is positive, and that enables the button; missing data
    /// leaves it greyed. The blink state is then updated separately from CheckCanReward.
    /// </summary>
    void UpdateAwardBtn()
    {
        AllianceAllCaptainMsg data = AllianceBattleDataBase.Instance.GetAllTeamInfo();
        bool isNoReward = false;
        if(data != null)
        {
            isNoReward = data.m_uCanReward > 0;
        }
        
        if (isNoReward)
        {
            UIImageButton mAwardBtn = AwardBtn.GetComponent<UIImageButton>();
            GameTool.SetImgGray(mAwardBtn.target, false);
            mAwardBtn.collider.enabled = true;
        }
        else
        {
            UIImageButton mAwardBtn = AwardBtn.GetComponent<UIImageButton>();
            GameTool.SetImgGray(mAwardBtn.target, true);
            mAwardBtn.collider.enabled = false;
        }

        UpdateAllianceAwardBtn();
    }

    void OnAwardSucess(EventArgEx arg)
    {
        UpdateAwardBtn();
    }
}
