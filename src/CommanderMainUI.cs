/*
 * Shows one commander's details in a panel with three tabs: base attributes, battle lineup and
 * speciality. Labels and sprites are filled from the commander's archive and from table rows.
 * Start picks the commander GUID, wires the buttons and opens the tab chosen by
 * GoToDestination.mUIFlag. Each tab flush attaches a PanelLoader if none exists and clears
 * mIsLoadFinish until that loader's callback runs. While the flag is false, tab clicks and lineup
 * refreshes are ignored. Currency and commander-exp events keep the top labels current.
 */
using UnityEngine;

public class CommanderMainUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened panel; the static helpers GetCommanderGUID and
    /// FlushEye reach the panel through it.
    /// </summary>
    public static CommanderMainUI mInstance = null;
    /// <summary>
    /// Minimum player level for the lineup tab. With the value 4 and a level-3 player, clicking the
    /// tab pushes a tip instead of switching pages.
    /// </summary>
    public int EyeOpenLevel = 4;
    /// <summary>
    /// Minimum player level for the speciality tab, checked the same way as EyeOpenLevel.
    /// </summary>
    public int UpGrageOpenLv = 5;
    public GameObject BaseAttrPage = null;
    public GameObject LineUpPage = null;
    public SpecialitySkill SpecialityPage = null;
    public GameObject HeadObj = null;
    public CommanderUpGrade UpGradePage = null;
    public GameObject BaseAttrButton = null;
    public GameObject LineupButton = null;
    public GameObject SpecialityBtn = null;
    public GameObject ExitBtn = null;
    public UILabel Name = null;
    public UISprite Head = null;
    public UILabel Level = null;
    public UISprite UpGrade = null;
    public UILabel CommanderExpPool = null;
    public UILabel MoneyLabel = null;
    public UILabel OreLabel = null;
    public UILabel SenOreLable = null;
    public UILabel TokenLable = null;
    /// <summary>
    /// SkillName and SkillTip are filled in step by one shared index, while ActiveSkillName has its
    /// own index in FlushSkill.
    /// </summary>
    public UILabel[] SkillName = null;
    public UILabel[] SkillTip = null;
    public UILabel[] ActiveSkillName = null; 
    public UILabel BattleEffect = null;
    public UISprite QualitySp = null;
    public GameObject SkillObj1 = null;
    public GameObject SkillObj2 = null;
    public GameObject ResetSkillBtn = null;
    /// <summary>
    /// GUID of the commander shown. Values of 0 or less from the UI argument are replaced in Start.
    /// </summary>
    private long mCurCommanderGUID = 0;

    private SimpleBlinkBtn mBlinkBtn = null;

    /// <summary>
    /// Starts true, becomes false when a flush attaches a PanelLoader, and returns to true in
    /// onCallback.
    /// </summary>
    private bool mIsLoadFinish = true;

    public bool IsLoadFinish
    {
        get
        {
            return mIsLoadFinish;
        }
    }

    public long CommanderGUID
    {
        set
        {
            mCurCommanderGUID = value;
        }
        get
        {
            return mCurCommanderGUID;
        }
    }

    void Awake()
    {
        mInstance = this;
    }

    void Start()
    {
        
        BlinkTipCollect.ToggleCommander = false;
        
        // The UI argument defaults to 0 when none was passed, so the check below falls back to the
        // player's current commander.
        mCurCommanderGUID = (long)UIMgr.GetInstence().GetUIArg<long>(PathConfig.CommanderUIdir, 0);

        if (mCurCommanderGUID <= 0)
        {
            mCurCommanderGUID = Player.CurCommanderGUID;
        }

        UIEventListener.Get(BaseAttrButton).onClick = OnTabBtnClick;
        UIEventListener.Get(LineupButton).onClick = OnTabBtnClick;
        UIEventListener.Get(SpecialityBtn).onClick = OnTabBtnClick;
        UIEventListener.Get(ExitBtn).onClick = OnClickExitBtn;
        UIEventListener.Get(ResetSkillBtn).onClick = OnClickResetSkillBtn;
        mBlinkBtn = SpecialityBtn.GetComponent<SimpleBlinkBtn>();

        // Passing null is fine because FlushMoney never reads its argument.
        FlushMoney(null);
        // A flag of 1 opens speciality, 2 opens lineup, and anything else shows the base page.
        // That path calls FlushBase directly, so it disables the base button itself rather than
        // going through OnTabBtnClick.
        if (GoToDestination.mUIFlag == 1)
        {
            OnTabBtnClick(SpecialityBtn);
        }
        else if (GoToDestination.mUIFlag == 2)
        {
            OnTabBtnClick(LineupButton);
        }
        else
        {
            FlushBase(CommanderGUID);
            BaseAttrButton.GetComponent<UIImageButton>().Enable(false);
        }
    }

    void OnEnable()
    {
        // Listeners are added each time the panel is enabled and removed in OnDestroy.
        EventMgr.RegisterEvent(EventEnum.OnCommanderExpChange, OnCommanderExpChange);
        EventMgr.RegisterEvent(EventEnum.OnCurrencyChange, FlushMoney);
    }

    void OnDestroy()
    {
       EventMgr.UnRegisterEvent(EventEnum.OnCommanderExpChange, OnCommanderExpChange);
        EventMgr.UnRegisterEvent(EventEnum.OnCurrencyChange, FlushMoney);
    }

    //刷新技能信息
    public void FlushSkill(long uGUID)
    {
        CommanderArchive info = CommanderOpeater.GetCommanderByGUID(uGUID);
        if (info == null)
        {
            return;
        }
        foreach (UILabel lb in SkillName)
        {
            lb.text  =  string.Empty;
        }
        foreach (UILabel lb in SkillTip)
        {
            lb.text = string.Empty;
        }
        foreach (UILabel lb in ActiveSkillName)
        {
            lb.text = string.Empty;
        }

        int allIndex = 0;
        int ActiveIndex = 0;
        uint[] teams = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM ];
        int ShipCount = 0;

        // The saved team and ship count are passed to GetSkillIsActive for each active skill.
        PlayerInterface.GetTeamDataFormFile (out ShipCount, out teams);

        foreach (CommanderSkill skill in info.mSkillList)
        {
            if (skill.m_uSkillID <= 0)
            {
                continue;
            }
            if (skill.m_uSkillType == (byte)CommanderSkillType.SKILL_TYPE_BATTLE)//普通技能
            {
                SpellField cfg = Table<SpellField>.GetField((int)skill.m_uSkillID);
                SkillName[allIndex].text = cfg.mSpellName;
                SkillTip[allIndex].text = cfg.mSpellTip;
                allIndex++;
            }
            else if (skill.m_uSkillType == (byte)CommanderSkillType.SKILL_TYPE_ACTIVE) //必杀技能
            {
                SpellField SkilCfg = Table<SpellField>.GetField((int)skill.m_uSkillID);
                // A result of 1 shows the plain name. Any other result prefixes the name with a
                // markup tag so the skill is shown differently.
                if (CommanderOpeater.GetSkillIsActive(uGUID, (int)skill.m_uSkillID,teams,ShipCount) == 1)
                {
                    ActiveSkillName[ActiveIndex].text = SkilCfg.mSpellName;
                }
                else
                {
                    ActiveSkillName[ActiveIndex].text = "[999999]" + SkilCfg.mSpellName; 
                }
                ActiveIndex++;
                continue;
            }
            else  //被动技能
            {
                CommanderSkillField cfg = Table<CommanderSkillField>.GetField((int)skill.m_uSkillID);
                SkillName[allIndex].text = cfg.mSkillName;
                SkillTip[allIndex].text = cfg.mSkillDesc  ;
                allIndex++;
            }
        }
        // Each skill refresh also updates the exp pool, the currencies and the battle force label.
        CommanderExpPool.text = Player.PlayerBase.mCommanderExp.ToString();
        FlushMoney(null);
        FlushBtEffect();
    }

    public void FlushBtEffect()
    {
        // Concatenating with string.Empty turns the team force value into label text.
        BattleEffect.text = string.Empty + ShipOperate.GetTeamForce(Player.Team.Troop,Player.MainShipIndex);
    }

    //刷新头像
    public void  FulshHead(long uGUID)
    {
        CommanderArchive info = CommanderOpeater.GetCommanderByGUID(uGUID);
        if (info == null)
        {
            return;
        }
        CommanderField cfg = Table<CommanderField>.GetField(info.muCommanderType );
        if (cfg == null)
        {
            return;
        }
        Name.text = cfg.mCommanderName;
        Level.text = info.muLevel.ToString ();
        // A SpriteLoader that no PanelLoader has applied yet is reused, so the portrait, quality
        // and rank sprites follow the GUID passed.
        {
            SpriteLoader spLoader = Head.GetComponent<SpriteLoader>();
            if (null == spLoader)
                spLoader = Head.gameObject.AddComponent<SpriteLoader>();
            spLoader.atlasPath = cfg.mAltas;
            spLoader.spriteName = cfg.mImageName;
        }
        {
            SpriteLoader spLoader = QualitySp.GetComponent<SpriteLoader>();
            if (null == spLoader)
                spLoader = QualitySp.gameObject.AddComponent<SpriteLoader>();
            spLoader.atlasPath = cfg.mSelectAltas;
            spLoader.spriteName = cfg.mSelectImageName;
        }
       
       
        ComUpGradeLvSpriteFleld UpGradeCfg = Table<ComUpGradeLvSpriteFleld>.GetField((int)info.mUpGradeLv);
        {
            SpriteLoader spLoader = UpGrade.GetComponent<SpriteLoader>();
            if (null == spLoader)
                spLoader = UpGrade.gameObject.AddComponent<SpriteLoader>();
            spLoader.atlasPath = UpGradeCfg.mAltas;
            spLoader.spriteName = UpGradeCfg.mImageName;
        }
    }

    /// <summary>
    /// Only the level label changes; the other head parts keep their values.
    /// </summary>
    public void FlushLevel(ushort uLevel)
    {
        Level.text = uLevel.ToString();
    }

    //刷新战斗布阵
    public void FlushBattleEye(long uGUID)
    {
        if (!mIsLoadFinish )
        {
            return;
        }
        LineUpPage.SetActive(true);
       LineUpPage.GetComponent<CommanderEye>().Flush(uGUID);
       FlushBtEffect();
        // A loader is attached only when none exists, so repeated flushes during loading don't
        // stack loaders.
        if (null == gameObject.GetComponent<PanelLoader>())
        {
            mIsLoadFinish = false;
            PanelLoader pl = gameObject.AddComponent<PanelLoader>();
            pl.onCallback = new PanelLoader.OnCallback(onCallback);
        }
    }

    //刷新基础属性界面
    public void FlushBase(long uGUID)
    {
        FlushSkill(uGUID);

        FulshHead(uGUID);
        BaseAttrPage.SetActive(true);
        BaseAttrPage.GetComponent<CommanderBase>().Flush(uGUID);

        if (null == gameObject.GetComponent<PanelLoader>())
        {
            mIsLoadFinish = false;
            PanelLoader pl = gameObject.AddComponent<PanelLoader>();
            pl.onCallback = new PanelLoader.OnCallback(onCallback);
        }
    }

    /// <summary>
    /// Same sequence as FlushBase, but activates the speciality page instead.
    /// </summary>
    public void FlushSpeciality(long uGUID)
    {
        FlushSkill(uGUID);

        FulshHead(uGUID);
        SpecialityPage.gameObject.SetActive(true);
        SpecialityPage.Flush(uGUID);
        if (null == gameObject.GetComponent<PanelLoader>())
        {
            mIsLoadFinish = false;
            PanelLoader pl = gameObject.AddComponent<PanelLoader>();
            pl.onCallback = new PanelLoader.OnCallback(onCallback);
        }
    }

    public void FlushMoney(EventArgEx arg)
    {
        MoneyLabel.text = Player.PlayerBase.muMoney.ToString();
        OreLabel.text = Player.PlayerBase.muOre.ToString();
        SenOreLable.text = Player.PlayerBase.muSeniorOre.ToString();
        TokenLable.text = Player.PlayerBase.muToken.ToString();
    }

    /// <summary>
    /// Reads through mInstance, so it needs a panel that has already run Awake.
    /// </summary>
    public static long GetCommanderGUID()
    {
        return mInstance.CommanderGUID;
    }

    /// <summary>
    /// Unity's bool conversion on mInstance skips the call when no panel exists or it has been
    /// destroyed.
    /// </summary>
    public static void FlushEye(long uGUID)
    {
        if(mInstance )
        {
            mInstance.FlushBattleEye(uGUID);
        }
    }

    /// <summary>
    /// Clearing the flag makes the next opening start on the base tab.
    /// </summary>
    void OnClickExitBtn(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.CommanderUIdir);
        GoToDestination.mUIFlag = 0;
    }

    // Rebuilds the shown commander's skills (CommanderSkillCmd) for its table's reset price.
    void OnClickResetSkillBtn(GameObject go)
    {
        CommanderArchive info = CommanderOpeater.GetCommanderByGUID(CommanderGUID);
        if (info == null)
        {
            return;
        }
        CommanderField field = Table<CommanderField>.GetField(info.muCommanderType);
        CommanderSkillCmd cmd = new CommanderSkillCmd();
        cmd.mGUID = CommanderGUID;
        cmd.AddCost((CurrencyType)field.mResetSkillMoneyID, (uint)field.mSkillCostMoney);
        CurrencyExProxy.UseCurrency(cmd);
    }

    /// <summary>
    /// All three buttons are enabled and then the clicked one is disabled, which marks it as the
    /// current tab. If the player's level is below the tab's requirement, a tip formatted with that
    /// level is pushed and the pages are left as they were.
    /// </summary>
    void OnTabBtnClick(GameObject go)
    {
        if (!mIsLoadFinish)
        {
            return;
        }
        GoToDestination.mUIFlag = 0;
        BaseAttrButton.GetComponent<UIImageButton>().Enable(true);
        LineupButton.GetComponent<UIImageButton>().Enable(true);
        SpecialityBtn.GetComponent<UIImageButton>().Enable(true);

        go.GetComponent<UIImageButton>().Enable(false);

        if (go == LineupButton)
        {
            if(EyeOpenLevel  > Player.PlayerBase.muLevel )
            {
                CommonTip.PushMsg(string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.LevelOpenFunction).mStrContent, EyeOpenLevel));
                return;
            }
            BaseAttrPage.SetActive(false);
            SpecialityPage.gameObject.SetActive(false);
            SkillObj1.SetActive(false);
            SkillObj2.SetActive(false);
            HeadObj.SetActive(false);
            FlushBattleEye(CommanderGUID);
        }
        else if (go == SpecialityBtn)
        {
            if (UpGrageOpenLv > Player.PlayerBase.muLevel)
            {
                CommonTip.PushMsg(string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.LevelOpenFunction).mStrContent, UpGrageOpenLv));
                return;
            }
            // Opening speciality turns off the blink on its button.
            mBlinkBtn.toggle = false;
            BaseAttrPage.SetActive(false);
            LineUpPage.SetActive(false);
            HeadObj.SetActive(true);
            SkillObj1.SetActive(true);
            SkillObj2.SetActive(true);
            FlushSpeciality(CommanderGUID);
        }
        else
        {
            LineUpPage.SetActive(false);
            SpecialityPage.gameObject.SetActive(false);
            HeadObj.SetActive(true);
            SkillObj1.SetActive(true);
            SkillObj2.SetActive(true);
            FlushBase(CommanderGUID);
        }
    }

    /// <summary>
    /// Passed as the PanelLoader callback, and it re-enables tab switching.
    /// </summary>
    public void onCallback()
    {
        mIsLoadFinish = true;
    }

    /// <summary>
    /// Adds a PanelLoader without a callback and leaves mIsLoadFinish unchanged, unlike the tab
    /// flushes.
    /// </summary>
    public void ShowGrade()
    {
        UpGradePage.gameObject.SetActive(true);
        UpGradePage.Flush(CommanderGUID);
        if (null == gameObject.GetComponent<PanelLoader>())
        {
            gameObject.AddComponent<PanelLoader>();
        }
    }

    /// <summary>
    /// Skips the update when the exp label reference is gone, since the event can arrive at any
    /// time while the handler is registered.
    /// </summary>
    private void OnCommanderExpChange(EventArgEx arg)
    {
        if ((null == CommanderExpPool))
        {
            return ;
        }

        CommanderExpPool.text = Player.PlayerBase.mCommanderExp.ToString();
    }
}
