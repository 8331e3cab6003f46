/*
 * Fills one ranking row from ArenaOpeate.TopList by index and uses the self background when the
 * row is the local player's.
 */
using UnityEngine;

public class TopListSlot: MonoBehaviour
{
	public UILabel RankText;
	public UILabel NameText;
	public UILabel LevelText;
	public UILabel BattleValueText;
	public GameObject OtherBG;
	public GameObject SelfBG;

	private int mSlotID;

	private SimpleArenaStruct GetData(int nIndex)
	{
		// An out-of-range index gives null, and Init then leaves the row's labels unchanged.
		if (nIndex < 0 || nIndex >= ArenaOpeate.TopList.Count)
		{
			return null;
		}

		return ArenaOpeate.TopList[nIndex];
	}

	public void Init(int nSlot)
	{
		mSlotID = nSlot;
		SimpleArenaStruct pDataStruct = GetData(mSlotID);
        if (pDataStruct == null)
        {
            return;
        }
		// mRank is zero-based, so rank 0 shows as 1.
		RankText.text = (pDataStruct.mRank+1).ToString();
		NameText.text = pDataStruct.mszName;
		LevelText.text = pDataStruct.mLevel.ToString();
		BattleValueText.text = pDataStruct.mBattleValue.ToString();
		if (pDataStruct.mGUID == Player.PlayerBase.muGUID)
		{
			SelfBG.SetActive(true);
		}
		else
		{
			OtherBG.SetActive(true);
		}
	}
}
