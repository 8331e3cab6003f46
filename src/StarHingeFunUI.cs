/*
 * Builds a scrolling list of ship cards for the first non-equipment war ship factory in the table
 * and sums a per-card weighted troop total into mCurCount. OnEnable places the panel, rebuilds the
 * cards through ShowUI (Clear, then ShowImage), freezes the home camera, hides the building UI
 * list and holds input; OnDisable undoes each of these. Set decides each card's unlock alpha,
 * level and troop count from tech archives, the player's factory buildings and Player.Troops.
 * Update refreshes the scroll arrows every frame, and SetCount and UpdateMainCount show capacity
 * figures from TroopInterface.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarHingeFunUI : MonoBehaviour
{
    public GameObject mParentOBJ;
    public GameObject mImagObj;
    public UIScrollBar mBar;

    public UILabel mMaxCountLabel;
    public UILabel mAllCountLabel;
    public UILabel mCurCountLabel;

    public GameObject mArrowsUp;
    public GameObject mArrowsDown;

    public GameObject mTipsBtnObj;

    public DismissTroopsUI mDismissTroopsUI;
    public GameObject mFullSprite;

    public int ExplainID = 0;

    public Vector3 mPos = new Vector3(0, 0, -120);
    /// <summary>
    /// Reset in ShowImage and added to by each Set call.
    /// </summary>
    uint mCurCount = 0;

    /// <summary>
    /// Cards created by ShowImage. Clear destroys them before each rebuild.
    /// </summary>
    List<GameObject> mObjList = new List<GameObject>();

	// Use this for initialization
    void Start()
    {
        UIEventListener.Get(mTipsBtnObj).onClick = OnClickTips;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateArrows();
    }

    //  初始化
    void OnEnable()
    {
        gameObject.transform.localPosition = mPos;
        ShowUI();

        HomeCamera.Type = HomeCameraType.HomeCamera_NoDoing;
        Home.ShowBuildUIlist = false;

        GameInputEx.HoldListener();
    }

    //  退出赋初值
    void OnDisable()
    {
        Home.ShowBuildUIlist = true;
        HomeCamera.Type = HomeCameraType.HomeCamera_Idle;

        GameInputEx.RecoverListener();
    }

    void OnClickTips(GameObject obj)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ExplainUI, ExplainID);
    }

    public void ShowUI()
    {
        Clear();
        ShowImage();
    }

    //  显示舰船图片
    public void ShowImage()
    {
        mCurCount = 0;
        int nIndex = 0;
        // Only the first factory that is not an equipment building is used, because the loop
        // breaks after it.
        foreach (var element in Table<WarShipFactoryField>.GetElemAt())
        {
            BulidField warShipBult = Table<BulidField>.GetField(element.mID);
            if (warShipBult.mType == (int)BuildType.BUILD_Equip)
            {
                continue;
            }

            foreach (var type in element.mMakeTypes)
            {
                if (type.mWarShipID <= 0)
                {
                    continue;
                }

                // The child ship ID is the war ship ID times 100 plus 1. For example, 12 gives
                // 1201.
                Set(Table<ChildShipField>.GetField(type.mWarShipID * 100 + 1), nIndex);
                nIndex++;
            }
            break;
        }
        mCurCountLabel.text = string.Empty + mCurCount;
        // Scroll is reset to the top, and the table is repositioned at once so the new cards are
        // laid out.
        mBar.scrollValue = 0f;
        mBar.barSize = 0;
        UITable ui = mParentOBJ.GetComponent<UITable>();
        ui.repositionNow = true;
        ui.Reposition();

        SetCount();

        // PanelLoader is added only if it is not already present, so repeated enables add just
        // one.
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }

    }

    GameObject GetInstantiate()
    {
        // Each clone is parented under the grid with its local position and scale reset.
        GameObject go = Instantiate(mImagObj) as GameObject;
        go.transform.parent = mParentOBJ.transform;
        go.transform.localPosition = new Vector3(0, 0, 0);
        go.transform.localScale = new Vector3(1, 1, 1);
        go.SetActive(true);
        return go;
    }

    void Set(ChildShipField tab, int nIndex)
    {
        uint troopLevel = 0;
        uint troopsNum = 0;
        uint techValue = 0;
        float alpha = 1f;
        GameObject go = GetInstantiate();
        StarHingeImageUI script = go.GetComponent<StarHingeImageUI>();
        script.SetSprite(tab.AtlasDir, tab.spriteName);
        script.mTabIndex = tab.ID;
        script.mDismissUI = mDismissTroopsUI;
        TroopsTechMapField fieldTechMap = Table<TroopsTechMapField>.GetField(tab.mOrgType);
        TechOpenUpField fieldOpenup = Table<TechOpenUpField>.GetField(fieldTechMap.mTecID);
        TechnologyArchive archive = TecInterface.GetTechnologyArchive(fieldTechMap.mTecID, false);
        if (null == archive)
        {
            // A missing tech archive leaves the card locked with alpha 0.
            alpha = 0f;
        }
        else
        {
            alpha = 0f;
            // Collects the factory build fields of the player's buildings. An entry of the same
            // type is replaced when a higher-level building is found.
            List<BulidField> lstWarShipBulidField = new List<BulidField>();
            foreach (var element in HomeDataSource.BuildDataList)
            {
                BulidField warShipBult = HomeTabLogic.GetBuildTab((int)element.m_uBuildType);

                if (warShipBult.mType == 0 || warShipBult.mType == 26 ||
                    warShipBult.mType == 27 || warShipBult.mType == 28)
                {
                    bool bFind = false;
                    for (int i = 0; i < lstWarShipBulidField.Count; i++)
                    {
                        if (lstWarShipBulidField[i].mType == warShipBult.mType
                            && warShipBult.mLevel > lstWarShipBulidField[i].mLevel)
                        {
                            bFind = true;
                            lstWarShipBulidField[i] = warShipBult;
                            break;
                        }
                    }

                    if (!bFind)
                    {
                        lstWarShipBulidField.Add(warShipBult);
                    }
                }
            }

            foreach (var tabb in lstWarShipBulidField)
            {
                WarShipFactoryField warShipFactoryField = Table<WarShipFactoryField>.GetField(tabb.mIndex);
                foreach (var field in warShipFactoryField.mMakeTypes)
                {
                    if (field.mWarShipID == tab.mOrgType)
                    {
                        // The card unlocks when a matching factory is at least BuildLvEx. Its type
                        // must equal BuildTypeEx, or BuildTypeEx must be -1, which accepts any
                        // type.
                        if (tabb.mLevel >= fieldOpenup.BuildLvEx)
                        {
                            if (tabb.mType == fieldOpenup.BuildTypeEx || fieldOpenup.BuildTypeEx == -1)
                            {
                                alpha = 1f;
                            }
                        }

                        // Level and troop type are taken as soon as a factory makes this ship,
                        // even when the unlock test fails.
                        troopLevel = archive.muTechnologyLevel;
                        techValue = tab.mOrgType;
                        break;
                    }
                }
            }
        }

        // Locked cards match troops by mOrgType and show level 0. Unlocked cards match by
        // techValue. Each match adds mStarHingCoint times the troop count, for example 3 × 20 =
        // 60.
        foreach (var element in Player.Troops)
        {
            if (null == archive || alpha == 0)
            {
                if (tab.mOrgType == element.muTroopsType)
                {
                    troopLevel = 0;
                    troopsNum = element.muTroopsNum;
                    mCurCount += ((uint)tab.mStarHingCoint * troopsNum);
                    break;
                }
            }
            else
            {
                if (techValue == element.muTroopsType)
                {
                    troopsNum = element.muTroopsNum;
                    mCurCount += ((uint)tab.mStarHingCoint * troopsNum);
                    break;
                }
            }
        }

        script.SetLabel(tab.mName, troopsNum, troopLevel);
        script.SetAlpha(alpha);
        go.SetActive(true);
        // && binds tighter than ||. SetAlpha(0) hid the count label, and calling SetLabel again
        // shows it again when troops exist.
        if (null == archive || alpha == 0 && troopsNum > 0)
        {
            script.SetLabel(tab.mName, troopsNum, troopLevel);
        }
        mObjList.Add(go);
    }

    void SetCount()
    {
        int max = 0;

        int currentCount = TroopInterface.GetAllTroopVolume();
        int allCount = TroopInterface.GetAllTroopsStorage();

        BuildingArchive archive = HomeData.GetBuild(HomeUIBase.BuildGUID, HomeUIBase.BuildPos);
        // Capacity max is looked up by the type of the currently selected building.
        TroopsStorageField fieldTroopStorage = Table<TroopsStorageField>.GetField((int)archive.m_uBuildType);
        max = fieldTroopStorage.mMaxCount;

        mMaxCountLabel.text = " " + max;
        mAllCountLabel.text = " " + allCount;
        // The full marker shows once total volume reaches total storage.
        mFullSprite.SetActive(currentCount >= allCount ? true : false);
    }

    public void UpdateMainCount()
    {
        int currentCount = TroopInterface.GetAllTroopVolume();
        int allCount = TroopInterface.GetAllTroopsStorage();
        mCurCountLabel.text = currentCount.ToString();
        mFullSprite.SetActive(currentCount >= allCount ? true : false);
    }

    void UpdateArrows()
    {
        bool up = false;
        bool down = false;
        // Arrows show only with more than 12 cards. At scroll 0 only the down arrow shows, at 1
        // only the up arrow, and anywhere between both show.
        if (mObjList.Count <= 12)
        {
            up = false;
            down = false;
        }
        else
        {
            if (mBar.scrollValue == 0)
            {
                up = false;
                down = true;
            }
            else if (mBar.scrollValue == 1)
            {
                up = true;
                down = false;
            }
            else
            {
                up = true;
                down = true;
            }
        }

        mArrowsUp.SetActive(up);
        mArrowsDown.SetActive(down);  
    }

    void Clear()
    {
        for (int i = 0; i < mObjList.Count; i++)
        {
            Destroy(mObjList[i]);
        }

        mObjList.Clear();
    }
}
