/*
 * Maps an 11-column talent skill row, keyed by its skill ID, onto fields read strictly in column
 * order through a running index. The atlas path gets Game.LanguageText and a slash prefixed, while
 * the image name is stored as read; any unparsable number logs the exception and makes Parse
 * return false.
 */
using System;
using UnityEngine;

public class TalentField : Field
{
	// default field count
	const uint count = 11;

	// 战阶技能ID
	public int mSkillID;

	// 可否初始化
	public int mIsInitSkill;

	// 技能激活等级
	public int mActiveLevel;

	// 需要技能ID
	public int mNeedSkillID;

	// 升级技能ID
	public int mNextSkillID;

	// 退级技能ID
	public int mLastSkillID;

	// 约束组
	public int mGroup;

	// 最大等级
	public int mMaxLevel;

	// 插入填充的位置
	public int mSlot;

	// 图集地址
	public string mAtlas;

	// 技能地址
	public string mImage;

	// Key
	public override int GetKey()
	{
		return mSkillID;
	}

	// Count
	public override uint GetCount() { return count; }

	// Parse
	public override bool Parse(string[] fields)
	{
		try
		{
			// Moving a column means moving its line as well, because every read takes the next
			// index.
			int	i		  = 0;
			mSkillID 	  = int.Parse(fields[i++]);
			mIsInitSkill  = int.Parse(fields[i++]);
			mActiveLevel  = int.Parse(fields[i++]);
			mNeedSkillID  = int.Parse(fields[i++]);

			mNextSkillID  = int.Parse(fields[i++]);
			mLastSkillID  = int.Parse(fields[i++]);
			mGroup		  = int.Parse(fields[i++]);
			mMaxLevel	  = int.Parse(fields[i++]);

			mSlot		  = int.Parse(fields[i++]);
			mAtlas		  = Game.LanguageText + "/" + fields[i++];
			mImage		  = fields[i++];
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}

		return true;
	}
}
