/// <summary>
/// Defines a fixed table of public static MDInfo entries, each built once from three integer
/// constructor arguments when the class is first used. Entries are listed in ascending order of
/// their first argument, which runs from 0 to 104 with 54 never used, and entries sharing a first
/// argument are listed in ascending order of the second. Take an entry's span to run from its
/// second argument up to the second plus the third. Then spans that share a first argument never
/// overlap and never end past 32. A new entry keeps that layout only if it fits a free span of an
/// existing group or takes a first argument of its own.
/// </summary>
public class GameMD
{
    /// <summary>
    /// Group 0 is packed end to end: spans 0 to 14 and 14 to 28, then four one-wide spans at 28,
    /// 29, 30 and 31, so 14 + 14 + 1 + 1 + 1 + 1 = 32 and no room is left.
    /// </summary>
    public static MDInfo MD_ARENA_RESETDAY = new MDInfo(0, 0, 14);
    public static MDInfo MD_ARENA_REWARD_DAY = new MDInfo(0, 14, 14);
    public static MDInfo MD_ARENA_REWARD = new MDInfo(0, 28, 1);
    public static MDInfo MD_ACCOUNT = new MDInfo(0, 29, 1);
    public static MDInfo MD_GROWUPFUND_9 = new MDInfo(0, 30, 1);
    public static MDInfo MD_GROWUPFUND_10 = new MDInfo(0, 31, 1);
    /// <summary>
    /// Group 1 splits as 14 + 10 + 8 = 32, starting at 0, 14 and 24.
    /// </summary>
    public static MDInfo MD_MONEYSHOP_UPDATE_MD = new MDInfo(1, 0, 14);
    public static MDInfo MD_ARENA_MAX_BUY_COUNT = new MDInfo(1, 14, 10);
    public static MDInfo MD_MONEYSHOP_TOKEN_1_TIME = new MDInfo(1, 24, 8);
    /// <summary>
    /// A second argument of 0 with a third of 32 claims a whole group, so no other entry can share
    /// groups such as 2, 4, 5, 6 and 7.
    /// </summary>
    public static MDInfo MD_MONEYSHOP_TOKEN_1_INDEX = new MDInfo(2, 0, 32);
    /// <summary>
    /// Group 3 chains seven spans whose starts 0, 8, 14, 22, 26, 30 and 31 each equal the previous
    /// start plus its width, ending exactly at 32.
    /// </summary>
    public static MDInfo MD_MONEYSHOP_TOKEN_1_DAYS = new MDInfo(3, 0, 8);
    public static MDInfo MD_ARENA_COUNT = new MDInfo(3, 8, 6);
    public static MDInfo MD_RECHARGE_TABID = new MDInfo(3, 14, 8);
    public static MDInfo MD_MISSIONPOIN_MAIN_COUNT = new MDInfo(3, 22, 4);
    public static MDInfo MD_MISSIONPOIN_LOOP_COUNT = new MDInfo(3, 26, 4);
    public static MDInfo MD_MONTHSCARD_DATAUPDATE = new MDInfo(3, 30, 1);
    public static MDInfo MD_CUR_STATE = new MDInfo(3, 31, 1);
    public static MDInfo MD_MONEYSHOP_SALESTATE_1 = new MDInfo(4, 0, 32);
    public static MDInfo MD_MONEYSHOP_SALESTATE_2 = new MDInfo(5, 0, 32);
    public static MDInfo MD_PAYMENT_ORDER = new MDInfo(6, 0, 32);
    public static MDInfo MD_PAYMENT_PRODUCT_ID = new MDInfo(7, 0, 32);
    /// <summary>
    /// Group 8 adds up as 14 + 5 + 1 + 1 + 4 + 1 + 3 + 3 = 32; its last two 3-wide spans belong to
    /// the MD_MONEY_SHOP_PRODUCTn_STAT series, whose other members sit in groups 74 and 81.
    /// </summary>
    public static MDInfo MD_VIP_DATE = new MDInfo(8, 0, 14);
    public static MDInfo MD_VIP_LEVEL = new MDInfo(8, 14, 5);
    public static MDInfo MD_VIP_REWARD = new MDInfo(8, 19, 1);
    public static MDInfo MD_SHARE_FIRST_AWARD = new MDInfo(8, 20, 1);
    public static MDInfo MD_BLACKMARKET_COUNT = new MDInfo(8, 21, 4);
    public static MDInfo MD_WORLDBOSS_GETAWARDFLAG = new MDInfo(8, 25, 1);
    public static MDInfo MD_MONEY_SHOP_PRODUCT8_STAT = new MDInfo(8, 26, 3);
    public static MDInfo MD_MONEY_SHOP_PRODUCT9_STAT = new MDInfo(8, 29, 3);
    public static MDInfo MD_SIGNIN_DATE = new MDInfo(9, 0, 14);
    public static MDInfo MD_FIRST_BUY_VERSION = new MDInfo(9, 14, 8);
    public static MDInfo MD_MISSION_MONTH = new MDInfo(9, 22, 8);
    public static MDInfo MD_FORBIDDEN_SPEAKIN = new MDInfo(9, 30, 1);
    public static MDInfo MD_AGAINGET_MISSION = new MDInfo(9, 31, 1);
    public static MDInfo MD_SHARE_EVERY_DAY_AEWRD = new MDInfo(10, 0, 14);
    public static MDInfo MD_ACTIVITY_AWARD_DAY_COUNT = new MDInfo(10, 14, 14);
    public static MDInfo MD_BLACKMARKET_BUILDLV = new MDInfo(10, 28, 4);
    public static MDInfo MD_BLACKMARKET_TIME = new MDInfo(11, 0, 32);
    public static MDInfo MD_BLACKMARKET_BUY = new MDInfo(12, 0, 32);
    public static MDInfo MD_FUBENOUT_TARGETID = new MDInfo(13, 0, 32);
    public static MDInfo MD_RECHARGE_COUNT = new MDInfo(14, 0, 32);
    public static MDInfo MD_FRIEMD_HOME_REFRESH = new MDInfo(15, 0, 32);
    public static MDInfo MD_MISSION_BEGIN = new MDInfo(16, 0, 32);
    public static MDInfo MD_MISSION_BEGIN_1 = new MDInfo(17, 0, 32);
    public static MDInfo MD_MISSION_BEGIN_2 = new MDInfo(18, 0, 32);
    public static MDInfo MD_MISSION_BEGIN_3 = new MDInfo(19, 0, 32);
    public static MDInfo MD_MISSION_BEGIN_4 = new MDInfo(20, 0, 32);
    public static MDInfo MD_MISSION_BEGIN_5 = new MDInfo(21, 0, 32);
    public static MDInfo MD_MISSION_BEGIN_6 = new MDInfo(22, 0, 32);
    public static MDInfo MD_MISSION_BEGIN_7 = new MDInfo(23, 0, 32);
    public static MDInfo MD_MISSION_BEGIN_8 = new MDInfo(24, 0, 32);
    public static MDInfo MD_MISSION_END = new MDInfo(25, 0, 32);
    /// <summary>
    /// Group 26 is split into two halves of 16 at starts 0 and 16, the same even split used by
    /// groups 42, 60, 61, 62, 72, 88, 92 and 101.
    /// </summary>
    public static MDInfo MD_LOOP_MISSION_COUNT = new MDInfo(26, 0, 16);
    public static MDInfo MD_MISSION_WEEK = new MDInfo(26, 16, 16);
    public static MDInfo MD_WORLDBOSS_HISTORY_VALUE_L = new MDInfo(27, 0, 32);
    public static MDInfo MD_WORLDBOSS_HISTORY_VALUE_H = new MDInfo(28, 0, 32);
    /// <summary>
    /// Group 29 runs 0, 1, 2 to 11, 11 to 27, 27, and 28 to 32, so its widths add up as 1 + 1 + 9 +
    /// 16 + 1 + 4 = 32.
    /// </summary>
    public static MDInfo MD_MISSION_STAR_SURVEY = new MDInfo(29, 0, 1);
    public static MDInfo MD_MISSION_SVAE_FORMATION = new MDInfo(29, 1, 1);
    public static MDInfo MD_SAIL_BACK_SPEED = new MDInfo(29, 2, 9);
    public static MDInfo MD_PUSH_TOGGLE = new MDInfo(29, 11, 16);
    public static MDInfo MD_ALN_DAILY_GIFT = new MDInfo(29, 27, 1);
    public static MDInfo MD_CURRENT_TANELT_INDEX = new MDInfo(29, 28, 4);
    public static MDInfo MD_PVPWORLDCUPTROOP_TIME = new MDInfo(30, 0, 32);
    public static MDInfo MD_MISSION_DAY = new MDInfo(31, 0, 32);
    public static MDInfo MD_ACHIEVEMENT1 = new MDInfo(32, 0, 32);
    public static MDInfo MD_ACHIEVEMENT2 = new MDInfo(33, 0, 32);
    public static MDInfo MD_ACHIEVEMENT3 = new MDInfo(34, 0, 32);
    public static MDInfo MD_ACHIEVEMENT4 = new MDInfo(35, 0, 32);
    public static MDInfo MD_ACHIEVEMENT5 = new MDInfo(36, 0, 32);
    public static MDInfo MD_ACHIEVEMENT6 = new MDInfo(37, 0, 32);
    /// <summary>
    /// Group 38 gives 4 positions to the first span and the remaining 28 to
    /// MD_EQUIP_SKILL_NEXT_SKILLID starting at 4, since 4 + 28 = 32.
    /// </summary>
    public static MDInfo MD_EQUIP_SKILL_CHANGE_TIMES = new MDInfo(38, 0, 4);
    public static MDInfo MD_EQUIP_SKILL_NEXT_SKILLID = new MDInfo(38, 4, 28);
    public static MDInfo MD_EQUIP_SKILL_NEXT_TIME = new MDInfo(39, 0, 32);
    public static MDInfo MD_HANG_BEGIN_TIME = new MDInfo(40, 0, 32);
    public static MDInfo MD_HANG_LEFT_TIME = new MDInfo(41, 0, 32);
    public static MDInfo MD_HANG_ITEM_ID = new MDInfo(42, 0, 16);
    public static MDInfo MD_HANG_TOKEN_TYPE = new MDInfo(42, 16, 16);
    public static MDInfo MD_INVITE_NUM = new MDInfo(43, 0, 32);
    public static MDInfo MD_INVITE_LEVELUP = new MDInfo(44, 0, 8);
    public static MDInfo MD_INVITE_COUNT = new MDInfo(44, 8, 8);
    public static MDInfo MD_INVITE_MAX_TOKEN = new MDInfo(44, 16, 16);
    public static MDInfo MD_PAYMENT_PA_DAY = new MDInfo(45, 0, 14);
    public static MDInfo MD_PAYMENT_PA_TIMES = new MDInfo(45, 14, 4);
    public static MDInfo MD_NEWSERVER_AWARD_FLAG = new MDInfo(45, 18, 8);
    public static MDInfo MD_ACHIEVEMENT_INIT = new MDInfo(45, 26, 1);
    public static MDInfo MD_INIT_WORLD_CUP_TECH = new MDInfo(45, 27, 1);
    /// <summary>
    /// The numbered MD_GROWUPFUND entries are scattered, each one wide. Entries 1 to 4 take 28 to
    /// 31 of group 45, 5 and 6 take 30 and 31 of group 59, 7 and 8 take 14 and 15 of group 74 next
    /// to MD_GROWUPFUND_FLAG at 13, and 9 and 10 take 30 and 31 of group 0.
    /// </summary>
    public static MDInfo MD_GROWUPFUND_1 = new MDInfo(45, 28, 1);
    public static MDInfo MD_GROWUPFUND_2 = new MDInfo(45, 29, 1);
    public static MDInfo MD_GROWUPFUND_3 = new MDInfo(45, 30, 1);
    public static MDInfo MD_GROWUPFUND_4 = new MDInfo(45, 31, 1);
    public static MDInfo MD_ENTERALLHOME_GUID_IDX = new MDInfo(46, 0, 32);
    public static MDInfo MD_CMDEXP_SHOP_FRESH_TIME = new MDInfo(47, 0, 32);
    public static MDInfo MD_CMDEXP_SHOP_BUY_FLAG = new MDInfo(48, 0, 32);
    public static MDInfo MD_WORLDBOSS_OVERTIME = new MDInfo(49, 0, 32);
    public static MDInfo MD_WORLDBOSS_TOP = new MDInfo(50, 0, 16);
    public static MDInfo MD_WORLDBOSS_COUNT = new MDInfo(50, 16, 8);
    /// <summary>
    /// Group 50 sums as 16 + 8 + 7 + 1 = 32, with the 7-wide span at 24 ending where the single
    /// span at 31 begins.
    /// </summary>
    public static MDInfo MD_WORLDBOSS_GETAWARDIDX = new MDInfo(50, 24, 7);
    public static MDInfo MD_RANDLOOP_MISSION = new MDInfo(50, 31, 1);
    public static MDInfo MD_WORLDBOSS_AWARDOVERTIME = new MDInfo(51, 0, 32);
    public static MDInfo MD_MONEYSHOP_TOKEN_2_TIME = new MDInfo(52, 0, 32);
    /// <summary>
    /// Group 53 covers only 0 to 16 and 16 to 24, leaving 24 to 31 without an entry, and the next
    /// group in the table is 55.
    /// </summary>
    public static MDInfo MD_MONEYSHOP_TOKEN_2_INDEX = new MDInfo(53, 0, 16);
    public static MDInfo MD_MONEYSHOP_TOKEN_2_DAYS = new MDInfo(53, 16, 8);

