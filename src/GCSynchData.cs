/*
 * Applies a server sync whose leading int is a bit mask naming which player values follow.
 * FromBuffer tests each flag in a fixed order and pops only the fields for set flags, so that
 * order must match the sender's exactly; a few flags carry a value that is read and dropped.
 * ProcessMessage then tests the same flags and writes the values into player and home state. These
 * cover currencies, experience, random seeds, name, tech, buildings, ships, missions and items,
 * and a rename event fires for a new name. One tech branch can return early, which skips every
 * flag tested after it.
 */
using UnityEngine;

#pragma warning disable 219

public class GCSynchData : Message
{
	/// <summary>
	/// Each member is a single bit, so several can be set at once. Bit 14 has no member, and any
	/// bit without a case is ignored.
	/// </summary>
	public enum RetType
	{
		RET_INVALID			= 0,
		RET_TOKEN			= 1 << 0,
		RET_MONEY			= 1 << 1,
		RET_ORE				= 1 << 2,
		RET_SENIOR_ORE		= 1 << 3,
		RET_TIME			= 1 << 4,
		RET_PHYSICAL		= 1 << 5,
		RET_TRANSMIT		= 1 << 6,
		RET_CASH			= 1 << 7,
		RET_ARENA			= 1 << 8,
		RET_BUILD_QUEUE		= 1 << 9,
		RET_WAFER			= 1 << 10,
		RET_ENDLESS			= 1 << 11,
		RET_COMMANDER_EXP	= 1 << 12,
		RET_FRIENDMONEY		= 1 << 13,
		RET_GAMBLINGMONEY1	= 1 << 15,
		RET_GAMBLINGMONEY2	= 1 << 16,
		RET_GUID_SERIAL     = 1 << 17,
		RET_RANDOM_SEED     = 1 << 18,
		RET_PLAYER_EXP      = 1 << 19,
		RET_TALENT_MAX      = 1 << 20,
		RET_RANDOM_USE_TIMES = 1 << 21,
		RET_PLAYER_NICK_NAME = 1 << 22,
		RET_TECH_FULL_LEVEL		= 1 << 23,		//全科技开放到自己所修建的最大级
		RET_BUILDING_LEVEL_UP	= 1 << 24,		//建筑升级到给定级数(GUID为0时表示全部建筑升级)
		RET_OPEN_ALL_TECH		= 1 << 25,		//开启所有科技
		RET_MAGIC_FULL_LEVEL	= 1 << 26,		//全能力提升到给定级数
		RET_SHIP_FULL_LEVEL		= 1 << 27,		//所有旗舰提升到给定阶级
		RET_MISSION_ADD		    = 1 << 28,		//增加任务$MissionID和结束状态$MissionFinish
		RET_ITEM				= 1 << 29,		//增加道具$ItemID和数量$ItemNum
		RET_EQUIP				= 1 << 30,		//增加装备$EquipID
	}

	/// <summary>
	/// The flag mask; both methods read it as a signed int.
	/// </summary>
	private int mType = 0;
	private uint mToken = 0;
	private uint mMoney = 0;
	private uint mOre = 0;
	private uint mSeniorOre = 0;
	private uint mPhysical = 0;
	private uint mTransmit = 0;
	private uint mArena = 0;
	private uint mBuildQueue = 0;
	private uint mWafer = 0;
	private uint mEndless = 0;
	private uint mCommanderExp = 0;
	private uint mGUIDSerial = 0;
	private uint mPlayerExp = 0;

	private uint muFriendMoney = 0;
	private uint muRandomUseTime = 0;
	//玩家昵称
	private string mPlayerName;
	//建筑类 guid
	private ulong	mBuildingGUID = 0;
	//建筑类 等级
	private uint	mBuildingLevel = 0;
	//任务ID
	private uint	mMissionID = 0;
	//任务完成标识
	private byte	mMissionFinish = 0;
	//道具ID
	private uint	mItemID = 0;
	//道具数量
	private uint	mItemNum = 0;
	//装备ID（有装备ID，一定是+1级）
	private uint	mEquipID = 0;

	private uint muGamblingMoney1 = 0;
	private uint muGamblingMoney2 = 0;

