/*
 * Fills one shop entry from a building table row: name, description, icon, the four resource costs
 * and a tip line. Costs the player can't afford turn warnColor, and costs of zero or less are
 * hidden. The tip shows only when the sibling CreateBuild_Click has mbClick set; it says why the
 * building can't be placed or how many still can, and several of those branches clear mbClick
 * again. IsHaveShowNewSprite decides the new marker, and SetBackgroundRotate flips the background
 * according to the entry's slot.
 */
using UnityEngine;

public class BuildUICreate : MonoBehaviour
{
    public GameObject mBackground = null;
    public GameObject mSprite = null;
    public GameObject mNameLabel = null;   
    public GameObject mInfoLabel = null;
    public GameObject mTipsLabel = null;
    public GameObject mMoneySprit1 = null;
    public GameObject mMoneyLabel1 = null;
    public GameObject mMoneySprit2 = null;
    public GameObject mMoneyLabel2 = null;
    public GameObject mMoneySprit3 = null;
    public GameObject mMoneyLabel3 = null;
    public GameObject mMoneySprit4 = null;
    public GameObject mMoneyLabel4 = null;
    public UISprite mDonwSprite;
    public UISprite mNewSprite;

    /// <summary>
    /// Fetched and initialised once, on the first Set call; its mbClick flag gates the tip text.
    /// </summary>
    private CreateBuild_Click mBtnClick = null;


    public int mBuildTabID = -1;

    public Color warnColor = new Color(1.0f, 0.3f, 0.3f);
    public Color goodColor = Color.green;
    public Color normalColor = Color.white;

    public string mszGary = "[C0C0C0]";

    public void Set(BulidField tab)
    {
        if (mBtnClick == null)
        {
            mBtnClick = gameObject.GetComponent<CreateBuild_Click>();
            mBtnClick.Init();
            // The click component receives the table index only on this first call.
            mBtnClick.mBuildTabID = tab.mIndex;
        }
        mNameLabel.GetComponent<UILabel>().text = tab.mName;
        mInfoLabel.GetComponent<UILabel>().text = tab.mTips;
        SetMoneyShow(tab);

        mBuildTabID = tab.mIndex;

        // Adds a SpriteLoader to the icon object and points it at the row's atlas and sprite name.
        mSprite.AddComponent<SpriteLoader>();
        mSprite.GetComponent<SpriteLoader>().atlasPath = tab.AtlasDir;
        mSprite.GetComponent<SpriteLoader>().spriteName = tab.mSpriteName;
        mSprite.GetComponent<SpriteLoader>().makePixel = true;
    }

