/*
 * Shows one tech card on the level-up grid. OnShow loads the table rows for the tech's next level
 * and its mapped troop, then fills in the title, image, description and conditions. The conditions
 * run in a fixed order: build, item, time, money. Each may call SetIsCanOp(false), which latches,
 * and the later steps read GetIsCanOp to decide what to display. A click opens the confirm UI only
 * when the card is operable, after storing the building and tech in TechCenterDelegate.
 */
using static Player;
using UnityEngine;


/// <summary>
/// 科技升级面板
/// </summary>
public class TechCenterTmplLvupPanel : TechCenterTmplPanel
{
    public UILabel titleLabel;
    public UILabel strTroopDes;
    public UILabel conditionLabel;

    public UILabel money1Label;
    public UILabel money2Label;
    public UILabel money3Label;
    public UILabel timeLabel;


    public GameObject money1Obj;
    public GameObject money2Obj;
    public GameObject money3Obj;
    public GameObject timeobj;


    public UISprite troopSprite;


    public GameObject objItemBg;
    public UISprite imgItemIcon;
    public UILabel labeItemlNum;

    public GameObject objTroopInfo;
    public GameObject objCanLvupFlag;
    public GameObject objLineDown;
    private TechLevelUpField mTechLvUpTab;
    private ChildShipField mTroopTab;

    /// <summary>
    /// The x offset applied to conditionLabel when the item icon is shown.
    /// </summary>
    public float mfOffest = -31f;

    private bool mbIsMaxLv;
    /// <summary>
    /// Starts true; once set to false it stays false, because SetIsCanOp returns early.
    /// </summary>
    private bool mbIsCanOp = true;
    protected override void OnShow()
    {
        InitData();

        ShowTitle();
        ShowTroopImg();
        ShowTroopInfo();
        ShowCondition();
    }

    void Start()
    {
        UIEventListener.Get(objTroopInfo).onClick += OnClkTroopInfo;
    }

    /// <summary>
    /// Opens the ship tips UI for the troop mapped to this tech.
    /// </summary>
    void OnClkTroopInfo(GameObject obj)
    {
        TechTroopsMapField mapTable = Table<TechTroopsMapField>.GetField(mTechID);
        UIMgr.GetInstence().ShowUI(PathConfig.ShipTips, 0, mapTable.TroopsID, false, -1);
    }

    protected override void RegisterUIEvent()
    {

    }

    void InitData()
    {
        // Level 0 reads the level 1 row; otherwise the current level is used. Rows are keyed as
        // id*100+level, so tech 12 at level 0 gives key 1201.
        int iNextLv = (mTechLv > 0) ? mTechLv : (mTechLv + 1);
        mTechLvUpTab = Table<TechLevelUpField>.GetField(mTechID * 100 + iNextLv); //升级表中读取数据
        TechTroopsMapField mapTable = Table<TechTroopsMapField>.GetField(mTechID);
        int iTroopID = mapTable.TroopsID; //当前科技对应的兵ID
        // The troop row uses the same key scheme with the mapped troop ID.
        mTroopTab = Table<ChildShipField>.GetField(iTroopID * 100 + iNextLv);
        CheckIsMaxLv();
    }
    void ShowTitle()
    {
        SetLabelText(titleLabel, mTroopTab.mName);
    }
    void ShowTroopImg()
    {
        SetImg(troopSprite, mTroopTab.AtlasDir, mTroopTab.spriteName);
    }

    /// <summary>
    /// Latches to false; on the first disable the troop sprite turns gray unless the tech is at max
    /// level.
    /// </summary>
    void SetIsCanOp(bool abOp)
    {
        if (!mbIsCanOp)
        {
            return;
        }
        mbIsCanOp = abOp;
        if (!abOp && !GetIsMaxLv())
        {
            SetImgGray(troopSprite, !abOp);
        }
    }

    /// <summary>
    /// Also requires the tech to be opened (level above 0).
    /// </summary>
    bool GetIsCanOp()
    {
        return mbIsCanOp && mTechLv > 0;
    }

    void ShowTroopInfo()
    {
        strTroopDes.text = mTroopTab.mInfo;
    }


    /// <summary>
    /// The order matters: the build and item checks can latch the card inoperable before the time
    /// and money displays read GetIsCanOp.
    /// </summary>
    void ShowCondition()
    {
        ShowBuildCondition();
        ShowItemCondition();
        ShowTimeInfo();
        ShowMoneyCondition();

        // The upgrade flag shows only for operable techs that are not auto-upgraded.
        objCanLvupFlag.SetActive(GetIsCanOp() && !mTechLvUpTab.mbAutoLvUp);

        bool bIsShowLine = false;
        // The separator line shows only when a condition text is present.
        bIsShowLine = (conditionLabel != null) && (!string.IsNullOrEmpty(conditionLabel.text));
        objLineDown.SetActive(bIsShowLine);

    }

