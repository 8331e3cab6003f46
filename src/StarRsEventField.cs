/*
 * Maps one row of a star event table to an event: an ID, an event type, then columns from index 2
 * whose meaning depends on the type. Parse reads the type first and lets it decide whether the
 * remaining columns become currency costs, item costs, a monster ID, an equipment ID or a list of
 * player award pools. Columns a type does not use are left unread.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StarRsEventField : Field
{
	// default field count
	const uint MAX_COUNT = 12;

	// EventID
	public int mEventID;
	// 类型
	public StarRsEventType mEventType;
	// 需求的资源类型
	public System.Collections.Generic.Dictionary<CurrencyType, uint> mNeedMoney = new System.Collections.Generic.Dictionary<CurrencyType, uint>();
	// 需求的物品
	public System.Collections.Generic.Dictionary<uint, uint> mNeedItem = new System.Collections.Generic.Dictionary<uint, uint>();
	// 打斗怪物
	public uint mMonsterID = 0xFFFFFFFF;
	// 获得的装备，可重复
	public uint mEquipID = 0xFFFFFFFF;
	// 玩家抽哪个奖池，哪个类型(水晶矿，魔法球，坐骑)
	public System.Collections.Generic.List<StarRsPlayerEventParam> mPlayerAwardList = new System.Collections.Generic.List<StarRsPlayerEventParam>();

	// Key
	public override int GetKey()
	{
		return mEventID;
	}

	// Count
	public override uint GetCount() { return MAX_COUNT; }

	// Parse
	public override bool Parse(string[] fields)
	{
		try
		{
			mEventID = int.Parse(fields[0]);
			mEventType = (StarRsEventType)int.Parse(fields[1]);

			// field walks the columns after ID and type; the pair loops read five pairs, which
			// covers columns 2 to 11 and matches the MAX_COUNT of 12.
			uint field = 2;
			switch(mEventType)
			{
				case StarRsEventType.STAR_RSEVT_MONEY:
					for (uint i=0; i<5; i++)
					{
						// Parsing as int then casting turns "-1" into 0xFFFFFFFF, which the check
						// below treats as an empty slot, as it does a zero count.
						uint type = (uint)int.Parse(fields[field++]);
						uint count = (uint)int.Parse(fields[field++]);
						if (type == 0xFFFFFFFF || count == 0)
							continue;

						// A currency type repeated in one row makes Dictionary.Add throw, so the
						// row fails and Parse returns false.
						mNeedMoney.Add((CurrencyType)type, count);
					}

					break;
				case StarRsEventType.STAR_RSEVT_ITEM:
					for (uint i=0; i<5; i++)
					{
						uint type = (uint)int.Parse(fields[field++]);
						uint count = (uint)int.Parse(fields[field++]);
						if (type == 0xFFFFFFFF || count == 0)
							continue;

						mNeedItem.Add(type, count);
					}
					
					break;
				case StarRsEventType.STAR_RSEVT_MONSTER:
					mMonsterID = (uint)int.Parse(fields[field++]);
					break;
				case StarRsEventType.STAR_RSEVT_EQUIP:
					mEquipID = (uint)int.Parse(fields[field++]);
					break;
				case StarRsEventType.STAR_RSEVT_PLAYER:
					for (uint i=0; i<5; i++)
					{
						// uint.Parse throws on negatives; a slot is kept only when both level and
						// pool ID are above zero, so (0, 3) is dropped.
						uint level = uint.Parse(fields[field++]);
						uint poolid = uint.Parse(fields[field++]);
						if (level > 0 && poolid > 0)
						{
							StarRsPlayerEventParam pe = new StarRsPlayerEventParam();
							pe.mMaxLevel = level;
							pe.mAwardPoolID = poolid;
							mPlayerAwardList.Add(pe);
						}
					}
					break;
			}
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}

		return true;
	}
}