    void SetMoneyShow(BulidField tab)
    {
        // Re-shows all four cost slots, so slots hidden for a previous row come back.
        ShowMoneyObj();
        
        // Slot mapping: 1 ore, 2 senior ore, 3 money, 4 token.
        mMoneyLabel3.GetComponent<UILabel>().text = "" + tab.mNeedMoney;
        mMoneyLabel3.GetComponent<UILabel>().color = normalColor;

        mMoneyLabel1.GetComponent<UILabel>().text = "" + tab.mNeedOre;
        mMoneyLabel1.GetComponent<UILabel>().color = normalColor;

        mMoneyLabel2.GetComponent<UILabel>().text = "" + tab.mNeedSeniorOre;
        mMoneyLabel2.GetComponent<UILabel>().color = normalColor;

        mMoneyLabel4.GetComponent<UILabel>().text = "" + tab.mNeedToken;
        mMoneyLabel4.GetComponent<UILabel>().color = normalColor;

        // Player amounts are cast to long before comparing with the row's needs; a shortfall
        // colours that cost with warnColor.
        if ((long)Player.PlayerBase.muSeniorOre < tab.mNeedSeniorOre)
        {
            mMoneyLabel2.GetComponent<UILabel>().color = warnColor;
        }

        if ((long)Player.PlayerBase.muOre < tab.mNeedOre)
        {
            mMoneyLabel1.GetComponent<UILabel>().color = warnColor;
        }

        if ((long)Player.PlayerBase.muMoney < tab.mNeedMoney)
        {
            mMoneyLabel3.GetComponent<UILabel>().color = warnColor;
        }

        if((long)Player.PlayerBase.muToken < tab.mNeedToken)
        {
            mMoneyLabel4.GetComponent<UILabel>().color = warnColor;
        }

        // A cost of zero or less hides both its sprite and its label.
        if (tab.mNeedMoney <= 0)
        {
            mMoneyLabel3.SetActive(false);
            mMoneySprit3.SetActive(false);
        }

        if (tab.mNeedOre <= 0)
        {
            mMoneyLabel1.SetActive(false);
            mMoneySprit1.SetActive(false);
        }

        if (tab.mNeedSeniorOre <= 0)
        {
            mMoneyLabel2.SetActive(false);
            mMoneySprit2.SetActive(false);
        }

        if (tab.mNeedToken <= 0)
        {
            mMoneyLabel4.SetActive(false);
            mMoneySprit4.SetActive(false);
        }

        mTipsLabel.SetActive(false);
        bool bIsGary = false;
        // The default tip is the on-building text in goodColor; each blocking branch below swaps
        // in a warning text.
        if (mBtnClick.mbClick)
        {
            mTipsLabel.GetComponent<UILabel>().color = goodColor;
            string strTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.OnBuilding).mStrContent;
            // mSole 1 marks a building allowed once; if one of its type already exists, the entry
            // can't be placed.
            if(tab.mSole == 1 && HomeData.GetBuildByType((BuildType)tab.mType) != null)
            {
                strTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.NoBuilding).mStrContent;
                mTipsLabel.GetComponent<UILabel>().color = warnColor;
                mBtnClick.mbClick = false;
            }
            else if(!HomeData.IsBuildFreeIndex())
            {
                // No free placement index also blocks building.
                strTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.NoBuilding).mStrContent;
                mTipsLabel.GetComponent<UILabel>().color = warnColor;
                mBtnClick.mbClick = false;
            }
            else if (HomeData.CanCreateNewBuild(tab.mIndex) > 0)
            {
                // A positive CanCreateNewBuild result means a requirement is unmet; GetNextVipLv
                // yields the next VIP level and player level needed.
                int nVipLevel = 0;
                int nPlayerLevel = 0;
                HomeData.GetNextVipLv(tab.mIndex, out nVipLevel, out nPlayerLevel);
                // A negative VIP level means no further unlock, so the tip says the building is
                // unavailable.
                if (nVipLevel < 0)
                {
                    strTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.NoBuilding).mStrContent;
                }
                else if (nVipLevel > 0)
                {
                    // Both levels short: the combined message is formatted with the VIP level then
                    // the player level, e.g. VIP 3 and level 20.
                    if (nPlayerLevel > Player.PlayerBase.muLevel && nVipLevel > Player.GetVIPLevel())
                    {
                        strTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.CanBuildingVipAndPlayerLv).mStrContent;
                        strTips = string.Format(strTips, nVipLevel, nPlayerLevel);
                        bIsGary = true;
                    }
                    else if (Player.GetVIPLevel() >= nVipLevel)
                    {
                        // VIP already met, so only the player level is shown.
                        strTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.CanBuildingPlayerLv).mStrContent;
                        strTips = string.Format(strTips, nPlayerLevel);
                        bIsGary = true;
                    }
                    else
                    {
                        strTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.CanBuildingVipLv).mStrContent;
                        strTips = string.Format(strTips, nVipLevel);
                        bIsGary = true;
                    }
                }
                else
                {
                    // No VIP requirement: GetNextBuildingLv gives the player level to reach, or 0
                    // or less when none remains.
                    int nPlayerLv = HomeData.GetNextBuildingLv(tab.mIndex);
                    if (nPlayerLv > 0)
                    {
                        strTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.CanBuildingPlayerLv).mStrContent;
                        strTips = string.Format(strTips, nPlayerLv);
                        bIsGary = true;
                    }
                    else
                    {
                        strTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.NoBuilding).mStrContent;
                    }
                }
                
                // Every requirement branch ends in warnColor and clears mbClick.
                mTipsLabel.GetComponent<UILabel>().color = warnColor;
                mBtnClick.mbClick = false;
            }
            else
            {
                // Buildable: appends the remaining count, e.g. a count of 2 adds "(2)".
                strTips = strTips + "(" + HomeData.GetCanBuildCount(tab.mIndex) + ")";
            }
            mTipsLabel.GetComponent<UILabel>().text = strTips;
            mTipsLabel.SetActive(true);
        }

        mNewSprite.gameObject.SetActive(IsHaveShowNewSprite(tab));
        // Only the level-requirement messages set bIsGary and dim the sprites.
        if(bIsGary)
        {
            SpriteGray();
        }
    }

    /// <summary>
    /// Returns true when a level-1 row of the same big type and type unlocks at exactly the
    /// player's current level, CanCreateNewBuild returns 0 for it, and no existing building has
    /// that type; only the first row passing the first four checks is decided, and false comes back
    /// if no row passes them.
    /// </summary>
    public bool IsHaveShowNewSprite(BulidField tab)
    {
        foreach (BulidField bulidTab in Table<BulidField>.GetElemAt())
        {
            if(bulidTab.mBigType != tab.mBigType || bulidTab.mType != tab.mType)
            {
                continue;
            }

            if(bulidTab.mLevel != 1)
            {
                continue;
            }

            if(bulidTab.mPlayerLevel != Player.PlayerBase.muLevel)
            {
                continue;
            }

            if(HomeData.CanCreateNewBuild(bulidTab.mIndex) != 0)
            {
                continue;
            }

            foreach (BuildingArchive archive in HomeDataSource.BuildDataList)
            {
                // Each saved building is looked up by its build type index to compare its table
                // type.
                BulidField archiveTab = Table<BulidField>.GetField((int)archive.m_uBuildType);
                if (archiveTab.mType == bulidTab.mType)
                {
                    return false;
                }
            }
            
            return true;
        }
        return false;
    }

    /// <summary>
    /// With sum slots, the first sum/2 rounded up flip on Y at even 1-based positions; the rest,
    /// counted from that half, flip on Z, plus Y at odd positions. For sum 5, nplus is 3: index 1
    /// gets (0,180,0), index 3 gets (0,180,180), index 4 gets (0,0,180).
    /// </summary>
    public void SetBackgroundRotate(int sum, int nIndex)
    {
        Vector3 vRotate = new Vector3(0.0f, 0.0f, 0.0f);
        
        int nplus = (int)(sum / 2) + sum % 2;
        if (nIndex + 1 <= nplus)
        {
            if ((nIndex + 1) % 2 == 0)
            {
                vRotate = new Vector3(0.0f, 180.0f, 0.0f);
            }
            else
            {
                vRotate = new Vector3(0.0f, 0.0f, 0.0f);
            }
        }
        else
        {
            nIndex -= nplus;
            if ((nIndex + 1) % 2 == 0)
            {
                vRotate = new Vector3(0.0f, 0.0f, 180.0f);
            }
            else
            {
                vRotate = new Vector3(0.0f, 180.0f, 180.0f);
            }
        }
        mBackground.transform.localEulerAngles = vRotate;
    }

    /// <summary>
    /// Zeroes the red channel of the down sprite and of the icon, keeping green, blue and alpha.
    /// </summary>
    void SpriteGray()
    {
        mDonwSprite.color = new Color(0, mDonwSprite.color.g, mDonwSprite.color.b, mDonwSprite.color.a);
        UISprite btnImage = mSprite.GetComponent<UISprite>();
        btnImage.color = new Color(0, btnImage.color.g, btnImage.color.b, btnImage.color.a);
    }

    public void ShowMoneyObj()
    {
        mMoneySprit1.SetActive(true);
        mMoneyLabel1.SetActive(true);
        mMoneySprit2.SetActive(true);
        mMoneyLabel2.SetActive(true);
        mMoneySprit3.SetActive(true);
        mMoneyLabel3.SetActive(true);
        mMoneySprit4.SetActive(true);
        mMoneyLabel4.SetActive(true);
    }
}
