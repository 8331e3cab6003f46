/*
 * Fills and runs a commander rank-upgrade panel. Flush shows current stats and passive skills.
 * Below the top rank it also shows the post-upgrade stats, the added amounts, upgraded skills, and
 * the currency and item costs, all read from table rows keyed by commander type and indexed by the
 * current upgrade level. The upgrade button checks rank, level and item counts, then sends a
 * currency request whose success callback applies item use, upgrades the commander and refreshes
 * the main UI. Button handlers take the commander from CommanderMainUI.GetCommanderGUID.
 */
using UnityEngine;

public class CommanderUpGrade : MonoBehaviour 
{
	public GameObject  UpGradeBtn;
	public UILabel	   Attack;
	public UILabel	   Defence;
	public UILabel	   Shield;
	public UILabel	   Command;
	public UILabel[]   SkillName;
	
	public UILabel	   NewAttack;
	public UILabel	   NewDefence;
	public UILabel	   NewShield;
	public UILabel	   NewCommand;
	public UILabel[]   NewSkillName;
	
	public UILabel	   AddAttack;
	public UILabel	   AddDefence;
	public UILabel	   AddShield;
	public UILabel	   AddCommand;
	public GameObject[]  Money;
	public GameObject[]  Item;
	public GameObject[]  SkillUp;
	
	public GameObject  CostRoot;
	public GameObject  AttrRoot;
	public GameObject  MaxUpGradeLv;
	public GameObject  uiUpGradeNeedStuff;

	public CommanderMainUI MainUI;

	void Start ()
	{
		UIEventListener.Get(UpGradeBtn).onClick = UpGradeBtnOnClick;
		UIEventListener.Get(uiUpGradeNeedStuff).onClick = UpGradeNeedStuffClick;
	}
	
	void OnClick()
	{
		this.gameObject.SetActive(false);
	}
	
