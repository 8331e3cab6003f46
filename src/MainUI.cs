/*
 * Main-screen component that wires the feature buttons, shows or hides them by player level and
 * building table data, and keeps a time-limited activity button updated. Start registers the click
 * handlers and the OnLevelUp and OnItemChange events. It then records buttons already unlocked,
 * runs the level-based visibility pass and starts a 60-second refresh loop for the activity
 * button. mOpenFunMap remembers which buttons are already known as unlocked, so a button unlocked
 * later on level-up goes once into mNewOpenFunBtnList. PlayOpenFuncAnim consumes that list and
 * DestoryAnim removes the spawned animations. OnDestroy unregisters both events.
 */
using UnityEngine;
using System.Collections.Generic;
public class MainUI : MonoBehaviour
{
    public GameObject mAllianceBtn;
    public GameObject mTalentBtn;
    public GameObject mCommanderBtn;
    public GameObject mShipBtn;
    public GameObject mGemBtn;
    public GameObject mTroopLvUpBtn;
    public GameObject mEquipTowerBtn;
    public GameObject mDisposeBtn;
    public GameObject NavigetBtn;
    public GameObject mLockBtnAnim;
    /// <summary>
    /// Local Z offset given to each spawned unlock animation, which is parented to its button.
    /// </summary>
    public float mOpenFunAnimZ = -15.0f;
    /// <summary>
    /// Copied into NewFunHelp.DestoryTime on every spawned animation.
    /// </summary>
    public float mOpenFunAnimTime = 2.0f;
    public GameObject mTimeLimitBtn;
    public UILabel mTimeLimitCount;
    //所有存在的需要动画显示 解锁的功能
    List<GameObject> mNewOpenFunBtnList = new List<GameObject>();
    /// <summary>
    /// Keyed by GameObject.GetInstanceID(). An entry means the button is already known as unlocked,
    /// so later passes never add it to mNewOpenFunBtnList again.
    /// </summary>
    Dictionary<int, GameObject> mOpenFunMap = new Dictionary<int, GameObject>();
    /// <summary>
    /// Animation clones spawned by PlayOpenFuncAnim, kept until DestoryAnim destroys them and
    /// clears the list.
    /// </summary>
    List<GameObject> mAnminList = new List<GameObject>();
    void Start()
    {
        UIEventListener.Get(mAllianceBtn).onClick = OnClickAllianceBtn;
        UIEventListener.Get(mTalentBtn).onClick = OnClickTalentBtn;
        UIEventListener.Get(mCommanderBtn).onClick = OnClickCommanderBtn;
        UIEventListener.Get(mShipBtn).onClick = OnClickShipBtn;
        UIEventListener.Get(mGemBtn).onClick = OnClickGemBtn;
        UIEventListener.Get(mTroopLvUpBtn).onClick = OnClickTroopLvUpBtn;
        UIEventListener.Get(mEquipTowerBtn).onClick = OnClickEquipTowerBtn;
        UIEventListener.Get(mDisposeBtn).onClick = OnClickDisposeBtn;
        UIEventListener.Get(mTimeLimitBtn).onClick = OnClickTimeLimitBtn;
        EventMgr.RegisterEvent(EventEnum.OnLevelUp, OnLevelUp);
        EventMgr.RegisterEvent(EventEnum.OnItemChange, OnItemChange);

        // Order matters: InitOpenFun fills mOpenFunMap with buttons unlocked at the current level
        // before InitBtnImgByLvUp runs. Only buttons unlocked on a later level-up reach
        // mNewOpenFunBtnList. mLockBtnAnim is hidden because it is only cloned, and each clone is
        // activated explicitly.
        InitOpenFun();
        InitBtnImgByLvUp();
        InitTimeLimitBtn();
        mLockBtnAnim.SetActive(false);
    }


