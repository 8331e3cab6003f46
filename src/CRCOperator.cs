/*
 * Builds a 32-bit checksum of player state for one game logic action and sends it in a CGCRC
 * message. Each Get...CRC helper reads fields of Player.PlayerBase, Player.Troops or
 * Player.Commander and adds them into a uint. GetCRC picks which helpers to call from the action
 * ID and sums their results with two terms that are included for every action. SendMsg computes
 * the value at call time, so it reflects whatever the player state holds at that moment. Sums are
 * unsigned and, in an unchecked context, wrap modulo 2^32 instead of throwing.
 */
using UnityEngine;

public class CRCOperator
{
    /// <summary>
    /// Adds the counts of currency types 0 through 3 inclusive, so counts 10, 20, 0 and 5 give 35.
    /// </summary>
    public static uint GetCurrencyCRC()
    {
        uint result = 0;
        for (int currencyId = 0; currencyId <= 3; currencyId++)
        {
            result += Player.PlayerBase.GetCurrencyCount((CurrencyType)currencyId);
        }

        return result;
    }

    public static uint GetBagCRC()
    {
        uint result = 0;

        return result;
    }
    
    /// <summary>
    /// Takes the player value stored under MD_RANDOM_SEED_USE_TIME and casts it to uint. GetCRC
    /// includes this term for every ID.
    /// </summary>
    public static uint GetRandomIndexCRC()
    {
        uint result = (uint)(Player.PlayerBase.GetPlayerMD(GameMD.MD_RANDOM_SEED_USE_TIME));

        return result;
    }
    
    /// <summary>
    /// Level plus experience, so level 5 with 120 exp yields 125.
    /// </summary>
    public static uint GetExpCRC()
    {
        uint result = Player.PlayerBase.muLevel;
        result += Player.PlayerBase.muExp;

        return result;
    }
    
    public static uint GetPhysicalCRC()
    {
        uint result = Player.PlayerBase.muPhysical;

        return result;
    }
    
    /// <summary>
    /// Sum of the transmit count and the transmit time, added as one term.
    /// </summary>
    public static uint GetTransmitCRC()
    {
        uint result = Player.PlayerBase.mTransmitCount + Player.PlayerBase.mTransmitTime;

        return result;
    }
    
    public static uint GetCommanderExp()
    {
        return Player.PlayerBase.mCommanderExp;
    }
    
    /// <summary>
    /// Adds the type and count of every troop entry, so an empty collection gives 0. Because only a
    /// sum is kept, the order of entries does not change the result.
    /// </summary>
    public static uint GetTroopsCRC()
    {
        uint result = 0;
        foreach(var i in Player.Troops)
        {
            result += i.muTroopsType;
            result += i.muTroopsNum;
        }

        return result;
    }
    
    public static uint GetPhysicalByStorageCRC()
    {
        return Player.PlayerBase.muStoragePhysicalCount;
    }
    
    public static uint GetEndlessMoneyCRC()
    {
        return Player.PlayerBase.muEndlessMoney;
    }
    
    public static uint GetFriendMoneyCRC()
    {
        return Player.PlayerBase.muFriendMoney;
    }

    public static uint GetGamblingMoneyCRC()
    {
        // Adds the two gambling money fields into one term.
        return Player.PlayerBase.muGamblingMoeny1 + Player.PlayerBase.muGamblingMoney2;
    }

    /// <summary>
    /// Keeps only the low 32 bits of each commander GUID value, so a GUID of 0x100000005
    /// contributes 5. With no commanders the result is 0.
    /// </summary>
    public static uint GetCommanderCRC()
    {
        uint result = 0;

        foreach(var i in Player.Commander.Values)
        {
            result += (uint)(i.muCommanderGUID.Value & 0xFFFFFFFF);
        }

        return result;
    }

    public static uint GetTalentCRC()
    {
        // Delegates to the talent archive's own GetCrc, so this class adds nothing on top of that
        // value.
        return Player.PlayerBase.mTalentArchive.GetCrc();
    }

    /// <summary>
    /// Adds counts of currency types 7 through 16, since the loop stops before 17. This range is
    /// separate from the 0–3 set summed by GetCurrencyCRC.
    /// </summary>
    public static uint GetUseItemCRC()
    {
        uint result = 0;
        for (int currencyId = 7; currencyId < 17; currencyId++)
        {
            result += Player.PlayerBase.GetCurrencyCount((CurrencyType)currencyId);
        }
        return result;
    }
    
    /// <summary>
    /// Sums the first three entries of m_AlliancePropExp, so the collection must hold at least
    /// three entries.
    /// </summary>
    public static uint GetAlliancePropCRC()
    {
        uint result = 0;

        for (int i = 0; i < 3; i++)
        {
            result += Player.PlayerBase.m_AlliancePropExp[i];
        }

        return result;
    }