	/// <summary>
	/// Eleven seeds, one per random stream index 0 to 10.
	/// </summary>
	private uint[] mRandomSeed = new uint[11];
	
	public GCSynchData()
		: base(87)
	{
	}
	
	public override Message CreateMessage()
	{
		return new GCSynchData();		
	}
	
	public override void FromBuffer(Session s)
	{
		// The mask must be read before any field, since it alone says which fields are present.
		s.PopRecvBuffer(out mType);
		if ((mType & (int)RetType.RET_TOKEN) != 0)
		{
			s.PopRecvBuffer(out mToken);
		}
		
		if ((mType & (int)RetType.RET_MONEY) != 0)
		{
			s.PopRecvBuffer(out mMoney);
		}
		
		if ((mType & (int)RetType.RET_ORE) != 0)
		{
			s.PopRecvBuffer(out mOre);
		}
		
		if ((mType & (int)RetType.RET_SENIOR_ORE) != 0)
		{
			s.PopRecvBuffer(out mSeniorOre);
		}
		
		if ((mType & (int)RetType.RET_TIME) != 0)
		{
			// Read only to advance past the value; it is discarded.
			uint t = 0;
			s.PopRecvBuffer(out t);
		}
		
		if ((mType & (int)RetType.RET_PHYSICAL) != 0)
		{
			s.PopRecvBuffer(out mPhysical);
		}
		
		if ((mType & (int)RetType.RET_TRANSMIT) != 0)
		{
			s.PopRecvBuffer(out mTransmit);
		}
		
		if ((mType & (int)RetType.RET_CASH) != 0)
		{
			// Also popped and dropped, so cash is never applied.
			uint t = 0;
			s.PopRecvBuffer(out t);
		}

		if ((mType & (int)RetType.RET_ARENA) != 0)
		{
			s.PopRecvBuffer(out mArena);
		}

		if ((mType & (int)RetType.RET_BUILD_QUEUE) != 0)
		{
			s.PopRecvBuffer(out mBuildQueue);
		}

		if ((mType & (int)RetType.RET_WAFER) != 0)
		{
			s.PopRecvBuffer(out mWafer);
		}
		if ((mType & (int)RetType.RET_ENDLESS) != 0)
		{
			s.PopRecvBuffer(out mEndless);
		}

		// Friend money is read before commander experience here, unlike the enum order; the sender
		// must write it in this same order.
		if ((mType & (int)RetType.RET_FRIENDMONEY) != 0)
		{
			s.PopRecvBuffer(out muFriendMoney);
		}

		if ((mType & (int)RetType.RET_GAMBLINGMONEY1) != 0)
		{
			s.PopRecvBuffer(out muGamblingMoney1);
		}

		if ((mType & (int)RetType.RET_GAMBLINGMONEY2) != 0)
		{
			s.PopRecvBuffer(out muGamblingMoney2);
		}
		if ((mType & (int)RetType.RET_COMMANDER_EXP) != 0)
		{
			s.PopRecvBuffer(out mCommanderExp);
		}
		
		if ((mType & (int)RetType.RET_GUID_SERIAL) != 0)
		{
			s.PopRecvBuffer(out mGUIDSerial);
		}

		if ((mType & (int)RetType.RET_RANDOM_SEED) != 0)
		{
			// All eleven seeds are read when the flag is set, never fewer.
			for (uint i = 0; i < 11;++i )
			{
				s.PopRecvBuffer(out mRandomSeed[i]);
			}
		}

		if ((mType & (int)RetType.RET_PLAYER_EXP) != 0)
		{
			s.PopRecvBuffer(out mPlayerExp);
		}

		if ((mType & (int)RetType.RET_TALENT_MAX) != 0)
		{
			// The talent flag carries one int that is discarded; ProcessMessage acts on the flag
			// alone.
			int timeout = 0;
			s.PopRecvBuffer(out timeout);
		}
		if ((mType & (int)RetType.RET_RANDOM_USE_TIMES) != 0)
		{
			s.PopRecvBuffer(out muRandomUseTime);
		}
		if ((mType & (int)RetType.RET_PLAYER_NICK_NAME) != 0)
		{			
			s.PopRecvBuffer(out mPlayerName);
		}
        if ((mType & (int)RetType.RET_TECH_FULL_LEVEL) != 0)
        {
            int timeout = 0;
            s.PopRecvBuffer(out timeout);
        }
		if ((mType & (int)RetType.RET_BUILDING_LEVEL_UP) != 0)
		{
			// The building GUID and its target level travel together.
			s.PopRecvBuffer(out mBuildingGUID);
			s.PopRecvBuffer(out mBuildingLevel);
		}
		if ((mType & (int)RetType.RET_OPEN_ALL_TECH) != 0)
		{
			int timeout = 0;
			s.PopRecvBuffer(out timeout);
		}
		if ((mType & (int)RetType.RET_MAGIC_FULL_LEVEL) != 0)
		{
			int timeout = 0;
			s.PopRecvBuffer(out timeout);
		}
		if ((mType & (int)RetType.RET_SHIP_FULL_LEVEL) != 0)
		{
			int timeout = 0;
			s.PopRecvBuffer(out timeout);
		}
		if ((mType & (int)RetType.RET_MISSION_ADD) != 0)
		{
			s.PopRecvBuffer(out mMissionID);
			s.PopRecvBuffer(out mMissionFinish);
		}
		// Equip is read before item, the reverse of their bit order.
		if ((mType & (int)RetType.RET_EQUIP) != 0)
		{
			s.PopRecvBuffer(out mEquipID);
		}
		if ((mType & (int)RetType.RET_ITEM) != 0)
		{
			s.PopRecvBuffer(out mItemID);
			s.PopRecvBuffer(out mItemNum);
		}
	}
	
