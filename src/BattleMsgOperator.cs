/*
 * Runs the end-of-battle bookkeeping and the ordering and entry-timing rules used during a battle.
 * After a battle, win-only hooks charge stamina and fire a kill event (CountPhy), grant star-event
 * rewards scaled by a system rate (StarRsHandle), and roll per-troop losses (CalcLoss).
 * CountBattleResult decides the outcome by comparing occupied slots with the lost lists. Entry
 * checks treat each unit as one bit in a uint mask, and read the dependency masks and delays from
 * the deploy table reached through MapDeployField, then MonsterTeamField, then DeployField. The
 * comparers order skill releases and effects by time.
 */
using UnityEngine;

public class BattleMsgOperator
{
    public void HandleBattleResult(bool[] enemyDieFlag, BattleBalance mBalance)
    {
        // Reads the valuation and player data from the current battle manager and hands both back
        // to it to apply the awards.
        BG_BattleManager curBattleManager = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        curBattleManager.CalAwardAddToPlayer(curBattleManager.Valuate, curBattleManager.PlayerData);
    }

    /// <summary>
    /// Only a win costs stamina, using the table cost for deployID taken at clientTime, and counts
    /// as one monster kill for that deploy.
    /// </summary>
    public void CountPhy(bool win, uint deployID, uint clientTime)
    {
        if (win)
        {
            BattleCostField costData = Table<BattleCostField>.GetField(deployID);
            PhysicalInterface.ReducePhyAtTime((int)costData.CostPhysics, clientTime);

            Player.PlayerEvent(PLAYER_EVENT.EVENT_KILLMONSTER, 1, (int)deployID, 1);
        }
    }

