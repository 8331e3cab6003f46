/*
 * One row of the ranking list. SetData stores the entry, and the labels are filled in OnEnable, so
 * SetData must be called before the row is activated. This matches the order used by
 * WorldBossTopUI.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldBossTopUI_Item : MonoBehaviour
{
	public UILabel labelRank;
	public UILabel labelName;
	public UILabel labelLv;
	public UILabel labelScore;

	public GameObject objOther;
	public GameObject objSelf;

	WorldBossDetailInfo mData = new WorldBossDetailInfo();

	void OnEnable()
	{
		RefreshUI();
	}

	public void SetData(WorldBossDetailInfo aData)
	{
		aData.CopyTo(mData);
	}

	void RefreshUI()
	{
		labelRank.text = string.Empty + mData.miRank;
		labelName.text = mData.mstrName;
		labelLv.text = string.Empty + mData.muLv;
		labelScore.text = string.Empty + mData.muScore;

		// The player's own row shows objSelf instead of objOther.
		bool isSelf = Player.PlayerBase.muGUID == mData.muPlayerID;
		objOther.SetActive(!isSelf);
		objSelf.SetActive(isSelf);
	}
}
