/*
 * Shows the detail window for one recruit-pool commander, chosen by the slot index passed as the
 * window's first argument. Start reads that index, hands it to the recruit button, fills the
 * player's four currency labels and the header, then opens the base tab. Each flush method fetches
 * the pool commander again by mSlotID and reads its type's table rows. The two tab buttons share
 * OnTabBtnClick, which switches between the base attributes page and the active-spell page and
 * refreshes whichever one it shows.
 */
using UnityEngine;

/// <summary>
/// 招募指挥官展示界面;
/// </summary>
public class RecruitComInfo : MonoBehaviour
{
    public GameObject BasePageBtn;
    public GameObject SpellPageBtn;
    public GameObject RecruitButton;
    public GameObject CloseBtn;

    public UISlider AttackGrowth;
    public UISlider DefenceGrowth;
    public UISlider ShieldGrowth;
    public UISlider CommandGrowth;
    public UILabel Attack;
    public UILabel Defence;
    public UILabel Shield;
    public UILabel Command;
    public UILabel Name;
	public UISprite Head;
	public UILabel Level;
    public UISprite UpGrade;
    public UILabel[] SkillName;
	public UILabel[] SkillTip;
    public UILabel[] ActiveSkillName;
    public UILabel MoneyLabel;
    public UILabel OreLabel;
    public UILabel SenOreLable;
    public UILabel TokenLable;
    public UISprite CostMoneyType;
    public UILabel CostMoney;
    public UILabel[] SkillNewName;
    public UILabel[] SkillNewTip;
    public GameObject BaseObj;
    public GameObject SpellObj;
    public UISprite QualitySp;
    /// <summary>
    /// Recruit pool index read from UI argument 0 in Start; every flush method looks the commander
    /// up with it.
    /// </summary>
    public int mSlotID;

    void Start()
    {
        // Read first, because the recruit button and every flush below depend on it.
        mSlotID = UIMgr.GetInstence().GetUIArg<int>(PathConfig.RecruitComInfoPath,0);
        RecruitButton.GetComponent<ComRecruitBtn>().mSlotID = mSlotID;
        // += keeps the recruit button's existing click handlers and adds closing the window; the
        // tab and close buttons use = and replace theirs.
        UIEventListener.Get(RecruitButton).onClick += RecruitButtonOnClick;
        UIEventListener.Get(BasePageBtn).onClick = OnTabBtnClick;
        UIEventListener.Get(SpellPageBtn).onClick = OnTabBtnClick;
        UIEventListener.Get(CloseBtn).onClick = CloseBtnOnClik;
        MoneyLabel.text = Player.PlayerBase.muMoney.ToString();
        OreLabel.text = Player.PlayerBase.muOre.ToString();
        SenOreLable.text = Player.PlayerBase.muSeniorOre.ToString();
        TokenLable.text = Player.PlayerBase.muToken.ToString();
        FlushHead();
        // Opens on the base tab, which also fills the attributes, growth bars and recruit price.
        OnTabBtnClick(BasePageBtn);

        gameObject.AddComponent<PanelLoader>();
    }

