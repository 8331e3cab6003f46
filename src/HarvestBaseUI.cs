/*
 * Spawns a floating harvest popup from the obj prefab whenever something is collected. It works
 * out the currency type and amount from the source object, which can be a building, a treasure
 * chest, or a flying collectable. It then parents the popup under this panel and starts its
 * animation. It also pulses the matching currency on the HomeMainUI panel, and removes the
 * treasure chest.
 */
using UnityEngine;

public class HarvestBaseUI : HomeUIBase
{
	public GameObject obj;
	
	public override HomeUIType GetUIType()
	{
		return HomeUIType.HarvestUI;
	}

	public override void SetActive (bool active) 
	{
		// Has no effect, so this panel's visibility is never changed through SetActive.
		return ;
	}
		
	public override bool Active ()
	{
		return gameObject.activeSelf;
	}
	
	public void Create(GameObject gameObj, ulong GUID, uint uParm)
	{
		GameObject objInst = Instantiate(obj) as GameObject;
		HarvestUI harvestScr = objInst.GetComponent<HarvestUI>();
		if (harvestScr == null)
		{
			// A HarvestUI component is added when the prefab lacks one, so harvestScr is set for
			// the lines below.
			objInst.AddComponent<HarvestUI>();
			harvestScr = objInst.GetComponent<HarvestUI>();
		}
		
		int Type = -1;
		if (null == gameObj)
		{
			// When no object is passed, the source is found by building GUID.
			gameObj = Home.GetBuildObj(GUID);
		}
		
		// For buildings, uParm is shown as passed. Type is 1, 2 or 3 for the three resource
		// factories, 4 for the listed functional buildings, and -1 for any other building type.
		if (gameObj.GetComponent<BuildModelList>())
		{
			BuildingArchive arch = HomeData.GetBuild(GUID,-1);
			BulidField buildTab = HomeTabLogic.GetBuildTab((int)arch.m_uBuildType);
			if (buildTab.mType == (int)BuildType.OreFactory)	Type = 2;
			else if (buildTab.mType == (int)BuildType.ResFactory)	Type = 1;
			else if (buildTab.mType == (int)BuildType.SeniorOreFactory)   Type = 3;
			else if (buildTab.mType == (int)BuildType.BUILD_CENTER || 
				buildTab.mType == (int)BuildType.BUILD_BARRAGE || 
				buildTab.mType == (int)BuildType.BUILD_WARSTORE || 
				buildTab.mType == (int)BuildType.BUILD_TRADING ||
				buildTab.mType == (int)BuildType.BUILD_ORGANIZATION)	Type = 4;
		}
		else if (gameObj.GetComponent<TreChestModel>())
		{
			TreChestModel trechest = gameObj.GetComponent<TreChestModel>();
			uParm = (uint)trechest.mItemTab.mCurrencyCount;
			Type = trechest.mItemTab.mCurrencyType;
		}
		else
		{
			// Any source that is neither a building nor a chest is read as a FlyModel, and its fly
			// table row gives the amount and currency.
			int nFlyTab = gameObj.GetComponent<FlyModel>().mFlyTabID;
			FlyBuildField fly = Table<FlyBuildField>.GetField(nFlyTab);
			uParm = (uint)fly.mCurrencyCount;
			Type = (int)fly.mCurrencyType;
		}
		harvestScr.mCurType = Type;
		harvestScr.mLabel.text = "" + uParm;
		
		objInst.transform.parent = gameObject.transform;
		objInst.transform.localScale = Vector3.one;
		objInst.SetActive(true);
		
		harvestScr.AnimationBegin(gameObj);
		
		if (HomeUIBase.GetHomeUIBase(HomeUIType.ERROR))
		{
			// Type is cast to CurrencyType to choose which currency on the main UI is animated.
			HomeUIBase.GetHomeUIBase(HomeUIType.ERROR).gameObject.GetComponent<HomeMainUI>().TweenScale((CurrencyType)Type);
		}
		
		if (gameObj.GetComponent<TreChestModel>())
		{
			gameObj.GetComponent<TreChestModel>().DelTreChestObj(CLICKEVENT_TYPE.ERROR);
		}
	}	
}
