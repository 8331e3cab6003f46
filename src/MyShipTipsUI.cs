/*
 * Fills a ship tooltip panel with one ship's stats, description, picture, leadership and up to two
 * ship spells, picking the data source from a mode number passed as the first UI argument. Start
 * resets the spell slots and the shared map and list, wires the detail buttons, then dispatches to
 * a show method for the player's fleet, an alliance battle ship, an arena, mining or world-cup
 * opponent, or an enemy alliance ship. Each show method writes the stat labels, records defence
 * and max HP in a map under keys 2 and 7, and collects equipment skill ids. Lead-ship paths then
 * fill the two spell slots, which ShowShipSpell displays. Pressing a detail button opens DetailUI
 * for the stored slot, ship id and lead flag. Clicking a spell icon opens ShipSpellTipsUI with the
 * collected equipment skills and that map.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyShipTipsUI : MonoBehaviour
{
	/// <summary>
	/// Two parallel spell slots: index 0 and 1 match mShipSpellList, onClickSpell1 and
	/// onClickSpell2. Both start hidden, and in this class only ShowShipSpell makes them visible,
	/// and only for a valid spell id.
	/// </summary>
	public UILabel[] mShipSpellLabel = new UILabel[2];
    public UISprite[] mShipSpellSp = new UISprite[2];

	/// <summary>
	/// Stat labels. Hit, miss, crit, crit damage and vampire are written with a trailing percent
	/// sign; attack, defence, max HP (mSldNum) and speed are plain numbers.
	/// </summary>
	public UILabel mAtkNum;
	public UILabel mDefNum;
	public UILabel mHitNum;
    public UILabel mLeadNum;
	public UILabel mMisNum;
	public UILabel mSldNum;
    /// <summary>
    /// Shows the child ship table's mStarHingCoint for non-lead ships in ShowTip and ShowTroopTip.
    /// Lead ships and every world-cup ship get "0".
    /// </summary>
    public UILabel uiVolume;
    public UILabel mCrtNum;
    public UILabel mCrtDmgNum;
    public UILabel mSpeedNum;
    public UILabel mVampireNum;
    public GameObject uiVolIcon;

    public UILabel mDesc;
    public UILabel mLevel;
    public UILabel mName;
    /// <summary>
    /// Text for a non-lead ship's table skills. Every lead-ship path clears all three to empty,
    /// because lead spells go through the two spell slots instead.
    /// </summary>
    public UILabel mSkill_CD;
    public UILabel mSkill_Desc;
    public UILabel mSkill_Name;
    /// <summary>
    /// Shown by InitShipSpell and hidden by ShowShipSpell. It therefore stays visible only on paths
    /// that never call ShowShipSpell, such as the non-lead branches and ShowTroopTip.
    /// </summary>
    public UILabel mSkill_NameDesc;
    public UISprite mShipPic;
    /// <summary>
    /// Position badge whose sprite name is the one-based battle slot or fleet index, e.g. slot 2
    /// uses sprite "3".
    /// </summary>
    public UISprite mShipPosPic;

    /// <summary>
    /// Each entry's EventObj becomes a key in mSpDtlBtn, mapped to its PropType. The opponent and
    /// alliance modes hide every EventObj, so only the player's own fleet can open the detail
    /// popup.
    /// </summary>
    public DetailShipTipBtnInfo[] ShipDetailBtns;
    public MyShipTipsDetailInfoUI DetailUI;

    public GameObject CloseBtn;

    /// <summary>
    /// Set by ShowTip or ShowWorldCupTip and read by OnDetailPress. mShipTpyeID keeps the id as
    /// passed in. mRealShipID becomes the child ship table id for non-lead ships in ShowTip;
    /// otherwise it equals the passed id.
    /// </summary>
    private int mShipTpyeID;
    private bool mIsMainShip;
    private int mBattleSlot;
    private int mRealShipID;

    /// <summary>
    /// Maps each detail button object to its category. InitDetailBtns fills it with Dictionary.Add,
    /// which throws if two entries share an EventObj. OnDetailPress indexes it directly, so every
    /// pressed object must be registered.
    /// </summary>
    public Dictionary<UnityEngine.GameObject, DetailShipTipBtnInfo.BtnType> mSpDtlBtn = new Dictionary<UnityEngine.GameObject, DetailShipTipBtnInfo.BtnType>();
    /// <summary>
    /// Order matters: the spell slots, map and list are reset before any show path fills them, and
    /// the detail buttons are registered before modes that hide them. An unrecognised mode number,
    /// or mode 1 with a non-lead ship, leaves all labels untouched, but the close and spell
    /// handlers are still wired.
    /// </summary>
    void Start()
    {

        InitShipSpell();
        // Every show path adds keys 2 and 7 with Add, which throws on a repeated key, so the map
        // must be empty before a show runs.
        mPropValueMap.Clear();
        mEquipSkill.Clear();
        InitDetailBtns();

        // UI arguments are positional: index 0 is the mode, and the meaning of later indices
        // depends on it. For example, mode 0 reads type id, lead flag and battle slot from indices
        // 1 to 3.
        int nType = UIMgr.GetInstence().GetUIArg<int>(PathConfig.MyShipTips, 0);
        if(0==nType)//舰队舰只
        {
            int TypeID = UIMgr.GetInstence().GetUIArg<int>(PathConfig.MyShipTips, 1);
            bool bMainShip = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.MyShipTips, 2);
            int BattleSlot = UIMgr.GetInstence().GetUIArg<int>(PathConfig.MyShipTips, 3);
            ShowTip(TypeID, bMainShip, BattleSlot);
        }
        else if(1==nType)//联盟战舰只
        {
            // Mode 1 reads the lead flag first and a GUID second, unlike mode 0. mBattleSlot is
            // stored here because AllianceShipTip passes it to the alliance stat calculation.
            bool bIsMainShip = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.MyShipTips, 1);
            uint ShipGUID = UIMgr.GetInstence().GetUIArg<uint>(PathConfig.MyShipTips, 2);
            mBattleSlot = UIMgr.GetInstence().GetUIArg<int>(PathConfig.MyShipTips, 3);

            foreach (DetailShipTipBtnInfo d in ShipDetailBtns)
            {
                d.EventObj.SetActive(false);
            }
            // Only a lead ship gets its stats filled in this mode; with the flag false no label is
            // written.
            if (bIsMainShip)
            {
                AllianceShipTip(ShipGUID);
            }
        }
        else if(2==nType)//Arena对手舰只
        {
            int index = UIMgr.GetInstence().GetUIArg<int>(PathConfig.MyShipTips, 1);
            // The ArenaStruct carries the opponent's battle data. ShowTargetShipTip compares index
            // with the main ship index to choose between lead and troop display.
            ArenaStruct data = UIMgr.GetInstence().GetUIArg<ArenaStruct>(PathConfig.MyShipTips, 2);
            foreach (DetailShipTipBtnInfo d in ShipDetailBtns)
            {
                d.EventObj.SetActive(false);
            }
            ShowTargetShipTip(index, data);
        }
        else if(3==nType)//第三种，用于显示需要编队属性
        {
            // Same arguments as mode 0, plus a flag at index 4 that turns on the position badge.
            int TypeID = UIMgr.GetInstence().GetUIArg<int>(PathConfig.MyShipTips, 1);
            bool bMainShip = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.MyShipTips, 2);
            int BattleSlot = UIMgr.GetInstence().GetUIArg<int>(PathConfig.MyShipTips, 3);
            bool ShowNumber = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.MyShipTips, 4);
            ShowTip(TypeID, bMainShip, BattleSlot, ShowNumber);
        }
        else if(4==nType)
        {
            // Mode 4 shows one ship of the fleet stored in a MiningPoint, chosen by index.
            int nIndex = UIMgr.GetInstence().GetUIArg<int>(PathConfig.MyShipTips, 1);
            MiningPoint data = UIMgr.GetInstence().GetUIArg<MiningPoint>(PathConfig.MyShipTips, 2);
            foreach (DetailShipTipBtnInfo d in ShipDetailBtns)
            {
                d.EventObj.SetActive(false);
            }
            ShowMiningShipTip(nIndex, data);
        }
        else if(5==nType)
        {
            // Mode 5 shows an enemy alliance ship looked up by GUID.
            uint nGUID = UIMgr.GetInstence().GetUIArg<uint>(PathConfig.MyShipTips, 1);
            foreach (DetailShipTipBtnInfo d in ShipDetailBtns)
            {
                d.EventObj.SetActive(false);
            }
            AllianceBattleShowEnemyShip(nGUID);
        }
        else if(6==nType)//世界杯玩家舰队
        {
            // Same four arguments as mode 3, but ShowWorldCupTip also enables or disables the
            // lead-info detail button.
            int TypeID = UIMgr.GetInstence().GetUIArg<int>(PathConfig.MyShipTips, 1);
            bool bMainShip = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.MyShipTips, 2);
            int BattleSlot = UIMgr.GetInstence().GetUIArg<int>(PathConfig.MyShipTips, 3);
            bool ShowNumber = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.MyShipTips, 4);
            ShowWorldCupTip(TypeID, bMainShip, BattleSlot, ShowNumber);
        }
        else if(7==nType)//世界杯敌军舰队
        {
            int index = UIMgr.GetInstence().GetUIArg<int>(PathConfig.MyShipTips, 1);
            ArenaStruct data = UIMgr.GetInstence().GetUIArg<ArenaStruct>(PathConfig.MyShipTips, 2);
            foreach (DetailShipTipBtnInfo d in ShipDetailBtns)
            {
                d.EventObj.SetActive(false);
            }
            ShowWorldCupTargetShipTip(index, data);
        }

        // Spell icons only receive clicks after ShowShipSpell activates them, because
        // InitShipSpell hid both.
        UIEventListener.Get(CloseBtn).onClick = onCloseBtnClick;

		UIEventListener.Get( mShipSpellSp[0].gameObject ).onClick = onClickSpell1;
		UIEventListener.Get( mShipSpellSp[1].gameObject ).onClick = onClickSpell2;
    }

    /// <summary>
    /// Walks all registered detail buttons. For each one of the given type, it enables or disables
    /// the UIImageButton and grays its target image when disabled. Every registered object must
    /// carry a UIImageButton.
    /// </summary>
    private void SetDetailBtnState(DetailShipTipBtnInfo.BtnType type,bool abState)
    {
        foreach(KeyValuePair<UnityEngine.GameObject, DetailShipTipBtnInfo.BtnType> d in mSpDtlBtn)
        {
            if(d.Value==type)
            {
                UIImageButton btn = d.Key.GetComponent<UIImageButton>();
                btn.Enable(abState);
                GameTool.SetImgGray(btn.target,!abState);
            }
        }
    }

    /// <summary>
    /// Uses press handlers rather than click handlers, so the detail popup shows while a button is
    /// held and hides on release. Called once from Start; a second call would throw on the repeated
    /// keys.
    /// </summary>
    void InitDetailBtns()
    {
        for(int i=0;i<ShipDetailBtns.Length;i++)
        {
            UIEventListener.Get(ShipDetailBtns[i].EventObj).onPress = OnDetailPress;
            mSpDtlBtn.Add(ShipDetailBtns[i].EventObj, ShipDetailBtns[i].PropType);
        }
    }

    void onCloseBtnClick(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.MyShipTips);
    }

    /// <summary>
    /// Press looks up the button's category and asks DetailUI to show it for the slot, real ship id
    /// and lead flag stored by the last ShowTip or ShowWorldCupTip. Release hides the popup.
    /// </summary>
    void OnDetailPress(GameObject go,bool state)
    {
        //显示隐藏
        if(state)
        {
            DetailShipTipBtnInfo.BtnType type = mSpDtlBtn[go];
            DetailUI.ShowDetail(mBattleSlot, mRealShipID, mIsMainShip, type);
        }
        else
            DetailUI.HideUI();
    }

    void OnDetailClick(GameObject go)
    {
        
    }

    public void Show()
    {
        gameObject.SetActive(true);

    }
    void OnClick()
    {
    }

    /// <summary>
    /// Variant that never shows the position badge.
    /// </summary>
    public void ShowTip(int typeID, bool bMainShip, int nBattleSlot)
    {
        ShowTip(typeID, bMainShip, nBattleSlot, false);
    }
    /// <summary>
    /// Skill ids collected from the ship's equipment and handed to ShipSpellTipsUI. Each show path
    /// appends to it and only Start clears it, so repeated shows on one instance keep adding,
    /// duplicates included.
    /// </summary>
    List<int> mEquipSkill = new List<int>();
    /// <summary>
    /// The two spell ids for slots 0 and 1. InitShipSpell sets both to -1, meaning empty.
    /// </summary>
    int[] mShipSpellList = new int[2];
    /// <summary>
    /// Stat values passed to ShipSpellTipsUI, keyed by the same numbers used with GetAttr: 2 for
    /// defence and 7 for max HP.
    /// </summary>
    Dictionary<int, int> mPropValueMap = new Dictionary<int, int>();
	/// <summary>
	/// Stores slot, type and lead flag for OnDetailPress, then fills the labels from the player's
	/// lead ship archive or from a child ship table entry. Every stat in both branches comes from
	/// DetailUI.GetShipProp with the stored slot and type. It ends by adding a PanelLoader once,
	/// setting the badge and activating the panel.
	/// </summary>
	public void ShowTip(int typeID, bool bMainShip, int nBattleSlot, bool ShowNumber)
    {
        mShipTpyeID = typeID;
        mIsMainShip = bMainShip;
		mBattleSlot = nBattleSlot;

        // Starts equal to the passed id; only the non-lead branch replaces it with the table id.
        mRealShipID = mShipTpyeID;

        if (bMainShip)
        {
            LeadShipField table = Table<LeadShipField>.GetField(typeID);
			// The archive comes from the player's current main ship GUID, not from typeID. The
			// spells and equipment shown are therefore the player's own, whichever lead type is
			// displayed.
			ShipArchive pShipArchive = (ShipArchive)Player.GetMainShip(Player.MainShipGuid);
			if (pShipArchive != null)
			{	
				// Copies the archive's first two skill ids straight into the slots. ShowShipSpell
				// later skips any that are zero, negative or absent from the ship spell table.
				for(int i = 0; i < 2; ++i)
					mShipSpellList[i] = pShipArchive.mnSkill[i];
			}

            if(pShipArchive != null)
            {
                // A piece of equipment contributes a skill only when its GUID value is positive,
                // its equipment archive is found and its skill id is positive.
                foreach (GUID item in pShipArchive.mEquipGUID)
                {
                    if (item.Value <= 0)
                        continue;
                    EquipArchive archive = ItemOperate.GetShipEquipArchiveByGUID(item.Value);
                    if (archive == null)
                        continue;

                    if (archive.mSkillID <= 0)
                        continue;

                    mEquipSkill.Add(archive.mSkillID);
                }
            }

            int iAtk = DetailUI.GetShipProp(mBattleSlot,mShipTpyeID,bMainShip, BasePropertyType.ePROYERTY_ATTACK);
            mAtkNum.text = iAtk.ToString();

            int iDef = DetailUI.GetShipProp(mBattleSlot,mShipTpyeID,bMainShip, BasePropertyType.ePROYERTY_DEFENCE);
            // Defence is also recorded under key 2 for the spell tooltip; max HP follows under key
            // 7.
            mPropValueMap.Add(2, iDef);
            mDefNum.text = iDef.ToString();

            float fHit = DetailUI.GetShipProp(mBattleSlot,mShipTpyeID,bMainShip, BasePropertyType.ePROYERTY_HIT);
            mHitNum.text = fHit.ToString() + "%";

            float fMis = DetailUI.GetShipProp(mBattleSlot,mShipTpyeID,bMainShip, BasePropertyType.ePROYERTY_MISS);
            mMisNum.text = fMis.ToString() + "%";

            int iMaxHp = DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_MAX_HP);
            mPropValueMap.Add(7, iMaxHp);
            mSldNum.text = iMaxHp.ToString();

            int iCrit = DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_CRITICAL);
            mCrtNum.text = iCrit.ToString() + "%";

            // Crit damage passes the configured CritTimes value as an extra argument. Speed below
            // passes the lead table's mSpeed the same way.
            int iCritHit = DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_CRITDAMAGE,(int)GameConfigField.GetValue(GameConfigKeys.CritTimes));
            mCrtDmgNum.text = iCritHit.ToString() + "%";

            int iSpeed = DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_SPEED, table.mSpeed);
            mSpeedNum.text = iSpeed.ToString();

            int iVamp = DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_VAMPIRE);
            mVampireNum.text = iVamp.ToString() + "%";

            mDesc.text = table.info;
            mName.text = table.name;

            // Lead ships show no volume, and the table skill labels are cleared because lead
            // spells appear in the spell slots instead.
            uiVolume.text = "0";
            mSkill_CD.text = string.Empty;
            mSkill_Desc.text = string.Empty;
            mSkill_Name.text = string.Empty;
            // A new SpriteLoader is added on every call; it is given the table's atlas directory
            // and sprite name.
            var spriteLoader = mShipPic.gameObject.AddComponent <SpriteLoader>();
            spriteLoader.atlasPath = table.AtlasDir;
            spriteLoader.spriteName = table.spriteName;

            ShowShipSpell();

            // Leadership is the table's command value divided by ten with integer division, e.g.
            // 125 shows "12".
            mLeadNum.text = (table.mCommand / 10).ToString();
        }
        else
        {
            // For a non-lead ship typeID is a troop type and is converted to the child ship table
            // id. That table id goes into mRealShipID for the detail popup, while GetShipProp
            // still receives the troop type.
            uint nShipID = TroopInterface.GetTabIDByTroopType((uint)typeID);
            mRealShipID = (int)nShipID;
            ChildShipField table = Table<ChildShipField>.GetField(nShipID);
            ShipArchive arch = Player.GetMainShip(Player.MainShipGuid);
            // A troop's speed uses the player's lead ship table speed as its extra argument, found
            // from the main ship archive's type.
            LeadShipField table1 = Table<LeadShipField>.GetField(arch.muShipType);

            uint uiAtt = (uint)DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_ATTACK);
            // Equipment skills come from the player's lead ship even though a troop ship is being
            // shown.
            if (arch != null)
            {
                foreach (GUID item in arch.mEquipGUID)
                {
                    if (item.Value <= 0)
                        continue;
                    EquipArchive archive = ItemOperate.GetShipEquipArchiveByGUID(item.Value);
                    if (archive == null)
                        continue;

                    if (archive.mSkillID <= 0)
                        continue;

                    mEquipSkill.Add(archive.mSkillID);
                }
            }
            mAtkNum.text = string.Empty + uiAtt;

            uint uiDef = (uint)DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_DEFENCE);
            mPropValueMap.Add(2, (int)uiDef);
            mDefNum.text = string.Empty + uiDef;
            
            float fHit = DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_HIT);
            mHitNum.text = fHit.ToString() + "%";

            float fMis = DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_MISS);
            mMisNum.text = fMis.ToString() + "%";

            int iMaxHp = DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_MAX_HP);
            mPropValueMap.Add(7, iMaxHp);
            mSldNum.text = iMaxHp.ToString();

            int iCrit = DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_CRITICAL);
            mCrtNum.text = iCrit.ToString() + "%";

            int iCritHit = DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_CRITDAMAGE, (int)GameConfigField.GetValue(GameConfigKeys.CritTimes));
            mCrtDmgNum.text = iCritHit.ToString() + "%";

            int iSpeed = DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_SPEED, table1.mSpeed);
            mSpeedNum.text = iSpeed.ToString();

            int iVamp = DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_VAMPIRE);
            mVampireNum.text = iVamp.ToString() + "%";

            mDesc.text = table.mSuperInfo;
            // Level text is the localized level prefix followed directly by the level, without the
            // colon used by ShowTroopTip and ShowWorldCupTip.
            mLevel.text  = StrDicField.GetStr(STRDIC_TYPE.LVStringEx)+ table.mLv.ToString();
            mName.text = table.mName.ToString();
            uiVolume.text = table.mStarHingCoint.ToString();
           
            //skill
            foreach (int id in table.mSkillID)
            {
                // Each listed skill overwrites the same three labels, so with several skills only
                // the last one's name, cooldown and description remain.
                SpellField spell = Table<SpellField>.GetField(id);
                if(spell.IsShowCD())
                {
                    int iTime = spell.GetSkillCDEx(TalentOperator.TalentData, nShipID);
                    // The cooldown arrives in milliseconds and is shown in seconds with one
                    // decimal, e.g. 2500 becomes "2.5", inserted into the localized SkillCD format
                    // string.
                    mSkill_CD.text = string.Format( Table<StrDicField>.GetField( (int)STRDIC_TYPE.SkillCD ).mStrContent , ((float)iTime/1000f).ToString( "f1" ) );
                }
                else
                {
                    mSkill_CD.text = string.Empty;
                }
                mSkill_Desc.text = spell.GetSkillDescEx(TalentOperator.TalentData, nShipID);
                mSkill_Name.text = spell.mSpellName;
            }
            var spriteLoader = mShipPic.gameObject.AddComponent<SpriteLoader>();
            spriteLoader.atlasPath = table.AtlasDir;
            spriteLoader.spriteName = table.spriteName;

            // Leadership comes from ShipOperate.GetTroopCommand for the table id, again divided by
            // ten with integer division.
            mLeadNum.text = (ShipOperate.GetTroopCommand(table.ID)/10).ToString ();
        }
        // PanelLoader is added at most once per panel object, unlike the SpriteLoaders added
        // above.
        if(GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }

        // When requested, the badge shows the one-based slot, e.g. battle slot 0 shows sprite "1".
        if(false==ShowNumber)
        {
            mShipPosPic.gameObject.SetActive(false);
        }
        else
        {
            mShipPosPic.spriteName = (nBattleSlot + 1).ToString();
            mShipPosPic.gameObject.SetActive(true);
        }

        // Activating here means a direct call to ShowTip also makes a hidden panel visible.
        if(false==gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
	}

	/// <summary>
	/// Shows an alliance teammate's lead ship. Type and skills come from the stored ship memory,
	/// but the displayed stats are recomputed by ShipOperate.CalcAlnShipMemory. That call combines
	/// the teammate's stored memory and talents with the battle slot, the local player's star id,
	/// alliance exp and top level, and the current team commander. It returns with no labels
	/// changed if the memory or the lead table entry is missing.
	/// </summary>
	private void AllianceShipTip(uint nGUID)
	{
		ShipMemory pShipMemory = AllianceBattleDataBase.Instance.GetShipMemory ( nGUID ) ;
		if ( pShipMemory == null )
			return ;
		LeadShipField table = Table<LeadShipField>.GetField ( pShipMemory.m_Type ) ;
		if ( table == null )
			return ;
		ALNTeamMateData pALNTeamMateData = AllianceBattleDataBase.Instance.GetTeamMemberInfo ( nGUID ) ;
		CommanderArchive pMainCommander = AllianceBattleDataBase.Instance.GetCurTeamCommander () ;
		ShipMemory pCreatedInfo = ShipOperate.CalcAlnShipMemory ( pALNTeamMateData.m_ShipMemory.m_ShipMemory ,mBattleSlot,  
		                                                         Player.PlayerBase.mStarID, 
																 Player.PlayerBase.m_AlliancePropExp,
																 pMainCommander,
																 pALNTeamMateData.m_ShipMemory.m_TalentArchive,Player.PlayerBase.mTopLv ) ;
		// Stats are read by attribute number, matching the labels they fill: 1 attack, 2 defence,
		// 7 max HP, 5 hit, 6 miss, 9 crit, 13 crit damage bonus, 12 speed and 15 vampire.
		mAtkNum.text = pCreatedInfo.m_Prop.GetAttr ( 1 ).ToString () ;
		mDefNum.text = pCreatedInfo.m_Prop.GetAttr ( 2 ).ToString () ;
        mPropValueMap.Add(2, pCreatedInfo.m_Prop.GetAttr(2));
        mSldNum.text = pCreatedInfo.m_Prop.GetAttr ( 7 ).ToString () ;
        mPropValueMap.Add(7, pCreatedInfo.m_Prop.GetAttr(7));
        // Hit and miss are divided by ten and rounded down, e.g. 155 shows "15%". ShowMainShipTip
        // and ShowTroopTip round up instead and would show "16%".
        mHitNum.text = ""+Mathf.FloorToInt((float)pCreatedInfo.m_Prop.GetAttr ( 5 )/10)+"%" ;
		mMisNum.text = ""+Mathf.FloorToInt((float)pCreatedInfo.m_Prop.GetAttr ( 6 )/10)+"%" ;
		mCrtNum.text = pCreatedInfo.m_Prop.GetAttr ( 9 ).ToString () + "%" ;
		// Crit damage is the configured CritTimes value plus attribute 13, e.g. 150 plus 20 shows
		// "170%".
		mCrtDmgNum.text = ((int)GameConfigField.GetValue(GameConfigKeys.CritTimes)+pCreatedInfo.m_Prop.GetAttr ( 13 )).ToString () + "%" ;
		mSpeedNum.text = ""+pCreatedInfo.m_Prop.GetAttr ( 12 ) ;
		mVampireNum.text = pCreatedInfo.m_Prop.GetAttr ( 15 ).ToString () + "%" ;
		mDesc.text = table.info ;
		mName.text = table.name ;
		uiVolume.text = "0" ;
		mSkill_CD.text = string.Empty ;
		mSkill_Desc.text = string.Empty ;
		mSkill_Name.text = string.Empty ;
		// No position badge for alliance ships. Unlike ShowTip, this method does not activate the
		// panel itself.
		mShipPosPic.gameObject.SetActive(false);
		var spriteLoader = mShipPic.gameObject.AddComponent <SpriteLoader>();
		spriteLoader.atlasPath = table.AtlasDir;
		spriteLoader.spriteName = table.spriteName;

		// Skill ids of 0, uint.MaxValue and 22 are skipped and the rest fill the slots in order.
		// mShipSpellList has two entries, so more than two passing ids would throw
		// IndexOutOfRangeException.
		int nSkillSlot = 0 ;
		for ( int nIdx = 0 ; nIdx < pShipMemory.m_Skill.Length ; ++ nIdx )
		{
			if ( pShipMemory.m_Skill [nIdx] == 0 || pShipMemory.m_Skill [nIdx] == uint.MaxValue || pShipMemory.m_Skill [nIdx] == 22 )
				continue ;
			mShipSpellList [nSkillSlot++ ] = (int)pShipMemory.m_Skill[nIdx];
		}

        // Equipment skills come from the memory's own list, skipping ids of zero or less.
        for (int nIdx = 0; nIdx < pShipMemory.m_EquipSkill.Length; ++nIdx)
        {
            if (pShipMemory.m_EquipSkill[nIdx] <= 0)
                continue;
            mEquipSkill.Add(pShipMemory.m_EquipSkill[nIdx]);
        }

		ShowShipSpell();
	
		if(GetComponent<PanelLoader>() == null)
		{
			gameObject.AddComponent<PanelLoader>();
		}

		// Alliance lead ships show a leadership of zero.
		mLeadNum.text = "0";
	}

    /// <summary>
    /// Shows one ship of an arena opponent's fleet. The index equal to the fleet's main ship index
    /// goes to ShowMainShipTip with the stored lead ship memory. Any other index goes to
    /// ShowTroopTip with that opponent's bodies, talents and troop strengthening data. The badge
    /// always shows the one-based index.
    /// </summary>
    public void ShowTargetShipTip(int nIndex, ArenaStruct data)
    {
        if (nIndex == data.mPvpBattleData.mBodys.m_MainShipIndex)
        {
            ShowMainShipTip(data.mPvpBattleData.mMainShip, data.mPvpBattleData.mTalent);
        }
        else
        {
            ShowTroopTip(nIndex, data.mPvpBattleData.mBodys, data.mPvpBattleData.mTalent, data.mPvpBattleData.mMainShip, data.mPvpBattleData.mBodys.mTroopStrengthen);
        }
        mShipPosPic.spriteName = (nIndex + 1).ToString();
        mShipPosPic.gameObject.SetActive(true);

        if (false == gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same as ShowTargetShipTip, except that troop ships then get volume "0" and leadership "1",
    /// overwriting what ShowTroopTip wrote.
    /// </summary>
    public void ShowWorldCupTargetShipTip(int nIndex, ArenaStruct data)
    {

        if (nIndex == data.mPvpBattleData.mBodys.m_MainShipIndex)
        {
            ShowMainShipTip(data.mPvpBattleData.mMainShip, data.mPvpBattleData.mTalent);
        }
        else
        {
            ShowTroopTip(nIndex, data.mPvpBattleData.mBodys, data.mPvpBattleData.mTalent, data.mPvpBattleData.mMainShip, data.mPvpBattleData.mBodys.mTroopStrengthen);
            uiVolume.text = "0";
            mLeadNum.text = "1";
        }
        mShipPosPic.spriteName = (nIndex + 1).ToString();
        mShipPosPic.gameObject.SetActive(true);

        if (false == gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Mining version of ShowTargetShipTip. The MiningPoint holds the fleet body, talents and lead
    /// ship memory directly rather than inside PVP battle data.
    /// </summary>
    public void ShowMiningShipTip(int nIndex, MiningPoint data)
    {
        if (nIndex == data.mPvpBody.m_MainShipIndex)
        {
            ShowMainShipTip(data.mMainShip, data.mTalent);
        }
        else
        {
            ShowTroopTip(nIndex, data.mPvpBody, data.mTalent, data.mMainShip, data.mPvpBody.mTroopStrengthen);
        }
        mShipPosPic.spriteName = (nIndex + 1).ToString();
        mShipPosPic.gameObject.SetActive(true);

        if (false == gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fills the labels from a stored lead ship memory, using its attributes as they are with no
    /// DetailUI or ShipOperate calculation. Spell slots and equipment skills come from the same
    /// memory, and ShowShipSpell then displays the slots.
    /// </summary>
    private void ShowMainShipTip(ShipMemory MainShip, TalentArchive Talent)
    {
        LeadShipField table = Table<LeadShipField>.GetField(MainShip.m_Type);
        int iValue = 0;
        mAtkNum.text = string.Empty + MainShip.m_Prop.GetAttr(1);
        mDefNum.text = string.Empty + MainShip.m_Prop.GetAttr(2);
        mPropValueMap.Add(2, MainShip.m_Prop.GetAttr(2));
        // Hit and miss are divided by ten and rounded up, e.g. 151 shows "16%".
        iValue = Mathf.CeilToInt((float)MainShip.m_Prop.GetAttr(5) / 10);
        mHitNum.text = string.Empty + iValue + "%";
        iValue = Mathf.CeilToInt((float)MainShip.m_Prop.GetAttr(6) / 10);
        mMisNum.text = string.Empty + iValue + "%";
        mSldNum.text = string.Empty + MainShip.m_Prop.GetAttr(7);
        mPropValueMap.Add(7, MainShip.m_Prop.GetAttr(7));
        mCrtNum.text = MainShip.m_Prop.GetAttr(9).ToString() + "%";
        mCrtDmgNum.text = ((int)GameConfigField.GetValue(GameConfigKeys.CritTimes) + MainShip.m_Prop.GetAttr(13)).ToString() + "%";
        mSpeedNum.text = string.Empty + MainShip.m_Prop.GetAttr(12);
        mVampireNum.text = MainShip.m_Prop.GetAttr(15).ToString() + "%";
        mDesc.text = table.info;
        mName.text = table.name;
        uiVolume.text = "0";
        mSkill_CD.text = string.Empty;
        mSkill_Desc.text = string.Empty;
        mSkill_Name.text = string.Empty;
        var spriteLoader = mShipPic.gameObject.AddComponent <SpriteLoader>();
        spriteLoader.atlasPath = table.AtlasDir;
        spriteLoader.spriteName = table.spriteName;

        // Same skill filter as AllianceShipTip: 0, uint.MaxValue and 22 are skipped, and at most
        // two ids fit the slots.
        int nSkillSlot = 0;
        for (int nIdx = 0; nIdx < MainShip.m_Skill.Length; ++nIdx)
        {
            if (MainShip.m_Skill[nIdx] == 0 || MainShip.m_Skill[nIdx] == uint.MaxValue || MainShip.m_Skill[nIdx] == 22)
                continue;
            mShipSpellList[nSkillSlot++] = (int)MainShip.m_Skill[nIdx];
        }

        for (int nIdx = 0; nIdx < MainShip.m_EquipSkill.Length; ++nIdx)
        {
            if (MainShip.m_EquipSkill[nIdx] <= 0)
                continue;
            mEquipSkill.Add(MainShip.m_EquipSkill[nIdx]);
        }

        ShowShipSpell();

        // Leadership uses the lead table's mCommand divided by ten with integer division, e.g. 95
        // shows "9".
        mLeadNum.text = (table.mCommand / 10).ToString();
        if (GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
    }

    /// <summary>
    /// Shows one non-lead opponent ship, whose table id is the body's enemy data entry at nIndex.
    /// Each stat comes from ShipOperate.GetTroopProperty, given that id, the body's troop attribute
    /// data, the property type and a table base value. The base is zero for crit, crit damage,
    /// speed and vampire. The call also takes the index, the talents and the strengthening data for
    /// that index.
    /// </summary>
    private void ShowTroopTip(int nIndex, BG_PvpBattleBody Bodys, TalentArchive TalentData, ShipMemory mMainShip, TroopStrengthenData strengthdata)
    {
        uint nTabID = Bodys.m_EnemyDataID[nIndex];
        ChildShipField table = Table<ChildShipField>.GetField(nTabID);
        TroopStrengthenDataEx mTopLvData = strengthdata.GetTopLvData(nIndex);

        uint uiAtt = ShipOperate.GetTroopProperty(nTabID, Bodys.mTroopAttData, (int)BasePropertyType.ePROYERTY_ATTACK, table.mAttack, nIndex, TalentData, mTopLvData);
        mAtkNum.text = uiAtt.ToString();

        uint uiDef = ShipOperate.GetTroopProperty(nTabID, Bodys.mTroopAttData, (int)BasePropertyType.ePROYERTY_DEFENCE, table.mDefence, nIndex, TalentData, mTopLvData);
        mPropValueMap.Add(2,(int)uiDef);
        mDefNum.text = uiDef.ToString();

        // Hit and miss are divided by ten and rounded up, e.g. 151 shows "16%".
        int iValue = Mathf.CeilToInt((float)ShipOperate.GetTroopProperty(nTabID, Bodys.mTroopAttData, (int)BasePropertyType.ePROYERTY_HIT, table.mHit, nIndex, TalentData, mTopLvData) / 10);
        mHitNum.text = iValue.ToString() + "%";
        iValue = Mathf.CeilToInt((float)ShipOperate.GetTroopProperty(nTabID, Bodys.mTroopAttData, (int)BasePropertyType.ePROYERTY_MISS, table.mMiss, nIndex, TalentData, mTopLvData) / 10);
        mMisNum.text = iValue.ToString() + "%";


        uint uiHP = ShipOperate.GetTroopProperty(nTabID, Bodys.mTroopAttData, (int)BasePropertyType.ePROYERTY_MAX_HP, table.mShield, nIndex, TalentData,mTopLvData);
        mPropValueMap.Add(7, (int)uiHP);
        mSldNum.text = uiHP.ToString();

        mCrtNum.text = ShipOperate.GetTroopProperty(nTabID, Bodys.mTroopAttData, (int)BasePropertyType.ePROYERTY_CRITICAL, 0,nIndex, TalentData, mTopLvData).ToString() + "%";
        mCrtDmgNum.text = ((int)GameConfigField.GetValue(GameConfigKeys.CritTimes) + ShipOperate.GetTroopProperty(nTabID, Bodys.mTroopAttData, (int)BasePropertyType.ePROYERTY_CRITDAMAGE, 0, nIndex, TalentData, mTopLvData)).ToString() + "%";
        uint iSpeed = ShipOperate.GetTroopProperty(nTabID, Bodys.mTroopAttData, (int)BasePropertyType.ePROYERTY_SPEED, 0, nIndex, TalentData, mTopLvData);
        // Displayed speed is the opponent lead ship's table speed plus the troop's own speed
        // property, e.g. 100 plus 15 shows "115".
        LeadShipField SSSLeadUI = Table<LeadShipField>.GetField(mMainShip.m_Type);
        mSpeedNum.text = string.Empty + (SSSLeadUI.mSpeed + iSpeed);
        mVampireNum.text = ShipOperate.GetTroopProperty(nTabID, Bodys.mTroopAttData, (int)BasePropertyType.ePROYERTY_VAMPIRE, 0, nIndex, TalentData, mTopLvData).ToString() + "%";
        mDesc.text = table.mSuperInfo;
        // Level text puts a colon between the localized prefix and the level number.
        mLevel.text = StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + ":" + table.mLv.ToString();
        mName.text = table.mName.ToString();
        uiVolume.text = table.mStarHingCoint.ToString();

        //skill
        foreach (int id in table.mSkillID)
        {
            // Each table skill overwrites the same labels, so the last one listed remains.
            // Cooldown and description use the opponent's talents and the troop's table id.
            SpellField spell = Table<SpellField>.GetField(id);

            if (spell.IsShowCD())
            {
                int iTime = spell.GetSkillCDEx(TalentData, nTabID);
                mSkill_CD.text = string.Format( Table<StrDicField>.GetField( (int)STRDIC_TYPE.SkillCD ).mStrContent , ((float)iTime/1000f).ToString( "f1" ) );
            }
            else
            {
                mSkill_CD.text = string.Empty;
            }
            mSkill_Desc.text = spell.GetSkillDescEx(TalentData, nTabID);
            mSkill_Name.text = spell.mSpellName;
            
              
        }
        var spriteLoader = mShipPic.gameObject.AddComponent<SpriteLoader>();
        spriteLoader.atlasPath = table.AtlasDir;
        spriteLoader.spriteName = table.spriteName;

        // Leadership text comes from the table entry's own CommandShow formatting.
        mLeadNum.text = table.CommandShow();
        if (GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
    }

    /// <summary>
    /// Shows an enemy alliance lead ship straight from its stored ship memory without
    /// recalculation, unlike AllianceShipTip. It returns with labels unchanged if the memory or its
    /// lead table entry is missing.
    /// </summary>
    void AllianceBattleShowEnemyShip(uint nGUID)
    {
       ALNTeamMateData mALNTeamMateData = AllianceBattleDataBase.Instance.GetEnemyTeamMateByGUID(nGUID);

        ShipMemory pShipMemory = mALNTeamMateData.m_ShipMemory.m_ShipMemory;
        if (pShipMemory == null)
            return;
        LeadShipField table = Table<LeadShipField>.GetField(pShipMemory.m_Type);
        if (table == null)
            return;

        mAtkNum.text = pShipMemory.m_Prop.GetAttr(1).ToString();
        mDefNum.text = pShipMemory.m_Prop.GetAttr(2).ToString();
        mPropValueMap.Add(2, pShipMemory.m_Prop.GetAttr(2));
        // Hit and miss are divided by ten and rounded down here, as in AllianceShipTip, e.g. 159
        // shows "15%".
        mHitNum.text = "" + Mathf.FloorToInt((float)pShipMemory.m_Prop.GetAttr(5) / 10) + "%";
        mMisNum.text = "" + Mathf.FloorToInt((float)pShipMemory.m_Prop.GetAttr(6) / 10) + "%";
        mSldNum.text = pShipMemory.m_Prop.GetAttr(7).ToString();
        mPropValueMap.Add(7, pShipMemory.m_Prop.GetAttr(7));
        mCrtNum.text = pShipMemory.m_Prop.GetAttr(9).ToString() + "%";
        mCrtDmgNum.text = ((int)GameConfigField.GetValue(GameConfigKeys.CritTimes) + pShipMemory.m_Prop.GetAttr(13)).ToString() + "%";
        mSpeedNum.text = ""+pShipMemory.m_Prop.GetAttr(12);
        mVampireNum.text = pShipMemory.m_Prop.GetAttr(15).ToString() + "%";
        mDesc.text = table.info;
        mName.text = table.name;
        uiVolume.text = "0";
        mSkill_CD.text = string.Empty;
        mSkill_Desc.text = string.Empty;
        mSkill_Name.text = string.Empty;
        mShipPosPic.gameObject.SetActive(false);
        var spriteLoader = mShipPic.gameObject.AddComponent<SpriteLoader>();
        spriteLoader.atlasPath = table.AtlasDir;
        spriteLoader.spriteName = table.spriteName;

        // Same skill filter and two-slot limit as the other memory-based paths.
        int nSkillSlot = 0;
        for (int nIdx = 0; nIdx < pShipMemory.m_Skill.Length; ++nIdx)
        {
            if (pShipMemory.m_Skill[nIdx] == 0 || pShipMemory.m_Skill[nIdx] == uint.MaxValue || pShipMemory.m_Skill[nIdx] == 22)
                continue;
            mShipSpellList[nSkillSlot++] = (int)pShipMemory.m_Skill[nIdx];
        }

        for (int nIdx = 0; nIdx < pShipMemory.m_EquipSkill.Length; ++nIdx)
        {
            if (pShipMemory.m_EquipSkill[nIdx] <= 0)
                continue;
            mEquipSkill.Add(pShipMemory.m_EquipSkill[nIdx]);
        }

        ShowShipSpell();

        if (GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }

        // Enemy alliance ships show a leadership of zero.
        mLeadNum.text = "0";
    }

    /// <summary>
    /// Returns the lead ship table speed for the given type, or 0 when the table has no entry for
    /// it.
    /// </summary>
    uint GetSpeedByShipID(uint m_Type)
    {
        if (Table<LeadShipField>.IsHaveField((int)m_Type))
        {
            return (uint)(Table<LeadShipField>.GetField(m_Type).mSpeed);
        }

        return 0;
    }

	/// <summary>
	/// Slot 0 handler: -1 means no spell was set, so nothing opens. Otherwise the spell tooltip
	/// receives the spell id, the collected equipment skills and the defence and max HP map.
	/// </summary>
	private void onClickSpell1( GameObject go )
	{
		if ( mShipSpellList[ 0 ] == -1 )
			return ;

		ShipSpellTipsUI.OpenUI ( mShipSpellList[ 0 ] , true ,mEquipSkill,mPropValueMap );
	}

	/// <summary>
	/// Slot 1 counterpart of onClickSpell1, with the same -1 check.
	/// </summary>
	private void onClickSpell2( GameObject go )
	{
		if ( mShipSpellList[ 1 ] == -1 )
			return ;

		ShipSpellTipsUI.OpenUI ( mShipSpellList[ 1 ]  , true,mEquipSkill,mPropValueMap );
	}

	/// <summary>
	/// Resets both slots to -1, hides their labels and icons, and shows the fallback skill name
	/// line. It must run before any show path, so that only ids written afterwards are displayed.
	/// </summary>
	private void InitShipSpell( )
	{
		for ( int nIdx = 0 ; nIdx < 2 ; ++ nIdx )
		{
            mShipSpellList[nIdx] = -1;
			mShipSpellLabel[nIdx].gameObject.SetActive ( false ) ;
			mShipSpellSp[nIdx].gameObject.SetActive ( false ) ;
		}

        mSkill_NameDesc.gameObject.SetActive ( true ) ;
	}

	/// <summary>
	/// Hides the fallback line, then checks each slot. A slot is shown only if its id is positive
	/// and exists in the ship spell table. For such a slot it shows the spell's name from the
	/// general spell table and loads the icon atlas and sprite named by the ship spell entry. Slots
	/// that fail either check stay hidden.
	/// </summary>
	private void ShowShipSpell()
	{
        mSkill_NameDesc.gameObject.SetActive ( false ) ;
        for ( int nIdx = 0 ; nIdx < 2 ; ++nIdx )
		{
			if ( mShipSpellList[nIdx] <= 0 )
				continue ;
			ShipSpellField pField = Table<ShipSpellField>.GetField ( mShipSpellList[nIdx] ) ;
			if ( pField == null )
				continue ;
			SpellField pSpellField = Table<SpellField>.GetField ( mShipSpellList[nIdx] ) ;
			mShipSpellLabel[nIdx].text = pSpellField.mSpellName ;
			mShipSpellLabel[nIdx].gameObject.SetActive ( true ) ;
			mShipSpellSp[nIdx].gameObject.SetActive ( true ) ;
            mShipSpellSp[nIdx].gameObject.AddComponent<SpriteLoader>();
            mShipSpellSp[nIdx].gameObject.GetComponent<SpriteLoader>().atlasPath = pField.mszIcon;
            mShipSpellSp[nIdx].gameObject.GetComponent<SpriteLoader>().spriteName = pField.mszIconName;
		}
	}

    /// <summary>
    /// World-cup version of ShowTip for the player's fleet. The lead branch enables the lead-info
    /// detail button and reads speed from the archive's muSpeed. The other branch disables that
    /// button, treats typeID directly as a child ship table id and computes stats with
    /// DetailUI.GetShipPropEx instead of GetShipProp.
    /// </summary>
    public void ShowWorldCupTip(int typeID, bool bMainShip, int nBattleSlot, bool ShowNumber)
    {
        mShipTpyeID = typeID;
        mIsMainShip = bMainShip;
        mBattleSlot = nBattleSlot;

        mRealShipID = mShipTpyeID;

        if (bMainShip)
        {
            // Buttons of type LeadInfoDetail are enabled and shown in full colour only while a
            // lead ship is displayed.
            SetDetailBtnState(DetailShipTipBtnInfo.BtnType.LeadInfoDetail,true);
            LeadShipField table = Table<LeadShipField>.GetField(typeID);
            ShipArchive pShipArchive = (ShipArchive)Player.GetMainShip(Player.MainShipGuid);
            if (pShipArchive != null)
            {
                for (int i = 0; i < 2; ++i)
                    mShipSpellList[i] = pShipArchive.mnSkill[i];
            }

            if (pShipArchive != null)
            {
                foreach (GUID item in pShipArchive.mEquipGUID)
                {
                    if (item.Value <= 0)
                        continue;
                    EquipArchive archive = ItemOperate.GetShipEquipArchiveByGUID(item.Value);
                    if (archive == null)
                        continue;

                    if (archive.mSkillID <= 0)
                        continue;

                    mEquipSkill.Add(archive.mSkillID);
                }
            }

            int iAtk = DetailUI.GetShipProp(mBattleSlot,mShipTpyeID,bMainShip, BasePropertyType.ePROYERTY_ATTACK);
            mAtkNum.text = iAtk.ToString();

            int iDef = DetailUI.GetShipProp(mBattleSlot,mShipTpyeID,bMainShip, BasePropertyType.ePROYERTY_DEFENCE);
            mPropValueMap.Add(2, iDef);
            mDefNum.text = iDef.ToString();

            float fHit = DetailUI.GetShipProp(mBattleSlot,mShipTpyeID,bMainShip, BasePropertyType.ePROYERTY_HIT);
            mHitNum.text = fHit.ToString() + "%";

            float fMis = DetailUI.GetShipProp(mBattleSlot,mShipTpyeID,bMainShip, BasePropertyType.ePROYERTY_MISS);
            mMisNum.text = fMis.ToString() + "%";

            int iMaxHp = DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_MAX_HP);
            mPropValueMap.Add(7, iMaxHp);
            mSldNum.text = iMaxHp.ToString();

            int iCrit = DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_CRITICAL);
            mCrtNum.text = iCrit.ToString() + "%";

            int iCritHit = DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_CRITDAMAGE, (int)GameConfigField.GetValue(GameConfigKeys.CritTimes));
            mCrtDmgNum.text = iCritHit.ToString() + "%";

            // Speed's extra argument is the archive's muSpeed rather than the table speed used in
            // ShowTip.
            int iSpeed = DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_SPEED, (int)pShipArchive.muSpeed);
            mSpeedNum.text = iSpeed.ToString();

            int iVamp = DetailUI.GetShipProp(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_VAMPIRE);
            mVampireNum.text = iVamp.ToString() + "%";

            mDesc.text = table.info;
            mName.text = table.name;

            uiVolume.text = "0";
            mSkill_CD.text = string.Empty;
            mSkill_Desc.text = string.Empty;
            mSkill_Name.text = string.Empty;
            var spriteLoader = mShipPic.gameObject.AddComponent<SpriteLoader>();
            spriteLoader.atlasPath = table.AtlasDir;
            spriteLoader.spriteName = table.spriteName;

            ShowShipSpell();

            mLeadNum.text = (table.mCommand / 10).ToString();
        }
        else
        {
            // The lead-info detail button is disabled and grayed for non-lead ships.
            SetDetailBtnState(DetailShipTipBtnInfo.BtnType.LeadInfoDetail, false);

            // No troop type conversion happens here, so mRealShipID stays equal to typeID.
            uint nShipID = (uint)typeID;
            ChildShipField table = Table<ChildShipField>.GetField(nShipID);
            ShipArchive arch = Player.GetMainShip(Player.MainShipGuid);

            uint uiAtt = (uint)DetailUI.GetShipPropEx(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_ATTACK);
            if (arch != null)
            {
                foreach (GUID item in arch.mEquipGUID)
                {
                    if (item.Value <= 0)
                        continue;
                    EquipArchive archive = ItemOperate.GetShipEquipArchiveByGUID(item.Value);
                    if (archive == null)
                        continue;

                    if (archive.mSkillID <= 0)
                        continue;

                    mEquipSkill.Add(archive.mSkillID);
                }
            }
            mAtkNum.text = string.Empty + uiAtt;

            uint uiDef = (uint)DetailUI.GetShipPropEx(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_DEFENCE);
            mPropValueMap.Add(2, (int)uiDef);
            mDefNum.text = string.Empty + uiDef;

            float fHit = DetailUI.GetShipPropEx(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_HIT);
            mHitNum.text = fHit.ToString() + "%";

            float fMis = DetailUI.GetShipPropEx(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_MISS);
            mMisNum.text = fMis.ToString() + "%";

            int iMaxHp = DetailUI.GetShipPropEx(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_MAX_HP);
            mPropValueMap.Add(7, iMaxHp);
            mSldNum.text = iMaxHp.ToString();

            int iCrit = DetailUI.GetShipPropEx(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_CRITICAL);
            mCrtNum.text = iCrit.ToString() + "%";

            int iCritHit = DetailUI.GetShipPropEx(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_CRITDAMAGE, (int)GameConfigField.GetValue(GameConfigKeys.CritTimes));
            mCrtDmgNum.text = iCritHit.ToString() + "%";

            // Troop speed also takes the player's lead ship archive muSpeed as its extra argument.
            int iSpeed = DetailUI.GetShipPropEx(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_SPEED, (int)arch.muSpeed);
            mSpeedNum.text = iSpeed.ToString();

            int iVamp = DetailUI.GetShipPropEx(mBattleSlot, mShipTpyeID, bMainShip, BasePropertyType.ePROYERTY_VAMPIRE);
            mVampireNum.text = iVamp.ToString() + "%";

            mDesc.text = table.mSuperInfo;
            mLevel.text = StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + ":" + table.mLv.ToString();
            mName.text = table.mName.ToString();
            // World-cup ships show volume "0" and, further down, leadership "1" in place of table
            // values.
            uiVolume.text = "0";

            //skill
            foreach (int id in table.mSkillID)
            {
                SpellField spell = Table<SpellField>.GetField(id);
                if (spell.IsShowCD())
                {
                    // Cooldown milliseconds are shown as seconds with one decimal, e.g. 1200
                    // becomes "1.2".
                    int iTime = spell.GetSkillCDEx(TalentOperator.TalentData, nShipID);
                    mSkill_CD.text = string.Format( Table<StrDicField>.GetField( (int)STRDIC_TYPE.SkillCD ).mStrContent , ((float)iTime/1000f).ToString( "f1" ) );
                }
                else
                {
                    mSkill_CD.text = string.Empty;
                }
                mSkill_Desc.text = spell.GetSkillDescEx(TalentOperator.TalentData, nShipID);
                mSkill_Name.text = spell.mSpellName;


            }
            var spriteLoader = mShipPic.gameObject.AddComponent<SpriteLoader>();
            spriteLoader.atlasPath = table.AtlasDir;
            spriteLoader.spriteName = table.spriteName;

            mLeadNum.text = "1";
        }

        if (GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }

        // When requested, the badge shows the one-based slot, e.g. slot 4 shows "5".
        if (false == ShowNumber)
        {
            mShipPosPic.gameObject.SetActive(false);
        }
        else
        {
            mShipPosPic.spriteName = (nBattleSlot + 1).ToString();
            mShipPosPic.gameObject.SetActive(true);
        }

        if (false == gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

    }
}