    /// <summary>
    /// Empties the header skill labels so that labels FlushHead leaves unused stay blank.
    /// </summary>
    void Clear()
    {
        foreach(UILabel label in SkillName)
        {
            label.text = string.Empty;
        }

        foreach(UILabel label in SkillTip)
        {
            label.text = string.Empty;
        }

	    foreach(UILabel label in ActiveSkillName)
	    {
		    label.text = string.Empty;
	    }
    }
    /// <summary>
    /// 刷新头像;
    /// </summary>
    public void FlushHead()
    {
        Clear();
        // Expects the pool entry and its CommanderField row to exist; a missing one throws on the
        // lines below.
        CommanderArchive commander = CommanderOpeater.GetRecruitPoolCommander(mSlotID);
        CommanderField field = Table<CommanderField>.GetField(commander.muCommanderType);
        Name.text = field.mCommanderName;
        Level.text = commander.muLevel.ToString();

        {
            SpriteLoader loader = Head.GetComponent<SpriteLoader>();
            if (null == loader)
                loader = Head.gameObject.AddComponent<SpriteLoader>();
            loader.atlasPath = field.mAltas;
            loader.spriteName = field.mImageName;
        }

        {
            SpriteLoader loader = QualitySp.GetComponent<SpriteLoader>();
            if (null == loader)
                loader = QualitySp.gameObject.AddComponent<SpriteLoader>();
            loader.atlasPath = field.mSelectAltas;
            loader.spriteName = field.mSelectImageName;

        }

        // 加载显示指挥官星级头像
        ComUpGradeLvSpriteFleld LvField = Table<ComUpGradeLvSpriteFleld>.GetField((int)commander.mUpGradeLv);

        {
            SpriteLoader uploader = UpGrade.GetComponent<SpriteLoader>();
            if (null == uploader)
                uploader = UpGrade.gameObject.AddComponent<SpriteLoader>();
            uploader.atlasPath = LvField.mAltas;
            uploader.spriteName = LvField.mImageName;
        }

        // idx counts the battle and commander skills that share SkillName and SkillTip; idx2
        // counts the active skills in ActiveSkillName. Entries with id 0 are skipped and take no
        // label. For example, with skills [battle, 0, active, passive], battle goes to label 0,
        // active to active label 0 and passive to label 1. Each label array must hold every skill
        // of its kind, or indexing throws.
        int idx = 0;
        int idx2 = 0;

        foreach (CommanderSkill skill in commander.mSkillList)
        {
            if (skill.m_uSkillID <= 0)
            {
                continue;
            }

            // Battle and active skills read SpellField; any other skill type reads
            // CommanderSkillField.
            if (skill.m_uSkillType == (int)CommanderSkillType.SKILL_TYPE_BATTLE)
            {
                SpellField spellField = Table<SpellField>.GetField((int)skill.m_uSkillID);
                SkillName[idx].text = spellField.mSpellName;
                SkillTip[idx].text = spellField.mSpellTip;

                ++idx;
            }
			else if(skill.m_uSkillType == (int)CommanderSkillType.SKILL_TYPE_ACTIVE)
			{		
                SpellField spellField = Table<SpellField>.GetField((int)skill.m_uSkillID);
                ActiveSkillName[idx2].text = spellField.mSpellName;
				
                ++idx2;
			}
            else
            {
                CommanderSkillField SkillField = Table<CommanderSkillField>.GetField((int)skill.m_uSkillID);
                SkillName[idx].text = SkillField.mSkillName;
                SkillTip[idx].text = SkillField.mSkillDesc;

                ++idx;
            }
        }
    }

    /// <summary>
    /// 刷新基础属性;
    /// </summary>
    public void FlushBase()
    {
        CommanderArchive commander = CommanderOpeater.GetRecruitPoolCommander(mSlotID);
        CommanderField field = Table<CommanderField>.GetField(commander.muCommanderType);
        // 攻击;
        Attack.text = commander.mAttack.ToString();
        // 防御;
        Defence.text = commander.mDefence.ToString();
        // 护盾;
        Shield.text = commander.mShield.ToString();
        // 指挥力;
        uint uCommanand = commander.mCommand / 10;
        Command.text = uCommanand.ToString();
        // 士气;
        AttackGrowth.sliderValue = (float)commander.mAttackGrowth/(float)field.mMaxAttactGrowth;
        // 物防 
		DefenceGrowth.sliderValue = (float)commander.mDefGrowth/(float)field.mMaxDefenceGrowth;
        // 护盾
		ShieldGrowth.sliderValue = (float)commander.mShieldGrowth/(float)field.mMaxShieldGrowth;
        // 指挥力
		CommandGrowth.sliderValue = (float)commander.mCommandGrowth/(float)field.mMaxCommandGrowth;

        // The price comes from the recruit table row for this commander type, and that row's
        // currency type picks the CurrencyField giving the icon's atlas and sprite.
        CommanderRecruitField recruitField = Table<CommanderRecruitField>.GetField(commander.muCommanderType);

        CostMoney.text = recruitField.mCostMoney.ToString();

        CurrencyField curfield = Table<CurrencyField>.GetField(recruitField.mCurrencyType);
        CostMoneyType.gameObject.AddComponent<SpriteLoader>();
        CostMoneyType.GetComponent<SpriteLoader>().atlasPath = curfield.mStrAtlas;
        CostMoneyType.GetComponent<SpriteLoader>().spriteName = curfield.mStrSpriteName;
    }