	public void Flush(long uGUID)
	{
		CommanderArchive pCommander = CommanderOpeater.GetCommanderByGUID(uGUID);
		if (null == pCommander)
		{
			return;
		}
		
		Attack.text = pCommander.mAttack.ToString();
		Defence.text = pCommander.mDefence.ToString();
		Shield.text = pCommander.mShield.ToString();
		Command.text = (pCommander.mCommand/10).ToString();
		
		int i =0;
		foreach (CommanderSkill pSkill in pCommander.mSkillList)
		{
			if (pSkill.m_uSkillID <= 0)
				continue;
			
			// Type 3 skills are left out, and listing stops once the SkillName slots are full.
			if (pSkill.m_uSkillType == 3)
				continue;
			
			if (i >= SkillName.Length)
				break;
			
			if (pSkill.m_uSkillType == 1)
			{
				SpellField pTable = Table<SpellField>.GetField((int)pSkill.m_uSkillID);
				SkillName[i].gameObject.SetActive(true);
				SkillName[i].text = pTable.mSpellName;
			}
			else
			{
				CommanderSkillField pTable = Table<CommanderSkillField>.GetField((int)pSkill.m_uSkillID);
				SkillName[i].gameObject.SetActive(true);
				SkillName[i].text = pTable.mSkillName;
			}
			
			i++;
		}
		
		// Upgrade level 3 or higher counts as the top rank: only the max marker is shown, and the
		// level is never used as an index into the upgrade lists.
		if (pCommander.mUpGradeLv >= 3)
		{
			CostRoot.SetActive(false);
			AttrRoot.SetActive(false);
			MaxUpGradeLv.SetActive(true);
			return;
		}

		// These panels are switched back on because an earlier Flush of a top-rank commander may
		// have hidden them.
		if (!CostRoot.activeSelf) CostRoot.SetActive(true);
		if (!AttrRoot.activeSelf) AttrRoot.SetActive(true);
		if (MaxUpGradeLv.activeSelf) MaxUpGradeLv.SetActive(false);

		ComUpGradeField pUpGradeData = Table<ComUpGradeField>.GetField(pCommander.muCommanderType);
		// Each new value is the current stat plus the row for the current upgrade level, e.g.
		// attack 500 with an upgrade row of 120 shows 620.
		long j = (long)pCommander.mAttack + pUpGradeData.mUpGradeDataList[pCommander.mUpGradeLv].mAttack;
		NewAttack.text = j.ToString();
		
		long k = (long)pCommander.mDefence + pUpGradeData.mUpGradeDataList[pCommander.mUpGradeLv].mDefence;
		NewDefence.text = k.ToString();
		
		long l = (long)pCommander.mShield + pUpGradeData.mUpGradeDataList[pCommander.mUpGradeLv].mShield;
		NewShield.text = l.ToString();
		
		// The sum is taken before dividing by ten, e.g. command 125 plus 30 gives 155, shown as
		// 15.
		long m = ((long)pCommander.mCommand + pUpGradeData.mUpGradeDataList[pCommander.mUpGradeLv].mCommand) / 10;
		NewCommand.text = m.ToString();
		
		i = 0;
		// mNewSkillID and mSkillID are parallel: slot n replaces old skill mSkillID[n] with
		// mNewSkillID[n]. Only the commander's skill matching the old ID fills the display slot,
		// and its type chooses the table. The slot index still advances when no skill matches.
		for (int n = 0; n < pUpGradeData.mUpGradeDataList[pCommander.mUpGradeLv].mNewSkillID.Length; n++)
		{
			int uSkillId = pUpGradeData.mUpGradeDataList[pCommander.mUpGradeLv].mNewSkillID[n];
			int uOldSkillId = pUpGradeData.mUpGradeDataList[pCommander.mUpGradeLv].mSkillID[n];
			if (uSkillId <= 0) continue;
			if (i >= NewSkillName.Length) break;
			
			foreach (CommanderSkill pSkill in pCommander.mSkillList)
			{
				if (pSkill.m_uSkillID != uOldSkillId)
					continue;
				
				if (pSkill.m_uSkillType == 1)
				{
					SpellField pTable = Table<SpellField>.GetField(uSkillId);
					NewSkillName[i].gameObject.SetActive(true);
					SkillUp[i].SetActive(true);
					NewSkillName[i].text = pTable.mSpellName;
				}
				else
				{
					CommanderSkillField pTable = Table<CommanderSkillField>.GetField(uSkillId);
					NewSkillName[i].gameObject.SetActive(true);
					SkillUp[i].SetActive(true);
					NewSkillName[i].text = pTable.mSkillName;
				}
			}            

			i++;
		}
		
		ComUpGradeCostField pUpGradeCost = Table<ComUpGradeCostField>.GetField(pCommander.muCommanderType);
		i = 0;
		// Money slots line up with currency positions: index i advances on every entry, and
		// mCostCurrency[i] is the amount. Entries with ID 0 or less hide their slot.
		foreach(int id in pUpGradeCost.mUpGradeCostList[pCommander.mUpGradeLv].mCurrencyID )
		{
			if (id > 0)
			{
				Money[i].SetActive(true);
				Money[i].GetComponent<RewardCurrency>().InitColor((uint)pUpGradeCost.mUpGradeCostList[pCommander.mUpGradeLv].mCostCurrency[i],id);                
			}
			else
			{
				Money[i].SetActive(false);
			}
			
			i++;
		}
		
		i =0;
		// Item slots are packed while j0 tracks the table position, e.g. mItemID {0, 5, 7} puts
		// item 5 with mItemNum[1] in Item[0] and item 7 with mItemNum[2] in Item[1].
		int j0 = 0;
		foreach(int id in pUpGradeCost.mUpGradeCostList[pCommander.mUpGradeLv].mItemID)
		{
			if (id <= 0)
			{
				j0++;
				continue ;
			}
			int Num = pUpGradeCost.mUpGradeCostList[pCommander.mUpGradeLv].mItemNum[j0];
			if (ItemOperate.GetItemNumByItemId((uint)id)  >= Num)  
			{	
				// The last argument is true only when the owned count is below the required
				// number.
				Item[i].GetComponent<ItemSlot>().Init(Num, id,false);
			}
			else
			{
				Item[i].GetComponent<ItemSlot>().Init(Num, id,true);
			}

			i++;
			j0++;
		}
		
		AddAttack.text = pUpGradeData.mUpGradeDataList[pCommander.mUpGradeLv].mAttack.ToString();
		AddDefence.text = pUpGradeData.mUpGradeDataList[pCommander.mUpGradeLv].mDefence.ToString();
		AddShield.text = pUpGradeData.mUpGradeDataList[pCommander.mUpGradeLv].mShield.ToString();
		int mm = pUpGradeData.mUpGradeDataList[pCommander.mUpGradeLv].mCommand/10;
		AddCommand.text = mm.ToString(); 
	}
	
