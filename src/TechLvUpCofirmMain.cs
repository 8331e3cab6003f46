/*
 * Shows a confirmation panel for raising a tech center tech by one level, comparing the linked
 * troop's stats and skill at the current and next level and listing the time and three currency
 * costs. OnEnable pulls the building GUID, tech ID and current level from TechCenterDelegate and
 * passes them to SetInfo. OnShow then loads table rows in InitData before the title, icon, stat
 * and cost steps read them. Confirm and close arrive as named messages registered once through
 * init, while the VIP quick-upgrade button is wired directly in Start. The confirm and VIP
 * handlers both recheck at click time whether the building is busy.
 */
using UnityEngine;

public class TechLvUpCofirmMain : TechCenterTmplPanel
{
    /// <summary>
    /// Title format string, read once in init and filled in SetTitle with the troop name and the
    /// target level.
    /// </summary>
    private string mstrTitle = string.Empty;


    /// <summary>
    /// 标题
    /// </summary>
    public UILabel titleLabel;

    /// <summary>
    /// 等级
    /// </summary>
    public UILabel lvLabel1;
    public UILabel lvLabel2;
    /// <summary>
    /// 命中
    /// </summary>
    public UILabel hitLabel1;
    public UILabel hitLabel2;
    /// <summary>
    /// 闪避
    /// </summary>
    public UILabel missLabel1;
    public UILabel missLabel2;
    /// <summary>
    /// 攻击
    /// </summary>
    public UILabel attackLabel1;
    public UILabel attackLabel2;
    /// <summary>
    /// 防御
    /// </summary>
    public UILabel defenceLabel1;
    public UILabel defenceLabel2;
    /// <summary>
    /// 盾防
    /// </summary>
    public UILabel shieldLabel1;
    public UILabel shieldLabel2;
    /// <summary>
    /// 指挥
    /// </summary>
    public UILabel cmdLabel1;
    public UILabel cmdLabel2;
    /// <summary>
    /// 技能名字
    /// </summary>
    public UILabel skillNameLabel1;
    public UILabel cd1Label;
    /// <summary>
    /// 技能描述
    /// </summary>
    public UILabel skillLabel1;
    /// <summary>
    /// 技能名字
    /// </summary>
    public UILabel skillNameLabel2;
    public UILabel cd2Label;
    /// <summary>
    /// 技能描述
    /// </summary>
    public UILabel skillLabel2;
    /// <summary>
    /// 主战角色区头像
    /// </summary>
    public UISprite troopSprite;
    /// <summary>
    /// 确认按钮
    /// </summary>
    public GameObject objBtnConfirm;

    public UILabel timeLabel;
    public GameObject objTimeSprite;

    /// <summary>
    /// Slots 0, 1 and 2 of moneyObj and moneylabel hold the gold, ore and senior-ore costs, in that
    /// order, as ShowCondition fills them.
    /// </summary>
    public GameObject[] moneyObj;
    public UILabel[] moneylabel;

    public GameObject objMoneyPanel;
    public GameObject objVipLvUp;


    #region data
    /// <summary>
    /// Troop table rows for the current level (1) and the next level (2), both loaded by InitData.
    /// </summary>
    private ChildShipField mTroopTab1;
    private ChildShipField mTroopTab2;

    /// <summary>
    /// Current tech level and the level one above it, set together in InitData.
    /// </summary>
    int mTechLv1;
    int mTechLv2;
    #endregion

    /// <summary>
    /// OnEnable calls init on every activation, so without this flag RegisterUIEvent would register
    /// the same keys again.
    /// </summary>
    bool mbInit = false;

    private void init()
    {
        if (!mbInit)
        {
            mbInit = true;
            RegisterUIEvent();
            mstrTitle = StrDicField.GetStr(STRDIC_TYPE.TechLvUpUI_Title);
        }
    }

    void Start()
    {
        // Start runs once per component, so this += adds the VIP handler only one time however
        // often the panel is re-enabled.
        UIEventListener.Get(objVipLvUp).onClick += OnClkVip;
    }

    void OnEnable()
    {
        init();
        ulong mbuildguid;
        int TechID;
        int TechLv;  //现在等级
        // Runs on every activation, so each opening reloads whichever building, tech and level the
        // delegate currently holds; the handlers below read them back as mBuildGuid, mTechID and
        // mTechLv.
        TechCenterDelegate.ReadData(out mbuildguid, out TechID, out TechLv);
        SetInfo(mbuildguid, TechID, TechLv);
    }


    #region implement base
    protected override void RegisterUIEvent()
    {
        RegEvent("Confrim_OnClk", OnClickConfirm);
        RegEvent("Close_OnClk", OnClickClose);
    }

    protected override void OnShow()
    {
        // InitData must run first: the four steps after it read mTroopTab1, mTroopTab2 and
        // mTechLvUpTab, which it loads.
        InitData();
        SetTitle();
        SetImg();
        SetAttrInfo();
        ShowCondition();

        UIResHelper.LoadSpriteRes(gameObject);
    }

