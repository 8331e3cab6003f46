/*
 * Provides static operations on the player's commanders, which are kept in Player.Commander keyed
 * by GUID, and on the recruit pool in Player.CommanderRecruit. New commanders are built from table
 * rows by rolling base stats, growth values, skills and battle-eye attributes, and they reach the
 * owned collection through recruiting, piece composition or direct grants, all of which end in
 * AddCommander. Level up, upgrade tier, growth maxing and eye level up change a stored archive
 * after checking the player's experience, buildings and items. EyeLevelUp and CommanderGrowLvup
 * record what was spent on the archive (mCostItem, mCostMoney, mGrowFullItemID/mGrowFUllItemCnt),
 * and DelCommander later refunds part of it. Skill activation checks compare skill requirement
 * rows with the fleet troop list, the main ship and the commander's battle-eye attribute IDs.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;


/// <summary>
/// Every member is static and reads or writes global Player, HomeData and table state, so no
/// instance is created and calls affect the current player directly.
/// </summary>
public class CommanderOpeater
{
    /// <summary>
    /// Indexes Player.Commander directly with the int converted to the collection's key, and does
    /// no existence check, unlike GetCommanderByGUID which returns null for a missing key.
    /// </summary>
    public static CommanderArchive GetCommanderArchive(int nIdx)
    {
        return Player.Commander[nIdx];
    }
    /// <summary>
    /// Stores the archive under muCommanderGUID.Value, so the GUID must be set before this call;
    /// CreateCommander sets it through BuildCommanderGUID. Adding a key that is already present is
    /// left to the collection's own behaviour.
    /// </summary>
    public static void AddCommander(CommanderArchive Commander)
    {
        Player.Commander.Add(Commander.muCommanderGUID.Value, Commander);

        //Achievement
        Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_COMMANDER, Commander.muCommanderType,Commander.muCommanderGUID.Value);
    }

    /// <summary>
    /// Dismisses an owned commander and refunds part of what it cost: eye items, randomly drawn
    /// items, growth items, commander experience, a table currency and star diamonds. Returns false
    /// only when the GUID is not owned; otherwise the archive is removed and two tips are shown.
    /// </summary>
    public static bool DelCommander(long uGuid)
    {
        CommanderArchive kCommanderArchive = GetCommanderByGUID(uGuid);
        if (null == kCommanderArchive)
        {
            return false;
        }
        // The dismissal message starts from a template formatted with the commander's name; item
        // lines are appended to it further down before it is pushed.
        string strPushMsg = StrDicField.GetStr(STRDIC_TYPE.CommanderDismissalSucc);
        CommanderField kCommanderField = Table<CommanderField>.GetField(kCommanderArchive.muCommanderType);
        strPushMsg = string.Format(strPushMsg, kCommanderField.mCommanderName);
        //回收成功
        CommanderDelField kCommanderDelField = Table<CommanderDelField>.GetField(kCommanderArchive.muCommanderType);
        //返回放大镜碎片
        CostAndGetTipDataList pkCostAndGetTipDataList = new CostAndGetTipDataList();
        pkCostAndGetTipDataList.Clear();
        // mCostItem is indexed by eye item table ID, the same index AddCostItem writes through, so
        // slot i refunds the item in EyeitemInfoField row i. The refund is cost times
        // Com_ReturnItemRate divided by 100 in integer arithmetic, for example 37 spent at rate 50
        // gives 1850 / 100 = 18.
        for (int i = 0; i < kCommanderArchive.mCostItem.Length; ++i)
        {
            EyeitemInfoField kEyeItemInfoField = Table<EyeitemInfoField>.GetField(i);
            if (kEyeItemInfoField.mItemID > 0 && kCommanderArchive.mCostItem[i] > 0) //虚拟道具不退
            {
                uint itemNum = kCommanderArchive.mCostItem[i] * GameConfigField.GetValue(GameConfigKeys.Com_ReturnItemRate) / 100;
                if (ItemOperate.AddNewItem((uint)kEyeItemInfoField.mItemID, itemNum))
                {
                    // Only items that ItemOperate actually added appear in the cost-and-get tip.
                    pkCostAndGetTipDataList.AddItem(kEyeItemInfoField.mItemID, itemNum);
                }
            }
        }
        //回收随机道具
        Dictionary<int, int> lstReturnItem = new Dictionary<int, int>();
        // nNum counts distinct items granted so far; the loop stops at mCount of them or after 20
        // draws, and that cap ends the loop when the return list has fewer distinct items than
        // mCount or duplicates keep being drawn.
        int nNum = 0; //已经得到了几个道具
        for (int k = 0; k < 20 && nNum < kCommanderDelField.mCount; ++k)
        {
            int rate = 0;
            // Weighted draw: the roll is compared with a running total of mRate, and the first
            // entry whose total reaches the roll wins. With rates 30 and 70 and a roll of 45, the
            // first total 30 is too small and the second total 100 selects the second item.
            int randRate = RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 0, kCommanderDelField.mAllRate);
            foreach (CommanderDelField.ComReturnItem kItem in kCommanderDelField.mComReturnList)
            {
                rate += kItem.mRate;
                if (rate >= randRate)
                {
                    // A repeated item is not granted again and does not count toward nNum; a
                    // failed AddNewItem still counts, but the item stays out of lstReturnItem and
                    // may be drawn again.
                    if (lstReturnItem.ContainsKey(kItem.mItemID) == false)
                    {
                        if (ItemOperate.AddNewItem((uint)kItem.mItemID, (uint)kItem.mItemNum))
                        {
                            lstReturnItem.Add(kItem.mItemID, kItem.mItemNum);
                        }
                        ++nNum;
                    }
                    break;
                }
            }
        }
        //加点数量
        if (kCommanderArchive.mGrowFullItemID > 0 && kCommanderArchive.mGrowFUllItemCnt > 0)
        {
            // Growth items spent in CommanderGrowLvup are returned in full, and the count is
            // merged into the random-return entry when both use the same item ID so the message
            // shows one line per item.
            if (ItemOperate.AddNewItem(kCommanderArchive.mGrowFullItemID, kCommanderArchive.mGrowFUllItemCnt))
            {
                if (lstReturnItem.ContainsKey(kCommanderArchive.mGrowFullItemID))
                {
                    lstReturnItem[kCommanderArchive.mGrowFullItemID] += kCommanderArchive.mGrowFUllItemCnt;
                }
                else
                {
                    lstReturnItem.Add(kCommanderArchive.mGrowFullItemID, kCommanderArchive.mGrowFUllItemCnt);
                }
            }
        }
        // The "got something" text is appended only when at least one item will be listed, then
        // one formatted line per item follows.
        if (lstReturnItem.Count > 0)
        {
            strPushMsg += StrDicField.GetStr(STRDIC_TYPE.GetSomething);
        }
        foreach (KeyValuePair<int, int> item in lstReturnItem)
        {
            string strItem = StrDicField.GetStr(STRDIC_TYPE.ReturnItem);
            ItemField kItemField = Table<ItemField>.GetField(item.Key);
            strItem = string.Format(strItem, kItemField.mItemName, item.Value);
            strPushMsg += strItem;
        }
        // Total experience spent to reach the current level, scaled by CommanderReturnExp percent,
        // plus the flat mExp from the delete table. If passing levels 1 and 2 costs 100 and 200, a
        // level 3 commander gives 300; at rate 50 that is 150, plus mExp 20 makes 170.
        int nAllExp = GetCommanderAllExp(kCommanderArchive.muLevel) * (int)GameConfigField.GetValue(GameConfigKeys.CommanderReturnExp) / 100; //把他们的经验加起来，计算一下能回收回来多少
        nAllExp += kCommanderDelField.mExp;
        Player.PlayerBase.AddCommanderExp((uint)nAllExp);
        pkCostAndGetTipDataList.AddMoney(CurrencyType.CMDEXP, (uint)nAllExp);
        //资源返还
        if (kCommanderDelField.mCurrencyID > 0)
        {
            // The table currency is refunded only when the delete row names a currency ID above
            // zero.
            Player.PlayerBase.AddCurrency((CurrencyType)kCommanderDelField.mCurrencyID, (uint)kCommanderDelField.mCurrencyNum);
            pkCostAndGetTipDataList.AddMoney(((CurrencyType)kCommanderDelField.mCurrencyID), ((uint)kCommanderDelField.mCurrencyNum));
        }
        //星钻
        if (kCommanderArchive.mCostMoney > 0)
        {
            // Star diamonds refunded are mCostMoney times CMD_Del_Return_Res divided by 100; the
            // same expression is evaluated again for the tip so both show the same amount.
            Player.PlayerBase.AddCurrency(CurrencyType.SENIORORE, kCommanderArchive.mCostMoney * GameConfigField.GetValue(GameConfigKeys.CMD_Del_Return_Res) / 100);
            pkCostAndGetTipDataList.AddMoney(CurrencyType.SENIORORE, kCommanderArchive.mCostMoney * GameConfigField.GetValue(GameConfigKeys.CMD_Del_Return_Res) / 100);
        }

        // Removal happens after every refund because the refunds read the archive; the tips are
        // pushed last so they describe the completed dismissal.
        Player.Commander.Remove(uGuid);
        CommonTip.PushMsg(strPushMsg);
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_DelCommander, pkCostAndGetTipDataList);
        return true;
    }

    //根据GUID查找
    public static CommanderArchive GetCommanderByGUID(long uGUID)
    {
        // Returns null for an unknown GUID, and most methods here turn that into a false or zero
        // result.
        if (Player.Commander.ContainsKey(uGUID))
        {
            return Player.Commander[uGUID];
        }

        return null;
    }

    /// <summary>
    /// 部署指挥官
    /// </summary>
    /// <param name="uGuid"></param>
    /// <returns></returns>
    public static bool DeployCommander(long uGuid)
    {
        // mParam value 1 marks a deployed commander; deploying returns false when the commander is
        // missing or already deployed, so true always means the flag changed.
        CommanderArchive arch = GetCommanderByGUID(uGuid);
        if (null == arch)
        {
            return false;
        }
        if (1 == arch.mParam)
        {
            return false;
        }
        arch.mParam = 1;
        return true;
    }

    /// <summary>
    /// 取消部署
    /// </summary>
    /// <param name="uGuid"></param>
    /// <returns></returns>
    public static bool UnDeployCommander(long uGuid)
    {
        CommanderArchive arch = GetCommanderByGUID(uGuid);
        if (null == arch)
        {
            return false;
        }
        // Only the exact value 1 counts as deployed, so any other mParam value is treated as not
        // deployed and left unchanged.
        if (1 != arch.mParam)
        {
            return false;
        }
        arch.mParam = 0;
        return true;
    }

    // Recruit 
    /// <summary>
    /// 寻找
    /// </summary>
    /// <param name="nIndex"></param>
    /// <returns></returns>
    public static CommanderArchive GetRecruitPoolCommander(int nIndex)
    {
        // The loop only returns the entry whose list position equals nIndex, so it acts as a
        // bounds-checked index and yields null for negative or too-large values. The position is
        // in the current list, not the archive's mIndex.
        for (int i = 0; i < Player.CommanderRecruit.Count; ++i )
        {
            if (i == nIndex)
                return Player.CommanderRecruit[i];
        }

        return null;
    }

    /// <summary>
    /// 招募
    /// </summary>
    /// <param name="nIndex"></param>
    /// <returns></returns>
    public static bool RecruitCommander(int nIndex)
    {
        CommanderArchive pkCommander = GetRecruitPoolCommander(nIndex);
        if (null == pkCommander)
        {
            return false;
        }

        // Moves a pool commander into the owned collection, then registers its handbook entry when
        // mHandBookId is zero or more.
        AddCommander(pkCommander);
        CommanderField kCommanderField = Table<CommanderField>.GetField(pkCommander.muCommanderType);
        if (kCommanderField.mHandBookId >= 0)
        {
            Player.SetCommanderHandBook(kCommanderField.mHandBookId, 1);
        }
        // Removal is by reference; later pool entries shift down one position, so indexes used
        // with GetRecruitPoolCommander change after each recruit.
        Player.CommanderRecruit.Remove(pkCommander);

        return true;
    }

    /// <summary>
    /// 升级指挥官
    /// </summary>
    /// <param name="uGUID"></param>
    /// <returns></returns>
    public static bool CommanderLevelUp(long uGUID)
    {
        CommanderArchive pkCommander = GetCommanderByGUID(uGUID);
        if (null == pkCommander)
        {
            return false;
        }
        // The row for the current level holds the experience needed to reach the next level; mExp
        // of zero or less marks the maximum level.
        CommanderLevelField pkCommanderLevel = Table<CommanderLevelField>.GetField((int)pkCommander.muLevel);
        if (pkCommanderLevel.mExp <= 0)
        {
            string strFormat = Table<StrDicField>.GetField((int)STRDIC_TYPE.CommanderMaxLevel).mStrContent;
            CommonTip.PushMsg(strFormat);
            return false;
        }
        // Both sides are compared as long so the player's experience and the table value are
        // compared in one signed range.
        if ((long)Player.PlayerBase.mCommanderExp < pkCommanderLevel.mExp)
        {
            string strFormat = Table<StrDicField>.GetField((int)STRDIC_TYPE.CommanderLevelNotExp).mStrContent;
            CommonTip.PushMsg(strFormat);
            return false;
        }
        //指挥中心等级
        BuildingArchive BuildingArchiveData = HomeData.GetBuildByType(BuildType.Commond);
        if (null != BuildingArchiveData)
        {
            // The building's level is read from the BulidField row that its m_uBuildType points
            // to.
            int nCommandLevel = Table<BulidField>.GetField(BuildingArchiveData.m_uBuildType).mLevel;
            if (pkCommanderLevel.mNeedBuildLv > nCommandLevel)
            {
                string strFormat = Table<StrDicField>.GetField((int)STRDIC_TYPE.ComLvNeedBuildLV).mStrContent;
                CommonTip.PushMsg(strFormat);
                return false;
            }
        }
        else
        {
            string strFormat = Table<StrDicField>.GetField((int)STRDIC_TYPE.ComLvNeedBuildLV).mStrContent;
            CommonTip.PushMsg(strFormat);
            return false;
        }
        //阶级
        if (pkCommanderLevel.mNeedUpGradeLv > pkCommander.mUpGradeLv)
        {
            string strFormat = Table<StrDicField>.GetField((int)STRDIC_TYPE.ComLvNeedUpGradeLV).mStrContent;
            CommonTip.PushMsg(strFormat);
            return false;
        }
        //如果没有限制，减经验升级
        Player.PlayerBase.mCommanderExp -= (uint)pkCommanderLevel.mExp;
        pkCommander.muLevel++;

        // 计算属性
        uint nCoefficient = GameConfigField.GetValue(GameConfigKeys.AttackCoefficient);
        uint nFixValue = GameConfigField.GetValue(GameConfigKeys.AttackfixupValue);
        pkCommander.mAttack += nFixValue + pkCommander.mAttackGrowth * nCoefficient;

        nCoefficient = GameConfigField.GetValue(GameConfigKeys.DefenceCoefficient);
        nFixValue = GameConfigField.GetValue(GameConfigKeys.DefencefixupValue);
        pkCommander.mDefence += nFixValue + pkCommander.mDefGrowth * nCoefficient;

        nCoefficient = GameConfigField.GetValue(GameConfigKeys.ShieldCoefficient);
        nFixValue = GameConfigField.GetValue(GameConfigKeys.ShieldfixupValue);
        pkCommander.mShield += nFixValue + pkCommander.mShieldGrowth * nCoefficient;


        nCoefficient = GameConfigField.GetValue(GameConfigKeys.CommandCoefficient);
        nFixValue = GameConfigField.GetValue(GameConfigKeys.CommandfixupValue);
        pkCommander.mCommand += nFixValue + pkCommander.mCommandGrowth * nCoefficient;

        GuidanceManager.TouchGuidanceComLv(pkCommander.muLevel);

        return true;
    }

    /// <summary>
    /// 获取指挥官技能效果
    /// </summary>
    /// <param name="eID"></param>
    /// <returns></returns>
    public static uint GetCommanderSKillEffect(CommanderSkillLogicID eID)
    {
        // Uses the current commander from Player.CurCommanderGUID and returns 0 when there is
        // none.
        CommanderArchive pkCommander = GetCommanderByGUID(Player.CurCommanderGUID);
        if (null == pkCommander)
        {
            return 0;
        }
        uint uValue = 0;
        foreach (CommanderSkill kSKill in pkCommander.mSkillList)
        {
            // Only skills of type 2 are looked up in CommanderSkillField; the values of every
            // matching skill are added, so two matching skills worth 5 and 10 give 15.
            if (2 == kSKill.m_uSkillType) // 可以用技能表
            {
                CommanderSkillField kSkillTable = Table<CommanderSkillField>.GetField(kSKill.m_uSkillID);
                if (kSkillTable.mLogicID == (int)eID)
                {
                    uValue += kSkillTable.mValue;
                }
            }
        }
        return uValue;
    }

    /// <summary>
    /// 是否拥有技能
    /// </summary>
    /// <param name="nSkill"></param>
    /// <returns></returns>
    public static bool IsHaveCommanderSkill(uint nSkill)
    {
        CommanderArchive arch = GetCommanderByGUID(Player.CurCommanderGUID);
        if (null == arch)
        {
            return false;
        }
        // Matches on skill ID alone, whatever the skill's type or active flag.
        foreach (CommanderSkill kSKill in arch.mSkillList)
        {
            if (kSKill.m_uSkillID == nSkill)
            {
                return true;
            }
        }
        return false;
    }

    //------RecruitPool

    /// <summary>
    /// 指挥官 列表 每1小时刷新
    /// </summary>
    public static void CreateRecruitCommnaderList(ulong uBuidGUID, uint uTime)
    {
        // The pool is cleared first so it holds only the new roll; if CreateRecruitCommander
        // returns false the pool stays empty.
        Player.CommanderRecruit.Clear();
        CreateRecruitCommander(uBuidGUID, uTime); //随机指挥官
    }

    /// <summary>
    /// 建立指挥官
    /// </summary>
    /// <param name="uTabId"></param>
    public static CommanderArchive CreateCommander(uint uTabId)
    {
        // BuildBaseAttr sets muCommanderType, which BuildCommanderSkill and BuildBattleEyeAttr
        // read for their table lookups, so it must run before them.
        CommanderArchive pstCommanderArchive = new CommanderArchive();
        BuildCommanderGUID(pstCommanderArchive);
        BuildBaseAttr(uTabId,pstCommanderArchive);
        BuildCommanderSkill(pstCommanderArchive);
        BuildBattleEyeAttr(pstCommanderArchive);
        //登记图鉴
        CommanderField kCommanderField = Table<CommanderField>.GetField(uTabId);
        if (kCommanderField.mHandBookId >= 0)
        {
            Player.SetCommanderHandBook(kCommanderField.mHandBookId, 1);
        }
        return pstCommanderArchive;
    }

    /// <summary>
    /// 直接生成武将 给玩家
    /// </summary>
    /// <param name="uTabId"></param>
    /// <returns></returns>
    public static CommanderArchive AddNewCommander(uint uTabId)
    {
        // At most 10 owned commanders; null is returned when the collection is full, and
        // CmdPieceCompose applies the same limit.
        if (Player.Commander.Count >= 10)
            return null;

        CommanderArchive arch = CreateCommander(uTabId);
        if (null == arch)
        {
            return arch;
        }
        AddCommander(arch);
        return arch;
    }
    /// <summary>
    /// Same build as CreateCommander but with no GUID and no handbook registration; the recruit
    /// pool and ReplaceCommander use it to roll stats.
    /// </summary>
    public static CommanderArchive CreateCommanderNoGUID(uint uTabID)
    {
        CommanderArchive pstCommanderArchive = new CommanderArchive();
        BuildBaseAttr(uTabID,pstCommanderArchive);
        BuildCommanderSkill(pstCommanderArchive);
        BuildBattleEyeAttr(pstCommanderArchive);
        return pstCommanderArchive;
    }

    /// <summary>
    /// 建立主帆的 GUID
    /// </summary>
    /// <param name="pCommander"></param>
    /// <returns></returns>
    public static bool BuildCommanderGUID(CommanderArchive pCommander)
    {
        // The GUID comes from the player's GUID counter; the method always returns true.
        long lGUID = Player.PlayerBase.GetNextGUID();
        pCommander.muCommanderGUID.Value = lGUID;
        return true;
    }

    /// <summary>
    /// Each base stat is rolled within the commander row's min and max, and each growth value
    /// within the growth group's min and max.
    /// </summary>
    private static bool BuildBaseAttr(uint uTabID,CommanderArchive pCommander)
    {
        CommanderField pkCommanderField = Table<CommanderField>.GetField(uTabID);
        pCommander.muCommanderType = (uint)pkCommanderField.mID;
        pCommander.muLevel = pkCommanderField.mLevel;
        //属性值
        uint rand = (uint)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, pkCommanderField.mAttackMin, pkCommanderField.mAttackMax);
        pCommander.mAttack = rand;
        rand = (uint)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, pkCommanderField.mDefMin, pkCommanderField.mDefMax);
        pCommander.mDefence = rand;
        rand = (uint)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, pkCommanderField.mShieldMin, pkCommanderField.mShieldMax);
        pCommander.mShield = rand;
        rand = (uint)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, pkCommanderField.mCommandMin, pkCommanderField.mCommandMax);
        pCommander.mCommand = rand;
        //成长值
        CommanderGroupField kGroup = Table<CommanderGroupField>.GetField(pkCommanderField.mGrowthGroup);
        // Growth rolls are cast to byte, so they are stored in the 0 to 255 range.
        byte uGrowth = (byte)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, kGroup.mAttackMin, kGroup.mAttackMax);
        pCommander.mAttackGrowth = uGrowth;
        uGrowth = (byte)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, kGroup.mDefMin, kGroup.mDefMax);
        pCommander.mDefGrowth = uGrowth;
        uGrowth = (byte)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, kGroup.mShieldMin, kGroup.mShieldMax);
        pCommander.mShieldGrowth = uGrowth;
        uGrowth = (byte)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, kGroup.mCommandMin, kGroup.mCommandMax);
        pCommander.mCommandGrowth = uGrowth;
        return true;
    }

    /// <summary>
    /// Copies skill IDs and types into the existing mSkillList slots in table order, so mSkillList
    /// must already hold at least as many entries as the table row; extra slots keep their earlier
    /// contents.
    /// </summary>
    public static bool BuildCommanderSkill(CommanderArchive pCommander)
    {
        //武将技能
        ComSkillBuildField pkComSkillBuild = Table<ComSkillBuildField>.GetField(pCommander.muCommanderType);
        int i = 0;
        foreach (CommanderSkill skill in pkComSkillBuild.SkillList)
        {
            pCommander.mSkillList[i].m_uSkillID = skill.m_uSkillID;
            pCommander.mSkillList[i].m_uSkillType = skill.m_uSkillType;

            i++;
        }
        return true;
    }

    public static bool BuildBattleEyeAttr(CommanderArchive pCommander)
    {
        UInt32 rand = 0;
        int sum = 0;
        int nRandRate = 0;
        int nRateSum = 0;
        //战斗战指

        CommanderField pkCommanderData = Table<CommanderField>.GetField(pCommander.muCommanderType);
        BattleEyeAttrField pkAttr = null;
        // i moves to the next eye slot only when a slot is locked or an attribute is picked, and m
        // caps the whole loop at 50 passes, so a slot whose roll matches no attribute is rolled
        // again until the cap is reached.
        for (int i = 0, m = 0; m < 50 && i < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT; m++ )
        {
            // Locked slots keep their current attribute and value.
            if(pCommander.GetIsLock(i))
            {
                i++;
                continue;
            }
            // The eye row key is the eye group times 100 plus the one-based slot, so group 3 slot
            // 0 reads row 301.
            int nEyeIndex = (int)pkCommanderData.mEyeGroupID * 100 + i + 1;
            pkAttr = Table<BattleEyeAttrField>.GetField(nEyeIndex);
            // Weighted draw over the row's attributes: with rates 40 and 60 and a roll of 55, the
            // first total 40 is passed and the second total 100 selects the second attribute.
            rand = (uint)RandomPro.GetRand((uint)RandomSeedType.eRST_REFRSH_BATTLE_EYE, 1, pkAttr.mAllRate);
            sum = 0;
            foreach (EyeAttr eyeAttr in pkAttr.mEyeAttr)
            {
                sum += (int)eyeAttr.mRate;
                if (rand > sum)
                {
                    continue;
                }
                else
                {
                    pCommander.mBattleEyeAttr[i].mAttrID = eyeAttr.mAttrID;
                    // A second roll chooses a value band by cumulative percent, then a third roll
                    // picks the value inside that band; when no band is reached, mValue keeps its
                    // old value.
                    nRandRate = RandomPro.GetRand((uint)RandomSeedType.eRST_REFRSH_BATTLE_EYE, 0, 100);
                    nRateSum = 0;
                    for (int j = 0; j < eyeAttr.mValue.Count; ++j)
                    {
                        nRateSum += (int)eyeAttr.mValue[j].mRate;
                        if (nRandRate > nRateSum)
                        {
                            continue;
                        }
                        else
                        {
                            pCommander.mBattleEyeAttr[i].mValue = (ushort)RandomPro.GetRand((uint)RandomSeedType.eRST_REFRSH_BATTLE_EYE, eyeAttr.mValue[j].mMin, eyeAttr.mValue[j].mMax);
                            break;
                        }
                    }
                    i++;
                    break;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// 招募指挥官
    /// </summary>
    /// <param name="uBuildGUID">建筑id</param>
    /// <param name="nTime">时间id</param>
    /// <returns></returns>
    public static bool CreateRecruitCommander(ulong uBuildGUID, uint nTime)
    {
        // 根据寻访令 1级 随机 2个
        // 根据树种子 中级令 随机 1个
        BuildingArchive pCityBuild = HomeData.GetBuildByGUID(uBuildGUID);
        // The building level comes from the BulidField row of the recruiting building; level zero
        // or less refuses recruitment.
        BulidField kBuildField = Table<BulidField>.GetField((int)pCityBuild.m_uBuildType);
        int nBuildLevel = (int)kBuildField.mLevel;
        if (nBuildLevel <= 0)
        {
            return false;
        }
        // Recruit rates have one column per building level, so level 2 reads column 1 both for the
        // total and for each row's weight.
        int nMaxRate = CommanderRecruitField.GetMaxRate(nBuildLevel - 1);
        // Three draws are made; a draw that passes the summed weights adds nothing, so the pool
        // may hold fewer than three commanders and mIndex values may have gaps.
        for (int nCount = 0; nCount < 3; ++nCount)
        {
            int nRand = RandomPro.GetRand((uint)RandomSeedType.eRST_REFRSH_COMMANDER, 1, nMaxRate);
            int nSum = 0;
            CommanderArchive btCommander = null;
            foreach (CommanderRecruitField kCommanderRecruitField in Table<CommanderRecruitField>.GetElemAt())
            {
                nSum += (int)kCommanderRecruitField.mRate[nBuildLevel - 1];
                if (nRand <= nSum)
                {
                    btCommander = CreateCommanderNoGUID((uint)kCommanderRecruitField.mID);
                    btCommander.mIndex = nCount;
                    Player.CommanderRecruit.Add(btCommander);
                    break;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// 得到某一等级指挥官的 总经验数
    /// </summary>
    /// <param name="nLevel"></param>
    /// <returns></returns>
    public static int GetCommanderAllExp(int nLevel)
    {
        int nSum = 0;
        // Adds mExp of each level row in table order until the row for nLevel, so rows costing 100
        // and 200 for levels 1 and 2 give 300 at level 3; with no matching row the whole table is
        // summed.
        foreach (CommanderLevelField kCommanderLevelField in Table<CommanderLevelField>.GetElemAt())
        {
            if (kCommanderLevelField.mLevel == nLevel)
            {
                break;
            }
            nSum += (int)kCommanderLevelField.mExp;
        }
        return nSum;
    }

    /// <summary>
    /// 指挥官升阶
    /// </summary>
    /// <param name="uGUID"></param>
    /// <returns></returns>
    public static bool CommnaderUpGrade(long uGUID)
    {
        CommanderArchive pkCommander = GetCommanderByGUID(uGUID);
        if (null == pkCommander)
        {
            return false;
        }
        ComUpGradeField pkComUpGradeField = Table<ComUpGradeField>.GetField(pkCommander.muCommanderType);
        byte UpGradeLv = pkCommander.mUpGradeLv;
        // Three tiers at most; the tier value itself indexes mUpGradeDataList, so tier 0 applies
        // entry 0. Level and material requirements are checked separately in CheckIsUpGrade.
        if (UpGradeLv >= 3)
        {
            return false; //升阶等级达到最高
        }

        pkCommander.mAttack += (uint)pkComUpGradeField.mUpGradeDataList[UpGradeLv].mAttack;
        pkCommander.mDefence += (uint)pkComUpGradeField.mUpGradeDataList[UpGradeLv].mDefence;
        pkCommander.mShield += (uint)pkComUpGradeField.mUpGradeDataList[UpGradeLv].mShield;
        pkCommander.mCommand += (uint)pkComUpGradeField.mUpGradeDataList[UpGradeLv].mCommand;
        for (int i = 0; i < pkComUpGradeField.mUpGradeDataList[UpGradeLv].mSkillID.Length; ++i )
        {
            // Non-positive IDs mark unused entries; every owned skill with a matching ID is
            // replaced by the new skill ID at the same position.
            int nLastSkill = pkComUpGradeField.mUpGradeDataList[UpGradeLv].mSkillID[i];
            if(nLastSkill <= 0)
            {
                continue;
            }
            foreach (CommanderSkill skill in pkCommander.mSkillList)
            {
                if(skill.m_uSkillID != nLastSkill)
                {
                    continue;
                }
                skill.m_uSkillID = (ushort)pkComUpGradeField.mUpGradeDataList[UpGradeLv].mNewSkillID[i];
            }
        }
        // The tier rises after the bonuses so the next call reads the next entry.
        pkCommander.mUpGradeLv++;
        return true;
    }
    /// <summary>
    /// Runs the full check, including the total fleet count condition.
    /// </summary>
    public static byte GetSkillIsActive(long GUID, int nSkillID, uint[] list, int MainPos)
    {
        return GetSkillIsActive(GUID, nSkillID, list, MainPos, false);
    }
    /// <summary>
    /// 技能是否激活
    /// </summary>
    /// <param name="GUID">指挥官id</param>
    /// <param name="nSkillID">技能</param>
    /// <param name="list">舰队队列</param>
    /// <param name="MainPos">主角战舰位置</param>
    /// <returns>是否</returns>
    public static byte GetSkillIsActive(long GUID, int nSkillID, uint[] list, int MainPos, bool abIgnoreSomeCheck)
    {
        SkillActiveField kSkillActive = Table<SkillActiveField>.GetField(nSkillID);

        // Up to five fleet conditions per skill; a condition type of -1 is unused, and any unmet
        // condition clears bIsActive and ends the loop.
        int nCheckCount = 5; //舰型激活检查条数
        bool bIsActive = true;//是否激活
        PlayerTeamData data = new PlayerTeamData();
        data.mMainShipIndex = (byte)MainPos;
        data.Troop = list;
        for (int i = 0; i < nCheckCount; ++i)
        {
            if (kSkillActive.ParamList[i].mCheckType == -1)
            {
                continue;
            }
            else if (kSkillActive.ParamList[i].mCheckType == 1)    //检查自已
            {
                // The main ship's tab ID divided by 100 gives its ship type, for example 1203
                // becomes 12.
                int nNowMainShipTabID = (int)Player.MainShipTabID / 100;
                if (kSkillActive.ParamList[i].mShipType == nNowMainShipTabID)
                {
                    continue;
                }
            }
            else
            {
                int nReqNum = 0;        //满足这个技能需求 本队有几个同样的舰只
                for (int j = 0; j < data.Troop.Length; j++)
                {
                    ulong id = data.Troop[j];
                    // Troop entries hold ship type values and are compared with mShipType
                    // directly.
                    if ((long)id == kSkillActive.ParamList[i].mShipType)
                    {
                        nReqNum++;
                    }
                }
                int nAllFleetNum = ShipOperate.GetTroopsCountByType(kSkillActive.ParamList[i].mShipType);
                // With abIgnoreSomeCheck only ships in this troop list count; otherwise the
                // player's total fleets of the type must also reach mNum.
                if (abIgnoreSomeCheck == true && nReqNum >= kSkillActive.ParamList[i].mNum)
                {
                    continue;
                }
                else
                {
                    if (nReqNum >= kSkillActive.ParamList[i].mNum && nAllFleetNum >= kSkillActive.ParamList[i].mNum)
                    {
                        continue;
                    }
                }
            }
			
            bIsActive = false;
			break;

        }
        // The main ship eye check runs only when the general eye check passes; the eye result is
        // needed along with the fleet result, and 1 or 0 is returned.
        bool bTmpActive = SkillIsActiveByEye(GUID, nSkillID);
        if (bTmpActive)
        {
            bTmpActive = SkillActiveByMainShip(GUID, nSkillID, MainPos);
        }

        bool bIsActiveByEye = bTmpActive;
        if (bIsActive && bIsActiveByEye)
        {
            return 1;
        }
        else
        return 0;
    }
    /// <summary>
    /// 技能战指是否激活
    /// </summary>
    /// <param name="GUID"></param>
    /// <param name="nSkillID"></param>
    /// <returns></returns>
    public static bool SkillIsActiveByEye(long GUID, int nSkillID)
    {
        // The commander must exist, since its eye attributes are read without a null check.
        CommanderArchive pkCommander = GetCommanderByGUID(GUID);
        SkillActiveField kSkillActive = Table<SkillActiveField>.GetField(nSkillID);
        bool bIsActive = true;//是否激活
        for (int i = 0; i < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT; ++i)
        {
            if (kSkillActive.EyeParamList[i].mAttrID == -1)
            {
                continue;
            }
            else
            {
                int nReqNum = 0;    //激活需要的战指数量

                for (int j = 0; j < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT; j++)
                {
                    // A slot satisfies the requirement when its attribute ID equals the required
                    // ID or that ID plus 100; for a requirement of attribute 5 twice, slots 5, 105
                    // and 7 give a count of 2 and pass.
                    if (kSkillActive.EyeParamList[i].mAttrID == pkCommander.GetBattleEyeAttr(j).mAttrID ||
                        kSkillActive.EyeParamList[i].mAttrID + 100 == pkCommander.GetBattleEyeAttr(j).mAttrID)
                    {
                        nReqNum++;
                    }
                }
                if (nReqNum < kSkillActive.EyeParamList[i].mNum)
                {
                    bIsActive = false;
                    break;
                }
            }
            

        }
        return bIsActive;
    }
    /// <summary>
    /// 技能主舰战指是否激活
    /// </summary>
    /// <param name="GUID"></param>
    /// <param name="nSkillID"></param>
    /// <param name="MainPos"></param>
    /// <returns></returns>
    public static bool SkillActiveByMainShip(long GUID, int nSkillID, int MainPos)
    {
        CommanderArchive pkCommander = GetCommanderByGUID(GUID);
        SkillActiveField kSkillActive = Table<SkillActiveField>.GetField(nSkillID);
        // -1 means the skill has no main ship eye requirement.
        if (kSkillActive.mMainShipEyeAttrID == -1)
        {
            return true;
        }
        else
        {
            int nMainPos = MainPos;
            // MainPos is used as the eye slot index, so the slot at the main ship's position must
            // hold the required attribute or that attribute plus 100.
            if (kSkillActive.mMainShipEyeAttrID == pkCommander.GetBattleEyeAttr(nMainPos).mAttrID ||
                kSkillActive.mMainShipEyeAttrID + 100 == pkCommander.GetBattleEyeAttr(nMainPos).mAttrID)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// 替换指挥官
    /// </summary>
    /// <param name="nIndex"></param>
    /// <param name="newTabID"></param>
    /// <returns></returns>
    public static CommanderArchive ReplaceCommander(int nIndex, uint newTabID)
    {
        // Rolls a fresh commander of the new type and copies its rolled data into the owned
        // archive at position nIndex, returning null when the index is past the end.
        CommanderArchive pNewCommander = CreateCommanderNoGUID(newTabID);
        if (nIndex >= Player.Commander.Count)
        {
            return null;
        }
        CommanderArchive[] arrArch = new CommanderArchive[Player.Commander.Count];
        // Position is the enumeration order of Player.Commander.Values, copied into an array so it
        // can be indexed.
        Player.Commander.Values.CopyTo(arrArch, 0);
        CommanderArchive pstCommanderArchive = arrArch[nIndex];

        // The archive keeps its GUID, mParam and spending records, so it stays at the same key
        // while its type, stats, growth, level, experience, eyes, skills and tier are replaced.
        pstCommanderArchive.muCommanderType = pNewCommander.muCommanderType;
        pstCommanderArchive.mAttack = pNewCommander.mAttack;
        pstCommanderArchive.mDefence = pNewCommander.mDefence;
        pstCommanderArchive.mShield = pNewCommander.mShield;
        pstCommanderArchive.mCommand = pNewCommander.mCommand;
        pstCommanderArchive.mAttackGrowth = pNewCommander.mAttackGrowth;
        pstCommanderArchive.mDefGrowth = pNewCommander.mDefGrowth;
        pstCommanderArchive.mShieldGrowth = pNewCommander.mShieldGrowth;
        pstCommanderArchive.mCommandGrowth = pNewCommander.mCommandGrowth;
        pstCommanderArchive.muLevel = pNewCommander.muLevel;
        pstCommanderArchive.muExp = pNewCommander.muExp;
        for (int i = 0; i < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT; ++i)              //战指属性
        {
            pNewCommander.mBattleEyeAttr[i].CopyTo(pstCommanderArchive.mBattleEyeAttr[i]);
        }

        //专属技能信息
        for (int i = 0; i < GameDefine.MAX_COMMANDER_SKILL_COUNT; ++i)               //技能
        {
            pNewCommander.mSkillList[i].CopyTo(pstCommanderArchive.mSkillList[i]);
        }

        pstCommanderArchive.mUpGradeLv = pNewCommander.mUpGradeLv;
        //登记图鉴
        CommanderField kCommanderField = Table<CommanderField>.GetField(newTabID);
        if(kCommanderField.mHandBookId >= 0)
        {
            Player.SetCommanderHandBook(kCommanderField.mHandBookId, 1);
        }
        return pstCommanderArchive;
    }

    /// <summary>
    /// 战斗时刷新技能激活状态
    /// </summary>
    /// <param name="m_CommanderArchive"></param>
    public static void AlnBatCommanderSkillActive(CommanderArchive m_CommanderArchive)
    {
        // Used in battle: only skills of the active type get m_IsActive recomputed, and only from
        // eye requirements, without fleet or main ship checks.
        if (null == m_CommanderArchive)
        {
            return;
        }
        for (int index = 0; index < GameDefine.MAX_COMMANDER_SKILL_COUNT; ++index)
        {
            CommanderSkill pkTargetSkill = m_CommanderArchive.mSkillList[index];
            if (null == pkTargetSkill)
            {
                continue;
            }
            if (pkTargetSkill.m_uSkillType == (byte)CommanderSkillType.SKILL_TYPE_ACTIVE)
            {
                pkTargetSkill.m_IsActive = AlnBatSkillActiveByEye(pkTargetSkill.m_uSkillID, m_CommanderArchive);
            }
        }
    }
    /// <summary>
    /// 战斗时判断战指
    /// </summary>
    /// <param name="nSkillID"></param>
    /// <param name="pCommanderArchive"></param>
    /// <returns></returns>
    private static byte AlnBatSkillActiveByEye(ushort nSkillID, CommanderArchive pCommanderArchive)
    {
        // Same counting rule as SkillIsActiveByEye, but the offset is
        // GameDefine.PROPERTY_TYPE_SPLIT_LINE and null archives, skill rows or eye slots give 0 or
        // are skipped instead of being read.
        if (null == pCommanderArchive)
        {
            return 0;
        }
        SkillActiveField kSkillActive = Table<SkillActiveField>.GetField(nSkillID);
        if (null == kSkillActive)
        {
            return 0;
        }

        byte nIsActive = 1;//是否激活
        for (int i = 0; i < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT; ++i)
        {
            if (kSkillActive.EyeParamList[i].mAttrID == -1)
            {
                continue;
            }
            else
            {
                int nReqNum = 0;    //激活需要的战指数量

                for (int j = 0; j < GameDefine.MAX_COMMANDER_BATTLEEYE_COUNT; j++)
                {
                    AttrValue kAttrValue = pCommanderArchive.GetBattleEyeAttr(j);
                    if (null == kAttrValue)
                    {
                        continue;
                    }

                    if (kSkillActive.EyeParamList[i].mAttrID == kAttrValue.mAttrID ||
                        kSkillActive.EyeParamList[i].mAttrID + GameDefine.PROPERTY_TYPE_SPLIT_LINE == kAttrValue.mAttrID)
                    {
                        ++nReqNum;
                    }
                }
                if (nReqNum < kSkillActive.EyeParamList[i].mNum)
                {
                    nIsActive = 0;
                    break;
                }
            }
        }
        return nIsActive;
    }

    /// <summary>
    /// 战指升级
    /// </summary>
    /// <param name="uGUID"></param>
    /// <param name="nEye"></param>
    /// <returns></returns>
    public static bool EyeLevelUp(long uGUID, int nEye)
    {
        CommanderArchive pCommander = GetCommanderByGUID(uGUID);
        if (null == pCommander)
        {
            return false;
        }
        // The eye's value also works as its level: EyeLvUpField is looked up by attribute ID and
        // current value, and the next value comes from mNextLv.
        AttrValue pAttrValue = pCommander.GetBattleEyeAttr(nEye);
        if (null == pAttrValue)
        {
            return false;
        }
        EyeLvUpField kELUF = EyeLvUpField.GetEyeLvUpField(pAttrValue.mAttrID, pAttrValue.mValue);

        CommanderField pCField = Table<CommanderField>.GetField(pCommander.muCommanderType);
        // Same row key as BuildBattleEyeAttr, group times 100 plus the one-based slot, used to
        // find this attribute's level caps.
        int nEyeIndex = (int)pCField.mEyeGroupID * 100 + nEye + 1;
        BattleEyeAttrField pkAttr = Table<BattleEyeAttrField>.GetField(nEyeIndex);
        EyeAttr TargetEyeAttr = null;
        foreach (EyeAttr Attr in pkAttr.mEyeAttr)
        {
            if (Attr.mAttrID == pAttrValue.mAttrID)
            {
                TargetEyeAttr = Attr;
                break;
            }
        }
        if (TargetEyeAttr == null)
        {
            return false;
        }
        int nCommanderMaxLevelEyeLevel = 0;
        // Players at or above EyeExtOpenLevel use the higher mMax60 cap, others use mMax.
        uint nExtendEyeLevelOpenLevel = GameConfigField.GetValue(GameConfigKeys.EyeExtOpenLevel);
        if (Player.PlayerBase.muLevel >= nExtendEyeLevelOpenLevel)
        {
            nCommanderMaxLevelEyeLevel = TargetEyeAttr.mMax60;
        }
        else
        {
            nCommanderMaxLevelEyeLevel = TargetEyeAttr.mMax;
        }
        if (pAttrValue.mValue >= nCommanderMaxLevelEyeLevel)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EyeAttrValueMax));
            return false;
        }
        
        
        // Items are taken before the value changes; if they cannot be taken, nothing else is
        // modified.
        if (!ItemOperate.ModifyItemNum((uint)kELUF.mItemID, (uint)kELUF.mItemNum))
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EyeLvUpItemError));
            return false;
        }
        if (pAttrValue.mValue < nCommanderMaxLevelEyeLevel)
        {
            // The items and money spent are recorded on the archive so DelCommander can refund
            // part of them.
            pAttrValue.mValue = (ushort)kELUF.mNextLv;
            AddCostItem(pCommander, kELUF.mItemID, kELUF.mItemNum);
            pCommander.mCostMoney += (uint)kELUF.mCostMoney;
            return true;
        }
       
        return false;
    }
    /// <summary>
    /// 增加当前战指累积消耗道具
    /// </summary>
    /// <param name="pCommander"></param>
    /// <param name="nItemID"></param>
    /// <param name="nNum"></param>
    /// <returns></returns>
    public static bool AddCostItem(CommanderArchive pCommander, int nItemID, int nNum)
    {
        if (null == pCommander)
        {
            return false;
        }
        // Converts the item ID into its eye item table ID, the index DelCommander reads mCostItem
        // by; an item ID with no row is ignored and true is still returned.
        foreach (EyeitemInfoField kEIIF in Table<EyeitemInfoField>.GetElemAt())
        {
            if (nItemID == kEIIF.mItemID)
            {
                //判断有没有这个道具
                pCommander.AddCostItem(kEIIF.mID, nNum);
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// 检查当前武将是否满足升级条件
    /// </summary>
    public static void CheckCurCmdBlink()
    {
        // Only ever sets the blink flag; clearing it is left to other code.
        if (CheckIsLevelUp(Player.CurCommanderGUID) || CheckIsUpGrade(Player.CurCommanderGUID))
        {
            BlinkTipCollect.ToggleCommander = true;
        }
    }

    /// <summary>
    /// 指挥官是否满足升阶条件
    /// </summary>
    /// <param name="uGUID"></param>
    /// <returns></returns>
    public static bool CheckIsUpGrade(long uGUID)
    {
        CommanderArchive pkCommander = GetCommanderByGUID(uGUID);
        if (null == pkCommander)
        {
            return false;
        }
        ComUpGradeField pkComUpGradeField = Table<ComUpGradeField>.GetField(pkCommander.muCommanderType);
        if (null == pkComUpGradeField)
        {
            return false;
        }
        // Tier, level, and every material of the current tier must be met, matching the order
        // CommnaderUpGrade uses to pick its data entry.
        if (pkCommander.mUpGradeLv >= 3)
        {
            return false; //升阶等级达到最高
        }
        if (pkCommander.muLevel < pkComUpGradeField.mUpGradeDataList[pkCommander.mUpGradeLv].mNeedLv)
        {
            return false; //没有达到等级就不让升阶
        }

        ComUpGradeCostField pkComUpGradeCostField = Table<ComUpGradeCostField>.GetField(pkCommander.muCommanderType);
        if (null == pkComUpGradeCostField)
        {
            return false;
        }

        bool bHaveItemNum = true;
        int[] aITemIDList = pkComUpGradeCostField.mUpGradeCostList[pkCommander.mUpGradeLv].mItemID;
        int[] aIItemNumList = pkComUpGradeCostField.mUpGradeCostList[pkCommander.mUpGradeLv].mItemNum;
        for (int i = 0; i < aITemIDList.Length; ++i)
        {
            // Every listed material is checked; one shortfall is enough to return false.
            if (aITemIDList[i] < 0)  //等于-1表示没有消耗
            {
                continue;
            }
            //判断能否满足升阶材料条件
            int ItemNum = ItemOperate.GetItemNumByItemId((uint)aITemIDList[i]);
            if (ItemNum < aIItemNumList[i])
            {
                bHaveItemNum = false;
            }
        }
        if (false == bHaveItemNum)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 指挥官是否满足升级条件
    /// </summary>
    /// <param name="uGUID"></param>
    /// <returns></returns>
    public static bool CheckIsLevelUp(long uGUID)
    {
        // Same conditions as CommanderLevelUp but with no messages and no changes; the two need to
        // stay in step.
        CommanderArchive pkCommander = GetCommanderByGUID(uGUID);
        if (null == pkCommander)
        {
            return false;
        }
        CommanderLevelField pkCommanderLevelField = Table<CommanderLevelField>.GetField((int)pkCommander.muLevel);
        if (null == pkCommanderLevelField)
        {
            return false;
        }
        if (pkCommanderLevelField.mExp <= 0)
        {
            return false; 
        }
        if ((long)Player.PlayerBase.mCommanderExp < pkCommanderLevelField.mExp)
        {
            return false;
        }

        BuildingArchive pkCommandCenter = HomeData.GetBuildByType(BuildType.Commond);
        if (null == pkCommandCenter)
        {
            return false;
        }
        int nCommandLevel = Table<BulidField>.GetField(pkCommandCenter.m_uBuildType).mLevel;
        if (pkCommanderLevelField.mNeedBuildLv > nCommandLevel)
        {
            return false;
        }

        //本阶段还没有突破了与前一阶的最高等级
        if (pkCommanderLevelField.mNeedUpGradeLv > pkCommander.mUpGradeLv)
        {
            return false;
        }

        return true;
    }

    public static bool CmdPieceCompose(uint nItemID, int nIdx)
    {
        // nItemID picks the piece row and nIdx picks one of its options, which must index both the
        // commander list and the cost list.
        CmdComposeField kCmdComposeField = Table<CmdComposeField>.GetField(nItemID);
        if(null == kCmdComposeField)
        {
            return false;
        }
        if(nIdx >= kCmdComposeField.mCommanderIDList.Count || nIdx >= kCmdComposeField.mCost.Count)
        {
            return false;
        }
        if(Player.Commander.Count >= 10)
        {
            //武将达到最大携带数
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ComposeCommanderErr));
            return false;            
        }
        if (kCmdComposeField.mCost[nIdx] > ItemOperate.GetItemNumByItemId(nItemID))
        {
            //道具不足
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ComposeCommanderItemErr));
            return false;   
        }
        // Pieces are consumed first, then one commander ID is chosen at random from the option's
        // list and granted through AddNewCommander.
        if (ItemOperate.ModifyItemNum((nItemID), (uint)kCmdComposeField.mCost[nIdx]))
        {
            //合成
            int nRandIdx = RandomPro.GetRand((uint)RandomSeedType.eRST_REFRSH_COMMANDER, 0, kCmdComposeField.mCommanderIDList[nIdx].mID.Count - 1);
            int nCommanderID = kCmdComposeField.mCommanderIDList[nIdx].mID[nRandIdx];
            CommanderArchive arch = AddNewCommander((uint)nCommanderID);

            //向服务器发送消息 指挥官合成
            Player.SendMessage(new CSCommanderPlay { OpType = 4, GUID = nItemID, Param = (byte)nIdx });
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_COMMANDER_COMPOSE);

            CommanderField kCommanderField = Table<CommanderField>.GetField(arch.muCommanderType);
            string strPush = StrDicField.GetStr(STRDIC_TYPE.ComposeCommanderSuc);
            CommonTip.PushMsg(string.Format(strPush, kCommanderField.mCommanderName));
			//(1) 实时刷新数量 (2) 刷新面板上某些文字(显示"新装备" 得到XXX)
            PackageMainUI.FlushItem();                      
            return true;
        }
        return false;
    }

    public static bool CommanderGrowLvup(long uGUID, int nAttrID)
    {
        CommanderArchive pkCommander = GetCommanderByGUID(uGUID);
        if (null == pkCommander)
        {
            return false;
        }
        // Only commander types with a growth-max row can use this.
        if (!Table<CmdGrowLvUpField>.IsHaveField((int)pkCommander.muCommanderType))
        {
            return false;
        }
        CmdGrowLvUpField kCmdGrowLvUpField = Table<CmdGrowLvUpField>.GetField(pkCommander.muCommanderType);
        int nItemID = 0;
        int nItemNum = 0;
        string strAttrName = string.Empty;
        // Each attribute has its own item cost and display name in the row.
        switch (nAttrID)
        {
            case (int)CommanderAttrID.ATTRID_ATTACK:
                nItemID = kCmdGrowLvUpField.mItemID1;
                nItemNum = kCmdGrowLvUpField.mItemNum1;
                strAttrName = StrDicField.GetStr(STRDIC_TYPE.CommanderAttack);
                break;
            case (int)CommanderAttrID.ATTRID_DEFENCE:
                nItemID = kCmdGrowLvUpField.mItemID2;
                nItemNum = kCmdGrowLvUpField.mItemNum2;
                strAttrName = StrDicField.GetStr(STRDIC_TYPE.CommanderDefence);
                break;
            case (int)CommanderAttrID.ATTRID_SHIELD:
                nItemID = kCmdGrowLvUpField.mItemID3;
                nItemNum = kCmdGrowLvUpField.mItemNum3;
                strAttrName = StrDicField.GetStr(STRDIC_TYPE.CommanderShield);
                break;
            case (int)CommanderAttrID.ATTRID_COMMAND:
                nItemID = kCmdGrowLvUpField.mItemID4;
                nItemNum = kCmdGrowLvUpField.mItemNum4;
                strAttrName = StrDicField.GetStr(STRDIC_TYPE.CommanderCommand);
                break;
            default:
                break;
        }
        if (false == ItemOperate.ModifyItemNum((uint)nItemID, (uint)nItemNum))
        {
            //道具不足
            return false;
        }
        CommanderField kCommanderField = Table<CommanderField>.GetField(pkCommander.muCommanderType);
        if (null == kCommanderField)
        {
            return false;
        }
        ComUpGradeField pkComUpGradeField = Table<ComUpGradeField>.GetField(pkCommander.muCommanderType);
        if (null == pkComUpGradeField)
        {
            return false;
        }
        uint nCoefficient = 0;
        uint nFixValue = 0;
        // The stat is rebuilt from scratch as table max plus (fix + max growth * coefficient) for
        // each level above 1, plus every reached tier's bonus. With max 100, fix 5, growth 4,
        // coefficient 2 at level 3, attack is 100 + 13 * 2 = 126 before tier bonuses.
        int nLv = pkCommander.muLevel - 1;
        switch (nAttrID)
        {
            case (int)CommanderAttrID.ATTRID_ATTACK:
                nCoefficient = GameConfigField.GetValue(GameConfigKeys.AttackCoefficient);
                nFixValue = GameConfigField.GetValue(GameConfigKeys.AttackfixupValue);
                pkCommander.mAttackGrowth = (byte)kCommanderField.mMaxAttactGrowth;
                pkCommander.mAttack = (uint)(kCommanderField.mAttackMax + (nFixValue + pkCommander.mAttackGrowth * nCoefficient) * nLv);
                for (int i = 0; i < pkCommander.mUpGradeLv; ++i)
                {
                    pkCommander.mAttack += (uint)pkComUpGradeField.mUpGradeDataList[i].mAttack;
                }
                break;
            case (int)CommanderAttrID.ATTRID_DEFENCE:
                nCoefficient = GameConfigField.GetValue(GameConfigKeys.DefenceCoefficient);
                nFixValue = GameConfigField.GetValue(GameConfigKeys.DefencefixupValue);
                pkCommander.mDefGrowth = (byte)kCommanderField.mMaxDefenceGrowth;
                pkCommander.mDefence = (uint)(kCommanderField.mDefMax + (nFixValue + pkCommander.mDefGrowth * nCoefficient) * nLv);
                for (int i = 0; i < pkCommander.mUpGradeLv; ++i)
                {
                    pkCommander.mDefence += (uint)pkComUpGradeField.mUpGradeDataList[i].mDefence;
                }
                break;
            case (int)CommanderAttrID.ATTRID_SHIELD:
                nCoefficient = GameConfigField.GetValue(GameConfigKeys.ShieldCoefficient);
                nFixValue = GameConfigField.GetValue(GameConfigKeys.ShieldfixupValue);
                pkCommander.mShieldGrowth = (byte)kCommanderField.mMaxShieldGrowth;
                pkCommander.mShield = (uint)(kCommanderField.mShieldMax + (nFixValue + pkCommander.mShieldGrowth * nCoefficient) * nLv);
                for (int i = 0; i < pkCommander.mUpGradeLv; ++i)
                {
                    pkCommander.mShield += (uint)pkComUpGradeField.mUpGradeDataList[i].mShield;
                }
                break;
            case (int)CommanderAttrID.ATTRID_COMMAND:
                nCoefficient = GameConfigField.GetValue(GameConfigKeys.CommandCoefficient);
                nFixValue = GameConfigField.GetValue(GameConfigKeys.CommandfixupValue);
                pkCommander.mCommandGrowth = (byte)kCommanderField.mMaxCommandGrowth;
                pkCommander.mCommand = (uint)(kCommanderField.mCommandMax + (nFixValue + pkCommander.mCommandGrowth * nCoefficient) * nLv);
                for (int i = 0; i < pkCommander.mUpGradeLv; ++i)
                {
                    pkCommander.mCommand += (uint)pkComUpGradeField.mUpGradeDataList[i].mCommand;
                }
                break;
            default:
                break;
        }
        // The first growth item ID is kept, while the count adds up across all attributes;
        // DelCommander refunds the count as that single item.
        if(0 == pkCommander.mGrowFullItemID)
        {
            pkCommander.mGrowFullItemID = (ushort)nItemID;
        }
        pkCommander.mGrowFUllItemCnt += (ushort)nItemNum;
        CommonTip.PushMsg(string.Format(StrDicField.GetStr(STRDIC_TYPE.CommanderGrowLvUpSucc), strAttrName));
        return true;
    }
    public static bool CheckCommanderIsFullGrow(long uGUID)
    {
        CommanderArchive pkCommander = GetCommanderByGUID(uGUID);
        if (null == pkCommander)
        {
            return false;
        }
        CommanderField kCommanderField = Table<CommanderField>.GetField(pkCommander.muCommanderType);
        if (null == kCommanderField)
        {
            return false;
        }
        // Full growth means all four growth values equal the table maximums that CommanderGrowLvup
        // sets.
        if (pkCommander.mAttackGrowth != kCommanderField.mMaxAttactGrowth ||
            pkCommander.mDefGrowth != kCommanderField.mMaxDefenceGrowth ||
            pkCommander.mShieldGrowth != kCommanderField.mMaxShieldGrowth ||
            pkCommander.mCommandGrowth != kCommanderField.mMaxCommandGrowth)
        {
            return false;
        }
        return true;
    }

    public static bool CheckCommanderLv(uint uLv)
    {
        // True when any owned commander has reached at least uLv.
        foreach (var item in Player.Commander)
        {
            if (item.Value.muLevel >= uLv)
            {
                return true;
            }
        }
        return false;
    }
}
