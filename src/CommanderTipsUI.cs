/*
 * Fills a commander info popup with name, stats, level, portrait, upgrade-rank sprite and skill
 * names. When the window was opened with an argument, that commander archive is shown and each
 * skill's IsActive flag decides its look. Otherwise the player's current commander is looked up,
 * and each active skill's state is computed from the current formation. Clicking the portrait
 * opens the commander window for the current commander, and the exit button hides the popup.
 */
using UnityEngine;

public class CommanderTipsUI : MonoBehaviour 
{
	public GameObject ExitBtn;
	public UILabel Name;
	public UILabel Attack;
	public UILabel Defence;
	public UILabel Shield;
	public UILabel Command;
	public UILabel[] SkillName;
	public UILabel[] ActiveSkillName;
	public UILabel Level;
	public UISprite UpGrade;
	public UISprite Head;

	void Start ()
	{
		UIEventListener.Get(ExitBtn).onClick = OnClickExitBtn;
		UIEventListener.Get(Head.gameObject).onClick = OnHeadClick;
		// Argument index 0 is taken as a CommanderArchive; if it is null, FlushEx hides the popup.
		if (UIMgr.GetInstence().GetUIArgCount(PathConfig.CommanderTipsUI) > 0)
		{
			CommanderArchive pCommander = UIMgr.GetInstence().GetUIArg<CommanderArchive>(PathConfig.CommanderTipsUI, 0);
			FlushEx(pCommander);
		}
		else
		{
			Flush();
		}
	}
	
	void OnClickExitBtn(GameObject to)
	{
		UIMgr.GetInstence().HideUI(PathConfig.CommanderTipsUI);
	}
	
	void Flush()
	{
		// Labels are blanked first because the skill loop fills only as many slots as there are
		// matching skills.
		foreach (UILabel pLabel in SkillName)
		{
			pLabel.text = string.Empty;
		}
		
		foreach (UILabel pLabel in ActiveSkillName)
		{
			pLabel.text = string.Empty;
		}
		
		long UIDGUID = Player.CurCommanderGUID;
		CommanderArchive Archive = CommanderOpeater.GetCommanderByGUID(UIDGUID);
		CommanderField	 CmdField = Table<CommanderField>.GetField(Archive.muCommanderType);
		Name.text = CmdField.mCommanderName;
		Attack.text = Archive.mAttack.ToString();
		Defence.text = Archive.mDefence.ToString();
		Shield.text = Archive.mShield.ToString();
		// Command is shown divided by ten with integer division, e.g. 125 shows as 12.
		Command.text = (Archive.mCommand/10).ToString();
		Level.text = Archive.muLevel.ToString();
		
		SpriteLoader pLoader = Head.gameObject.AddComponent<SpriteLoader>();
		pLoader.atlasPath = CmdField.mAltas;
		pLoader.spriteName = CmdField.mImageName;
		
		ComUpGradeLvSpriteFleld pUpGradeSprite = Table<ComUpGradeLvSpriteFleld>.GetField(Archive.mUpGradeLv);
		SpriteLoader pUpGradeLoader = UpGrade.gameObject.AddComponent<SpriteLoader>();
		pUpGradeLoader.atlasPath = pUpGradeSprite.mAltas;
		pUpGradeLoader.spriteName = pUpGradeSprite.mImageName;
		
		int i = 0, j = 0;
		// The main position and team data from the formation are passed to GetSkillIsActive to
		// decide whether each active skill currently applies.
		int bPos = Formation.GetMainPos();
		uint[] cShip = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM]; 
		cShip= Formation.GetTeamData();
		// Skills with ID 0 are skipped. Type 1 names come from the spell table into SkillName,
		// type 3 from the spell table into ActiveSkillName, and any other type from the commander
		// skill table into SkillName, each list with its own running index.
		foreach (CommanderSkill pSkill in Archive.mSkillList)
		{
			if (pSkill.m_uSkillID <= 0)
				continue;
			
			if (pSkill.m_uSkillType == 1)
			{
				SpellField pTable = Table<SpellField>.GetField((int)pSkill.m_uSkillID);
				SkillName[i].text = pTable.mSpellName;
				i++;
			}
			else if (pSkill.m_uSkillType == 3)
			{
				SpellField pTable = Table<SpellField>.GetField((int)pSkill.m_uSkillID);
				if(CommanderOpeater.GetSkillIsActive(Player.CurCommanderGUID, (int)pSkill.m_uSkillID, cShip, bPos) == 1)
				{
					ActiveSkillName[j].text = pTable.mSpellName;
				}
				else
				{
					// Inactive skills get an NGUI color tag before the name so they are drawn in a
					// different color.
					ActiveSkillName[j].text = "[999999]" + pTable.mSpellName;
				}
				j++;
			}       
			else
			{
				CommanderSkillField pTable = Table<CommanderSkillField>.GetField((int)pSkill.m_uSkillID);
				SkillName[i].text = pTable.mSkillName;
				i++;
			}
		}
		
