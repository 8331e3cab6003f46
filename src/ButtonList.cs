/*
 * Panel of move buttons that pushes the selected building's GUID into each button's ClickBuild and
 * shows or hides buttons by type, together with the tips object.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonList : HomeUIBase
{
	public List<GameObject> mButtonList = new List<GameObject>();
	
	public ulong mBuildGUID = 0;
	
	public GameObject mTips = null;
	
	public override HomeUIType GetUIType()
	{
		return HomeUIType.MoveUI;
	}
	
	public override void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
	
	public override bool Active()
	{
		return gameObject.activeSelf;
	}
	
	/// <summary>
	/// Stops at the first button without a ClickBuild, so later buttons keep their old GUID.
	/// </summary>
	public void SetGUID(ulong GUID)
	{
		mBuildGUID = GUID;

		for (int i = 0; i < mButtonList.Count; i++)
		{
			ClickBuild clicls = mButtonList[i].GetComponent<ClickBuild>();
			if (clicls == null)
			{
				Debug.LogError("ButtonList:SetGUID ERROR !!!! ");
				return;
			}
			
			clicls.mBuildGUID = GUID;
		}
	}
	
	public void SetBuildMoveActive(bool bActive, byte type)
	{
		for (int i = 0; i < mButtonList.Count; i++)
		{
			ClickBuild clicls = mButtonList[i].GetComponent<ClickBuild>();
			if (clicls == null)
			{
				Debug.LogError("ButtonList:SetMoveOkActive ERROR !!!! ");
				return;
			}
			
			if ((byte)clicls.mType == type)
			{
				mButtonList[i].SetActive(bActive);
			}
		}
		
		// The tips follow bActive even when no button type matched.
		mTips.SetActive(bActive);
	}
	
}
