/*
 * Confirmation dialog for destroying the building named by the static HomeUIBase.BuildGUID and
 * BuildPos. Init totals the resources tied to that building: troops queued in its produce archive
 * for type-0 buildings, any next-level cost during states 1 or 100, and the costs along its
 * mUpIndex chain, then shows each positive total with its icon. OK sends CG_Destroy, calls
 * HaloBuildHelper.CheckGainData, then hides the dialog.
 */
using UnityEngine;
using ProtoBuf;

public class DelBuildUI : MonoBehaviour
{
    public GameObject mLabel = null;
    public GameObject mBtnOk = null;
    public GameObject mBtnExit = null;

    public UILabel mMoneyLabel;
    public UILabel mOreLabel;
    public UILabel mSenOreLabel;
    public UILabel mTokenLabel;
    public UILabel mTips;

    public UISprite mMoneySprite;
    public UISprite mOreSprite;
    public UISprite mSenOreSprite;
    public UISprite mTokenSprite;

    public Vector3 mPos = new Vector3(0.0f, 0.0f, -100.0f);

    void Start()
    {
        gameObject.transform.localPosition = mPos;
        UIEventListener.Get(this.mBtnOk).onClick = this.OnBtnOk;
        UIEventListener.Get(this.mBtnExit).onClick = this.OnBtnExit;

        Init();
    }

    void OnBtnOk(GameObject obj)
    {
        // Destroy is sent before CheckGainData, and the dialog hides last.
        HomeLogic.BuildMsgBaseHandle(CGHomeType.CG_Destroy, HomeUIBase.BuildGUID, HomeUIBase.BuildPos);
        HaloBuildHelper.CheckGainData();
        OnBtnExit(null);
    }

