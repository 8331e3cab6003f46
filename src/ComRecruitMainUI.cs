/*
 * Drives the commander recruit window. It switches between a recruit-pool page and an
 * own-commanders page that share one ComRecruitList, shows currency and commander-experience
 * labels, and refreshes the recruit pool either on a timer or for a token cost. Awake stores the
 * instance in a static field, which the static ShowRecruit, FlushButton and FlushDelCommander
 * entry points use. Page switches and paid refresh clicks are ignored until the PanelLoader added
 * by the last page refresh reports back through OnLoadFinish. Event handlers are registered on
 * enable and removed on disable, so labels update only while the window is active.
 */
using UnityEngine;


public class ComRecruitMainUI : MonoBehaviour
{
    public GameObject RecruitPage;
    public GameObject SelfCommanderPange;
    public UILabel CommanderPoolExp;
    public UILabel CommanderCount;
    public GameObject RecruitPageBtn;
    public GameObject SelfPageBtn;
    public GameObject CommanderList;
    public GameObject mExitBtn;

    public UILabel MoneyLabel;
    public UILabel OreLabel;
    public UILabel SenOreLable;
    public UILabel TokenLable;

    public GameObject uiCmdShop;        // 配将经验商店

    public GameObject CommanderHomePage;
    public UILabel Exp;
    public UILabel Count;   
    public GameObject RefurbishBtn;
    public UILabel TimeText;
    /// <summary>
    /// This holds the server time before which the paid refresh button ignores clicks. Each
    /// accepted click sets it to now plus Cooldownd seconds.
    /// </summary>
    private uint mCooldownTime;
    public  uint Cooldownd = 1; 
    /// <summary>
    /// This is read from the UI argument in Start. A value of 1 opens the own-commander home page
    /// alone, with the tab buttons and shop hidden; any other value opens the recruit page.
    /// </summary>
    int mOpenType;

    /// <summary>
    /// This is false from each page refresh until its PanelLoader callback fires, and the page
    /// buttons and refresh button check it.
    /// </summary>
    bool mIsLoadFinish;
    private static ComRecruitMainUI mInstance = null;

    /// <summary>
    /// This holds the Time.time of the last accepted paid-refresh click, used by CheckClickTime.
    /// </summary>
    private float mLastMuitiClickTime;
    void Awake()
    {
        mInstance = this;
        UIEventListener.Get(RecruitPageBtn).onClick = RecruitPageBtnOnClick;
        UIEventListener.Get(SelfPageBtn).onClick = SelfPageBtnOnClick;
        UIEventListener.Get(mExitBtn).onClick = OnExit;
        UIEventListener.Get(RefurbishBtn).onClick = OnClickRefurbishBtn;
        UIEventListener.Get(uiCmdShop).onClick = OnClickCmdShophBtn;
    }

    void Start()
    {
        // This must run before any Flush call, because FlushSelfCommander and DelCommanderFlush
        // use mOpenType to choose which labels to write.
        mOpenType = UIMgr.GetInstence().GetUIArg<int>(PathConfig.CommanderRecruitUI, 0);
        if (mOpenType == 1)
        {
            RecruitPage.SetActive(false);
            RecruitPageBtn.SetActive(false);
            SelfPageBtn.SetActive(false);
            CommanderHomePage.SetActive(true);
            uiCmdShop.SetActive(false);
            FlushSelfCommander();
        }
        else
        {
            // The recruit path first runs AutoRefurbish, which regenerates the pool if its timer
            // has passed and then builds the page.
            AutoRefurbish();
            RecruitPageBtn.GetComponent<UIImageButton>().Enable(false);
        }

        // 刷新通货显示
        MoneyLabel.text = Player.PlayerBase.muMoney.ToString();
        OreLabel.text = Player.PlayerBase.muOre.ToString();
        SenOreLable.text = Player.PlayerBase.muSeniorOre.ToString();
        TokenLable.text = Player.PlayerBase.muToken.ToString();
    }

    void OnDestroy()
    {
        UIMgr.GetInstence().HideUI(PathConfig.CommanderDelUI);
 
        //关闭物品tip
        UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
    }

    void OnEnable()
    {
        // The input hold is paired with the recover call in OnDisable.
        GameInputEx.HoldListener();
        EventMgr.RegisterEvent(EventEnum.OnCommanderExpChange, OnCommanderExpChange);
        EventMgr.RegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
        EventMgr.UnRegisterEvent(EventEnum.OnCommanderExpChange, OnCommanderExpChange);
        EventMgr.UnRegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
        UIMgr.GetInstence().HideUI(PathConfig.AgaigVerifyUIDir);
    }

    public void FlushRecruitPage()
    {
        CommanderList.GetComponent<UIDraggablePanel>().ResetPosition();
        ComRecruitList ComList = (ComRecruitList)CommanderList.GetComponent<ComRecruitList>();
        if (null != ComList)
        {
            ComList.InitRecruit();
        }

        RecruitPage.SetActive(true);
        SelfCommanderPange.SetActive(false);
        // Adding a fresh PanelLoader re-arms the load gate, and OnLoadFinish sets the flag back to
        // true.
        mIsLoadFinish = false;
        gameObject.AddComponent<PanelLoader>();
        gameObject.GetComponent<PanelLoader>().onCallback = OnLoadFinish;
    }