    private void FlushSpell()
    {
        CommanderArchive commander = CommanderOpeater.GetRecruitPoolCommander(mSlotID);
        foreach (UILabel label in SkillNewName)
        {
            label.text = string.Empty;
        }

        foreach (UILabel label in SkillNewName)
        {
            label.text = string.Empty;
        }

        // Only active skills are listed here, packed from label 0 upward in skill-list order.
        int idx = 0;
        for (int i = 0, len = commander.mSkillList.Length; i < len; ++i)
        {
            CommanderSkill skill = commander.mSkillList[i];
            if (skill.m_uSkillID <= 0)
            {
                continue;
            }

            if (skill.m_uSkillType == (int)CommanderSkillType.SKILL_TYPE_ACTIVE)
            {
                SpellField spellField = Table<SpellField>.GetField((int)skill.m_uSkillID);
                SkillNewName[idx].text = spellField.mSpellName;
                SkillNewTip[idx].text = spellField.mSpellTip;
                ++idx;
            }
        }

        //隐藏多余的技能框，禁用拖拽效果
        //技能框对象的父对象绑定有UIDrapContent脚本
        UIDragPanelContents currentActive = null;
        // Label holders after the last filled skill are hidden, and the first such holder's drag
        // component is kept for the check below. For example, with five labels and two active
        // skills, holders 2 to 4 are hidden.
        for (int i = idx; i < SkillNewName.Length; i++)
        {
            UIDragPanelContents content = SkillNewName[i].transform.parent.GetComponent<UIDragPanelContents>();
            if (content != null) content.gameObject.SetActive(false);
            if (currentActive == null) currentActive = content;
        }

        //指定拖拽区域拖拽功能禁用
        if (currentActive != null && currentActive.draggablePanel != null && idx <= 3)
        {
            currentActive.draggablePanel.enabled = false;
        }
    
    }
	
    /// <summary>
    /// 关闭界面;
    /// </summary>
    /// <param name="go"></param>
    private void RecruitButtonOnClick(GameObject go)
    {
        // Runs alongside the recruit button's other click handlers and closes this window.
        UIMgr.GetInstence().HideUI(PathConfig.RecruitComInfoPath);
    }

    private void CloseBtnOnClik(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.RecruitComInfoPath);
    }


    private void OnTabBtnClick(GameObject go)
    {
        // Both tabs are re-enabled, then the clicked one is disabled, so only the current tab
        // cannot be clicked.
        BasePageBtn.GetComponent<UIImageButton>().Enable(true);
        SpellPageBtn.GetComponent<UIImageButton>().Enable(true);
        
        go.GetComponent<UIImageButton>().Enable(false);

        // A GameObject that is neither tab changes only the button states and leaves both pages as
        // they were.
        if (go == BasePageBtn)
        {		
            BaseObj.SetActive(true);		
            SpellObj.SetActive(false);
            FlushBase();
        }
        else if (go == SpellPageBtn)
        {	
           	
  		    BaseObj.SetActive(false);		
            SpellObj.SetActive(true); 
            FlushSpell();
        }
    }
}