    /// <summary>
    /// Level-up row for the current tech level, holding the time, the three currency costs and the
    /// automatic level-up flag.
    /// </summary>
    private TechLevelUpField mTechLvUpTab;

    void ShowCondition()
    {
        //时间，资源入库；
        SetLabelText(timeLabel, GetFormatTime(mTechLvUpTab.NeedTime));
        // When the level-up is automatic, the time, the cost slots, the confirm button and the VIP
        // button are all hidden.
        objTimeSprite.SetActive(!mTechLvUpTab.mbAutoLvUp);
        timeLabel.gameObject.SetActive(!mTechLvUpTab.mbAutoLvUp);

        //所需资源[金币,铜矿，太晶]
        bool bIsLack = false;
        // A cost counts as lacking when it exceeds what the player holds of that currency, e.g. a
        // cost of 500 against 300 owned sets bIsLack; the flag goes to SetLabelText with the
        // amount.
        bIsLack = mTechLvUpTab.Money1 > (long)Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY);
        SetLabelText(moneylabel[0], "" + mTechLvUpTab.Money1, bIsLack);
        // A zero cost or an automatic level-up clears the slot's text and hides it; the same test
        // repeats below for ore in slot 1 and senior ore in slot 2.
        if (mTechLvUpTab.Money1 == 0 || mTechLvUpTab.mbAutoLvUp)
        {
            SetLabelText(moneylabel[0], string.Empty, bIsLack);
            moneyObj[0].SetActive(false);
        }
        else
        {
            moneyObj[0].SetActive(true);
        }

        bIsLack = mTechLvUpTab.Money2 > (long)Player.PlayerBase.GetCurrencyCount(CurrencyType.ORE);
        SetLabelText(moneylabel[1], "" + mTechLvUpTab.Money2, bIsLack);
        if (mTechLvUpTab.Money2 == 0 || mTechLvUpTab.mbAutoLvUp)
        {
            SetLabelText(moneylabel[1], string.Empty, bIsLack);
            moneyObj[1].SetActive(false);
        }
        else
        {
            moneyObj[1].SetActive(true);
        }

        bIsLack = mTechLvUpTab.Money3 > (long)Player.PlayerBase.GetCurrencyCount(CurrencyType.SENIORORE);
        SetLabelText(moneylabel[2], "" + mTechLvUpTab.Money3, bIsLack);
        if (mTechLvUpTab.Money3 == 0 || mTechLvUpTab.mbAutoLvUp)
        {
            SetLabelText(moneylabel[2], string.Empty, bIsLack);
            moneyObj[2].SetActive(false);
        }
        else
        {
            moneyObj[2].SetActive(true);
        }

        objBtnConfirm.SetActive(!mTechLvUpTab.mbAutoLvUp);
        objMoneyPanel.SetActive(!mTechLvUpTab.mbAutoLvUp);
        objVipLvUp.SetActive(!mTechLvUpTab.mbAutoLvUp);

