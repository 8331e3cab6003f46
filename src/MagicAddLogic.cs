/// <summary>
/// 星魂逻辑
/// </summary>
public class MagicAddLogic
{
	#region 服务器
	/// <summary>
	/// Minimum gap, in TimeUtil.TickCount units, between two accepted level-up requests.
	/// </summary>
	private const ulong muValidElapse = 1000;
	#endregion
	
	#region 功能开放
	/// <summary>
	/// 检查功能是否开放
	/// </summary>
	/// <returns>开放</returns>
	public static bool IsCanUseMagicAddFun()
	{
		// 1. 星魂法术通过建筑开放
		int d = HomeData.GetBuildHighestLvByType((int)BuildType.ChangeFactory);
		// The feature is open once any ChangeFactory building has a level above zero.
		return d > 0;
	}
	
	/// <summary>
	/// 打开星魂法术
	/// </summary>
	public static void CheckMagicAddTechOpen_Build()
	{
		// 法术科技的开启
		int d = HomeData.GetBuildHighestLvByType((int)BuildType.ChangeFactory);
		
		foreach(MagicAddOpenField kvp in Table<MagicAddOpenField>.GetElemAt())
		{
			// Each tech not yet owned is added at level 0 when its required building level is
			// non-negative and reached. An achievement event fires for each one added.
			if (!Player.Technologys.ContainsKey(kvp.miID)
			    && kvp.miBuildLv >= 0 && d >= kvp.miBuildLv)
			{
				TechnologyArchive ta = new TechnologyArchive();
				ta.muTechnologyId = (uint)kvp.miID;
				ta.muTechnologyLevel = 0;
				Player.Technologys.Add((int)ta.muTechnologyId,ta);
				
				//打开了一个法术科技增加数量
				Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_MAGIC,0,0);
			}
		}
	}

	/// <summary>
	/// 打开星魂,若已打开返回false
	/// </summary>
	public static bool CheckMagicAddTechOpen_UseItem(uint aItemID)
	{
		bool isOpenOne = false;
		foreach(MagicAddOpenField kvp in Table<MagicAddOpenField>.GetElemAt())
		{
			// Every unowned entry bound to this item is opened. The result is false when no entry
			// matches or all matching ones are already owned.
			if (!Player.Technologys.ContainsKey(kvp.miID)
			    && kvp.miItemID == aItemID)
			{
				TechnologyArchive ta = new TechnologyArchive();
				ta.muTechnologyId = (uint)kvp.miID;
				ta.muTechnologyLevel = 0;
				Player.Technologys.Add((int)ta.muTechnologyId,ta);
				isOpenOne = true;
				
				//打开了一个法术科技增加数量
				Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_MAGIC,0,0);
			}
		}
		return isOpenOne;
	}
	
	/// <summary>
	/// 是否是触发星魂科技道具
	/// </summary>
	public static bool IsTrigerMagicAddTech(uint aItemID)
	{
		// Only the table is checked, so this is true even if the tech is already opened.
		foreach(MagicAddOpenField kvp in Table<MagicAddOpenField>.GetElemAt())
		{
			if (kvp.miItemID == aItemID)
			{
				return true;
			}
		}
		
		return false;
	}
	#endregion
	
	#region 降级
	/// <summary>
	/// 法术附加技能降级
	/// </summary>
	public static void MagicAddTechLvDown(uint aMagicAddID)
	{
		// type stays -1 and nmey 0 unless MagicAddTechLvDownInfo finds spent money. Without it
		// nothing is refunded or reset.
		int type = -1;
		int nmey = 0;
		
		//----------------------
		MagicAddTechLvDownInfo(aMagicAddID, out type, out nmey);
		
		//----------------------
		if(type >= 0 && nmey > 0)
		{
            CostAndGetTipDataList cDataList = new CostAndGetTipDataList() ;
            cDataList.Clear();
			//----------------------
			Player.PlayerBase.AddCurrency((CurrencyType)type,(uint)nmey);
			
			//----------------------
			//策划需求，增加获取弹板
            cDataList.AddMoney((CurrencyType)type,(uint)nmey);

			//----------------------
			TechnologyArchive ta = Player.Technologys[(int)(aMagicAddID / 100)];
			ta.muTechnologyLevel = 0;
			
			SendMagicAddTechLvDownMsg(aMagicAddID);
			
			// 通知客户端更新
			object[] argList = new object[] { (int)(aMagicAddID / 100) };
			EventMgr.FireEvent(EventEnum.OnMagicAddTechUp, argList);
					
			MagicAddField cField = Table<MagicAddField>.GetField((int)aMagicAddID);
			CommonTip.PushMsg(STRDIC_TYPE.MagicTechLvDownTipEx,cField.mstrName,CurrencyField.GetMoneyNameByMoneyType(type),nmey);

            CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_MagicTechLvDown, cDataList);
		}
	}

	public static void MagicAddTechLvDownInfo(uint aMagicAddID, out int aMoneyType, out int aMoneyNum)
	{
		// An unknown row yields type -1 and amount 0, which MagicAddTechLvDown treats as nothing
		// to refund.
		if (!Table<MagicAddField>.IsHaveField((int)aMagicAddID))
		{
			aMoneyType = -1;
			aMoneyNum = 0;
			return;
		}
		
		int iclass = (int)aMagicAddID / 100;
		
		//----------------------
		int type = -1;
		int nmey = 0;
		
		// The loop sums the cost of every level already bought. For example, row 703 adds rows
		// 700, 701 and 702. The currency type comes from the first of those rows only.
		for(int i = 0; i < (int)aMagicAddID % 100; ++i)
		{
			int nTableID = iclass * 100 + i;
			
			MagicAddField cField = Table<MagicAddField>.GetField(nTableID);
			if (type == -1)
			{
				type = cField.miLvUpMoneyType;
			}
			
			if (cField.miLvUpMoney > 0)
			{
				nmey += cField.miLvUpMoney;
			}
		}
		
		aMoneyType = type;
		aMoneyNum  = nmey;
	}
	#endregion
	
	#region 升级
	/// <summary>
	/// 法术附加技能提升
	/// </summary>
	public static void MagicAddTechLvUp(uint aMagicAddID)
	{
		// 1. 服务器防止道具
		if (!CheckLvupEclapseTime())
		{
			// A request inside the throttle window is refused with a tip and no cost.
			CommonTip.PushMsg(STRDIC_TYPE.ApmHotHigt);
			return;
		}
		
		// 2. 表格操作
		MagicAddField cField = Table<MagicAddField>.GetField(aMagicAddID);
		// 3. 客户端扣钱
		CommonCurrencyCmd cCmd = new CommonCurrencyCmd();
		cCmd.SetType(CurrencyLogicType.CULOGIC_MAGICTECHLVUP);
		cCmd.SetArgs(MagicAddTechLvUpCallBack, aMagicAddID);
		// The level only changes in MagicAddTechLvUpCallBack, which the currency command carries
		// with the row ID as its first argument.
		cCmd.AddCost((CurrencyType)cField.miLvUpMoneyType, (uint)cField.miLvUpMoney);	
		CurrencyExProxy.UseCurrency(cCmd);
	}
	public static void MagicAddTechLvUpCallBack(CommonCurrencyCmd aCmd)
	{
		// 1.获取参数
		uint aiDataID = aCmd.GetArg<uint>(0);
		MagicAddField cField = Table<MagicAddField>.GetField(aiDataID);
		// 2.计算升级等级
		uint uiTimeNow = (uint)Player.GetCurServerTime();
		byte uiLvRet = 0;
		// The three rates form consecutive bands. With rates 40, 20 and 10, a roll of 55 gives 15,
		// then -5, so the gain is 2 levels. A roll of 75 leaves 5 after all three, so the attempt
		// fails with 0.
		int ri = RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 0, 100);
		ri -= cField.miLvUp1Rate;
		if (ri <= 0)
			uiLvRet = 1;
		if (ri > 0)
		{
			ri -= cField.miLvUp2Rate;
			if (ri <= 0)
				uiLvRet = 2;
		}
		if (ri > 0)
		{
			ri -= cField.miLvUp3Rate;
			if (ri <= 0)
				uiLvRet = 3;
		}
		
		// The gain is capped at the first higher row whose first-tier rate is 0. For example, from
		// row 703 a rolled 3 with row 705 at the top stops the walk at 2, so the level lands on 5.
		byte uiLvRetReal = 0;
		if (uiLvRet > 0)
		{
			uiLvRetReal = 1;
			// 不可升级等级封顶
			for(; uiLvRetReal <= uiLvRet; ++uiLvRetReal)
			{
				if (Table<MagicAddField>.GetField((int)aiDataID + uiLvRetReal).miLvUp1Rate == 0)
				{
					break;
				}
			}
		}
		
		if (uiLvRetReal < uiLvRet)
			uiLvRet = uiLvRetReal;
		
		// 3客户端保存成功的NetData并更新操作结果
		TechnologyArchive ta = Player.Technologys[(int)(aiDataID / 100)];
		// The level is raised locally before the message is sent and before the event that
		// refreshes the open panel.
		ta.muTechnologyLevel += uiLvRet;
		
		SendMagicAddTechLvUpMsg(aiDataID, uiTimeNow, uiLvRet);

		//-------------------
		EventArgEx eventArg = new EventArgEx();
		eventArg.Add((int)(aiDataID / 100));
		EventMgr.FireEvent(EventEnum.OnMagicAddTechUp, eventArg);

		//-------------------
		if (uiLvRet == 0)
		{
			UIMgr.GetInstence().ShowUI(PathConfig.FailedUI);
			PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.smagic_LevelupFailed;
		}
		else
		{
			UIMgr.GetInstence().ShowUI(PathConfig.SuccesUI);
			PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.smagic_Levelup;
			Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_MAGIC,0,0);
		}
		
		// Plays whichever clip the branch above selected.
		PlayNormalSound.sui_AudioSource.audio.Play();
	}
	#endregion
	
	#region 附加操作
	/// <summary>
	/// 装备星魂附加技能
	/// </summary>
	public static void EquipMagicAdd(ulong aEquipId,uint aMagicAddID)
	{
		// Both the equipment store and the ship-equipment store are searched for the GUID.
		EquipArchive acticleByGuid = ItemOperate.GetEquipArchiveByGUID((long)aEquipId);
		if (acticleByGuid == null)
		{
			acticleByGuid = ItemOperate.GetShipEquipArchiveByGUID((long)aEquipId);
		}
		if (acticleByGuid.mMagicAdd == aMagicAddID)
		{
			CommonTip.PushMsg(STRDIC_TYPE.MagicAddSameID);
			return;
		}
		
		// The action is allowed only in the player's own home, a friend's home or an alliance
		// member's home.
		if (!HomeDataSource.IsInSelfHome() && !RelationMgr.IsFriend(OtherPlayer.PlayerGuid) && !HomeDataSource.InAllianceMemberHome())
		{
			CommonTip.PushMsg(STRDIC_TYPE.NotFriendCantOpFun);
			return;
		}
		
		//--------------
		MagicAddField magicAddField = Table<MagicAddField>.GetField((int)aMagicAddID);
		CommonCurrencyCmd commCurCmd = new CommonCurrencyCmd();
		commCurCmd.SetType(CurrencyLogicType.CULOGIC_MAGICADDEQUIP);
		commCurCmd.SetArgs(EquipMagicAddCallBack, aEquipId, aMagicAddID);
		// The attach cost uses the miMagicAdd currency fields, not the level-up ones.
		// EquipMagicAddCallBack applies the change once the command completes.
		commCurCmd.AddCost((CurrencyType)magicAddField.miMagicAddMoneyType, (uint)magicAddField.miMagicAddMoney);
		CurrencyExProxy.UseCurrency(commCurCmd);
	}
	
	public static void EquipMagicAddCallBack(CommonCurrencyCmd aCmd)
	{
		ulong arg  = aCmd.GetArg<ulong>(0);
		uint arg2 = aCmd.GetArg<uint>(1);
		EquipArchive equipArchive = ItemOperate.GetEquipArchiveByGUID((long)arg);
		if (equipArchive == null)
		{
			equipArchive = ItemOperate.GetShipEquipArchiveByGUID((long)arg);
		}
		// The archive is changed locally before the message is sent. Listeners then receive
		// OnMagicAdd, and OnUpdateEquip with the equipment ID.
		equipArchive.mMagicAdd = arg2;
		SendMagicAddMsg(arg, arg2);
		EventMgr.FireEvent(EventEnum.OnMagicAdd);
		EventMgr.FireEvent(EventEnum.OnUpdateEquip, new object[]
		{
			arg
		});
	}
	#endregion
	
	#region 内部私有
	private static ulong muCtrlTime = 0;// 首次通过控制服务器时间
	/// <summary>
	/// A call passes only when more than muValidElapse ticks have gone by since the last passing
	/// call. Only a passing call moves the stamp.
	/// </summary>
	private static bool CheckLvupEclapseTime()
	{
		ulong ulTimeNow = (ulong)TimeUtil.TickCount;
		if (ulTimeNow - muCtrlTime > muValidElapse)
		{
			muCtrlTime = ulTimeNow;
			return true;
		}
		return false;
	}
	
	private static void SendMagicAddTechLvUpMsg(uint aMagicAddID,uint aCalcTime,byte aUpNum)
	{
		CGEquipMagicLvUp sendMessage = new CGEquipMagicLvUp();
		sendMessage.MagicAddID       = aMagicAddID;
		sendMessage.SendTime         = aCalcTime;
		sendMessage.LvUpNum          = aUpNum;
		Player.SendMessage(sendMessage);
		// The game message goes first, followed by a CRC notice under the matching logic ID.
		CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_MAGICADD_TECHLVUP);
	}
	
	private static void SendMagicAddTechLvDownMsg(uint aMagicAddID)
	{
		CGEquipMagicLvDown sendMessage = new CGEquipMagicLvDown();
		sendMessage.MagicAddID = aMagicAddID;
		Player.SendMessage(sendMessage);
		CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_MAGICADD_TECH_LVDOWN);
	}

	private static void SendMagicAddMsg(ulong aEquipId,uint aMagicAddID)
	{
		CGEquipMagicAdd cGMsg = new CGEquipMagicAdd();
		cGMsg.EquidID      = aEquipId;
		cGMsg.MaigcAddID = aMagicAddID;
		cGMsg.SendTime    = Player.GetCurServerTime();
		// OtherPlayerID 0 marks the player's own home. Elsewhere the permission check is repeated,
		// and a refusal returns before any message, sound or success UI.
		if (HomeDataSource.IsInSelfHome())
		{
			cGMsg.OtherPlayerID = 0;
		}
		else
		{
			if (!RelationMgr.IsFriend(OtherPlayer.PlayerGuid) && !HomeDataSource.InAllianceMemberHome())
			{
				CommonTip.PushMsg(STRDIC_TYPE.NotFriendCantOpFun);
				return ;
			}
			cGMsg.OtherPlayerID = OtherPlayer.PlayerGuid;
		}
		
		Player.SendMessage(cGMsg);
		CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_MAGICADD_EQUIPADD);
		
		// The attach sound and success window play only after the message has gone out.
		PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.smagic_AddTo;
		PlayNormalSound.sui_AudioSource.audio.Play();
		UIMgr.GetInstence().ShowUI(PathConfig.SuccesUI);
	}
	#endregion
}
