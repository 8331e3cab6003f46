/*
 * Runs the timed research of one star and shows what it turns up. Show resets the panel, picks an
 * event pool by player level and starts the progress bar. Each Update then runs Opening on a first
 * visit or Researching otherwise; both split the bar into equal sections and pick a weighted event
 * at each new section. Money, item and equip events grant rewards and fill icon slots, while a
 * monster or player event ends the run and hands over to the monster dialog. OnProgressOver closes
 * every run. The static mInstance lets the player data reach the panel through ShowStarRsPlayer.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarRsIngUIMain : MonoBehaviour
{
    //show material ,money ,weapon
    public List<GameObject> uiMoneyIconList;
    public List<GameObject> uiMoneyCountList;
    public List<GameObject> uiToolIconList;
    public List<GameObject> uiToolCountList;
    public UILabel uiPercent;
    public UILabel uiStarName;
    public GameObject uiBtEndResearch;
    public UILabel uiAward;
    public StarRsIngPrgressBar uiSlider;
    public GameObject uiMonsterDlg;
    /// <summary>
    /// Gate for Update: set last in Show, cleared by Clear and by every path that ends the run.
    /// </summary>
    private bool mbStart = false;
    private List<GameObject> mAwardObjList = new List<GameObject>();
    /// <summary>
    /// Next free icon slot, shared by the money lists and the tool lists. Money, item and equip
    /// rewards all advance it, so one index walks both sets of slots.
    /// </summary>
    private int mAwardIconIndex;
    private uint mStarID = uint.MaxValue;
    private StarRsEventPoolField mEvtPoolField;
    private StarReSearchField mStarRsField;
    /// <summary>
    /// Number of sections already handled; section N uses config index N-1.
    /// </summary>
    private uint mEventIndex;
    /// <summary>
    /// Selects Opening, with one fixed pool per section, over Researching, with one
    /// probability-gated pool.
    /// </summary>
    private bool mbFirst = false;
    //Is researching
    public static bool IsReseaching = false;
    void Start()
    {
        // Set when the component first starts; ShowStarRsPlayer does nothing until then.
        mInstance = this;
    }
    public static StarRsIngUIMain mInstance;
    void Update()
    {
        if (false == mbStart)
            return;

        if (mbFirst)
        {
            Opening();
        }
        else
        {
            Researching();
        }
    }
    void OnDrag(Vector2 delta)
    {
        SpaceFlightCamera.MoveEvent(delta);
    }
    public void Show(uint nStarID, bool bFirst)
    {
        mStarID = nStarID;
        mbFirst = bFirst;
        // Clear all info firstly.
        Clear();
        //show star name
        MapDeployField mapField = Table<MapDeployField>.GetField(nStarID);
        uiStarName.text = mapField.DeployName;
        uiPercent.text = "0%";
        //Get this star field 
        mStarRsField = Table<StarReSearchField>.GetField(nStarID);
        //get event pool
        uint uLevel = Player.PlayerBase.muLevel;
        uint uNeedLevelPoolID = 0;
        // Takes the first level bracket, in the dictionary's enumeration order, whose key exceeds
        // the player's level. Example: entries {10: A, 20: B} with level 15 pick B; at level 25
        // none match and pool ID 0 is looked up.
        foreach (KeyValuePair<uint, uint> kvp in mStarRsField.mLevelEventPool)
        {
            if (kvp.Key > uLevel)
            {
                uNeedLevelPoolID = kvp.Value;
                break;
            }
        }
        mEvtPoolField = Table<StarRsEventPoolField>.GetField(uNeedLevelPoolID);
        gameObject.SetActive(true);
        //Start progress bar
        uiSlider.Init(StarResearchCfg.GetPorgrassTime());
        uiSlider.BeginProgress();
        // Set last so Update never runs with half-initialised fields.
        mbStart = true;
    }
    public void Close()
    {
        UIMgr.GetInstence().HideUI(PathConfig.SpaceFlight_ResArriveDlg);
    }
    public void EnsureHitMonster( uint nID, uint uTargetGUID)
    {
        //enter battle
        StarRsBattleCommond cmd = new StarRsBattleCommond();
        cmd.Condition = new StarRsBattleCondition();
        uiBtEndResearch.SetActive(false);
        Close();
        cmd.mStarID = mStarID;
        // The target GUID comes from the monster dialog's stored player struct, for monster
        // encounters as well.
        cmd.mTargetGUID = uTargetGUID;
        BattleDelegate.BattleStart( cmd );
    }
    public void FleeCancel()
    {
        Close();
    }
    public void OnBattleReady()
    {
        Close();
    }
    public void OnBattleCancel()
    {
        Close();
    }
    public void OnbattleEnd()
    {
        Close();
    }
    void Clear()
    {
        // Hides every icon and count slot so a new run starts with no rewards shown.
        foreach (var item in uiMoneyIconList)
        {
            item.SetActive(false);
        }
        foreach (var item in uiMoneyCountList)
        {
            item.SetActive(false);
        }
        foreach (var item in uiToolIconList)
        {
            item.SetActive(false);
        }
        foreach (var item in uiToolCountList)
        {
            item.SetActive(false);
        }
        //Destroy icon first
        foreach (var item in mAwardObjList)
        {
            Destroy(item);
        }
        uiBtEndResearch.SetActive(false);
        mAwardObjList.Clear();
        mbStart = false;
        // Resets section and slot counters, which both section passes rely on.
        mEventIndex = 0;
        mAwardIconIndex = 0;
        uiAward.text = string.Empty;
    }
    void Researching()
    {
        IsReseaching = true;
        //if reach limmit count
        if (mEventIndex >= StarResearchCfg.GetRateTimes())
        {
            //over
            mbStart = false;
            OnProgressOver();
            return;
        }
        //Cal progress time
        float fCurTime = uiSlider.GetCurProgressTime();
        // Section length is the bar time split evenly across the trigger count, with a floor of
        // one second. Example: 8 / 4 = 2 s, so at 3.1 s uIndex is 1 and the first section's rate
        // is rolled.
        float fOneTime = StarResearchCfg.GetPorgrassTime() * 1.0f / StarResearchCfg.GetRateTimes();
        if (fOneTime < 1) fOneTime = 1;
        uint uIndex = (uint)(fCurTime / fOneTime);
        int nPercent = GameTool.FloatToInt((fCurTime * 100.0f) / StarResearchCfg.GetPorgrassTime());
        uiPercent.text = string.Empty + nPercent + "%";
        //if not reach new section
        if (uIndex <= mEventIndex)
            return;
        mEventIndex = uIndex;
        //First make a probility to tell if this time bring event
        int nReseaerchRand = PlayerInterface.GetStarRsRandom();
        bool bEvtHit = false;
        int nProbility = StarResearchCfg.GetEventRate(mEventIndex - 1u);
        // A hit needs the random value to be no greater than the configured rate for that section;
        // a miss ends this section with no event.
        if (nReseaerchRand <= nProbility)
        {
            bEvtHit = true;
        }
        //if not hit the probility
        if (false == bEvtHit)
            return;
        int nEvtIndex = PlayerInterface.GetStarRsRandom();
        int nTotalEvtRate = mEvtPoolField.GetAllRate();
        // Scales the random value onto the pool's total weight, then walks the running sum until
        // it passes that value. Example: weights 30, 50, 20 and a scaled value of 45 give sums 30
        // then 80, so the second event is chosen.
        nEvtIndex = nEvtIndex * nTotalEvtRate / 100;
        int ToTalRate = 0;
        uint uEventID = uint.MaxValue;
        foreach (StarRsEvtRate item in mEvtPoolField.mEvtRate)
        {
            ToTalRate += item.mEvtPercent;
            if (ToTalRate > nEvtIndex)
            {
                uEventID = item.mEvtID;
                break;
            }
        }
        // No event is chosen when the running sum never passes the scaled value, for example with
        // an empty pool.
        if (uEventID == uint.MaxValue)
            return;
        StarRsEventField evtField = Table<StarRsEventField>.GetField(uEventID);
        int iconindex = mAwardIconIndex;
        bool bMonster = false;
		bool bPlayer = false;

        StarRsEventType eType = evtField.mEventType;
		CostAndGetTipDataList tipList = new CostAndGetTipDataList();
		tipList.Clear();
		switch (eType)
		{
            case StarRsEventType.STAR_RSEVT_MONEY:
				foreach (var item in evtField.mNeedMoney)
				{
					CurrencyType eMoney = item.Key;
					uint uMoneyCount = item.Value;
					// Counts are unsigned, so this skips only zero entries.
					if (uMoneyCount <= 0)
						continue;
					// Icons are shown only while slots remain; past that the reward is still
					// granted and reported, just without an icon.
					if (mAwardIconIndex < uiMoneyIconList.Count && mAwardIconIndex < uiMoneyCountList.Count)
					{
						CurrencyField currencyField = Table<CurrencyField>.GetField((int)eMoney);
						uiMoneyIconList[mAwardIconIndex].SetActive(true);
						SpriteLoader spriteLoader = uiMoneyIconList[mAwardIconIndex].AddComponent<SpriteLoader>();
						spriteLoader.atlasPath = currencyField.mStrBigAtlasDir;
						spriteLoader.spriteName = currencyField.mStrBigSpriteName;
						if (uMoneyCount > 0)
						{
							uiMoneyCountList[mAwardIconIndex].SetActive(true);
							uiMoneyCountList[mAwardIconIndex].GetComponent<UILabel>().text = string.Empty + GameTool.FormatMoney((int)uMoneyCount);
						}
						mAwardIconIndex++;
					}
					// The award label is overwritten for each entry, so it ends up showing the
					// last one.
					ShowAwardMoney(eMoney, uMoneyCount);
					Player.PlayerBase.AddCurrency(eMoney, uMoneyCount);
					tipList.AddMoney(eMoney, uMoneyCount);
				}
				break;
            case StarRsEventType.STAR_RSEVT_ITEM:
				foreach (var item in evtField.mNeedItem)
				{
					uint uItemType = item.Key;
					uint uToolCount = item.Value;
					if (uToolCount <= 0)
						continue;
					ItemField itemField = Table<ItemField>.GetField(uItemType);
					if (mAwardIconIndex < uiToolIconList.Count && mAwardIconIndex < uiToolCountList.Count)
					{
						uiToolIconList[mAwardIconIndex].SetActive(true);
						SpriteLoader spriteLoader = uiToolIconList[mAwardIconIndex].AddComponent<SpriteLoader>();
						spriteLoader.atlasPath = itemField.mItemAltasName;
						spriteLoader.spriteName = itemField.mImageName;
						if (uToolCount > 0)
						{
							uiToolCountList[mAwardIconIndex].SetActive(true);
							uiToolCountList[mAwardIconIndex].GetComponent<UILabel>().text = string.Empty + GameTool.FormatMoney((int)uToolCount);
						}
						mAwardIconIndex++;
					}
					ShowAwardTool(itemField, uToolCount);
					// Items enter the tip list only when AddNewItem reports success, while money
					// above is always added.
					if (ItemOperate.AddNewItem(uItemType, uToolCount))
					{
						tipList.AddItem((int)uItemType, uToolCount);
					}
				}
				break;
            case StarRsEventType.STAR_RSEVT_PLAYER:
                ShowAwardPlayer();
                bPlayer = true;
                break;
            case StarRsEventType.STAR_RSEVT_MONSTER:
                ShowAwardMonster();
                bMonster = true;
                break;
            case StarRsEventType.STAR_RSEVT_EQUIP:
				{
					uint uEquipID = evtField.mEquipID;
					EquipField equipField = Table<EquipField>.GetField(uEquipID);
					if (mAwardIconIndex < uiToolIconList.Count && mAwardIconIndex < uiToolCountList.Count)
					{
						uiToolIconList[mAwardIconIndex].SetActive(true);
						SpriteLoader spriteLoader = uiToolIconList[mAwardIconIndex].AddComponent<SpriteLoader>();
						spriteLoader.atlasPath = equipField.mEquipAltasName;
						spriteLoader.spriteName = equipField.mImageName;
						mAwardIconIndex++;
					}
					ShowAwardEquip(equipField);
					// The equip joins the tip list only when AddNewEquip returns an object.
					if (ItemOperate.AddNewEquip(uEquipID) != null)
					{
						tipList.AddEquip((int)uEquipID);
					}
				}
				break;
		}
		// Pushed even when the list is empty, as it is for monster and player events.
		CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_StarRs, tipList);
        // Monster and player events end the run at once, as does the last section. The star and
        // event IDs are saved to TempData.
        if (bMonster || bPlayer || mEventIndex >= StarResearchCfg.GetRateTimes())
        {
            //over
            mbStart = false;
            OnProgressOver();
            //Save data
            Player.TempData.mStarRsID = mStarID;
            Player.TempData.mStarRsEventID = uEventID;
        }
        if (bMonster)
        {
            StarRsMonsterDlgMain monsterMain = uiMonsterDlg.GetComponent<StarRsMonsterDlgMain>();
            monsterMain.Show(mStarID, StarRsEnemyType.Monster);
            // Hides this panel; the monster dialog then calls back into EnsureHitMonster or
            // FleeCancel.
            this.gameObject.SetActive(false);
        }
        else if (bPlayer)
        {
            //request player info
            CGStarRsPlayerInfo cmd = new CGStarRsPlayerInfo();
            // Unlike the monster case, the panel stays active; ShowStarRsPlayer hides it and opens
            // the dialog once player data is passed in.
            Player.SendMessage(cmd);
        }

        // Adds a PanelLoader once, and only when this event filled at least one icon slot.
        if (iconindex != mAwardIconIndex && null == this.gameObject.GetComponent<PanelLoader>())
        {
            this.gameObject.AddComponent<PanelLoader>();
        }
    }
    /// <summary>
    /// First-visit variant: there is one section per entry of mOpenEvtPoolList, and each section
    /// always picks an event from its own pool with no probability roll.
    /// </summary>
    void Opening()
    {
        IsReseaching = true;
        //if reach limmit count
        if (mEventIndex >= mStarRsField.mOpenEvtPoolList.Count)
        {
            //over
            mbStart = false;
            OnProgressOver();
            return;
        }
        //Cal progress time
        float fCurTime = uiSlider.GetCurProgressTime();
        // Example: with 4 pools, 8 / 4 = 2 s per section; with more than 8 pools the one-second
        // floor applies.
        float fOneTime = StarResearchCfg.GetPorgrassTime() * 1.0f / mStarRsField.mOpenEvtPoolList.Count;
        if (fOneTime < 1) fOneTime = 1;
        uint uIndex = (uint)(fCurTime / fOneTime);
        int nPercent = GameTool.FloatToInt((fCurTime * 100.0f) / StarResearchCfg.GetPorgrassTime());
        uiPercent.text = string.Empty + nPercent + "%";
        //if not reach new section
        if (uIndex <= mEventIndex)
            return;
        mEventIndex = uIndex;
        //Event
        int nEvtIndex = PlayerInterface.GetStarRsRandom();
        // Section N draws from pool N-1, so the first list entry serves the first section.
        uint uEvtPoolID = mStarRsField.mOpenEvtPoolList[(int)mEventIndex - 1];
        StarRsEventPoolField poolField = Table<StarRsEventPoolField>.GetField(uEvtPoolID);
        int nTotalEvtRate = poolField.GetAllRate();
        nEvtIndex = nEvtIndex * nTotalEvtRate / 100;
        int ToTalRate = 0;
        uint uEventID = uint.MaxValue;
        foreach (StarRsEvtRate item in poolField.mEvtRate)
        {
            ToTalRate += item.mEvtPercent;
            if (ToTalRate > nEvtIndex)
            {
                uEventID = item.mEvtID;
                break;
            }
        }
        if(uEventID == uint.MaxValue)
            return;
        StarRsEventField evtField = Table<StarRsEventField>.GetField(uEventID);
        int iconindex = mAwardIconIndex;
        bool bMonster = false;
		bool bPlayer = false;

        StarRsEventType eType = evtField.mEventType;
		CostAndGetTipDataList tipList = new CostAndGetTipDataList();
		tipList.Clear();
		switch (eType)
		{
			case StarRsEventType.STAR_RSEVT_MONEY:
				foreach (var item in evtField.mNeedMoney)
				{
					CurrencyType eMoney = item.Key;
					uint uMoneyCount = item.Value;
					if (uMoneyCount <= 0)
						continue;
					if (mAwardIconIndex < uiMoneyIconList.Count && mAwardIconIndex < uiMoneyCountList.Count)
					{
						CurrencyField currencyField = Table<CurrencyField>.GetField((int)eMoney);
						uiMoneyIconList[mAwardIconIndex].SetActive(true);
						SpriteLoader spriteLoader = uiMoneyIconList[mAwardIconIndex].AddComponent<SpriteLoader>();
						spriteLoader.atlasPath = currencyField.mStrBigAtlasDir;
						spriteLoader.spriteName = currencyField.mStrBigSpriteName;
						if (uMoneyCount > 0)
						{
							uiMoneyCountList[mAwardIconIndex].SetActive(true);
							uiMoneyCountList[mAwardIconIndex].GetComponent<UILabel>().text = string.Empty + GameTool.FormatMoney((int)uMoneyCount);
						}
						mAwardIconIndex++;
					}
					ShowAwardMoney(eMoney, uMoneyCount);
					Player.PlayerBase.AddCurrency(eMoney, uMoneyCount);
					tipList.AddMoney(eMoney, uMoneyCount);
				}
				break;
			case StarRsEventType.STAR_RSEVT_ITEM:
				foreach (var item in evtField.mNeedItem)
				{
					uint uItemType = item.Key;
					uint uToolCount = item.Value;
					if (uToolCount <= 0)
						continue;
					ItemField itemField = Table<ItemField>.GetField(uItemType);
					if (mAwardIconIndex < uiToolIconList.Count && mAwardIconIndex < uiToolCountList.Count)
					{
						uiToolIconList[mAwardIconIndex].SetActive(true);
						SpriteLoader spriteLoader = uiToolIconList[mAwardIconIndex].AddComponent<SpriteLoader>();
						spriteLoader.atlasPath = itemField.mItemAltasName;
						spriteLoader.spriteName = itemField.mImageName;
						if (uToolCount > 0)
						{
							uiToolCountList[mAwardIconIndex].SetActive(true);
							uiToolCountList[mAwardIconIndex].GetComponent<UILabel>().text = string.Empty + GameTool.FormatMoney((int)uToolCount);
						}
						mAwardIconIndex++;
					}
					ShowAwardTool(itemField, uToolCount);
					if (ItemOperate.AddNewItem(uItemType, uToolCount))
					{
						tipList.AddItem((int)uItemType, uToolCount);
					}
				}
				break;
			case StarRsEventType.STAR_RSEVT_MONSTER:
                ShowAwardMonster();
                bMonster = true;
                break;
            case StarRsEventType.STAR_RSEVT_PLAYER:
                ShowAwardPlayer();
                bPlayer = true;
                break;
            case StarRsEventType.STAR_RSEVT_EQUIP:
				{
					uint uEquipID = evtField.mEquipID;
					EquipField equipField = Table<EquipField>.GetField(uEquipID);
					if (mAwardIconIndex < uiToolIconList.Count && mAwardIconIndex < uiToolCountList.Count)
					{
						uiToolIconList[mAwardIconIndex].SetActive(true);
						SpriteLoader spriteLoader = uiToolIconList[mAwardIconIndex].AddComponent<SpriteLoader>();
						spriteLoader.atlasPath = equipField.mEquipAltasName;
						spriteLoader.spriteName = equipField.mImageName;
						mAwardIconIndex++;
					}
					ShowAwardEquip(equipField);
					// Here the equip is added to the tip list whatever AddNewEquip returns.
					ItemOperate.AddNewEquip(uEquipID);
					tipList.AddEquip((int)uEquipID);
				}
				break;
        }
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_StarRs, tipList);
        // Ends the run at once on a monster or player event; after the final pool the check at the
        // top ends it on the next frame.
        if (bMonster || bPlayer || mEventIndex > mStarRsField.mOpenEvtPoolList.Count)
        {
            //over
            mbStart = false;
            OnProgressOver();
            //Save data
            Player.TempData.mStarRsID = mStarID;
            Player.TempData.mStarRsEventID = uEventID;
        }
        if (bMonster)
        {
            StarRsMonsterDlgMain monsterMain = uiMonsterDlg.GetComponent<StarRsMonsterDlgMain>();
            monsterMain.Show( mStarID, StarRsEnemyType.Monster);
            this.gameObject.SetActive(false);
        }
        else if (bPlayer)
        {
            //request player info
            CGStarRsPlayerInfo cmd = new CGStarRsPlayerInfo();
            Player.SendMessage(cmd);
        }

        if (iconindex != mAwardIconIndex && null == this.gameObject.GetComponent<PanelLoader>())
        {
            this.gameObject.AddComponent<PanelLoader>();
        }
    }
    /// <summary>
    /// Shared end of every run. It clears the static flag, stops the bar and shows the end button,
    /// then sends the research logic message, fires the investigate-over event and reports the star
    /// achievement event.
    /// </summary>
    void OnProgressOver()
    {
        IsReseaching = false;
        uiSlider.StropProgress();

        // Removes the star's research-count entry when the stored count is 1 or less.
        if (Player.PlayerBase.mStarResearch.mResearchTimes.ContainsKey(mStarID))
        {
            int cnt = Player.PlayerBase.mStarResearch.mResearchTimes[mStarID];
            cnt -= 1;
            if (cnt <= 0)
            {
                Player.PlayerBase.mStarResearch.mResearchTimes.Remove(mStarID);
            }
        }

        uiBtEndResearch.SetActive(true);

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_STARRS_RSING);

		EventMgr.FireEvent(EventEnum.OnInvestigateOver);

        Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_STAR, 0, 0);
	}
    void ShowAwardMoney(CurrencyType eType, uint nCount)
    {
        string strName = string.Empty;
        // Only the four listed currencies get a name; any other type is formatted with an empty
        // name.
        switch (eType)
        {
            case CurrencyType.TOKEN:
                strName = Table<StrDicField>.GetField((uint)STRDIC_TYPE.Token).mStrContent;
                break;
            case CurrencyType.MONEY:
                strName = Table<StrDicField>.GetField((uint)STRDIC_TYPE.Money).mStrContent;
                break;
            case CurrencyType.ORE:
                strName = Table<StrDicField>.GetField((uint)STRDIC_TYPE.Ore).mStrContent;
                break;
            case CurrencyType.SENIORORE:
                strName = Table<StrDicField>.GetField((uint)STRDIC_TYPE.SenOre).mStrContent;
                break;
        }
        string strFormat = Table<StrDicField>.GetField((uint)STRDIC_TYPE.StarRsIngGetAward).mStrContent;
        // The dictionary template receives the name as {0} and the count as {1}.
        string strShow = string.Format(strFormat, strName, nCount);
        uiAward.text = strShow;
    }
    public void ShowAwardTool(ItemField itemField, uint nCount)
    {
        string strName = itemField.mItemName;
        string strFormat = Table<StrDicField>.GetField((uint)STRDIC_TYPE.StarRsIngGetAward).mStrContent;
        string strShow = string.Format(strFormat, strName, nCount);
        uiAward.text = strShow;
    }
    void ShowAwardMonster()
    {
        string strMonster = Table<StrDicField>.GetField((uint)STRDIC_TYPE.StarRsIngMonster).mStrContent;
        uiAward.text = strMonster;
    }
    void ShowAwardPlayer()
    {
        // Shows the same dictionary text as ShowAwardMonster.
        string strMonster = Table<StrDicField>.GetField((uint)STRDIC_TYPE.StarRsIngMonster).mStrContent;
        uiAward.text = strMonster;
    }
    void ShowAwardEquip(EquipField field)
    {
        string strName = field.mEquipName;
        string strFormat = Table<StrDicField>.GetField((uint)STRDIC_TYPE.StarRsIngGetAward).mStrContent;
        // Equip rewards are always reported with a count of 1.
        string strShow = string.Format(strFormat, strName, 1);
        uiAward.text = strShow;
    }
    public static void ShowStarRsPlayer(SimpleArenaStruct playerinfo)
    {
        // mInstance is set only in Start, so this does nothing before the panel has started.
        if (null == mInstance)
            return;
        StarRsMonsterDlgMain monsterMain = mInstance.uiMonsterDlg.GetComponent<StarRsMonsterDlgMain>();
        mInstance.gameObject.SetActive(false);
        // Hides the research panel first, then fills the dialog with this star and the given
        // player's data.
        monsterMain.ShowToPlayer(mInstance.mStarID, playerinfo);
    }
}
