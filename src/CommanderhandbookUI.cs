/*
 * Fills the commander handbook detail panel for the id passed to UIMgr when this panel is shown.
 * Start reads that id and hooks the close and goto buttons, then calls Show. Show looks up the
 * CommanderField row and its growth group row and passes them to helpers, which write base stats,
 * computed full stats, skills, a talk line and eye attribute ranges into the labels. Goto sends
 * the player to the row's destination and hides both this panel and the Stronger panel.
 */
using UnityEngine;

public class CommanderhandbookUI : MonoBehaviour 
{
    public UISprite mSprite;
    public UISprite mBackground;
    public UILabel mNameLabel;
    public UILabel mMaxLvLabel;
    /// <summary>
    /// Star labels 1 to 4 show the growth group's min–max for attack, defence, shield and command;
    /// the StarMax labels show the span as "(0-span)".
    /// </summary>
    public UILabel mStarLabel_1;
    public UILabel mStarLabel_2;
    public UILabel mStarLabel_3;
    public UILabel mStarLabel_4;
    public UILabel mStarMaxLabel_1;
    public UILabel mStarMaxLabel_2;
    public UILabel mStarMaxLabel_3;
    public UILabel mStarMaxLabel_4;
    /// <summary>
    /// Min labels show the commander's own min–max per stat, and Max labels show its span; both
    /// command labels are divided by 10 in ShowPro.
    /// </summary>
    public UILabel mMinAttLabel;
    public UILabel mMinDefLable;
    public UILabel mMinShieldLable;
    public UILabel mMinCommandLable;
    public UILabel mMaxAttLabel;
    public UILabel mMaxDefLable;
    public UILabel mMaxShieldLable;
    public UILabel mMaxCommandLable;

    /// <summary>
    /// Filled by ShowFullPro: each MinFull label gets the low total only, and each MaxFull label
    /// gets the low–high range.
    /// </summary>
    public UILabel mMinFullAttLabel;
    public UILabel mMinFullDefLable;
    public UILabel mMinFullShieldLable;
    public UILabel mMinFullCommandLable;
    public UILabel mMaxFullAttLabel;
    public UILabel mMaxFullDefLable;
    public UILabel mMaxFullShieldLable;
    public UILabel mMaxFullCommandLable;
    /// <summary>
    /// SkillName/SkillTip receive every skill type except 3, and SkillNewName/SkillNewTip receive
    /// type 3. Each array must be at least as long as its count of valid entries in the skill row.
    /// </summary>
    public UILabel[] SkillName;
    public UILabel[] SkillTip;
    public UILabel[] SkillNewName;
    public UILabel[] SkillNewTip;
    public UILabel mCommanderTips;

    public UILabel mOutPutLabel;
    public UILabel mLvUpTips1;
    public UILabel mLvUpTips2;
    public UILabel mEyeAttLabel;
    public UILabel mEyeDefLabel;
    public UILabel mEyeShieldLabel;
    public UILabel mEyeHitLabel;
    public UILabel mEyeMissLabel;
    public UILabel mEyeBjLabel;

    public GameObject mCloseBtn;
    public GameObject mGotoBtn;
    /// <summary>
    /// Commander table id; -1 until Start reads it, and OnClickGoto looks up this same id.
    /// </summary>
    private int mTabID = -1;
	// Use this for initialization
	void Start () 
    {	
        // CommaderHelpChildUI and the handbook panel both pass the commander id as the ShowUI
        // argument for this path; argument 0 is read here.
        mTabID = UIMgr.GetInstence().GetUIArg<int>(PathConfig.CommanderhandbookUI, 0);
        UIEventListener.Get(mCloseBtn).onClick += OnClickClose;
        UIEventListener.Get(mGotoBtn).onClick += OnClickGoto;
        Show();
	}

