/*
 * Carries out using a bag item on the client. UseItem checks count, ownership, level, the use
 * table and the batch flag, then dispatches on the item's logic type to a helper. Reward helpers
 * clear a temporary bag, stage rewards there, check bag space, move the staged rewards into the
 * player bag and only then reduce the used item's count. When a helper reports success, UseItem
 * sends CSReqUseItem, grants experience for items without reward pools and refreshes the package
 * view. Chest and key items instead hand off to GainItemMainUI, which works with the public
 * UseItemChests and UseChestsKey that return a ChestUseRet code and the rolled awards.
 */
using Logic;
using UnityEngine;
using System.Collections.Generic;

public class UseItemOpearte
{
    /// <summary>
    /// Returns true only when the item was used. Every rejection returns false, some with a tip
    /// message and some silently.
    /// </summary>
    public static bool UseItem(uint uItemID, ushort nCount)
    {
        // nCount is unsigned, so only 0 is rejected here.
        if (nCount <= 0)
        {
            return false;
        }

        if (ItemOperate.GetItemNumByItemId(uItemID) <= 0)
        {
            return false;
        }

        ItemField pItem = Table<ItemField>.GetField(uItemID);

        // The level gate runs before the use table lookup, so an item above the player's level
        // shows the low-level tip even when it has no use configuration.
        if (pItem.mUseLevel > Player.PlayerBase.muLevel)
        {
            //升级可以使用
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.UseItemLevelLow).mStrContent);
            return false;
        }

        UseItemField pTab = Table<UseItemField>.GetField(uItemID);
        if (pTab == null)
        {
            //没有配置此物品的使用配置表
            return false;
        }

        // A count above 1 needs a positive mUseFlag. A single use is allowed either way.
        if (nCount > 1)
        {
            if (pTab.mUseFlag <= 0)
            {
                //不可批量使用物品，如果使用次数大于1，则返回false
                return false;
            }
        }

        PhysicalInterface.UpdatePhy();

        bool bUseSucc = false;

        ItemField itField = Table<ItemField>.GetField(uItemID);

        // Commander items need both the logic type and the rely type to match. Otherwise they fall
        // through to the later branches.
        if (itField.LogicType == ItemLogicType.eCommanderItem
            && itField.mRelyType == ItemRelyType.RelyCommander)
        {
            //增加指挥官
            bUseSucc = UseCommanderItem(itField, nCount);
        }
        else if (itField.LogicType == ItemLogicType.eBox1 || itField.LogicType == ItemLogicType.eBox2 || itField.LogicType == ItemLogicType.eKey1 || itField.LogicType == ItemLogicType.eKey2)
        {
            //打开战利品界面
            GameObject pUIObject = UIMgr.GetInstence().GetUIObject(PathConfig.GainItemUIPath);
            // If the gain UI is not open, it is opened with the item row, use row and count as
            // arguments. If it is already open, the existing instance starts the use directly.
            if (null == pUIObject)
            {
                UIMgr.GetInstence().ShowUI(PathConfig.GainItemUIPath, new object[3] { itField, pTab, nCount });
            }
            else
            {
                pUIObject.GetComponent<GainItemMainUI>().StartuseItem(itField, pTab, nCount);
            }

            // Returns true before the success block, so no use request, experience or package
            // refresh happens here for boxes and keys.
            return true;
        }
        else if (itField.LogicType == ItemLogicType.eCommanderPiece && itField.mRelyType == ItemRelyType.CmdPiece)
        {
            // Commander pieces always report failure here.
            bUseSucc = false;
        }
        else if (itField.LogicType == ItemLogicType.eAddRobe)
        {
            bUseSucc = UseMineRobItem(itField, nCount);
        }
        else if (itField.LogicType == ItemLogicType.eAddProtect)
        {
            bUseSucc = UseMineProtect(itField, nCount);
        }
        else if (itField.LogicType == ItemLogicType.eChangeName)
        {
            // Only opens the rename dialog and reports false. The use request is sent later by
            // UseChangeNameItem once a name is entered.
            ChangeNameUI.Show(UseChangeNameItem);
            bUseSucc = false;
        }
        else if (itField.LogicType == ItemLogicType.eGemBag)
        {
            bUseSucc = UseGemBag(itField);
        }
        else
        {
            bUseSucc = UseNormalItem(uItemID, pTab, nCount);
        }

        if (bUseSucc)
        {
            // The server request carries the count and current server time, and is sent only after
            // local processing succeeded.
            Player.SendMessage(new CSReqUseItem()
            {
                ItemID = uItemID,
                CurTime = Player.GetCurServerTime(),
                Count = nCount,
            });

            // Experience is granted here only for items without reward pools. For example, mExp 50
            // and nCount 3 adds 150.
            if (pTab.mExp > 0 && pTab.mPoolID.Count <= 0)
            {
                Player.AddExp(pTab.mExp * nCount);
            }

            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_USEITEM);
            PackageMainUI.FlushItem();
        }

        return bUseSucc;
    }
    /// <summary>
    /// 直接增加道具和装备，返回增加提示信息字符串
    /// </summary>
    /// <param name="pTab"></param>
    /// <param name="nCount"></param>
    /// <returns></returns>
    static private string UseItemAddItem(UseItemField pTab, int nCount)
    {
        // Reads exactly five item slots and five equipment slots from the row, skipping slots with
        // a non-positive id or count. Items go into the temp bag as slot count times nCount.
        // Equipment is added one piece per use. Duplicate ids are merged only for the message:
        // item 1001 in two slots with counts 2 and 3 and nCount 2 stages 4 and 6, and the text
        // shows the name x10.
        string strValue = string.Empty;
        //添加道具
        Dictionary<int, int> AllItemList = new Dictionary<int, int>();
        for (int i = 0; i < 5; i++)//增加5种 道具
        {
            if (pTab.mItem[i] <= 0)
            {
                continue;
            }

            if (pTab.mItemCount[i] <= 0)
            {
                continue;
            }

            ItemOperate.AddItemToTempBag((uint)pTab.mItem[i], (uint)(pTab.mItemCount[i] * nCount));
            if (AllItemList.ContainsKey(pTab.mItem[i]))
            {
                AllItemList[pTab.mItem[i]] += pTab.mItemCount[i] * nCount;
            }
            else
            {
                AllItemList.Add(pTab.mItem[i], pTab.mItemCount[i] * nCount);
            }
        }

        foreach (KeyValuePair<int, int> kp in AllItemList)
        {
            strValue += Table<ItemField>.GetField(kp.Key).mItemName + "x" + kp.Value;
            strValue += " ";
        }
        // The same dictionary is reused to tally equipment, so it is emptied first.
        AllItemList.Clear();

        //添加装备
        for (int i = 0; i < 5; i++)
        {
            if (pTab.mEquip[i] <= 0)
            {
                continue;
            }

            for (int j = 0; j < nCount; j++)
            {
                ItemOperate.AddEquipToTempBag((uint)pTab.mEquip[i]);
            }

            if (AllItemList.ContainsKey(pTab.mEquip[i]))
            {
                AllItemList[pTab.mEquip[i]] += nCount;
            }
            else
            {
                AllItemList.Add(pTab.mEquip[i], nCount);
            }
        }

        foreach (KeyValuePair<int, int> kp in AllItemList)
        {
            EquipField equipField = Table<EquipField>.GetField(kp.Key);
            // Equipment text is prefixed with the table's color value before the name.
            strValue += equipField.mColor + equipField.mEquipName + "x" + kp.Value;
            strValue += " ";
        }

        return strValue;
    }

    /// <summary>
    /// Rows without reward pools grant fixed rewards: experience text, commander experience, talent
    /// points, currencies, the magic cube effect, then items and equipment. Rows with pools roll
    /// the pools once per use. Both paths end with the bag-space check, then commit the staged
    /// rewards, consume nCount of the item and push the tips.
    /// </summary>
    static private bool UseNormalItem(uint uItemID, UseItemField pTab, ushort nCount)
    {
        string strValue = string.Empty;

        CostAndGetTipDataList tipDatas = new CostAndGetTipDataList();
        tipDatas.Clear();

        // Empties the temp bag so nothing staged by an earlier use gets committed with this one.
        ItemOperate.ClearTempBag();

        if (pTab.mPoolID.Count <= 0)
        {
            // Only the tip text is built here. The experience itself is added by UseItem after the
            // request is sent.
            if (pTab.mExp > 0)
            {
                strValue += string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.GetExpTip).mStrContent, pTab.mExp * nCount);
                strValue += " ";
            }
            // Commander experience, talent points and currencies are applied directly to the
            // player at this point. This happens before the magic cube returns and before the
            // bag-space check further down.
            if (pTab.mCommExp > 0)
            {
                Player.AddCommanderExp((uint)(pTab.mCommExp * nCount));

                tipDatas.AddMoney(CurrencyType.CMDEXP, (uint)(pTab.mCommExp * nCount));
                strValue += string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.GetCommanderExpTip).mStrContent, pTab.mCommExp * nCount);
                strValue += " ";
            }

            if (pTab.mTalentPoint > 0)
            {
                Player.AddTalentPoint((uint)(pTab.mTalentPoint * nCount));

                strValue += string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.GetTalentPointTip).mStrContent, (uint)(pTab.mTalentPoint * nCount));
                strValue += " ";
            }

            // The list position is the currency: index i is cast to CurrencyType. A currency
            // without a case in the switch is still granted and recorded in tipDatas, but it adds
            // only a space to the text.
            for (int i = 0; i < pTab.mCurrency.Count; i++)
            {
                if (pTab.mCurrency[i] <= 0)
                {
                    continue;
                }

                // For example, mCurrency[i] of 100 with nCount 3 adds 300.
                uint currencyAdd = (uint)(pTab.mCurrency[i] * nCount);
                Player.PlayerBase.AddCurrency((CurrencyType)i, currencyAdd);

                tipDatas.AddMoney((CurrencyType)i, currencyAdd);

                switch (i)
                {
                    case (int)CurrencyType.TOKEN:
                        strValue += string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.GetRmbTip).mStrContent, currencyAdd);
                        break;
                    case (int)CurrencyType.PHYSICAL:
                        strValue += string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.GetPhysicalTip).mStrContent, currencyAdd);
                        break;
                    case (int)CurrencyType.MONEY:
                        strValue += string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.GetKejingTip).mStrContent, currencyAdd);
                        break;
                    case (int)CurrencyType.ORE:
                        strValue += string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.GetZhongqingTip).mStrContent, currencyAdd);
                        break;
                    case (int)CurrencyType.SENIORORE:
                        strValue += string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.GetAnwuzhiTip).mStrContent, currencyAdd);
                        break;
                    case (int)CurrencyType.TRANSMITCOUNT:
                        strValue += string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.GetTransmitTip).mStrContent, currencyAdd);
                        break;
                    case (int)CurrencyType.BUILDQUEUE:
                        strValue += string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.GetBuildQueueTips).mStrContent, currencyAdd);
                        break;
                    case (int)CurrencyType.WAFER:
                        strValue += string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.GetWaferTips).mStrContent, currencyAdd);
                        break;
                }

                strValue += " ";
            }

            bool bMagic = false;
            // Each pass checks the same item, so the result is the same for every pass. A trigger
            // item with no ChangeFactory building above level 0 fails with a message before any
            // items are staged.
            for (int i = 0; i < nCount; i++)
            {
                if (pTab.mMagicFlag == 1)
                {
                    //使用魔法立方
                    if (MagicAddLogic.IsTrigerMagicAddTech(uItemID))
                    {
                        //判断是否有可升级的魔法阵
                        int iMaxLv = HomeData.GetBuildHighestLvByType((int)BuildType.ChangeFactory, true);
                        if (iMaxLv <= 0)
                        {
                            CommonTip.PushMsg(STRDIC_TYPE.PlayerCurNoBuild,StrDicField.GetStr(STRDIC_TYPE.BuildTypeName10));
                            return false;
                        }
                    }

                    if (MagicAddLogic.CheckMagicAddTechOpen_UseItem(uItemID))
                    {
                        bMagic = true;
                    }
                }
            }

            if (bMagic)
            {
                strValue += string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.GetMagicaddTip).mStrContent);
                strValue += " ";
            }
            else
            {
                // A magic cube item whose feature is not open fails here with a tip.
                if (pTab.mMagicFlag == 1)
                {
                    //不能使用魔法阵
                    CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.TroopFactoryYetOpen).mStrContent);
                    return false;
                }
            }

            strValue += UseItemAddItem(pTab, nCount);

            if (strValue.Length > 0)
            {
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.GetSomething).mStrContent + strValue);
            }
        }
        else
        {
            // Each use copies the pool id list and rolls it with the local use-item seed.
            // Equipment and item awards are then tallied by miType, one per award entry.
            Dictionary<int, int> itemDic = new Dictionary<int, int>();
            Dictionary<int, int> equipDic = new Dictionary<int, int>();
            for (int i = 0; i < nCount; i++)
            {
                List<uint> PoolSelList2 = new List<uint>();
                foreach (uint kp in pTab.mPoolID)
                {
                    PoolSelList2.Add(kp);
                }

                var result = PlayerInterface.AddAwardPool(PoolSelList2, 0, (uint)RandomSeedType.eRST_USEITEM, tipDatas);
                    //奖池使用CSPoolPick，不用CSReqUseItem，所以此处使用本地概率
                foreach (var v in result)
                {
                    if (v.mAwdField.miAwardType == (int)AwardInfoField.AwardType.eEquip)
                    {
                        if (equipDic.ContainsKey(v.mAwdField.miType))
                        {
                            equipDic[v.mAwdField.miType]++;
                        }
                        else
                        {
                            equipDic[v.mAwdField.miType] = 1;
                        }
                    }
                    else if (v.mAwdField.miAwardType == (int)AwardInfoField.AwardType.eItem)
                    {
                        if (itemDic.ContainsKey(v.mAwdField.miType))
                        {
                            itemDic[v.mAwdField.miType]++;
                        }
                        else
                        {
                            itemDic[v.mAwdField.miType] = 1;
                        }
                    }
                }
            }

            //批量随机结果超过三种时只显示提示
			if(itemDic.Count>3)
			{
				// With more than three distinct item ids, one generic line replaces the per-item
				// list. The line is the commander chip text when the used item's logic type is
				// eRan, and the troop item text otherwise.
				ItemField pitem=Table<ItemField>.GetField((int)uItemID);
				if(pitem.mLogicType==(int)ItemLogicType.eRan)
				{
					strValue+=Table<StrDicField>.GetField((int)STRDIC_TYPE.GetCommanderChip).mStrContent;
				}
				else
				{
					strValue+=Table<StrDicField>.GetField((int)STRDIC_TYPE.GetTroopItem).mStrContent;
				}
				strValue+=" ";
			}
			else
			{
				foreach (KeyValuePair<int, int> kp in itemDic)
				{
					strValue += Table<ItemField>.GetField(kp.Key).mItemName + "x" + kp.Value;
					strValue += " ";
				}
			}

			// Equipment is always listed, whatever the number of item types.
			foreach (KeyValuePair<int, int> kp in equipDic)
            {
                EquipField equipField = Table<EquipField>.GetField(kp.Key);
                strValue += equipField.mColor + equipField.mEquipName + "x" + kp.Value;
                strValue += " ";
            }
        }

        // When the bag is full, the staged rewards are dropped and nothing is consumed, so no use
        // request is sent and no experience granted.
        if (!ItemOperate.CheckBagSpace())
        {
            CommonTip.PushMsg(STRDIC_TYPE.BagSpaceLess);
            ItemOperate.ClearTempBag();
            return false;
        }

        // Rewards are committed before the used items are deducted, nCount of them at once.
        ItemOperate.TempBagToPlayerBag();
        ItemOperate.ModifyItemNum(uItemID, (uint)nCount);

        if (strValue.Length > 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.GetSomething).mStrContent + strValue);
        }

        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_UseCommonItem, tipDatas);

        return true;
    }

    /// <summary>
    /// return whether use succ
    /// </summary>
    /// <param name="itField"></param>
    /// <param name="uCount"></param>
    /// <returns></returns>
    static private bool UseCommanderItem(ItemField itField, ushort uCount)
    {
        // The commander total is capped at 10. For example, 8 owned plus 3 used gives 11 and is
        // rejected, while 8 plus 2 is allowed.
        if (Player.Commander.Count + uCount > 10)
        {
            //指挥官达上限，不能添加新指挥官
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.CommanderLimitCount).mStrContent);

            return false;
        }

        // Adds one commander of the item's mRelyID per use, then consumes all uCount items
        // together.
        for (int i = 0; i < uCount; i++)
        {
            //创建增加指挥官
            CommanderOpeater.AddNewCommander((uint)itField.mRelyID);
        }

        ItemOperate.ModifyItemNum((uint)itField.mItemID, (uint)uCount);

        CommanderField pCommander = Table<CommanderField>.GetField(itField.mRelyID);

        string pStr = StrDicField.GetStr(STRDIC_TYPE.CommanderHaveAdd);
        pStr = string.Format(pStr, pCommander.mCommanderName);

        CommonTip.PushMsg(pStr);

        return true;
    }

    static private bool UseMineRobItem(ItemField mItem, ushort uCount)
    {
        // GetCapturedMining returns uint.MaxValue when there is no captured mine, which is the
        // case the existing message describes.
        uint uMining = Player.PlayerBase.mCapture.GetCapturedMining();
        if (uMining == uint.MaxValue)
        {
            //未在保护敌方俘虏，该道具无效，不消耗该道具，且提示给玩家
            string strTip = Table<StrDicField>.GetField((int)STRDIC_TYPE.UseItemCaptureProtectCardNoCapture).mStrContent;
            strTip = string.Format(strTip, mItem.mItemName);
            //弹出tip
            CommonTip.PushMsg(strTip);

            return false;
        }

        uint uOneDayCount = GameConfigField.GetValue(GameConfigKeys.CaptureDayRobItemCount);
        uint uUseCount = (uint)Player.PlayerBase.GetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT);
        // Only the count already used today is compared with the daily limit, not that count plus
        // uCount. With a limit of 5, 4 used and uCount 3, the use passes.
        if (uUseCount >= uOneDayCount)
        {
            string strOver = Table<StrDicField>.GetField((int)STRDIC_TYPE.UsetItemCaptureRobMaxCount).mStrContent;
            strOver = string.Format(strOver, uOneDayCount.ToString());

            CommonTip.PushMsg(strOver);

            return false;
        }

        string strOK = StrDicField.GetStr(STRDIC_TYPE.UseItemCaptureUseRobCardOK);
        strOK = string.Format(strOK, uCount.ToString());
        CommonTip.PushMsg(strOK);

        // Adds uCount to the daily counter, then consumes the items.
        PlayerInterface.AddDayRobItemUseCount(uCount);
        ItemOperate.ModifyItemNum((uint)mItem.mItemID, (uint)uCount);

        return true;
    }
    /// <summary>
    /// Applies the same capture check as the rob card, but has no daily limit and shows no success
    /// tip.
    /// </summary>
    static private bool UseMineProtect(ItemField mItem, ushort uCount)
    {
        uint uMining = Player.PlayerBase.mCapture.GetCapturedMining();
        if (uMining == uint.MaxValue)
        {
            //未在保护敌方俘虏，该道具无效，不消耗该道具，且提示给玩家
            string strTip = Table<StrDicField>.GetField((int)STRDIC_TYPE.UseItemCaptureProtectCardNoCapture).mStrContent;
            strTip = string.Format(strTip, mItem.mItemName);
            //弹出tip
            CommonTip.PushMsg(strTip);

            return false;
        }

        ItemOperate.ModifyItemNum((uint)mItem.mItemID, (uint)uCount);

        return true;
    }

    /// <summary>
    /// 使用改名道具
    /// </summary>
    static private void UseChangeNameItem(string newName)
    {
        // The request uses the configured rename item id with count 1 and the new name. The local
        // item count is not changed here.
        uint uID = GameConfigField.GetValue(GameConfigKeys.ChangeNameItemID);
        Player.SendMessage(new CSReqUseItem()
        {
            ItemID = uID,
            CurTime = Player.GetCurServerTime(),
            StrParam = newName,
            Count = 1,
        });
    }

    /// <summary>
    /// 使用宝箱道具
    /// </summary>
    static public ChestUseRet UseItemChests(ItemField Item, UseItemField pUseTab, int nCount,out AddAwardResultList AwardList)
    {
        int playerVipLv = Player.GetVIPLevel();
        bool HaveitemUse = false;
        if (Item.mLogicType == (int)ItemLogicType.eBox1)
        {  
            if (playerVipLv >= Item.mVipLevel)
                HaveitemUse = true;
            if (!HaveitemUse && ItemOperate.CheckItemNum((uint)Item.mNeedItemID, (uint)Item.mNeedItemCount) == true)
                HaveitemUse = true;

            if (!HaveitemUse)
            {
                AwardList = null;
                return ChestUseRet.OpenChestVipAndItemErr;
            } 
        }
        else if (Item.mLogicType == (int)ItemLogicType.eBox2)
        {
            if (playerVipLv >= Item.mVipLevel)
            {
                if (ItemOperate.CheckItemNum((uint)Item.mNeedItemID, (uint)Item.mNeedItemCount) == false)
                {
                    AwardList = null;
                    return ChestUseRet.OpenChestsItemError;
                }
                HaveitemUse = true;
            }
            else
            {
                AwardList = null;
                return ChestUseRet.OpenChestsVipLvError;
            }
        }
        else
        {
            AwardList = null;
            return ChestUseRet.ChestUseError;
        }

        if (HaveitemUse)
        {
            // The pools are rolled once into the temp bag. The bag check runs before anything is
            // committed, so a full bag leaves the chest and needed item untouched.
            ItemOperate.ClearTempBag();
            List<uint> PoolSelList2 = new List<uint>();
            foreach (uint kp in pUseTab.mPoolID)
            {
                PoolSelList2.Add(kp);
            }

            CostAndGetTipDataList tipDatas = new CostAndGetTipDataList();
            tipDatas.Clear();

            AwardList = PlayerInterface.AddAwardPool(PoolSelList2, 0, (uint)RandomSeedType.eRST_USEITEM, tipDatas);
                //奖池使用CSPoolPick，不用CSReqUseItem，所以此处使用本地概率

            if (!ItemOperate.CheckBagSpace())
            {
                ItemOperate.ClearTempBag();
                AwardList = null;
                return ChestUseRet.ChestUseBagSpaceLess;
            }

            ItemOperate.TempBagToPlayerBag();
            // After committing, the needed item count and one chest are deducted. The nCount
            // argument plays no part in this method.
            ItemOperate.ModifyItemNum((uint)Item.mNeedItemID, (uint)Item.mNeedItemCount);
            ItemOperate.ModifyItemNum((uint)Item.mItemID, 1);

            CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_OpenBoxItem, tipDatas);

            return ChestUseRet.ChestUseSucc;
        }
        AwardList = null;
        return ChestUseRet.ChestUseError;
    }

    /// <summary>
    /// 使用箱子钥匙
    /// </summary>
    /// <param name="Item"></param>
    /// <param name="pUseTab"></param>
    /// <param name="nCount"></param>
    /// <param name="AwardList"></param>
    /// <returns></returns>
    static public ChestUseRet UseChestsKey(ItemField Item, UseItemField pUseTab, int nCount, out AddAwardResultList AwardList)
    {
        int playerVipLv = Player.GetVIPLevel();
        bool HaveitemUse = false;
        if (Item.mLogicType == (int)ItemLogicType.eKey1)
        {
            if (ItemOperate.CheckItemNum((uint)Item.mNeedItemID, (uint)Item.mNeedItemCount) == false)
            {
                AwardList = null;
                return ChestUseRet.UseKeyNorFinChests;
            }
            HaveitemUse = true;
        }
        else if (Item.mLogicType == (int)ItemLogicType.eKey2)
        {   
            if (playerVipLv >= Item.mVipLevel)
            { 
                if (ItemOperate.CheckItemNum((uint)Item.mNeedItemID, (uint)Item.mNeedItemCount) == false)
                {
                    AwardList = null;
                    return ChestUseRet.UseKeyNorFinChests;
                }
                HaveitemUse = true;
            }
            else
            {
                AwardList = null;
                return ChestUseRet.OpenChestsVipLvError;
            }
        }
        else
        {
            AwardList = null;
            return ChestUseRet.ChestUseError;
        }

        if (HaveitemUse)
        {
            ItemOperate.ClearTempBag();

            List<uint> PoolSelList2 = new List<uint>();
            foreach (uint kp in pUseTab.mPoolID)
            {
                PoolSelList2.Add(kp);
            }

            CostAndGetTipDataList tipDatas = new CostAndGetTipDataList();
            tipDatas.Clear();

            AwardList = PlayerInterface.AddAwardPool(PoolSelList2, 0, (uint)RandomSeedType.eRST_USEITEM, tipDatas);
          
            if (!ItemOperate.CheckBagSpace())
            {
                ItemOperate.ClearTempBag();
                AwardList = null;
                return ChestUseRet.ChestUseBagSpaceLess;
            }

            ItemOperate.TempBagToPlayerBag();
            // Deducts one key first, then the required item count.
            ItemOperate.ModifyItemNum((uint)Item.mItemID, 1);
            ItemOperate.ModifyItemNum((uint)Item.mNeedItemID, (uint)Item.mNeedItemCount);

            CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_OpenBoxItem, tipDatas);

            return ChestUseRet.ChestUseSucc;
        }
        AwardList = null;
        return ChestUseRet.ChestUseError;
    }

    /// <summary>
    /// The number of gems is picked in two stages: a weighted choice between two ranges, then a
    /// random value from the chosen range. Each positive pool in mInevitablePools is rolled once.
    /// The remaining count is rolled from mRewardPools. A missing GemBagField row logs an error and
    /// fails without changing anything.
    /// </summary>
    static private bool UseGemBag(ItemField itField)
    {
        GemBagField tbl = Table<GemBagField>.GetField(itField.mItemID);
        if (null == tbl)
        {
            Debug.LogError("UseGemBag ERROR ID! " + itField.mItemID);
            return false;
        }

        ItemOperate.ClearTempBag();

        int resultNum = 0;//最终返送的宝石袋内的宝石数目

        // A roll below mRandCon1.m_Weight picks the first range, anything else picks the second.
        // For example, weights 70 and 30 with a roll of 45 use mRandCon1.
        int roll = RandomPro.GetRand((uint)RandomSeedType.eRST_USEITEM, 0, (int)(tbl.mRandCon1.m_Weight + tbl.mRandCon2.m_Weight));
        if (roll < tbl.mRandCon1.m_Weight)
        {
            resultNum = RandomPro.GetRand((uint)RandomSeedType.eRST_USEITEM, tbl.mRandCon1.m_From, tbl.mRandCon1.m_To);
        }
        else
        {
            resultNum = RandomPro.GetRand((uint)RandomSeedType.eRST_USEITEM, tbl.mRandCon2.m_From, tbl.mRandCon2.m_To);
        }

        // Counts only pools that were actually rolled, so zero or negative entries do not reduce
        // the random share.
        int resultCountPools = 0;//必掉奖励池

        Dictionary<int, int> getItem = new Dictionary<int, int>();

        AddAwardResultList result = null;
        List<uint> PoolSelList2 = new List<uint>();

        CostAndGetTipDataList tipDatas = new CostAndGetTipDataList();
        tipDatas.Clear();

        //重点需要掉落的
        foreach (int kp in tbl.mInevitablePools)
        {
            if (kp <= 0)
            {
                continue;
            }

            resultCountPools++;

            PoolSelList2.Clear();
            PoolSelList2.Add((uint)kp);

            result = PlayerInterface.AddAwardPool(PoolSelList2, 0, (uint)RandomSeedType.eRST_USEITEM, tipDatas);
                    //奖池使用CSPoolPick，不用CSReqUseItem，所以此处使用本地概率

            foreach (var v in result)
            {
                // Only item awards with a table row are tallied, each result counting as one
                // regardless of the amount awarded.
                if (v.mAwdField == null)
                {
                    continue;
                }
                if (v.mAwdField.miAwardType == (int)AwardInfoField.AwardType.eItem)
                {
                    //道具
                    ItemField itemF = Table<ItemField>.GetField(v.mAwdField.miType);
                    if (null == itemF)
                    {
                        continue;
                    }

                    if (getItem.ContainsKey(itemF.mItemID))
                    {
                        getItem[itemF.mItemID] += 1;
                    }
                    else
                    {
                        getItem.Add(itemF.mItemID, 1);
                    }
                }
            }
        }

        //随机掉落的
        resultNum -= resultCountPools;

        //待回送的奖池列表
        List<uint> listResultPool = new List<uint>();

        // The reward pool list is built once and reused for every roll.
        foreach (int pool in tbl.mRewardPools)
        {
            listResultPool.Add((uint)pool);
        }

        for (int i = 0; i < resultNum; ++i)
        {
            result = PlayerInterface.AddAwardPool(listResultPool, 0, (uint)RandomSeedType.eRST_USEITEM, tipDatas);
                    //奖池使用CSPoolPick，不用CSReqUseItem，所以此处使用本地概率

            foreach (var v in result)
            {
                if (v.mAwdField == null)
                {
                    continue;
                }
                if (v.mAwdField.miAwardType == (int)AwardInfoField.AwardType.eItem)
                {
                    //道具
                    ItemField itemF = Table<ItemField>.GetField(v.mAwdField.miType);
                    if (null == itemF)
                    {
                        continue;
                    }

                    if (getItem.ContainsKey(itemF.mItemID))
                    {
                        getItem[itemF.mItemID] += 1;
                    }
                    else
                    {
                        getItem.Add(itemF.mItemID, 1);
                    }
                }
            }
        }

        // On a full bag nothing is consumed, so it returns false and no use request is sent.
        if (!ItemOperate.CheckBagSpace())
        {
            CommonTip.PushMsg(STRDIC_TYPE.BagSpaceLess);
            ItemOperate.ClearTempBag();
            return false;
        }

        ItemOperate.TempBagToPlayerBag();
        // Exactly one gem bag is consumed per call.
        ItemOperate.ModifyItemNum((uint)itField.mItemID, 1);

        string strValueGet = StrDicField.GetStr(STRDIC_TYPE.GetSomething);
        // The message lists each tallied item name with its count after the generic received text.
        foreach (KeyValuePair<int, int> kp in getItem)
        {
            ItemField itemF = Table<ItemField>.GetField(kp.Key);
            strValueGet += " " + string.Format(StrDicField.GetStr(STRDIC_TYPE.ReturnItem), itemF.mItemName, kp.Value);
        }

        CommonTip.PushMsg(strValueGet);
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_OpenGemBoxItem, tipDatas);

        return true;
    }



}
