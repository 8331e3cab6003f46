/*
 * Keeps a floating info label over every deployed star and monster in the navigation scene and
 * tints each label by object type or monster strength. Start loads the label prefab from an asset
 * bundle, then Init builds one StarInfoWidget per entry in SpaceFlight.DeployDic. Four collections
 * stay in step: the target transforms, the label transforms, the widgets, and a map from deploy ID
 * to their shared index. Update moves the labels each frame, and a repeating invoke recolors them.
 * Event handlers add, rebind, show or hide labels, clear them all on entering a fuben, and pause
 * recoloring while the battle dispose view is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NavigateInfoPanel : MonoBehaviour
{

    /// <summary>
    /// Set to Camera.main in Init and used by ConvertPoint to project targets; it must be set
    /// before the first UpdateUILabels that has a target.
    /// </summary>
    private Camera mNavigateCamera;
    public string starInfoPrefabDir = Game.LanguageText + "/UI/Component/StarInfoWidget/StarInfoWidget";
    private GameObject mStarInfoPrefab;

    public Vector3 starInfoOffset = Vector3.zero;//属性面板偏移

    public string starInfoBundleDir = "";

    public Color starColor = Color.yellow;
    public Color fubenColor = Color.cyan;
    public Color orestarColor = Color.magenta;
    public Color mainstarColor = Color.green;

    public Color worldbossColor = Color.red;
    public Color endlessJewColor = Color.yellow;
    public Color allianceStarColor = Color.black;
    public Color spacePvpColor = Color.red;

    /// <summary>
    /// Parallel to colorLevels: CompareBattleForce returns colors[i] for the matched level i, so
    /// colors needs at least as many entries as colorLevels and at least one.
    /// </summary>
    public Color[] colors;
    public int[] colorLevels;
    /// <summary>
    /// Interval in seconds passed to InvokeRepeating for UpdateUIColor; it is read only once, in
    /// Start.
    /// </summary>
    public float colorUpdateRate = 1f;
    private List<WWW> wwwList = new List<WWW>();

    private List<Transform> mTargets = new List<Transform>();
    private List<Transform> mUITransList = new List<Transform>();
    private List<StarInfoWidget> mStarInfoList = new List<StarInfoWidget>();
    /// <summary>
    /// Maps a deploy ID to the index shared by mTargets, mUITransList and mStarInfoList, so all
    /// four must be added to and cleared together.
    /// </summary>
    private Dictionary<int, int> mIndexDic = new Dictionary<int, int>();

    /// <summary>
    /// Cleared by OnBattleDisposeOpen and set again by OnBattleDisposeClose; while false, both
    /// color update methods return at once.
    /// </summary>
    private bool mUpdateColor = true;

    /// <summary>
    /// Holds the enabled instance for the static Show and Hide, which do nothing while it is null.
    /// </summary>
    private static NavigateInfoPanel mSelf = null;

    /// <summary>
    /// The home star's widget and its deploy row, kept so ChangeNameSucess can relabel the widget
    /// after a rename.
    /// </summary>
    private StarInfoWidget mMyHome;
    private MapDeployField mMyHomeDeploy;
    /// <summary>
    /// Set only while Init runs, so a nested Init call returns without clearing the lists that the
    /// outer loop is filling.
    /// </summary>
    private bool initLock;

    /// <summary>
    /// The prefab must be loaded before Init, because AddStarInfo instantiates it.
    /// SpaceFlight.UIReady comes only after the widgets exist, and recoloring begins last.
    /// </summary>
    IEnumerator Start()
    {
        AssetLoader al = new AssetLoader();
        yield return StartCoroutine(al.Load(Game.LanguageText + "/" + starInfoBundleDir));
        mStarInfoPrefab = al.obj as GameObject;

        Resources.UnloadUnusedAssets();

        Init();

        SpaceFlight.UIReady();

        InvokeRepeating("UpdateUIColor", 0, colorUpdateRate);
    }

    void Update()
    {
        UpdateUILabels();
    }

    /// <summary>
    /// Recolors one widget with the same rules as UpdateUIColor; the Add methods use it so that a
    /// new label is tinted at once, without waiting for the next interval.
    /// </summary>
    private void UpdateSingleUIColor(StarInfoWidget mStarInfo, Transform mTarget)
    {
        if (!mUpdateColor)
            return;
        if (mTarget != null && mTarget.gameObject.activeSelf)
        {
            if (mStarInfo.mIsMonster)
            {
                // Inside a fuben a monster label is forced active, even right after AddMonsterInfo
                // has deactivated it.
                if (FubenMgr.IsPlayerInFuben())
                {
                    mStarInfo.gameObject.SetActive(true);
                }

                // Only shown monster labels are tinted. Source 0 makes the comparison use the
                // monster's raw battle force.
                if (mStarInfo.IsShow)
                {
                    int inBattleForce = mStarInfo.monsterBattleForce;
                    Color curColor = CompareBattleForce(0, inBattleForce);
                    mStarInfo.SetColor(curColor);
                }
            }
            else
            {
                // Deploy types with no case here keep whatever color the widget already has.
                DEPLOY_TYPE deployType = (DEPLOY_TYPE)mStarInfo.mDeployType;
                switch (deployType)
                {
                    case DEPLOY_TYPE.STAR:  // 一般的太阳目标
                        mStarInfo.SetColor(starColor);
                        break;
                    case DEPLOY_TYPE.HOME:  // 主基地
                        mStarInfo.SetColor(mainstarColor);
                        break;
                    // 副本
                    case DEPLOY_TYPE.ENTRANCE:
                    case DEPLOY_TYPE.EndlessMarch:
                    case DEPLOY_TYPE.PvpFuben:
                    case DEPLOY_TYPE.AllianceFuben:
                        mStarInfo.SetColor(fubenColor);
                        break;
                    case DEPLOY_TYPE.MINING:  // 矿星
                        mStarInfo.SetColor(orestarColor);
                        break;
                    case DEPLOY_TYPE.WORLDBOSS:  // 世界boss
                        mStarInfo.SetColor(worldbossColor);
                        break;
                    case DEPLOY_TYPE.AwardBox:  // 无止境宝箱
                        mStarInfo.SetColor(endlessJewColor);
                        break;
                    case DEPLOY_TYPE.AllianceStar://联盟星球
                        mStarInfo.SetColor(allianceStarColor);
                        break;
                    case DEPLOY_TYPE.SPACE_PVP: //太空决斗
                        mStarInfo.SetColor(spacePvpColor); 
                        break;
                }
            }
        }
    }

    private void UpdateUIColor()
    {
        if (!mUpdateColor)
            return;
        // Loops over the label count and indexes the other lists with the same i, which relies on
        // all of them being the same length.
        for (int i = 0; i < mUITransList.Count; i++)
        {
            if (mTargets[i] != null && mTargets[i].gameObject.activeSelf)
            {
                if (mStarInfoList[i].mIsMonster)
                {
                    if (FubenMgr.IsPlayerInFuben())
                    {
                        mStarInfoList[i].gameObject.SetActive(true);
                    }

                    //如果目前是显示状态
                    if (mStarInfoList[i].IsShow)
                    {
                        int inBattleForce = mStarInfoList[i].monsterBattleForce;
                        Color curColor = CompareBattleForce(0, inBattleForce);
                        mStarInfoList[i].SetColor(curColor);
                    }
                }
                else
                {
                    if (mStarInfoList[i].mDeployType == (int)DEPLOY_TYPE.STAR)  // 一般的太阳目标
                    {
                        mStarInfoList[i].SetColor(starColor);
                    }
                    else if (mStarInfoList[i].mDeployType == (int)DEPLOY_TYPE.HOME)  // 主基地
                    {
                        mStarInfoList[i].SetColor(mainstarColor);
                    }
                    else if (mStarInfoList[i].mDeployType == (int)DEPLOY_TYPE.ENTRANCE || mStarInfoList[i].mDeployType == (int)DEPLOY_TYPE.EndlessMarch || mStarInfoList[i].mDeployType == (int)DEPLOY_TYPE.PvpFuben || mStarInfoList[i].mDeployType == (int)DEPLOY_TYPE.AllianceFuben)
                    {
                        mStarInfoList[i].SetColor(fubenColor);
                    }
                    else if (mStarInfoList[i].mDeployType == (int)DEPLOY_TYPE.MINING)  // 矿星
                    {
                        mStarInfoList[i].SetColor(orestarColor);
                    }
                    else if (mStarInfoList[i].mDeployType == (int)DEPLOY_TYPE.WORLDBOSS)  // 世界boss
                    {
                        mStarInfoList[i].SetColor(worldbossColor);
                    }
                    else if (mStarInfoList[i].mDeployType == (int)DEPLOY_TYPE.AwardBox)  // 无止境宝箱
                    {
                        mStarInfoList[i].SetColor(endlessJewColor);
                    }
                    else if (mStarInfoList[i].mDeployType == (int)DEPLOY_TYPE.SPACE_PVP)  // 太空决斗
                    {
                        mStarInfoList[i].SetColor(spacePvpColor); 
                    }
                    else if (mStarInfoList[i].mDeployType == (int)DEPLOY_TYPE.AllianceStar)  // 联盟星
                    {
                        mStarInfoList[i].SetColor(allianceStarColor); 
                    }
                }
            }
        }
    }

    /// <summary>
    /// These handlers are registered in Awake and removed in OnDestroy, so they work while the
    /// panel is disabled; the stage and map events in RegisterEvents run only while it is enabled.
    /// </summary>
    void Awake()
    {
        EventMgr.RegisterEvent(EventEnum.OnBattleDisposeOpen, OnBattleDisposeOpen);
        EventMgr.RegisterEvent(EventEnum.OnBattleDisposeClose, OnBattleDisposeClose);
        EventMgr.RegisterEvent(EventEnum.OnMonsterObjActiveChg, OnMonsterObjActiveChg);
        EventMgr.RegisterEvent(EventEnum.ChangeNameSucess, ChangeNameSucess);
    }

    void OnDestroy()
    {
        CancelInvoke();
        EventMgr.UnRegisterEvent(EventEnum.OnBattleDisposeOpen, OnBattleDisposeOpen);
        EventMgr.UnRegisterEvent(EventEnum.OnBattleDisposeClose, OnBattleDisposeClose);
        EventMgr.UnRegisterEvent(EventEnum.OnMonsterObjActiveChg, OnMonsterObjActiveChg);
        EventMgr.UnRegisterEvent(EventEnum.ChangeNameSucess, ChangeNameSucess);
    }

    private void OnBattleDisposeOpen(EventArgEx arg)
    {
        mUpdateColor = false;
    }

    private void OnBattleDisposeClose(EventArgEx arg)
    {
        mUpdateColor = true;
    }

    void OnEnable()
    {
        mSelf = this;
        RegisterEvents();
    }

    void OnDisable()
    {
        mSelf = null;
        UnRegisterEvents();
    }

    private void OnStageReady(EventArgEx arg)
    {
        Init();
    }

    /// <summary>
    /// Argument 0 is a bool telling whether the new map is a fuben; entering one destroys every
    /// label.
    /// </summary>
    private void OnChangeMapRec(EventArgEx arg)
    {
        bool isInFuben = (bool)arg.Get(0);
        if (isInFuben)
        {
            Clear();
        }
    }

    #region 界面表现

    public TweenAlpha selfAlpha;

    /// <summary>
    /// Setting from and to before Reset makes the tween restart at the start value rather than
    /// continue from where it stopped.
    /// </summary>
    private void FadeIn()
    {
        selfAlpha.from = 0f;
        selfAlpha.to = 1f;
        selfAlpha.Reset();
        selfAlpha.Play(true);
    }

    private void FadeOut()
    {
        selfAlpha.from = 1f;
        selfAlpha.to = 0f;
        selfAlpha.Reset();
        selfAlpha.Play(true);
    }

    #endregion

    #region 战斗界面专属接口

    /// <summary>
    /// Builds a copy of Player.Team whose empty non-main-ship slots are filled from troop IDs saved
    /// per slot in PlayerPrefs for the current commander. A saved troop is used only if its archive
    /// exists and the team holds fewer of it than the archive's muTroopsNum. Slots that already
    /// hold a troop are not changed.
    /// </summary>
    PlayerTeamData UpdateTeam()
    {
        long curGuid = Player.CurCommanderGUID;
        uint[] BattleTroops = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM];
        for (int i = 0; i < BattleTroops.Length; i++)
        {
            // A missing key reads as 0, which the fill loop skips like an empty slot; negative
            // values become the uint.MaxValue empty marker.
            int val = PlayerPrefs.GetInt("BattleTroops" + i + curGuid.ToString());
            if (val >= 0)
            {
                BattleTroops[i] = (uint)val;
            }
            else
            {
                BattleTroops[i] = uint.MaxValue;
            }
        }

        PlayerTeamData oldTeamData = Player.Team;
        Dictionary<uint, int> troopDic = new Dictionary<uint, int>();
        // Counts how many slots already hold each troop ID, leaving out the main ship slot and
        // empty slots, so the capacity check below starts from the existing team.
        for (int i = 0; i < oldTeamData.Troop.Length; i++)
        {
            if (i == oldTeamData.mMainShipIndex)
                continue;
            uint troopID = oldTeamData.Troop[i];
            if (troopID == uint.MaxValue)
                continue;
            if (troopDic.ContainsKey(troopID))
            {
                troopDic[troopID]++;
            }
            else
            {
                troopDic.Add(troopID, 1);
            }
        }

        PlayerTeamData newTeamData = new PlayerTeamData();
        oldTeamData.CopyTo(newTeamData);
        // Indexes BattleTroops with the team's slot index, so Troop.Length must not exceed
        // MAX_PLAYER_FIGHTING_NUM.
        for (int i = 0; i < newTeamData.Troop.Length; i++)
        {
            if (i == newTeamData.mMainShipIndex)
                continue;
            uint tempID = newTeamData.Troop[i];
            if (tempID != uint.MaxValue)
                continue;
            uint btTroop = BattleTroops[i];
            if (btTroop == uint.MaxValue || btTroop == 0)
                continue;

            if (troopDic.ContainsKey(btTroop))
            {
                TroopsArchive archive = TroopInterface.GetTroopByTabID(btTroop);
                if (archive == null)
                    continue;
                uint capcity = archive.muTroopsNum;
                // Example: troop 7 has capacity 2 and the team already holds one. The first empty
                // slot that wants 7 gets it and the count becomes 2; a later slot asking for 7 is
                // skipped.
                if (troopDic[btTroop] >= capcity)
                    continue;
                newTeamData.Troop[i] = btTroop;
                troopDic[btTroop]++;
            }
            else
            {
                // The first copy of a troop not yet on the team is placed without a capacity
                // check; the check applies from the second copy on.
                TroopsArchive archive = TroopInterface.GetTroopByTabID(btTroop);
                if (archive == null)
                    continue;
                newTeamData.Troop[i] = btTroop;
                troopDic.Add(btTroop, 1);
            }
        }
        return newTeamData;
    }

    #endregion

    #region 探索界面专属接口

    /// <summary>
    /// Rebuilds all labels from SpaceFlight.DeployDic. The Clear call makes a repeated Init, such
    /// as one on OnStageReady, replace labels instead of adding a second set. Init also replays the
    /// fade tween in whatever direction it was last set to.
    /// </summary>
    public void Init()
    {
        if (!initLock)
        {
            initLock = true;
            Clear();
            selfAlpha.Reset();
            selfAlpha.Play(true);
            mNavigateCamera = Camera.main;
            foreach (KeyValuePair<uint, GameObject> kvp in SpaceFlight.DeployDic)
            {
                GameObject itemRes = kvp.Value;
                if (itemRes == null)
                    continue;
                // Objects with a Star component use its StarID; every other object is treated as a
                // monster and uses its MonsterAI deployID.
                Star star = itemRes.GetComponent<Star>();
                if (star != null)
                {
                    AddSpaceObjWidget(star.StarID, itemRes.transform);
                }
                else
                {
                    MonsterAI ai = itemRes.GetComponent<MonsterAI>();
                    AddSpaceObjWidget(ai.deployID, itemRes.transform);
                }
            }

            initLock = false;
        }
    }

    public void AddSpaceObjWidget(int deployID, Transform trans)
    {
        MapDeployField mdf = Table<MapDeployField>.GetField(deployID);
        // Static monsters, space PvP opponents and endless march entries get monster labels; every
        // other deploy type gets a star label.
        if (mdf.DeployType == (int)DEPLOY_TYPE.STATIC_MONSTER || mdf.DeployType == (int)DEPLOY_TYPE.SPACE_PVP || mdf.DeployType == (int)DEPLOY_TYPE.EndlessMarch)
        {
            AddMonsterInfo(mdf, trans);
        }
        else
        {
            AddStarInfo(mdf, trans);
        }
    }

    /// <summary>
    /// Points an existing label at a new transform, for example a monster object that has been
    /// recreated. It returns false, and changes nothing, if the ID has no label.
    /// </summary>
    public bool ResetSpaceObjWidget(int deployID, Transform trans)
    {
        if (!mIndexDic.ContainsKey(deployID))
            return false;
        int index = mIndexDic[deployID];
        mTargets[index] = trans;
        return true;
    }

    /// <summary>
    /// Destroys the label objects and empties all four collections together, keeping them in step.
    /// </summary>
    public void Clear()
    {
        foreach (Transform trans in mUITransList)
        {
            if (trans != null)
                GameObject.Destroy(trans.gameObject);
        }

        mTargets.Clear();
        mUITransList.Clear();
        mStarInfoList.Clear();
        mIndexDic.Clear();
        foreach (WWW www in wwwList)
        {
            www.assetBundle.Unload(false);
        }
        wwwList.Clear();
    }

    /// <summary>
    /// IsShow is set together with the active state because the color updates tint monster labels
    /// only when IsShow is true. Unknown IDs are ignored.
    /// </summary>
    public void HideTargetUI(uint dpID)
    {
        if (mIndexDic.ContainsKey((int)dpID))
        {
            mStarInfoList[mIndexDic[(int)dpID]].IsShow = false;
            mStarInfoList[mIndexDic[(int)dpID]].gameObject.SetActive(false);
        }
    }

    public void ShowTargetUI(uint dpID)
    {
        if (mIndexDic.ContainsKey((int)dpID))
        {
            mStarInfoList[mIndexDic[(int)dpID]].IsShow = true;
            mStarInfoList[mIndexDic[(int)dpID]].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Runs every frame, so labels follow moving targets. A label whose target is null or inactive
    /// is hidden, and it is placed at the offset from the origin.
    /// </summary>
    private void UpdateUILabels()
    {
        for (int i = 0; i < mUITransList.Count; i++)
        {
            Vector3 UIPos = Vector3.zero;
            if (mTargets[i] != null)
            {
                UIPos = ConvertPoint(mTargets[i].position);
            }
            // The z value is fixed at 100, replacing the viewport depth that ConvertPoint returns.
            mUITransList[i].localPosition = new Vector3(UIPos.x, UIPos.y, 100) + starInfoOffset;
            if (mTargets[i] == null || !mTargets[i].gameObject.activeSelf)
            {
                mStarInfoList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A null argument is accepted; AddStarInfo calls this directly for the home star. It does
    /// nothing until a home widget has been created.
    /// </summary>
    void ChangeNameSucess(EventArgEx arg)
    {
        if (mMyHome == null || mMyHomeDeploy == null)
            return;
        // When the reset-name flag is 1, the label shows the player's name above the deploy name;
        // otherwise it shows only the deploy name.
        if (Player.PlayerBase.m_bResetName == 1)
        {
            mMyHome.SetWidgetInfo(Player.PlayerBase.mszName + "\n" + mMyHomeDeploy.DeployName, null, string.Empty);
        }
        else
        {
            mMyHome.SetWidgetInfo(mMyHomeDeploy.DeployName, null, string.Empty);
        }
    }

    /// <summary>
    /// Creates a label under this panel with its local transform reset, labels it by deploy type,
    /// adds it to the four collections, tints it, and then hides it until ShowTargetUI is called
    /// for its ID.
    /// </summary>
    private void AddStarInfo(MapDeployField mdf, Transform trans)
    {
        GameObject item = Instantiate(mStarInfoPrefab) as GameObject;

        Transform mInfoTrans = item.GetComponent<Transform>();
        StarInfoWidget mStarInfo = item.GetComponent<StarInfoWidget>();

        mInfoTrans.parent = transform;
        mInfoTrans.localScale = Vector3.one;
        mInfoTrans.localPosition = Vector3.zero;
        mInfoTrans.localRotation = Quaternion.Euler(0, 0, 0);

        if (mdf.DeployType == (int)DEPLOY_TYPE.HOME)
        {
            mMyHome = mStarInfo;
            mMyHomeDeploy = mdf;
            ChangeNameSucess(null);
        }
        else if (mdf.DeployType == (int)DEPLOY_TYPE.MINING)
        {
            // A mining star that the player has captured shows its name inside the MiningStarInfo
            // format string.
            bool isCapture = CheckMining(mdf);
            if (isCapture)
            {
                string labelString = string.Format(StrDicField.GetStr(STRDIC_TYPE.MiningStarInfo), mdf.DeployName);
                mStarInfo.SetWidgetInfo(labelString, null, string.Empty);
            }
            else
            {
                mStarInfo.SetWidgetInfo(mdf.DeployName, null, string.Empty);
            }
        }
        else
        {
            mStarInfo.SetWidgetInfo(mdf.DeployName, null, string.Empty);
        }
        mStarInfo.mIsMonster = false;
        mStarInfo.mDeployType = mdf.DeployType;

        mTargets.Add(trans);
        mUITransList.Add(mInfoTrans);
        mStarInfoList.Add(mStarInfo);
        // The index is the map's count before the add, which matches the position just appended to
        // each list. Dictionary.Add throws on a duplicate ID, so callers must check mIndexDic or
        // Clear first.
        mIndexDic.Add(mdf.ID, mIndexDic.Count);

        UpdateSingleUIColor(mStarInfo, trans);

        HideTargetUI((uint)mdf.ID);
    }

    /// <summary>
    /// Builds a monster label like AddStarInfo, but returns without doing anything if the prefab
    /// has not loaded yet, and sets the text and battle force by deploy type.
    /// </summary>
    private void AddMonsterInfo(MapDeployField mdf, Transform trans)
    {
        if (mStarInfoPrefab == null)
            return;

        GameObject item = Instantiate(mStarInfoPrefab) as GameObject;

        Transform mInfoTrans = item.GetComponent<Transform>();
        StarInfoWidget mStarInfo = item.GetComponent<StarInfoWidget>();

        mInfoTrans.parent = transform;
        mInfoTrans.localScale = Vector3.one;
        mInfoTrans.localPosition = Vector3.zero;
        mInfoTrans.localRotation = Quaternion.Euler(0, 0, 0);

        // The endless archive is used first; otherwise the PvP fuben defend archive is used. If
        // neither mode is active, the label keeps the prefab's text and battle force.
        if (mdf.DeployType == (int)DEPLOY_TYPE.EndlessMarch)
        { //无尽深渊
            if (Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch())
            {
                EndlessArchive archive = Singleton<EndlessMarchMgr>.Instance().GetEndlessArchive();
                mStarInfo.SetWidgetInfo(archive.mSimpleArenaData.mszName + " " + StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + ":" + archive.mSimpleArenaData.mLevel, null, string.Empty);
                mStarInfo.monsterBattleForce = (int)archive.mSimpleArenaData.mBattleValue;
            }
            else if (Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend())
            {//巅峰冠军战
                PvpFubenArchive archive = Singleton<PvpFubenMgr>.Instance().GetPvpArchive();
                mStarInfo.SetWidgetInfo(archive.mArena.mszName + " " + StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + ":" + archive.mArena.mLevel, null, string.Empty);
                mStarInfo.monsterBattleForce = (int)archive.mArena.mBattleValue;
            }
        }
        else if (mdf.DeployType == (int)DEPLOY_TYPE.SPACE_PVP)
        {
            SpacePVPSimpleData sdata = SpacePVPMgr.Instance.GetSimplePlayerByDeployID((uint)mdf.ID);
            mStarInfo.SetWidgetInfo(string.Format(StrDicField.GetStr(STRDIC_TYPE.SpacePvpPlayerLabelFormat), sdata.m_szName, sdata.m_Level.ToString()), null, string.Empty);
        }
        else
        {
            mStarInfo.SetWidgetInfo(mdf.DeployName, null, string.Empty);
            mStarInfo.monsterBattleForce = CalculateMonsterBattleForce(mdf.ID);
        }

        mStarInfo.mIsMonster = true;

        mTargets.Add(trans);
        mUITransList.Add(mInfoTrans);
        mStarInfoList.Add(mStarInfo);
        mIndexDic.Add(mdf.ID, mIndexDic.Count);

        // Deactivated before the color update, so outside a fuben the label starts hidden until
        // ShowTargetUI or OnMonsterObjActiveChg shows it.
        item.SetActive(false);

        UpdateSingleUIColor(mStarInfo, trans);
    }

    /// <summary>
    /// WorldToViewportPoint returns 0 to 1 from the bottom-left corner. Y is scaled to the UI
    /// height, and x to Game.UIScreen.y / Screen.height * Screen.width, which is the UI height
    /// stretched by the screen's width-to-height ratio.
    /// </summary>
    private Vector3 ConvertPoint(Vector3 vec3D)
    {
        Vector3 vec2D = mNavigateCamera.WorldToViewportPoint(vec3D); //顺序是 左下-右上
        vec2D.y *= Game.UIScreen.y;
        vec2D.x *= Game.UIScreen.y / Screen.height * Screen.width;
        return vec2D;
    }

    /// <summary>
    /// Returns the color of the first level that the difference does not exceed, or the last color
    /// if it is above every level. Example: levels {1000, 5000, 10000} with a difference of 3000
    /// give colors[1], and 20000 gives colors[2]. An empty level array gives colors[0].
    /// </summary>
    private Color CompareBattleForce(int source, int compare)
    {
        int colorIndex = 0;
        int delt = compare - source;
        for (int i = 0; i < colorLevels.Length; i++)
        {
            if (delt <= colorLevels[i])
            {
                colorIndex = i;
                break;
            }
            else if (i == colorLevels.Length - 1 && delt >= colorLevels[colorLevels.Length - 1])
            {
                colorIndex = colorLevels.Length - 1;
                break;
            }
        }
        return colors[colorIndex];
    }

    /// <summary>
    /// Sums the battle force of every positive monster ID in the deploy's monster team and returns
    /// 0 for a deploy ID of 0 or less. Example: IDs {101, 0, 102} with forces 500 and 700 give
    /// 1200.
    /// </summary>
    private int CalculateMonsterBattleForce(int deployID)
    {
        int sumBattleForce = 0;

        if (deployID <= 0)
            return sumBattleForce;
        MapDeployField mdf = Table<MapDeployField>.GetField(deployID);
        MonsterTeamField mtf = Table<MonsterTeamField>.GetField(mdf.MonsterTeamID);
        foreach (int id in mtf.MonsterIDs)
        {
            if (id <= 0)
                continue;
            MonsterField mf = Table<MonsterField>.GetField(id);
            sumBattleForce += mf.battleForce;
        }

        return sumBattleForce;
    }

    /// <summary>
    /// Argument layout: 0 is the visibility bool, 1 is the deploy ID, and 2 is the GameObject,
    /// which is read only when the monster becomes visible. A new ID gets a label; a known one is
    /// rebound to the object and shown.
    /// </summary>
    private void OnMonsterObjActiveChg(EventArgEx arg)
    {
        if (arg != null)
        {
            bool isVisible = arg.Get<bool>(0);
            if (isVisible)
            {
                int deployID = arg.Get<int>(1);
                GameObject obj = arg.Get<GameObject>(2);
                if (!mIndexDic.ContainsKey(deployID))
                {
                    AddSpaceObjWidget(deployID, obj.transform);
                }
                else
                {
                    ResetSpaceObjWidget(deployID, obj.transform);
                    ShowTargetUI((uint)deployID);
                }
            }
            else
            {
                int deployID = arg.Get<int>(1);
                HideTargetUI((uint)deployID);
            }
        }

    }

    /// <summary>
    /// Argument 0 is the deploy ID as a uint; only an ID that already has a label is relabeled.
    /// </summary>
    private void OnSpacePvpUpdateLabel(EventArgEx arg)
    {
        if (arg != null && arg.GetCount() > 0)
        {
            uint deployID = arg.Get<uint>(0);
            if (mIndexDic.ContainsKey((int)deployID))
            {
                int idx = mIndexDic[(int)deployID];
                StarInfoWidget mStarInfo = mStarInfoList[idx];
                SpacePVPSimpleData sdata = SpacePVPMgr.Instance.GetSimplePlayerByDeployID(deployID);
                mStarInfo.SetWidgetInfo(string.Format(StrDicField.GetStr(STRDIC_TYPE.SpacePvpPlayerLabelFormat), sdata.m_szName, sdata.m_Level.ToString()), null, string.Empty);
            }
        }
    }

    private void RegisterEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnStageReady, OnStageReady);
        EventMgr.RegisterEvent(EventEnum.OnMsg_RetEnterMap, OnChangeMapRec);
        EventMgr.RegisterEvent(EventEnum.OnSpacePvpUpdateLabel, OnSpacePvpUpdateLabel);
    }

    private void UnRegisterEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnStageReady, OnStageReady);
        EventMgr.UnRegisterEvent(EventEnum.OnMsg_RetEnterMap, OnChangeMapRec);
        EventMgr.UnRegisterEvent(EventEnum.OnSpacePvpUpdateLabel, OnSpacePvpUpdateLabel);
    }

    /// <summary>
    /// True only when the player's captured mining point refers to this deploy as its mining star;
    /// a captured ID of 0 or less means none has been captured.
    /// </summary>
    bool CheckMining(MapDeployField mdf)
    {
        int mingID = (int)Player.PlayerBase.mCapture.GetCapturedMining();
        if (mingID > 0)
        {
            MiningPointField mpf = Table<MiningPointField>.GetField(mingID);
            int starID = (int)mpf.mMiningStarID;
            if (starID == mdf.ID)
                return true;
        }
        return false;
    }

    /// <summary>
    /// These static entry points let other code fade the panel without holding a reference to it.
    /// </summary>
    public static void Hide()
    {
        if (mSelf != null)
        {
            mSelf.FadeOut();
        }
    }

    public static void Show()
    {
        if (mSelf != null)
        {
            mSelf.FadeIn();
        }
    }

    #endregion
}