    //关闭
    void OnClickClose(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.CommanderhandbookUI);
    }
    void OnClickGoto(GameObject obj)
    {
        CommanderField pTab = Table<CommanderField>.GetField(mTabID);
        // Navigates first, then hides this panel and also the Stronger panel.
        GoToDestination.Go(pTab.mGoToId);
        UIMgr.GetInstence().HideUI(PathConfig.CommanderhandbookUI);
        UIMgr.GetInstence().HideUI(PathConfig.StrongerUIPath);
    }
    void Show()
    {
        CommanderField pTab = Table<CommanderField>.GetField(mTabID);
        SpriteLoader mBrandLoad1 = mSprite.gameObject.AddComponent<SpriteLoader>();
        mBrandLoad1.atlasPath = pTab.mAltas;
        mBrandLoad1.spriteName = pTab.mImageName;
        SpriteLoader mBrandLoad2 = mBackground.gameObject.AddComponent<SpriteLoader>();
        mBrandLoad2.atlasPath = pTab.mSelectAltas;
        mBrandLoad2.spriteName = pTab.mSelectImageName;

        mNameLabel.text = pTab.mCommanderName;
        // Computed from the level table, not from the commander row; see GetMaxLv.
        mMaxLvLabel.text = GetMaxLv().ToString();
        CommanderGroupField pGroupTab = Table<CommanderGroupField>.GetField(pTab.mGrowthGroup);
        mStarLabel_1.text = pGroupTab.mAttackMin.ToString() + " - " + pGroupTab.mAttackMax.ToString();
        mStarLabel_2.text = pGroupTab.mDefMin.ToString() + " - " + pGroupTab.mDefMax.ToString();
        mStarLabel_3.text = pGroupTab.mShieldMin.ToString() + " - " + pGroupTab.mShieldMax.ToString();
        mStarLabel_4.text = pGroupTab.mCommandMin.ToString() + " - " + pGroupTab.mCommandMax.ToString();
        // The span is max minus min; for example mAttackMin 3 and mAttackMax 8 show "(0-5)".
        mStarMaxLabel_1.text = "(0-" + (pGroupTab.mAttackMax - pGroupTab.mAttackMin).ToString() + ")";
        mStarMaxLabel_2.text = "(0-" + (pGroupTab.mDefMax - pGroupTab.mDefMin).ToString() + ")";
        mStarMaxLabel_3.text = "(0-" + (pGroupTab.mShieldMax - pGroupTab.mShieldMin).ToString() + ")";
        mStarMaxLabel_4.text = "(0-" + (pGroupTab.mCommandMax - pGroupTab.mCommandMin).ToString() + ")";
        mOutPutLabel.text = pTab.mOutPutTips;
        mLvUpTips1.text = pTab.mTips1;
        mLvUpTips2.text = pTab.mTips2;
        ShowPro(pTab);
        ShowFullPro(pTab, pGroupTab);
        ShowSkill(pTab);
        ShowCommanderTips(pTab);
        ShowEyePro(pTab);

        // Adds a PanelLoader only if this object has none yet.
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
    }
    void ShowPro(CommanderField pTab)
    {        
        mMinAttLabel.text = pTab.mAttackMin.ToString() + " - " + pTab.mAttackMax.ToString();
        mMinDefLable.text = pTab.mDefMin.ToString() + " - " + pTab.mDefMax.ToString();
        mMinShieldLable.text = pTab.mShieldMin.ToString() + " - " + pTab.mShieldMax.ToString();
        // Command is divided by 10 with integer division, so a stored 125 appears as 12.
        mMinCommandLable.text = (pTab.mCommandMin / 10).ToString() + " - " + (pTab.mCommandMax / 10).ToString();
        mMaxAttLabel.text = "(0-" + (pTab.mAttackMax - pTab.mAttackMin).ToString() + ")";
        mMaxDefLable.text = "(0-" + (pTab.mDefMax - pTab.mDefMin).ToString() + ")";
        mMaxShieldLable.text = "(0-" + (pTab.mShieldMax - pTab.mShieldMin).ToString() + ")";
        // The span is divided after subtracting. For example, min 125 and max 250 give
        // (250-125)/10 = 12, while the shown ends 12 and 25 differ by 13.
        mMaxCommandLable.text = "(0-" + ((pTab.mCommandMax - pTab.mCommandMin)/10).ToString() + ")";
    }

    void ShowFullPro(CommanderField pTab, CommanderGroupField pGroupTab)
    {        
        ComUpGradeField pUpTab = Table<ComUpGradeField>.GetField(pTab.mID);
        int iCoefficient = (int)GameConfigField.GetValue(GameConfigKeys.AttackCoefficient);
        int iFixupValue = (int)GameConfigField.GetValue(GameConfigKeys.AttackfixupValue); 
        // Each full stat is the base value plus (fixup + growth value × coefficient) × 29, plus
        // the first three upgrade steps of the ComUpGradeField row with the same id. For example,
        // base 100, fixup 2, growth 3 and coefficient 4 give 100 + (2 + 12) × 29 = 506 before the
        // upgrades. The row's mUpGradeDataList needs at least three entries.
        int iMinAtt = pTab.mAttackMin + (iFixupValue + pGroupTab.mAttackMin * iCoefficient) * 29;
        int iMaxAtt = pTab.mAttackMax + (iFixupValue + pGroupTab.mAttackMax * iCoefficient) * 29;
        // Both ends add the same upgrade amounts, so the width of the range comes only from the
        // base and growth spans.
        for (int i = 0; i < 3; ++i )
        {
            iMinAtt += pUpTab.mUpGradeDataList[i].mAttack;
            iMaxAtt += pUpTab.mUpGradeDataList[i].mAttack;
        }
        mMinFullAttLabel.text = iMinAtt.ToString();
        mMaxFullAttLabel.text = iMinAtt.ToString() + " - " + iMaxAtt.ToString();

        // The same formula is repeated for defence, shield and command, each with its own
        // coefficient and fixup config keys.
        iCoefficient = (int)GameConfigField.GetValue(GameConfigKeys.DefenceCoefficient);
        iFixupValue = (int)GameConfigField.GetValue(GameConfigKeys.DefencefixupValue);
        int iMinDef = pTab.mDefMin + (iFixupValue + pGroupTab.mDefMin * iCoefficient) * 29;
        int iMaxDef = pTab.mDefMax + (iFixupValue + pGroupTab.mDefMax * iCoefficient) * 29;
        for (int i = 0; i < 3; ++i)
        {
            iMinDef += pUpTab.mUpGradeDataList[i].mDefence;
            iMaxDef += pUpTab.mUpGradeDataList[i].mDefence;
        }
        mMinFullDefLable.text = iMinDef.ToString();
        mMaxFullDefLable.text = iMinDef.ToString() + " - " + iMaxDef.ToString();

        iCoefficient = (int)GameConfigField.GetValue(GameConfigKeys.ShieldCoefficient);
        iFixupValue = (int)GameConfigField.GetValue(GameConfigKeys.ShieldfixupValue);
        int iMinShield = pTab.mShieldMin + (iFixupValue + pGroupTab.mShieldMin * iCoefficient) * 29;
        int iMaxShield = pTab.mShieldMax + (iFixupValue + pGroupTab.mShieldMax * iCoefficient) * 29;
        for (int i = 0; i < 3; ++i)
        {
            iMinShield += pUpTab.mUpGradeDataList[i].mShield;
            iMaxShield += pUpTab.mUpGradeDataList[i].mShield;
        }
        mMinFullShieldLable.text = iMinShield.ToString();
        mMaxFullShieldLable.text = iMinShield.ToString() + " - " + iMaxShield.ToString();

        iCoefficient = (int)GameConfigField.GetValue(GameConfigKeys.CommandCoefficient);
        iFixupValue = (int)GameConfigField.GetValue(GameConfigKeys.CommandfixupValue);
        int iMinCommand = pTab.mCommandMin + (iFixupValue + pGroupTab.mCommandMin * iCoefficient) * 29;
        int iMaxCommand = pTab.mCommandMax + (iFixupValue + pGroupTab.mCommandMax * iCoefficient) * 29;
        for (int i = 0; i < 3; ++i)
        {
            iMinCommand += pUpTab.mUpGradeDataList[i].mCommand;
            iMaxCommand += pUpTab.mUpGradeDataList[i].mCommand;
        }
        // Command is summed at full scale and divided by 10 only for display, so the remainder is
        // dropped once, at the end.
        mMinFullCommandLable.text = (iMinCommand / 10).ToString();
        mMaxFullCommandLable.text = (iMinCommand / 10).ToString() + " - " + (iMaxCommand / 10).ToString();
    }

    void ShowSkill(CommanderField pTab)
    {
        // Every skill label is emptied first, so slots this commander does not fill stay blank.
        foreach(var data in SkillName)
        {
            data.text = string.Empty;
        }
        foreach (var data in SkillTip)
        {
            data.text = string.Empty;
        }
        foreach (var data in SkillNewName)
        {
            data.text = string.Empty;
        }
        foreach (var data in SkillNewTip)
        {
            data.text = string.Empty;
        }

        ComSkillBuildField pSkillTab = Table<ComSkillBuildField>.GetField(pTab.mID);
        int SkillIndex = 0;
        int SkillIndex_New = 0;
        // Entries with id 0 or less are skipped. Types 1 and 3 read SpellField, and any other type
        // reads CommanderSkillField. Type 1 and the other types share the first label set and its
        // counter, so they fill slots in row order.
        foreach (var data in pSkillTab.SkillList)
        {
            if (data.m_uSkillID <= 0)
                continue;
            if (data.m_uSkillType == 1)
            {//指挥官技能
                SpellField pSpellTab = Table<SpellField>.GetField((int)data.m_uSkillID);
                SkillName[SkillIndex].text = pSpellTab.mSpellName;
                SkillTip[SkillIndex].text = pSpellTab.mSpellTip;
                ++SkillIndex;
            }else if (data.m_uSkillType == 3)
            {//必杀
                SpellField pSpellTab = Table<SpellField>.GetField((int)data.m_uSkillID);
                SkillNewName[SkillIndex_New].text = pSpellTab.mSpellName;
                SkillNewTip[SkillIndex_New].text = pSpellTab.mSpellTip;
                ++SkillIndex_New;
            }else
            {//被动技能
                CommanderSkillField pSkillFileTab = Table<CommanderSkillField>.GetField((int)data.m_uSkillID);
                SkillName[SkillIndex].text = pSkillFileTab.mSkillName;
                SkillTip[SkillIndex].text = pSkillFileTab.mSkillDesc;
                ++SkillIndex;
            }
        }        
    }

    void ShowCommanderTips(CommanderField pTab)
    {
        CommanderTalkField pTalkTab = Table<CommanderTalkField>.GetField(pTab.mID);
        // Only the first string of the CommanderTalkField row for this id is shown, so the row
        // needs at least one string.
        mCommanderTips.text = pTalkTab.mStrings[0];
    }

    void ShowEyePro(CommanderField pTab)
    {
        // Cleared first, so attributes missing from the eye row stay blank.
        mEyeAttLabel.text = string.Empty;
        mEyeDefLabel.text = string.Empty;
        mEyeHitLabel.text = string.Empty;
        mEyeMissLabel.text = string.Empty;
        mEyeBjLabel.text = string.Empty;
        mEyeShieldLabel.text = string.Empty;
         // The eye row id is the group id × 100 + 1; for example, group 7 reads row 701.
         BattleEyeAttrField pEyeTab = Table<BattleEyeAttrField>.GetField(pTab.mEyeGroupID * 100 + 1);
        foreach (EyeAttr ea in pEyeTab.mEyeAttr)
        {
            // Percent attributes for attack, defence and shield are matched by their id plus
            // PROPERTY_TYPE_SPLIT_LINE.
            if (ea.mAttrID == (byte)ProType.ATTACK + GameDefine.PROPERTY_TYPE_SPLIT_LINE)
            {
                // Each range runs from the LevelLow entry's mMin to mMax60.
                mEyeAttLabel.text = ea.mValue[(short)LevelClass.LevelLow].mMin + "% - " + ea.mMax60 + "%";
            }
            else if (ea.mAttrID == (byte)ProType.DEFENCE + GameDefine.PROPERTY_TYPE_SPLIT_LINE)
            {
                mEyeDefLabel.text = ea.mValue[(short)LevelClass.LevelLow].mMin + "% - " + ea.mMax60 + "%";
            }else if (ea.mAttrID == (byte)ProType.HIT)
            {
                // Hit and miss are divided by 10 with integer division before the percent sign, so
                // 155 shows as 15%. Attack, defence, crit and shield are shown as stored.
                mEyeHitLabel.text = ea.mValue[(short)LevelClass.LevelLow].mMin/10 + "% - " + ea.mMax60/10 + "%";
            }
            else if (ea.mAttrID == (byte)ProType.MISS)
            {
                mEyeMissLabel.text = ea.mValue[(short)LevelClass.LevelLow].mMin / 10 + "% - " + ea.mMax60 / 10 + "%";
            }
            else if (ea.mAttrID == (byte)ProType.CRIT)
            {
                mEyeBjLabel.text = ea.mValue[(short)LevelClass.LevelLow].mMin + "% - " + ea.mMax60 + "%";
            }else if (ea.mAttrID == (byte)ProType.SHIELD + GameDefine.PROPERTY_TYPE_SPLIT_LINE)
            {
                mEyeShieldLabel.text = ea.mValue[(short)LevelClass.LevelLow].mMin + "% - " + ea.mMax60 + "%";
            }
        }
    }

    int GetMaxLv()
    {
        int iMax = 0;
        // Returns the level of the first row whose mExp is -1. With no such row it returns the
        // last row's level in iteration order, and 0 for an empty table.
        foreach(var data in Table<CommanderLevelField>.GetElemAt())
        {
            if (data.mExp == -1)
            {
                return data.mLevel;
            }
            iMax = data.mLevel;
        }
        return iMax;
    }
}