    public static MDInfo MD_VITALITY_TIME = new MDInfo(55, 0, 24);
    public static MDInfo MD_VITALITY_AWARD_GETFLAG = new MDInfo(55, 24, 8);

    public static MDInfo MD_VITALITY_SCORE = new MDInfo(56, 0, 16);
    /// <summary>
    /// MD_VITALITY_COUNT_1 is 4 wide while counts 2 to 12 are each 6 wide. In group 56 the spans
    /// run 0 to 16, 16 to 20, 20 to 26 and 26 to 32, and the series then carries on through groups
    /// 57 and 58.
    /// </summary>
    public static MDInfo MD_VITALITY_COUNT_1 = new MDInfo(56, 16, 4);
    public static MDInfo MD_VITALITY_COUNT_2 = new MDInfo(56, 20, 6);
    public static MDInfo MD_VITALITY_COUNT_3 = new MDInfo(56, 26, 6);

    /// <summary>
    /// Group 57 holds five 6-wide spans at 0, 6, 12, 18 and 24, ending at 30, so positions 30 and
    /// 31 have no entry.
    /// </summary>
    public static MDInfo MD_VITALITY_COUNT_4 = new MDInfo(57, 0, 6);
    public static MDInfo MD_VITALITY_COUNT_5 = new MDInfo(57, 6, 6);
    public static MDInfo MD_VITALITY_COUNT_6 = new MDInfo(57, 12, 6);
    public static MDInfo MD_VITALITY_COUNT_7 = new MDInfo(57, 18, 6);
    public static MDInfo MD_VITALITY_COUNT_8 = new MDInfo(57, 24, 6);
    public static MDInfo MD_VITALITY_COUNT_9 = new MDInfo(58, 0, 6);
    public static MDInfo MD_VITALITY_COUNT_10 = new MDInfo(58, 6, 6);
    public static MDInfo MD_VITALITY_COUNT_11 = new MDInfo(58, 12, 6);
    public static MDInfo MD_VITALITY_COUNT_12 = new MDInfo(58, 18, 6);
    /// <summary>
    /// After four 6-wide spans fill 0 to 24 of group 58, MD_LAST_LEVEL takes the remaining 8, since
    /// 24 + 8 = 32.
    /// </summary>
    public static MDInfo MD_LAST_LEVEL = new MDInfo(58, 24, 8);