    /// <summary>
    /// Sums the first three entries of mTopLv, so the collection must hold at least three.
    /// </summary>
    public static uint GetTopLevelCRC()
    {
        uint result = 0;

        for (int i = 0; i < 3; i++)
        {
            result += Player.PlayerBase.mTopLv[i];
        }

        return result;
    }

    /// <summary>
    /// Reads the mRandSeeds entry at index 10 and casts it to uint. GetCRC stores it in UseItemCRC
    /// for LOGIC_EVERYDAYLOGGERY.
    /// </summary>
    public static uint GetEveryDayLotteryCRC()
    {
        uint result = (uint)Player.PlayerBase.mRandSeeds[10u];

        return result;
    }

    /// <summary>
    /// Every result starts from the currency term and the random-index term. Each case fills in
    /// only the extra terms it needs and leaves the rest at 0. IDs with no case, or whose case only
    /// breaks, get just those two terms. Example: LOGIC_PHYSICAL_BUY with a currency sum of 100, a
    /// random-index value of 7 and physical 30 gives 137.
    /// </summary>
    public static uint GetCRC(GAME_LOGIC_ID ID)
    {
        uint CurrencyCRC = GetCurrencyCRC();
        uint BagCRC = 0;
        uint ExpCRC = 0;
        uint RandomIndexCRC = GetRandomIndexCRC();
        uint PhysicalCRC = 0;
        uint TransmitCRC = 0;
        uint TroopsCRC = 0;
        uint WaferCRC = 0;
        uint ArenaScoreCRC = 0;
        uint PhysicalByStorageCRC = 0;
        uint EndlessMoneyCRC = 0;
        uint GamblingMoneyCRC = 0;
        uint CommanderCRC = 0;
        uint TalentCRC = 0;
        uint UseItemCRC = 0;
        
        // Labels that share a body are stacked together. Because the final value is a plain sum,
        // which variable a value is stored in does not change the total; only whether it is added
        // at all matters.
        switch(ID)
        {
            case GAME_LOGIC_ID.LOGIC_STARRS_INIT://星星之火
            case GAME_LOGIC_ID.LOGIC_SEALFUBEN_BUYDIE://购买封妖副本resetDie
                break;
            case GAME_LOGIC_ID.LOGIC_STARRS_RSING://星星之火登录添加物品
            case GAME_LOGIC_ID.LOGIC_MAIL_TAKE://邮件取物品
                BagCRC = GetBagCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_TECH_OPEN_CONFIRM:// 科技点击探索
            case GAME_LOGIC_ID.LOGIC_TECH_LVUP_CONFIRM:
            case GAME_LOGIC_ID.LOGIC_TECH_CANCELPRODUCE:
            case GAME_LOGIC_ID.LOGIC_VITALITY_AWARD:
            case GAME_LOGIC_ID.LOGIC_VIPDAYAWARD:
            case GAME_LOGIC_ID.LOGIC_PVPDEFEND_RANKAWARD:
            case GAME_LOGIC_ID.LOGIC_ALLIANCEFUBEN_BOX:
            case GAME_LOGIC_ID.LOGIC_ALLIANCEFUBEN_TOP:
            case GAME_LOGIC_ID.LOGIC_ENTERSEALFUBEN:
            case GAME_LOGIC_ID.LOGIC_TECH_QUICKUP:
                BagCRC = GetBagCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_MAGICADD_TECHLVUP:// 超级系统
            case GAME_LOGIC_ID.LOGIC_MAGICADD_EQUIPADD:
            case GAME_LOGIC_ID.LOGIC_WORLDBOSS_REAWRD:
            case GAME_LOGIC_ID.LOGIC_TECH_SPEEDUP:
            case GAME_LOGIC_ID.LOGIC_FUBEN_STARFULL_AWARD:
            case GAME_LOGIC_ID.LOGIC_CREATE_ALLIANCE:
            case GAME_LOGIC_ID.LOGIC_GET_FRIEND_PHYSICAL:// 领取好友体力
            case GAME_LOGIC_ID.LOGIC_DONATION_ALLIANCE:
            case GAME_LOGIC_ID.LOGIC_FUBENWIPE_CLEARCOOL:
            case GAME_LOGIC_ID.LOGIC_MAGICADD_TECH_LVDOWN:
            case GAME_LOGIC_ID.LOGIC_ALLIANCEBATTLE:
            case GAME_LOGIC_ID.LOGIC_FUBENWIPERESET:
            case GAME_LOGIC_ID.LOGIC_GROWUPFUND:
            case GAME_LOGIC_ID.LOGIC_PVPDEFEND_BOXAWARD:
            case GAME_LOGIC_ID.LOGIC_ALLIANCE_DAILYGIFT:
            case GAME_LOGIC_ID.LOGIC_PVPWORLDCUP_REFRESHSHOP:
            case GAME_LOGIC_ID.LOGIC_PVPWORLDCUP_BUYSHIP:
            case GAME_LOGIC_ID.LOGIC_WORLDCUP_BUYBATCOUNT:
            case GAME_LOGIC_ID.LOGIC_ALLIANCE_GROUP_MAIL:
            case GAME_LOGIC_ID.LOGIC_DAY_ENERGY:
            case GAME_LOGIC_ID.LOGIC_DES_BUILD:
            case GAME_LOGIC_ID.LOGIC_BUILDLVUPANDSPEED:
            case GAME_LOGIC_ID.LOGIC_HOME_BUILD:
            case GAME_LOGIC_ID.LOGIC_HOME_AIRPLANE:
            case GAME_LOGIC_ID.LOGIC_HOME_CURR:
            case GAME_LOGIC_ID.LOGIC_HOME_BLACKMARREF:
            case GAME_LOGIC_ID.LOGIC_HOME_GATHERRES:
            case GAME_LOGIC_ID.LOGIC_GEM_COMPOSE:
            case GAME_LOGIC_ID.LOGIC_GEM_REMOVE:
            case GAME_LOGIC_ID.LOGIC_ACHIEVEMENT:
            case GAME_LOGIC_ID.LOGIC_VOLUME_DESTORY_EQUIP:
            case GAME_LOGIC_ID.LOGIC_TROOP_STRENGTHEN:
            case GAME_LOGIC_ID.LOGIC_MISSION:
                break;
            case GAME_LOGIC_ID.LOGIC_HOME_MAKE_TROOP:
            case GAME_LOGIC_ID.LOGIC_HOME_GATHER_TROOP:
            case GAME_LOGIC_ID.LOGIC_HOME_SPEEDUP_TROOP:
                TroopsCRC = GetTroopsCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_GAMBLING_CLEARALL:
                GamblingMoneyCRC = GetGamblingMoneyCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_GAMBLING_COMBIN:
            case GAME_LOGIC_ID.LOGIC_GAMBLING_TAKE:
                GamblingMoneyCRC = GetGamblingMoneyCRC();
                BagCRC = GetBagCRC();
                TroopsCRC = GetTroopsCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_TIMESHOP:// 点将台购买
            case GAME_LOGIC_ID.LOGIC_HOME_BOX: //基地免费宝箱
            case GAME_LOGIC_ID.LOGIC_HOME_BLACKMAR:
            case GAME_LOGIC_ID.LOGIC_GEM_REPLACE:
            case GAME_LOGIC_ID.LOGIC_RECHARGE:
                BagCRC = GetBagCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_ENDLESSAWARD:
                BagCRC = GetBagCRC();
                EndlessMoneyCRC = GetEndlessMoneyCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_BATTLE_CREATEITEM:// 副本获得经验
                BagCRC = GetBagCRC();
                ExpCRC = GetExpCRC();
                TroopsCRC = GetTroopsCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_FUBENWIPE_START:// 副本扫荡
                BagCRC = GetBagCRC();
                PhysicalCRC = GetPhysicalCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_MONEYSHOP_TOKEN: //兑换装备
                break;
            case GAME_LOGIC_ID.LOGIC_PHYSICAL_BUY: //购买体力
                PhysicalCRC = GetPhysicalCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_COMMANDER:
                break;
            case GAME_LOGIC_ID.LOGIC_COMMANDER_FLUSH:// 统率之瞳
            case GAME_LOGIC_ID.LOGIC_COMMANDER_EYE:
            case GAME_LOGIC_ID.LOGIC_COMMANDER_SPELL:
                break;
            case GAME_LOGIC_ID.LOGIC_COMMANDER_COMPOSE:
                break;
            case GAME_LOGIC_ID.LOGIC_ARENACOUNT:
                break;
            case GAME_LOGIC_ID.LOGIC_SELL_ITEM:
            case GAME_LOGIC_ID.LOGIC_EQUIP_GRADE:
                // The wafer value is read straight from PlayerBase rather than through a helper.
                WaferCRC = Player.PlayerBase.mWafer;
                break;
            case GAME_LOGIC_ID.LOGIC_LOTTER://抽奖
            case GAME_LOGIC_ID.LOGIC_SHOP://指挥官商店
                BagCRC = GetBagCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_EQUIP_SKILL_FRESH:
            case GAME_LOGIC_ID.LOGIC_EQUIP_SKILL_COPY:
            case GAME_LOGIC_ID.LOGIC_EXCHANGEEQUIP:
                break;
            case GAME_LOGIC_ID.LOGIC_SHARE:
                break;
            case GAME_LOGIC_ID.LOGIC_COMMANDEREEXP:
                ExpCRC = GetExpCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_NEWSERVERAWARD:
            case GAME_LOGIC_ID.LOGIC_WORLDCUP_AWARD:
            case GAME_LOGIC_ID.LOGIC_TOPUP_AWARD:
            case GAME_LOGIC_ID.LOGIC_COMMANDERUPGRADE:
                BagCRC = GetBagCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_FUBEN_BUFF:
                break;
            case GAME_LOGIC_ID.LOGIC_TRANSMIT:
                TransmitCRC = GetTransmitCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_COMMANDER_LVUP:
                // Stores commander experience alone in ExpCRC, in place of the level-plus-exp
                // value used by other cases.
                ExpCRC = GetCommanderExp();
                break;
            case GAME_LOGIC_ID.LOGIC_DISMISS_TROOPS:
                TroopsCRC = GetTroopsCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_DAILYSIGN:
                break;
            case GAME_LOGIC_ID.LOGIC_WORLDCUP_GROUP:
            case GAME_LOGIC_ID.LOGIC_ARENA_REWARD:
            case GAME_LOGIC_ID.LOGIC_ARENA_RANK_REWARD:
                // The arena score is read directly and shared by all three arena and world-cup
                // reward IDs.
                ArenaScoreCRC = Player.PlayerBase.mArenaScore;
                break;
            case GAME_LOGIC_ID.LOGIC_STORAGE_PHYSICAL:
                // Both the stored-physical count and the current physical value are included, so a
                // change to either shifts the checksum.
                PhysicalByStorageCRC = GetPhysicalByStorageCRC();
                PhysicalCRC = GetPhysicalCRC();
                break;
             case GAME_LOGIC_ID.LOGIC_ACTIVITY_AWARD:
             case GAME_LOGIC_ID.LOGIC_LVUPAWARD:
                BagCRC = GetBagCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_ACTIVITY_AWARD_PHY:
                BagCRC = GetBagCRC();
                PhysicalCRC = GetPhysicalCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_USEITEM:
                // 处理所有道具使用增加的
                BagCRC = GetBagCRC();
                // This is the widest case. ExpCRC collects player level plus exp and then
                // commander exp, alongside physical, transmit, commander GUIDs, talent and
                // currency types 7–16.
                ExpCRC = GetExpCRC();
                PhysicalCRC = GetPhysicalCRC();
                ExpCRC += GetCommanderExp();// 道具加的两种经验
                TransmitCRC = GetTransmitCRC();
                CommanderCRC = GetCommanderCRC();
                TalentCRC = GetTalentCRC();
                UseItemCRC = GetUseItemCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_BATTLE_CRC:
                // Same as the item-use set without transmit, commander, talent or item-currency
                // terms: bag, both experience values and physical.
                BagCRC = GetBagCRC();
                ExpCRC = GetExpCRC();
                PhysicalCRC = GetPhysicalCRC();
                ExpCRC += GetCommanderExp();
                break;
            case GAME_LOGIC_ID.LOGIC_ALLIANCE_PROP:
                ExpCRC = GetAlliancePropCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_HANG:
                ExpCRC = GetExpCRC();
                ExpCRC += GetCommanderExp();
                BagCRC = GetBagCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_TOP_LEVEL:
                ExpCRC = GetExpCRC();
                ExpCRC += GetTopLevelCRC();
                BagCRC = GetBagCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_EVERYDAYLOGGERY:
                ExpCRC = GetBagCRC();
                UseItemCRC = GetEveryDayLotteryCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_EDL_POINTREWARD:
                BagCRC = GetBagCRC();
                TroopsCRC = GetTroopsCRC();
                break;
            case GAME_LOGIC_ID.LOGIC_EDL_RANKREWARD:
                BagCRC = GetBagCRC();
                break;
        }
        
        // Adds the fifteen terms with uint arithmetic, so in an unchecked context the sum wraps on
        // overflow; for example 4294967295 + 2 gives 1.
        uint result = CurrencyCRC + BagCRC + ExpCRC + RandomIndexCRC + PhysicalCRC + TransmitCRC + TroopsCRC + WaferCRC + ArenaScoreCRC + PhysicalByStorageCRC + EndlessMoneyCRC + CommanderCRC + TalentCRC + UseItemCRC + GamblingMoneyCRC;

        return result;
    }

    public static void SendMsg(GAME_LOGIC_ID ID)
    {
        // The checksum is computed inside the message initializer and the ID is narrowed to ushort
        // for GameID, so the value reflects player state at the moment of this call.
        Player.SendMessage(new CGCRC()
        {
            GameID = (ushort)ID,
            CRCValue = GetCRC(ID)
        });
    }
}
