/*
 * Fills a ship tooltip panel with one ship's attack, defence, hit, evasion, shield, command,
 * volume, description, skill and picture. Start reads a case number from the ShipTips UI arguments
 * and sends the remaining arguments to one of the Show methods. Lead ships come from LeadShipField
 * rows, with stats from a ShipMemory or from the player's own main ship. Troop ships come from
 * ChildShipField rows, with computed properties. Most paths attach a SpriteLoader to the picture
 * and make sure a PanelLoader exists. The public Show methods also set the slot-number sprite and
 * activate the panel.
 */
using UnityEngine;

public class FormationTip : MonoBehaviour {
	public UILabel mAtkNum;
	public UILabel mDefNum;
	public UILabel mHitNum;
	public UILabel mLeadNum;
	public UILabel mMisNum;
	public UILabel mSldNum;
	public UILabel uiVolume;
	public GameObject uiVolIcon;
	public UILabel mDesc;
	public UILabel mLevel;
	public UILabel mName;
	public UILabel mSkill_CD;
	public UILabel mSkill_Desc;
	public UILabel mSkill_Name;
	public UISprite mShipPic;
	public UISprite mShipPosPic;
	
	void Start ()
	{
		// Argument 0 selects the layout, and arguments 1 onward are read with types that depend on
		// it. Callers must store them in this order and with these types. A value outside 0–7
		// leaves every label as it was.
		int CaseType = UIMgr.GetInstence().GetUIArg<int>(PathConfig.ShipTips, 0);
		if (CaseType == 0)//点击选择部队
		{
			int typeid = UIMgr.GetInstence().GetUIArg<int>(PathConfig.ShipTips, 1);
			bool b = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.ShipTips, 2);
			int slot = UIMgr.GetInstence().GetUIArg<int>(PathConfig.ShipTips, 3);
			// The three-argument ShowTip passes false, so case 0 never shows the slot number.
			ShowTip(typeid, b, slot);
		}
		else if (CaseType == 1)
		{
			bool isEmember = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.ShipTips, 1);
			uint uGUID = UIMgr.GetInstence().GetUIArg<uint>(PathConfig.ShipTips, 2);
			// When the flag is false, nothing is filled in and the panel is not activated.
			if (isEmember == true)
			{
				AllianceShipTip(uGUID);
			}
		}
		else if (CaseType == 2)//攻打星系选择敌方战船
		{
			int nIndex = UIMgr.GetInstence().GetUIArg<int>(PathConfig.ShipTips, 1);
			ArenaStruct data = UIMgr.GetInstence().GetUIArg<ArenaStruct>(PathConfig.ShipTips, 2);
			ShowTargetShipTip(nIndex, data);
		}
		else if(CaseType == 3)
		{
			int typeid = UIMgr.GetInstence().GetUIArg<int>(PathConfig.ShipTips, 1);
			bool b = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.ShipTips, 2);
			int slot = UIMgr.GetInstence().GetUIArg<int>(PathConfig.ShipTips, 3);
			bool ShowNumber = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.ShipTips, 4);
			// Case 3 behaves like case 0 but lets the caller choose whether the slot number is
			// shown.
			ShowTip(typeid, b, slot, ShowNumber);
		}
        else if (CaseType == 4)//攻打矿点
        {
            int nIndex = UIMgr.GetInstence().GetUIArg<int>(PathConfig.ShipTips, 1);
            MiningPoint data = UIMgr.GetInstence().GetUIArg<MiningPoint>(PathConfig.ShipTips, 2);
            ShowMiningShipTip(nIndex, data);
        }
        else if (CaseType == 5)//联盟战场查看敌方战船
        {
            uint GUID = UIMgr.GetInstence().GetUIArg<uint>(PathConfig.ShipTips, 1);
            AllianceBattleShowEnemyShip(GUID);
        }
        else if (CaseType == 6)//世界杯查看自己战船
        {
            int typeID = UIMgr.GetInstence().GetUIArg<int>(PathConfig.ShipTips, 1);
            bool bMainShip = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.ShipTips, 2);
            ShowWorldCupTip(typeID, bMainShip);
        }
        else if (CaseType == 7)//世界杯查看敌方战船
        {
            int nIndex = UIMgr.GetInstence().GetUIArg<int>(PathConfig.ShipTips, 1);
            ArenaStruct data = UIMgr.GetInstence().GetUIArg<ArenaStruct>(PathConfig.ShipTips, 2);
            ShowWorldCupTargetShipTip(nIndex, data);
        }
	}
	
	/// <summary>
	/// Clicking anywhere on the tip closes it.
	/// </summary>
	void OnClick()
	{                              
		UIMgr.GetInstence().HideUI(PathConfig.ShipTips);
	}

    /// <summary>
    /// In the troop branch, typeID is used directly as a ChildShipField ID, unlike ShowTip. Volume
    /// and command are then overwritten with fixed values after ShowTroopTip has set them.
    /// </summary>
    public void ShowWorldCupTip(int typeID, bool bMainShip)
    {
        if (bMainShip == true)
        {
            ShowMainShipTip(typeID);
        }
        else
        {
            ShowTroopTip(typeID);
            uiVolume.text = "0";
            mLeadNum.text = "1";
        }
        mShipPosPic.gameObject.SetActive(false);

        if (this.gameObject.activeSelf == false)
        {
            this.gameObject.SetActive(true);
        }
    }

	public void ShowTip(int typeID, bool bMainShip, int nBattleSlot)
	{
		ShowTip(typeID, bMainShip, nBattleSlot, false);
	}
	
	/// <summary>
	/// For a troop, typeID is a troop type that is first converted to its table ID.
	/// </summary>
	public void ShowTip(int typeID, bool bMainShip, int nBattleSlot, bool ShowNumber)
	{
		if( bMainShip == true )
		{
			ShowMainShipTip(typeID);
		}
		else
		{
			uint ID = TroopInterface.GetTabIDByTroopType((uint)typeID);
			ShowTroopTip((int)ID);
		}
		if (ShowNumber == false)
		{
			mShipPosPic.gameObject.SetActive(false);
		}
		else
		{
			// nBattleSlot is zero-based and the sprites are named from 1, so slot 0 shows sprite
			// "1".
			mShipPosPic.spriteName = (nBattleSlot + 1).ToString();
			mShipPosPic.gameObject.SetActive(true);
		}
		if (this.gameObject.activeSelf == false)
		{
			this.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Returns silently, leaving the panel inactive, if the GUID has no ship memory or the ship
	/// type has no LeadShipField row.
	/// </summary>
	void AllianceShipTip(uint nGUID)
	{
		ShipMemory Ship = AllianceBattleDataBase.Instance.GetShipMemory(nGUID);
		if(Ship == null)
		{
			return;
		}
        
		LeadShipField LeadTab = Table<LeadShipField>.GetField( Ship.m_Type );
		if(LeadTab == null) { return; }
		mAtkNum.text = Ship.m_Prop.GetAttr(1).ToString();
		mDefNum.text = Ship.m_Prop.GetAttr(2).ToString();
		mSldNum.text = Ship.m_Prop.GetAttr(7).ToString();
		// Hit and evasion are stored in tenths and rounded down here. For example, 255 shows as
		// 25, whereas the ShowMainShipTip and ShowTroopTip overloads that take stored battle data
		// round up and would show 26.
		mHitNum.text = ( Mathf.FloorToInt(Ship.m_Prop.GetAttr(5) / 10.0f) ).ToString();
		mMisNum.text = ( Mathf.FloorToInt(Ship.m_Prop.GetAttr(6) / 10.0f) ).ToString();
		mDesc.text = LeadTab.info;
		mName.text = LeadTab.name;
        uiVolume.text = "0";

		
		// Keeps the last valid ID before the first 0 or uint.MaxValue entry. For example, [101,
		// 205, 0, 300] yields 205.
		uint PassiveSkillID = 0;
		for(int j=0; j<Ship.m_Skill.Length; j++)
		{
			if(Ship.m_Skill[j] > 0 && Ship.m_Skill[j] != uint.MaxValue)
			{
				PassiveSkillID = Ship.m_Skill[j];
			}
			else
			{
				break;
			}
		}
		if(PassiveSkillID > 0)
		{
			SpellField spell = Table<SpellField>.GetField(PassiveSkillID);
			if(spell.IsShowCD())
			{
				// The cooldown is in milliseconds and is shown as seconds with one decimal in the
				// SkillCD format string. For example, 4500 becomes "4.5".
				int CD = spell.GetSkillCDEx(TalentOperator.TalentData,Ship.m_Type);
				mSkill_CD.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.SkillCD).mStrContent,(CD / 1000f).ToString("f1"));
			}
			else
			{
				mSkill_CD.text = string.Empty;
			}
			mSkill_Desc.text = spell.GetSkillDescEx(TalentOperator.TalentData, Ship.m_Type);
			mSkill_Name.text = spell.mSpellName;
		}
		else
		{
			mSkill_CD.text = string.Empty;
			mSkill_Desc.text = string.Empty;
			mSkill_Name.text = string.Empty;
		}

        mShipPosPic.gameObject.SetActive(false);

		SpriteLoader shipPic = mShipPic.gameObject.AddComponent<SpriteLoader>();
		shipPic.atlasPath = LeadTab.AtlasDir;
		shipPic.spriteName = LeadTab.spriteName;
		
		// The check stops a second PanelLoader from being added when the tip is filled again.
		if(this.GetComponent<PanelLoader>() == null)
		{
			this.gameObject.AddComponent<PanelLoader>();
		}

        // Command is left blank for alliance ships.
        mLeadNum.text = string.Empty;
	}
	
	/// <summary>
	/// nIndex is a formation slot. If it matches the body's main ship index, the opponent's lead
	/// ship is shown with the opponent's talent data; otherwise the troop at that slot is shown.
	/// </summary>
	public void ShowTargetShipTip(int nIndex, ArenaStruct data)
	{
		
		if(nIndex == data.mPvpBattleData.mBodys.m_MainShipIndex)
		{
			ShowMainShipTip(data.mPvpBattleData.mMainShip,data.mPvpBattleData.mTalent);
		}
		else 
		{
			ShowTroopTip(nIndex,data.mPvpBattleData.mBodys, data.mPvpBattleData.mTalent, 
				data.mPvpBattleData.mBodys.mTroopStrengthen);
		}
		mShipPosPic.spriteName = (nIndex + 1).ToString();
		mShipPosPic.gameObject.SetActive(true);
		
		if(this.gameObject.activeSelf == false)
		{
			this.gameObject.SetActive(true);
		}
	}

    public void ShowWorldCupTargetShipTip(int nIndex, ArenaStruct data)
    {
        if (nIndex == data.mPvpBattleData.mBodys.m_MainShipIndex)
        {
            ShowMainShipTip(data.mPvpBattleData.mMainShip, data.mPvpBattleData.mTalent);
        }
        else
        {
            ShowTroopTip(nIndex, data.mPvpBattleData.mBodys, data.mPvpBattleData.mTalent,
                data.mPvpBattleData.mBodys.mTroopStrengthen);
            // Same lookup as ShowTargetShipTip, but troop volume and command are then replaced
            // with fixed values.
            uiVolume.text = "0";
            mLeadNum.text = "1";
        }
        mShipPosPic.spriteName = (nIndex + 1).ToString();
        mShipPosPic.gameObject.SetActive(true);

        if (this.gameObject.activeSelf == false)
        {
            this.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same as ShowTargetShipTip, using the mining point's body, main ship and talent data.
    /// </summary>
    public void ShowMiningShipTip(int nIndex, MiningPoint data)
    {

        if (nIndex == data.mPvpBody.m_MainShipIndex)
        {
            ShowMainShipTip(data.mMainShip, data.mTalent);
        }
        else
        {
            ShowTroopTip(nIndex, data.mPvpBody, data.mTalent, 
                data.mPvpBody.mTroopStrengthen);
        }
        mShipPosPic.spriteName = (nIndex + 1).ToString();
        mShipPosPic.gameObject.SetActive(true);

        if (this.gameObject.activeSelf == false)
        {
            this.gameObject.SetActive(true);
        }
    }
	
	void ShowMainShipTip(ShipMemory MainShip,TalentArchive Talent)
	{
		// A LeadShipField row must exist for m_Type, because LeadTab is read without a check.
		LeadShipField LeadTab = Table<LeadShipField>.GetField( MainShip.m_Type );
		int shootNum = 0;
		
		mAtkNum.text = string.Empty + MainShip.m_Prop.GetAttr(1);
		mDefNum.text = string.Empty + MainShip.m_Prop.GetAttr(2);
		// Rounds up. For example, a stored hit of 255 shows as 26.
		shootNum = Mathf.CeilToInt((float)MainShip.m_Prop.GetAttr(5)/10);
		mHitNum.text = string.Empty + shootNum;
		shootNum = Mathf.CeilToInt((float)MainShip.m_Prop.GetAttr(6)/10);
		mMisNum.text = string.Empty + shootNum;
		mSldNum.text = string.Empty + MainShip.m_Prop.GetAttr(7);
		mDesc.text = LeadTab.info;
		mName.text = LeadTab.name;
        uiVolume.text = "0";
		
		// Only skill slot 1 is considered, and it counts as present when it is neither 0 nor
		// uint.MaxValue.
		if(MainShip.m_Skill[1] > 0 && MainShip.m_Skill[1] != uint.MaxValue)
		{
			SpellField spell = Table<SpellField>.GetField(MainShip.m_Skill[1]);
			if(spell.IsShowCD())
			{
				int CD = spell.GetSkillCDEx(Talent,MainShip.m_Type);
				mSkill_CD.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.SkillCD).mStrContent,(CD / 1000f).ToString("f1"));
			}
			else
			{
				mSkill_CD.text = string.Empty;
			}
			mSkill_Desc.text = spell.GetSkillDescEx(Talent, MainShip.m_Type);
			mSkill_Name.text = spell.mSpellName;
		}
		else
		{
			mSkill_CD.text = string.Empty;
			mSkill_Desc.text = string.Empty;
			mSkill_Name.text = string.Empty;
		}
		
		SpriteLoader shipPic = mShipPic.gameObject.AddComponent<SpriteLoader>();
		shipPic.atlasPath = LeadTab.AtlasDir;
		shipPic.spriteName = LeadTab.spriteName;
		// The command value is divided by 10 for display.
		mLeadNum.text = (LeadTab.mCommand / 10).ToString();
		if(this.GetComponent<PanelLoader>() == null)
		{
			this.gameObject.AddComponent<PanelLoader>();
		}
	}
	
	void ShowTroopTip(int nIndex,BG_PvpBattleBody Bodys, TalentArchive TalentData, TroopStrengthenData StrengthenData)
	{
		// nIndex picks the child ship ID from the body and also selects that slot's top-level
		// strengthening data.
		uint ChildId = Bodys.m_EnemyDataID[nIndex];
		ChildShipField Field = Table<ChildShipField>.GetField(ChildId);
		TroopStrengthenDataEx StrengthenDataEx = StrengthenData.GetTopLvData(nIndex);
		//攻击力
		uint Attack = ShipOperate.GetTroopProperty(ChildId, Bodys.mTroopAttData, 1, Field.mAttack,
			nIndex,TalentData,StrengthenDataEx);	
		mAtkNum.text = Attack.ToString();
		//防御力
		uint Defence = ShipOperate.GetTroopProperty(ChildId, Bodys.mTroopAttData, 2, Field.mDefence,
			nIndex,TalentData,StrengthenDataEx);	
		mDefNum.text = Defence.ToString();
		//命中
		int Hit = Mathf.CeilToInt((float)ShipOperate.GetTroopProperty(ChildId, Bodys.mTroopAttData, 5, Field.mHit,
			nIndex,TalentData,StrengthenDataEx) / 10f);
		mHitNum.text = Hit.ToString();
		//闪避
		int Miss = Mathf.CeilToInt((float)ShipOperate.GetTroopProperty(ChildId, Bodys.mTroopAttData, 6, Field.mMiss,
			nIndex,TalentData,StrengthenDataEx) / 10f);
		mMisNum.text = Miss.ToString();

		//护盾

		uint Shield = ShipOperate.GetTroopProperty(ChildId, Bodys.mTroopAttData, 7, Field.mShield,
			nIndex,TalentData,StrengthenDataEx);
		mSldNum.text = Shield.ToString();
		mDesc.text = Field.mSuperInfo;
		mLevel.text = StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + ":" + Field.mLv.ToString();
		mName.text = Field.mName.ToString();
        uiVolume.text = Field.mStarHingCoint.ToString();

		// Every skill overwrites the same three labels, so the last skill is what remains. An
		// empty skill list leaves the labels with their earlier text.
		for(int j = 0; j < Field.mSkillID.Length; j++)
		{
			SpellField spell = Table<SpellField>.GetField(Field.mSkillID[j]);
			if(spell.IsShowCD())
			{
				int CD = spell.GetSkillCDEx(TalentData,ChildId);
				mSkill_CD.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.SkillCD).mStrContent,(CD / 1000f).ToString("f1"));
			}
			else
			{
				mSkill_CD.text = string.Empty;
			}
			mSkill_Desc.text = spell.GetSkillDescEx(TalentData,ChildId);
			mSkill_Name.text = spell.mSpellName;
		}
		
		SpriteLoader shipPic = mShipPic.gameObject.AddComponent<SpriteLoader>();
		shipPic.atlasPath = Field.AtlasDir;
		shipPic.spriteName = Field.spriteName;
		mLeadNum.text = Field.CommandShow();
		if(this.GetComponent<PanelLoader>() == null)
		{
			this.gameObject.AddComponent<PanelLoader>();
		}
	}
	
	void AllianceBattleShowEnemyShip(uint nGUID)
	{
		// The teammate is used without a null check, so the GUID must belong to a known enemy
		// teammate.
		ALNTeamMateData pTeamMate = AllianceBattleDataBase.Instance.GetEnemyTeamMateByGUID(nGUID);
		ShipMemory Ship = pTeamMate.m_ShipMemory.m_ShipMemory;
		if(Ship == null)
		{
			return;
		}
		LeadShipField LeadTab = Table<LeadShipField>.GetField( Ship.m_Type );
		if(LeadTab == null) { return; }
		mAtkNum.text = Ship.m_Prop.GetAttr(1).ToString();
		mDefNum.text = Ship.m_Prop.GetAttr(2).ToString();
		mHitNum.text = ( Mathf.FloorToInt(Ship.m_Prop.GetAttr(5) / 10.0f) ).ToString();
		mMisNum.text = ( Mathf.FloorToInt(Ship.m_Prop.GetAttr(6) / 10.0f) ).ToString();
		mSldNum.text = Ship.m_Prop.GetAttr(7).ToString();
		mDesc.text = LeadTab.info;
		mName.text = LeadTab.name;
        uiVolume.text = "0";
		
		uint PassiveSkillID = 0;
		for(int j=0; j<Ship.m_Skill.Length; j++)
		{
			if(Ship.m_Skill[j] > 0 && Ship.m_Skill[j] != uint.MaxValue)
			{
				PassiveSkillID = Ship.m_Skill[j];
			}
			else
			{
				break;
			}
		}
		if(PassiveSkillID > 0)
		{
			SpellField spell = Table<SpellField>.GetField(PassiveSkillID);
			if(spell.IsShowCD())
			{
				// Cooldown and description use the enemy teammate's own talent archive, not the
				// local player's.
				int CD = spell.GetSkillCDEx(pTeamMate.m_ShipMemory.m_TalentArchive,Ship.m_Type);
				mSkill_CD.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.SkillCD).mStrContent,(CD / 1000f).ToString("f1"));
			}
			else
			{
				mSkill_CD.text = string.Empty;
			}
			mSkill_Desc.text = spell.GetSkillDescEx(pTeamMate.m_ShipMemory.m_TalentArchive, Ship.m_Type);
			mSkill_Name.text = spell.mSpellName;
		}
		else
		{
			mSkill_CD.text = string.Empty;
			mSkill_Desc.text = string.Empty;
			mSkill_Name.text = string.Empty;
		}
		
		mShipPosPic.gameObject.SetActive(false);
		
		SpriteLoader shipPic = mShipPic.gameObject.AddComponent<SpriteLoader>();
		shipPic.atlasPath = LeadTab.AtlasDir;
		shipPic.spriteName = LeadTab.spriteName;
		
		if(this.GetComponent<PanelLoader>() == null)
		{
			this.gameObject.AddComponent<PanelLoader>();
		}
		
		// Command is left blank for enemy alliance ships.
		mLeadNum.text = string.Empty;
	}
	
	/// <summary>
	/// Shows the local player's own troop, using the player's talents, alliance technology and
	/// stored strengthening levels.
	/// </summary>
	void ShowTroopTip(int aiTroopID)
	{
		ChildShipField cshipfiled = Table<ChildShipField>.GetField(aiTroopID);//得到子船哦表
		uint[] uPropExp = Player.PlayerBase.m_AlliancePropExp;//大强科技
		
		// The first digits of the table ID select the nation's strengthening archive. For example,
		// 305 gives 3.
		uint uBelongNation = (uint)aiTroopID / 100;//国家id
		TroopStrengthenArchive TSArchive = TroopStrengthenMgr.GetTroopStrengthenData(uBelongNation);//得到子船强化档案
		
		// If there is no archive, the default levels of a new TroopStrengthenDataEx are used.
		TroopStrengthenDataEx ext = new TroopStrengthenDataEx ();
		if (TSArchive != null)
		{
			TSArchive.m_uStrengthenLv.CopyTo(ext.m_uStrengthenLv,0);
		}
		//攻击
		int iAttack = TroopInterface.CalcBaseProp(
			BasePropertyType.ePROYERTY_ATTACK,cshipfiled.ID,cshipfiled.mAttack,
			TalentOperator.TalentData,uPropExp,ext);
		mAtkNum.text = iAttack.ToString();
		
		//防御
		int iDefense = TroopInterface.CalcBaseProp(
			BasePropertyType.ePROYERTY_DEFENCE,cshipfiled.ID,cshipfiled.mDefence,
			TalentOperator.TalentData,uPropExp,ext);
		mDefNum.text = iDefense.ToString();
		
		//命中
		float Hit =TroopInterface.CalcBaseProp(
			BasePropertyType.ePROYERTY_HIT,cshipfiled.ID,cshipfiled.mHit,
			TalentOperator.TalentData,uPropExp,ext) / 10;
		mHitNum.text = Hit.ToString() + "%";
		
		//闪避
		float Miss = TroopInterface.CalcBaseProp(
			BasePropertyType.ePROYERTY_MISS,cshipfiled.ID,cshipfiled.mMiss,
			TalentOperator.TalentData,uPropExp,ext) / 10;
		mMisNum.text = Miss.ToString() + "%";
		
		//护盾
		int Shield = TroopInterface.CalcBaseProp(
			BasePropertyType.ePROYERTY_MAX_HP,cshipfiled.ID,cshipfiled.mShield,
			TalentOperator.TalentData,uPropExp,ext);
		mSldNum.text = Shield.ToString();
		
		mDesc.text = cshipfiled.mSuperInfo;
		mLevel.text = StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + ":" + cshipfiled.mLv.ToString();
		mName.text = cshipfiled.mName.ToString();
        uiVolume.text = cshipfiled.mStarHingCoint.ToString();
		//技能
		foreach (int skid in cshipfiled.mSkillID)
		{
			SpellField spell = Table<SpellField>.GetField(skid);
			if(spell.IsShowCD())
			{
				// These are the non-Ex skill calls, given the troop table ID.
				int CD = spell.GetSkillCD(TalentOperator.TalentData,(uint)aiTroopID);
				mSkill_CD.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.SkillCD).mStrContent,(CD / 1000f).ToString("f1"));
			}
			else
			{
				mSkill_CD.text = string.Empty;
			}
			mSkill_Desc.text = spell.GetSkillDesc(TalentOperator.TalentData,(uint)aiTroopID);
			mSkill_Name.text = spell.mSpellName;
		}
		
		SpriteLoader shipPic = mShipPic.gameObject.AddComponent<SpriteLoader>();
		shipPic.atlasPath = cshipfiled.AtlasDir;
		shipPic.spriteName = cshipfiled.spriteName;
		// Command comes from ShipOperate and is divided by 10 for display.
		mLeadNum.text = ( ShipOperate.GetTroopCommand(cshipfiled.ID) / 10 ).ToString();
		
		if(this.GetComponent<PanelLoader>() == null)
		{
			this.gameObject.AddComponent<PanelLoader>();
		}
	}
	
	/// <summary>
	/// Shows the player's own main ship, with stats from ShipOperate getters and the skill taken
	/// from the item in equipment slot 1.
	/// </summary>
	void ShowMainShipTip(int aiTypeID)
	{
		int tabid = aiTypeID;
		LeadShipField Field = Table<LeadShipField>.GetField(tabid);
		ShipArchive MainShip = Player.GetMainShip(Player.MainShipGuid);
		EquipArchive Equip = ItemOperate.GetShipEquipArchiveByGUID(MainShip.mEquipGUID[1].Value);
		
		uint Attack = ShipOperate.GetMainShipAttack();
		mAtkNum.text = Attack.ToString();
		
		
		uint Defence = ShipOperate.GetMainShipDef();
		mDefNum.text = Defence.ToString();
		
		
		// The main ship's hit and evasion are shown as returned, with no division, followed by
		// "%".
		float fHit = (float)ShipOperate.GetMainShipShoot();
		mHitNum.text = fHit.ToString() + "%";
		
		
		float fMiss = (float)ShipOperate.GetMainShipMiss();
		mMisNum.text = fMiss.ToString() + "%";
		
		
		uint Shield = ShipOperate.GetMainShipShield();
		mSldNum.text = Shield.ToString();
		
        mDesc.text = Field.info;
        mName.text = Field.name;
        uiVolume.text = "0";

		if(Equip != null)
		{
			EquipField  EquipTab = Table<EquipField>.GetField(Equip.mEquipTabID);
			if(EquipTab != null)
			{
				int SkillID = EquipTab.mSkillID;
				// An item with no direct skill falls back to its feature skill. The feature-skill
				// entry is chosen by MainShipTabID divided by 100 (1203 gives 12), and the step
				// skill by the full tab ID.
				if(SkillID <= 0)
				{
					int FeatureSkillID = EquipTab.mFeatureSkillID;
					if(FeatureSkillID > 0)
					{
						FeatureSkillField pFeatureSkill = Table<FeatureSkillField>.GetField(FeatureSkillID);
						FeaturesSkillPor pFeaturesSkillPro = pFeatureSkill.GetProSKill((uint)(Player.MainShipTabID/100));
						if(pFeaturesSkillPro != null)
						{
							SkillID = (int)(pFeaturesSkillPro.GetStepFeatureSkillID((uint)Player.MainShipTabID));
						}
					}
				}
				if(SkillID > 0)
				{
					SpellField spell = Table<SpellField>.GetField(SkillID);
					if(spell.IsShowCD())
					{
						int CD = spell.GetSkillCD(TalentOperator.TalentData,(uint)tabid);
						mSkill_CD.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.SkillCD).mStrContent,(CD / 1000f).ToString("f1"));
					}
					else
					{
						mSkill_CD.text = string.Empty;
					}
					mSkill_Desc.text = spell.GetSkillDesc(TalentOperator.TalentData,(uint)tabid);
					mSkill_Name.text = spell.mSpellName;
				}
				else
				{
					// No skill from the equipment gives blank skill labels, as do a missing item
					// table row and an empty slot.
					mSkill_CD.text = string.Empty;
					mSkill_Desc.text = string.Empty;
					mSkill_Name.text = string.Empty;
				}
			}
			else
			{
				mSkill_CD.text = string.Empty;
				mSkill_Desc.text = string.Empty;
				mSkill_Name.text = string.Empty;
			}
		}
		else
		{
			mSkill_CD.text = string.Empty;
			mSkill_Desc.text = string.Empty;
			mSkill_Name.text = string.Empty;
		}
		
		SpriteLoader shipPic = mShipPic.gameObject.AddComponent<SpriteLoader>();
		shipPic.atlasPath = Field.AtlasDir;
		shipPic.spriteName = Field.spriteName;
		
		if(this.GetComponent<PanelLoader>() == null)
		{
			this.gameObject.AddComponent<PanelLoader>();
		}
		
		mLeadNum.text = (Field.mCommand / 10).ToString();
	}
}