    public static MDInfo MD_ALLIANCE_DONATION_TIME = new MDInfo(59, 0, 16);
    public static MDInfo MD_ALLIANCE_DONATION_TYPE = new MDInfo(59, 16, 6);
    public static MDInfo MD_ROB_ITEM_USE_COUNT = new MDInfo(59, 22, 8);
    public static MDInfo MD_GROWUPFUND_5 = new MDInfo(59, 30, 1);
    public static MDInfo MD_GROWUPFUND_6 = new MDInfo(59, 31, 1);

    public static MDInfo MD_TROOP_TEC_LEVELUP_0 = new MDInfo(60, 0, 16);
    public static MDInfo MD_TROOP_TEC_LEVELUP_1 = new MDInfo(60, 16, 16);
    public static MDInfo MD_TROOP_TEC_LEVELUP_2 = new MDInfo(61, 0, 16);
    public static MDInfo MD_TROOP_TEC_LEVELUP_3 = new MDInfo(61, 16, 16);
    public static MDInfo MD_TROOP_TEC_LEVELUP_NORELAY = new MDInfo(62, 0, 16);
    public static MDInfo MD_ALLIANCE_GIFTBOX_DAYCOUNT = new MDInfo(62, 16, 16);
    public static MDInfo MD_ALLIANCE_GIFTBOX_BEGIN = new MDInfo(63, 0, 32);
    public static MDInfo MD_VIEWPLAYER_FRIEND_GUID = new MDInfo(64, 0, 32);
    public static MDInfo MD_CAPTURE_MINIT_TIME = new MDInfo(65, 0, 32);
    public static MDInfo MD_CAPTURE_LASTROB = new MDInfo(66, 0, 32);
    public static MDInfo MD_CAPTURE_ROBTIME = new MDInfo(67, 0, 4);
    /// <summary>
    /// Group 67 adds up as 4 + 13 + 5 + 9 + 1 = 32, with starts at 0, 4, 17, 22 and 31.
    /// </summary>
    public static MDInfo MD_ARENA_MAXRANK = new MDInfo(67, 4, 13);
    public static MDInfo MD_ARENA_REWARD_HOUR = new MDInfo(67, 17, 5);
    public static MDInfo MD_HOLIDAY_PAY_AWARD_DAY = new MDInfo(67, 22, 9);
    public static MDInfo MD_TALENT_POINT_INIT = new MDInfo(67, 31, 1);

