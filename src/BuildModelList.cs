/*
 * Holds a non-combat building's scene objects: the attribute node set by SetBuildObj, plus two
 * models loaded from asset bundles, one for construction and one for levelling. SetBuildObjInfo
 * copies the info, derives the level and shows the node, and Load then fetches both models in a
 * coroutine. Each loaded model is parented here hidden and kept only if its slot is empty. It is
 * shown under the node only when mbInit is set and the building's state, including its timeout
 * variant, matches. Rows that lack either bundle path fire OnCreateBuildFinsh directly for
 * finished buildings instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//非战斗类建筑
public class BuildModelList : MonoBehaviour
{
	public GameObject 			mBuildingModel;		//建筑物模型
	public GameObject 			mLevelingModel;		//升级中模型
	public GameObject			mBuildObj;			//存放Build对应属性的节点
	
	public ulong				mGUID;				//GUID
	public bool					mbInit;
	
	public List<string>			mstrBuildPath = new List<string>();
	
	public int 					mTabID = -1;		//TAB索引
	private int 				mLevel = -1;		//等级

	void Start ()
	{	
	}

	public void Clear()
	{
		mLevel = -1;
		mbInit = false;
	}
	
	public int GetLevel()
	{
		return mLevel;
	}

	//获得模型
	public GameObject GetGameObject()
	{
		return mBuildObj;
	}

	//显示模型
	private void SetShow()
	{
		GetGameObject().SetActive(true);
	}

	//设置
	public  void SetBuildObj(GameObject obj)
	{
		mBuildObj = obj;
		mBuildObj.transform.parent = this.gameObject.transform;
		mBuildObj.transform.localPosition = Vector3.zero;
		mBuildObj.transform.localScale = Vector3.one;
	}

	//删除
	public void DelBuildObj()
	{
		Destroy(mBuildObj);
		mBuildObj = null;
	}
	
	//BuildObjInfo接口的封装
	public BuildObjInfo GetBuildObjInfo()
	{
		GameObject obj = GetGameObject();
		if(obj.GetComponent<BuildObjInfo>()== null)
			obj.AddComponent<BuildObjInfo>();
	
		return obj.GetComponent<BuildObjInfo>();
	}
	
	//Set
	public void SetBuildObjInfo(BuildObjInfo info)
	{
		mTabID = info.mTabID;
		mGUID = info.mGUID;
		// Level is the table row's mLevel minus one (mLevel 3 stores 2, for example); Clear sets
		// it back to -1.
		mLevel = HomeTabLogic.GetBuildTab(mTabID).mLevel - 1;
		// SetBuildObj must have run first: GetBuildObjInfo reads mBuildObj and adds a BuildObjInfo
		// if missing, and mBuildObj must carry a BuildObjEffect.
		GetBuildObjInfo().Copy(info) ;
		SetShow();
		mBuildObj.GetComponent<BuildObjEffect>().UpdateEffect(mGUID);
	}

	#region NotSaved Resource
	
	public void Load()
	{
		StartCoroutine(LoadModel());
	}
	
	public void DelBuildingObj()
	{
		if(mBuildingModel)
		{
			Destroy(mBuildingModel);
		}
		if(mLevelingModel)
		{
			Destroy(mLevelingModel);
		}
		mBuildingModel = null;
		mLevelingModel = null;
	}
	
	IEnumerator LoadModel()
	{
		AssetLoader assetLoader = new AssetLoader();
		
		BulidField tab = Table<BulidField>.GetField(mTabID);
		
		BuildingArchive build = HomeData.GetBuild(mGUID);
		
		// Both paths must be non-empty. The loads run one after the other on a single AssetLoader,
		// so obj is read right after its own load finishes.
		if(!string.IsNullOrEmpty(tab.BuildingBundlesPath) && !string.IsNullOrEmpty(tab.LevelingBundlesPath))
		{
			//建筑物模型
			yield return StartCoroutine(assetLoader.Load(tab.BuildingBundlesPath));
			if(assetLoader.obj != null)
			{
				GameObject gameObj = Instantiate(assetLoader.obj) as GameObject;
				LoadFinishModel(gameObj, BuildState.BUILD_BUILDING, build);
			}
	
			//建筑物升级中模型
			yield return StartCoroutine(assetLoader.Load(tab.LevelingBundlesPath));
			if(assetLoader.obj != null)
			{
				GameObject gameObj = Instantiate(assetLoader.obj) as GameObject;
				LoadFinishModel(gameObj, BuildState.BUILD_LEVELUPING, build);
			}
		}
		else if( build.m_nBuildState == (int)BuildState.BUILD_FINISH )
		{
			EventArgEx eventargex = new EventArgEx();
			eventargex.Add(build.m_uBuildGUID);
			EventMgr.FireEvent(EventEnum.OnCreateBuildFinsh, eventargex);
		}
	}
	
	void LoadFinishModel(GameObject gameObj, BuildState state, BuildingArchive build)
	{
		//加载玩建筑物升级模型的时候 抛发事件
		if(state == BuildState.BUILD_LEVELUPING && build != null)
		{
			// The finish event fires when the levelling model arrives, ahead of the checks below,
			// since that model is the last of the pair to load.
			EventArgEx eventargex = new EventArgEx();
			eventargex.Add(build.m_uBuildGUID);
			EventMgr.FireEvent(EventEnum.OnCreateBuildFinsh, eventargex);
		}
		if(build == null)
		{
			Debug.LogError("BuildModelList:LoadFinishModel build ERROR mGUID = " + mGUID + " mTabID = " + mTabID);
			return;
		}
		
		if(null == gameObj )
		{
			Debug.LogError("BuildModelList:LoadFinishModel ERROR buildID = " + build.m_uBuildType + " mTabID = " + mTabID);
			return;
		}
		
		gameObj.transform.parent = gameObject.transform;
		gameObj.transform.localPosition = Vector3.zero;
		gameObj.transform.localScale = Vector3.one;
		gameObj.SetActive(false);
		
		//拷贝一份模型
		if(state == BuildState.BUILD_BUILDING)
		{
			// A second copy of a model already held is destroyed, so repeated Load calls keep the
			// first one.
			if(mBuildingModel)
			{
				Destroy(gameObj);
			}
			else
			{
				mBuildingModel = gameObj;
			}
		}
		else if(state == BuildState.BUILD_LEVELUPING)
		{
			if(mLevelingModel)
			{
				Destroy(gameObj);
			}
			else
			{
				mLevelingModel = gameObj;
			}
		}
		
		//模型还没有创建
		if(!mbInit)return;
		
		//建筑物模型
		if(build.m_nBuildState == (int)BuildState.BUILD_BUILDINGTIMEOUT || build.m_nBuildState == (int)BuildState.BUILD_BUILDING)
		{
			if(mBuildingModel)
			{
				mBuildingModel.SetActive(true);
				mBuildingModel.transform.parent = GetGameObject().transform;
			}
		}
		//升级中模型
		else if(build.m_nBuildState == (int)BuildState.BUILD_BUILD_LEVELUPINGIMEOUT || build.m_nBuildState == (int)BuildState.BUILD_LEVELUPING)
		{
			if(mLevelingModel)
			{
				mLevelingModel.SetActive(true);
				mLevelingModel.transform.parent = GetGameObject().transform;
			}
		}
	}
	#endregion
}