		gameObject.AddComponent<PanelLoader>();
	}
	private void FlushEx(CommanderArchive pCommander)
	{
		foreach (UILabel pLabel in SkillName)
		{
			pLabel.text = string.Empty;
		}
		
		foreach (UILabel pLabel in ActiveSkillName)
		{
			pLabel.text = string.Empty;
		}

		if (null == pCommander)
		{
			UIMgr.GetInstence().HideUI(PathConfig.CommanderTipsUI);
			return;
		}
		
		CommanderField	 CmdField = Table<CommanderField>.GetField(pCommander.muCommanderType);
		Name.text = CmdField.mCommanderName;
		Attack.text = pCommander.mAttack.ToString();
		Defence.text = pCommander.mDefence.ToString();
		Shield.text = pCommander.mShield.ToString();
		Command.text = (pCommander.mCommand/10).ToString();
		Level.text = pCommander.muLevel.ToString();
		
		SpriteLoader pLoader = Head.gameObject.AddComponent<SpriteLoader>();
		pLoader.atlasPath = CmdField.mAltas;
		pLoader.spriteName = CmdField.mImageName;
		
		ComUpGradeLvSpriteFleld pUpGradeSprite = Table<ComUpGradeLvSpriteFleld>.GetField(pCommander.mUpGradeLv);
		SpriteLoader pUpGradeLoader = UpGrade.gameObject.AddComponent<SpriteLoader>();
		pUpGradeLoader.atlasPath = pUpGradeSprite.mAltas;
		pUpGradeLoader.spriteName = pUpGradeSprite.mImageName;
		
		int i = 0, j = 0;
		foreach (CommanderSkill pSkill in pCommander.mSkillList)
		{
			if (pSkill.m_uSkillID <= 0)
				continue;
			
			if (pSkill.m_uSkillType == 1)
			{
				SpellField pTable = Table<SpellField>.GetField((int)pSkill.m_uSkillID);
				SkillName[i].text = pTable.mSpellName;
				i++;
			}
			else if (pSkill.m_uSkillType == 3)
			{
				SpellField pTable = Table<SpellField>.GetField((int)pSkill.m_uSkillID);
				// Here activeness comes from the archive's own IsActive flag, not from the
				// formation.
				if (pSkill.IsActive)
				{
					ActiveSkillName[j].text = pTable.mSpellName;
				}
				else
				{
					ActiveSkillName[j].text = "[999999]" + pTable.mSpellName;
				}
				j++;
			}       
			else
			{
				CommanderSkillField pTable = Table<CommanderSkillField>.GetField((int)pSkill.m_uSkillID);
				SkillName[i].text = pTable.mSkillName;
				i++;
			}
		}
		
		gameObject.AddComponent<PanelLoader>();
	}
	
	void OnHeadClick(GameObject go)
	{
		// The current commander GUID is passed as the first argument of the commander window,
		// which opens before this popup hides.
		UIMgr.GetInstence().ShowUI(PathConfig.CommanderUIdir,new object[]{Player.CurCommanderGUID});
		UIMgr.GetInstence().HideUI(PathConfig.CommanderTipsUI);
    }
}