    public static MDInfo MD_SAIL_BACK_SHIPID = new MDInfo(68, 0, 32);

    public static MDInfo MD_LVUP_AWARD_FLAG_2 = new MDInfo(69, 0, 32);
    public static MDInfo MD_RECHARGE_TOKEN_COUNT = new MDInfo(70, 0, 32);
    public static MDInfo MD_STARSEARCH_TATGET_GUID = new MDInfo(71, 0, 32);
    public static MDInfo MD_STORAGE_PHYSICAL_TIME_1 = new MDInfo(72, 0, 16);
    public static MDInfo MD_STORAGE_PHYSICAL_TIME_2 = new MDInfo(72, 16, 16);
    public static MDInfo MD_ACTIVITY_AWARD_TIME_1 = new MDInfo(73, 0, 21);
    public static MDInfo MD_ACTIVITY_AWARD_TIME_2 = new MDInfo(73, 21, 11);

    /// <summary>
    /// Group 74 packs eight narrow spans into 0 to 16 (1 + 4 + 6 + 1 + 1 + 1 + 1 + 1 = 16). It then
    /// holds five 3-wide spans at 16, 19, 22, 25 and 28, which end at 31 and leave position 31
    /// without an entry.
    /// </summary>
    public static MDInfo MD_FIRST_GET_COMMANDER = new MDInfo(74, 0, 1);
    public static MDInfo MD_SIGNIN_MONTH = new MDInfo(74, 1, 4);
    public static MDInfo MD_SIGNIN_DAY = new MDInfo(74, 5, 6);
    public static MDInfo MD_PAYING = new MDInfo(74, 11, 1);
    public static MDInfo MD_TIMESHOP_DAY_OPEN = new MDInfo(74, 12, 1);
    public static MDInfo MD_GROWUPFUND_FLAG = new MDInfo(74, 13, 1);
    public static MDInfo MD_GROWUPFUND_7 = new MDInfo(74, 14, 1);
    public static MDInfo MD_GROWUPFUND_8 = new MDInfo(74, 15, 1);
    public static MDInfo MD_MONEY_SHOP_PRODUCT1_STAT = new MDInfo(74, 16, 3);
    public static MDInfo MD_MONEY_SHOP_PRODUCT2_STAT = new MDInfo(74, 19, 3);
    public static MDInfo MD_MONEY_SHOP_PRODUCT3_STAT = new MDInfo(74, 22, 3);
    public static MDInfo MD_MONEY_SHOP_PRODUCT4_STAT = new MDInfo(74, 25, 3);
    public static MDInfo MD_MONEY_SHOP_PRODUCT5_STAT = new MDInfo(74, 28, 3);

