/*
 * Shows one alliance property, chosen by a type byte, as a bar: its name, experience within the
 * current level, the current and next level texts, the cost, and an add-experience button. SetData
 * stores the type and wires the button. The bar redraws whenever OnAlliancePropExpChange fires,
 * and it listens from Start to OnDestroy. OnAddExp runs a chain of checks, each of which stops
 * with a tip: the shared click cooldown, membership, alliance level, property level, building
 * level, max level and join time. Only after all of them does it submit a currency command.
 */
using UnityEngine;

public class AllianceStrengthenBar : MonoBehaviour {

    public UILabel title;
    public UILabel expNum;
    public UILabel LevelTx;
    public UILabel curLvDesc;
    public UILabel nextLvDesc;
    public UILabel consumPerTime;
    public UILabel anotherLv;
    public UILabel needResValue;
    public UISlider expBar;
    public UILabel maxLvText;
    public GameObject AddExpBtn;

    /// <summary>
    /// Set by SetData and read by both the event refresh and OnAddExp.
    /// </summary>
    byte mType;

    void Start()
    {
        RegisterEvents();
    }

    void OnDestroy()
    {
        UnRegisterEvents();
    }
    public void SetData(byte uType)
    {
        mType = uType;
        UIEventListener.Get(AddExpBtn).onClick = OnAddExp;
        UpdateBarInfo(uType);
    }

    void UpdateBarInfo(byte uType)
    {
        string szProName = Singleton<AlliancePropManager>.Ins.GetPropTypeStr(uType);
        uint uCurExp = Singleton<AlliancePropManager>.Ins.GetPropExp(uType);
        int nCurLevel = (int)Singleton<AlliancePropManager>.Ins.GetCurLevel(uType);
        string szCurDesc = string.Empty;
        string szNextDesc = string.Empty;
        int nExpDiff = 0;
        int nNeedExp = 0;
        // The per-click amount shown in consumPerTime comes from game config, not from the level
        // row.
        int nMaxCost = (int)GameConfigField.GetValue(GameConfigKeys.ExpPreCount);
        int nMoneyCost = 0;
        // Rows are indexed by level, so the row count is the level count. For example, with 10
        // rows, level 8 gets next level 9, while level 9 gets -1 and the top-level text.
        int maxLevel = Table<AlliancePropField>.GetCount();
        int nNextLevel = (nCurLevel + 1 >= maxLevel) ? -1 : nCurLevel + 1;
        AlliancePropField Field = Table<AlliancePropField>.GetField(nCurLevel);
        nMoneyCost = Field.mMoneyCount[0];
        szCurDesc = Field.mDesc[uType];
        nExpDiff = Singleton<AlliancePropManager>.Ins.GetExpDiff((int)uCurExp, nCurLevel);
        nNeedExp = Field.mNeedExp;
        if (nNextLevel > 0)
        {
            AlliancePropField NextField = Table<AlliancePropField>.GetField(nNextLevel);
            szNextDesc = NextField.mDesc[uType];
            
        }
        else
        {
            szNextDesc = StrDicField.GetStr(STRDIC_TYPE.AllianceProp_Top);
        }

        title.text = szProName;

        // A negative mNeedExp marks a level with no requirement, so the max-level text replaces
        // the counter.
        if (Field.mNeedExp >= 0)
        {
            expNum.gameObject.SetActive(true);
            maxLvText.gameObject.SetActive(false);
            expNum.text = nExpDiff.ToString() + "/" + Field.mNeedExp;
        }
        else
        {
            expNum.gameObject.SetActive(false);
            maxLvText.gameObject.SetActive(true);
        }

        LevelTx.text = nCurLevel.ToString();
        curLvDesc.text = szCurDesc;
        // anotherLv also shows the current level, not the next one.
        anotherLv.text = nCurLevel.ToString();
        nextLvDesc.text = szNextDesc;
        consumPerTime.text = nMaxCost.ToString();
        needResValue.text = nMoneyCost.ToString();
        SetExpBar(nExpDiff, nNeedExp);
    }

    /// <summary>
    /// Fills the bar in proportion, so 30 of 120 gives 0.25. Whenever expDiff is at least needExp
    /// the bar is full, which also avoids dividing by a zero requirement when expDiff is zero or
    /// more.
    /// </summary>
    private void SetExpBar(int expDiff, int needExp)
    {
        if (needExp <= expDiff)
        {
            expBar.sliderValue = 1;
        }
        else
        {
            expBar.sliderValue = (float)expDiff / (float)needExp;
        }
    }

    void OnAddExp(GameObject go)
    {
        // A successful ClickLock starts the shared cooldown, so a click that later checks reject
        // still blocks every bar for mHoldTime.
        if (!AllianceStrengthenUI.ClickLock())
        {
            return;
        }
        // 加入联盟检测
        if (!AllianceManager.CheckSelfInAlliance(true))
        { 
            return;
        }

        // 联盟泉涌开启等级检测
        if (!Singleton<AlliancePropManager>.Ins.AllianceLvCheck())
        {
            string str = string.Format(StrDicField.GetStr(STRDIC_TYPE.AllProp_NeedAllLv), GameConfigField.GetValue(GameConfigKeys.AllPropExpOpenAllLv).ToString());
            CommonTip.PushMsg(str);
            return;
        }

        if (!Singleton<AlliancePropManager>.Ins.AlliancePropLvCheck(mType))
        {
            uint uCurLevel = Singleton<AlliancePropManager>.Ins.GetCurLevel(mType);
            AlliancePropField field = Table<AlliancePropField>.GetField(uCurLevel);
            string str = string.Format(StrDicField.GetStr(STRDIC_TYPE.AllianceProp_NeedAllLv), field.mNeedAllLv.ToString().ToString());
            CommonTip.PushMsg(str);
            return;
        }

        if (!Singleton<AlliancePropManager>.Ins.AllianceBuildingLvCheck())
        {
            string str = string.Format(StrDicField.GetStr(STRDIC_TYPE.AllProp_NeedAllBdLv), GameConfigField.GetValue(GameConfigKeys.AllPropExpOpenBdLv).ToString());
            CommonTip.PushMsg(str);
            return;
        }

        // The max-level tip is shown when IsLvMaxed returns false.
        if (!Singleton<AlliancePropManager>.Ins.IsLvMaxed(mType))
        {
            // 升级已达最高级 错误提示
            string str = StrDicField.GetStr(STRDIC_TYPE.AlliancePropLvMax);
            CommonTip.PushMsg(str);
            return;
        }

        // A positive result is the number of seconds still to wait, shown as a time string.
        int nTime = Singleton<AlliancePropManager>.Ins.AllianceEnterTimeCheck();
        if (nTime > 0)
        {
            string str = string.Format(StrDicField.GetStr(STRDIC_TYPE.AllProp_NeedTime), GameTool.GetStrTimeBySecond(nTime));
            CommonTip.PushMsg(str);
            return;
        }

        AlliancePropCurrencyCmd cmdEx = new AlliancePropCurrencyCmd();

        // MakeCost fills in the costs for this property, and PropType records which property the
        // command is for.
        Singleton<AlliancePropManager>.Ins.MakeCost(cmdEx, (AlliancePropType)mType); 
        cmdEx.PropType = mType;
        CurrencyExProxy.UseCurrency(cmdEx);
    }

    void RegisterEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnAlliancePropExpChange, OnAllPropChange);
    }

    void UnRegisterEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnAlliancePropExpChange, OnAllPropChange);
    }

    void OnAllPropChange(EventArgEx arg)
    {
        UpdateBarInfo(mType);
    }
}