    public void FlushSelfCommander()
    {
        CommanderList.GetComponent<UIDraggablePanel>().ResetPosition();
        ComRecruitList ComList = (ComRecruitList)CommanderList.GetComponent<ComRecruitList>();
        if (null != ComList)
        {
            ComList.InitSelf();
        }

        if (mOpenType == 1)
        {
            Exp.text = Player.PlayerBase.mCommanderExp.ToString();
            // The shown limit of 10 matches the cap checked by the recruit button.
            Count.text = Player.Commander.Count.ToString() + "/" + 10.ToString();
        }
        else
        {
            CommanderPoolExp.text = Player.PlayerBase.mCommanderExp.ToString();
            CommanderCount.text = Player.Commander.Count.ToString() + "/" + 10.ToString();
            RecruitPage.SetActive(false);
            SelfCommanderPange.SetActive(true);
        }
        mIsLoadFinish = false;
        gameObject.AddComponent<PanelLoader>();
        gameObject.GetComponent<PanelLoader>().onCallback = OnLoadFinish;
    }

    public void DelCommanderFlush(long uGUID)
    {
        ComRecruitList ComList = (ComRecruitList)CommanderList.GetComponent<ComRecruitList>();
        if (null != ComList)
        {
            ComList.DelFlush(uGUID);
        }

        if (mOpenType == 1)
        {
            Exp.text = Player.PlayerBase.mCommanderExp.ToString();
            Count.text = Player.Commander.Count.ToString() + "/" + 10.ToString();
        }
        else
        {
            CommanderPoolExp.text = Player.PlayerBase.mCommanderExp.ToString();
            CommanderCount.text = Player.Commander.Count.ToString() + "/" + 10.ToString();
        }
    }

    public static void ShowRecruit()
    {
        if (mInstance)
        {
            mInstance.FlushRecruitPage();
        }
    }

    public static void FlushButton()
    {
        if (mInstance)
        {
            mInstance.GetComponentInChildren<ComRecruitList>().FlushButton();
        }
    }

    public static void FlushDelCommander(long uGUID)
    {
        if (mInstance)
        {
            mInstance.DelCommanderFlush(uGUID);
        }        
    }

    public static void Hide()
    {
        UIMgr.GetInstence().HideUI(PathConfig.CommanderRecruitUI);
        ShipOperate.mIsCalcEffect = true;
    }

    private void RecruitPageBtnOnClick(GameObject go)
    {
        if (!mIsLoadFinish)
        {
            return;
        }
        ShowRecruit();
        RecruitPageBtn.GetComponent<UIImageButton>().Enable(false);
        SelfPageBtn.GetComponent<UIImageButton>().Enable(true);
    }

    private void SelfPageBtnOnClick(GameObject go)
    {
        if (!mIsLoadFinish)
        {
            return;
        }
        FlushSelfCommander();
        RecruitPageBtn.GetComponent<UIImageButton>().Enable(true);
        SelfPageBtn.GetComponent<UIImageButton>().Enable(false);
    }

    void OnExit(GameObject obj)
    {
        Hide();
    }

    void OnCommanderExpChange(EventArgEx ex)
    {
        if (mOpenType == 1)
        {
            if (null != Exp)
            {
                Exp.text = Player.PlayerBase.mCommanderExp.ToString();
            }
        }
        else
        {
            if (null != CommanderPoolExp)
            {
                CommanderPoolExp.text = Player.PlayerBase.mCommanderExp.ToString();
            }
        }
    }

    void OnLoadFinish()
    {
        mIsLoadFinish = true;
    }

    void Update()
    {
        // The countdown only runs while the recruit page is open; the own-commander page leaves
        // the timer alone.
        if (!RecruitPage.activeSelf) return;
        // This is the number of seconds until the next automatic refresh; zero or below means the
        // refresh is due.
        int time = (int)(Player.PlayerBase.mRecruitTime - Player.GetCurServerTime());
        if (gameObject.activeSelf)
        {
            if (time > 0)
            {
                TimeText.text = GameTool.GetStrTimeBySecond(time);
            }
            else
            {
                TimeText.text = "0";
                // Every frame at or past zero queues another call. AutoRefurbish cancels all
                // pending calls before rebuilding, and once it moves mRecruitTime forward the
                // countdown is positive again.
                Invoke("AutoRefurbish", 1.0f);
            }
        }
    }