    public static MDInfo MD_LOTTER_POOR_LAST_TIME = new MDInfo(75, 0, 32);
    public static MDInfo MD_LOTTER_RICH_LAST_TIME = new MDInfo(76, 0, 32);
    /// <summary>
    /// Group 77 sums as 4 + 8 + 8 + 6 + 6 = 32; the POOR and RICH entries pair up with equal widths
    /// at starts 4 and 12, then 20 and 26.
    /// </summary>
    public static MDInfo MD_LOTTER_POOR_TODAY_TIMES = new MDInfo(77, 0, 4);
    public static MDInfo MD_LOTTER_POOR_FREE_SECT = new MDInfo(77, 4, 8);
    public static MDInfo MD_LOTTER_RICH_FREE_SECT = new MDInfo(77, 12, 8);
    public static MDInfo MD_LOTTER_POOR_TOGATHER = new MDInfo(77, 20, 6);
    public static MDInfo MD_LOTTER_RICH_TOGATHER = new MDInfo(77, 26, 6);

    public static MDInfo MD_ENDLESSMARCH_ENTERDAY = new MDInfo(78, 0, 16);
    public static MDInfo MD_ENDLESSMARCH_ENTERCOUNT = new MDInfo(78, 16, 8);
    public static MDInfo MD_ENDLESSMARCH_BIGSTEP = new MDInfo(78, 24, 8);
    public static MDInfo MD_ENDLESSMARCH_LASTERBATTLE = new MDInfo(79, 0, 32);
    public static MDInfo MD_PAY_REQ_TIME = new MDInfo(80, 0, 32);

