/*
 * Singleton holding one reward message and an ordered list of awards, each with a type, ID and
 * count. Callers fill it with SetText and AddItem and read the awards back by index.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
public class PublicRewardDataBase : Singleton<PublicRewardDataBase>
{
	public class AwardData
	{
		public int awardType;

		public int awardID;

		public int awardNum;
	}

	private List<AwardData> mAwardList = new List<AwardData>();

	private string mAwardText = string.Empty;

	public void Clear()
	{
		mAwardText = string.Empty;
		// Swaps in a new list rather than emptying the old one.
		mAwardList = new List<AwardData>();
	}

	public void SetText(string str)
	{
		mAwardText = str;
	}

	public void AddItem(int iType, int iID, int iNum)
	{
		AwardData awardData = new AwardData();
		awardData.awardType = iType;
		awardData.awardID = iID;
		awardData.awardNum = iNum;
		mAwardList.Add(awardData);
	}

	public int ListCount
	{
		get
		{
			return mAwardList.Count;
		}
	}

	public AwardData GetAwardData(int i)
	{
		// Out-of-range indexes return null instead of throwing.
		if (i < 0 || i >= mAwardList.Count)
		{
			return null;
		}
		return mAwardList[i];
	}

	public string AwardText
	{
		get
		{
			return mAwardText;
		}
	}
}