	public override void ProcessMessage(Session s)
	{
		// Each currency flag replaces the stored amount through SetCurrency rather than adding to
		// it.
		if ((mType & (int)RetType.RET_TOKEN) != 0)
		{
			Player.PlayerBase.SetCurrency(CurrencyType.TOKEN, mToken);
		}
		
		if ((mType & (int)RetType.RET_MONEY) != 0)
		{
			Player.PlayerBase.SetCurrency(CurrencyType.MONEY, mMoney);
		}
		
		if ((mType & (int)RetType.RET_ORE) != 0)
		{
			Player.PlayerBase.SetCurrency(CurrencyType.ORE, mOre);
		}
		
		if ((mType & (int)RetType.RET_SENIOR_ORE) != 0)
		{
			Player.PlayerBase.SetCurrency(CurrencyType.SENIORORE, mSeniorOre);
		}
		
		if ((mType & (int)RetType.RET_PHYSICAL) != 0)
		{
			Player.PlayerBase.SetCurrency(CurrencyType.PHYSICAL, mPhysical);
		}
		
		if ((mType & (int)RetType.RET_TRANSMIT) != 0)
		{
			Player.PlayerBase.SetCurrency(CurrencyType.TRANSMITCOUNT, mTransmit);
		}
		
		if ((mType & (int)RetType.RET_ARENA) != 0)
		{
			Player.PlayerBase.SetCurrency(CurrencyType.ARENASCORE, mArena);
		}
		
		if ((mType & (int)RetType.RET_BUILD_QUEUE) != 0)
		{
			Player.PlayerBase.SetCurrency(CurrencyType.BUILDQUEUE, mBuildQueue);
		}
		
		if ((mType & (int)RetType.RET_WAFER) != 0)
		{
			Player.PlayerBase.SetCurrency(CurrencyType.WAFER, mWafer);
		}
		if ((mType & (int)RetType.RET_COMMANDER_EXP) != 0)
		{
			// Commander experience and the GUID serial are assigned directly rather than through
			// SetCurrency.
			Player.PlayerBase.mCommanderExp = mCommanderExp;
		}
		
		if ((mType & (int)RetType.RET_GUID_SERIAL) != 0)
		{
			Player.PlayerBase.muGUIDSerial = mGUIDSerial;
		}
		
		if ((mType & (int)RetType.RET_RANDOM_SEED) != 0)
		{
			for (uint i = 0; i < 11;++i )
			{
				// The seed is stored on the player and then used to reseed random stream i.
				Player.PlayerBase.mRandSeeds[i] = mRandomSeed[i];
				RandomPro.SRand(i, Player.PlayerBase.mRandSeeds[i]);
			}
		}

		if ((mType & (int)RetType.RET_ENDLESS) != 0)
		{
			Player.PlayerBase.SetCurrency(CurrencyType.ENDLESSMONEY, mEndless);
		}
		if ((mType & (int)RetType.RET_FRIENDMONEY) != 0)
		{
			Player.PlayerBase.SetCurrency(CurrencyType.FRIENDMONEY, muFriendMoney);
		}
		
		if ((mType & (int)RetType.RET_GAMBLINGMONEY1) != 0)
		{
			Player.PlayerBase.SetCurrency(CurrencyType.GAMBLINGMONEY1, muGamblingMoney1);
		}
		
		if ((mType & (int)RetType.RET_GAMBLINGMONEY2) != 0)
		{
			Player.PlayerBase.SetCurrency(CurrencyType.GAMBLINGMONEY2, muGamblingMoney2);
		}

		if ((mType & (int)RetType.RET_PLAYER_EXP) != 0)
		{
			// Unlike the currencies, player experience is added, after a cast to int.
			Player.AddExp((int)mPlayerExp);
		}
		if ((mType & (int)RetType.RET_TALENT_MAX) != 0)
		{
			// Acts only on the flag; the value read for it was discarded.
			TalentOperator.GMTalent();
		}
		if((mType & (int)RetType.RET_RANDOM_USE_TIMES) != 0){
			Player.PlayerBase.SetPlayerMD(GameMD.MD_RANDOM_SEED_USE_TIME,muRandomUseTime);
		}
		if((mType & (int)RetType.RET_PLAYER_NICK_NAME) != 0){
			Player.PlayerBase.mszName=mPlayerName;
			EventMgr.FireEvent(EventEnum.ChangeNameSucess);
		}
        if ((mType & (int)RetType.RET_TECH_FULL_LEVEL) != 0)
        {
			// Uses the highest level built for building type 2. If that is zero, the return leaves
			// ProcessMessage at once, and building, tech, magic, ship, mission, equip and item
			// flags in the same message are not applied.
			uint iMax = (uint)HomeData.GetBuildHighestLvByType(2);
			if (iMax <= 0)
				return;

			foreach (TechnologyArchive objInfo in Player.Technologys.Values)
			{
				if (objInfo.muTechnologyId != 0)
				{
					if (!Table<TechOpenUpField>.IsHaveField((int)objInfo.muTechnologyId))
						continue;
					TechOpenUpField field = Table<TechOpenUpField>.GetField(objInfo.muTechnologyId);
					if (field == null)
						continue;
					// Only techs with a table row whose show flag is set are raised, and only
					// upward. For example, level 3 with a cap of 5 becomes 5, while level 6 stays
					// 6.
					if (field.mbShow && objInfo.muTechnologyLevel < iMax)
						objInfo.muTechnologyLevel = iMax;
				}
			}
        }
		if ((mType & (int)RetType.RET_BUILDING_LEVEL_UP) != 0)
		{
			// GUID 0 upgrades every building to the last entry in its build-table chain.
			if (mBuildingGUID == 0)
			{
				//修正建筑物数据
				foreach (BuildingArchive it in HomeDataSource.BuildDataList)
				{
					if (null == it)
						continue;

					//修正建筑数据最高级类型
					int nextIndex = -1;
					BulidField field = HomeTabLogic.GetBuildTab((int)it.m_uBuildType);
					// Follows mNextIndex until an entry has -1. For example, 101 → 102 → 103 with
					// 103 marked -1 leaves nextIndex 103. If the first entry already has -1,
					// nextIndex stays -1 and the building is left unchanged.
					while (field != null)
					{
						if (-1 != field.mNextIndex)
						{
							nextIndex = field.mNextIndex;
							field = HomeTabLogic.GetBuildTab(nextIndex);
						}
						else
							break;
					}

					if (0 != nextIndex)
					{
						if ((int)nextIndex != -1)
						{
							field = HomeTabLogic.GetBuildTab((int)nextIndex);
							if (null != field)
							{
								// The building type becomes the chain's final entry before the
								// model and tech checks are updated.
								it.m_uBuildType = (uint)nextIndex;

								//更新建筑模型
								Home.mHomeScirpt.SetBuildLevelModel(it);

								TechCenterDelegate.OnBuildChg_CheckTech(nextIndex, field.mLevel);
							}
						}
					}
				}
			}
			else
			{
				BuildingArchive pBuild = HomeData.GetBuildByGUID(mBuildingGUID);
				if (pBuild != null)
				{
					//主基地类型 *100 + 升级等级
					uint BASE = 100;
					// The hundreds part of the type is kept and the level replaces the last two
					// digits. For example, type 305 with level 7 gives 305/100*100+7 = 307.
					uint nNewType = (pBuild.m_uBuildType / BASE) * BASE + mBuildingLevel;
					pBuild.m_uBuildType = nNewType;

					//建筑模型更新
					Home.mHomeScirpt.SetBuildLevelModel(pBuild);

					BulidField field = HomeTabLogic.GetBuildTab((int)nNewType);
					if (field != null)
					{
						// The tech check is told the table row's own type and level, not nNewType.
						TechCenterDelegate.OnBuildChg_CheckTech(field.mType, field.mLevel);
					}
				}
			}
		}

		if ((mType & (int)RetType.RET_OPEN_ALL_TECH) != 0)
		{
			//开启所有科技的升级按钮
			foreach (TechOpenUpField field in Table<TechOpenUpField>.GetElemAt())
			{
				if (null == field)
					continue;
				if (!field.mbShow)
					continue;
				// Every shown tech gets at least level 1; techs already higher are not touched.
				TechnologyArchive objInfo = TecInterface.GetTechnologyArchive(field.TechID, true);
				if (objInfo != null)
				{
					if (objInfo.muTechnologyLevel < 1)
						objInfo.muTechnologyLevel = 1;
				}
			}
		}

		if ((mType & (int)RetType.RET_MAGIC_FULL_LEVEL) != 0)
		{
			//开启所有能力10级
			foreach (MagicAddOpenField field in Table<MagicAddOpenField>.GetElemAt())
			{
				if (null == field)
					continue;
				TechnologyArchive objInfo = TecInterface.GetTechnologyArchive(field.miID, true);
				if (objInfo != null)
				{
					// Each listed ability is raised to at least level 10; anything already at 10
					// or more is left alone.
					if (objInfo.muTechnologyLevel < 10)
						objInfo.muTechnologyLevel = 10;
				}
			}
		}

		if ((mType & (int)RetType.RET_SHIP_FULL_LEVEL) != 0)
		{
            //所有旗舰提升到最高阶级
            foreach (ShipArchive itr in Player.Ships)
			{
				if (null == itr)
					continue;
                LeadShipField field = Table<LeadShipField>.GetField(itr.muShipType);
                if (field == null)
                    continue;
                uint nMaxLv = (uint)field.mMaxLv;

                uint BASE = 100;
                // Same hundreds scheme as buildings. For example, ship type 1203 with a max level
                // of 5 gives 1205. The ship is skipped if that type has no table row.
                uint nNewType = (itr.muShipType / BASE) * BASE + nMaxLv;
                if (Table<LeadShipField>.GetField(nNewType) == null)
                    continue;
                itr.muShipType = nNewType;
			}
		}
		if ((mType & (int)RetType.RET_MISSION_ADD) != 0)
		{
			// The mission ID is narrowed to ushort. Any non-zero finish byte also marks the
			// mission finished.
			MissionData.Add((ushort)mMissionID);
			if (mMissionFinish > 0)
			{
				MissionData.SetFinish((ushort)mMissionID);
			}
		}
		if ((mType & (int)RetType.RET_EQUIP) != 0)
		{
			// The equip and item are handed to ItemOperate with the IDs and count read from the
			// message.
			ItemOperate.AddNewEquip(mEquipID);
		}
		if ((mType & (int)RetType.RET_ITEM) != 0)
		{
			ItemOperate.AddNewItem(mItemID, mItemNum);
		}
	}
}