    void ShowItemCondition()
    {
        // Item widgets are reset first, so the early returns leave them hidden.
        objItemBg.SetActive(false);
        imgItemIcon.gameObject.SetActive(false);
        labeItemlNum.text = "";
        if (GetIsMaxLv())
        {
            return;
        }
        if (mTechLv <= 0)
        {//未开启的科技不需要显示道具信息
            return;
        }
        int iItemID = mTechLvUpTab.miNeedItemID;
        if (iItemID <= 0)
        {
            return;
        }
        // Shifts the condition label by mfOffest to make room for the item icon.
        Vector3 originalPos  = conditionLabel.gameObject.transform.localPosition;
        conditionLabel.gameObject.transform.localPosition = new Vector3(originalPos.x + mfOffest, originalPos.y, originalPos.z);
        objItemBg.SetActive(true);

        ItemField item = Table<ItemField>.GetField(iItemID);
        UIResHelper.SetSpriteImg(imgItemIcon, item.mItemAltasName, item.mImageName, true);
        imgItemIcon.gameObject.GetComponent<ShowItemGetWayScript>().SetItemInfo(iItemID, OnClkGetWay);

        int iCount = ItemOperate.GetItemNumByItemId((uint)iItemID);


        // True when the player owns fewer than needed. For example, needing 5 and owning 3 gives
        // "[FF4C4C]3/5" in NGUI color markup and makes the card inoperable.
        bool bIsValueEnough = mTechLvUpTab.miNeedItemCount > iCount;
        if (bIsValueEnough)
        {
            //显示红色
            labeItemlNum.text = "[FF4C4C]" + iCount + "/" + mTechLvUpTab.miNeedItemCount;
            string s = string.Format(GetStrDicContent(STRDIC_TYPE.NeedSth), item.mItemName, mTechLvUpTab.miNeedItemCount);
            if (GetIsCanOp())
            {
                SetLabelText(conditionLabel, s, true);
            }
        }
        else
        {
            //白色显示
            labeItemlNum.text = "" + iCount + "/" + mTechLvUpTab.miNeedItemCount;
        }

        SetIsCanOp(!bIsValueEnough);

    }

    void OnClkGetWay(GameObject obj)
    {

    }

    void ShowBuildCondition()
    {
        // The default text is the level label followed by the current level.
        string s = StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + ":" + mTechLv;

        // Precedence: unopened, then max level, then building level too low, then auto-upgrade,
        // then the plain level text.
        if (mTechLv <= 0)
        {
            SetLabelText(conditionLabel, GetStrDicContent(STRDIC_TYPE.TechNotOpen), true);
            SetIsCanOp(false);
            return;
        }
        if (GetIsMaxLv())
        {
            SetLabelText(conditionLabel, s, false);
            SetIsCanOp(false);
        }
        else if (mTechLvUpTab.BuildLv > mBuildLv)
        {
            string tipStr = string.Format(GetStrDicContent(STRDIC_TYPE.TechLvUpNeedBuidlLvTip), GetStrDicContent(STRDIC_TYPE.BuildTypeName2), mTechLv);
            SetLabelText(conditionLabel, tipStr, true);
            SetIsCanOp(false);
        }
        else if (mTechLvUpTab.mbAutoLvUp)
        {
            string tipStr = string.Format(GetStrDicContent(STRDIC_TYPE.TechLvUpAutoTip));
            SetLabelText(conditionLabel, tipStr, false);
        }
        else
        {
            SetLabelText(conditionLabel, s, false);
        }
    }

    void ShowTimeInfo()
    {
        // The time shows only when the card is operable; auto-upgrade rows always hide it.
        string s = GetIsCanOp() ? GetFormatTime(mTechLvUpTab.NeedTime) : "";
        SetLabelText(timeLabel, s);
        timeobj.SetActive(GetIsCanOp());

        if (mTechLvUpTab.mbAutoLvUp)
        {
            SetLabelText(timeLabel, "");
            timeobj.SetActive(false);
        }
    }


    /// <summary>
    /// Each of the three costs is red when it exceeds the player's currency. It is hidden when
    /// zero, when the card is inoperable or when the row auto-upgrades.
    /// </summary>
    void ShowMoneyCondition()
    {
        bool bIsRed = false;
        //金钱
        bIsRed = mTechLvUpTab.Money1 > (long)(ulong)PlayerBase.GetCurrencyCount(CurrencyType.MONEY);

        SetLabelText(money1Label, "" + mTechLvUpTab.Money1, bIsRed);


        if ((mTechLvUpTab.Money1 == 0) || !GetIsCanOp() || mTechLvUpTab.mbAutoLvUp)
        {
            SetLabelText(money1Label, "", bIsRed);
            money1Obj.SetActive(false);
        }
        else
        {
            money1Obj.SetActive(true);
        }
        //晶石
        bIsRed = mTechLvUpTab.Money2 > (long)(ulong)PlayerBase.GetCurrencyCount(CurrencyType.ORE);
        SetLabelText(money2Label, "" + mTechLvUpTab.Money2, bIsRed);

        if ((mTechLvUpTab.Money2 == 0) || !GetIsCanOp() || mTechLvUpTab.mbAutoLvUp)
        {
            SetLabelText(money2Label, "", bIsRed);
            money2Obj.SetActive(false);
        }
        else
        {
            money2Obj.SetActive(true);
        }
        //高级晶石
        bIsRed = mTechLvUpTab.Money3 > (long)(ulong)PlayerBase.GetCurrencyCount(CurrencyType.SENIORORE);
        SetLabelText(money3Label, "" + mTechLvUpTab.Money3, bIsRed);
        if ((mTechLvUpTab.Money3 == 0) || !GetIsCanOp() || mTechLvUpTab.mbAutoLvUp)
        {
            SetLabelText(money3Label, "", bIsRed);
            money3Obj.SetActive(false);
        }
        else
        {
            money3Obj.SetActive(true);
        }
    }

    void CheckIsMaxLv()
    {
        // A next-level row with no upgrade time marks the tech as max level.
        mbIsMaxLv = mTechLvUpTab.NeedTime <= 0;
    }
    bool GetIsMaxLv()
    {
        return mbIsMaxLv;
    }



    /// <summary>
    /// Stores the building GUID, building level and tech ID in TechCenterDelegate before opening
    /// TechLvUpConfirmUI.
    /// </summary>
    void OnClick()
    {
        if (GetIsCanOp())
        {
            TechCenterDelegate.SetData(mBuildGuid, mBuildLv, mTechID);

            UIMgr.GetInstence().ShowUI(PathConfig.TechLvUpConfirmUI);
        }
    }

}