    public void StarRsHandle(bool win, uint deployID, uint clientTime)
    {
        if (!win)
        {
            return;
        }

        // uint.MaxValue marks that no star event is pending.
        uint eventID = Player.TempData.mStarRsEventID;

        if (eventID == uint.MaxValue)
        {
            return;
        }

        StarRsEventField evtBase = Table<StarRsEventField>.GetField(eventID);

        if (evtBase.mEventType != StarRsEventType.STAR_RSEVT_PLAYER)
        {
            return;
        }

        uint awardPoolID = uint.MaxValue;
        uint playerLv = Player.PlayerBase.muLevel;

        // Brackets are taken in list order, and the first whose mMaxLevel is above the player
        // level wins. For example, at level 25 with brackets of 20 and 40, the second bracket's
        // pool is used.
        foreach (StarRsPlayerEventParam eventBase in evtBase.mPlayerAwardList)
        {
            if (playerLv < eventBase.mMaxLevel)
            {
                awardPoolID = eventBase.mAwardPoolID;
                break;
            }
        }

        // A pool ID of 0 or uint.MaxValue means no reward applies.
        if (awardPoolID == uint.MaxValue || awardPoolID == 0)
        {
            return;
        }

        uint rate = BattleManager.SystemParamRate;
        CostAndGetTipDataList awardDataList = new CostAndGetTipDataList();
        awardDataList.Clear();

        AwardPoolField poolBase = Table<AwardPoolField>.GetField(awardPoolID);

        // Every entry in the pool is granted in turn; no random pick happens here.
        foreach (AwardPoolRand awardRand in poolBase.mAwardIDs)
        {
            AwardInfoField award = Table<AwardInfoField>.GetField(awardRand.mAwardID);

            switch ((AwardInfoField.AwardType)award.miAwardType)
            {
                case AwardInfoField.AwardType.eMoney:
                    // The amount is scaled by rate as a percentage. For example, miNum 50 with
                    // rate 120 gives 60.
                    uint moneyValue = (uint)Mathf.FloorToInt(award.miNum * rate / 100);

                    Player.PlayerBase.AddCurrency((CurrencyType)award.miType, moneyValue);
                    awardDataList.AddMoney((CurrencyType)award.miType, moneyValue);
                    break;

                case AwardInfoField.AwardType.eEquip:
                    uint equipID = (uint)award.miType;
                    EquipArchive equip = ItemOperate.AddNewEquip(equipID);

                    // Equipment goes into the tip only when it was actually created.
                    if (equip != null)
                    {
                        awardDataList.AddEquip((int)equipID, 1);
                    }
                    break;

                case AwardInfoField.AwardType.eItem:
                    uint itemID = (uint)award.miType;
                    uint itemCount = (uint)Mathf.FloorToInt(award.miNum * rate / 100);

                    if (ItemOperate.AddNewItem(itemID, itemCount))
                    {
                        awardDataList.AddItem((int)itemID, itemCount);
                    }
                    break;
            }
        }

        // The tip is pushed even if no award was added.
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_StarRs, awardDataList);
    }

    /// <summary>
    /// Comparison&lt;SkillRelease&gt; sorting by ascending mTime; null sorts before non-null and
    /// equal times return 0.
    /// </summary>
    public int SortSkillRelease(SkillRelease a, SkillRelease b)
    {
        int tmp = 0;

        if (a == null && b == null)
        {
            return 0;
        }
        else if (a != null && b == null)
        {
            return 1;
        }
        else if (a == null && b != null)
        {
            return -1;
        }

        if (a.mTime > b.mTime)
        {
            tmp = 1;
        }
        else if (a.mTime < b.mTime)
        {
            tmp = -1;
        }

        return tmp;
    }

    /// <summary>
    /// Same ordering as SortSkillRelease, applied to SkillEffect.
    /// </summary>
    public int SortSkillEffect(SkillEffect a, SkillEffect b)
    {
        int tmp = 0;

        if (a == null && b == null)
        {
            return 0;
        }
        else if (a != null && b == null)
        {
            return 1;
        }
        else if (a == null && b != null)
        {
            return -1;
        }

        if (a.mTime > b.mTime)
        {
            tmp = 1;
        }
        else if (a.mTime < b.mTime)
        {
            tmp = -1;
        }

        return tmp;
    }

    //检查是否所有目标都通过
    public bool IsAllShipEntered(uint enterFlag)
    {
        //全1
        uint allEnter = 255;

        // True only when all of the low eight bits are set. For example, 0x1FF gives true and 0x7F
        // gives false.
        if ((enterFlag & allEnter) == allEnter)
        {
            return true;
        }

        return false;
    }

    public bool IsTargetCanEnter(int index, uint enterFlag, int mDeployID)
    {
        MapDeployField deployField = Table<MapDeployField>.GetField(mDeployID);
        MonsterTeamField team = Table<MonsterTeamField>.GetField(deployField.MonsterTeamID);
        DeployField tmpDepoly = Table<DeployField>.GetField(team.LineUpID);

        // mDepend[index] holds the bits of the units that must already have entered. A mask of 0
        // is always satisfied. With a mask of 0b101, a flag of 0b111 passes and 0b011 fails.
        uint tmpD = tmpDepoly.mDepend[index];

        if ((tmpD & enterFlag) == tmpD)  //首先所依赖的单位要先到
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the latest time among the target's dependencies, each taken as that unit's time plus
    /// its mDependTime delay. It returns 0 when no valid dependency exists. For example, times [10,
    /// invalid, 30] with mask 0b101 and delays [5, x, 2] give max(15, 32) = 32.
    /// </summary>
    private uint CalEnterTime(uint[] timeList, int tarIdx, int mDeployID)
    {
        MapDeployField deployField = Table<MapDeployField>.GetField(mDeployID);
        MonsterTeamField team = Table<MonsterTeamField>.GetField(deployField.MonsterTeamID);
        DeployField tmpDepoly = Table<DeployField>.GetField(team.LineUpID);

        uint target = 0;

        for (int ii = 0; ii < timeList.Length; ii++)
        {
            if (Validatable.IsValid(timeList[ii]) && ((tmpDepoly.mDepend[tarIdx] & (((uint)(1)) << ii)) > 0) && (target < (timeList[ii] + tmpDepoly.mDependTime[ii])))
            {
                target = timeList[ii] + tmpDepoly.mDependTime[ii];
            }
        }

        return target;
    }

    public bool CountBattleResult(BattleBody mBody, BattleLost mLost)
    {
        bool bReturn = true;

        bool allShipLost = false;

        bool allMonsterLost = false;

        // Indices below MAX_PLAYER_FIGHTING_NUM are player slots and the rest are enemy slots.
        // Enemy IDs are read with i modulo MAX, but enemy lost entries are matched against the
        // full i.
        for (int i = 0; i < BattleBody.MAX_PLAYER_FIGHTING_NUM * 2; i++)
        {
            if (i < BattleBody.MAX_PLAYER_FIGHTING_NUM)
            {
                //玩家队
                if (mBody.mTeamDataID[i] > 0 && Validatable.IsValid(mBody.mTeamDataID[i]))
                {
                    bool Find = false;
                    for (int j = 0; j < mLost.TeamLost.Count; j++)
                    {
                        if (mLost.TeamLost[j].mShipPos == i)
                        {
                            Find = true;
                            break;
                        }
                    }
                    // bReturn is always true here, so an occupied player slot missing from
                    // TeamLost sets allShipLost.
                    if (!Find) allShipLost |= bReturn;
                }
            }
            else
            {
                //怪物队
                if (mBody.mEnemyDataID[i % BattleBody.MAX_PLAYER_FIGHTING_NUM] > 0 && Validatable.IsValid(mBody.mEnemyDataID[i % BattleBody.MAX_PLAYER_FIGHTING_NUM]))
                {
                    bool Find = false;
                    for (int j= 0;  j < mLost.EnemyLost.Count; j++)
                    {
                        if (mLost.EnemyLost[j].mShipPos == i)
                        {
                            Find = true;
                            break;
                        }
                    }
                    // Likewise, an occupied enemy slot missing from EnemyLost sets allMonsterLost.
                    if (!Find) allMonsterLost |= bReturn;
                }
            }
        }

        bool result = false;
         // The result is true only when no occupied enemy slot was left out of EnemyLost and at
         // least one occupied player slot was left out of TeamLost.
         if(allMonsterLost)
           result = false;
        else if(!allShipLost) 
            result = false;
        else 
            result=true;

        return result;
    }

    //计算损失(结算用)
    public void CalcLoss(BG_BattleValuate valuate, BattleLost mLost, bool[] enemyDieFlag)
    {
        //只需计算本方的损失
        int playerIdx = 0;
        // Index 0 is the local player's stat entry.
        BG_BattleStat destStat = valuate.mStat[playerIdx];
        BG_BattleLossList lossList = destStat.m_lossList;


        foreach (BG_BattleLoss tmpLoss in lossList)
        {
            int tmpAmount = tmpLoss.m_LossCount;

            // Entries with a count of zero or less are skipped.
            if (tmpAmount <= 0)
            {
                continue;
            }

            BG_BattleLoss.BattleLossType lossTp = (BG_BattleLoss.BattleLossType)tmpLoss.m_Type;

            //只处理兵种的损失
            switch (lossTp)
            {
                case BG_BattleLoss.BattleLossType.eLOSS_SHIP:
                    break;

                case BG_BattleLoss.BattleLossType.eLOSS_TROOPS:

                    //这个放在结算里数值计算的时候处理比较恰当
                    for (int ii = 0; ii < tmpAmount; ii++)
                    {
                        // Each lost unit gets its own roll.
                        ChildShipField tmpField = Table<ChildShipField>.GetField(tmpLoss.m_LossID);
                        int iOdds = tmpField.mLostRate;

                        // The troop is deducted when mLostRate is below the roll from GetRand(0,
                        // 1000). For example, a rate of 300 against a roll of 500 deducts one.
                        if (iOdds < BG_BattleRand.Instance.GetRand(0, 1000))
                        {
                            // One troop at a time is deducted, keyed by m_LossID.
                            TroopInterface.DecreaseTroop(tmpLoss.m_LossID, 1);
                        }
                    }
                break;

                //其它类型不用处理
                default:
                    break;
            }
        }
    }
}