    /// <summary>
    /// Each MD_ACTIVITY_AWARD_TIME_5_n entry takes 21 positions from 0 in groups 81 to 86. Groups
    /// 81 and 82 fill the rest up to 32, 83 stops at 29, and 84, 85 and 86 leave 21 to 31 with no
    /// entry.
    /// </summary>
    public static MDInfo MD_ACTIVITY_AWARD_TIME_5_2 = new MDInfo(81, 0, 21);
    public static MDInfo MD_MONEY_SHOP_PRODUCT6_STAT = new MDInfo(81, 21, 3);
    public static MDInfo MD_MONEY_SHOP_PRODUCT7_STAT = new MDInfo(81, 24, 3);
    public static MDInfo MD_MONEY_SHOP_FIRST_BUY_FLAG_MD = new MDInfo(81, 27, 5);
    public static MDInfo MD_ACTIVITY_AWARD_TIME_5_3 = new MDInfo(82, 0, 21);
    public static MDInfo MD_ENDLESSMARCH_LITTLESTEP = new MDInfo(82, 21, 8);
    public static MDInfo MD_GAMBLING_FREECOUNT = new MDInfo(82, 29, 3);
    public static MDInfo MD_ACTIVITY_AWARD_TIME_5_4 = new MDInfo(83, 0, 21);
    public static MDInfo MD_NEWSERVER_CANGETAWARD_FLAG = new MDInfo(83, 21, 8);
    public static MDInfo MD_ACTIVITY_AWARD_TIME_5_5 = new MDInfo(84, 0, 21);
    public static MDInfo MD_ACTIVITY_AWARD_TIME_5_6 = new MDInfo(85, 0, 21);
    public static MDInfo MD_ACTIVITY_AWARD_TIME_5_7 = new MDInfo(86, 0, 21);

