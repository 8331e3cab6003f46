/*
 * Shows a tooltip that describes an eight-slot fleet lineup: commander portrait, name, level and
 * stage, plus one ship entry per slot. The lineup comes from one of several sources chosen by a
 * mode code. 100 is the player's own arena team, 101 the player's mining point, 102 another mining
 * point, 103 a rival, 104 a learn-from battle and 105 a top-five entry; any other value indexes
 * the challenger list. Start reads the mode from the team info UI's arguments and calls the
 * matching Flush method, which records the mode in mParam, fills the slots and adds a PanelLoader.
 * Later clicks branch on mParam to find the same data again, so mParam, mSelfPt, mTargetPt and
 * mRank must match what is on screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChallengeTip : MonoBehaviour
{
    /// <summary>
    /// Disabled together with the game object by HideUI.
    /// </summary>
    public UIPanel panel;
    public UILabel Name;
    public GameObject Background;
    public GameObject Background2;
    public UISprite CommanderHead;
    public UILabel CommanderName;
    public UISprite CommanderStageLv;
    public UILabel CommanderLv;
    public GameObject UpTeamBtn;
    public GameObject StartBattle;
    public GameObject ChallengeBtn;
    /// <summary>
    /// The Flush loops index this array from 0 to 7, so it needs at least eight entries, each
    /// carrying an ArenaShipInfo component; Start hooks every entry's click.
    /// </summary>
    public GameObject[] ShipList;

    /// <summary>
    /// Set only by FlushSelfMiningData; UpDatePvpData writes the new lineup into it outside mode
    /// 100, and mode 101 ship clicks read it.
    /// </summary>
    MiningPoint mSelfPt = null;

    /// <summary>
    /// Mode code: 100 to 105 are fixed modes, and any other value is treated as an index into
    /// ArenaOpeate.ChallengerList.
    /// </summary>
    int mParam = 0;

    /// <summary>
    /// Starts as the local position cached in Awake; UpTipPos reuses it as scratch for the computed
    /// position.
    /// </summary>
    Vector3 mPos;
    Transform mTrans;
    /// <summary>
    /// Local scale of whichever background is active, used by UpTipPos as the tooltip's size for
    /// clamping to the screen.
    /// </summary>
    Vector3 mSize;

    private Camera uiCamera;

    /// <summary>
    /// True while no PanelLoader callback is pending. FlushInfo clears it and LoadCallBack restores
    /// it. HideUI acts only while it is true and then clears it, and OnEnable resets it.
    /// </summary>
    bool mLoadFinish = true;

    /// <summary>
    /// Source of the lineup in mode 102, set by FlushMiningTeam.
    /// </summary>
    MiningPoint mTargetPt = new MiningPoint();

    /// <summary>
    /// Index into ArenaOpeate.TopListFive for mode 105; stays -1 until FlushTopFiveData runs, and
    /// OnClickChallentBtn does nothing while it is negative.
    /// </summary>
    int  mRank = -1;

    /// <summary>
    /// Returns null for an index outside the challenger list; FlushInfo and the ship click handler
    /// read fields from the result directly, so the index must be in range.
    /// </summary>
    ArenaStruct GetData( int nIndex )
    {
        if (nIndex < 0 || nIndex >= ArenaOpeate.ChallengerList.Count)
        {
            return null;
        }
        
        return ArenaOpeate.ChallengerList[nIndex];
    }

    /// <summary>
    /// Endless march is checked before pvp dungeon defense, so it wins when both report true; the
    /// result is null when neither is active.
    /// </summary>
    ArenaStruct GetRivalData()
    {
        if (Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch())
        {
            return Singleton<EndlessMarchMgr>.Instance().GetEndlessArchive().mSimpleArenaData;
        }

        if (Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend())
        {
            return Singleton<PvpFubenMgr>.Instance().GetPvpArchive().mArena;
        }

        return null;
       
    }

    ArenaStruct GetBattleLearnFromData()
    {
        return OtherPlayer.ArenaData;
    }
    

    /// <summary>
    /// Caches the transform, the starting local position and Background's scale, and finds the
    /// camera that renders this layer so UpTipPos can take its viewport path.
    /// </summary>
    void Awake()
    {
        mTrans = transform;
        mPos = mTrans.localPosition;
        mSize = Background.transform.localScale;
        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }


    }

    /// <summary>
    /// Resets the load gate whenever the object is enabled, so a reopened tip accepts FlushInfo
    /// even if an earlier loader never called back.
    /// </summary>
    void OnEnable()
    {
        mLoadFinish = true;
    }
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(UpTeamBtn).onClick = OnClickUpTeamBtn;
        UIEventListener.Get(StartBattle).onClick = OnClkBtnAttack;
        UIEventListener.Get(ChallengeBtn).onClick = OnClickChallentBtn;
        
        foreach (GameObject go in ShipList)
        {
            UIEventListener.Get(go).onClick = OnClickShipInfoBtn;
        }

        // Argument 0 is the mode; argument 1 holds a MiningPoint for modes 101 and 102, or a rank
        // for mode 105.
        mParam = UIMgr.GetInstence().GetUIArg<int>(PathConfig.PvpTeamInfoUI, 0);

        if(mParam == 100)
        {
            FlushSelfData();
        }
        else if (mParam == 101)
        {
            

            MiningPoint data = UIMgr.GetInstence().GetUIArg<MiningPoint>(PathConfig.PvpTeamInfoUI, 1);

            
            FlushSelfMiningData(data);
        }
        else if (mParam == 102)
        {
           
            MiningPoint mData = UIMgr.GetInstence().GetUIArg<MiningPoint>(PathConfig.PvpTeamInfoUI, 1);
            
            FlushMiningTeam(mData);
        }
        else if (mParam == 103)
        {
            FlushRivalInfo();
        }
        else if (mParam == 104)
        {
            FlushBattleLearnFromInfo();
        }
        else if (mParam == 105)
        {
            int nRank = UIMgr.GetInstence().GetUIArg<int>(PathConfig.PvpTeamInfoUI, 1);
            FlushTopFiveData(nRank);
        }
        else
        {
            // Any other mode value is passed on as an index into the challenger list.
            FlushInfo(mParam);
        }
    }

    public void FlushInfo( int nID )
    {
        // A call made while the previous PanelLoader is still pending is dropped.
        if (!mLoadFinish)
        {
            return;
        }
        mParam = nID;
        Background.SetActive(true);
        Background2.SetActive(false);
        mSize = Background.transform.localScale;

        UpTeamBtn.SetActive(false);
        StartBattle.SetActive(false);
        ChallengeBtn.SetActive(false);
        // Here only uint.MaxValue marks an empty slot; the other Flush methods also treat 0 as
        // empty.
        ArenaStruct data = GetData(nID);
        Name.text = data.mszName;
        CommanderArchive commander = data.mPvpBattleData.mBodys.mTroopAttData.mCommander;
        // Each filled slot is activated first. The slot equal to m_MainShipIndex gets ShowMainShip
        // and the rest get ShowTroops, each with the commander's battle-eye attribute for that
        // slot index.
        for ( int i = 0 ; i < 8; ++i )
        {
            if (data.mPvpBattleData.mBodys.m_EnemyDataID[i] == uint.MaxValue)
            {
                ShipList[i].GetComponent<ArenaShipInfo>().Clear();
            }
            else
            {
                if (ShipList[i].gameObject.activeSelf == false)
                {
                    ShipList[i].gameObject.SetActive(true);
                }
            
                if (i == data.mPvpBattleData.mBodys.m_MainShipIndex)
                {
                    ShipList[i].GetComponent<ArenaShipInfo>().ShowMainShip(data.mPvpBattleData.mBodys.m_EnemyDataID[i], commander.GetBattleEyeAttr(i));
                }
                else
                {
                    ShipList[i].GetComponent<ArenaShipInfo>().ShowTroops(data.mPvpBattleData.mBodys.m_EnemyDataID[i], commander.GetBattleEyeAttr(i));
                }
            
            }
        }

       
        FlushCommander( commander );
        UpTipPos();

        // LoadCallBack runs when the loader finishes; until then mLoadFinish stays false, which
        // blocks FlushInfo and HideUI.
        PanelLoader loader = gameObject.AddComponent<PanelLoader>();
        loader.onCallback = LoadCallBack;
        mLoadFinish = false;
    }

    /// <summary>
    /// Activating first lets OnEnable reset mLoadFinish when the object was inactive; if it was
    /// already active with a load pending, the call is dropped.
    /// </summary>
    public void ShowChallengeTip( ushort nID )
    {
        gameObject.SetActive(true);
        if (!mLoadFinish)
        {
            return;
        }
        FlushInfo(nID);
    }

    public void UpTipPos()
    {
        if (uiCamera != null)
        {
            // With a camera, the mouse position is turned into a 0 to 1 viewport fraction and
            // clamped so the box's right and bottom edges stay on screen.
            float z = gameObject.transform.localPosition.z;

            // Preserve the depth as it's used to sort widgets by UIPanel.
            mPos = Input.mousePosition;
            mPos.x = Mathf.Clamp01(mPos.x / Screen.width);
            mPos.y = Mathf.Clamp01(mPos.y / Screen.height);

            // Calculate the world size of the tooltip based on the pixel size.
            float ratio = uiCamera.orthographicSize / mTrans.parent.lossyScale.y;
            // Worked example: orthographicSize 1 and parent lossyScale.y 2/720 give ratio 360 and
            // worldW 1 on a 1280x720 screen. A 320x180 box then gives worldSize (0.25, 0.25), so a
            // mouse at x 0.9 clamps to 0.75 and y 0.1 rises to 0.25.
            float worldW = Screen.height * 0.5f / ratio;
            Vector2 worldSize = new Vector2(worldW * mSize.x / Screen.width, worldW * mSize.y / Screen.height);

            // Clamp within the screen
            mPos.x = Mathf.Min(mPos.x, 1.0f - worldSize.x);
            mPos.y = Mathf.Max(mPos.y, worldSize.y);

            mTrans.position = uiCamera.ViewportToWorldPoint(mPos);
            // Reads the result back in local space and rounds x and y to whole units, then
            // restores the saved z.
            mPos = mTrans.localPosition;
            mPos.x = Mathf.Round(mPos.x);
            mPos.y = Mathf.Round(mPos.y);
            mPos.z = z;
            mTrans.localPosition = mPos;
        }
        else
        {
            // Without a camera, mPos is treated as pixel coordinates, pushed left or up so the box
            // fits, then shifted so the screen centre becomes the origin; only mPos changes here.
            if (mPos.x + mSize.x > Screen.width)
            {
                mPos.x = Screen.width - mSize.x;
            }

            if (mPos.y - mSize.y < 0)
            {
                mPos.y = mSize.y;
            }

            mPos.x -= Screen.width * 0.5f;
            mPos.y -= Screen.height * 0.5f;
        }
        
    }

    /// <summary>
    /// Shows the player's own arena team from ArenaOpeate.SelfData on Background2 with the
    /// update-team button; this method neither sets Name nor clears mLoadFinish.
    /// </summary>
    public void FlushSelfData()
    {

        mParam = 100;
        Background2.SetActive(true);
        Background.SetActive(false);
        mSize = Background2.transform.localScale;

        UpTeamBtn.SetActive(true);
        StartBattle.SetActive(false);
        ChallengeBtn.SetActive(false);
        ArenaStruct data = ArenaOpeate.SelfData;

        CommanderArchive commander = data.mPvpBattleData.mBodys.mTroopAttData.mCommander;
        for (int i = 0; i < 8; ++i)
        {
            // Both uint.MaxValue and 0 count as an empty slot here.
            if (data.mPvpBattleData.mBodys.m_EnemyDataID[i] == uint.MaxValue || data.mPvpBattleData.mBodys.m_EnemyDataID[i] == 0 )
            {
                ShipList[i].GetComponent<ArenaShipInfo>().Clear();
            }
            else
            {
                if (ShipList[i].gameObject.activeSelf == false)
                {
                    ShipList[i].gameObject.SetActive(true);
                }

                if (i == data.mPvpBattleData.mBodys.m_MainShipIndex)
                {
                    ShipList[i].GetComponent<ArenaShipInfo>().ShowMainShip(data.mPvpBattleData.mBodys.m_EnemyDataID[i], commander.GetBattleEyeAttr(i));
                }
                else
                {
                    ShipList[i].GetComponent<ArenaShipInfo>().ShowTroops(data.mPvpBattleData.mBodys.m_EnemyDataID[i], commander.GetBattleEyeAttr(i));
                }

            }
        }

        FlushCommander(commander);
        UpTipPos();

        PanelLoader loader = gameObject.AddComponent<PanelLoader>();
        loader.onCallback = LoadCallBack;
    }

    /// <summary>
    /// Keeps the point in mSelfPt because UpDatePvpData later writes the updated lineup into it and
    /// mode 101 ship clicks read it.
    /// </summary>
    public void FlushSelfMiningData(MiningPoint pt)
    {

        mParam = 101;
        mSelfPt = pt;
        Background2.SetActive(true);
        Background.SetActive(false);
        mSize = Background2.transform.localScale;

        UpTeamBtn.SetActive(true);
        StartBattle.SetActive(false);
        ChallengeBtn.SetActive(false);

        FlushMiningData(mSelfPt);
    }

    /// <summary>
    /// Shows someone else's mining point on Background with all three buttons hidden; the point is
    /// kept in mTargetPt for mode 102 ship clicks.
    /// </summary>
    public void FlushMiningTeam(MiningPoint pt)
    {
        mParam = 102;
        mTargetPt = pt;
        Background2.SetActive(false);
        Background.SetActive(true);
        mSize = Background.transform.localScale;

        UpTeamBtn.SetActive(false);
        StartBattle.SetActive(false);
        ChallengeBtn.SetActive(false);

       
        FlushMiningData(mTargetPt);
    }

    /// <summary>
    /// Shared slot filler for both mining modes; it reads the point's mPvpBody and treats
    /// uint.MaxValue or 0 as an empty slot.
    /// </summary>
    void FlushMiningData(MiningPoint pt)
    {
        CommanderArchive commander = pt.mPvpBody.mTroopAttData.mCommander;
        for (int i = 0; i < 8; ++i)
        {
            if (pt.mPvpBody.m_EnemyDataID[i] == uint.MaxValue || pt.mPvpBody.m_EnemyDataID[i] == 0)
            {
                ShipList[i].GetComponent<ArenaShipInfo>().Clear();
            }
            else
            {
                if (ShipList[i].gameObject.activeSelf == false)
                {
                    ShipList[i].gameObject.SetActive(true);
                }

                if (i == pt.mPvpBody.m_MainShipIndex)
                {
                    ShipList[i].GetComponent<ArenaShipInfo>().ShowMainShip(pt.mPvpBody.m_EnemyDataID[i], commander.GetBattleEyeAttr(i));
                }
                else
                {
                    ShipList[i].GetComponent<ArenaShipInfo>().ShowTroops(pt.mPvpBody.m_EnemyDataID[i], commander.GetBattleEyeAttr(i));
                }

            }
        }


        FlushCommander(commander);
        UpTipPos();

        PanelLoader loader = gameObject.AddComponent<PanelLoader>();
        loader.onCallback = LoadCallBack;
    }

    /// <summary>
    /// GetRivalData must return non-null here, so endless march or pvp dungeon defense has to be
    /// active. The attack button is shown, and with no UpTipPos call the tip keeps its current
    /// position.
    /// </summary>
    public  void FlushRivalInfo()
    {
        mParam = 103;
        Background2.SetActive(true);
        Background.SetActive(false);
       

        UpTeamBtn.SetActive(false);
        StartBattle.SetActive(true);
        ChallengeBtn.SetActive(false);
        ArenaStruct data = GetRivalData();
        Name.text = data.mszName;
        CommanderArchive commander = data.mPvpBattleData.mBodys.mTroopAttData.mCommander;
        for (int i = 0; i < 8; ++i)
        {
            if (data.mPvpBattleData.mBodys.m_EnemyDataID[i] == uint.MaxValue)
            {
                ShipList[i].GetComponent<ArenaShipInfo>().Clear();
            }
            else
            {
                if (ShipList[i].gameObject.activeSelf == false)
                {
                    ShipList[i].gameObject.SetActive(true);
                }

                if (i == data.mPvpBattleData.mBodys.m_MainShipIndex)
                {
                    ShipList[i].GetComponent<ArenaShipInfo>().ShowMainShip(data.mPvpBattleData.mBodys.m_EnemyDataID[i], commander.GetBattleEyeAttr(i));
                }
                else
                {
                    ShipList[i].GetComponent<ArenaShipInfo>().ShowTroops(data.mPvpBattleData.mBodys.m_EnemyDataID[i], commander.GetBattleEyeAttr(i));
                }

            }
        }

        FlushCommander(commander);

        PanelLoader loader = gameObject.AddComponent<PanelLoader>();
        loader.onCallback = LoadCallBack;
    }

    /// <summary>
    /// Shows the other player's lineup from OtherPlayer.ArenaData with the attack button visible;
    /// like FlushRivalInfo, it leaves mSize and the position unchanged.
    /// </summary>
    public void FlushBattleLearnFromInfo()
    {
        mParam = 104;
        Background2.SetActive(true);
        Background.SetActive(false);
        

        UpTeamBtn.SetActive(false);
        StartBattle.SetActive(true);
        ChallengeBtn.SetActive(false);
        ArenaStruct data = GetBattleLearnFromData();
        Name.text = data.mszName;
        CommanderArchive commander = data.mPvpBattleData.mBodys.mTroopAttData.mCommander;
        for (int i = 0; i < 8; ++i)
        {
            if (data.mPvpBattleData.mBodys.m_EnemyDataID[i] == uint.MaxValue)
            {
                ShipList[i].GetComponent<ArenaShipInfo>().Clear();
            }
            else
            {
                if (ShipList[i].gameObject.activeSelf == false)
                {
                    ShipList[i].gameObject.SetActive(true);
                }

                if (i == data.mPvpBattleData.mBodys.m_MainShipIndex)
                {
                    ShipList[i].GetComponent<ArenaShipInfo>().ShowMainShip(data.mPvpBattleData.mBodys.m_EnemyDataID[i], commander.GetBattleEyeAttr(i));
                }
                else
                {
                    ShipList[i].GetComponent<ArenaShipInfo>().ShowTroops(data.mPvpBattleData.mBodys.m_EnemyDataID[i], commander.GetBattleEyeAttr(i));
                }

            }
        }

        FlushCommander(commander);

        PanelLoader loader = gameObject.AddComponent<PanelLoader>();
        loader.onCallback = LoadCallBack;
    }


    void FlushCommander( CommanderArchive commander )
    {
        // Portrait and name come from the commander table row for the commander's type; the stage
        // badge comes from the upgrade-level sprite table row for mUpGradeLv.
        CommanderField field = Table<CommanderField>.GetField(commander.muCommanderType);
        CommanderHead.atlas = null;
        UIResHelper.SetSpriteImg(CommanderHead, field.mAltas, field.mImageName);
        CommanderName.text = field.mCommanderName;
        CommanderLv.text = commander.muLevel.ToString();
        ComUpGradeLvSpriteFleld upLvF = Table<ComUpGradeLvSpriteFleld>.GetField((int)commander.mUpGradeLv);
        CommanderStageLv.atlas = null;
        UIResHelper.SetSpriteImg(CommanderStageLv, upLvF.mAltas, upLvF.mImageName);
    }

    void OnClickUpTeamBtn(GameObject go)
    {
        // Checks the first MAX_PLAYER_FIGHTING_NUM troop entries; any entry equal to uint.MaxValue
        // or 0 counts as a gap.
        bool bTeamBelank = false;
        for (int i = 0; i < PlayerTeamData.MAX_PLAYER_FIGHTING_NUM; i++)
        {
            if (Player.Team.Troop[i] == uint.MaxValue || Player.Team.Troop[i] == 0)
            {
                bTeamBelank = true;
                break;
            }
        }
        if (bTeamBelank)
        {
            string szContent = Table<StrDicField>.GetField((int)STRDIC_TYPE.UpDataPvPDataAsk).mStrContent;
            // With a gap, the player is asked to confirm, and UpDatePvpData runs as the confirm
            // callback; a full team is sent straight away.
            AgainToVerify.ShowVerifyInfo(szContent, UpDatePvpData, SettingMgr.PlayFlag.Play_None);
        }
        else
        {
            UpDatePvpData(null);
        }
    }
    void UpDatePvpData(GameObject go)
    {
        // Sends the current team to the server with OpType 2 for the arena team in mode 100 and 1
        // otherwise. It then copies the team into the cached lineup so the displayed data matches
        // what was sent.
        AgainToVerify.CloseVerifyUI();
        CGTeamData msg = new CGTeamData();
        if (mParam == 100)
        {
            msg.OpType = 2;
        }
        else
        {
            msg.OpType = 1;
        }
        msg.MainShipGUID.Value = Player.MainShipGuid.Value;

        msg.MainShipPos = Player.MainShipIndex;
        msg.Troops = Player.Team.Troop;
        Player.SendMessage(msg);


        // UpTeamBtn is shown only by FlushSelfData and FlushSelfMiningData, so the else branch
        // below runs in mode 101 with mSelfPt set.
        if (mParam == 100)
        {
            ArenaOpeate.SelfData.mPvpBattleData.mBodys.m_MainShipIndex = Player.MainShipIndex;
            ArenaOpeate.SelfData.mLevel = (byte)Player.PlayerBase.muLevel;
            // In both branches mIsCalcEffect is set before GetTeamForce is called.
            ShipOperate.mIsCalcEffect = true;

            for (int i = 0; i < Player.Team.Troop.Length; ++i)
            {
                // The main ship slot stores the raw troop value; every other slot stores the table
                // ID returned by GetTabIDByTroopType.
                if (i == Player.MainShipIndex)
                {
                    ArenaOpeate.SelfData.mPvpBattleData.mBodys.m_EnemyDataID[i] = Player.Team.Troop[i];
                }
                else
                {
                    ArenaOpeate.SelfData.mPvpBattleData.mBodys.m_EnemyDataID[i] = TroopInterface.GetTabIDByTroopType(Player.Team.Troop[i]);
                }

            }

            ArenaOpeate.SelfData.mBattleValue = ShipOperate.GetTeamForce( Player.Team.Troop, Player.MainShipIndex );
            ArenaOpeate.SelfData.mPvpBattleData.mBodys.mTroopAttData.Copy(ShipOperate.ShipData.mTroopFactor);
            ArenaOpeate.SelfData.mPvpBattleData.mMainShip = ShipOperate.ShipData.mShipMemory.Clone() as ShipMemory;
            TalentOperator.TalentData.CopyTo(ArenaOpeate.SelfData.mPvpBattleData.mTalent);
            // Refreshes the arena main UI's effect display only when that UI object exists.
            GameObject go1 = UIMgr.GetInstence().GetUIObject(PathConfig.ArenaUIDir);
            if (null != go1)
            {
                go1.GetComponent<ArenaMainUI>().FlushEffect();
            }
        }
        else
        {
            mSelfPt.mPvpBody.m_MainShipIndex = Player.MainShipIndex;
            for (int i = 0; i < Player.Team.Troop.Length; ++i)
            {
                if (i == Player.MainShipIndex)
                {
                    mSelfPt.mPvpBody.m_EnemyDataID[i] = Player.Team.Troop[i];
                }
                else
                {
                    mSelfPt.mPvpBody.m_EnemyDataID[i] = TroopInterface.GetTabIDByTroopType(Player.Team.Troop[i]);
                }

            }
            ShipOperate.mIsCalcEffect = true;
            mSelfPt.mBattleValue = (int)ShipOperate.GetTeamForce(Player.Team.Troop, Player.MainShipIndex);
            mSelfPt.mPvpBody.mTroopAttData.Copy(ShipOperate.ShipData.mTroopFactor);
            mSelfPt.mMainShip = ShipOperate.ShipData.mShipMemory.Clone() as ShipMemory;
        }

        // Hides the tip, then shows a wait indicator while the server answers.
        HideUI();

        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.RequireData), 0f, false, WaitUpdateType.Normal);
    }

    void OnClkBtnAttack( GameObject go )
    {
        // Mode 104 is checked first, then endless march, then pvp dungeon defense; the team info
        // UI is hidden at the end even when no branch starts a battle.
        if (mParam == 104)
        {
            BattleLearnFromCondition battleCondition = new BattleLearnFromCondition();
            

            BattleLearnFromCmd battleCmd = new BattleLearnFromCmd();
            battleCmd.mGUID = OtherPlayer.PlayerGuid;
            battleCmd.Condition = battleCondition;
            BattleDelegate.BattleStart(battleCmd);
        }
        else if (Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch())
        {
            EndlessMarchCondition epcondition = new EndlessMarchCondition();
            EndlessMarchCmd epmarchCmd = new EndlessMarchCmd();
            epmarchCmd.Condition = epcondition;
            BattleDelegate.BattleStart(epmarchCmd);
        }
        else if (Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend())
        {
            int leftTime = Singleton<PvpFubenMgr>.Instance().GetLeftTime();
            int NeedTime = (int)GameConfigField.GetValue(GameConfigKeys.PvpLowBattleTime);

            // With less remaining time than the configured minimum, the buy-time UI opens instead
            // of a battle, and auto execution is switched off so LoadCallBack will not start a
            // battle by itself.
            if (leftTime < NeedTime)
            {
                UIMgr.GetInstence().ShowUI(PathConfig.TimeStageBuyTimeUI);

                if (FubenMgr.IsAutoExec())
                {
                    FubenMgr.SetAutoExec(false);
                }
            }
            else
            {
           
              PvpFubenDefendCondition condition = new PvpFubenDefendCondition();
              PvpFubenDefendCmd cmd = new PvpFubenDefendCmd();
            
              cmd.Condition = condition;
              BattleDelegate.BattleStart(cmd);
            }
        }

        UIMgr.GetInstence().HideUI(PathConfig.PvpTeamInfoUI);
    }

    /// <summary>
    /// NGUI sends OnClick to the object whose collider was clicked, so a click on the tip body
    /// hides it.
    /// </summary>
    void OnClick()
    {
        HideUI();
    }

    void OnClickShipInfoBtn( GameObject go )
    {
        // Works out which lineup backs the clicked slot from mParam and ignores empty slots. It
        // reuses an open ship tip when there is one, otherwise it opens one with kind 2 for
        // ArenaStruct data or 4 for a MiningPoint.
        int nSlot = go.GetComponent<ArenaShipInfo>().Slot;

        GameObject tipObj = UIMgr.GetInstence().GetUIObject(PathConfig.MyShipTips);

        if (mParam == 100)
        {
            if ( ArenaOpeate.SelfData.mPvpBattleData.mBodys.m_EnemyDataID[nSlot] == UInt32.MaxValue 
                || ArenaOpeate.SelfData.mPvpBattleData.mBodys.m_EnemyDataID[nSlot] == 0  )
            {
                return;
            }
            else if (null != tipObj)
            {
                
                tipObj.GetComponent<FormationTip>().ShowTargetShipTip(nSlot, ArenaOpeate.SelfData);
            }
            else
            {
                UIMgr.GetInstence().ShowUI(PathConfig.MyShipTips, new object[] { 2, nSlot, ArenaOpeate.SelfData });
            }
        }
        else if (mParam == 101)
        {
            if (mSelfPt.mPvpBody.m_EnemyDataID[nSlot] == UInt32.MaxValue || mSelfPt.mPvpBody.m_EnemyDataID[nSlot] == 0)
            {
                return;
            }
            else if (null != tipObj)
            {
                tipObj.GetComponent<FormationTip>().ShowMiningShipTip(nSlot, mSelfPt);
            }
            else
            {
                UIMgr.GetInstence().ShowUI(PathConfig.MyShipTips, new object[] { 4, nSlot, mSelfPt });
            }
        }
        else if (mParam == 102)
        {
            if (mTargetPt.mPvpBody.m_EnemyDataID[nSlot] == UInt32.MaxValue || mTargetPt.mPvpBody.m_EnemyDataID[nSlot] == 0)
            {
                return;
            }
            else 
            {
                if (null != tipObj)
                {
                    tipObj.GetComponent<FormationTip>().ShowMiningShipTip(nSlot, mTargetPt);
                }
                else
                {
                    UIMgr.GetInstence().ShowUI(PathConfig.MyShipTips, new object[] { 4, nSlot, mTargetPt });
                }
            }
        }
        else if (mParam == 103)
        {
            ArenaStruct data = GetRivalData();
            if (data.mPvpBattleData.mBodys.m_EnemyDataID[nSlot] == UInt32.MaxValue || data.mPvpBattleData.mBodys.m_EnemyDataID[nSlot] == 0)
            {
                return;
            }
            else if (null != tipObj)
            {
                tipObj.GetComponent<FormationTip>().ShowTargetShipTip(nSlot, data);
            }
            else
            {
                UIMgr.GetInstence().ShowUI(PathConfig.MyShipTips, new object[] { 2, nSlot, data });
            }
        }
        else if (mParam == 104)
        {
            ArenaStruct data = GetBattleLearnFromData();
            if (data.mPvpBattleData.mBodys.m_EnemyDataID[nSlot] == UInt32.MaxValue || data.mPvpBattleData.mBodys.m_EnemyDataID[nSlot] == 0)
            {
                return;
            }
            else if (null != tipObj)
            {
                tipObj.GetComponent<FormationTip>().ShowTargetShipTip(nSlot, data);
            }
            else
            {
                UIMgr.GetInstence().ShowUI(PathConfig.MyShipTips, new object[] { 2, nSlot, data });
            }
        }
        else if (mParam == 105)
        {
            // Uses the rank saved by FlushTopFiveData as the index into TopListFive.
            ArenaStruct data = ArenaOpeate.TopListFive[mRank];
            if (data.mPvpBattleData.mBodys.m_EnemyDataID[nSlot] == UInt32.MaxValue || data.mPvpBattleData.mBodys.m_EnemyDataID[nSlot] == 0)
            {
                return;
            }
            else if (null != tipObj)
            {
                tipObj.GetComponent<FormationTip>().ShowTargetShipTip(nSlot, data);
            }
            else
            {
                UIMgr.GetInstence().ShowUI(PathConfig.MyShipTips, new object[] { 2, nSlot, data });
            }
        }
        else
        {
            // Any other mode value is the challenger index that FlushInfo stored in mParam.
            ArenaStruct data = GetData(mParam);
            if (data.mPvpBattleData.mBodys.m_EnemyDataID[nSlot] == UInt32.MaxValue || data.mPvpBattleData.mBodys.m_EnemyDataID[nSlot] == 0)
            {
                return;
            
            }
            else if (null != tipObj)
            {

                tipObj.GetComponent<FormationTip>().ShowTargetShipTip(nSlot, data);
            }
            else
            {
                UIMgr.GetInstence().ShowUI(PathConfig.MyShipTips, new object[] { 2, nSlot, data });
            }
        }
    }

    void HideUI()
    {
        // While a PanelLoader is pending this does nothing. After hiding it clears mLoadFinish,
        // and OnEnable restores it on the next show.
        if (mLoadFinish)
        {
            gameObject.SetActive(false);
            panel.enabled = false;
            mLoadFinish = false;
        }        
    }

    void LoadCallBack()
    {
        // Ends the pending load; under auto execution with the attack button visible (modes 103
        // and 104), it starts the battle without a click.
        mLoadFinish = true;

        if(FubenMgr.IsAutoExec() && NGUITools.GetActive(StartBattle))
        {
            OnClkBtnAttack(null);
        }
    }

    /// <summary>
    /// An entry whose GUID matches the player is shown on Background without the challenge button;
    /// any other entry uses Background2 with the challenge button. Name is not set here.
    /// </summary>
    public void FlushTopFiveData(int nRank)
    {
        mParam = 105;
        mRank = nRank;

        UpTeamBtn.SetActive(false);
        StartBattle.SetActive(false);
        ArenaStruct data = ArenaOpeate.TopListFive[nRank];
        if (data.mGUID == Player.PlayerBase.muGUID)
        {
            Background.SetActive(true);
            Background2.SetActive(false);
            mSize = Background.transform.localScale;
            ChallengeBtn.SetActive(false);
        }
        else
        {
            Background2.SetActive(true);
            Background.SetActive(false);
            mSize = Background2.transform.localScale;
            ChallengeBtn.SetActive(true);
        }
        CommanderArchive commander = data.mPvpBattleData.mBodys.mTroopAttData.mCommander;
        for (int i = 0; i < 8; ++i)
        {
            if (data.mPvpBattleData.mBodys.m_EnemyDataID[i] == uint.MaxValue || data.mPvpBattleData.mBodys.m_EnemyDataID[i] == 0)
            {
                ShipList[i].GetComponent<ArenaShipInfo>().Clear();
            }
            else
            {
                if (ShipList[i].gameObject.activeSelf == false)
                {
                    ShipList[i].gameObject.SetActive(true);
                }

                if (i == data.mPvpBattleData.mBodys.m_MainShipIndex)
                {
                    ShipList[i].GetComponent<ArenaShipInfo>().ShowMainShip(data.mPvpBattleData.mBodys.m_EnemyDataID[i], commander.GetBattleEyeAttr(i));
                }
                else
                {
                    ShipList[i].GetComponent<ArenaShipInfo>().ShowTroops(data.mPvpBattleData.mBodys.m_EnemyDataID[i], commander.GetBattleEyeAttr(i));
                }

            }
        }


        FlushCommander(commander);
        UpTipPos();

        PanelLoader loader = gameObject.AddComponent<PanelLoader>();
        loader.onCallback = LoadCallBack;
    }

    public void OnClickChallentBtn( GameObject go )
    {
        if (mRank < 0)
        {
            return;
        }
        // Saves the current rank as the old rank before the battle starts.
        Player.PlayerBase.mOldRank = Player.PlayerBase.mRank;
        // The remaining arena count is read from a bit field in the player parameters; zero or
        // less shows a message and starts nothing.
        int nValue = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_COUNT.mIndex, GameMD.MD_ARENA_COUNT.mStart, GameMD.MD_ARENA_COUNT.mLen);
        if (nValue <= 0)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.NoArenaCount));
            return;
        }
        ArenaStruct data = ArenaOpeate.TopListFive[mRank];
        // The player's own entry cannot be challenged.
        if (data.mGUID == Player.PlayerBase.muGUID)
        {
            return;
        }
        
        ArenaBattleCmd battleCmd = new ArenaBattleCmd();
        battleCmd.mRank = data.mRank;
        battleCmd.mGUID = data.mGUID;
        BattleDelegate.BattleStart(battleCmd);
        // The target is stored on ArenaMainUI after the battle command is issued, and the tip is
        // then hidden.
        ArenaMainUI.ArenaTargeData = data;


        HideUI();
    }
}
