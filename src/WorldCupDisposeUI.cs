/*
 * Runs the World Cup deployment screen, where the player arranges their fleet in slots and
 * compares it with a rival side. In sign-up mode the rival is a configured monster team; in PvP
 * mode it is a real opponent. Start reads the show type from the UIMgr arguments; for PvP it also
 * reads the stage, group and enemy GUID. It then wires the buttons, collects the box colliders,
 * fills both sides through RefreshUI, and calls LoadRes. LoadRes keeps the colliders disabled
 * until sprite loading calls back. Slot components hold the edits; GetCurMyTeamData copies them
 * into team data, which SaveMyDeploy stores and the click handlers send to the server. Ready and
 * cancel requests, server events and a two-second enemy-state request chain drive a battle
 * countdown that Update watches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldCupDisposeUI : MonoBehaviour
{
    /// <summary>
    /// Chooses what the rival side shows: eSignUp shows the configured simulation monster
    /// deployment, and ePvp shows an opponent from the World Cup data. Start reads it from UIMgr
    /// argument 0.
    /// </summary>
    public enum ShowType
    {
        eSignUp = 0,
        ePvp = 1,
    }

    public GameObject objExit;
    public GameObject objBuyItemPanel;
    public GameObject objBuyItemTemplate;
    public GameObject objSave;
    public GameObject objSignUp;
    public GameObject objSimulateBattle;
    public GameObject objReadyBtn;
    public GameObject objCancelReadyBtn;
    public GameObject objGroupBatBtn;
    public UILabel myLabelName;
    public UILabel myLabelBattle;
    public WorldCupDisposeUI_Slot[] mySlots;
    public UILabel OtherLabelName;
    public UILabel OtherLabelBattle;
    public WorldCupDisposeUI_Slot[] otherSlots;
    public GameObject mReadyUI;
    public GameObject mCountDownObj;
    public UILabel mCountDownLabel;
    public UILabel mOverTimeLabel;
    ShowType mCurShowType;

    /// <summary>
    /// Stage, group and rival GUID are set in Start only for ePvp. They are the key for
    /// GetWorldCupData and go into every ready and enemy-state message; in sign-up mode they keep
    /// their default values.
    /// </summary>
    WordlCupGameState mState;
    int mnGroup;
    uint muEnemyGUID;

    /// <summary>
    /// True while the battle countdown runs. BatTime sets it. It is cleared when the countdown
    /// reaches zero, when the rival drops its ready state, or when our own cancel succeeds. Update
    /// chooses its branch on it.
    /// </summary>
    bool bUpdatBat = false;
    /// <summary>
    /// Set only when the player confirms leaving while ready, so the cancel-success handler closes
    /// the screen instead of just resetting buttons.
    /// </summary>
    bool bExitReady = false;
    /// <summary>
    /// Stays false until CalcMyBattle first runs; the static IsShowTip reports it.
    /// </summary>
    bool mbShowTip = false;
    /// <summary>
    /// Makes a rival ready state of 2 refresh the rival side only once per screen instance.
    /// </summary>
    bool mbShowPvpEnmey = false;

    /// <summary>
    /// Starts true. LoadRes sets it false until LoadResCallBack runs; exit, sign-up and
    /// ShowEnemyReady do nothing while it is false.
    /// </summary>
    bool mbLoadResOk = true;
    /// <summary>
    /// Colliders of buy items and slots collected in Start, switched off during loading so nothing
    /// can be clicked or dragged mid-load.
    /// </summary>
    List<BoxCollider> mListBoxColliders = new List<BoxCollider>();

    /// <summary>
    /// Disables every collected collider, then hands this object to UIResHelper with
    /// LoadResCallBack, which re-enables them. It runs after each change of slot contents: at the
    /// end of Start, after ShowEnemyReady and after AutoDispose.
    /// </summary>
    public void LoadRes()
    { 
        mbLoadResOk = false;
        foreach(BoxCollider box in mListBoxColliders)
        {
            box.enabled = false;
        }
        UIResHelper.LoadSpriteRes(gameObject, LoadResCallBack);
    }

    public bool IsLoadResOk()
    {
        return mbLoadResOk;
    }

    /// <summary>
    /// Only a true argument does anything; false is ignored. The drop handler calls it after
    /// clearing one of my slots.
    /// </summary>
    public void CalcBattle(bool abMy)
    { 
        if(abMy == true)
        {
            CalcMyBattle();
        }
    }

    /// <summary>
    /// Decides whether one more copy of a troop may go into my slots. A non-positive id means
    /// emptying, which is always allowed. Otherwise it counts the slots holding the id, using
    /// GetCurMyTeamData, and compares the count with the mNum limit in PvpWorldCupTroopsField. For
    /// example, with mNum 2 and two slots already holding the id, the count 2 is not below 2. A tip
    /// with the ship name and the limit is then pushed and false returned.
    /// </summary>
    public bool CheckMyCanAddTroop(int aiTroopId)
    {
        if(aiTroopId <= 0)
        {
            return true;
        }
        PlayerTeamData rTeamData = GetCurMyTeamData();
        int iCount = 0;
        foreach(uint uid in rTeamData.Troop)
        {
            if(uid == aiTroopId)
            {
                ++iCount;
            }
        }
        PvpWorldCupTroopsField rTroopField = Table<PvpWorldCupTroopsField>.GetField(aiTroopId);
        if(iCount < rTroopField.mNum)
        {
            return true;
        }
        string strTip = StrDicField.GetStr(STRDIC_TYPE.PvpWorldCupShipDisposeNum);
        ChildShipField rChildShipField = Table<ChildShipField>.GetField(aiTroopId);
        strTip = string.Format(strTip, rChildShipField.mName, rTroopField.mNum);
        CommonTip.PushMsg(strTip);
        return false;
    }

    public bool IsShowSkillActiveTip()
    {
        return mbShowTip;
    }

    /// <summary>
    /// Completes the LoadRes pair: marks loading done and turns every collected collider back on.
    /// </summary>
    void LoadResCallBack()
    {
        mbLoadResOk = true;
        foreach (BoxCollider box in mListBoxColliders)
        {
            box.enabled = true;
        }
    }

    /// <summary>
    /// Paired with OnDestroy, which removes the same four handlers.
    /// </summary>
    void Awake()
    {
        EventMgr.RegisterEvent(EventEnum.OnWorldCupReadySucc, OnWorldCupReadySucc);
        EventMgr.RegisterEvent(EventEnum.OnWorldCupEnemyReadyState, OnWorldCupEnemyReadyState);
        EventMgr.RegisterEvent(EventEnum.OnWorldCupCancelReadSucc, OnWorldCupCancelReadSucc);
        EventMgr.RegisterEvent(EventEnum.OnWorldCupSignUp, OnWorldCupSignUp);
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnWorldCupReadySucc, OnWorldCupReadySucc);
        EventMgr.UnRegisterEvent(EventEnum.OnWorldCupEnemyReadyState, OnWorldCupEnemyReadyState);
        EventMgr.UnRegisterEvent(EventEnum.OnWorldCupCancelReadSucc, OnWorldCupCancelReadSucc);
        EventMgr.UnRegisterEvent(EventEnum.OnWorldCupSignUp, OnWorldCupSignUp);
    }

	// Use this for initialization
	void Start ()
    {
        // Button wiring. A drop onto the buy-item panel is how a troop is taken back out of one of
        // my slots.
        UIEventListener.Get(objExit).onClick += OnClkExit;
        UIEventListener.Get(objSignUp).onClick += OnClkSignUp;
        UIEventListener.Get(objSave).onClick += OnClkSaveMyInfo;
        UIEventListener.Get(objGroupBatBtn).onClick += OnClkGroupBtn;
        UIEventListener.Get(objCancelReadyBtn).onClick += OnClickCancelReady;
        UIEventListener.Get(objReadyBtn).onClick += OnClickReady;
        UIEventListener.Get(objBuyItemPanel).onDrop += OnDrogItem;

        objSave.SetActive(false);
        objSignUp.SetActive(false);
        mOverTimeLabel.gameObject.SetActive(false);
        // m_uFlag values 1 through 5 show Save; any other value, including 0, shows Sign Up.
        // OnWorldCupSignUp later swaps the two.
        if (PvpWorldCupManager.Data.m_uFlag >= 1 && PvpWorldCupManager.Data.m_uFlag < 6)
        {
            objSave.SetActive(true);
        }
        else
        {
            objSignUp.SetActive(true);
        }
        objGroupBatBtn.SetActive(false);
        UIEventListener.Get(objSimulateBattle).onClick += OnClkSimulateBattle;
        // Arguments 1 to 3 are only read in PvP mode, so the stage, group and GUID fields stay
        // default for sign-up.
        mCurShowType = UIMgr.GetInstence().GetUIArg<ShowType>(PathConfig.WorldCupDisposeUI, 0);
        if (mCurShowType == ShowType.ePvp)
        {
            mState = UIMgr.GetInstence().GetUIArg<WordlCupGameState>(PathConfig.WorldCupDisposeUI, 1);
            mnGroup = UIMgr.GetInstence().GetUIArg<int>(PathConfig.WorldCupDisposeUI, 2);
            muEnemyGUID = UIMgr.GetInstence().GetUIArg<uint>(PathConfig.WorldCupDisposeUI, 3);
            // The group stage swaps the simulate button for the group battle button.
            if (mState == WordlCupGameState.WORLDCUP_PRIMARY)
            {
                objSimulateBattle.SetActive(false);
                objGroupBatBtn.SetActive(true);
            }

            // Only knockout stages, from WORLDCUP_4 to WORLDCUP_FINALS, show the time left in the round.
            if(mState >= WordlCupGameState.WORLDCUP_4 && mState <= WordlCupGameState.WORLDCUP_FINALS)
            {
                mOverTimeLabel.gameObject.SetActive(true);
            }
        }

        // Cleared first so a second Start cannot duplicate entries. Only children present at this
        // point are collected.
        mListBoxColliders.Clear();
        WorldCupRentUI_RentDisposeItem[] botItemArray = gameObject.GetComponentsInChildren<WorldCupRentUI_RentDisposeItem>();
        for(int i = 0; i < botItemArray.Length; ++i)
        {
            BoxCollider boxCollider = botItemArray[i].gameObject.GetComponent<BoxCollider>();
            if(boxCollider != null)
            {
                mListBoxColliders.Add(boxCollider);
            }
        }
        WorldCupDisposeUI_Slot[] slotArray = gameObject.GetComponentsInChildren<WorldCupDisposeUI_Slot>();
        for(int i = 0; i < slotArray.Length; ++i)
        {
            BoxCollider boxCollider = slotArray[i].gameObject.GetComponent<BoxCollider>();
            if (boxCollider != null)
            {
                mListBoxColliders.Add(boxCollider);
            }
        }

        // Slot ids equal the array index, so slot i corresponds to Troop[i] in team data on both
        // sides.
        for(int i = 0; i < mySlots.Length; ++i)
        {
            mySlots[i].SetSlotID(i);
        }
        for(int i = 0; i < otherSlots.Length; ++i)
        {
            otherSlots[i].SetSlotID(i);
        }

        // The screen is filled before LoadRes, so the colliders are disabled only after all slots
        // and items exist.
        RefreshUI();

        LoadRes();
    }

    /// <summary>
    /// NGUI drop handler on the buy panel; go is the object dropped onto it. It proceeds only for
    /// one of my slots that holds a troop and is not the main ship, and only if
    /// PvpWorldCupManager.MoveShip allows it. It then clears the slot with -1 and, if that
    /// succeeds, recomputes my battle value through the open screen instance found in UIMgr.
    /// </summary>
    void OnDrogItem(GameObject obj, GameObject go)
    {
        WorldCupDisposeUI_Slot script = go.GetComponent<WorldCupDisposeUI_Slot>();
        if (script != null)
        {
            if (script.IsMainShip() == true)
            {
                return;
            }
            if (script.GetTroopID() <= 0)
            {
                return;
            }
            if(script.GetSlotType() != WorldCupDisposeUI_Slot.SlotType.eWorldCupMySlot)
            {
                return;
            }
            if (PvpWorldCupManager.MoveShip() == false)
            {
                return;
            }
            if (script.SetTroopID(-1, false) == true)
            {
                GameObject rMainObj = UIMgr.GetInstence().GetUIObject(PathConfig.WorldCupDisposeUI);
                if (rMainObj == null)
                {
                    return;
                }
                WorldCupDisposeUI rDisposeUI = rMainObj.GetComponent<WorldCupDisposeUI>();
                if (rDisposeUI == null)
                {
                    return;
                }
                // 刷新战斗力
                rDisposeUI.CalcBattle(true);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While the countdown runs, the label shows the seconds left. At zero, the countdown stops
        // and the screen either closes, if the knockout stage has moved on, or reopens the
        // deployment UI for the same stage. When idle, the screen closes if the knockout stage
        // changed, and the round timer is refreshed every frame.
        if (bUpdatBat == true)
        {
            // The uint subtraction wraps once server time passes the target; the int cast turns
            // small overshoots back into negatives. For example, 1000 - 1002 gives -2, which ends
            // the countdown, while 1000 - 997 shows "3".
            int iSpecsec = (int)(PvpWorldCupManager.Data.m_uBatCountDown - Player.GetCurServerTime());
            if (iSpecsec <= 0)
            {
                bUpdatBat = false;
                // Here the stage check accepts states below WORLDCUP_GAMEEND. The idle branch below
                // only accepts states up to WORLDCUP_FINALS.
                if((PvpWorldCupManager.GetGameStateByActivity() != mState) && (mState >= WordlCupGameState.WORLDCUP_4 && mState < WordlCupGameState.WORLDCUP_GAMEEND))
                {
                    UIMgr.GetInstence().HideUI(PathConfig.WorldCupRentUI);
                    UIMgr.GetInstence().HideUI(PathConfig.WorldCupDisposeUI);
                    UIMgr.GetInstence().HideUI(PathConfig.AgaigVerifyUIDir);

                    CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupNowEnd).mStrContent);
                    return;
                }

                // Passes the same stage, rival and group to PvpWorldCupManager.ShowDeployUI.
                PvpWorldCupManager.ShowDeployUI(ShowType.ePvp, mState, muEnemyGUID, mnGroup);
                 
                // The tracking event is sent only when rival data is found for the stage, group
                // and GUID.
                PvpWorldCupEnemyDataMsg rWorldCupData = PvpWorldCupManager.GetWorldCupData(mState, mnGroup, muEnemyGUID);
                if(rWorldCupData != null)
                {
                    string szLable = "Update!!guid=" + Player.PlayerBase.muGUID.ToString() + " enemy=" + rWorldCupData.m_uPlayerGUID.ToString() + " state=" + mState.ToString() + " CutTime=" + Player.GetCurServerTime().ToString()
                           + " CountDown=" + PvpWorldCupManager.Data.m_uBatCountDown.ToString();
                    PlatformUtil.TrackEventWithLabel("TestWorldCup", szLable);
                }
            }
            else
            {
                mCountDownLabel.text = iSpecsec.ToString();
                ShowBatCountDown();
            }
        }
        else
        {
            // Checked every frame, so the screen closes as soon as the activity's stage differs
            // from the one this screen was opened for.
            if ((PvpWorldCupManager.GetGameStateByActivity() != mState) && (mState >= WordlCupGameState.WORLDCUP_4 && mState <= WordlCupGameState.WORLDCUP_FINALS))
            {
                UIMgr.GetInstence().HideUI(PathConfig.WorldCupRentUI);
                UIMgr.GetInstence().HideUI(PathConfig.WorldCupDisposeUI);
                UIMgr.GetInstence().HideUI(PathConfig.AgaigVerifyUIDir);

                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupNowEnd).mStrContent);
            }
            ShowBatCountDown();
        }
    }

    /// <summary>
    /// Ignored while loading. If the player is marked ready for this stage, a confirmation is
    /// shown; confirming sends an unready request, and the screen closes only when
    /// OnWorldCupCancelReadSucc sees bExitReady. Otherwise the screen closes at once.
    /// </summary>
    void OnClkExit(GameObject obj)
    {
        if(IsLoadResOk() == false)
        {
            return;
        }
        if (PvpWorldCupManager.GetBatReady(mState) == 1)
        { 
            AgainToVerify.ShowVerifyInfo(Table<StrDicField>.GetField((int)STRDIC_TYPE.CloseUIReadyState).mStrContent, OnExit);
            return;
        }
        UIMgr.GetInstence().HideUI(PathConfig.WorldCupDisposeUI);       
    }

    void OnExit(GameObject go)
    {
        bExitReady = true;
        PvpWorldCupMsg.SendBatReady(mState, false);
    }

    /// <summary>
    /// Hides the ready UI, both ready buttons and the countdown first; RefreshOtherDeployInfo may
    /// turn one button back on for knockout stages.
    /// </summary>
    void RefreshUI()
    {
        mReadyUI.SetActive(false);
        objReadyBtn.SetActive(false);
        objCancelReadyBtn.SetActive(false);
        mCountDownObj.SetActive(false);

        // 刷新购买的部件
        RefreshBuyItem();

        // 刷新我的部署信息
        RefreshMyDeployInfo();

        // 刷新从乘舰队部署
        if(mCurShowType == ShowType.eSignUp)
        {
            RefreshSimulateDeployInfo();
        }
        else
        {
            RefreshOtherDeployInfo();
        }
    }


  void RefreshBuyItem()
  {
      // 从数据中心取得购买的部件
      List<int> troopsList = PvpWorldCupManager.GetBuyTroops();
      // 区分每个部件
      foreach(int id in troopsList)
      {
          // 增加部件类
          AddBuyItem(id);      
      }
      

  }

  /// <summary>
  /// Clones the template under the panel and keeps the template's local position. The clone gets
  /// the troop id and is activated, and the panel's UITable is told to reposition its children.
  /// </summary>
  void AddBuyItem(int aiTroopID)
  {
      // 克隆出模板
      GameObject go = NGUITools.AddChild(objBuyItemPanel, objBuyItemTemplate);
      go.transform.localPosition = objBuyItemTemplate.transform.localPosition;

      // 脚本配置正确的参数
      WorldCupRentUI_RentDisposeItem script = go.GetComponent<WorldCupRentUI_RentDisposeItem>();
      script.SetTroopID(aiTroopID);
      go.SetActive(true);
      objBuyItemPanel.GetComponent<UITable>().repositionNow = true;
  }

    /// <summary>
    /// Shows my name and a placeholder battle value of "0", which CalcMyBattle replaces at the end.
    /// Slots are filled by index from the manager's team data, so mySlots must be at least as long
    /// as Troop. Only the slot at mMainShipIndex gets the main flag, and every slot gets the
    /// current commander.
    /// </summary>
    void RefreshMyDeployInfo()
    {
        myLabelName.text = Player.PlayerBase.mszName;
        myLabelBattle.text = "0";

       foreach(WorldCupDisposeUI_Slot slot in mySlots)
       {
           slot.SetSlotType(WorldCupDisposeUI_Slot.SlotType.eWorldCupMySlot);
       }

       PlayerTeamData rTeamData = PvpWorldCupManager.GetTeamInfo();
       CommanderArchive rCommander = CommanderOpeater.GetCommanderByGUID(Player.CurCommanderGUID);
       for (int i = 0; i < rTeamData.Troop.Length; ++i)
       {
           bool isShowMainFlag = i == rTeamData.mMainShipIndex ? true : false;
           mySlots[i].SetTroopID((int)rTeamData.Troop[i], isShowMainFlag);
           mySlots[i].SetCommander(rCommander);
       }

       CalcMyBattle();

    }

    /// <summary>
    /// Reads the live slot contents through GetCurMyTeamData into an array sized to mySlots, with
    /// the main ship index, and gets the team force from ShipOperate after setting mIsCalcEffect.
    /// The result goes to the label and to m_uBattleEff in the shared data, and mbShowTip becomes
    /// true.
    /// </summary>
    void CalcMyBattle()
    {
        uint uiBattle = 0;
        uint[] fleetData = new uint[mySlots.Length];
        int mainShipIndex = 0;
        PlayerTeamData rTeamData = GetCurMyTeamData();
        for(int i = 0; i < rTeamData.Troop.Length; ++i)
        {
            fleetData[i] = rTeamData.Troop[i];
        }
        mainShipIndex = rTeamData.mMainShipIndex;
        ShipOperate.mIsCalcEffect = true;
        uiBattle = ShipOperate.GetTeamForceIgnoreSomeCheck(fleetData, mainShipIndex);
        myLabelBattle.text = uiBattle.ToString();
        PvpWorldCupManager.Data.m_uBattleEff = uiBattle;
        mbShowTip = true;
    }

    /// <summary>
    /// Builds team data from the slots rather than from stored data: each slot's troop id goes into
    /// Troop[i], and the index of a main-ship slot goes into mMainShipIndex. If no slot is flagged,
    /// the index keeps the value from GetTeamInfo; if several are flagged, the last one wins. An
    /// empty slot's -1 becomes 4294967295 after the uint cast.
    /// </summary>
    PlayerTeamData GetCurMyTeamData()
    {
        PlayerTeamData rTeamData = PvpWorldCupManager.GetTeamInfo();
        for(int i = 0; i < mySlots.Length; ++i)
        {
            if(mySlots[i].IsMainShip() == true)
            {
                rTeamData.mMainShipIndex = (byte)i;
            }
            rTeamData.Troop[i] = (uint)mySlots[i].GetTroopID();
        }
        return rTeamData;
    }

    /// <summary>
    /// Stores the slot layout only in the manager; callers that need the server updated call
    /// SendUpdateTeamInfo afterwards.
    /// </summary>
    void SaveMyDeploy()
    {
        PlayerTeamData rTeamData = GetCurMyTeamData();
        PvpWorldCupManager.SetPlayerTeamInfo(rTeamData);
    }

    /// <summary>
    /// Rival slots start hidden and stay hidden if no data exists. In knockout stages, only the
    /// rival's name is shown and the ready or cancel button is chosen from our ready flag; the
    /// slots stay hidden until an enemy-state reply arrives, and SendEnemyReady starts that request
    /// chain. Other stages show the full rival layout at once.
    /// </summary>
    void RefreshOtherDeployInfo()
    {
        HideOtherData();

        // 根据数据查询数据
        PvpWorldCupEnemyDataMsg rData = PvpWorldCupManager.GetWorldCupData(mState, mnGroup, muEnemyGUID);
        if (rData == null)
        {
            return;
        }
        //判斷現在是否為淘汰賽
        if (mState >= WordlCupGameState.WORLDCUP_4 && mState <= WordlCupGameState.WORLDCUP_FINALS)
        {
            objSave.SetActive(false);//隱藏按鈕
            objSimulateBattle.SetActive(false);
 
            // Ready flags are indexed from the first knockout stage, so WORLDCUP_4 uses index 0 and
            // each later stage uses the next index.
            int nIndex = (int)mState - (int)WordlCupGameState.WORLDCUP_4;
            if (PvpWorldCupManager.Data.m_nReady[nIndex] == 1)
            {
                objCancelReadyBtn.SetActive(true);
            }
            else
            {
                objReadyBtn.SetActive(true);
            }
            OtherLabelName.text = rData.m_szName;
            OtherLabelBattle.text = string.Empty;

            SendEnemyReady();
        }
        else
        {
            RefreshOtherDeployInfoEx(rData);
        }
    }

    /// <summary>
    /// Copies the rival's ship ids and main ship index from its PvP battle data into new team data,
    /// then fills the rival slots with them, the rival's commander and the battle data. otherSlots
    /// must be at least as long as Troop. The server battle value shown first is overwritten by
    /// CalcOtherBattle.
    /// </summary>
    void RefreshOtherDeployInfoEx(PvpWorldCupEnemyDataMsg rData)
    {
        OtherLabelName.text = rData.m_szName;
        OtherLabelBattle.text = rData.m_uBattleEff.ToString();

        PlayerTeamData rTeamData = new PlayerTeamData();
        BG_PvpBattleBody rPvpBody = rData.m_PvpBattleData.mBodys;
        for (int i = 0; i < rPvpBody.m_EnemyDataID.Length; ++i)
        {
            rTeamData.Troop[i] = rPvpBody.m_EnemyDataID[i];
        }
        rTeamData.mMainShipIndex = rData.m_PvpBattleData.mBodys.m_MainShipIndex;

        CommanderArchive rCommander = rData.m_PvpBattleData.mBodys.mTroopAttData.mCommander;

        foreach (WorldCupDisposeUI_Slot slot in otherSlots)
        {
            slot.SetSlotType(WorldCupDisposeUI_Slot.SlotType.eWorldCupOtherPlayer);
        }
        for (int i = 0; i < rTeamData.Troop.Length; ++i)
        {
            bool isShowMainFlag = i == rTeamData.mMainShipIndex ? true : false;
            otherSlots[i].gameObject.SetActive(true);
            otherSlots[i].SetTroopID((int)rTeamData.Troop[i], isShowMainFlag);
            otherSlots[i].SetCommander(rCommander);
            otherSlots[i].SetPvpBattleMemory(rData.m_PvpBattleData);
        }
        CalcOtherBattle();
    }

    /// <summary>
    /// Reads the ids back from the rival slots. If no slot carries the main flag the index stays 0;
    /// if several do, the last one wins.
    /// </summary>
    void CalcOtherBattle()
    { 
        // The rival's value is reckoned from its slots as CalcMyBattle reckons mine.
        uint[] fleetData = new uint[otherSlots.Length];
        int mainShipIndex = 0;
        for(int i = 0; i < otherSlots.Length; ++i)
        {
            fleetData[i] = (uint)otherSlots[i].GetTroopID();
            if(otherSlots[i].IsMainShip() == true)
            {
                mainShipIndex = i;
            }
        }
        ShipOperate.mIsCalcEffect = true;
        OtherLabelBattle.text = ShipOperate.GetTeamForceIgnoreSomeCheck(fleetData, mainShipIndex).ToString();
    }

    void HideOtherData()
    {
        for (int i = 0; i < otherSlots.Length; ++i)
        {
            otherSlots[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Works only in PvP mode and not while loading. It hides the waiting UI and shows the rival's
    /// layout. If we are already ready for this stage, the rival's countdown target becomes the
    /// shared one and the countdown starts. LoadRes then reloads sprites for the new slots.
    /// </summary>
    public void ShowEnemyReady()
    {
        if(mCurShowType != ShowType.ePvp)
        {
            return;
        }
        if(IsLoadResOk() == false)
        {
            return;
        }
        
        mReadyUI.SetActive(false);

        // 根据数据查询数据
        PvpWorldCupEnemyDataMsg rData = PvpWorldCupManager.GetWorldCupData(mState, mnGroup, muEnemyGUID);
        RefreshOtherDeployInfoEx(rData);

        // 如果自己已经执行了准备处理
        if(PvpWorldCupManager.GetBatReady(mState) == 1)
        {
            PvpWorldCupManager.Data.m_uBatCountDown = rData.m_uBatCountDown;
            BatTime();

            string szLable = "guid=" + Player.PlayerBase.muGUID.ToString() + " enemy=" + rData.m_uPlayerGUID.ToString() + " state=" + mState.ToString() + " CutTime=" + Player.GetCurServerTime().ToString()
                   + " CountDown=" + PvpWorldCupManager.Data.m_uBatCountDown.ToString();
            PlatformUtil.TrackEventWithLabel("TestWorldCup", szLable);
        }

        LoadRes();
    }

    /// <summary>
    /// Looks up the monster deployment whose id comes from game config and shows its name and
    /// monster team in the rival slots, with no commander. The battle value is the sum of
    /// battleForce over positive monster ids; ids 101, 0 and 102 with forces 500 and 700 give 1200.
    /// </summary>
    void RefreshSimulateDeployInfo()
    {
        // 获取部署的ID
        uint uiDeployID = GameConfigField.GetValue(GameConfigKeys.WorldCupSimulateMonsterDeployId);
        MapDeployField rMonsterDeployData = Table<MapDeployField>.GetField(uiDeployID);

        // 显示部署名字
        OtherLabelName.text = rMonsterDeployData.DeployName;

        int iCalcBattle = 0;
        MonsterTeamField rMonsterTeamData = Table<MonsterTeamField>.GetField(rMonsterDeployData.MonsterTeamID);
        foreach (WorldCupDisposeUI_Slot slot in otherSlots)
        {
            slot.SetSlotType(WorldCupDisposeUI_Slot.SlotType.eWorldCupOtherMonster);
        }
        for(int i = 0; i < rMonsterTeamData.MonsterIDs.Length; ++i)
        {
            otherSlots[i].SetTroopID(rMonsterTeamData.MonsterIDs[i], false);
            otherSlots[i].SetCommander(null);
            if(rMonsterTeamData.MonsterIDs[i] <= 0)
            {
                continue;
            }
            MonsterField rMonsterData = Table<MonsterField>.GetField(rMonsterTeamData.MonsterIDs[i]);
            iCalcBattle += rMonsterData.battleForce;
        }
        OtherLabelBattle.text = iCalcBattle.ToString();
    }

    /// <summary>
    /// Does nothing if the data is out of date. Otherwise it shows a wait overlay and a curtain,
    /// and CurtainReady runs when the curtain is ready.
    /// </summary>
    void OnClkSimulateBattle(GameObject obj)
    {
        if (PvpWorldCupManager.IsDataOverTime(true) == true)
        {
            return;
        }
        // 增加等待界面
        WaitUpdate.ShowWaitUpdate(Table<StrDicField>.GetField((int)STRDIC_TYPE.RequireData).mStrContent, 0, false);
        // 转场
        Curtain.ShowCurtain(CurtainReady);
    }

    /// <summary>
    /// The layout is saved before the command is built, so the simulated battle uses the current
    /// slots.
    /// </summary>
    void CurtainReady()
    {
        BattlePlayer.IsBattleing = true;
        // 战斗前需要先保存部署数据
        SaveMyDeploy();

        WorldCupSimulateBattleCondition rCondition = new WorldCupSimulateBattleCondition();
        WorldCupSimulateBattleCmd rCmd = new WorldCupSimulateBattleCmd();
        rCmd.Condition = rCondition;
        BattleDelegate.BattleStart(rCmd);
        BattleDelegate.OnBattleReady();
    }

    /// <summary>
    /// Saves locally, sends the team to the server, then shows a success tip without waiting for a
    /// reply.
    /// </summary>
    void OnClkSaveMyInfo(GameObject obj)
    {
        if (PvpWorldCupManager.IsDataOverTime(true) == true)
        {
            return;
        }
        // 部署界面点击保存只保存数据即可。
        SaveMyDeploy();

        // 向服务器发协议保存部署数据
        PvpWorldCupMsg.SendUpdateTeamInfo();

        CommonTip.PushMsg(STRDIC_TYPE.WorldCupUpdateDisSucc);
    }

    /// <summary>
    /// Checks run in order: loading, stale data, then the sign-up window. AutoDispose fills empty
    /// slots before the layout is saved and sent, and the sign-up message goes last.
    /// OnWorldCupSignUp swaps the buttons when it succeeds.
    /// </summary>
    void OnClkSignUp(GameObject obj)
    {
        if (IsLoadResOk() == false)
        {
            return;
        }
        if (PvpWorldCupManager.IsDataOverTime(true) == true)
        {
            return;
        }
        
        if(PvpWorldCupManager.IsInSignUpTime() == false)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupNotOperator).mStrContent);
            return;
        }

        // 报名时自动配置（只有在报名界面）
        AutoDispose();

        SaveMyDeploy();
        PvpWorldCupMsg.SendUpdateTeamInfo();
        PlatformUtil.TrackEventWithLabel("WorldCup", "SignUp");
        // 报名时，处理保存的事情 后台添加数据
        PvpWorldCupMsg.SendCommMsg(PvpWorldCupMsgType.CG_WORLDCUP_SIGNUP);
    }

    /// <summary>
    /// Needs fresh data, activity time and an open group-stage activity. It reads the group-stage
    /// entry for this rival. When its battle flag equals WORLDCUP_BATTLE_COUNT, the locally held
    /// bought-battle count drops by one. The layout is saved and sent before ShowDeployUI.
    /// </summary>
    void OnClkGroupBtn(GameObject obj)
    {
        if(PvpWorldCupManager.IsDataOverTime(true) == true)
        {
            return;
        }

        if(PvpWorldCupManager.GetActivityTime() == true)
        {
            // 判断活动是否开启
            if(ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_WORLDCUPPRIMARY) == false)
            {
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupBatGroupEnd).mStrContent);
                return;
            }

            PvpWorldCupEnemyDataMsg rWorldCupData = PvpWorldCupManager.GetWorldCupData(WordlCupGameState.WORLDCUP_PRIMARY, mnGroup, muEnemyGUID);
            if (rWorldCupData.m_uBatFlag == (int)PvpWorldCupManager.WorldCupBatFlag.WORLDCUP_BATTLE_COUNT)
            {
                PvpWorldCupManager.Data.m_uBuyBatCount--;
            }

            // 开战的时候需要保存部署数据
            SaveMyDeploy();
            PvpWorldCupMsg.SendUpdateTeamInfo();

            PvpWorldCupManager.ShowDeployUI(ShowType.ePvp, mState, muEnemyGUID, mnGroup);
        }
        else
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupNotOpen).mStrContent);
        }
    }

    /// <summary>
    /// Shows the countdown and sets bUpdatBat so Update starts counting toward m_uBatCountDown.
    /// </summary>
    void BatTime()
    {
        mCountDownObj.SetActive(true);
        bUpdatBat = true;
        mCountDownLabel.gameObject.SetActive(true);
    }

    void OnClickCancelReady(GameObject obj)
    {
        if (PvpWorldCupManager.IsDataOverTime(true) == true)
        {
            return;
        }
        // 取消准备
        PvpWorldCupMsg.SendBatReady(mState, false);
    }

    /// <summary>
    /// The team is saved and sent before the ready request so the server holds the current layout.
    /// </summary>
    void OnClickReady(GameObject obj)
    {
        if (PvpWorldCupManager.IsDataOverTime(true) == true)
        {
            return;
        }
        // 准备  只是单纯的发消息然后只是等待界面
        SaveMyDeploy();
        PvpWorldCupMsg.SendUpdateTeamInfo();
        PvpWorldCupMsg.SendBatReady(mState, true);

    }

    /// <summary>
    /// Schedules the next enemy-state request two seconds later for any reply, so each reply keeps
    /// the chain going. State 0 stops any countdown, with a tip if one was running, shows the
    /// waiting UI and hides the rival. State 1 shows the rival each time. State 2 shows it only
    /// once.
    /// </summary>
    void CheckSendEnemyReady(byte nReady)
    {
        Invoke("SendEnemyReady", 2f);
        if (nReady == 0)
        {
            if(bUpdatBat == true)
            {
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupCancelReady).mStrContent);
            }
            bUpdatBat = false;
            mCountDownLabel.gameObject.SetActive(false);
            mCountDownObj.SetActive(false);
            mReadyUI.SetActive(true);
            HideOtherData();
        }
        else if (nReady == 1)
        {
            ShowEnemyReady();
        }
        else if(nReady == 2)
        {
            if(mbShowPvpEnmey == false)
            {
                mbShowPvpEnmey = true;
                ShowEnemyReady();
            }
        }
    }

    // 获取对手状态
    void SendEnemyReady()
    { 
        PvpWorldCupMsg.SendEnemyBatReady(mState, muEnemyGUID, mnGroup);
    }

    /// <summary>
    /// Swaps the buttons. If a countdown target is already known and the rival is ready, that
    /// target is copied into the rival data first, because ShowEnemyReady copies the rival's value
    /// back into the shared data.
    /// </summary>
    void OnWorldCupReadySucc(EventArgEx arg)
    {
        objReadyBtn.SetActive(false);
        objCancelReadyBtn.SetActive(true);
        if (PvpWorldCupManager.Data.m_uBatCountDown > 0)
        {
            PvpWorldCupEnemyDataMsg rData = PvpWorldCupManager.GetWorldCupData(mState, mnGroup, muEnemyGUID);
            if(rData == null)
            {
                return;
            }
            if(rData.m_nReady == 1)
            {
                rData.m_uBatCountDown = PvpWorldCupManager.Data.m_uBatCountDown;
                ShowEnemyReady();
            }
        }
    }

    /// <summary>
    /// Resets the buttons and the countdown, and closes the confirmation and this screen only when
    /// the cancel came from the exit flow.
    /// </summary>
    void OnWorldCupCancelReadSucc(EventArgEx arg)
    {
        objReadyBtn.SetActive(true);
        objCancelReadyBtn.SetActive(false);
        mCountDownObj.SetActive(false);
        bUpdatBat = false;
        mCountDownLabel.gameObject.SetActive(false);

        if (bExitReady == true)
        {
            UIMgr.GetInstence().HideUI(PathConfig.AgaigVerifyUIDir);
            UIMgr.GetInstence().HideUI(PathConfig.WorldCupDisposeUI); 
        }
    }

    void OnWorldCupEnemyReadyState(EventArgEx arg)
    {
        // The ready state is the first byte of the event argument: 0, 1 or 2 as handled in
        // CheckSendEnemyReady.
        Byte nReady = arg.Get<Byte>(0);
        CheckSendEnemyReady(nReady);
    }

    void OnWorldCupSignUp(EventArgEx arg)
    {
        objSignUp.SetActive(false);
        objSave.SetActive(true);

        CommonTip.PushMsg(STRDIC_TYPE.PvpWorldCupSignUpOk);
    }

    /// <summary>
    /// Shows the time left until the stage's activity ends, only while that activity is open. For
    /// example, an end time of 5000 and a server time of 4880 give 120 seconds, formatted by
    /// GetStrTimeBySecond. A negative value hides the label, but its text is still set.
    /// </summary>
    void ShowBatCountDown()
    {
        // 让倒计时
        if (mState >= WordlCupGameState.WORLDCUP_4 && mState < WordlCupGameState.WORLDCUP_GAMEEND)
        {
            // Maps the stage onto its activity type by offset. WORLDCUP_4 is ACTIVITY_WORLDCUP4E2, and
            // each later stage is the next type.
            int type = (int)ActivityType.ACTIVITY_WORLDCUP4E2 + (int)mState - (int)WordlCupGameState.WORLDCUP_4;
            if (ActivityOpenLogic.IsOpen(type) == true)
            {
                uint uiActiveSecs = ActivityOpenLogic.GetRecentlyEndTime(type);
                int iSpecsec = (int)(uiActiveSecs - Player.GetCurServerTime());
                if (iSpecsec < 0)
                {
                    mOverTimeLabel.gameObject.SetActive(false);
                }
                mOverTimeLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupBatCountDown).mStrContent + GameTool.GetStrTimeBySecond(iSpecsec);
            }
        }
    }

    // 报名界面一键配置
    void AutoDispose()
    {
        // 第一步先记录自己现阶段的配置状态
        Dictionary<int, int> disposeRecordDic = new Dictionary<int, int>();
        // Fills each empty slot (id -1) with an owned troop and leaves filled slots unchanged.
        // disposeRecordDic counts how often each id is already placed, so limits take in both
        // existing and new placements. A slot's position type depends on its index.
        int[] disposeIndexTypeArray = new int[mySlots.Length];
        for(int i = 0; i < mySlots.Length; ++i)
        { 
            disposeIndexTypeArray[i] = -1;
            if(mySlots[i].GetTroopID() != -1)
            {
                // 如果有配置
                if(disposeRecordDic.ContainsKey(mySlots[i].GetTroopID()))
                {
                    disposeRecordDic[mySlots[i].GetTroopID()]++;
                }
                else
                {
                    disposeRecordDic.Add(mySlots[i].GetTroopID(),1);
                }
            }
            else
            {
                // Indexes 0 to 2 give type 0, 3 to 5 give type 1, and 6 and above give type 2. For
                // example, slot 4 compares posWeight[1].
                int posignType = 0;
                // 如果这个位置没有配置；
                if(i < 3)
                {
                    posignType =  0;
                }
                else if(i < 6)
                {
                    posignType = 1;
                }
                else
                {
                    posignType = 2;
                }
                // 去从拥有的数据中匹配可以配置的数据1有位置的
                int disposeIndex = -1;
                // Scans 30 entries of m_nTroops and skips non-positive ids. A later id replaces
                // the candidate only if its posWeight for this position type is strictly higher.
                for(int j = 0; j < 30; ++j)
                {
                    int otherDisposeIndex = PvpWorldCupManager.Data.m_nTroops[j];
                    // 如果无此id则不必在下面验证了；
                    if(otherDisposeIndex <= 0)
                    {
                        continue;
                    }
                    // 如果此位置，拥有此船只，且到达上限则不再继续运行配置，保存当前数据
                    int cacheCalc = -1;
                    if(disposeIndex == -1)
                    {
                        disposeIndex = otherDisposeIndex;
                    }
                    else
                    {
                        ChildShipField rField = Table<ChildShipField>.GetField(disposeIndex);
                        ChildShipField rOtherField = Table<ChildShipField>.GetField(otherDisposeIndex);
                        if(rField.posWeight[posignType] < rOtherField.posWeight[posignType])
                        {
                            cacheCalc = disposeIndex;
                            disposeIndex = otherDisposeIndex;
                        }
                    }
                    if(disposeIndex != -1 && disposeRecordDic.ContainsKey(disposeIndex) == true)
                    {
                        PvpWorldCupTroopsField rOtherField = Table<PvpWorldCupTroopsField>.GetField(disposeIndex);
                        int nCurIdCount = disposeRecordDic[disposeIndex];
                        if(nCurIdCount >= rOtherField.mNum)
                        {
                            disposeIndex = cacheCalc;
                        }
                    }
                    
                }
                // Counting the chosen id right away makes later empty slots respect its limit.
                disposeIndexTypeArray[i] = disposeIndex;
                if(disposeIndex != -1)
                {                
                    if(disposeRecordDic.ContainsKey(disposeIndex) == true)
                    {
                        disposeRecordDic[disposeIndex]++;
                    }
                    else
                    {
                        disposeRecordDic.Add(disposeIndex, 1);
                    }
                }
            }
        }
        // 配置
        for(int i = 0; i < disposeIndexTypeArray.Length; ++i)
        {
            if(disposeIndexTypeArray[i] == -1)
            {
                continue;
            }
            mySlots[i].SetTroopID(disposeIndexTypeArray[i], false);
        }

        LoadRes();
    }

    /// <summary>
    /// Returns false when the screen is not open or has no component. Otherwise it returns whether
    /// my battle value has been calculated at least once.
    /// </summary>
    public static bool IsShowTip()
    {
        GameObject rObj = UIMgr.GetInstence().GetUIObject(PathConfig.WorldCupDisposeUI);
        if (rObj == null)
        {
            return false;
        }
        WorldCupDisposeUI rWorldCupDisposeUI = rObj.GetComponent<WorldCupDisposeUI>();
        if (rWorldCupDisposeUI == null)
        {
            return false;
        }
        return rWorldCupDisposeUI.IsShowSkillActiveTip();
    }

}