    void OnClickTimeLimitBtn(GameObject obj)
    {
        // Rechecks the open count at click time instead of relying on the button being visible.
        // With no open activity it shows a tip and hides the button until the next refresh.
        int openCount = TimeLimitActMainUI.IsOpenCount();
        if (openCount > 0)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.TimeLimitActUI);
        }
        else
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ActivityEnd));
            mTimeLimitBtn.SetActive(false);
        }
    }

    void OnDestroy()
    {
        // Removes the same handlers Start registered, so EventMgr holds no callbacks into a
        // destroyed component.
        EventMgr.UnRegisterEvent(EventEnum.OnLevelUp, OnLevelUp);
        EventMgr.UnRegisterEvent(EventEnum.OnItemChange, OnItemChange);
    }
    /// <summary>
    /// 联盟
    /// </summary>
    /// <param name="obj"></param>
    private void OnClickAllianceBtn(GameObject obj)
    {
        // When the alliance building exists, it refreshes alliance messages with argument 0,
        // clears BuildTrends and clears the build-up UI for that building GUID. No window is
        // opened here. Otherwise OnClikcBuildBtnTips pushes the tip, and its return value is
        // ignored.
        BuildingArchive build = HomeData.GetBuildByType(BuildType.BUILD_ALLIANCE);
        if (build != null)
        {
            AllianceMsg.UpdateAllianceMse(0);
            AllianceMsg.BuildTrends = false;
            BuildFinishUI_List.ClearBuildUpUI(build.m_uBuildGUID);
        }
        else
        {
            OnClikcBuildBtnTips(obj, BuildType.BUILD_ALLIANCE);
        }
    }

    /// <summary>
    /// 天赋
    /// </summary>
    /// <param name="obj"></param>
    void OnClickTalentBtn(GameObject obj)
    {
        // OnClikcBuildBtnTips returns true when the building is missing and a tip was shown, so
        // the window opens only for a built building.
        if (OnClikcBuildBtnTips(obj, BuildType.Build_Talent)) 
            return;
        UIMgr.GetInstence().ShowUI(PathConfig.TalentUIPath);
    }

    void OnClickCommanderBtn(GameObject obj)
    {
        // Once the building exists, it opens the recruit UI with argument 1 and clears the
        // commander blink flag.
        if (OnClikcBuildBtnTips(obj, BuildType.Commond))
            return;
            UIMgr.GetInstence().ShowUI(PathConfig.CommanderRecruitUI, new object[] { 1 });
            BlinkTipCollect.ToggleCommander = false;
    }

    /// <summary>
    /// 船厂
    /// </summary>
    /// <param name="obj"></param>
    void OnClickShipBtn(GameObject obj)
    {
        // Repeats the missing-building tip logic of OnClikcBuildBtnTips inline. When the building
        // exists, the state byte is 1 if it is busy with its function or with itself (both checked
        // with 0u) and 0 when idle. HomeUIBase.BuildGUID is set before ShowUI is called.
        BuildingArchive build = HomeData.GetBuildByType(BuildType.ShipFactory);
        if (build == null)
        {
            BulidField filed = HomeTabLogic.GetBuildTabByType(BuildType.ShipFactory);

            string strText = string.Empty;
            if (Player.PlayerBase.muLevel < filed.mPlayerLevel)
            {
                strText = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuildOpenByPlayerLv).mStrContent;
                strText = string.Format(strText, filed.mName, filed.mPlayerLevel);
            }
            else
            {
                strText = Table<StrDicField>.GetField((int)STRDIC_TYPE.NotBuild).mStrContent;
                strText = string.Format(strText, filed.mName);
            }
            CommonTip.PushMsg(strText);
        }
        else
        {
            byte state = (byte)0;//空闲
            if (HomeData.IsBuildFunBusy(build, 0u) || HomeData.IsBuildSelfBusy(build, 0u))
            {
                state = (byte)1;
            }
            HomeUIBase.BuildGUID = build.m_uBuildGUID;
            UIMgr.GetInstence().ShowUI(PathConfig.ShipFactoryUI, new object[] { state });
        }
    }
    /// <summary>
    /// 天工
    /// </summary>
    /// <param name="obj"></param>
    void OnClickGemBtn(GameObject obj)
    {
        // Mirrors OnClickShipBtn for the Build_Gem building and passes the same busy or idle state
        // byte to GemMainUI.
        BuildingArchive build = HomeData.GetBuildByType(BuildType.Build_Gem);
        if (build == null)
        {
            BulidField filed = HomeTabLogic.GetBuildTabByType(BuildType.Build_Gem);

            string strText = string.Empty;
            if (Player.PlayerBase.muLevel < filed.mPlayerLevel)
            {
                strText = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuildOpenByPlayerLv).mStrContent;
                strText = string.Format(strText, filed.mName, filed.mPlayerLevel);
            }
            else
            {
                strText = Table<StrDicField>.GetField((int)STRDIC_TYPE.NotBuild).mStrContent;
                strText = string.Format(strText, filed.mName);
            }
            CommonTip.PushMsg(strText);
        }
        else
        {
            byte state = (byte)0;//空闲
            if (HomeData.IsBuildFunBusy(build, 0u) || HomeData.IsBuildSelfBusy(build, 0u))
            {
                state = (byte)1;
            }
            HomeUIBase.BuildGUID = build.m_uBuildGUID;
            UIMgr.GetInstence().ShowUI(PathConfig.GemMainUI, new object[] { state});
        }
    }

    /// <summary>
    /// 军师研究院
    /// </summary>
    /// <param name="obj"></param>
    void OnClickTroopLvUpBtn(GameObject obj)
    {
        // Same missing-building tip as the other handlers. When the building exists, it only sets
        // HomeUIBase.BuildGUID and opens the technology UI, with no busy state.
        BuildingArchive build = HomeData.GetBuildByType(BuildType.TechCenter);
        if (build == null)
        {
            BulidField filed = HomeTabLogic.GetBuildTabByType(BuildType.TechCenter);

            string strText = string.Empty;
            if (Player.PlayerBase.muLevel < filed.mPlayerLevel)
            {
                strText = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuildOpenByPlayerLv).mStrContent;
                strText = string.Format(strText, filed.mName, filed.mPlayerLevel);
            }
            else
            {
                strText = Table<StrDicField>.GetField((int)STRDIC_TYPE.NotBuild).mStrContent;
                strText = string.Format(strText, filed.mName);
            }
            CommonTip.PushMsg(strText);
        }
        else
        {
            HomeUIBase.BuildGUID = build.m_uBuildGUID;
            UIMgr.GetInstence().ShowUI(PathConfig.TechnologyUI);
        }
    }


    /// <summary>
    /// 装备精炼
    /// </summary>
    /// <param name="obj"></param>
    void OnClickEquipTowerBtn(GameObject obj)
    {
        // Opens the equipment window only when the building exists; otherwise the tip has already
        // been shown.
        if (OnClikcBuildBtnTips(obj, BuildType.BUILD_Equip))
            return;
        UIMgr.GetInstence().ShowUI(PathConfig.EquipGradeUI);
    }

    void OnClickDisposeBtn(GameObject obj)
    {
        // Gated by player level against BattleDisposeOpenLv instead of by a building. For example,
        // at level 5 with a configured 10, the LevelOpenFunction text is formatted with 10, pushed
        // as a tip, and the method returns.
        if (Player.PlayerBase.muLevel < GameConfigField.GetValue(GameConfigKeys.BattleDisposeOpenLv))
        {
            string strText = string.Format(StrDicField.GetStr(STRDIC_TYPE.LevelOpenFunction),GameConfigField.GetValue(GameConfigKeys.BattleDisposeOpenLv));
            CommonTip.PushMsg(strText);
            return;
        }
        // Each click builds a new HomeUIDispose and hands it to BattleDelegate.BattleStart.
        HomeUIDispose homeUIDispose = new HomeUIDispose();
        BattleDelegate.BattleStart(homeUIDispose);
    }
    void OnLevelUp(EventArgEx arg)
    {
        // Refreshing visibility can queue newly unlocked buttons in mNewOpenFunBtnList. The
        // time-limit button is refreshed at once instead of waiting for the next 60-second tick.
        InitBtnImgByLvUp();
        InitTimeLimitBtnEx();
        // The NewFuncOpenField row is looked up using the new player level as its ID. Non-empty
        // tips raise bNewFuncOpen.
        string str = Table<NewFuncOpenField>.GetField((int)Player.PlayerBase.muLevel).strtips;
        if (str != string.Empty)
        {
            BlinkTipCollect.bNewFuncOpen = true;
        }
    }
    void OnItemChange(EventArgEx arg)
    {
        // Only sets the blink flags to true; this handler never clears them.
        if (TechCenterDelegate.GetCanUpTechCount() > 0)
        {
            BlinkTipCollect.ToggleTroop = true;
        }

        if (ShipInterface.CheckIsLevelUp(Player.MainShipGuid) ||
            ShipInterface.CheckIsUpGrade(Player.MainShipTabID))
        {
            BlinkTipCollect.ShipLvup = true;
        }
    }
    void InitBtnImgByBuild()
    {
        // Each call handles its own button, so their order has no effect.
        SetBtnImg(mCommanderBtn, BuildType.Commond);
        SetBtnImg(mShipBtn, BuildType.ShipFactory);     //编制/天工
        SetBtnImg(mTroopLvUpBtn, BuildType.TechCenter); //军师研究院
        SetBtnImg(mAllianceBtn, BuildType.BUILD_ALLIANCE);
        SetBtnImg(mTalentBtn, BuildType.Build_Talent);  //天赋与徽章 继续使用一个建筑
        SetBtnImg(mEquipTowerBtn, BuildType.BUILD_Equip); //装备精炼
        SetBtnImg(mGemBtn, BuildType.Build_Gem);        //和建筑船厂冲突，使用中立建筑作为接口
    }

    /// <summary>
    /// 暂定 1-开启0-封印
    /// </summary>
    void InitBtnImgByLvUp()
    {
        // Same rule as SetBtnImg: below the configured level the dispose button is hidden. The
        // first time it is seen unlocked, it goes into both mOpenFunMap and mNewOpenFunBtnList.
        if (Player.PlayerBase.muLevel < GameConfigField.GetValue(GameConfigKeys.BattleDisposeOpenLv))
        {
            mDisposeBtn.SetActive(false);
        }
        else
        {
            mDisposeBtn.SetActive(true);
            if (!mOpenFunMap.ContainsKey(mDisposeBtn.GetInstanceID()))
            {
                mOpenFunMap.Add(mDisposeBtn.GetInstanceID(), mDisposeBtn);
                mNewOpenFunBtnList.Add(mDisposeBtn);
            }
        }
        //传送门
        if (Player.PlayerBase.muLevel < 3)
        {
            // NavigetBtn may be unassigned, so both branches null-check it before toggling it at
            // player level 3.
            if (NavigetBtn != null)
            {
                NavigetBtn.SetActive(false);
            }
        }
        else
        {
            if (NavigetBtn != null)
            { 
                NavigetBtn.SetActive(true);
                if (!mOpenFunMap.ContainsKey(mDisposeBtn.GetInstanceID()))
                {
                    mOpenFunMap.Add(mDisposeBtn.GetInstanceID(), mDisposeBtn);
                }
            }
        }
        // Building-based buttons are handled last, through SetBtnImg.
        InitBtnImgByBuild();
    }

    void SetBtnImg(GameObject obj, BuildType type)
    {
        // For example, with mPlayerLevel 8, a level-7 player has the button hidden. At level 8 it
        // is shown, and if its instance ID is not yet in mOpenFunMap it is added to the map and
        // the list once. Later calls find the key and add nothing.
        BulidField filed = HomeTabLogic.GetBuildTabByType(type);
        if (filed.mPlayerLevel > Player.PlayerBase.muLevel)
        {
            obj.SetActive(false);
        }
        else
        {
            obj.SetActive(true);
            if (!mOpenFunMap.ContainsKey(obj.GetInstanceID()))
            {
                mOpenFunMap.Add(obj.GetInstanceID(), obj);
                mNewOpenFunBtnList.Add(obj);
            }
        }
    }
    void BtnImg(GameObject obj, UIAtlas atlas, string[] str)
    {
        // str[0] becomes the target and normal sprite, and str[1] the pressed, hover and disabled
        // sprite, so str needs at least two entries.
        UIImageButton imgbtn = obj.GetComponent<UIImageButton>();
        imgbtn.target.spriteName = str[0];
        imgbtn.target.atlas = atlas;
        imgbtn.normalSprite = str[0];
        imgbtn.pressedSprite = str[1];
        imgbtn.hoverSprite = str[1];
        imgbtn.disabledSprite = str[1];
    }

    /// <summary>
    /// 点击建筑弹出提示
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    bool OnClikcBuildBtnTips(GameObject obj, BuildType type)
    {
        // Returns true after pushing a tip when no building of this type exists. If the player
        // level is below the table level, the tip is BuildOpenByPlayerLv formatted with the name
        // and level; otherwise it is NotBuild formatted with the name. Returns false when the
        // building exists, leaving the caller to open its window.
        BuildingArchive build = HomeData.GetBuildByType(type);
        if(build == null)
        {
            BulidField filed = HomeTabLogic.GetBuildTabByType(type);

            string strText = string.Empty;
            if (Player.PlayerBase.muLevel < filed.mPlayerLevel)
            {
                strText = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuildOpenByPlayerLv).mStrContent;
                strText = string.Format(strText, filed.mName, filed.mPlayerLevel);
            }
            else
            {
                strText = Table<StrDicField>.GetField((int)STRDIC_TYPE.NotBuild).mStrContent;
                strText = string.Format(strText, filed.mName);
            }
            CommonTip.PushMsg(strText);
            return true;
        }
        return false;
    }

    void PlayOpenFuncAnim(TweenPosition tw)
    {
        // Only a button still in mNewOpenFunBtnList gets an animation. Removing it from the list
        // afterwards means each button plays the unlock animation once.
        if(IsNewOpenBtnObj(tw.gameObject))
        { 
            // The clone is parented to the button and placed at its origin with Z offset
            // mOpenFunAnimZ, with no rotation and unit scale.
            GameObject anim = Instantiate(mLockBtnAnim) as GameObject;
            anim.transform.parent = tw.gameObject.transform;
            anim.transform.localPosition = new Vector3(0, 0, mOpenFunAnimZ);
            anim.transform.localRotation = Quaternion.Euler(Vector3.zero);
            anim.transform.localScale = Vector3.one;
            NewFunHelp hp = anim.GetComponent<NewFunHelp>();
            hp.DestoryTime = mOpenFunAnimTime;
            anim.SetActive(true);
            mNewOpenFunBtnList.Remove(tw.gameObject);
            mAnminList.Add(anim);
        }
    }
    void InitOpenFunMap(BuildType type, GameObject obj)
    {
        BulidField filed = HomeTabLogic.GetBuildTabByType(type);
        // Records the button as already unlocked without queuing an animation. The <= test is the
        // exact complement of SetBtnImg's hide test (>), so both agree on the unlock level.
        if (filed.mPlayerLevel <= Player.PlayerBase.muLevel)
        {
            if (!mOpenFunMap.ContainsKey(obj.GetInstanceID()))
            {
                mOpenFunMap.Add(obj.GetInstanceID(), obj);
            }
        }
    }
    void InitOpenFun()
    {
        InitOpenFunMap(BuildType.BUILD_ALLIANCE, mAllianceBtn);
        InitOpenFunMap(BuildType.Build_Talent, mTalentBtn);
        InitOpenFunMap(BuildType.Commond, mCommanderBtn);
        InitOpenFunMap(BuildType.ShipFactory, mShipBtn);
        InitOpenFunMap(BuildType.Build_Gem, mGemBtn);
        InitOpenFunMap(BuildType.TechCenter, mTroopLvUpBtn);
        InitOpenFunMap(BuildType.BUILD_Equip, mEquipTowerBtn);
        if (Player.PlayerBase.muLevel >= GameConfigField.GetValue(GameConfigKeys.BattleDisposeOpenLv))
        {
            if (!mOpenFunMap.ContainsKey(mDisposeBtn.GetInstanceID()))
            {
                mOpenFunMap.Add(mDisposeBtn.GetInstanceID(), mDisposeBtn);
            }
        }
        if (null != NavigetBtn && Player.PlayerBase.muLevel >= 3)
        {
            if (!mOpenFunMap.ContainsKey(mDisposeBtn.GetInstanceID()))
            {
                mOpenFunMap.Add(mDisposeBtn.GetInstanceID(), mDisposeBtn);
            }
        }
    }
    void InitTimeLimitBtn()
    {
        InitTimeLimitBtnEx();

        // Reschedules itself by name every 60 seconds, so the refresh repeats for as long as the
        // component is enabled. The string must match the method name.
        Invoke("InitTimeLimitBtn", 60);
    }

    void InitTimeLimitBtnEx()
    {
        int openCount = TimeLimitActMainUI.IsOpenCount();
        // Shows the button only while at least one activity is open, and the label shows that
        // count.
        mTimeLimitBtn.SetActive(openCount > 0 ? true: false);
        mTimeLimitCount.text = openCount.ToString();
    }
    bool IsNewOpenBtnObj(GameObject obj)
    {
        // Compares by reference, so membership depends on the exact button object.
        foreach (GameObject tmp in mNewOpenFunBtnList)
        {
            if (tmp == obj)
                return true;
        }
        return false;
    }
    public void DestoryAnim()
    {
        if (mAnminList.Count <= 0)
            return;
        for (int i = 0; i < mAnminList.Count; i++)
        {
            // Clones already destroyed elsewhere compare equal to null in Unity and are skipped.
            // The list is cleared either way.
            if (null != mAnminList[i])
            { 
                GameObject.Destroy(mAnminList[i]);
            }
        }
        mAnminList.Clear();
    }
}