    void OnBtnExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.BuildDelUI);
    }

    void OnEnable()
    {
        // Paired with RecoverListener in OnDisable.
        GameInputEx.HoldListener();
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }

    void Init()
    {
        // All cost slots start hidden; only totals above zero are shown later.
        mMoneyLabel.gameObject.SetActive(false);
        mOreLabel.gameObject.SetActive(false);
        mSenOreLabel.gameObject.SetActive(false);
        mMoneySprite.gameObject.SetActive(false);
        mOreSprite.gameObject.SetActive(false);
        mSenOreSprite.gameObject.SetActive(false);
        mTokenLabel.gameObject.SetActive(false);
        mTokenSprite.gameObject.SetActive(false);
        BuildingArchive build = HomeData.GetBuild(HomeUIBase.BuildGUID, HomeUIBase.BuildPos);
        if (build != null)
        {
            BulidField tab = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
            int money = 0;
            int ore = 0;
            int senOre = 0;
            int token = 0;

            // Default tip; replaced below if any troop cost is found.
            mTips.text = StrDicField.GetStr(STRDIC_TYPE.DesBuild);

            // Type-0 buildings: adds the make cost of every troop in the gain and produce lists.
            if (tab.mType == 0)
            {
                BuildingProduceArchive buildPro = HomeData.GetBuildProduce(HomeUIBase.BuildGUID, false);
                if (buildPro != null && buildPro.mTroopData != null)
                {
                    foreach (MakeProduce make in buildPro.mTroopData.mGain)
                    {
                        // Entries with a count of zero or less, or whose troop type has no
                        // ChildShipField row, add nothing.
                        if (make.mCount <= 0)
                        {
                            continue;
                        }

                        int nTypeID = (int)TroopInterface.GetTabIDByTroopType(make.mType);

                        if (!Table<ChildShipField>.IsHaveField(nTypeID))
                        {
                            continue;
                        }

                        ChildShipField childTab = Table<ChildShipField>.GetField(nTypeID);
                        foreach (OperNeedRes res in childTab.mMakeNeedMoney)
                        {
                            if (res.mCount <= 0)
                            {
                                continue;
                            }

                            // Resource type codes: 0 token, 1 money, 2 ore, 3 senior ore; each
                            // adds cost times troop count, so 50 money for 4 troops adds 200.
                            if (res.mType == 0u)
                            {
                                token += (int)(res.mCount * make.mCount);
                            }
                            else if (res.mType == 1u)
                            {
                                money += (int)(res.mCount * make.mCount);
                            }
                            else if (res.mType == 2u)
                            {
                                ore += (int)(res.mCount * make.mCount);
                            }
                            else if (res.mType == 3u)
                            {
                                senOre += (int)(res.mCount * make.mCount);
                            }
                        }
                        
                    }

                    // Same summing for the produce list.
                    foreach (MakeProduce make in buildPro.mTroopData.mProduce)
                    {
                        if (make.mCount <= 0)
                        {
                            continue;
                        }

                        int nTypeID = (int)TroopInterface.GetTabIDByTroopType(make.mType);

                        if (!Table<ChildShipField>.IsHaveField(nTypeID))
                        {
                            continue;
                        }

                        ChildShipField childTab = Table<ChildShipField>.GetField(nTypeID);
                        foreach (OperNeedRes res in childTab.mMakeNeedMoney)
                        {
                            if (res.mCount <= 0)
                            {
                                continue;
                            }

                            if (res.mType == 0u)
                            {
                                token += (int)(res.mCount * make.mCount);
                            }
                            else if (res.mType == 1u)
                            {
                                money += (int)(res.mCount * make.mCount);
                            }
                            else if (res.mType == 2u)
                            {
                                ore += (int)(res.mCount * make.mCount);
                            }
                            else if (res.mType == 3u)
                            {
                                senOre += (int)(res.mCount * make.mCount);
                            }
                        }
                    }
                }

                // Any troop cost switches the tip to the troops variant.
                if (token > 0 || money > 0 || ore> 0 || senOre > 0)
                {
                    mTips.text = StrDicField.GetStr(STRDIC_TYPE.TroopsDesBuild);
                }
            }

            // In states 1 or 100 with a next row, that row's money, ore and senior ore are added;
            // its token cost is not.
            if (build.m_nBuildState == 1 || build.m_nBuildState == 100)
            {
                if (tab.mNextIndex > 0)
                {
                    BulidField nextTab = HomeTabLogic.GetBuildTab(tab.mNextIndex);
                    money += nextTab.mNeedMoney;
                    ore += nextTab.mNeedOre;
                    senOre += nextTab.mNeedSeniorOre;
                }
            }
            // Adds this row's four costs and follows mUpIndex until it is 0 or less: a row needing
            // 100 money whose mUpIndex leads to a row needing 80 with mUpIndex 0 gives 180.
            while (true)
            {
                money += tab.mNeedMoney;
                ore += tab.mNeedOre;
                senOre += tab.mNeedSeniorOre;
                token += tab.mNeedToken;
                if (tab.mUpIndex > 0)
                {
                    tab = Table<BulidField>.GetField(tab.mUpIndex);
                    continue;
                }
                else
                {
                    break;
                }
            }
            // Each total above zero fills its label and shows both label and icon.
            if (money > 0)
            {
                mMoneyLabel.text = "" + money;
                mMoneyLabel.gameObject.SetActive(true);
                mMoneySprite.gameObject.SetActive(true);
            }
            if (ore > 0)
            {
                mOreLabel.text = "" + ore;
                mOreLabel.gameObject.SetActive(true);
                mOreSprite.gameObject.SetActive(true);
            }
            if (senOre > 0)
            {
                mSenOreLabel.text = "" + senOre;
                mSenOreLabel.gameObject.SetActive(true);
                mSenOreSprite.gameObject.SetActive(true);
            }
            if (token > 0)
            {
                mTokenLabel.text = "" + token;
                mTokenLabel.gameObject.SetActive(true);
                mTokenSprite.gameObject.SetActive(true);
            }
        }
    }
}
