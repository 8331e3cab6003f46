/*
 * Parses one 13-column table row into an achievement record: ids, message bits, conditions, two
 * MDInfo triples and a currency reward. Parse reads the columns in a fixed order through a running
 * index, so the column order in the source must match. Any exception is logged and Parse returns
 * false, with the fields read before the failure already set.
 */
using System;
using UnityEngine;

public class AchievementsField : Field
{
	public int mID;								//成就ID
	public int mFinishBit;						//达成成就的消息Bit
	public int mAwardBit;						//领取奖励的消息Bit
	public int mType; 							//分类
	public int mConditionType; 					//条件类型( 1-单个条件，2-多个条件组合)
	/// <summary>
	/// Holds at most 50 values, so a column with more than 50 pipe-separated entries throws inside
	/// Parse and makes it return false.
	/// </summary>
	public int[] mCondition1 = new int[50]; 	//条件1 和mMd1对应
	public MDInfo mMd1; 						//mCondition1 和mMd1 对应
	public int mCondition2; 					//条件2 和mMd2对应
	public MDInfo mMd2; 						//mCondition2 和mMd2对应
	public int mCurrencyID; 					//获得的奖励货币
	public int mCurrencyNum; 					//获得的奖励值
	public string strName; 						//名字
	public string strTip; 						//描述
	private const uint count = 13; 				//13个列
	private const int Max_param_count = 50;

	public override int GetKey() { return mID; }
	public override uint GetCount() { return count; }

	public override bool Parse(string[] fields)
	{
		try
		{
			int i = 0;
			mID = int.Parse(fields[i++]);
			mFinishBit = int.Parse(fields[i++]);
			mAwardBit = int.Parse(fields[i++]);
			mType = int.Parse(fields[i++]);
			mConditionType = int.Parse(fields[i++]);

			string[] strSeps = new string[] { "|" };
			string strMd = fields[i++];
			// An empty column leaves mCondition1 untouched. Otherwise "3|5" writes 3 and 5 into
			// slots 0 and 1.
			if (!string.IsNullOrEmpty(strMd))
			{
				string[] md1 = strMd.Split(strSeps, StringSplitOptions.None);
				for(int j = 0; j < md1.Length; j++)
				{
					mCondition1[j] = int.Parse(md1[j]);
				}
			}

			int MD1_1 = 0;//消息主类型
			int MD1_2 = 0;//消息次类型
			int MD1_3 = 0;//自定义传送类型
			strSeps = new string[] { "|" };
			strMd = fields[i++];
			// A column such as "a|b|c" gives MDInfo(a,b,c), and an empty one gives MDInfo(0,0,0).
			// Fewer than three parts throws and Parse fails. Parts after the third are ignored.
			if (!string.IsNullOrEmpty(strMd))
			{
				string[] md = strMd.Split(strSeps, StringSplitOptions.None);
				MD1_1 = int.Parse(md[0]);
				MD1_2 = int.Parse(md[1]);
				MD1_3 = int.Parse(md[2]);
			}
			mMd1 = new MDInfo(MD1_1, MD1_2, MD1_3);

			mCondition2 = int.Parse(fields[i++]);

			// Resetting here makes an empty second column give zeros rather than repeat the first
			// triple.
			MD1_1 = 0; MD1_2 = 0; MD1_3 = 0;
			strSeps = new string[] { "|" };
			strMd = fields[i++];
			if (!string.IsNullOrEmpty(strMd))
			{
				string[] md = strMd.Split(strSeps, StringSplitOptions.None);
				MD1_1 = int.Parse(md[0]);
				MD1_2 = int.Parse(md[1]);
				MD1_3 = int.Parse(md[2]);
			}
			mMd2 = new MDInfo(MD1_1, MD1_2, MD1_3);
			mCurrencyID = int.Parse(fields[i++]);
			mCurrencyNum = int.Parse(fields[i++]);

			strName = fields[i++];
			strTip = fields[i++];
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
			return false;
		}

		return true;
	}
}
