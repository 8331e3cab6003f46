/*
 * Decodes four kinds of server reply and applies each one to client state: the result of an item
 * operation, a generic operation result, a snapshot of player data, and one page of the
 * leaderboard. Each class passes its message id to the Message base, returns a fresh copy of
 * itself from CreateMessage, reads its fields from the session's receive buffer in wire order in
 * FromBuffer, and acts on those fields in ProcessMessage. The item, operation and leaderboard
 * handlers drop the message if its session is not Player.GameSession. The player-data reply builds
 * new collections while decoding and swaps them into Player only when processed. After the mail
 * data is applied it requests the section that switches the game state.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reply to an item request, such as using, selling, wearing or removing an item, where a result
/// code is reported together with the item it concerns.
/// </summary>
public class SCRetItemOpResult : Message
{
    public enum UseOpType : int
    {
        CaptureRobCount = 0,
    } 

    byte mRetsult;
    Int32 mItemID;

    UseOpType mUseOpType;
    Int32 mExp;
    UInt32 mCommanderExp;
    UInt32 muGUIDSerial;
    UInt32 mRandSeed;

    public SCRetItemOpResult()
        : base((int)MsgDef.SCRetItemOpResult)
    { }

    public override Message CreateMessage()
    {
        return new SCRetItemOpResult();
    }

    /// <summary>
    /// The wire layout is one result byte followed by a signed 32-bit item id, and they must be
    /// popped in that order. No other field is read, so the remaining fields keep their default
    /// values.
    /// </summary>
    public override void FromBuffer(Session s)
    {       
        s.PopRecvBuffer(out mRetsult);
        s.PopRecvBuffer(out mItemID);
    }

    public override void ProcessMessage(Session s)
    {
        // A reply that arrives on any session other than the current game session is logged and
        // ignored, so a stale connection cannot change the UI.
        if (Player.GameSession != s)
        {
            Debug.LogError("{SCRetUseItem.ProcessMessage}错误的会话匹配");
            return;
        }

        // A result of 0 means the use succeeded. Only the rename item has a reaction here, which
        // is matched against its id in the game config table.
        if (mRetsult == 0)
        {
            if (mItemID == (int)GameConfigField.GetValue(GameConfigKeys.ChangeNameItemID))
            {
                ChangeNameUI.ChangeNameSucess();
            }
        }
        else if (mRetsult == (int)ItemOperateResult.RESULT_SELL_ITEM_SUCCEED)
        {
            Debug.Log("Sell Item OK!");
        }
        else if (mRetsult == (int)ItemOperateResult.RESULT_SELL_EQUIP_SUCCEED)
        {
            Debug.Log("Sell Equip OK!");
        }
        else if (mRetsult == (int)ItemOperateResult.RESULT_WEAR_EQUIP_SUCCEED)
        {
            Debug.Log("Wear Equip OK!");
        }
        else if (mRetsult == (int)ItemOperateResult.RESULT_UNWEAR_EQUIP_SUCCEED)
        {
            Debug.Log("UnWear Equip OK!");		  
        }
        else if ((mRetsult == (int)ItemOperateResult.RESULT_EQUIPMAGICADD_SUCCEED)
            || (mRetsult == (int)ItemOperateResult.RESULT_MAGICADDLVUP_SUCCEED))
        {
            Debug.Log("MagicAdd Operate OK! " + (ItemOperateResult)mRetsult);
        }
        else if (mRetsult == (int)ItemOperateResult.ADD_TO_SHIP_SUCCESS)
        {
            // Clears the in-use mark on the item (SetUseing with 0) and shows the localized tip
            // text for the ship-equip request.
            ItemOperate.SetUseing((uint)mItemID, 0);
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.EquipOnshipApplyMailSucess).mStrContent);
        }
        else if (mRetsult == (int)ItemOperateResult.RESULT_EQUIP_GRADE_SUCCEED)
        {
            Log.Info("Equip Grade Succeed");
        }
        else if (mRetsult == (int)ItemOperateResult.RESULT_VOLUME_DEL_EQUIP_SUCCEED)
        {
            Log.Info("Volume Destory Equip Succeed");
        }
        else if (mItemID == (int)GameConfigField.GetValue(GameConfigKeys.ChangeNameItemID))
        {
            ChangeNameUI.ChangeNameFailed();
        }
        else
        {
            Debug.LogError("使用物品失败");
        }
    }
}

/// <summary>
/// Generic operation reply. A type byte selects the feature area, a result byte gives the outcome,
/// and a 32-bit parameter carries extra data, which is read only for payments.
/// </summary>
public class SCRetOperate : Message
{
    enum OpearteType : int
    {
        INVALID_OP_TYPE = 0,			// 退出类型
        GAME_TIMEOUT = 1,			    // 游戏本次操作超时
        DEPLOY_COMMANDER = 2,			// 战船上下阵错误
        SESSION_ERROR = 3,			// 会话ID错误
        OP_GUIDANCE = 4,				// 新手指导操作
        OP_STORY = 5,					// 剧情任务操作
        OP_ARENA = 6,				//竞技场操作
        OP_COMMANDER_RECRUIT = 7,		// 指挥官招募
        OP_COMMANDER_PLAY = 8,			// 指挥官培养
        OP_DAILYSIGN = 9,				// 每日签到
        OP_SHARE = 10,				  // 分享
        /// <summary>
        /// These members take implicit values, so OP_PAY_FINISH is 11 and OP_SESSION is 12. Values
        /// 13 and 14 have no name.
        /// </summary>
        OP_PAY_FINISH,				// 充值完成
        OP_SESSION,				// sessioncode验证错误
        OP_TALENT = 15,                  // 天赋操作
        /// <summary>
        /// Counting on from OP_TALENT = 15 gives OP_PAY_DOING 16, OP_LVUP_AWARD 17, OP_SHIPSKILL
        /// 18, OP_DATA_ERROR 19, OP_FORBIDDEN_SPEAKING 20, OP_EQUIP_PLAY 21 and OP_HANG 22. The
        /// server's type byte must match these numbers.
        /// </summary>
        OP_PAY_DOING,                 //充值中
        OP_LVUP_AWARD,                    //指挥官升级奖励
        OP_SHIPSKILL,                     //升级战船技能
        OP_DATA_ERROR,                    //相关数据取值错误
        OP_FORBIDDEN_SPEAKING,            //被禁言用户，不能在各聊频道发言
        OP_EQUIP_PLAY,                    //装备培养
        OP_HANG,                          //离线挂机
        OP_EXP_SHOP = 24,                        //用经验换材料
    }
    
    enum OperateResult : int
    {
        SAME_NAME = -2,                 // 重复的角色名字
        INVALID_FAILED = -1,			// 错误(某个操作失败)
        INVALID_RES = 0,				// 无效的结果
        SUCCESS = 1,					// 成功(某个操作成功)
        /// <summary>
        /// Implicit numbering continues from SUCCESS = 1. For example, DEPLOY_COMMANDER_SUCCESS is
        /// 2, DAILYSIGN_SUCCESS is 15 and COMMANDER_COMPOSE_SUC is 24, which lines up with the
        /// explicit GEM_COMPOSE_SUCC = 25.
        /// </summary>
        DEPLOY_COMMANDER_SUCCESS,		// 设置指挥官成功
        UNDEPLOY_COMMANDER_SUCCESS,	// 卸掉指挥官成功
        DEL_COMMANDER_SUCCESS,			// 删除指挥官成功
        RECRUIT_COMMANDER_SUCCESS,		// 招募指挥官成功
        COMMANDER_LEVELUP_SUCCESS,		// 指挥官升级成功
        GUIDANCE_UPDATE_SUCCESS,		// 新手指导更新成功
        STORY_UPDATE_SUCCESS,			// 剧情任务更新成功
        ARENA_DRAW_REWARD,				//竞技场领取奖励
        COMMANDER_RECRUIT_LIST_SUC,         // 自由招募刷新列表
        COMMANDER_RECRUIT_SUC,             //自由招募成功
        COMMANDER_RESET_EYE_SUC,           // 指挥官命格重置成功
        COMMANDER_RESET_SKILL_SUC,         // 指挥官技能重置成功
        ARENA_EXCHANGE_EQUIP_SUC,          // 竞技场兑换装备
        DAILYSIGN_SUCCESS,                 // 每日签到成功
        SHAER_SUCCESS,                    //  分享成功
        COMMANDER_UPGRADE_SUC,            //指挥官升星成功
        TALENT_LEVELUP_SUC,               //天赋升级成功
        TALENT_RESET_SUC,                 //天赋重置成功
        LVUP_AWARD_SUC,                    //指挥官升级奖励成功
        COMMANDER_EYE_LVUP_SUC,                //命格升级
        TALENT_LEVEL_DOWN_SUC,                  //天赋降级成功
        UPDATE_SHIPSKILL,                  //战船技能升级
        COMMANDER_COMPOSE_SUC,             //指挥官碎片合成完成
        GEM_COMPOSE_SUCC=25,                 //合成宝石成功
        EQUIP_INLAY_SUCC =26,                 //镶嵌宝石成功
        EXP_SHOP_SUCC=29,                      //用经验换材料成功
        TALENT_SWITCH_SUC =30,                  //切换天赋成功
        GEM_REPLACE_SUCC =31,                   //替换宝石
        TALENT_SWITCH_FAIL =32,                 //天赋切换失败

    }

    enum OP_PAY_RESULT : int
    {
        OP_PAY_FAILED = 0,              //充值失败
        OP_PAY_SUCCESS = 1,             //充值成功
        OP_PAY_CANCEL = 2,              //充值取消
    }

    byte mOptType = 0;
    byte mOptResult = 0;
    UInt32 mParam = 0;

    public SCRetOperate()
        : base((int)MsgDef.SCOpeateRet)
    { }

    public override Message CreateMessage()
    {
        return new SCRetOperate();
    }

    /// <summary>
    /// Reads 6 bytes: the type byte, the result byte, then the unsigned 32-bit parameter.
    /// </summary>
    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mOptType);
        s.PopRecvBuffer(out mOptResult);
        s.PopRecvBuffer(out mParam);
    }

    public override void ProcessMessage(Session s)
    {
        if (Player.GameSession != s)
        {
            Debug.LogError("{SCRetEnter.ProcessMessage}错误的会话匹配");
            return;
        }
        // Each branch compares the received byte with an enum value cast to byte. A type that
        // matches no branch is ignored without any log. Several branches match a result but do
        // nothing with it.
        if ((byte)OpearteType.DEPLOY_COMMANDER == mOptType)
        {
            if ((byte)OperateResult.DEPLOY_COMMANDER_SUCCESS == mOptResult)
            {
            }
            else if ((byte)OperateResult.UNDEPLOY_COMMANDER_SUCCESS == mOptResult)
            {
            }
        }
        else if ((byte)OpearteType.GAME_TIMEOUT == mOptType)
        {
            // A timeout or a session error opens the same timeout dialog with a different tip
            // type. Setting the heartbeat type to "Null" follows, so both cases end in the same
            // state.
            UIMgr.GetInstence().ShowUI(PathConfig.GameTimeOutUI, new object[] { (uint)GameTimeOutUI.TipType.TIMEOUT });
            CSHeartBeatMgr.SetType("Null");
        }
        else if ((byte)OpearteType.SESSION_ERROR == mOptType)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.GameTimeOutUI, new object[] { (uint)GameTimeOutUI.TipType.SESSIONERROR });
            CSHeartBeatMgr.SetType("Null");
        }
        else if ((byte)OpearteType.OP_GUIDANCE == mOptType)
        {
            if ((byte)OperateResult.GUIDANCE_UPDATE_SUCCESS == mOptResult)
            {
                //新手指导更新成功
            }
        }
        else if ((byte)OpearteType.OP_STORY == mOptType)
        {
            if ((byte)OperateResult.STORY_UPDATE_SUCCESS == mOptResult)
            {
                //剧情任务更新成功
            }
        }
        else if ((byte)OpearteType.OP_ARENA == mOptType)
        {
            if ((byte)OperateResult.ARENA_DRAW_REWARD == mOptResult)
            {
                //竞技场领取奖励
            }
        }
        else if ((byte)OpearteType.OP_COMMANDER_RECRUIT == mOptType)
        {
            if ((byte)OperateResult.COMMANDER_RECRUIT_LIST_SUC == mOptResult)
            {
                //自由招募成功
            }

        }
        else if ((byte)OpearteType.OP_COMMANDER_PLAY == mOptType)
        {
            if ((byte)OperateResult.COMMANDER_UPGRADE_SUC == mOptResult)
            {
                //指挥官生星成功
            }
            else if ((byte)OperateResult.COMMANDER_EYE_LVUP_SUC == mOptResult)
            {
                //命格升级
            }

        }
        else if ((byte)OpearteType.OP_DAILYSIGN == mOptType)
        {
            if ((byte)OperateResult.DAILYSIGN_SUCCESS == mOptResult)
            {

            }
        }
        else if ((byte)OpearteType.OP_SHARE == mOptType)
        {
            if ((byte)OperateResult.SHAER_SUCCESS == mOptResult)
            {
              
            }
        }
        else if ((byte)OpearteType.OP_SESSION == mOptType)
        {
            // A SUCCESS result only logs a warning. Any other result logs an error and shows the
            // data-error dialog.
            if ((byte)OperateResult.SUCCESS == mOptResult)
            {
                Debug.LogWarning("OP_SESSION");
            }
            else
            {
                Debug.LogError("OP_SESSION");
                // The dialog is shown only if it is not already open, so repeated session failures
                // do not stack dialogs.
                if (null == UIMgr.GetInstence().GetUIObject(PathConfig.GameTimeOutUI))
                {
                    UIMgr.GetInstence().ShowUI(PathConfig.GameTimeOutUI, new object[] { (uint)GameTimeOutUI.TipType.DATAERROR });
                }
            }
        }
        else if ((byte)OpearteType.OP_PAY_FINISH == mOptType)
        {
            // Only a successful payment is reported to revenue tracking. The money-shop row is
            // looked up by the id sent in mParam, and its consume amount and row id are passed
            // along.
            if( (byte)OP_PAY_RESULT.OP_PAY_SUCCESS == mOptResult)
            {
                var moneycsv = Table<MoneyShopField>.GetField(mParam);
                PlatformUtil.TrackRevenue("Purchase", moneycsv.ConsumeMoneyNum, moneycsv.ID.ToString());
                Log.Info("Purchase:" + (float)moneycsv.ConsumeMoneyNum + moneycsv.ID.ToString());
                
            }

            // The buying lock is released for every payment result, including failure and cancel,
            // and listeners are told so the shop can accept another purchase.
            MoneyShopCurrencyCmd.bBuyingLock = false;
            EventMgr.FireEvent(EventEnum.OnMoneyShopLockChange);
        }
        else if ((byte)OpearteType.OP_TALENT == mOptType)
        {
            // A successful talent switch shows a tip. A failed switch asks the open talent panel,
            // if there is one, to restore its earlier talent state.
            if ((byte)OperateResult.TALENT_SWITCH_SUC == mOptResult)
            {
                CommonTip.PushMsg(STRDIC_TYPE.TalentSwitchRetOK);
            }
            else if (( byte)OperateResult.TALENT_SWITCH_FAIL== mOptResult)
            {
                //页面恢复成功状态
                GameObject talentPanel = UIMgr.GetInstence().GetUIObject(PathConfig.TalentUIPath);
                if (null != talentPanel)
                {
                    TalentMainUI tmu = talentPanel.GetComponent<TalentMainUI>();
                    if (null != tmu)
                    {
                        tmu.ErrorResetTalent();
                    }
                }
            }

        }
        else if ((byte)OpearteType.OP_PAY_DOING == mOptType)
        {
            // A payment that is still in progress also releases the buying lock, and the player is
            // told the order is pending.
            MoneyShopCurrencyCmd.bBuyingLock = false;
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.PayDoing));
            EventMgr.FireEvent(EventEnum.OnMoneyShopLockChange);
        }
        else if ((byte)OpearteType.OP_DATA_ERROR == mOptType)
        {
            //相关数据取值错误,玩家作弊，或者取值错误
            UIMgr.GetInstence().ShowUI(PathConfig.GameTimeOutUI, new object[] { (uint)GameTimeOutUI.TipType.DATAERROR });
            // The data-error dialog is shown first, and then the player's data file is logged.
            Player.LogDataFile();
        }
        else if ((byte)OpearteType.OP_FORBIDDEN_SPEAKING == mOptType)
        {
            ChatMgr.AddClientToChannel(ChatChannelType.eClientTip, StrDicField.GetStr(STRDIC_TYPE.ForbiddenSpeaking));
        }
        else if ((byte)OpearteType.OP_EQUIP_PLAY == mOptType)
        {
            if ((byte)OperateResult.EQUIP_INLAY_SUCC == mOptResult)
            {
           
            }
            else if ((byte)OperateResult.GEM_REPLACE_SUCC == mOptResult)
            {
            }
        }
        else if ((byte)OpearteType.OP_HANG == mOptType)
        {
            // For offline hang, both INVALID_RES (0) and SUCCESS (1) count as success. Every other
            // result byte, such as 2, calls HangRetFailed.
            if ((byte)OperateResult.INVALID_RES == mOptResult)
            {
                Singleton<HangManager>.Ins.HangRetSucess();
            }
            else if ((byte)OperateResult.SUCCESS == mOptResult)
            {
                Singleton<HangManager>.Ins.HangRetSucess();
            }
            else
            {
                Singleton<HangManager>.Ins.HangRetFailed();
            }

        }
         else if ((byte)OpearteType.OP_EXP_SHOP == mOptType)
        {
             // Only EXP_SHOP_SUCC (29) gets a reaction, which shows a localized success tip. Other
             // results for this type are ignored.
             if ((byte)OperateResult.EXP_SHOP_SUCC == mOptResult)//经验换材料成功
             {
                 CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.TopLv_LvUpSucess));
             }
        }
    }
}

/// <summary>
/// Player data reply. A bit mask states which sections follow in the buffer. FromBuffer decodes
/// only those sections into staging collections, and ProcessMessage assigns the same sections to
/// Player.
/// </summary>
public class SCRetPlayerData : Message
{
    /// <summary>
    /// Bit mask of PlayerArchType values. Each section is present in the buffer and applied only if
    /// its bit is set here.
    /// </summary>
    UInt32 mFlag;

    /// <summary>
    /// Staging collections that FromBuffer fills and ProcessMessage hands to Player as they are, so
    /// the message owns them until it is processed.
    /// </summary>
    Dictionary<long, CommanderArchive> mCommanderArchive = new Dictionary<long, CommanderArchive>();
    Dictionary<long, EquipArchive> mEquiptArchiveMap = new Dictionary<long, EquipArchive>();
    List<EquipArchive> mShipEquipArchive = new List<EquipArchive>();
    List<TroopsArchive> mTroopsArchive = new List<TroopsArchive>();
    Dictionary<int, TechnologyArchive> mTechnologyArchive = new Dictionary<int, TechnologyArchive>();
    Dictionary<uint, ItemArchive> mItemArchiveMap = new Dictionary<uint, ItemArchive>();
    Dictionary<uint, ItemArchive> mMaterialItemMap = new Dictionary<uint, ItemArchive>();
    Dictionary<uint, ItemArchive> mGemItemMap = new Dictionary<uint, ItemArchive>();
    List<RelationArchive> mRelationArchive = new List<RelationArchive>();
    List<MissionArchive> mMissionArchive = new List<MissionArchive>();

    MailArchive mMail = new MailArchive();
    Dictionary<uint, TroopStrengthenArchive> mStrengthenData = new Dictionary<uint, TroopStrengthenArchive>();

    public SCRetPlayerData()
        : base((int)MsgDef.GCRetPlayerData)
    { }

    public override Message CreateMessage()
    {
        return new SCRetPlayerData();
    }

    /// <summary>
    /// Sections must be read in this fixed order because each one continues from where the last one
    /// ended. A section whose bit is set but has an empty body reads no bytes, so the buffer layout
    /// for these sections is assumed to hold no data.
    /// </summary>
    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mFlag);

        //指挥官数据
        uint flag = (uint)PlayerArchType.ARCH_COMMANDER;
        // Tests the commander bit. For example, if mFlag has only the ARCH_EQUIP bit, this block
        // and every other block except equipment are skipped.
        if (0 < (mFlag & flag))
        {
            UInt16 commandercount = 0;
            s.PopRecvBuffer(out commandercount);
            // The live collection is emptied during decoding, not during processing, so until
            // ProcessMessage runs the player appears to have no commanders. A repeated commander
            // GUID would make Dictionary.Add throw.
            Player.Commander.Clear();
            for (int i = 0; i < commandercount; i++)
            {
                CommanderArchive ca = new CommanderArchive();
                ca.Read(s);
                mCommanderArchive.Add(ca.muCommanderGUID.Value, ca);
            }
        }

        //基本信息
        flag = (uint)PlayerArchType.ARCH_BASICDATA;
        if (0 < (mFlag & flag))
        {
            
        }

        //装备信息
        flag = (uint)PlayerArchType.ARCH_EQUIP;
        if (0 < (mFlag & flag))
        {
            UInt16 equipcount = 0;
            s.PopRecvBuffer(out equipcount);
            Player.Equips.Clear();
            Player.ShipEquips.Clear();
            for (int i = 0; i < equipcount; i++)
            {
                EquipArchive ea = new EquipArchive();
                ea.Read(s);
                // Equipment with a ship GUID above 0 goes into the ship list and is marked usable.
                // Every other item is keyed by its own equipment GUID, where a repeated GUID would
                // make Add throw.
                if (ea.mShipGUID.Value > 0)
                {
                    ea.mIsCanUse = true;
                    mShipEquipArchive.Add(ea);
                }
                else
                {
                    mEquiptArchiveMap.Add(ea.mEquipGUID.Value, ea);
                }
            }
        }

        //士兵数据
        flag = (uint)PlayerArchType.ARCH_TROOPS;
        if (0 < (mFlag & flag))
        {
            UInt16 troopscount = 0;
            s.PopRecvBuffer(out troopscount);
            Player.Troops.Clear();
            for (int i = 0; i < troopscount; i++)
            {
                TroopsArchive ta = new TroopsArchive();
                // Each troop record is a type followed by a count, read directly into the archive
                // fields.
                s.PopRecvBuffer(out ta.muTroopsType);
                s.PopRecvBuffer(out ta.muTroopsNum);
                mTroopsArchive.Add(ta);
            }
        }

        //科技数据
        flag = (uint)PlayerArchType.ARCH_TECHNOLOGY;
        if (0 < (mFlag & flag))
        {
            UInt16 technologycount = 0;
            s.PopRecvBuffer(out technologycount);
            Player.Technologys.Clear();
            for (int i = 0; i < technologycount; i++)
            {
                TechnologyArchive ta = new TechnologyArchive();
                s.PopRecvBuffer(out ta.muTechnologyId);
                s.PopRecvBuffer(out ta.muTechnologyLevel);
                // Technologies are keyed by their id cast to int, so each id may appear only once.
                mTechnologyArchive.Add((int)ta.muTechnologyId, ta);
            }
        }

        //工匠信息
        flag = (uint)PlayerArchType.ARCH_STAFF;
        if (0 < (mFlag & flag))
        {
        }

        //物品背包
        flag = (uint)PlayerArchType.ARCH_ITEM;
        if (0 < (mFlag & flag))
        {
            UInt16 itemcount = 0;
            s.PopRecvBuffer(out itemcount);
            // GemItems is not cleared here, but ProcessMessage replaces it together with the other
            // two maps.
            Player.ItemList.Clear();
            Player.MaterialItems.Clear();
            for (int i = 0; i < itemcount; i++)
            {
                ItemArchive it = new ItemArchive();
                s.PopRecvBuffer(out it.mItemId);
                s.PopRecvBuffer(out it.mItemNum);
                // The category comes from the item table. An id with no table row, or an item type
                // other than common, material or gem, is read off the buffer and then dropped.
                ItemField item = Table<ItemField>.GetField(it.mItemId);
                if (item != null)
                {
                    switch ((ItemType)item.mItemType)
                    {
                        case ItemType.Item_Type_Common:
                            mItemArchiveMap.Add(it.mItemId, it);
                            break;
                        case ItemType.Item_Type_Material:
                            mMaterialItemMap.Add(it.mItemId, it);
                            break;
                        case ItemType.Item_Type_Gem:
                            mGemItemMap.Add(it.mItemId, it);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        //人际关系
        flag = (uint)PlayerArchType.elArchRelation;
        if (0 < (mFlag & flag))
        {
            UInt16 Relationcnt = 0;
            s.PopRecvBuffer(out Relationcnt);
            Player.Relation.Clear();
            for (int i = 0; i < Relationcnt; i++)
            {
                RelationArchive ra = new RelationArchive();
                ra.PopRecvBuffer(s);
                mRelationArchive.Add(ra);
            }
        }

        flag = (uint)PlayerArchType.ARCH_MAIL;
        if (0 < (mFlag & flag))
        {	
            UInt16 mailcount = 0;
            // Player mail and system mail each come with their own 16-bit count. The staging mail
            // archive is emptied before either list is read.
            mMail.Clear();
            ushort i = 0;
            s.PopRecvBuffer(out mailcount);
            for (i = 0; i < mailcount; i++)
            {
                PlayerMail pm = new PlayerMail();
                s.PopRecvBufferUTF8_Len(out pm.mTitle);
                s.PopRecvBufferUTF8_Len(out pm.mContent);
                s.PopRecvBuffer(out pm.mMailTime);
                byte state = 0;
                s.PopRecvBuffer(out state);
                pm.SetMailState(state);
                s.PopRecvBuffer(out pm.mMailIndex);
                s.PopRecvBuffer(out pm.mSenderGUID);
                s.PopRecvBuffer(out pm.mSenderName);

                // A repeated mail index is skipped, but its bytes have already been consumed, so
                // the stream stays aligned. Only unread mails that are kept add to the new-mail
                // count.
                if (mMail.mPlayerMail.ContainsKey(pm.mMailIndex) == false)
                {
                    mMail.mPlayerMail.Add(pm.mMailIndex, pm);
                    if (pm.GetMailState() == eMailState.UnRead)
                    {
                        ++mMail.mNewPlayerMailCount;
                    }   
                }
            }

            // The same counter variable is reused for the system-mail count that follows the
            // player-mail list.
            s.PopRecvBuffer(out mailcount);
            for (i = 0; i < mailcount; ++i)
            {
                PlayerSystemMail psm = new PlayerSystemMail();
                s.PopRecvBufferUTF8_Len(out psm.mTitle);
                s.PopRecvBufferUTF8_Len(out psm.mContent);
                s.PopRecvBuffer(out psm.mMailTime);
                byte state = 0;
                s.PopRecvBuffer(out state);
                psm.SetMailState(state);

                ushort attachnum = 0;
                s.PopRecvBuffer(out attachnum);
                // Each attachment begins with a type byte. Equipment and item attachments carry an
                // id and a count, while money carries a currency byte and an amount. An unknown
                // type reads nothing more, so any data after it would be read out of place.
                for (ushort attachIndex = 0; attachIndex < attachnum; ++attachIndex)
                {
                    byte type = 0;
                    s.PopRecvBuffer(out type);
                    switch((eSysMailAttachType)type)
                    {
                    case eSysMailAttachType.SysAttachEquip:
                        {
                            ItemArchive ia = new ItemArchive();
                            s.PopRecvBuffer(out ia.mItemId);
                            s.PopRecvBuffer(out ia.mItemNum);
                            psm.mEquips.Add(ia);
                        }
                        break;
                    case eSysMailAttachType.SysAttachItem:
                        {
                            ItemArchive ia = new ItemArchive();
                            s.PopRecvBuffer(out ia.mItemId);
                            s.PopRecvBuffer(out ia.mItemNum);
                            psm.mItems.Add(ia);
                        }
                        break;
                    case eSysMailAttachType.SysAttachMoney:
                        {
                            MailMoney mm = new MailMoney();
                            byte currencytype = 0;
                            s.PopRecvBuffer(out currencytype);
                            mm.mCurrencyType = (CurrencyType)currencytype;
                            s.PopRecvBuffer(out mm.mCurrencyNum);
                            psm.mMoney.Add(mm);
                        }
                        break;
                    default:
                        break;
                    }
                }
                // In system mail, the index is stored after the attachments, unlike player mail,
                // where it comes before the sender fields.
                s.PopRecvBuffer(out psm.mMailIndex);

                if (mMail.mSysPlayerMail.ContainsKey(psm.mMailIndex) == false)
                {
                    mMail.mSysPlayerMail.Add(psm.mMailIndex, psm);
                    if (psm.GetMailState() == eMailState.UnRead)
                    {
                        ++mMail.mNewSysMailCount;
                    }   
                }
            }	
        }	
        // 任务
        flag = (uint)PlayerArchType.ARCH_MISSION_LIST;		
		if (0 < (mFlag & flag))
		{
			UInt16 missioncount = 0;
            s.PopRecvBuffer(out missioncount);
            Player.MissionArchive.Clear();
			for (int i = 0; i < missioncount; i++)
			{
                MissionArchive mission = new MissionArchive();
                s.PopRecvBuffer(out mission.m_uMissionID);
                s.PopRecvBuffer(out mission.m_Finish);

				// Every mission always carries exactly MissionArchive.MISSION_PRAM_NUM parameters.
				for(int n = 0; n < MissionArchive.MISSION_PRAM_NUM; n++)
				{
                	s.PopRecvBuffer(out mission.m_Pram[n]);
				}
                mMissionArchive.Add(mission);
			}
		}

        flag = (uint)PlayerArchType.ARCH_MILITARYRANK;
        if (0 < (mFlag & flag))
        {
        }

        flag = (uint)PlayerArchType.ARCH_END;
        if (0 < (mFlag & flag))
        {
        }

        flag = (uint)PlayerArchType.elArchTroopStrengthen;
        if (0 < (mFlag & flag))
        {
            // Troop strengthen entries are read by the archive itself and keyed by troop id. The
            // live collection is cleared only in ProcessMessage.
            UInt16 strengthencount = 0;
            s.PopRecvBuffer(out strengthencount);
            for (ushort i = 0; i < strengthencount; ++i)
            {
                TroopStrengthenArchive Archive = new TroopStrengthenArchive();
                Archive.Read(s);
                mStrengthenData.Add(Archive.m_nTroopID, Archive);
            }
        }
    }

    /// <summary>
    /// Applies the decoded sections in the same order as they were read, checking the same bits.
    /// Because the session is not checked here, data from any session is applied.
    /// </summary>
    public override void ProcessMessage(Session s)
    {
        uint flag = (uint)PlayerArchType.ARCH_COMMANDER;
        if (0 < (mFlag & flag))
        {
            Player.Commander = mCommanderArchive;
			// The formation is saved immediately after the new commander map is installed.
			Player.SaveFormation();
        }

        flag = (uint)PlayerArchType.ARCH_BASICDATA;
        if (0 < (mFlag & flag))
        {
        }

        flag = (uint)PlayerArchType.ARCH_EQUIP;
        if (0 < (mFlag & flag))
        {
            // After the equipment lists are replaced, every equipment piece is checked to see
            // whether it can be used.
            Player.ShipEquips = mShipEquipArchive;
            Player.Equips = mEquiptArchiveMap;            
            ItemOperate.CheckIsCanUseEquip(true);
        }

        flag = (uint)PlayerArchType.ARCH_TROOPS;
        if (0 < (mFlag & flag))
        {
            Player.Troops = mTroopsArchive;
        }

        flag = (uint)PlayerArchType.ARCH_TECHNOLOGY;
        if (0 < (mFlag & flag))
        {
            Player.Technologys = mTechnologyArchive;
            TechCenterDelegate.OnRecvPlayerData();
        }

        flag = (uint)PlayerArchType.ARCH_STAFF;
        if (0 < (mFlag & flag))
        {
        }

        flag = (uint)PlayerArchType.ARCH_ITEM;
        if (0 < (mFlag & flag))
        {
            Player.ItemList = mItemArchiveMap;
            Player.MaterialItems = mMaterialItemMap;
            Player.GemItems = mGemItemMap;
			// The three item maps are replaced together and then checked for usability, in the
			// same way as equipment.
			ItemOperate.CheckIsCanUseItem(true);
        }

        flag = (uint)PlayerArchType.elArchRelation;
        if (0 < (mFlag & flag))
        {
            Player.Relation = mRelationArchive;
            // The relation map is rebuilt from the new list, so lookups use the data just
            // received.
            RelationMgr.ConstructRelationMap();
        }
        
        flag = (uint)PlayerArchType.ARCH_MAIL;        
		if(0 < (mFlag & flag))
        {	
            foreach (KeyValuePair<uint, PlayerMail> pm in mMail.mPlayerMail)
            {
                // Only the content of player mail is run through the sensitive-word filter. Titles
                // and system mail are attached without filtering.
                pm.Value.mContent = SensitiveStrHelp.ReplaceSensitiveStr(pm.Value.mContent);
            }

            // Merges the staged mail into Player.Mail, then raises the mail-count event and loads
            // locally stored mail.
            mMail.AttachTo(Player.Mail);

            EventMgr.FireEvent(EventEnum.OnMailNumChange);
            MailCommon.LoadLocalAllMail();

            // Receiving mail triggers a request for the ARCH_END section. When that reply arrives,
            // its block below makes the game state change.
            Player.SendMessage(new CSReqPlayerData() { Flag = (uint)PlayerArchType.ARCH_END });
        }
        flag = (uint)PlayerArchType.ARCH_MISSION_LIST;		
		if( 0 < (mFlag & flag))
		{
			Player.MissionArchive = mMissionArchive;
            MissionData.Init();
		}
        flag = (uint)PlayerArchType.ARCH_MILITARYRANK;
        if (0 < (mFlag & flag))
        {
         
        }

        flag = (uint)PlayerArchType.ARCH_END;
        // Runs once the end section is received. It refreshes the mail count and mission data,
        // flags the camera to look at the target when one is set, and picks the next game state.
        if (0 < (mFlag & flag))
        {
            EventMgr.FireEvent(EventEnum.OnMailNumChange);
            MissionData.Init();
            if (Player.TargetID != 0)
            {
                MainShipController.IsNeedLookat = true;
            }
            
            // A story id of 0 means the story has not been started. In that case activities are
            // hidden, the Story state is entered, an introduction line is posted to chat and the
            // first-entry flag is set. Otherwise the configured initial state is used, and the
            // current map is confirmed.
            if (Player.PlayerBase.mnStoryID == 0)
            {
				ActivityMgr.SetForceHideActivity(); 
                GameState.ChangeState("Story");
                
                string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.StroyIntroduction).mStrContent;
                ChatMgr.AddClientToChannel(ChatChannelType.eClientTip, str);
                SigninMain.bFirstEnter = true;
            }
            else
            {
                GameState.ChangeState(SettingMgr.GetGameInitState());
                FubenMgr.OnPlayerMapChange(Player.MapID); //如果换图通知到这个地方时还在EnterWorldWait，则确认服务器当前地图
            }

            Player.IsShowHelpTips = true;
        }
        
		flag = (uint)PlayerArchType.elArchTroopStrengthen;
        if (0 < (mFlag & flag))
        {
            // The old strengthen map is emptied before it is replaced by the decoded one.
            Player.TroopStrengthen.Clear();
            Player.TroopStrengthen = mStrengthenData;
        }
    }
}

/// <summary>
/// One page of leaderboard entries, written into the current page of the top-list UI.
/// </summary>
public class SCRetTopList : Message
{
    byte mCount;
    List<SimpleArenaStruct> mTopList = new List<SimpleArenaStruct>();

    public SCRetTopList()
        : base((int)MsgDef.SCRetTopList)
    {
        mTopList.Clear();
    }

    public override Message CreateMessage()
    {
        return new SCRetTopList();
    }

    public override void FromBuffer(Session s)
    {
        // The entry count is a single byte, so one reply carries at most 255 entries. Each entry
        // holds a GUID, name, battle value, level and rank, in that order.
        s.PopRecvBuffer(out mCount);
        for (int i = 0; i < mCount; i++)
        {
            SimpleArenaStruct simplePlayer = new SimpleArenaStruct();
            s.PopRecvBuffer(out simplePlayer.mGUID);
            s.PopRecvBuffer(out simplePlayer.mszName);
            s.PopRecvBuffer(out simplePlayer.mBattleValue);
            s.PopRecvBuffer(out simplePlayer.mLevel);
            s.PopRecvBuffer(out simplePlayer.mRank);

            mTopList.Add(simplePlayer);
        }
    }

    public override void ProcessMessage(Session s)
    {
        if (Player.GameSession != s)
        {
            Debug.LogError("{SCRetTopList.ProcessMessage}错误的会话匹配");
            return;
        }

        for (int index = 0; index < mTopList.Count; index++)
        {
            // Entry positions come from their order in the reply. Index 0 is the first slot of
            // whichever page the UI is currently showing.
            ArenaOpeate.ModiyTopListByPage(TopListMain.GetCurPage(), index, mTopList[index]);
        }
        // The list is redrawn only when at least one entry arrived. The wait indicator is closed
        // in every case once the session check passes.
        if (mTopList.Count > 0)
        {
            TopListMain.FlushTopList();
        }

        WaitUpdate.CloseWaitUpdate();
    }
}