    // 获取是否可以点击,防止用户狂点
    private bool CheckClickTime()
    {
        // At most one click per second of game time is accepted; faster clicks show a tip and are
        // dropped.
        float now = Time.time;
        if (now - mLastMuitiClickTime > 1.0f)
        {
            mLastMuitiClickTime = now;
            return true;
        }
        else
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ApmHotHigt));
            return false;
        }
    }
    void OnClickRefurbishBtn(GameObject go)
    {
        if (!mIsLoadFinish)
            return;

        if (!CheckClickTime())
            return;

        // Clicks during the cooldown are ignored without a message. The cooldown restarts even
        // when only the confirm dialog was opened.
        if (mCooldownTime <= Player.GetCurServerTime())
        {
            uint uMoney = Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN);


            uint CoseMoney = GameConfigField.GetValue(GameConfigKeys.RefurbishCostMoney);
            // Without enough tokens the confirmation is skipped and ProcRefurbish runs directly
            // with a null sender.
            if (uMoney < CoseMoney)
            {
                ProcRefurbish(null);
            }
            else
            {
                string verifyInfo = Table<StrDicField>.GetField((int)STRDIC_TYPE.RefurbishCommander).mStrContent;
                verifyInfo = string.Format(verifyInfo, CoseMoney);
                AgainToVerify.ShowVerifyInfo(verifyInfo, ProcRefurbish, SettingMgr.PlayFlag.Play_CMD_Refresh);
            }

            mCooldownTime = Player.GetCurServerTime() + Cooldownd;
        }
    }

    void OnClickCmdShophBtn(GameObject go)
    {
        // The shop opens only at or above the configured player level; below it, a tip shows the
        // required level.
        uint level = GameConfigField.GetValue(GameConfigKeys.CommanderShopLv);
        if (Player.PlayerBase.muLevel < level)
        {
            CommonTip.PushMsg(string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.LevelOpenFunction).mStrContent, level));
            return;
        }
        UIMgr.GetInstence().ShowUI(PathConfig.DynamicShopUI, ShopType.CommanderExp);
    }

    void ProcRefurbish(GameObject go)
    {
        // 刷新配将列表
        uint CoseMoney = GameConfigField.GetValue(GameConfigKeys.RefurbishCostMoney);

        CommonCurrencyCmd cmd = new CommonCurrencyCmd();
        cmd.SetType(CurrencyLogicType.CULOGIC_RECEUIR_FLUSH);
        cmd.SetArgs(OnExChangeOk, null);
        cmd.AddCost(CurrencyType.TOKEN, CoseMoney);
        CurrencyExProxy.UseCurrency(cmd);

        AgainToVerify.CloseVerifyUI();
    }

    void OnExChangeOk(CommonCurrencyCmd cmd)
    {
        uint now = Player.GetCurServerTime();

        // After the paid exchange succeeds, the request goes out with IsMoney 1. The pool is then
        // rebuilt locally with the same timestamp before the page is redrawn.
        Player.SendMessage(new CSReqRecruitList() { IsMoney = 1, ReqTime = now, BuildGUID = HomeUIBase.BuildGUID }, Player.GameSession);
        CommanderOpeater.CreateRecruitCommnaderList(HomeUIBase.BuildGUID, now);
        FlushRecruitPage();
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_COMMANDER_FLUSH);
    }

    void AutoRefurbish()
    {
        uint now = Player.GetCurServerTime();
        // Nothing is regenerated before the stored refresh time, but the page is still rebuilt
        // below.
        if (now >= Player.PlayerBase.mRecruitTime)
        {
            uint curRefurbish = GameConfigField.GetValue(GameConfigKeys.CommnaderRecruitTime);  // 自动刷新时间
            int vipLevel = Player.GetVIPLevel();
            VipInfoField vipInfo = Table<VipInfoField>.GetField(vipLevel);
            // The configured interval is scaled by the VIP rate as a percentage and rounded up.
            // For example, 3600 seconds at rate 80 gives ceil(2880.0) = 2880.
            curRefurbish = (uint)(Mathf.CeilToInt(curRefurbish * vipInfo.miCommanderRefreshTimeRate * 1.0F / 100));   // vip这里为*1.00，自己乘以系数
            // This skips every whole interval already missed, so the next refresh time lands after
            // now. With an interval of 2880 and now 6000 seconds past mRecruitTime, index is 2 and
            // mRecruitTime moves ahead by 3 * 2880 = 8640, leaving 2640 seconds to wait.
            uint index = (now - Player.PlayerBase.mRecruitTime) / curRefurbish;
            Player.PlayerBase.mRecruitTime += (index + 1) * curRefurbish;

            CommanderOpeater.CreateRecruitCommnaderList(HomeUIBase.BuildGUID, now);
            Player.SendMessage(new CSReqRecruitList() { IsMoney = 0, ReqTime = now, BuildGUID = HomeUIBase.BuildGUID });
            // 下发刷新配将列表
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_COMMANDER_FLUSH);
        }
        // Clears any calls queued by Update while the countdown sat at zero.
        CancelInvoke("AutoRefurbish");
        FlushRecruitPage();
    }

    void OnCurrencyChange(EventArgEx arg)
    {
        // 刷新通货显示
        MoneyLabel.text = Player.PlayerBase.muMoney.ToString();
        OreLabel.text = Player.PlayerBase.muOre.ToString();
        SenOreLable.text = Player.PlayerBase.muSeniorOre.ToString();
        TokenLable.text = Player.PlayerBase.muToken.ToString();
    }
}