    /// <summary>
    /// Group 87 skips one position: MD_LAST_BATTLE_TIME ends at 21 but the next span starts at 22,
    /// and 22 + 4 = 26 leads into the last 6 up to 32.
    /// </summary>
    public static MDInfo MD_LAST_BATTLE_TIME = new MDInfo(87, 0, 21);
    public static MDInfo MD_DAY_ENERGY_DAYCOUNT = new MDInfo(87, 22, 4);
    public static MDInfo MD_MONEYSHOP_LIFELONGBUY = new MDInfo(87, 26, 6);

    public static MDInfo MD_RANDOM_SEED_USE_TIME = new MDInfo(88, 0, 16);
    public static MDInfo MD_VIP_DAY_AWARD = new MDInfo(88, 16, 16);

    public static MDInfo MD_ENDLESS_SHOP_FRESH_TIME = new MDInfo(89, 0, 32);
    public static MDInfo MD_ENDLESS_SHOP_BUY_FLAG = new MDInfo(90, 0, 32);
    public static MDInfo MD_LVUP_AWARD_FLAG_1 = new MDInfo(91, 0, 32);

    public static MDInfo MD_TOPUP_UPDATETIME = new MDInfo(92, 0, 16);
    public static MDInfo MD_TOPUP_STATE_FLAG_1 = new MDInfo(92, 16, 16);
    public static MDInfo MD_TOPUP_STATE_FLAG_2 = new MDInfo(93, 0, 32);
    public static MDInfo MD_TOPUP_STATE_FLAG_3 = new MDInfo(94, 0, 32);
    /// <summary>
    /// The eight MD_TOPUP_DATA_VERSION entries are 8 wide, four per group at starts 0, 8, 16 and 24
    /// in groups 95 and 96.
    /// </summary>
    public static MDInfo MD_TOPUP_DATA_VERSION_1 = new MDInfo(95, 0, 8);
    public static MDInfo MD_TOPUP_DATA_VERSION_2 = new MDInfo(95, 8, 8);
    public static MDInfo MD_TOPUP_DATA_VERSION_3 = new MDInfo(95, 16, 8);
    public static MDInfo MD_TOPUP_DATA_VERSION_4 = new MDInfo(95, 24, 8);
    public static MDInfo MD_TOPUP_DATA_VERSION_5 = new MDInfo(96, 0, 8);
    public static MDInfo MD_TOPUP_DATA_VERSION_6 = new MDInfo(96, 8, 8);
    public static MDInfo MD_TOPUP_DATA_VERSION_7 = new MDInfo(96, 16, 8);
    public static MDInfo MD_TOPUP_DATA_VERSION_8 = new MDInfo(96, 24, 8);
    public static MDInfo MD_TOPUP_STATE_FLAG_4 = new MDInfo(97, 0, 32);
    public static MDInfo MD_TOPUP_STATE_FLAG_5 = new MDInfo(98, 0, 32);
    public static MDInfo MD_TOPUP_ADDON_COUNT = new MDInfo(99, 0, 32);

    public static MDInfo MD_DAY_ENERGY_TIME = new MDInfo(100, 0, 32);
    public static MDInfo MD_MONTH_CARD_BEGIN_TIME = new MDInfo(101, 0, 16);
    public static MDInfo MD_GAMBLING_RECORDER = new MDInfo(101, 16, 16);

    public static MDInfo MD_GAMBLING_OVERTIME = new MDInfo(102, 0, 19);
    public static MDInfo MD_GAMBLING_DAYCOUNT = new MDInfo(102, 19, 13);

    /// <summary>
    /// Group 103 covers only 0 to 13, leaving 13 to 31 without an entry; 104 below is the highest
    /// first argument in the table.
    /// </summary>
    public static MDInfo MD_NEWSERVER_AWARD_DAY = new MDInfo(103, 0, 13);

    public static MDInfo MD_CDKEY_TYPE_CONFIG = new MDInfo(104, 0, 32);
}