        // A busy building leaves both buttons disabled and grayed; the click handlers still check
        // busy state again on their own.
        bool bBusy = HomeData.IsBuildBusy(mBuildGuid, Player.GetCurServerTime());
        {
            UIImageButton btn = objBtnConfirm.GetComponent<UIImageButton>();
            btn.Enable(!bBusy);
            GameTool.SetImgGray(btn.target, bBusy);

            btn = objVipLvUp.GetComponent<UIImageButton>();
            btn.Enable(!bBusy);
            GameTool.SetImgGray(btn.target, bBusy);
        }
    }

    bool InitData()
    {
        // Table keys pack an ID with a level as ID * 100 + level: troop 12 at tech level 3 reads
        // rows 1203 and 1204, and tech 5 at level 3 reads level-up row 503.
        mTechLv1 = mTechLv;
        mTechLv2 = mTechLv1 + 1;

        int troopID = 0;
        // The tech's mapping row gives the troop whose stats this tech raises.
        TechTroopsMapField troopTechTab = Table<TechTroopsMapField>.GetField(mTechID);
        troopID = troopTechTab.TroopsID;

        mTroopTab1 = Table<ChildShipField>.GetField(troopID * 100 + mTechLv1);
        mTroopTab2 = Table<ChildShipField>.GetField(troopID * 100 + mTechLv2);
        mTechLvUpTab = Table<TechLevelUpField>.GetField(mTechID * 100 + mTechLv1);
        
        // The result is always true.
        return true;
    }

    void SetTitle()
    {
        if (null == titleLabel)
        {
            Debug.LogError("TechLvUpConfirmMain.SetTitle titleLabel==null");
        }
        else if (null == mTroopTab1)
        {
            Debug.LogError("TechLvUpConfirmMain.SetTitle mTroopTab1==null");
        }
        SetLabelText(titleLabel, string.Format(mstrTitle, mTroopTab1.mName, mTechLv2));
    }

    void SetImg()
    {
        SetImg(troopSprite, mTroopTab1.AtlasDir, mTroopTab1.spriteName);
    }

    void SetAttrInfo()
    {
        // The left column comes from the current-level row and the right from the next-level row;
        // each stat is computed with the player's talent data, and hit and miss get a percent
        // sign.
        SetLabelText(lvLabel1, StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + ":" + mTechLv1);
        SetLabelText(hitLabel1, "" + mTroopTab1.GetHit(TalentOperator.TalentData) + "%");
        SetLabelText(missLabel1, "" + mTroopTab1.GetMiss(TalentOperator.TalentData) + "%");
        SetLabelText(attackLabel1, "" + mTroopTab1.GetAttack(TalentOperator.TalentData));
        SetLabelText(defenceLabel1, "" + mTroopTab1.GetDefence(TalentOperator.TalentData));
        SetLabelText(shieldLabel1, "" + mTroopTab1.GetShield(TalentOperator.TalentData));
        SetLabelText(cmdLabel1, "" + mTroopTab1.GetCommand(TalentOperator.TalentData));

        // Each pass writes the same three skill labels, so the last skill ID in the array is the
        // one left showing; an empty array leaves them unchanged.
        for (int i = 0; i < mTroopTab1.mSkillID.Length; ++i)
        {
            int skillID = mTroopTab1.mSkillID[i];
            SpellField skillStaticData = Table<SpellField>.GetField(skillID);

            SetLabelText(skillNameLabel1, skillStaticData.mSpellName);
            SetLabelText(skillLabel1,
                skillStaticData.GetSkillDesc(
                TalentOperator.TalentData, (uint)mTroopTab1.ID));
            // The cooldown is divided by 1000 and shown to one decimal in the skill-CD string, so
            // 2500 becomes "2.5".
            SetLabelText(cd1Label,
                string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.SkillCD).mStrContent, (skillStaticData.cd / 1000f).ToString("f1")));
        }

        SetLabelText(lvLabel2, StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + ":" + mTechLv2);
        SetLabelText(hitLabel2, "" + mTroopTab2.GetHit(TalentOperator.TalentData) + "%");
        SetLabelText(missLabel2, "" + mTroopTab2.GetMiss(TalentOperator.TalentData) + "%");
        SetLabelText(attackLabel2, "" + mTroopTab2.GetAttack(TalentOperator.TalentData));
        SetLabelText(defenceLabel2, "" + mTroopTab2.GetDefence(TalentOperator.TalentData));
        SetLabelText(shieldLabel2, "" + mTroopTab2.GetShield(TalentOperator.TalentData));
        SetLabelText(cmdLabel2, "" + mTroopTab2.GetCommand(TalentOperator.TalentData));

        // Same fill for the next-level skill labels, with the same last-one-shows behaviour.
        for (int i = 0; i < mTroopTab2.mSkillID.Length; ++i)
        {
            int skillID = mTroopTab2.mSkillID[i];
            SpellField skillStaticData = Table<SpellField>.GetField(skillID);

            SetLabelText(skillNameLabel2, skillStaticData.mSpellName);
            SetLabelText(skillLabel2,
                skillStaticData.GetSkillDesc(
                TalentOperator.TalentData, (uint)mTroopTab2.ID));
            SetLabelText(cd2Label,
                string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.SkillCD).mStrContent, (skillStaticData.cd / 1000f).ToString("f1")));
        }
    }
    #endregion

    void OnClickConfirm(params object[] arg)
    {
        // The building may have turned busy after the panel opened; when it is free, the upgrade
        // goes to TechCenterDelegate and this panel closes.
        if (HomeData.IsBuildBusy(mBuildGuid, Player.GetCurServerTime()))
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.TechCenterIsBusy));
            return;
        }
        TechCenterDelegate.DealTechLvUp(mBuildGuid, mTechID);
        UIMgr.GetInstence().HideUI(PathConfig.TechLvUpConfirmUI);
    }

    void OnClkVip(GameObject obj)
    {
        if (HomeData.IsBuildBusy(mBuildGuid, Player.GetCurServerTime()))
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.TechCenterIsBusy));
            return;
        }

        // Quick upgrade opens only once the player's VIP level reaches the configured threshold;
        // below it a tip shows the required level.
        int mycur = Player.GetVIPLevel();
        uint uidcur = GameConfigField.GetValue(GameConfigKeys.TechQuicklvUpVipLv);
        if (mycur < uidcur)
        {
            CommonTip.PushMsg(STRDIC_TYPE.VipLvOpenFun, uidcur);
            return;
        }
        // The quick-upgrade panel receives the same building, tech and current level this panel
        // shows.
        UIMgr.GetInstence().ShowUI(PathConfig.QuickUPUI, mBuildGuid, mTechID, mTechLv);
    }

    void OnClickClose(params object[] arg)
    {
        UIMgr.GetInstence().HideUI(PathConfig.TechLvUpConfirmUI);
    }
}