	void UpGradeBtnOnClick(GameObject go)
	{	
		// The commander comes from the main UI selection, not from the GUID given to Flush.
		long lGUID = CommanderMainUI.GetCommanderGUID();
		CommanderArchive pCommander = CommanderOpeater.GetCommanderByGUID(lGUID);
		ComUpGradeField pUpGradeData = Table<ComUpGradeField>.GetField(pCommander.muCommanderType);
		
		// 已满级
		if (pCommander.mUpGradeLv >= 3)
		{
			CommonTip.PushMsg(STRDIC_TYPE.MaxUpGradeLv);
			return;
		}
		
		// The commander's level must reach mNeedLv of the row for the current upgrade level, and
		// the tip shows that required level.
		if (pCommander.muLevel < pUpGradeData.mUpGradeDataList[pCommander.mUpGradeLv].mNeedLv)
		{
			CommonTip.PushMsg(STRDIC_TYPE.LevelNotEnough,pUpGradeData.mUpGradeDataList[pCommander.mUpGradeLv].mNeedLv);
			return ;
		}
		
		ComUpGradeCostField pUpGradeCost = Table<ComUpGradeCostField>.GetField(pCommander.muCommanderType);
		bool bCanUpGrade = true;
		int[] nItemIDList = pUpGradeCost.mUpGradeCostList[pCommander.mUpGradeLv].mItemID;
		int[] nItemNumList = pUpGradeCost.mUpGradeCostList[pCommander.mUpGradeLv].mItemNum;
		// Every item with too few owned is checked before a single tip is shown; item IDs below
		// zero are skipped.
		for (int i = 0; i < nItemIDList.Length; i++)
		{
			if (nItemIDList[i] < 0)
				continue;
			
			int nNum = ItemOperate.GetItemNumByItemId((uint)nItemIDList[i]);
			if (nNum < nItemNumList[i])
			{
				bCanUpGrade = false;
			}
		}
		
		if (!bCanUpGrade)
		{
			CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.ItemCountNotEnough).mStrContent);
			return;
		}
		
		// Currency use goes through CurrencyExProxy with ProcUpGradeOK as the callback, so the
		// upgrade itself happens only there. Each currency ID not below zero is added with the
		// amount at the same index of mCostCurrency.
		CommonCurrencyCmd cmd = new CommonCurrencyCmd();
		cmd.SetType(CurrencyLogicType.CULOGIC_COMMANDER_UPGRADE);
		cmd.SetArgs(ProcUpGradeOK, null);
		int[] cCurrency = pUpGradeCost.mUpGradeCostList[pCommander.mUpGradeLv].mCurrencyID;
		int[] cCurrencyType = pUpGradeCost.mUpGradeCostList[pCommander.mUpGradeLv].mCostCurrency;
		for (int i = 0; i < cCurrency.Length; i++)
		{
			if (cCurrency[i] < 0)
				continue ;
			
			cmd.AddCost((CurrencyType)cCurrency[i], (uint)cCurrencyType[i]);
		}
		
		CurrencyExProxy.UseCurrency(cmd);
	}

	void UpGradeNeedStuffClick(GameObject go)
	{
		long lGUID = CommanderMainUI.GetCommanderGUID();
		CommanderArchive pCommander = CommanderOpeater.GetCommanderByGUID(lGUID);
		uint nCommanderType = pCommander.muCommanderType;
		int nUpGradeLevel = pCommander.mUpGradeLv;

		// The stuff window gets the operation type, commander type and current upgrade level as
		// its arguments.
		UIMgr.GetInstence().ShowUI(PathConfig.StuffUIPath, new object[]{StuffOperType.CommanderUpgrade, nCommanderType, nUpGradeLevel});
	}
	
	void ProcUpGradeOK(CommonCurrencyCmd cmd)
	{
		long lGUID = CommanderMainUI.GetCommanderGUID();
		CommanderArchive pCommander = CommanderOpeater.GetCommanderByGUID(lGUID);
		
		ComUpGradeCostField pUpGradeCost = Table<ComUpGradeCostField>.GetField(pCommander.muCommanderType);
		// Cost rows are read before CommnaderUpGrade is called, so they are the rows for the level
		// being paid for.
		int[] nItemIDList = pUpGradeCost.mUpGradeCostList[pCommander.mUpGradeLv].mItemID;
		int[] nItemNumList = pUpGradeCost.mUpGradeCostList[pCommander.mUpGradeLv].mItemNum;
		for (int i = 0; i < nItemIDList.Length; i++)
		{
			if (nItemIDList[i] <= 0) 
				continue;
			
			ItemOperate.ModifyItemNum((uint)nItemIDList[i], (uint)nItemNumList[i]);
		}
		
		// The rest runs only if CommnaderUpGrade succeeds. It sends the player message with OpType
		// 2 and a player event, and marks ship effects for recalculation. It then shows the
		// success window and plays the level-up sound, hides this panel, refreshes the main UI
		// base view, and fires OnCommanderUpGradeSuc with the GUID.
		if (CommanderOpeater.CommnaderUpGrade(lGUID))
		{
			//好友度
			Player.SendMessage(new CSCommanderPlay(){GUID = lGUID,OpType = 2,});
			Player.PlayerEvent(PLAYER_EVENT.EVENT_COMMANDER_STAGELV,(int)pCommander.muCommanderType,pCommander.mUpGradeLv,1); 
			ShipOperate.mIsCalcEffect = true;
			CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_COMMANDERUPGRADE);
			UIMgr.GetInstence().ShowUI(PathConfig.SuccesUI);	
			PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.smagic_Levelup;
			PlayNormalSound.sui_AudioSource.audio.Play();
			this.gameObject.SetActive(false);
			MainUI.FlushBase(lGUID);
			EventMgr.FireEvent(EventEnum.OnCommanderUpGradeSuc, new object[]{lGUID});
		}
	}
}
