/*
 * Keeps the player's inventory on the client in three stacking bags (common items, materials,
 * gems) keyed by item table ID, a dictionary of unworn equipment keyed by GUID, and a list of
 * equipment worn on ships, all reached through properties that forward to Player. New stacks and
 * new equipment are added only while the target bag holds fewer than MAX_PACKAGE_COUNT distinct
 * entries, and items leave through ModifyItemNum, which drops a stack when it reaches zero.
 * Equipment gets random attributes and a random skill from table pools when created, moves between
 * package and ship with WearEquip and UnWearEquip, is rescaled by EquipGrade, and is sold or
 * dismantled for currency and gem refunds. Gem composing, inlaying, removal and replacement all
 * consume and grant items through the same add and remove methods. A temporary bag collects counts
 * that CheckBagSpace can test and TempBagToPlayerBag moves into the real bags, while static
 * delegates report additions, deletions and wearing to listeners.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// All members are static; persistent inventory state lives in Player's collections, and the only
/// state held here is the temporary bag and the listener delegates near the end of the class.
/// </summary>
public class ItemOperate
{

	/// <summary>
	/// Forwards to Player.ItemList, so every add, stack and remove in this class acts on the
	/// dictionary Player exposes, keyed by item table ID.
	/// </summary>
	public static Dictionary<uint,ItemArchive> ItemList
    {
		get {return Player.ItemList;}
	}
	
	public static Dictionary<uint,ItemArchive> GemItems
	{
		get{return Player.GemItems;}
	}
	
	public static Dictionary<uint,ItemArchive> MaterialItems
	{
		get{return Player.MaterialItems;}
	}
	
    /// <summary>
    /// Holds equipment that is not worn, keyed by the GUID value; WearEquip takes an entry out of
    /// here and UnWearEquip puts it back.
    /// </summary>
    public static Dictionary<long, EquipArchive> Equips
    {
        get { return Player.Equips; }
    }

    /// <summary>
    /// Worn equipment is kept in a plain list, so lookups by GUID in GetShipEquipArchiveByGUID are
    /// linear scans.
    /// </summary>
    public static List<EquipArchive> ShipEquips
    {
        get { return Player.ShipEquips; }
    }

    // 通过物品的TabID获得物品
    public static ItemArchive GetItemByTabID(ItemType type, uint TabID)
    {
        // 道具
        if(type == ItemType.Item_Type_Common)
        {
            // Each branch checks ContainsKey before indexing because the Dictionary indexer throws
            // on a missing key; a missing ID yields null instead.
            if (ItemList.ContainsKey(TabID))
                return ItemList[TabID];
            else
                return null;
        }
		
		// 材料
		else if (type == ItemType.Item_Type_Material)
		{
			if(MaterialItems.ContainsKey(TabID))
                return MaterialItems[TabID];
            else
                return null;
		}

		// 宝石
		else if (type == ItemType.Item_Type_Gem)
		{
			if(GemItems.ContainsKey(TabID))
                return GemItems[TabID];
            else
                return null;
		}

        // Any type other than the three bag types, equipment included, yields null, the same
        // result as an ID that is not owned.
        return null;
    }

    // 增加普通道具
    public static void AddItem(ItemArchive item)
    {
        // The item's table row decides the bag; an ID with no row is ignored without any
        // notification.
        ItemField field = Table<ItemField>.GetField(item.mItemId);
        if (field == null)
        {
            return;
        }

        if (field.mItemType == (uint)ItemType.Item_Type_Common)
        {
            // When a stack already exists, the incoming count is added to it and the passed object
            // is not stored; the caller's instance becomes the stored entry only when the ID is
            // new.
            if (ItemList.ContainsKey(item.mItemId))
            {
                ItemList[item.mItemId].mItemNum += item.mItemNum;
                TechCenterDelegate.OnRecvItem(item.mItemId);
                return;
            }
            
            // Add cannot hit a duplicate key here because the ContainsKey branch above returns
            // first.
            ItemList.Add(item.mItemId, item);
            
            // A new stack raises the package blink flag plus the flag for its bag, while stacking
            // onto an existing entry only sends OnRecvItem.
            BlinkTipCollect.TogglePackage = true;
            BlinkTipCollect.bToggleItem = true;
            TechCenterDelegate.OnRecvItem(item.mItemId);
        }
        else if (field.mItemType == (uint)ItemType.Item_Type_Material)
        {
            if (MaterialItems.ContainsKey(item.mItemId))
            {
                MaterialItems[item.mItemId].mItemNum += item.mItemNum;
                TechCenterDelegate.OnRecvItem(item.mItemId);
                return;
            }
            
            MaterialItems.Add(item.mItemId, item);

            BlinkTipCollect.TogglePackage = true;
            BlinkTipCollect.bToggleMaterial = true;
            TechCenterDelegate.OnRecvItem(item.mItemId);
        }
        else if (field.mItemType == (uint)ItemType.Item_Type_Gem)
        {
            if (GemItems.ContainsKey(item.mItemId))
            {
                GemItems[item.mItemId].mItemNum += item.mItemNum;
                TechCenterDelegate.OnRecvItem(item.mItemId);
                return;
            }
            
            GemItems.Add(item.mItemId, item);

			BlinkTipCollect.TogglePackage = true;
            BlinkTipCollect.bToggleGem = true;
            TechCenterDelegate.OnRecvItem(item.mItemId);
        }
    }
	//根据道具ID获得道具数量
	public static int GetItemNumByItemId(uint nItemID)
	{
		// Looks the type up from the item table, then narrows the unsigned count to int for
		// callers.
		ItemField field = Table<ItemField>.GetField(nItemID);
		return (int)GetItemNumByItemId(nItemID,(ItemType)field.mItemType);
	}

	/// <summary>
	/// Returns 0 for IDs missing from the selected bag and for any type other than the three bags;
	/// the material and gem branches fall through to the final return when the ID is absent.
	/// </summary>
	private static uint GetItemNumByItemId(uint nItemID,ItemType eType)
	{
		// 道具
        if(eType == ItemType.Item_Type_Common)
        {
            if (ItemList.ContainsKey(nItemID))
                return ItemList[nItemID].mItemNum;
            else
                return 0;
        }
		// 材料
		else if (eType == ItemType.Item_Type_Material)
		{
			if(MaterialItems.ContainsKey(nItemID))
                return MaterialItems[nItemID].mItemNum;
		}
		else if (eType == ItemType.Item_Type_Gem)
		{
			if(GemItems.ContainsKey(nItemID))
                return GemItems[nItemID].mItemNum;

		}

        return 0;
	}
	// 删除道具
	public static bool ModifyItemNum(uint nItemID, bool bDelete)
	{
	    // Works on one unit: with bDelete false it subtracts 1, and with bDelete true the whole
	    // stack is removed as long as it holds at least one.
	    return ModifyItemNum(nItemID, 1, bDelete);
	}
		// 修改道具数量
	public static bool ModifyItemNum(uint nItemID, uint nItemNum)
	{
		// Plain decrement; the stack is removed when the request equals its count exactly.
		return ModifyItemNum(nItemID, nItemNum, false);
	}

	public static bool CheckItemNum(uint nItemID, uint nItemNum)
	{
         // True only when the item's bag holds the ID with at least nItemNum; an unknown ID, an
         // absent stack or a non-bag type gives false. Example: 5 held, asking 5 gives true,
         // asking 6 gives false.
         ItemField field = Table<ItemField>.GetField(nItemID);
        if (field == null)
        {
            return false;
        }

        if (field.mItemType == (uint)ItemType.Item_Type_Common)
        {
            if (ItemList.ContainsKey(nItemID))
            {
                if (ItemList[nItemID].mItemNum < nItemNum)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        else if (field.mItemType == (uint)ItemType.Item_Type_Material)
        {
            if (MaterialItems.ContainsKey(nItemID))
            {
                if (MaterialItems[nItemID].mItemNum < nItemNum)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        else if (field.mItemType == (uint)ItemType.Item_Type_Gem)
        {
            if (GemItems.ContainsKey(nItemID))
            {
                if (GemItems[nItemID].mItemNum < nItemNum)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        return false;
	}

	public static bool ModifyItemNum(uint nItemID, uint nItemNum, bool bDelete)
    {
        // Every false return happens before any count changes, so a failed call leaves the bags as
        // they were.
        ItemField field = Table<ItemField>.GetField(nItemID);
        if (field == null)
        {
            return false;
        }

        if (field.mItemType == (uint)ItemType.Item_Type_Common)
        {
            if (ItemList.ContainsKey(nItemID))
            {
                // Requests larger than the stack are rejected, which also keeps the unsigned
                // subtraction below from wrapping.
                if (ItemList[nItemID].mItemNum < nItemNum)
                {
                    return false;
                }

                // Emptying the stack exactly, or bDelete, notifies DelItem before removal and
                // returns Remove's result. Example: stack 3, request 3 removes it; request 2
                // leaves 1 and returns true.
                if (ItemList[nItemID].mItemNum == nItemNum || bDelete)
                {
                    if (null != DelItem)
                    {
                        DelItem(nItemID);
                    }
                    return ItemList.Remove(nItemID);
                }

                ItemList[nItemID].mItemNum -= nItemNum;
                return true;
            }
        }
        else if (field.mItemType == (uint)ItemType.Item_Type_Material)
        {
            if (MaterialItems.ContainsKey(nItemID))
            {
                if (MaterialItems[nItemID].mItemNum < nItemNum)
                {
                    return false;
                }

                // Same rule as the common bag: exact match or bDelete removes the material stack
                // after DelItem is told.
                if (MaterialItems[nItemID].mItemNum == nItemNum || bDelete)
                {
                    if (null != DelItem)
                    {
                        DelItem(nItemID);
                    }
                    return MaterialItems.Remove(nItemID);
                }

                MaterialItems[nItemID].mItemNum -= nItemNum;
                return true;
            }
        }
        else if (field.mItemType == (uint)ItemType.Item_Type_Gem)
        {
            if (GemItems.ContainsKey(nItemID))
            {
                if (GemItems[nItemID].mItemNum < nItemNum)
                {
                    return false;
                }

                // Same rule for gems, so gem consumption by inlaying, composing and replacing all
                // fire DelItem when a stack empties.
                if (GemItems[nItemID].mItemNum == nItemNum || bDelete)
                {
                    if (null != DelItem)
                    {
                        DelItem(nItemID);
                    }
                    return GemItems.Remove(nItemID);
                }

                GemItems[nItemID].mItemNum -= nItemNum;
                return true;
            }
        }

        // Reached for a non-bag type or an ID not present in its bag.
        return false;
    }

    /// <summary>
    /// 移除维修装备
    /// </summary>
    /// <param name="equipGuid">准备移除的装备的Guid</param>
    /// <returns></returns>
    public static bool RemoveEquip(long equipGuid)
    {
        // Only unworn equipment is searched; a GUID that is worn on a ship lives in ShipEquips and
        // gives false.
        if (Equips.ContainsKey(equipGuid))
        {
            Equips.Remove(equipGuid);
            return true;    
        }

        return false;
    }


    /// <summary>
    /// 通过装备id获取装备
    /// </summary>
    /// <param name="equipGuid"></param>
    /// <returns></returns>
    public static EquipArchive GetEquipArchiveByGUID(long equipGuid)
    {
        // Returns null for worn equipment too, since only the Equips dictionary is consulted.
        if (Equips.ContainsKey(equipGuid))
        {
            return Equips[equipGuid];
        }

        return null;
    }

    public static EquipArchive GetShipEquipArchiveByGUID(long equipGuid)
    {
        // The first archive whose GUID value matches is returned; null when none matches.
        foreach (EquipArchive ea in ShipEquips)
        {
            if (ea.mEquipGUID.Value == equipGuid)
            {
                return ea;
            }
        }
        return null;
    }
  
    /// <summary>
    /// 穿上装备
    /// </summary>
    /// <param name="EquipGUID">装备编号</param>
    /// <param name="ShipGUID">战法编号</param>
    /// <returns></returns>
    public static bool WearEquip(long EquipGUID, long ShipGUID)
    {
        // 获取装备
        EquipArchive ea = GetEquipArchiveByGUID(EquipGUID);
        // Only equipment still in the package can be worn; equipment already on a ship is not
        // found by this lookup.
        if (ea == null)
        {
            return false;
        }

        ea.mShipGUID = new GUID(ShipGUID);
        EquipField eaField = Table<EquipField>.GetField(ea.mEquipTabID);
        if (eaField == null)
        {
            return false;
        }
        // 获取战机
        ShipArchive ship = Player.GetMainShip(ShipGUID);
        // Player.GetMainShip resolves the ship GUID; an unknown ship ends the call with false.
        if (ship == null)
        {
            return false;
        }

        // The ship slot is indexed by the table's equipment type, so each equipment type maps to
        // one slot on the ship.
        ship.mEquipGUID[eaField.mEquipType] = new GUID(EquipGUID);
        
        EquipArchive newEA = new EquipArchive();
        newEA = ea;
        // 从角色的装备栏移除
        RemoveEquip(ea.mEquipGUID.Value);

        // The same archive object moves from the Equips dictionary into ShipEquips, so references
        // held elsewhere keep pointing at it.
        ShipEquips.Add(newEA);
        // UseEquip listeners receive the equipment table ID, not the GUID.
        if (null != UseEquip)
        {
            UseEquip(newEA.mEquipTabID);
        }
        // The achievement event carries the ship GUID with the equip achievement type.
        Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_EQUIP, 0, ShipGUID);
        return true;
    }

    /// <summary>
    /// 卸载装备
    /// </summary>
    /// <param name="EquipGUID"></param>
    /// <returns></returns>
    public static bool UnWearEquip(long EquipGUID, long ShipGUID)
    {
        // Reverses WearEquip: the equipment is looked up only among worn equipment, its ship GUID
        // and the ship slot are cleared by setting Value to 0, and the archive is moved back into
        // Equips.
        EquipArchive ea = GetShipEquipArchiveByGUID(EquipGUID);
        if (ea == null)
        {
            return false;
        }

        ea.mShipGUID.Value = 0;
        EquipField eaField = Table<EquipField>.GetField(ea.mEquipTabID);
        if (eaField == null)
        {
            return false;
        }
        // 获取战机
        ShipArchive ship = Player.GetMainShip(ShipGUID);
        if (ship == null)
        {
            return false;
        }

        // The slot's existing GUID object has its Value set to 0 rather than being replaced with a
        // new object.
        ship.mEquipGUID[eaField.mEquipType].Value = 0;


        //从角色装备栏移除
        ShipEquips.Remove(ea);
        // No package capacity check is made when moving back, and Dictionary.Add throws if the
        // GUID is already a key in Equips.
        Equips.Add(ea.mEquipGUID.Value, ea);
        return true;
    }

    /// <summary>
    /// Inserts with no capacity check, since AddNewEquip checks before calling; a duplicate GUID
    /// makes Dictionary.Add throw. Listeners receive the table ID, then the package blink flag is
    /// raised.
    /// </summary>
    public static void AddEquipToPlayer(EquipArchive Equip)
    {
        Equips.Add(Equip.mEquipGUID.Value, Equip);
        if (null != AddEquip)
        {
            AddEquip(Equip.mEquipTabID);
        }
        BlinkTipCollect.TogglePackage = true;
    }
    /// <summary>
    /// 添加新的装备
    /// </summary>
    /// <param name="uTabID">装备ID</param>
    /// <returns></returns>
    public static EquipArchive AddNewEquip(uint uTabID)
    {
        // 判断背包是否已满
        int nEquipNum = Equips.Count;
        
        // Capacity check counts distinct equip entries; at MAX_PACKAGE_COUNT or more a "pack full"
        // tip is shown and null is returned, so callers must handle null.
        if( nEquipNum >= GameDefine.MAX_PACKAGE_COUNT )
        {
            
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.PackFullSendMail));
            return null;
        }

        // CreateEquip rolls the attributes and skill; the new flag marks the piece for display.
        EquipArchive newEA = CreateEquip(uTabID);
        newEA.mIsNew = true;
        EquipField eaField = Table<EquipField>.GetField(newEA.mEquipTabID);
        // Usability compares the table's use level with the player's level: use level 30 with
        // player level 25 gives false, 30 with 30 gives true.
        if (eaField.mUseLevel > Player.PlayerBase.muLevel)
        {
            newEA.mIsCanUse = false;
        }
        else
        {
            newEA.mIsCanUse = true;
        }

        AddEquipToPlayer(newEA);

        // A handbook ID of zero or more records this equipment in the handbook; negative IDs skip
        // it.
        if (eaField.mHandBookId >= 0)
        {
            Player.SetEquipHandBook(eaField.mHandBookId, 1);
        }
        // Returns the stored archive, which is the same object now in Equips.
        return newEA;
    }
    
    /// <summary>
    /// 添加新的道具
    /// </summary>
    /// <param name="uTabID"></param>
    /// <param name="uNum"></param>
    /// <returns></returns>
    public static bool AddNewItem(uint uTabID, uint uNum)
    {
        ItemField field = Table<ItemField>.GetField(uTabID);
        // An existing stack takes the extra count with no capacity check, because stacking uses no
        // new slot.
        ItemArchive item = GetItemByTabID((ItemType)field.mItemType, uTabID);
        if (item != null)
        {
            item.mItemNum += uNum;
            TechCenterDelegate.OnRecvItem(uTabID);
        }
        else
        {
            // Only a new stack counts against its bag's capacity, measured as the number of
            // distinct entries in that bag.
            int nPackNum = 0;
            if (field.mItemType == (uint)ItemType.Item_Type_Common)
            {
                nPackNum = ItemList.Count;
            }
            else if (field.mItemType == (uint)ItemType.Item_Type_Material)
            {
                nPackNum = MaterialItems.Count;
            }
            else if (field.mItemType == (uint)ItemType.Item_Type_Gem)
            {
                nPackNum = GemItems.Count;
            }

            // Each bag type has its own MAX_PACKAGE_COUNT limit. When full the items are not added
            // and false is returned after the tip.
            if (nPackNum >= GameDefine.MAX_PACKAGE_COUNT)
            {
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.PackFullSendMail));
                return false;
            }

            ItemArchive newItem = CreateItem(uTabID, uNum);
            // The new stack gets the new flag and the same level-based usability rule that
            // AddNewEquip applies to equipment.
            newItem.mIsNew = true;
            if (field.mUseLevel > Player.PlayerBase.muLevel)
            {
                newItem.mIsCanUse = false;
            }
            else
            {
                newItem.mIsCanUse = true;
            }
            // GetItemByTabID found no stack, so AddItem takes its insert path and sets the blink
            // flags.
            AddItem(newItem);
        }
        // Additem listeners and the OnItemChange event fire for both the stacking path and the
        // new-stack path, but not when the bag was full.
        if (null != Additem)
        {
            Additem(uTabID);
        }

        EventMgr.FireEvent(EventEnum.OnItemChange);

        return true;
    }

    /// <summary>
    /// 创建一个装备
    /// </summary>
    /// <param name="uTabID">装备ID</param>
    /// <returns></returns> 
    private static EquipArchive CreateEquip(uint uTabID)
    {
        // Builds a fresh archive with a GUID from the player's GUID counter and no ship (GUID 0).
        EquipField field = Table<EquipField>.GetField(uTabID);

        EquipArchive ea = new EquipArchive();

        // 生成装备id
        ea.mEquipGUID.Value = Player.PlayerBase.GetNextGUID();

        // 装备穿戴的战船id
        ea.mShipGUID.Value = 0;

        ea.mEquipTabID = uTabID;

        // Current and original table IDs both start at uTabID, which is where GetEqupLvUpCost
        // later starts walking the upgrade chain.
        ea.mEquipOldTabID = uTabID;
		
        // 命中
        uint nValue = CalcEquipRandAttr(field.mShootFluctuate);
        // Each attribute is rolled independently; a roll of 0 leaves the field as the new
        // EquipArchive holds it, and nonzero rolls are cast to ushort.
        if (nValue > 0)
        {
            ea.mShoot = (ushort)nValue;
        }

		// 躲避
        nValue = CalcEquipRandAttr(field.mMissFluctuate);
        if (nValue > 0)
        {
            ea.mMiss = (ushort)nValue;
        }

		// 攻击
        nValue = CalcEquipRandAttr(field.mAttackFluctuate);
        if (nValue > 0)
        {
            ea.mAttack = (ushort)nValue;
        }

		// 防御
        nValue = CalcEquipRandAttr(field.mDefenceFluctuate);
        if (nValue > 0)
        {
            ea.mDefence = (ushort)nValue;
        }

		// 道盾
        nValue = CalcEquipRandAttr(field.mShieldFluctuate);
        if (nValue > 0)
        {
            ea.mShield = (ushort)nValue;
        }
		
		// 速度
		nValue = CalcEquipRandAttr(field.mSpeedFluctuate);
		if (nValue > 0)
        {
            ea.mSpeed = (ushort)nValue;
        }
		
		// 暴击
		nValue = CalcEquipRandAttr(field.mCritFluctuate);
		if (nValue > 0)
        {
            ea.mCrit = (ushort)nValue;
        }
		
		// 暴击伤害
		nValue = CalcEquipRandAttr(field.mCritDamageFluctuate);
		if (nValue > 0)
        {
            ea.mCritDamage = (ushort)nValue;
        }
		// 吸血
		nValue = CalcEquipRandAttr(field.mVampireFluctuate);
		if (nValue > 0)
        {
            ea.mVampire = (ushort)nValue;
        }

        // A result of 0 or less, such as the -1 returned when there is no pool, leaves mSkillID
        // untouched.
        int nSkillID = CalcEquipRandSkill(field);
        if (nSkillID > 0)
        {
            ea.mSkillID = nSkillID;
        }
        return ea;
    }

    /// <summary>
    /// Two random draws: the first, between 0 and the configured denominator, decides whether the
    /// attribute appears, and the second, between mMinValue and mMaxValue, is its value.
    /// </summary>
    static private uint CalcEquipRandAttr(EquipRandAttr RandAttr)
    {
        int nDeno = (int)GameConfigField.GetValue(GameConfigKeys.EquipRandDenominator);
		int iPro = RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 0,nDeno);
        // Example: a first draw of 3000 against mProbability 2500 returns 0, while a draw of 2000
        // goes on to the value roll; a probability of 0 returns 0 whatever the draw.
        if (iPro > RandAttr.mProbability || RandAttr.mProbability == 0)
        {
            return 0;
        }
        return (uint)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, RandAttr.mMinValue, RandAttr.mMaxValue);
    }

    /// <summary>
    /// 获取装备的随机技能
    /// </summary>
    /// <param name="pEquipFile"></param>
    /// <returns></returns>
    public static int CalcEquipRandSkill(EquipField pEquipFile)
    {
        // Returns -1 for a null table row or for a skill pool of 0 or less, so equipment without a
        // pool gets no skill.
        if (pEquipFile == null)
        {
            return -1;
        }

        // 是否有随机技能池
        if (pEquipFile.mSkillPool <= 0)
        {
            return -1;
        }

        // Equipment creation and upgrades draw with the common seed type; other callers of the
        // pool method can pass their own.
        return CalcEquipRandSkillFromPool(pEquipFile.mSkillPool, RandomSeedType.eRST_COMMEN);
    }

    /// <summary>
    /// 通过技能池获取随机技能
    /// </summary>
    /// <param name="nPoolID"></param>
    /// <returns></returns>
    public static int CalcEquipRandSkillFromPool(int nPoolID, RandomSeedType eSeedType)
    {
        // An unknown pool ID returns -1.
        RandEquipSpellField pRandFile = Table<RandEquipSpellField>.GetField(nPoolID);
        if (pRandFile == null)
        {
            return -1;
        }

        // Weighted pick by running total: entries with weight 0 or less are skipped, and the first
        // entry whose total reaches nRand wins. Example: weights 30, 0, 70 with nRand 45 give
        // totals 30 then 100, so the third skill is chosen.
        int nRand = RandomPro.GetRand((uint)eSeedType, 0, pRandFile.mAllRand);
        int nRate = 0;
        for (int i = 0; i < GameDefine.MAX_RANDEQUIPSPELL_COUNT; ++i)
        {
            if (pRandFile.mRandList[i] <= 0)
            {
                continue;
            }

            nRate += pRandFile.mRandList[i];
            if (nRate >= nRand)
            {
                // The chosen skill must exist in EquipSpellField; if it does not, -1 is returned
                // without trying later entries.
                EquipSpellField pSkillFile = Table<EquipSpellField>.GetField(pRandFile.mEquipSkill[i]);
                if (pSkillFile == null)
                {
                    return -1;
                }

                return pRandFile.mEquipSkill[i];
            }
        }

        // Also reached when the running total never reaches nRand.
        return -1;
    }

    /// <summary>
    /// 物品的使用次数
    /// </summary>
    /// <param name="uTabID"></param>
    /// <param name="useing"></param>
    public static void SetUseing(uint uTabID, byte useing)
    {
        // Finds the stack through the item table's type and writes the use count byte onto it.
        ItemField field = Table<ItemField>.GetField(uTabID);
        ItemArchive item = GetItemByTabID((ItemType)field.mItemType, uTabID);
        item.mUseing = useing;
    }

    /// <summary>
    /// 创建一个物品
    /// </summary>
    /// <param name="uTabID"></param>
    /// <param name="nNum"></param>
    /// <returns></returns>
    private static ItemArchive CreateItem(uint uTabID, uint nNum)
    {
        // mItemId comes from the table row's ID field; mIsNew and mIsCanUse are left for the
        // caller to set.
        ItemField field = Table<ItemField>.GetField(uTabID);

        return new ItemArchive()
        {
            mItemId = (uint)field.mItemID,
            mItemNum = nNum,
        };
    }

    /// <summary>
    /// 获取包裹中空间
    /// </summary>
    /// <param name="nType">包裹类型</param>
    /// <returns>包裹中空间</returns>
    public static int GetPackageSpace(int nType)
    {
        // nType selects the bag: 0 unworn equipment, 1 common items, 2 materials, 3 gems; any
        // other value returns 0.
        int nSpace = 0;
        if (nType == 0)
        {
            // Free space is MAX_PACKAGE_COUNT minus the number of distinct entries, and it goes
            // negative if a bag holds more entries than the limit.
            nSpace = GameDefine.MAX_PACKAGE_COUNT - Equips.Count;
        }
        else if (nType == 1)
        {
            nSpace = GameDefine.MAX_PACKAGE_COUNT - ItemList.Count;
        }
        else if (nType == 2)
        {
            nSpace = GameDefine.MAX_PACKAGE_COUNT - MaterialItems.Count;
        }
        else if (nType == 3)
        {
            nSpace = GameDefine.MAX_PACKAGE_COUNT - GemItems.Count;
        }

        return nSpace;
    }

    /// <summary>
    /// 判断剩余背包空间是否满足增加某样物品
    /// </summary>
    /// <param name="uTabID"></param>
    /// <param name="nNum"></param>
    /// <returns></returns>
    public static bool CanAddItem(uint uTabID, uint nNum)
    {
            // Applies AddNewItem's capacity rule without changing anything: an owned stack always
            // fits, otherwise the bag needs fewer than MAX_PACKAGE_COUNT entries. nNum plays no
            // part in the result.
            ItemField field = Table<ItemField>.GetField(uTabID);
            ItemArchive item = GetItemByTabID((ItemType)field.mItemType, uTabID);
            if (item != null)
            {
                return true;
            }
            else
            {
                int nPackNum = 0;
                if (field.mItemType == (uint)ItemType.Item_Type_Common)
                {
                    nPackNum = ItemList.Count;
                }
                else if (field.mItemType == (uint)ItemType.Item_Type_Material)
                {
                    nPackNum = MaterialItems.Count;
                }
                else if (field.mItemType == (uint)ItemType.Item_Type_Gem)
                {
                    nPackNum = GemItems.Count;
                }

                if (nPackNum >= GameDefine.MAX_PACKAGE_COUNT)
                {
                    return false;
                }
            }
        return true;
    }

	/// <summary>
    /// 判断剩余背包空间是否满足增加某样物品的批量输入
    /// </summary>
    /// <param name="itemList"></param>
    /// <returns></returns>
    public static bool CanAddItem(List<ItemArchive> itemList)
    {
        // Counts the new slots each bag would need across the whole list, then compares each total
        // with that bag's free space.
        int nAddNum = 0;
        int nMaterialAddNum = 0;
        int nGemAddNum = 0;
        foreach (var value in itemList)
        {
            bool bNeedSapce = false;
            ItemField field = Table<ItemField>.GetField(value.mItemId);
            ItemArchive item = GetItemByTabID((ItemType)field.mItemType, value.mItemId);
            // For an owned ID, the single-item CanAddItem returns true, so no slot is counted.
            if (item != null)
            {
                if (!CanAddItem(value.mItemId, value.mItemNum))
                {
                    bNeedSapce = true;
                }
            }
            else
            {
                // An unowned ID needs one slot per list entry, so the same unowned ID listed twice
                // is counted twice.
                bNeedSapce = true;
            }
            if (bNeedSapce)
            {
                if (field.mItemType == (uint)ItemType.Item_Type_Common)
                {
                    nAddNum++;
                }
                else if (field.mItemType == (uint)ItemType.Item_Type_Material)
                {
                    nMaterialAddNum++;
                }
                else if (field.mItemType == (uint)ItemType.Item_Type_Gem)
                {
                    nGemAddNum++;
                } 
            }
        }
        // Example: two new common items and one free common slot give GetPackageSpace(1) = 1 < 2,
        // so false.
        if (GetPackageSpace(1) < nAddNum || GetPackageSpace(2) < nMaterialAddNum || GetPackageSpace(3) < nGemAddNum)
        {
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// 判断剩余装备空间是否满足增加至少一个装备
    /// </summary>
    /// <param name="uTabID"></param>
    /// <returns></returns>
    public static bool CanAddEquip(uint uTabID)
    {

        // 判断背包是否已满
        int nEquipNum = Equips.Count;

        // uTabID is not used; only the count of unworn equipment against the limit decides.
        if( nEquipNum >= GameDefine.MAX_PACKAGE_COUNT )
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 获得当前装备背包还能剩余多少装备格子
    /// </summary>
    /// <returns></returns>
    public static int GetCanAddEquipCount()
    {
        int nEquipNum = Equips.Count;

        // Same value as GetPackageSpace(0), and negative when the package holds more than the
        // limit.
        return GameDefine.MAX_PACKAGE_COUNT - nEquipNum;
    }

    /// <summary>
    /// Re-evaluates mIsCanUse on unworn equipment against the player's current level; bEnter true
    /// updates flags quietly, while false also marks newly usable pieces for scaling and raises the
    /// package blink flag once.
    /// </summary>
    public static void CheckIsCanUseEquip(bool bEnter)
    {
        int nPlayerLv = Player.PlayerBase.muLevel;
        bool bToggle = false;
        foreach (EquipArchive ea in Equips.Values)
        {
            if (ea == null)
            {
                continue;
            }

            EquipField eaField = Table<EquipField>.GetField(ea.mEquipTabID);
            if (eaField == null)
            {
                continue;
            }

            // Equipment above the player's level is marked unusable on every call, whatever it was
            // before.
            if (eaField.mUseLevel > nPlayerLv)
            {
                ea.mIsCanUse = false;
                continue;
            }
            else
            {
                // Only the change from unusable to usable triggers the flags, so a second call
                // after the same level-up flags nothing new.
                if (ea.mIsCanUse == false)
                {
                    ea.mIsCanUse = true;
                    if (!bEnter)
                    {
                        ea.mIsScale = true;
                    }
                    bToggle = true;
                }
            }
        }

        if (bToggle && !bEnter)
        {
            BlinkTipCollect.TogglePackage = true;
        }
    }



    /// <summary>
    /// 卖掉装备
    /// </summary>
    /// <param name="uEquipGUID"></param>
    /// <returns></returns>
    public static bool SellEquip(long uEquipGUID)
    {
        // Sells one unworn piece: computes refunds, removes the equipment, then credits currency
        // and gems and shows a text tip plus a reward popup.
        CostAndGetTipDataList costAndgetList = new CostAndGetTipDataList();
        costAndgetList.Clear();
        // 查找装备
        EquipArchive ea = ItemOperate.GetEquipArchiveByGUID(uEquipGUID);
        if (ea == null)
        {
            return false;
        }

        EquipField eaField = Table<EquipField>.GetField(ea.mEquipTabID);

        string additionstr = string.Empty;

        string strTip = StrDicField.GetStr(STRDIC_TYPE.SellEquip);
        // The tip starts from the SellEquip string formatted with the color prefix joined to the
        // equipment name; each refund appends its own formatted fragment.
        strTip = string.Format(strTip, eaField.mColor + eaField.mEquipName);

        //返还货币
        int[] monyreturn = new int[(int)CurrencyType.TYPENUM];
        //返回竞技场币
        if (eaField.mArentpoint > 0)
        {
            // monyreturn, indexed by CurrencyType, holds what is credited after removal, while
            // costAndgetList mirrors it for the popup.
            monyreturn[(int)CurrencyType.ARENASCORE] = eaField.mArentpoint;
            costAndgetList.AddMoney(CurrencyType.ARENASCORE, (uint)eaField.mArentpoint);

            additionstr = StrDicField.GetStr(STRDIC_TYPE.SellArenaEquip);
            additionstr = string.Format(additionstr, eaField.mArentpoint);
            strTip += additionstr;
        }
        //返还金钱
        if (eaField.mMoney > 0)
        {
            monyreturn[(int)CurrencyType.WAFER] = eaField.mMoney;
            costAndgetList.AddMoney(CurrencyType.WAFER, (uint)eaField.mMoney);

            additionstr = StrDicField.GetStr(STRDIC_TYPE.EquipReturnRes1);
            additionstr = string.Format(additionstr, eaField.mMoney);
            strTip += additionstr;
        }

        //返回装备对应强化材料
        int[] currencynum;
        // GetEqupLvUpCost sums the costs along the upgrade chain from the original table ID to the
        // current one.
        GetEqupLvUpCost(ea.mEquipOldTabID, ea.mEquipTabID, out currencynum);

        for (int i = 0; i < (int)CurrencyType.TYPENUM; ++i)
        {
            // WAFER is skipped in the upgrade refund; its only refund is the table's mMoney above.
            if (i == (int)CurrencyType.WAFER)
            {
                continue;
            }

            int spent = currencynum[i];
            if (spent > 0)
            {
                // Each other currency returns EquipLvUpRate percent with integer truncation.
                // Example: 250 spent at rate 60 gives 250*60/100 = 150.
                uint Value = GameConfigField.GetValue(GameConfigKeys.EquipLvUpRate);
                Value = (uint)(spent * Value / 100);
                monyreturn[i] += (int)Value;
                costAndgetList.AddMoney((CurrencyType)i, Value);

                additionstr = StrDicField.GetStr(STRDIC_TYPE.EquipReturnRes2);
                string currencyType = Table<CurrencyField>.GetField(i).mMoneyName;
                additionstr = string.Format(additionstr, Value, currencyType);
                strTip += additionstr;
            }
        }

        //卖宝石
        Dictionary<uint, GemTabValue> gemtablist = new Dictionary<uint, GemTabValue>();

        bool bDisplay = true;
        // Groups inlaid gems by ID so repeated gems become one entry with a count; slots holding 0
        // are skipped.
        for (int i = 0; i < ea.mGemID.Length; ++i)
        {
            if (ea.mGemID[i] <= 0)
            {
                continue;
            }
            uint gemid = ea.mGemID[i];
            if (gemtablist.ContainsKey(gemid))
            {
                gemtablist[gemid].mCount++;
            }
            else
            {
                GemTabValue gemtabValue = new GemTabValue();
                gemtabValue.mGemID = gemid;
                gemtabValue.mCount = 1;
                gemtablist.Add(gemid, gemtabValue);
            }
        }

        //移除装备
        if (false == RemoveEquip(uEquipGUID))
        {
            return false;
        }
        else
        {
            // Currency and gems are credited only after removal succeeds, so a failed removal
            // grants nothing.
            for (int i = 0; i < monyreturn.Length; ++i)
            {
                if (monyreturn[i] > 0)
                {
                    Player.PlayerBase.AddCurrency((CurrencyType)i, (uint)monyreturn[i]);
                }
            }
            foreach (GemTabValue item in gemtablist.Values)
            {
                // AddNewItem can refuse a new gem stack when the gem bag is full; only gems it
                // accepted go into the popup list, while the text tip names every gem.
                bool bSuccess = ItemOperate.AddNewItem(item.mGemID, (uint)item.mCount);
                if (bSuccess)
                {
                    costAndgetList.AddItem((int)item.mGemID, (uint)item.mCount);
                }
                ItemField field = Table<ItemField>.GetField(item.mGemID);
                // bDisplay gives the first gem the gem-return prefix string, and each later gem a
                // comma separator.
                if (bDisplay)
                {
                    strTip += StrDicField.GetStr(STRDIC_TYPE.EquipSellGemReturn) + field.mItemName + "x " + item.mCount;
                    bDisplay = false;
                }
                else
                {
                    strTip += ("，" + field.mItemName + "x " + item.mCount);
                }

            }
            // The text tip and the reward popup are pushed after all credits are made.
            CommonTip.PushMsg(strTip);
            CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_DisposeEquip, costAndgetList);
        }

        return true;
    }

    /// <summary>
    /// Upgrades a piece in place to the next table ID in its grade chain, keeping each attribute's
    /// relative position: its ratio to the old table's maximum, clamped to 0 to 100 percent, is
    /// applied to the new table's maximum and rounded up. The skill is rerolled and the handbook
    /// updated.
    /// </summary>
    public static bool EquipGrade(long uEquipGUID,bool IsPackage)
    {
        EquipArchive ea = null;
        // IsPackage picks the unworn dictionary or the worn list as the place to look.
        if (IsPackage)
            ea = ItemOperate.GetEquipArchiveByGUID(uEquipGUID);
        else
            ea = ItemOperate.GetShipEquipArchiveByGUID(uEquipGUID);

        EquipGradeField equipGradeField = Table<EquipGradeField>.GetField(ea.mEquipTabID);
        // A next ID of -1 ends the chain, and the equipment is left unchanged.
        if (equipGradeField.mNextEquipID == -1)
        {
            return false;
        }


        EquipField oldEquipField = Table<EquipField>.GetField( ea.mEquipTabID );

        EquipField newEquipField = Table<EquipField>.GetField(equipGradeField.mNextEquipID);

        ea.mEquipTabID = (uint)newEquipField.mEquipID;
        // mEquipOldTabID marks the start of the upgrade chain and is filled here only when it was
        // never set, so cost tracing can still walk from the original ID.
        if (ea.mEquipOldTabID <= 0)
        {
            ea.mEquipOldTabID = ea.mEquipTabID;
        }
        int origvalue = 0;
        int newvalue = 0;

        // 命中

        if (ea.mShoot > 0)
        {
            // Example: shoot 40 with old maximum 50 gives 80 percent; a new maximum of 73 gives
            // CeilToInt(80*73/100) = CeilToInt(58.4) = 59. With an old maximum of 0 the ratio
            // stays at 100 percent.
            origvalue = ea.mShoot;
            float fPotential = 100f;
            if (oldEquipField.mShootFluctuate.mMaxValue > 0)
            {
                fPotential = (origvalue * 1.0f / oldEquipField.mShootFluctuate.mMaxValue * 100f);
            }

            if (fPotential < 0)
            {
                fPotential = 0f;
            }

            // Clamping at 100 means a value above the old maximum maps to exactly the new maximum.
            if (fPotential > 100)
            {
                fPotential = 100f;
            }

            newvalue = Mathf.CeilToInt(fPotential * newEquipField.mShootFluctuate.mMaxValue / 100);

            ea.mShoot = (ushort)newvalue;
        }

        // 躲避

        if (ea.mMiss > 0)
        {
            // Attributes that rolled 0 at creation stay 0 through every upgrade, because each
            // block runs only for values above 0.
            origvalue = ea.mMiss;

            float fPotential = 100f;
            if (oldEquipField.mMissFluctuate.mMaxValue > 0)
            {
                fPotential = (origvalue * 1.0f / oldEquipField.mMissFluctuate.mMaxValue * 100f);
            }

            if (fPotential < 0)
            {
                fPotential = 0f;
            }

            if (fPotential > 100)
            {
                fPotential = 100f;
            }
            newvalue = Mathf.CeilToInt(fPotential * newEquipField.mMissFluctuate.mMaxValue / 100);
            ea.mMiss = (ushort)newvalue;
        }

        // 攻击

        if (ea.mAttack > 0)
        {
            origvalue = ea.mAttack;

            float fPotential = 100f;
            if (oldEquipField.mAttackFluctuate.mMaxValue > 0)
            {
                fPotential = (origvalue * 1.0f / oldEquipField.mAttackFluctuate.mMaxValue * 100f);
            }

            if (fPotential < 0)
            {
                fPotential = 0f;
            }

            if (fPotential > 100)
            {
                fPotential = 100f;
            }
            newvalue = Mathf.CeilToInt(fPotential * newEquipField.mAttackFluctuate.mMaxValue /100 );
            ea.mAttack = (ushort)newvalue;
        }

        // 防御

        if (ea.mDefence > 0)
        {
            origvalue = ea.mDefence;

            float fPotential = 100f;
            if (oldEquipField.mDefenceFluctuate.mMaxValue > 0)
            {
                fPotential = (origvalue * 1.0f / oldEquipField.mDefenceFluctuate.mMaxValue * 100f);
            }

            if (fPotential < 0)
            {
                fPotential = 0f;
            }

            if (fPotential > 100)
            {
                fPotential = 100f;
            }
            newvalue = Mathf.CeilToInt(fPotential * newEquipField.mDefenceFluctuate.mMaxValue / 100);
            ea.mDefence = (ushort)newvalue;
        }

        // 道盾

        if (ea.mShield > 0)
        {
            origvalue = ea.mShield;

            float fPotential = 100f;
            if (oldEquipField.mShieldFluctuate.mMaxValue > 0)
            {
                fPotential = (origvalue * 1.0f / oldEquipField.mShieldFluctuate.mMaxValue * 100f);
            }

            if (fPotential < 0)
            {
                fPotential = 0f;
            }

            if (fPotential > 100)
            {
                fPotential = 100f;
            }
            newvalue = Mathf.CeilToInt(fPotential * newEquipField.mShieldFluctuate.mMaxValue / 100);
            ea.mShield = (ushort)newvalue;
        }

        // 速度
        if (ea.mSpeed > 0)
        {
            origvalue = ea.mSpeed;

            float fPotential = 100f;
            if (oldEquipField.mSpeedFluctuate.mMaxValue > 0)
            {
                fPotential = (origvalue * 1.0f / oldEquipField.mSpeedFluctuate.mMaxValue * 100f);
            }

            if (fPotential < 0)
            {
                fPotential = 0f;
            }

            if (fPotential > 100)
            {
                fPotential = 100f;
            }
            newvalue = Mathf.CeilToInt(fPotential * newEquipField.mSpeedFluctuate.mMaxValue / 100);
            ea.mSpeed = (ushort)newvalue;
        }

        // 暴击
        if (ea.mCrit > 0)
        {
            origvalue = ea.mCrit;

            float fPotential = 100f;
            if (oldEquipField.mCritFluctuate.mMaxValue > 0)
            {
                fPotential = (origvalue * 1.0f / oldEquipField.mCritFluctuate.mMaxValue * 100f);
            }

            if (fPotential < 0)
            {
                fPotential = 0f;
            }

            if (fPotential > 100)
            {
                fPotential = 100f;
            }
            newvalue = Mathf.CeilToInt(fPotential * newEquipField.mCritFluctuate.mMaxValue / 100);
            ea.mCrit = (ushort)newvalue;
        }

        // 暴击伤害
        if (ea.mCritDamage > 0)
        {
            origvalue = ea.mCritDamage;

            float fPotential = 100f;
            if (oldEquipField.mCritDamageFluctuate.mMaxValue > 0)
            {
                fPotential = (origvalue * 1.0f / oldEquipField.mCritDamageFluctuate.mMaxValue * 100f);
            }

            if (fPotential < 0)
            {
                fPotential = 0f;
            }

            if (fPotential > 100)
            {
                fPotential = 100f;
            }
            newvalue = Mathf.CeilToInt(fPotential * newEquipField.mCritDamageFluctuate.mMaxValue / 100);
            ea.mCritDamage = (ushort)newvalue;
        }

        // 吸血
        if (ea.mVampire > 0)
        {
            origvalue = ea.mVampire;

            float fPotential = 100f;
            if (oldEquipField.mVampireFluctuate.mMaxValue > 0)
            {
                fPotential = (origvalue * 1.0f / oldEquipField.mVampireFluctuate.mMaxValue * 100f);
            }

            if (fPotential < 0)
            {
                fPotential = 0f;
            }

            if (fPotential > 100)
            {
                fPotential = 100f;
            }
            newvalue = Mathf.CeilToInt(fPotential * newEquipField.mVampireFluctuate.mMaxValue / 100);
            ea.mVampire = (ushort)newvalue;
        }

        // The skill is always replaced, with -1 when the new table has no pool, so an upgrade can
        // remove a skill the piece had.
        int nSkillID = CalcEquipRandSkill(newEquipField);
        ea.mSkillID = nSkillID;

        // As in AddNewEquip, a handbook ID of zero or more records the upgraded equipment.
        if (newEquipField.mHandBookId >= 0)
        {
            Player.SetEquipHandBook(newEquipField.mHandBookId, 1);
        }

        return true;
    }

    /// <summary>
    /// Re-evaluates usability of the common-item bag against the player's level; materials and gems
    /// are not checked.
    /// </summary>
    public static void CheckIsCanUseItem(bool bEnter)
    {
        int nPlayerLv = Player.PlayerBase.muLevel;
        bool bToggle = false;
        foreach (ItemArchive ei in ItemList.Values)
        {
            if (ei == null)
            {
                continue;
            }

            ItemField eaField = Table<ItemField>.GetField(ei.mItemId);
            if (eaField == null)
            {
                continue;
            }

            if (eaField.mUseLevel > nPlayerLv)
            {
                ei.mIsCanUse = false;
                continue;
            }
            else
            {
                if (ei.mIsCanUse == false)
                {
                    ei.mIsCanUse = true;
					// The scale and blink flags are raised only when the item's operation mask has
					// the Enum_IOT_CanUse bit; mIsCanUse itself becomes true for every item that
					// reaches the player's level.
					if ((eaField.mOpType & (uint)ItemOperate_Type.Enum_IOT_CanUse) == (uint)ItemOperate_Type.Enum_IOT_CanUse)
					{
                    	if (!bEnter)
                    	{
                        	ei.mIsScale = true;
                    	}
                    	bToggle = true;
					}
                }
            }
        }

        if (bToggle && !bEnter)
        {
            BlinkTipCollect.TogglePackage = true;
            BlinkTipCollect.bToggleItem = true;
        }
    }

    //计算某装备当前强化等级所需货币类型与数量
    public static void GetEqupLvUpCost(uint nOldTabID,uint nCurTabID,out int[] costMoney)
    {
        // The output array always has one slot per currency type, and all slots are zero for
        // equipment never upgraded (old ID 0 or equal to the current ID).
        costMoney = new int[(int)CurrencyType.TYPENUM];
        if (nOldTabID <= 0 || nOldTabID == nCurTabID)
        {
            return;
        }
        
        // Walks the grade chain from the original ID. Example: chain A to B to C with old A and
        // current C adds A's row costs, moves to B, adds B's row costs, and stops because B's next
        // ID is C.
        EquipGradeField curField = Table<EquipGradeField>.GetField(nOldTabID);

        while (true)
        {
            for (int i = 0; i < curField.mCurrency.Length; ++i)
            {
                int nCurrencyType = curField.mCurrency[i];
                // Negative currency types mark unused cost slots in a grade row.
                if (nCurrencyType < 0)
                {
                    continue;
                }
                costMoney[nCurrencyType] += curField.mCost[i];
            }
            // The loop ends only when a step's next ID equals nCurTabID.
            if (curField.mNextEquipID != nCurTabID)
            {
                curField = Table<EquipGradeField>.GetField(curField.mNextEquipID);
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Rates potential from 0 to 100: each attribute present on the piece or possible in its table
    /// is its value as a percentage of the table maximum, clamped and truncated to int, and the
    /// result is the integer average over those attributes. Null gives 0 and arena equipment gives
    /// 100.
    /// </summary>
    public static int GetEquipLvUpCapable(EquipArchive pEquip)
    {
        if(pEquip == null)
        {
            return 0;
        }
        EquipField EquipFile = Table<EquipField>.GetField(pEquip.mEquipTabID);
        if ( EquipFile.mIsArenaequip == 1 )
        {
            return 100;
        }
        int nValue = 0;
        int n = 0;
        int nAllValue = 0;
        // 命中
        
        if (pEquip.mShoot > 0 || EquipFile.mShootFluctuate.mMaxValue > 0)
        {
            // Example: attack 45 of maximum 50 gives 90, defence 0 of maximum 40 gives 0, and
            // attributes with value 0 and maximum 0 are skipped, so the result is (90 + 0) / 2 =
            // 45.
            nValue = pEquip.mShoot;
            float fPotential = 100f;
            // An attribute that has a value but a table maximum of 0 counts as 100.
            if (EquipFile.mShootFluctuate.mMaxValue > 0)
            {
                fPotential = (nValue * 1.0f / EquipFile.mShootFluctuate.mMaxValue * 100f);
            }
            
            if (fPotential < 0)
            {
                fPotential = 0f;
            }
            
            if (fPotential > 100)
            {
                fPotential = 100f;
            }
            nAllValue += (int)fPotential;
            n++;
        }
		
		// 躲避

        if (pEquip.mMiss > 0 || EquipFile.mMissFluctuate.mMaxValue > 0)
        {
            nValue = pEquip.mMiss;

            float fPotential = 100f;
            if (EquipFile.mMissFluctuate.mMaxValue > 0)
            {
                fPotential = (nValue * 1.0f / EquipFile.mMissFluctuate.mMaxValue * 100f);
            }
            
            if (fPotential < 0)
            {
                fPotential = 0f;
            }
            
            if (fPotential > 100)
            {
                fPotential = 100f;
            }
            nAllValue += (int)fPotential;
            n++;
        }

		// 攻击

        if (pEquip.mAttack > 0 || EquipFile.mAttackFluctuate.mMaxValue > 0)
        {
            nValue = pEquip.mAttack;

            float fPotential = 100f;
            if (EquipFile.mAttackFluctuate.mMaxValue > 0)
            {
                fPotential = (nValue * 1.0f / EquipFile.mAttackFluctuate.mMaxValue * 100f);
            }
            
            if (fPotential < 0)
            {
                fPotential = 0f;
            }
            
            if (fPotential > 100)
            {
                fPotential = 100f;
            }
            nAllValue += (int)fPotential;
            n++;
        }

		// 防御

        if (pEquip.mDefence > 0 || EquipFile.mDefenceFluctuate.mMaxValue > 0)
        {
            nValue = pEquip.mDefence;

            float fPotential = 100f;
            if (EquipFile.mDefenceFluctuate.mMaxValue > 0)
            {
                fPotential = (nValue * 1.0f / EquipFile.mDefenceFluctuate.mMaxValue * 100f);
            }
            
            if (fPotential < 0)
            {
                fPotential = 0f;
            }
            
            if (fPotential > 100)
            {
                fPotential = 100f;
            }
            nAllValue += (int)fPotential;
            n++;
        }

		// 道盾

        if (pEquip.mShield > 0 || EquipFile.mShieldFluctuate.mMaxValue > 0)
        {
            nValue = pEquip.mShield;

            float fPotential = 100f;
            if (EquipFile.mShieldFluctuate.mMaxValue > 0)
            {
                fPotential = (nValue * 1.0f / EquipFile.mShieldFluctuate.mMaxValue * 100f);
            }
            
            if (fPotential < 0)
            {
                fPotential = 0f;
            }
            
            if (fPotential > 100)
            {
                fPotential = 100f;
            }
            nAllValue += (int)fPotential;
            n++;
        }
		
		// 速度
		if (pEquip.mSpeed > 0 || EquipFile.mSpeedFluctuate.mMaxValue > 0)
        {
            nValue = pEquip.mSpeed;

            float fPotential = 100f;
            if (EquipFile.mSpeedFluctuate.mMaxValue > 0)
            {
                fPotential = (nValue * 1.0f / EquipFile.mSpeedFluctuate.mMaxValue * 100f);
            }
            
            if (fPotential < 0)
            {
                fPotential = 0f;
            }
            
            if (fPotential > 100)
            {
                fPotential = 100f;
            }
            nAllValue += (int)fPotential;
            n++;
        }
		
		// 暴击
		if (pEquip.mCrit > 0 || EquipFile.mCritFluctuate.mMaxValue > 0)
        {
            nValue = pEquip.mCrit;

            float fPotential = 100f;
            if (EquipFile.mCritFluctuate.mMaxValue > 0)
            {
                fPotential = (nValue * 1.0f / EquipFile.mCritFluctuate.mMaxValue * 100f);
            }
            
            if (fPotential < 0)
            {
                fPotential = 0f;
            }
            
            if (fPotential > 100)
            {
                fPotential = 100f;
            }
            nAllValue += (int)fPotential;
            n++;
        }
		
		// 暴击伤害
		if (pEquip.mCritDamage > 0 || EquipFile.mCritDamageFluctuate.mMaxValue > 0)
        {
            nValue = pEquip.mCritDamage;

            float fPotential = 100f;
            if (EquipFile.mCritDamageFluctuate.mMaxValue > 0)
            {
                fPotential = (nValue * 1.0f / EquipFile.mCritDamageFluctuate.mMaxValue * 100f);
            }
            
            if (fPotential < 0)
            {
                fPotential = 0f;
            }
            
            if (fPotential > 100)
            {
                fPotential = 100f;
            }
            nAllValue += (int)fPotential;
            n++;
        }
		// 吸血
		if (pEquip.mVampire > 0 || EquipFile.mVampireFluctuate.mMaxValue > 0)
        {
            nValue = pEquip.mVampire;

            float fPotential = 100f;
            if (EquipFile.mVampireFluctuate.mMaxValue > 0)
            {
                fPotential = (nValue * 1.0f / EquipFile.mVampireFluctuate.mMaxValue * 100f);
            }
            
            if (fPotential < 0)
            {
                fPotential = 0f;
            }
            
            if (fPotential > 100)
            {
                fPotential = 100f;
            }
            nAllValue += (int)fPotential;
            n++;
        }
        return nAllValue / n;
    }

    /// <summary>
    /// 通过潜力值获取潜力值对应的图片
    /// </summary>
    /// <param name="nValue"></param>
    /// <param name="strAtlas"></param>
    /// <param name="strspritename"></param>
    /// <returns></returns>
    public static void GetEquipCapableAtlas(int nValue, out string strAtlas, out string strspritename, out string strValue)
    {
        // Walks the potential table in the order GetElemAt returns and takes the first row whose
        // ID is at least nValue. Example: rows 30, 60, 100 with value 45 pick row 60. With no
        // matching row all three outputs stay empty.
        strAtlas = string.Empty;
        strspritename = string.Empty;
        strValue = string.Empty;
        foreach (EquipPotentialField efp in Table<EquipPotentialField>.GetElemAt())
        {
            if(nValue <= efp.mID)
            {
                strAtlas = efp.mAltas;
                strspritename = efp.mImageName;
                strValue = efp.mValue;
                break;
            }
        }
    }


    /// <summary>
    /// 获取可合成次数，可以用灵玉代替的宝石个数，剩余宝石数
    /// </summary>
    /// <param name="nGemID">宝石ID</param>
    /// <param name="nComposeCount">可合成数</param>
    /// <param name="nComGemCount">可替代个数</param>
    /// <param name="nSurplusGemCount">剩余宝石数</param>
    public static void GetComposeCount(int nGemID,out int nComposeCount, out int nComGemCount,out int nSurplusGemCount)
    {
        // Counts how many nGemID gems can be composed. Whole batches are owned lower gems divided
        // by the needed number, and a leftover can be topped up with common gems, up to
        // mCommonGemNum, for one extra batch.
        nComposeCount = 0;
        nComGemCount = 0;
        nSurplusGemCount = 0;
        // An ID with no compose row gives 0 for all three outputs.
        if (!Table<GemComposeField>.IsHaveField(nGemID))
        {
            return;
        }
        GemComposeField field = Table<GemComposeField>.GetField(nGemID);
        int nNeedGemNum = GetItemNumByItemId((uint)field.mNeedGemID);
        nComposeCount = nNeedGemNum / field.mNeedNum;
        GemInfoField infoField = Table<GemInfoField>.GetField(nGemID);
        // Grade-5 gems return after whole batches, so common gems never stand in for them.
        if (infoField.mGemType == (int)GemType.GemType_Grade5)
        {
            return;
        }
        // Example: need 3, own 7, hold 2 common gems with limit 2. 7/3 = 2 batches with 1 left
        // over, and 1 + 2 = 3 allows a third batch with 1 leftover and 2 substitutes. With limit
        // 1, 1 + 1 = 2 is short, so the count stays at 2.
        int nSurplusNum = nNeedGemNum % field.mNeedNum;
        int nCanExchangeNum = 0;
        if (nSurplusNum > 0)
        {
            nCanExchangeNum = GetItemNumByItemId((uint)field.mCommonGemID);
            if (nCanExchangeNum > field.mCommonGemNum)
            {
                nCanExchangeNum = field.mCommonGemNum;
            }
            if (nSurplusNum + nCanExchangeNum >= field.mNeedNum)
            {
                nComposeCount += 1;
                nSurplusGemCount = nSurplusNum;
                nComGemCount = field.mNeedNum - nSurplusNum;
            }
            
        }
    }

    /// <summary>
    /// Checks the request against GetComposeCount, then removes the needed gems and any common-gem
    /// substitutes, and adds nCount composed gems.
    /// </summary>
    public static bool GemCompose(int nGemID,int nCount)
    {
        GemComposeField field = Table<GemComposeField>.GetField(nGemID);
        int nCanComposeCount = 0;
        int nCanReplaceCount = 0;
        int nSurplusGemCount = 0;
        GetComposeCount(nGemID,out nCanComposeCount,out nCanReplaceCount,out nSurplusGemCount);
        if (nCanComposeCount <= 0)
        {
            CommonTip.PushMsg(StrDicField.GetStr((STRDIC_TYPE.ComposeGemError)));
            return false;
        }
        // Asking for more compositions than GetComposeCount allows fails with the same tip as
        // having none.
        if (nCanComposeCount < nCount)
        {
            CommonTip.PushMsg(StrDicField.GetStr((STRDIC_TYPE.ComposeGemError)));
            return false;
        }
        int nNeedGemNum = 0;
        // With substitutes, the last batch uses the leftover gems and only full batches before it
        // take mNeedNum each. Example: need 3, nCount 3, leftover 1, 2 substitutes gives 2*3 + 1 =
        // 7 needed gems and 2 common gems removed.
        if (nCanReplaceCount > 0)
        {
            nNeedGemNum = (nCount - 1) * field.mNeedNum + nSurplusGemCount;
        }
        else
        {
            nNeedGemNum = nCount * field.mNeedNum;
        }
        // ModifyItemNum fails without changes when the stack is short, and then an error is logged
        // and false returned.
        if (!ItemOperate.ModifyItemNum((uint)field.mNeedGemID, (uint)nNeedGemNum))
        {
            Debug.LogError("GemCompose Del Gem Error");
            return false;
        }
        if (nCanReplaceCount > 0 && !ItemOperate.ModifyItemNum((uint)field.mCommonGemID, (uint)nCanReplaceCount))
        {
            Debug.LogError("GemCompose Del common Gem Error");
            return false;
        }
        ItemOperate.AddNewItem((uint)nGemID, (uint)nCount);
        ItemField itemField = Table<ItemField>.GetField(nGemID);
        CommonTip.PushMsg(StrDicField.GetStr((STRDIC_TYPE.ComposeGemSucc)) + itemField.mItemName+"x" + nCount);
        return true;
    }


    /// <summary>
    /// Scans gem info rows of the given type and returns true at the first one that has at least
    /// one possible composition; the three out values are scratch.
    /// </summary>
    public static bool CheckCanGemComposeByType(int nType)
    {
        int nComposeCount = 0;
        int nComGemCount = 0;
        int nSurplusGemCount = 0;
        foreach (GemInfoField item in Table<GemInfoField>.GetElemAt())
        {
            if (item.mGemType == nType)
            {
                if (!Table<GemComposeField>.IsHaveField(item.mID))
                {
                    continue;
                }
                GemComposeField field = Table<GemComposeField>.GetField(item.mID);
                if (field == null)
                {
                    continue;
                }
                GetComposeCount(field.mID, out nComposeCount, out nComGemCount, out nSurplusGemCount);
                if (nComposeCount > 0)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Same test as the type scan, for a single gem ID; an ID with no compose row gives false.
    /// </summary>
    public static bool CheckCamGemComposeByID(int GemID)
    {
        int nComposeCount = 0;
        int nComGemCount = 0;
        int nSurplusGemCount = 0;
        if (!Table<GemComposeField>.IsHaveField(GemID))
        {
            return false;
        }
        GemComposeField field = Table<GemComposeField>.GetField(GemID);
        if (field == null)
        {
            return false;
        }
        GetComposeCount(field.mID, out nComposeCount, out nComGemCount, out nSurplusGemCount);
        if (nComposeCount > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// inlaylist is indexed by gem slot, and a nonzero entry is inlaid into the same slot index.
    /// Slots are processed in order, and the call stops with false at an occupied slot, an unknown
    /// gem, a gem not allowed for this equipment type, or a gem not held; gems placed in earlier
    /// slots during the call stay placed and consumed.
    /// </summary>
    public static bool EquipInlay(long uEquipGUID, bool IsPackage, uint[] inlaylist)
    {
        EquipArchive ea = null;
        if (IsPackage)
            ea = ItemOperate.GetEquipArchiveByGUID(uEquipGUID);
        else
            ea = ItemOperate.GetShipEquipArchiveByGUID(uEquipGUID);

        if (ea == null)
        {
            return false;
        }
        EquipField efield = Table<EquipField>.GetField(ea.mEquipTabID);
        if (efield == null)
        {
            return false;
        }
        for (int i = 0; i < inlaylist.Length; ++i)
        {
            if (inlaylist[i] <= 0)
            {
                continue;
            }
            if (ea.mGemID[i] > 0)
            {
                return false;
            }
            GemInfoField field = Table<GemInfoField>.GetField(inlaylist[i]);
            if(field == null)
            {
                return false;
            }
            if(!field.IsHavePos(efield.mEquipType))
            {
                return false;
            }
            // One gem is taken from the bag for each slot, before the slot is written.
            if(!ItemOperate.ModifyItemNum(inlaylist[i], 1))
            {
                return false;
            }
            ea.mGemID[i] = inlaylist[i];
        }
        return true;
    }

    /// <summary>
    /// Returns a listed gem to the bag only where that slot holds exactly that ID, then clears the
    /// slot; entries that do not match are skipped and the call still returns true.
    /// </summary>
    public static bool EquipGemRemove(long uEquipGUID, bool IsPackage, uint[] uGemID)
    {
        EquipArchive ea = null;
        if (IsPackage)
            ea = ItemOperate.GetEquipArchiveByGUID(uEquipGUID);
        else
            ea = ItemOperate.GetShipEquipArchiveByGUID(uEquipGUID);

        if (ea == null)
        {
            return false;
        }
        EquipField efield = Table<EquipField>.GetField(ea.mEquipTabID);
        if (efield == null)
        {
            return false;
        }

        for (int i = 0; i < uGemID.Length; ++i)
        {
            if (uGemID[i] <= 0)
            {
                continue;
            }
            if (ea.mGemID[i] == uGemID[i])
            {
                ItemOperate.AddNewItem(ea.mGemID[i], 1);
                ea.mGemID[i] = 0;
            }
        }
        return true;
    }


    /// <summary>
    /// Consumes one of each listed gem and grants one random gem from the pool on the first gem's
    /// info row. The list must be non-empty, and pools of later gems are not consulted.
    /// </summary>
    public static bool GemReplace(List<uint> nGemList,out uint newGemID)
    {
        newGemID = 0;
        uint gemID = nGemList[0];
        GemInfoField field = Table<GemInfoField>.GetField(gemID);
        if (field == null || field.mPoolID <= 0)
        {
            newGemID = 0;
            return false;
        }
        GemRandomField randomField = Table<GemRandomField>.GetField(field.mPoolID);
        if (randomField == null)
        {
            newGemID = 0;
            return false;
        }
        // Each list entry removes one unit, so repeating an ID removes that many of it.
        foreach (uint item in nGemList)
        {
            if (!ItemOperate.ModifyItemNum(item, 1))
            {
                newGemID = 0;
                return false;
            }
        }

        // Weighted pick with the gem seed type: the first entry whose running total of mRate is at
        // least nRand wins. Example: rates 50, 30, 20 with nRand 65 give totals 50 then 80, so the
        // second gem.
        int nRand = RandomPro.GetRand((uint)RandomSeedType.eRST_GEM_PLAY, 0, randomField.mAllRate);
        int nRate = 0;
        uint nAssignGemID = 0;
        for (int i = 0; i < randomField.mRate.Length; ++i)
        {
            nRate += randomField.mRate[i];
            if (nRand <= nRate)
            {
                nAssignGemID = (uint)randomField.mGemID[i];
                break;
            }
        }

        // newGemID is set only when AddNewItem accepted the gem; otherwise it stays 0 and false is
        // returned.
        if (ItemOperate.AddNewItem(nAssignGemID, 1))
        {
            newGemID = nAssignGemID;
            return true;
        }
        return false;
    }

    //批量删除装备
    public static bool VolumeDelEquip(List<long> EquipGUIDList)
    {
        // Dismantles each listed piece in turn, crediting currency at once and pushing one reward
        // popup per piece. A missing GUID or table row stops the loop with false, and pieces
        // handled before it stay dismantled.
        foreach (long EquipGUID in EquipGUIDList)
        {
            CostAndGetTipDataList costAndgetList = new CostAndGetTipDataList();
            costAndgetList.Clear();
            // 查找装备
            EquipArchive ea = ItemOperate.GetEquipArchiveByGUID(EquipGUID);
            if (ea == null)
            {
                return false;
            }

            EquipField eaField = Table<EquipField>.GetField(ea.mEquipTabID);

            if (eaField == null)
            {
                return false;
            }

            //返回装备对应强化材料
            int[] currencynum;
            GetEqupLvUpCost(ea.mEquipOldTabID, ea.mEquipTabID, out currencynum);

            for (int i = 0; i < (int)CurrencyType.TYPENUM; ++i)
            {
                if (i == (int)CurrencyType.WAFER)
                {
                    continue;
                }

                int spent = currencynum[i];
                if (spent > 0)
                {
                    uint Value = GameConfigField.GetValue(GameConfigKeys.EquipLvUpRate);
                    Value = (uint)(spent * Value / 100);
                    // Upgrade refunds use the same EquipLvUpRate percentage as SellEquip, but here
                    // currency is credited before the equipment is removed.
                    Player.PlayerBase.AddCurrency((CurrencyType)i, Value);
                    costAndgetList.AddMoney((CurrencyType)i, Value);
                }
            }

            //返回竞技场币
            if (eaField.mArentpoint > 0)
            {
                currencynum[(int)CurrencyType.ARENASCORE] += eaField.mArentpoint;
                Player.PlayerBase.AddCurrency(CurrencyType.ARENASCORE, (uint)eaField.mArentpoint);
                costAndgetList.AddMoney(CurrencyType.ARENASCORE, (uint)eaField.mArentpoint);
            }
            //返还金钱
            if (eaField.mMoney > 0)
            {
                // Arena points and money are credited directly with AddCurrency; no text tip is
                // built, only the popup.
                currencynum[(int)CurrencyType.WAFER] += eaField.mMoney;
                Player.PlayerBase.AddCurrency(CurrencyType.WAFER, (uint)eaField.mMoney);
                costAndgetList.AddMoney(CurrencyType.WAFER, (uint)eaField.mMoney);
            }

            //卖宝石
            Dictionary<uint, uint> gemtablist = new Dictionary<uint, uint>();
            for (int i = 0; i < ea.mGemID.Length; ++i)
            {
                if (ea.mGemID[i] <= 0)
                {
                    continue;
                }
                uint gemid = ea.mGemID[i];
                if (gemtablist.ContainsKey(gemid))
                {
                    gemtablist[gemid]++;
                }
                else
                {
                    gemtablist.Add(gemid, 1);
                }
            }
            // Gems go back with their counts through AddNewItem, which still applies the gem bag's
            // capacity rule to new stacks.
            foreach (var item in gemtablist)
            {
                ItemOperate.AddNewItem(item.Key, item.Value);
                costAndgetList.AddItem((int)item.Key, item.Value);
            }
            ItemOperate.RemoveEquip(EquipGUID);
            CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_DisposeEquip, costAndgetList);
        }



        return true;
    }

	//获得批量分解装备的退换物品
	public static void GetVolumeDelAllReturn(List<long> EquipGUIDList,out int[] AllCurrency,out Dictionary<uint,uint> AllGem)
	{
		// Preview of VolumeDelEquip's refunds with no state changes: upgrade refunds, arena
		// points, money and gem counts are summed over the list into new output objects.
		AllCurrency = new int[(int)CurrencyType.TYPENUM];
		AllGem = new Dictionary<uint, uint>();

        foreach (long EquipGUID in EquipGUIDList)
        {

            // 查找装备
            EquipArchive ea = ItemOperate.GetEquipArchiveByGUID(EquipGUID);
			
			EquipField eaField = Table<EquipField>.GetField(ea.mEquipTabID);
			

            //返回装备对应强化材料
            int[] currencynum;
            GetEqupLvUpCost(ea.mEquipOldTabID, ea.mEquipTabID, out currencynum);

            for (int i = 0; i < (int)CurrencyType.TYPENUM; ++i)
            {
                if (i == (int)CurrencyType.WAFER)
                {
                    continue;
                }

                int spent = currencynum[i];
                if (spent > 0)
                {
                    // Integer arithmetic per piece, e.g. 250*60/100 = 150, so truncation happens
                    // for each piece before summing, as in VolumeDelEquip's per-piece credits.
                    int Value = (int)GameConfigField.GetValue(GameConfigKeys.EquipLvUpRate);
                    Value = spent * Value / 100;
                    AllCurrency[i] += Value;
                }
            }

            //返回竞技场币
            if (eaField.mArentpoint > 0)
            {
                AllCurrency[(int)CurrencyType.ARENASCORE] += eaField.mArentpoint;
            }
            //返还金钱
            if (eaField.mMoney > 0)
            {
                AllCurrency[(int)CurrencyType.WAFER] += eaField.mMoney;
            }

            //卖宝石
            for (int i = 0; i < ea.mGemID.Length; ++i)
            {
                if (ea.mGemID[i] <= 0)
                {
                    continue;
                }
                uint gemid = ea.mGemID[i];
                if (AllGem.ContainsKey(gemid))
                {
                    AllGem[gemid]++;
                }
                else
                {
					AllGem.Add(gemid, 1);
                }
            }
			
        }

	}
	//判断装备品质
	public static bool CheckEquipByColor(List<long> EquipGUIDList,int nColor)
	{
		// True when any listed unworn piece has a color type of at least nColor; unknown GUIDs or
		// rows are skipped, and an empty list gives false.
		foreach (long EquipGUID in EquipGUIDList)
        {
            // 查找装备
            EquipArchive ea = ItemOperate.GetEquipArchiveByGUID(EquipGUID);
			if (ea == null)
			{
				continue;
			}
			EquipField eaField = Table<EquipField>.GetField(ea.mEquipTabID);
			if(eaField == null)
			{
				continue;
			}
			if((int)eaField.mColorType >= nColor)
			{
				return true;
			}
		}
		return false;
	}
	
	//判断装备潜力
	public static bool CheckEquipBypotential(List<long> EquipGUIDList,int nPotential)
	{
		// True when any listed unworn piece has a GetEquipLvUpCapable rating of at least
		// nPotential; an empty list gives false.
		foreach (long EquipGUID in EquipGUIDList)
        {
            // 查找装备
            EquipArchive ea = ItemOperate.GetEquipArchiveByGUID(EquipGUID);
			if (ea == null)
			{
				continue;
			}
			if(ItemOperate.GetEquipLvUpCapable(ea) >= nPotential)
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// 修改宝石属性显示信息
    /// </summary>
    /// <param name="nameLabel"></param>
    /// <param name="valueLabel"></param>
    /// <param name="type"></param>
    /// <param name="nvalue"></param>
    public static void SetGemAttrInfo(UILabel nameLabel, UILabel valueLabel, BasePropertyType type, uint nvalue)
    {
        string strName = string.Empty;
        string strValue = string.Empty;
        // The raw value is divided by 10 for display, and hit and miss divide by 10 again and
        // round up. Example: 250 shows as 25 for attack; for hit, 25 becomes CeilToInt(2.5) = 3,
        // shown as 3%.
        float value = nvalue / 10.0f;

        // CommonLimitTime is the string key used for any property type not listed in the switch.
        STRDIC_TYPE nType = STRDIC_TYPE.CommonLimitTime;
        switch (type)
        {
            case BasePropertyType.ePROYERTY_HIT:                //命中
                value = Mathf.CeilToInt(value / 10);
                nType = STRDIC_TYPE.Hit;
                strValue = "%";
                break;
            case BasePropertyType.ePROYERTY_MISS:               //闪避
                value = Mathf.CeilToInt(value / 10);
                nType = STRDIC_TYPE.Miss;
                strValue = "%";
                break;
            case BasePropertyType.ePROYERTY_ATTACK:             //攻击
                nType = STRDIC_TYPE.Attack;
                break;
            case BasePropertyType.ePROYERTY_DEFENCE:            //防御
                nType = STRDIC_TYPE.Defence;
                break;
            case BasePropertyType.ePROYERTY_MAX_HP:             //灵盾
                nType = STRDIC_TYPE.Shield;
                break;
            case BasePropertyType.ePROYERTY_SPEED:              //速度
                nType = STRDIC_TYPE.SailingSpeed;
                break;
            case BasePropertyType.ePROYERTY_CRITICAL:           //暴击
                nType = STRDIC_TYPE.Critical;
                strValue = "%";
                break;
            case BasePropertyType.ePROYERTY_CRITDAMAGE:         //暴击伤害
                nType = STRDIC_TYPE.CritDamage;
                strValue = "%";
                break;
            case BasePropertyType.ePROYERTY_VAMPIRE:            //吸血
                nType = STRDIC_TYPE.Vampire;
                strValue = "%";
                break;
            default:
                break;
        }

        // The label is the AllMember string followed by the attribute name, and both labels take
        // the attribute's color.
        strName = StrDicField.GetStr(STRDIC_TYPE.AllMember) + StrDicField.GetStr(nType);

        nameLabel.text = strName;
        valueLabel.text = string.Empty + value + strValue;

        nameLabel.color = PlayerInterface.GetAttrColorByID(type);
        valueLabel.color = PlayerInterface.GetAttrColorByID(type);
    }

    #region 临时背包方法封装

    public delegate void AdditemDelegate(uint itemid);

    public delegate void DelitemDelegate(uint itemid);

    /// <summary>
    /// Listener hooks, each called with a table ID: Additem from AddNewItem, DelItem from
    /// ModifyItemNum, AddEquip from AddEquipToPlayer, UseEquip from WearEquip. A null hook is
    /// skipped.
    /// </summary>
    public static AdditemDelegate Additem = null;

    public static DelitemDelegate DelItem = null;

    public static AdditemDelegate AddEquip = null;

    public static AdditemDelegate UseEquip = null;

    /// <summary>
    /// Temporary bag: counts keyed by item table ID for each bag, and equipment as a list of table
    /// IDs where a repeated ID means several pieces. It is kept apart from Player and lasts until
    /// ClearTempBag.
    /// </summary>
    static Dictionary<uint, uint> mTempBagItem = new Dictionary<uint, uint>();
    static Dictionary<uint, uint> mTempBagMaterial = new Dictionary<uint, uint>();
    static Dictionary<uint, uint> mTempBagGem = new Dictionary<uint, uint>();
    static List<uint> mTempBagEquip = new List<uint>();

    /// <summary>
    /// 添加至临时背包
    /// </summary>
    /// <param name="nTabID"></param>
    /// <param name="nNum"></param>
    /// <returns></returns>
    public static bool AddItemToTempBag(uint nTabID,uint nNum)
    {
        // Merges the count into the temp dictionary for the item's bag; other item types are
        // dropped, and true is returned in every case.
        ItemField field = Table<ItemField>.GetField(nTabID);
        switch ((ItemType)field.mItemType)
        {
            case ItemType.Item_Type_Common:
                if (mTempBagItem.ContainsKey(nTabID))
                {
                    mTempBagItem[nTabID] += nNum;
                }
                else
                {
                    mTempBagItem[nTabID] = nNum;
                }
                break;
            case ItemType.Item_Type_Material:
                if (mTempBagMaterial.ContainsKey(nTabID))
                {
                    mTempBagMaterial[nTabID] += nNum;
                }
                else
                {
                    mTempBagMaterial[nTabID] = nNum;
                }
                break;
            case ItemType.Item_Type_Gem:
                if (mTempBagGem.ContainsKey(nTabID))
                {
                    mTempBagGem[nTabID] += nNum;
                }
                else
                {
                    mTempBagGem[nTabID] = nNum;
                }
                break;
            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// 添加至临时背包
    /// </summary>
    /// <param name="uTabID"></param>
    public static void AddEquipToTempBag(uint uTabID)
    {
        // Repeated IDs are kept, and each becomes a separate new piece when moved into the
        // player's bag.
        mTempBagEquip.Add(uTabID);
    }

    /// <summary>
    /// 获得临时背包中种类的数目
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static int GetItemTempBagCount(ItemType type)
    {
        // Counts distinct IDs, so CheckBagSpace treats every temp ID as needing a new slot even
        // when the player already owns a stack of it.
        switch (type)
        {
            case ItemType.Item_Type_Common:
                return mTempBagItem.Count;
            case ItemType.Item_Type_Material:
                return mTempBagMaterial.Count;
            case ItemType.Item_Type_Gem:
                return mTempBagGem.Count;
            default:
                return 0;
        }
    }

    public static int GetEquipTempBagCount()
    {
        return mTempBagEquip.Count;
    }

    /// <summary>
    /// 清空临时背包
    /// </summary>
    public static void ClearTempBag()
    {
        mTempBagItem.Clear();
        mTempBagMaterial.Clear();
        mTempBagGem.Clear();
        mTempBagEquip.Clear();
    }

    /// <summary>
    /// 临时背包转入玩家背包
    /// </summary>
    public static void TempBagToPlayerBag()
    {
        // Each entry goes through AddNewItem or AddNewEquip, so the normal capacity checks,
        // listeners and events apply; the temp bag is cleared afterwards whatever those calls
        // returned.
        foreach (var value in mTempBagItem)
        {
            AddNewItem(value.Key, value.Value);
        }
        foreach (var value in mTempBagMaterial)
        {
            AddNewItem(value.Key, value.Value);
        }
        foreach (var value in mTempBagGem)
        {
            AddNewItem(value.Key, value.Value);
        }
        foreach (var value in mTempBagEquip)
        {
            AddNewEquip(value);
        }
        ClearTempBag();
    }

    /// <summary>
    /// 检测临时背包中的物品是否能被正常容纳
    /// </summary>
    /// <returns></returns>
    public static bool CheckBagSpace()
    {
        // Example: 3 distinct temp materials with 2 free material slots gives 3 > 2, so false; the
        // bags are checked in the order common, material, gem, equipment.
        int temp = GetItemTempBagCount(ItemType.Item_Type_Common);
        if (temp > GetPackageSpace(1))
            return false;

        temp = GetItemTempBagCount(ItemType.Item_Type_Material);
        if (temp > GetPackageSpace(2))
            return false;

        temp = GetItemTempBagCount(ItemType.Item_Type_Gem);
        if (temp > GetPackageSpace(3))
            return false;

        temp = GetEquipTempBagCount();
        if (temp > GetPackageSpace(0))
            return false;

        return true;
    }

    #endregion
}
