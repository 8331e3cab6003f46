/*
 * Switches a building between its normal and production effect sets, based on the building's
 * archived state and its table type. UpdateEffect first resets to normal, then shows production
 * for gold, ability and dress-up buildings that are finished or under construction. It does the
 * same for finished soldier, ladder, top, rune and collect buildings, but only while HomeData
 * reports them busy. With mbUpdate set, Start skips this setup and the object destroys itself once
 * server time reaches muEndDurTime.
 */
using System;
using UnityEngine;

public class BuildObjEffect : MonoBehaviour
{
	public GameObject mNormalEffect;
	public GameObject mNormalAnim;
	
	public GameObject mProEffect;
	public GameObject mProAnim;

	public bool mbUpdate = false;
	public uint muEndDurTime = 3;

	void Start ()
	{
		// Start reads BuildObjInfo from this object, so that component must be present whenever
		// mbUpdate is false.
		if(mbUpdate)
		   return;
		SetEffEnabled(0, true);
		SetEffEnabled(1, false);

		BuildObjInfo info = this.gameObject.GetComponent<BuildObjInfo>();
		UpdateEffect(info.mGUID);
		

	}
	
	void Update()
	{
		if(mbUpdate)
		{
			// muEndDurTime is compared directly with the server clock, so it holds an end time
			// rather than a length.
			if(Player.GetCurServerTime() >= muEndDurTime)
			{
				Destroy(this.gameObject);
			}
		}
	}
	//0正常 1产出
	private void SetEffEnabled(byte type, bool enabled)
	{
		if(type == 0)
		{
			if(mNormalEffect)
			{
				mNormalEffect.SetActive(enabled);
			}
			if(mNormalAnim)
			{
				mNormalAnim.SetActive(enabled);
			}
		}
		else
		{
			if(mProEffect)
			{
				mProEffect.SetActive(enabled);
			}
			if(mProAnim)
			{
				mProAnim.SetActive(enabled);
				
				// Toggling production also enables or disables every UVAnimation and Animation
				// under mProAnim, not just its active state.
				UVAnimation[] anims = mProAnim.GetComponentsInChildren<UVAnimation>();
				foreach(UVAnimation anim in anims)
				{
					anim.enabled = enabled;
				}
				Animation[] animsnew = mProAnim.GetComponentsInChildren<Animation>();
				foreach(Animation anim in animsnew)
				{
					anim.enabled = enabled;
				}
			}
		}
	}
	
	public void UpdateEffect(ulong GUID)
	{
		BuildingArchive arc = HomeData.GetBuild(GUID);
		// If the archive or the table row is missing, the effects are left as they were.
		if(arc == null)return;
		
		BulidField field = HomeTabLogic.GetBuildTab((int)arc.m_uBuildType);
		if(field == null)return;
		
		SetEffEnabled(1, false);
		SetEffEnabled(0, true);
		
		UInt32 curTime = Player.GetCurServerTime();
		
		if(arc.m_nBuildState == (int)BuildState.BUILD_FINISH)
		{
			//////金矿 聚魂阁
			if(field.mType == (int)FunctionBuildType.Building_ABILITY ||	//聚魂阁
			   field.mType == (int)FunctionBuildType.Building_DRESSUP ||	//珍宝阁
			   field.mType == (int)FunctionBuildType.Building_GOLD			//金矿
			   )
			{
				SetEffEnabled(0, false);
				SetEffEnabled(1, true);
			}
			//////竞技场士兵 竞技场英雄 商店 军团
			else if(field.mType == (int)FunctionBuildType.Building_SOLDIER ||
			        field.mType == (int)FunctionBuildType.Building_HIGHLADDER ||
			        field.mType == (int)FunctionBuildType.BUILDING_TOP ||
					field.mType == (int)FunctionBuildType.Building_LADDER ||
					field.mType == (int)FunctionBuildType.BUILDING_RUNE ||
					field.mType == (int)FunctionBuildType.Building_COLLECT)
			{
				if(HomeData.IsBuildFunBusy(arc.m_uBuildGUID, curTime))
				{
					SetEffEnabled(0, false);
					SetEffEnabled(1, true);
				}
			}
			
		}
		else if(arc.m_nBuildState == (int)BuildState.BUILD_BUILDING)
		{
			//////金矿 聚魂阁
			if(field.mType == (int)FunctionBuildType.Building_ABILITY ||		//聚魂阁
			   field.mType == (int)FunctionBuildType.Building_DRESSUP ||		//珍宝阁
			   field.mType == (int)FunctionBuildType.Building_GOLD				//金矿
			   )
			{
				SetEffEnabled(0, false);
				SetEffEnabled(1, true);
			}
		}
	}
}
